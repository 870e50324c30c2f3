// Stand-in for the Unity 4 engine's player loop and its static services (UnityEngine). Host is
// not Unity API: it is the engine's part, running one frame a call at a fixed 50 frames a second.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
			public float until;
		}

		public const float FrameTime = 0.02f;
		internal const BindingFlags AnyMethod = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		public static readonly List<GameObject> Objects = new List<GameObject>();
		/// <summary>Set by Application.Quit; the host's loop reads it.</summary>
		public static bool QuitRequested;
		internal static readonly List<Routine> routines = new List<Routine>();
		static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
		static int frame;

		/// <summary>Empties the scene and the clock. PlayerPrefs keep their keys, as on a device.</summary>
		public static void Reset()
		{
			Objects.Clear();
			routines.Clear();
			touching.Clear();
			Time.now = 0;
			Time.timeScale = 1;
			frame = 0;
			QuitRequested = false;
			Random.generator = new System.Random(0);
			Input.Clear();
		}

		/// <summary>Holds the key down for the next frame.</summary>
		public static void Press(KeyCode key) => Input.keys.Add(key);

		/// <summary>Clicks (or taps) at the screen point in the next frame.</summary>
		public static void Click(Vector3 screenPoint)
		{
			Input.mousePosition = screenPoint;
			Input.click = true;
		}

		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
				Frame();
		}

		/// <summary>
		/// OnEnable and Start, then, unless time stands still, FixedUpdate and a physics step, then
		/// Update, the coroutines due, LateUpdate and OnGUI; inactive objects get none.
		/// </summary>
		public static void Frame()
		{
			frame++;
			Time.now += Time.deltaTime;
			foreach (MonoBehaviour b in Behaviours())
			{
				if (!b.isActiveAndEnabled)
					b.woke = false;
				else if (!b.woke)
				{
					b.woke = true;
					Send(b, "OnEnable");
				}
			}
			foreach (MonoBehaviour b in Behaviours())
				if (b.isActiveAndEnabled && !b.started)
				{
					b.started = true;
					Send(b, "Start");
				}
			if (Time.timeScale > 0)
			{
				Broadcast("FixedUpdate");
				Physics();
			}
			Broadcast("Update");
			foreach (Routine r in routines.ToArray())
				if (routines.Contains(r) && frame >= r.frame && Time.time >= r.until)
					Step(r);
			Broadcast("LateUpdate");
			Broadcast("OnGUI");
			Input.Clear();
		}

		internal static void Step(Routine r)
		{
			if (!r.body.MoveNext())
			{
				routines.Remove(r);
				return;
			}
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.frame = frame + 1;
			r.until = Time.time + (wait == null ? 0 : wait.seconds);
			if (!routines.Contains(r))
				routines.Add(r);
		}

		static MonoBehaviour[] Behaviours() => Objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.isActiveAndEnabled)
					Send(b, message);
		}

		/// <summary>Calls the message by name, private ones too; exceptions are logged, as in Unity.</summary>
		static void Send(MonoBehaviour b, string message, params object[] args)
		{
			try
			{
				b.GetType().GetMethod(message, AnyMethod)?.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		/// <summary>
		/// Velocity moves the bodies that are not kinematic; boxes that start or stop overlapping
		/// send OnTriggerEnter and OnTriggerExit to both objects when either is a trigger, and
		/// OnCollisionEnter when neither is.
		/// </summary>
		static void Physics()
		{
			foreach (Rigidbody body in Live<Rigidbody>())
			{
				Vector3 step = body.velocity * Time.deltaTime;
				if (!body.isKinematic && (step.x != 0 || step.y != 0 || step.z != 0))
					body.transform.position += step;
			}
			BoxCollider[] boxes = Live<BoxCollider>();
			HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
			for (int i = 0; i < boxes.Length; i++)
				for (int j = i + 1; j < boxes.Length; j++)
					if (boxes[i].gameObject != boxes[j].gameObject && boxes[i].Overlaps(boxes[j]))
						now.Add((boxes[i], boxes[j]));
			foreach ((BoxCollider a, BoxCollider b) in now)
				if (!touching.Contains((a, b)))
					Contact(a, b, a.isTrigger || b.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter");
			foreach ((BoxCollider a, BoxCollider b) in touching)
				if (!now.Contains((a, b)) && (a.isTrigger || b.isTrigger) && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
					Contact(a, b, "OnTriggerExit");
			touching = now;
		}

		static T[] Live<T>() where T : Component => Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();

		static void Contact(BoxCollider a, BoxCollider b, string message)
		{
			foreach ((BoxCollider self, BoxCollider other) in new[] { (a, b), (b, a) })
				foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
					Send(m, message, message == "OnCollisionEnter" ? new Collision() : other);
		}
	}

	/// <summary>Scaled time: a timeScale of 0 stops FixedUpdate, physics and WaitForSeconds.</summary>
	public static class Time
	{
		internal static double now;
		public static float timeScale = 1;
		public static float time => (float)now;
		public static float deltaTime => Host.FrameTime * timeScale;
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static bool click;
		public static Vector3 mousePosition;
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static bool GetMouseButtonDown(int button) => button == 0 && click;
		/// <summary>The click in GUI space, whose y runs down from the top of the screen.</summary>
		internal static Vector2 guiPoint => new Vector2(mousePosition.x, Screen.height - mousePosition.y);

		internal static void Clear()
		{
			keys.Clear();
			click = false;
		}
	}

	public static class Application
	{
		public static void Quit() => Host.QuitRequested = true;
	}

	public static class Screen
	{
		public static int width = 800, height = 480, sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	/// <summary>Kept in memory for the process, as a device keeps them between scenes.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static bool HasKey(string key) => ints.ContainsKey(key);
		public static int GetInt(string key) => ints.TryGetValue(key, out int value) ? value : 0;
		public static void SetInt(string key, int value) => ints[key] = value;
		public static void DeleteAll() => ints.Clear();
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine(message);
	}

	/// <summary>Draws nothing: gizmos are the editor's.</summary>
	public static class Gizmos
	{
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	/// <summary>A click of this frame inside a control's rectangle presses it.</summary>
	public static class GUI
	{
		public static bool Button(Rect position, string text) => Input.click && position.Contains(Input.guiPoint);

		/// <summary>Picks the segment under the click, the segments sharing the width.</summary>
		public static int Toolbar(Rect position, int selected, string[] texts)
		{
			if (!Button(position, null))
				return selected;
			return (int)((Input.guiPoint.x - position.x) * texts.Length / position.width);
		}
	}
}
