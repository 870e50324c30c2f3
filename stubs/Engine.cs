// Stand-in for the Unity 4 engine's scene types (UnityEngine): only the members the scripts use,
// with Unity's meaning. Nothing is rendered or heard; Host.cs runs their messages frame by frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		/// <summary>
		/// Only a null reference is false here, whereas Unity also treats a destroyed object as
		/// false.
		/// </summary>
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null);
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Host.Objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>Deactivating stops the coroutines of the object and its children.</summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
			if (!value)
				Host.routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
		}

		/// <summary>
		/// Unity calls Awake and OnEnable on a new component at once, but this stub calls nothing.
		/// Host sends OnEnable and Start on the next frame.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component => (T)components.Find(c => c is T);
		public Renderer renderer => GetComponent<Renderer>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		/// <summary>This object's and its active children's, depth first.</summary>
		public T[] GetComponentsInChildren<T>() where T : Component => !gameObject.activeInHierarchy ? new T[0]
			: gameObject.components.OfType<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();

		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Renderer renderer => GetComponent<Renderer>();
		public Camera camera => GetComponent<Camera>();
		public Animation animation => GetComponent<Animation>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
		internal bool started, woke;
		internal bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine to its first yield now; Host resumes it in later frames.</summary>
		public void StartCoroutine(IEnumerator routine) => Host.Step(new Host.Routine { owner = this, body = routine });
		public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)GetType().GetMethod(methodName, Host.AnyMethod).Invoke(this, null));
	}

	/// <summary>
	/// World values apply the parents' position, rotation and scale. Setting parent keeps the
	/// world position and rotation, as Unity does.
	/// </summary>
	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Quaternion localRotation = Quaternion.identity;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get => parentTransform;
			// Only the world position and rotation are kept, and localScale stays as set. Unity
			// also keeps the world scale.
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.TransformPoint(localPosition);
			set
			{
				if (parent == null)
					localPosition = value;
				else
				{
					Vector3 p = Quaternion.Inverse(parent.rotation) * (value - parent.position), s = parent.lossyScale;
					localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
				}
			}
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		internal Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
		internal Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		/// <summary>Moves along the object's own axes.</summary>
		public void Translate(Vector3 translation) => position += rotation * translation;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	/// <summary>Overlaps are tested on the box's world bounds, its rotation left out.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal bool Overlaps(BoxCollider other)
		{
			Vector3 a = transform.TransformPoint(center), b = other.transform.TransformPoint(other.center);
			Vector3 reach = Vector3.Scale(transform.lossyScale, size) + Vector3.Scale(other.transform.lossyScale, other.size);
			return System.Math.Abs(a.x - b.x) * 2 < reach.x && System.Math.Abs(a.y - b.y) * 2 < reach.y && System.Math.Abs(a.z - b.z) * 2 < reach.z;
		}
	}

	public class Collision
	{
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] materials = { new Material() };
		public Material material { get => materials[0]; set => materials[0] = value; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Texture mainTexture;
		public Color color;
		public void SetTextureOffset(string propertyName, Vector2 offset) => offsets[propertyName] = offset;
		public Vector2 GetTextureOffset(string propertyName) => offsets.TryGetValue(propertyName, out Vector2 o) ? o : Vector2.zero;
	}

	public class Texture : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public bool isPlaying;

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
				p.isPlaying = true;
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Light : Behaviour
	{
		public Color color;
	}

	public class Camera : Behaviour
	{
		public int cullingMask = -1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying;

		public void Stop() => isPlaying = false;

		/// <summary>Plays the clip on a new "One shot audio" object; a null clip plays nothing.</summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			if (!clip)
				return;
			// The object is never removed, unlike Unity, which destroys it when the clip ends.
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.isPlaying = true;
		}
	}

	/// <summary>The legacy animation player: it remembers the clip last played.</summary>
	public class Animation : Behaviour
	{
		string playing;
		/// <summary>
		/// Any non-null name counts as playing until another is played. Unity returns false for a
		/// clip the Animation lacks, and IsPlaying turns false when the clip ends.
		/// </summary>
		public bool Play(string animation) => (playing = animation) != null;
		public bool IsPlaying(string name) => playing == name;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>Declared only: nothing calls it, and no run pings anything.</summary>
	public class Ping
	{
	}
}
