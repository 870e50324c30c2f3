// Builds the game's scene in code, as the engine would load it from the scene file,
// with blank placeholders for art, and runs the stand-in's frames between typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class GameScene
{
	public GameGUIFSM fsm;
	public IceBucketSensor sensor;
	public GiftboxCollision stack;
	public EnvironmentManager terrains;
	public cloudanim[] clouds = new cloudanim[2];
	public ScrollingUVs track;

	/// <summary>
	/// Empties the stand-in's scene and builds the game's anew, every field the scripts read set.
	/// </summary>
	public static GameScene Build(bool restart)
	{
		// Host.Reset empties the object list, coroutines, contacts, clock and random seed, so
		// objects of an earlier scene get no more frames. PlayerPrefs keep their keys across it.
		Host.Reset();
		GameScene s = new GameScene();
		GameObject cam = new GameObject("Main Camera");
		GameGUIFSM fsm = s.fsm = cam.AddComponent<GameGUIFSM>();
		cam.AddComponent<Camera>();
		fsm.asR = cam.AddComponent<AudioSource>();
		// Run passes false for the first build and true for the restart command; nothing else here
		// depends on the flag.
		fsm.GameReStart = restart;
		fsm.AddMofi = new GameObject("Admofi").AddComponent<AdmofiUIManager>();
		fsm.Score = Text("Score", cam);
		fsm.highScore = Text("HighScore", cam);
		fsm.CurrentScoreEndUI = Text("CurrentScoreEnd", cam);
		// The notifier starts inactive, and Status appends NEW only while it is active.
		fsm.newNotifier = Make("New", cam.transform, Vector3.zero, 1, false);
		fsm.texteffects = new Material { name = "TextEffects" };
		fsm.Noticeeffects = new Material { name = "NoticeEffects" };
		string[] textures = { "Cool", "Cold", "Icy", "Chill", "TooCold", "Biting", "Freezing", "Texture7", "Early", "Miss" };
		// Each texture carries only a name, which is what Status prints for an effect material's
		// main texture.
		fsm.textEffecttextures = textures.Select(t => new Texture { name = t }).ToArray();
		AudioClip[] clips = new[] { "Fail", "ScoreScreen", "Success", "Background1", "Background2" }.Select(c => new AudioClip { name = c }).ToArray();
		fsm.FailSound = clips[0];
		fsm.ScoreScreen_UISound = clips[1];
		fsm.SuccessSound = clips[2];
		fsm.BgRand1 = clips[3];
		fsm.BgRand2 = clips[4];
		string[] buttons = { "Pause", "Resume", "Mute", "UnMute" };
		fsm.uiElements = new BoxCollider[buttons.Length];
		// Buttons sit 2 units apart at y 50, so Mute, at index 2, is at x 4. The even indices,
		// Pause and Mute, start active, and Resume and UnMute start inactive.
		for (int i = 0; i < buttons.Length; i++)
			fsm.uiElements[i] = Box(Make(buttons[i], cam.transform, new Vector3(2 * i, 50, 0), 1, i % 2 == 0), Vector3.one, false);

		GameObject player = fsm.Player = Make("Player", null, Vector3.zero);
		// NextTerrainSensor compares this tag before it swaps a terrain.
		player.tag = "Player";
		Box(player, new Vector3(1, 2, 1), false);
		player.AddComponent<Animation>();
		fsm.chotoBeanAnimPlay = player.AddComponent<AnimPlay>();

		// Taps count from the sensor's z on; the gift of a tap in reach lands in the catch box.
		GameObject sensor = Make("IceBucketSensor", null, new Vector3(0, 6, 15.5f));
		// Overlap adds both boxes' half sizes. A balloon box of world size 1 (100 at scale 0.01)
		// is inside this trigger while its z lies between 7 and 24 (15.5 ± 8.5).
		Box(sensor, new Vector3(30, 30, 16), true);
		s.sensor = sensor.AddComponent<IceBucketSensor>();
		s.sensor.fsm = fsm;
		GameObject catchBox = Make("GiftStack", player.transform, new Vector3(0, 1, 0));
		Box(catchBox, new Vector3(2, 2, 10), true);
		// The eight stacked boxes start inactive. Status counts the active children of the catch
		// box as the stack, and only these boxes are its children.
		for (int i = 0; i < 8; i++)
			Make("StackedBox" + i, catchBox.transform, new Vector3(0, 0.5f * i, 0), 1, false);
		GiftboxCollision stack = s.stack = catchBox.AddComponent<GiftboxCollision>();
		stack.fsm = fsm;
		// The one sensor serves as both IceBucketSensorScript and EarlyRef.
		stack.IceBucketSensorScript = stack.EarlyRef = s.sensor;
		stack.RingParticleEffect = Hidden<ParticleSystem>("RingEffect", player.transform, 1);
		stack.Giftup.Add(Hidden<ParticleSystem>("GiftupLeft", player.transform, 1));
		stack.Giftup.Add(Hidden<ParticleSystem>("GiftupRight", player.transform, 1));

		GameObject env = Make("Environment", null, Vector3.zero);
		// Buckets and terrains hang under Environment, so moving it moves them together. The
		// player, sensor, clouds and track stay out of it.
		env.AddComponent<Rigidbody>();
		fsm.envMovRef = env.AddComponent<EnvironmentMover>();
		fsm.envMovRef.fsm = fsm;
		fsm.envMovRef.speed = 500;
		GameObject buckets = Make("IceBuckets", env.transform, Vector3.zero);
		IceBucketManager ibm = fsm.IBM = buckets.AddComponent<IceBucketManager>();
		ibm.DefPos = new Vector3(-9, 8, 40);
		for (int i = 0; i < 5; i++)
			ibm.Materials.Add(new Material { name = "Gift" + i });
		// One balloon is made per IceBucketManager.IceBucketCount, all of the same shape and
		// parked in the same place.
		for (int i = 0; i < ibm.IceBucketCount; i++)
			ibm.Ballons.Add(Balloon(buckets.transform, s.sensor, catchBox.transform));

		GameObject land = Make("Terrains", env.transform, Vector3.zero);
		EnvironmentManager terrains = s.terrains = land.AddComponent<EnvironmentManager>();
		terrains.terrainSensors = new NextTerrainSensor[2];
		for (int i = 0; i < 2; i++)
		{
			// The two pieces lie one terrainHeight apart along z, each with a trigger across its
			// middle. If terrainHeight were 100, the sensors would sit at z 50 and 150.
			GameObject terrain = Make("Terrain" + i, land.transform, new Vector3(0, 0, i * terrains.terrainHeight));
			GameObject next = Make("NextTerrainSensor", terrain.transform, new Vector3(0, 0, terrains.terrainHeight / 2));
			Box(next, new Vector3(100, 20, 1), true);
			terrains.terrainSensors[i] = next.AddComponent<NextTerrainSensor>();
			terrains.terrainSensors[i].envManager = terrains;
		}

		for (int i = 0; i < 2; i++)
		{
			// Cloud0 sits at (-20, 30, 0) and Cloud1 at (20, 30, 100).
			GameObject cloud = Make("Cloud" + i, null, new Vector3(40 * i - 20, 30, 100 * i));
			cloud.AddComponent<Rigidbody>();
			s.clouds[i] = cloud.AddComponent<cloudanim>();
			s.clouds[i].fsm = fsm;
		}

		GameObject track = Make("Track", null, Vector3.zero);
		track.AddComponent<Renderer>();
		s.track = track.AddComponent<ScrollingUVs>();
		s.track.fsm = fsm;
		s.track.SnowEffect = Make("SnowEffect", track.transform, Vector3.zero);
		s.track.FootSnow = Make("FootSnow", player.transform, Vector3.zero);
		return s;
	}

	/// <summary>
	/// A balloon parked for reuse, scaled as its model: two doors, the gift below them, the box
	/// sensor under the catch box, and the early (L) and late (E) landed boxes.
	/// </summary>
	static GameObject Balloon(Transform parent, IceBucketSensor sensor, Transform catchBox)
	{
		// The balloon is parked at x 50 with scale 0.01, and its children use model units. Door1
		// at local (903, 250, -50) therefore lands at (59.03, 2.5, -0.5) in the parent's space.
		GameObject balloon = Make("Ready", parent, new Vector3(50, 0, 0), 0.01f);
		Box(balloon, new Vector3(100, 100, 100), false);
		BaloonContainer container = balloon.AddComponent<BaloonContainer>();
		container.Door1 = Make("Door1", balloon.transform, new Vector3(903, 250, -50));
		container.Door2 = Make("Door2", balloon.transform, new Vector3(903, 250, 50));
		// The gift's scale of 100 cancels the balloon's 0.01, so its unit box is one world unit.
		GameObject gift = container.Gift = Make("Gift", balloon.transform, new Vector3(903, 206, 0), 100);
		gift.tag = "giftbox";
		gift.AddComponent<Renderer>();
		gift.AddComponent<Rigidbody>();
		Box(gift, Vector3.one, false);
		Giftbox giftbox = gift.AddComponent<Giftbox>();
		giftbox.BaloonScript = container;
		giftbox.IceBucketSensorScript = sensor;
		giftbox.TargetBox = catchBox;
		giftbox.GiftBoxL = Hidden<Renderer>("GiftBoxL", balloon.transform, 100);
		giftbox.GiftBoxE = Hidden<Renderer>("GiftBoxE", balloon.transform, 100);
		// The floor sits 6 units below the balloon, and its 4 by 1 by 4 box keeps that size in the
		// world for the same reason.
		GameObject floor = Make("Boxsensor", balloon.transform, new Vector3(903, -600, 0), 100);
		floor.tag = "boxsensor";
		Box(floor, new Vector3(4, 1, 4), true);
		floor.AddComponent<Boxsensor>().BaloonScript = container;
		return balloon;
	}

	static GameObject Make(string name, Transform parent, Vector3 localPosition, float scale = 1, bool active = true)
	{
		GameObject go = new GameObject(name);
		// The parent is set before localPosition, so the position given is relative to the parent.
		// If the order were swapped, the parent setter would keep the world position and rewrite
		// localPosition.
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		go.transform.localScale = Vector3.one * scale;
		// Deactivation comes last. Until an object is activated, Host sends it no messages and no
		// physics contacts.
		go.SetActive(active);
		return go;
	}

	static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static TextMesh Text(string name, GameObject parent)
	{
		TextMesh text = Make(name, parent.transform, Vector3.zero).AddComponent<TextMesh>();
		text.text = "0";
		return text;
	}

	static GameObject Hidden<T>(string name, Transform parent, float scale) where T : Component, new()
	{
		// The object starts inactive, and the GameObject is returned rather than the component.
		GameObject go = Make(name, parent, Vector3.zero, scale, false);
		go.AddComponent<T>();
		return go;
	}

	/// <summary>
	/// What a player would see: time, score, stack, effects, the next balloon's distance past the
	/// catch line (a tap counts once it is 0 or less), the state, and the end screen.
	/// </summary>
	public string Status()
	{
		// With the sensor at z 15.5 and depth 16, back is 8.
		float catchZ = sensor.transform.position.z, back = sensor.GetComponent<BoxCollider>().size.z / 2;
		// Only balloons on track count, and a distance of -8 or less is behind the sensor and
		// dropped. A balloon at z 20 shows next=4.5, and one at z 10 shows -5.5.
		float[] ahead = fsm.IBM.Ballons.Where(b => b.GetComponent<BaloonContainer>().OnTrack)
			.Select(b => b.transform.position.z - catchZ).Where(d => d > -back).ToArray();
		int stacked = Enumerable.Range(0, stack.transform.childCount).Count(i => stack.transform.GetChild(i).gameObject.activeSelf);
		// A failure wins over playing. A stopped clock with neither flag set reads paused.
		string state = fsm.GameFailed ? "failed" : fsm.GameTime ? "playing" : Time.timeScale == 0 ? "paused" : "ready";
		string line = string.Format(CultureInfo.InvariantCulture, "t={0:0.00} score={1} stack={2} effect={3} notice={4} next={5} {6}",
			Time.time, fsm.Score.text, stacked, Name(fsm.texteffects), Name(fsm.Noticeeffects),
			ahead.Length == 0 ? "-" : ahead.Min().ToString("0.0", CultureInfo.InvariantCulture), state);
		// The end screen shows only once the run has failed and GameTime is cleared.
		if (fsm.GameFailed && !fsm.GameTime)
			line += " | end: score " + fsm.CurrentScoreEndUI.text + " high " + fsm.highScore.text + (fsm.newNotifier.activeSelf ? " NEW" : "");
		return line;
	}

	/// <summary>
	/// A material with no main texture prints "-".
	/// </summary>
	static string Name(Material m) => m.mainTexture ? m.mainTexture.name : "-";

	/// <summary>
	/// Reads a command a line and runs frames after it: one frame, or S seconds of them for wait.
	/// </summary>
	public static void Run(TextReader input, TextWriter output)
	{
		GameScene s = Build(false);
		// One frame before the first command lets OnEnable and Start run.
		Host.Frame();
		string line;
		// The loop ends at the end of input or once Application.Quit is called.
		while (!Host.QuitRequested && (line = input.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// Every command runs one frame unless wait sets a longer time.
			float seconds = Host.FrameTime;
			switch (words.Length == 0 ? "" : words[0])
			{
				// A blank line runs no frame and prints nothing.
				case "": continue;
				case "play": s.fsm.GameStart = true; s.fsm.GameTime = true; break;
				// For example, "wait 1" runs Math.Round(1 / 0.02) = 50 frames. A wait with a
				// missing or unparsable number fails the guard and reaches default.
				case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds): break;
				// The tap lands at the screen centre, (400, 240).
				case "tap": Host.Click(new Vector3(Screen.width / 2, Screen.height / 2)); break;
				case "pause": s.fsm.GamePause(); break;
				case "resume": s.fsm.GameResume(); break;
				case "mute": s.fsm.Mute(); break;
				case "unmute": s.fsm.UnMute(); break;
				case "escape": Host.Press(KeyCode.Escape); break;
				// The rebuild replaces every reference held, and the frame that follows lets the
				// new scripts start.
				case "restart": s = Build(true); break;
				// An unknown command prints a message and runs no frame.
				default: output.WriteLine("unknown command: " + line); continue;
			}
			Host.Run(seconds);
			output.WriteLine(s.Status());
		}
	}

	static void Main()
	{
		Run(Console.In, Console.Out);
	}
}
