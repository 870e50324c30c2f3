/*
 * Exercises the game's rules as xUnit facts that build a scene with GameScene.Build, step it frame
 * by frame through Host, and inspect components, materials, texts and PlayerPrefs. The helpers at
 * the top start a scene, list the balloons on the track by depth, compare vectors to two decimals,
 * and step frames until a condition holds. TapAt waits until a chosen balloon reaches an offset
 * from the sensor and then clicks, and the catch, early-tap and streak facts build on it. Facts
 * that make their own objects call Host.Reset first, and the last fact feeds a command script to
 * GameScene.Run and checks the printed lines.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-in's scene, clock and input are static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game's rules through the scripts, on the example's scene or a small one.</summary>
public class GameTests
{
	/// <summary>
	/// Runs one frame before GameTime is set, so start-up work such as laying the first row happens
	/// with play off. Passing true lets balloons and scenery move from the next frame.
	/// </summary>
	static GameScene Started(bool play = false)
	{
		GameScene s = GameScene.Build(false);
		Host.Frame();
		s.fsm.GameTime = play;
		return s;
	}

	/// <summary>
	/// Keeps only balloons flagged OnTrack and sorts them by ascending local z, so index 0 is the
	/// balloon that reaches the sensor first.
	/// </summary>
	static BaloonContainer[] OnTrack(GameScene s) => s.fsm.IBM.Ballons.Select(b => b.GetComponent<BaloonContainer>())
		.Where(b => b.OnTrack).OrderBy(b => b.transform.localPosition.z).ToArray();

	/// <summary>
	/// Each axis is rounded to two decimals before comparing, so 1.004 against 1.0 passes but 1.01
	/// against 1.0 fails.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.Equal(expected.x, actual.x, 2);
		Assert.Equal(expected.y, actual.y, 2);
		Assert.Equal(expected.z, actual.z, 2);
	}

	/// <summary>
	/// Child 0 of the stack is the base. The facts read children 1 to 5 as caught boxes.
	/// </summary>
	static bool Shown(GameScene s, int box) => s.stack.transform.GetChild(box).gameObject.activeSelf;

	static void RunUntil(Func<bool> done)
	{
		// The 1000-frame cap makes a condition that is never met fail the assert instead of
		// looping forever.
		for (int i = 0; i < 1000 && !done(); i++)
			Host.Frame();
		Assert.True(done());
	}

	/// <summary>Taps once the next balloon is this far past the catch line (ahead if positive).</summary>
	static BaloonContainer TapAt(GameScene s, float distance)
	{
		// Balloons travel toward lower z. With the sensor at z 10, a distance of -3 makes the tap
		// happen once the balloon is at z 7 or less.
		float z = s.sensor.transform.position.z + distance;
		// Picks the first balloon still short of the target, so one already past it is never
		// chosen. First throws if no balloon qualifies.
		BaloonContainer b = OnTrack(s).First(x => x.transform.position.z > z);
		RunUntil(() => b.transform.position.z <= z);
		Host.Click(Vector3.zero);
		// The extra frame lets the scripts handle the click before the caller checks anything.
		Host.Frame();
		return b;
	}

	[Fact]
	public void FirstFrameAsksAnAdAndLaysARowOfFiveBalloons()
	{
		// Zeroing the timeout first means the later NeverSleep check proves that start-up set it.
		Screen.sleepTimeout = 0;
		GameScene s = Started();
		Assert.True(s.fsm.AddMofi.asks == 1 && !s.fsm.addOnce);
		BaloonContainer[] row = OnTrack(s);
		Assert.Equal(5, row.Length);
		for (int i = 0; i < 5; i++)
			Assert.Same(s.fsm.IBM.Materials[i], row[i].Gift.renderer.material);
		// Neighbouring balloons in the row must be 28 to 41 units apart in local z.
		for (int i = 1; i < 5; i++)
			Assert.InRange(row[i].transform.localPosition.z - row[i - 1].transform.localPosition.z, 28, 41);
		Assert.Equal("_SecondBaloon", row[3].name);
		Assert.Contains(s.fsm.asR.clip, new[] { s.fsm.BgRand1, s.fsm.BgRand2 });
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		// A second call appends five more balloons after the last one, with the gap in the same
		// range.
		s.fsm.PlaceBaloons();
		row = OnTrack(s);
		Assert.Equal(10, row.Length);
		Assert.InRange(row[5].transform.localPosition.z - row[4].transform.localPosition.z, 28, 41);
	}

	[Fact]
	public void PauseStopsTheSceneAndMuteSwapsItsButtons()
	{
		GameScene s = Started(true);
		GameObject[] ui = s.fsm.uiElements.Select(u => u.gameObject).ToArray();
		Transform env = s.fsm.envMovRef.transform;
		s.fsm.GamePause();
		// Pausing swaps uiElements 0 and 1 and sets timeScale to 0, so a second of frames leaves
		// the scenery in place.
		Assert.True(ui[1].activeSelf && !ui[0].activeSelf && !s.fsm.GameTime && Time.timeScale == 0);
		float z = env.position.z;
		Host.Run(1);
		Assert.Equal(z, env.position.z);
		s.fsm.GameResume();
		Assert.True(ui[0].activeSelf && !ui[1].activeSelf && s.fsm.GameTime && Time.timeScale == 1);
		Host.Run(1);
		// After resuming, the scenery moves toward lower z again.
		Assert.True(env.position.z < z);
		s.fsm.Mute();
		Assert.True(ui[3].activeSelf && !ui[2].activeSelf);
		s.fsm.UnMute();
		Assert.True(ui[2].activeSelf && !ui[3].activeSelf);
	}

	[Fact]
	public void EffectWordsPickTheirTexturesAndUnknownOnesKeepThem()
	{
		GameScene s = Started();
		Texture[] t = s.fsm.textEffecttextures;
		// "Warm" is not an effect word, so the texture set by "Icy", index 2, stays.
		s.fsm.TextEffectsTextureCalling("Icy");
		s.fsm.TextEffectsTextureCalling("Warm");
		Assert.Same(t[2], s.fsm.texteffects.mainTexture);
		s.fsm.NoticeEffectsTextureCalling("Early");
		Assert.Same(t[8], s.fsm.Noticeeffects.mainTexture);
		// "Miss" selects index 9, and the unknown "Warm" leaves it in place.
		s.fsm.NoticeEffectsTextureCalling("Miss");
		s.fsm.NoticeEffectsTextureCalling("Warm");
		Assert.Same(t[9], s.fsm.Noticeeffects.mainTexture);
	}

	[Fact]
	public void ScoreTextFollowsTheScoreOnlyDuringPlay()
	{
		// The score text changes only on a frame with GameTime on: 3 is not shown before play, and
		// 4 is not shown after play stops.
		GameScene s = Started();
		s.fsm.currentScore = 3;
		Host.Frame();
		Assert.Equal("0", s.fsm.Score.text);
		s.fsm.GameTime = true;
		Host.Frame();
		s.fsm.GameTime = false;
		s.fsm.currentScore = 4;
		Host.Frame();
		Assert.Equal("3", s.fsm.Score.text);
	}

	[Fact]
	public void PlayerTurnsOnRestartAndAfterFailing()
	{
		GameScene s = GameScene.Build(true);
		Host.Run(3);
		// Build(true) turns the player to 335 degrees within three seconds, and failing turns it
		// to 58. Both are compared to whole degrees.
		Assert.Equal(335, s.fsm.Player.transform.rotation.eulerAngles.y, 0);
		s.fsm.GameTime = s.fsm.GameFailed = true;
		Host.Run(3);
		Assert.Equal(58, s.fsm.Player.transform.rotation.eulerAngles.y, 0);
	}

	[Fact]
	public void SceneryMovesDuringPlayAndReactsToFailure()
	{
		GameScene s = Started();
		Transform env = s.fsm.envMovRef.transform, cloud = s.clouds[0].transform;
		Material track = s.track.renderer.material;
		Host.Run(1);
		// Without play the scenery stays at z 0.
		Assert.Equal(0, env.position.z);
		s.fsm.GameTime = true;
		float cloudZ = cloud.position.z;
		Host.Run(1);
		Assert.True(env.position.z < 0 && cloud.position.z < cloudZ && track.GetTextureOffset("_MainTex").x > 0);
		// A cloud placed at z -61 must wrap within one frame to z 199 to 200.
		cloud.position = new Vector3(0, 30, -61);
		Host.Frame();
		Assert.InRange(cloud.position.z, 199, 200);
		s.fsm.GameFailed = true;
		Host.Frame();
		float offset = track.GetTextureOffset("_MainTex").x;
		// For 0.9 seconds after failing, the cloud speed becomes 5, the track texture stops
		// scrolling and the snow effect is still on. By 1.1 seconds both snow effects are off.
		Host.Run(0.9f);
		Assert.True(s.clouds[0].speed == 5 && track.GetTextureOffset("_MainTex").x == offset && s.track.SnowEffect.activeSelf);
		Host.Run(0.2f);
		Assert.False(s.track.SnowEffect.activeSelf || s.track.FootSnow.activeSelf);
		s.fsm.GameTime = false;
		float z = env.position.z;
		Host.Run(1);
		Assert.Equal(z, env.position.z);
	}

	[Fact]
	public void TracksLeapfrogOnTheGround()
	{
		Host.Reset();
		TrackManager tracks = new GameObject("Tracks").AddComponent<TrackManager>();
		tracks.track_A = new GameObject("Track_A");
		tracks.track_B = new GameObject("Track_B");
		// Each placement keeps x and z, drops y to 0 and names the moved track as next.
		tracks.Position_B_Before_A(new Vector3(1, 5, 300));
		Near(new Vector3(1, 0, 300), tracks.track_B.transform.position);
		Assert.Equal(TrackManager.TrackName.Track_B, tracks.NextTrack);
		tracks.Position_A_Before_B(new Vector3(2, 7, 600));
		Near(new Vector3(2, 0, 600), tracks.track_A.transform.position);
		Assert.Equal(TrackManager.TrackName.Track_A, tracks.NextTrack);
	}

	[Fact]
	public void ShurikenFixHoldsEmissionForAFrame()
	{
		Host.Reset();
		GameObject fx = new GameObject("Effect"), sparks = new GameObject("Sparks");
		sparks.transform.parent = fx.transform;
		ParticleSystem[] systems = { fx.AddComponent<ParticleSystem>(), sparks.AddComponent<ParticleSystem>() };
		fx.AddComponent<CFX_ShurikenThreadFix>();
		// On the first frame the parent and child systems are both stopped with emission off. From
		// the second frame both emit and play.
		Host.Frame();
		Assert.All(systems, p => Assert.False(p.enableEmission || p.isPlaying));
		Host.Frame();
		Assert.All(systems, p => Assert.True(p.enableEmission && p.isPlaying));
	}

	[Fact]
	public void DebugScriptsAnswerClicks()
	{
		Host.Reset();
		GameObject go = new GameObject("Debug");
		go.AddComponent<Renderer>();
		TestScript script = go.AddComponent<TestScript>();
		TestTemp temp = go.AddComponent<TestTemp>();
		temp.mylight = go.AddComponent<Light>();
		temp.myGo = go;
		TestToolBar bar = go.AddComponent<TestToolBar>();
		Host.Frame();
		// Screen positions start at the bottom left, so Screen.height - 20 lands 20 pixels below
		// the top edge, where the GUI buttons sit.
		Host.Click(new Vector3(50, Screen.height - 20));
		Host.Frame();
		// tmpbool is private and is read through reflection after the click.
		Assert.False((bool)typeof(TestScript).GetField("tmpbool", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(script));
		Color c = temp.mylight.color;
		Assert.Equal(c, go.renderer.material.color);
		// The light and the renderer share one colour, and each channel falls in its own range.
		Assert.True(c.r >= 0.2f && c.r <= 0.7f && c.g >= 0.4f && c.g <= 0.9f && c.b >= 0.1f && c.b <= 0.6f);
		Assert.Equal(0, bar.toolbarInt);
		Host.Click(new Vector3(150, Screen.height - 40));
		Host.Frame();
		Assert.Equal(1, bar.toolbarInt);
	}

	[Fact]
	public void CheckHidesItsObjectOnACollision()
	{
		Host.Reset();
		GameObject go = new GameObject("Check");
		go.AddComponent<BoxCollider>();
		go.AddComponent<check>();
		// A second collider at the same origin overlaps the first, and that overlap hides the
		// object.
		new GameObject("Rock").AddComponent<BoxCollider>();
		Host.Frame();
		Assert.False(go.activeSelf);
	}

	[Fact]
	public void EscapeQuitsFromTheGameAndFromTheClouds()
	{
		GameScene s = Started();
		// Escape must quit with the game script disabled and also with both cloud scripts
		// disabled, so either handler alone is enough.
		s.fsm.enabled = false;
		Host.Press(KeyCode.Escape);
		Host.Frame();
		Assert.True(Host.QuitRequested);
		// The flag is cleared so the second press is tested on its own.
		Host.QuitRequested = false;
		s.fsm.enabled = true;
		s.clouds[0].enabled = s.clouds[1].enabled = false;
		Host.Press(KeyCode.Escape);
		Host.Frame();
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void TapPastTheSensorCatchesTheGift()
	{
		GameScene s = Started(true);
		BaloonContainer b = TapAt(s, -3);
		Host.Run(0.5f);
		Assert.True((b.Door1.transform.rotation * Vector3.forward).z < 0.0872f, "door 1 open past 85 degrees");
		Host.Run(1);
		// A second later the gift is hidden, stack box 1 is shown, the score is 1 and the ring
		// effect is on.
		Assert.True(!b.Gift.activeSelf && Shown(s, 1) && s.fsm.currentScore == 1 && s.stack.RingParticleEffect.activeSelf);
		Assert.Same(s.fsm.textEffecttextures[0], s.fsm.texteffects.mainTexture);
		// The success sound is found by searching every object for an AudioSource holding that
		// clip.
		Assert.Contains(Host.Objects, o => o.GetComponent<AudioSource>()?.clip == s.fsm.SuccessSound);
	}

	[Fact]
	public void FifthCatchInARowClearsTheStack()
	{
		GameScene s = Started(true);
		BaloonContainer b = null;
		for (int i = 0; i < 5; i++)
			b = TapAt(s, -3);
		RunUntil(() => !b.Gift.activeSelf);
		Assert.All(Enumerable.Range(1, 5), i => Assert.True(Shown(s, i)));
		Assert.All(s.stack.Giftup, g => Assert.True(g.activeSelf && g.particleSystem.enableEmission));
		Host.Run(0.3f);
		// 0.3 seconds after the fifth gift is caught, tempScore is back to 0 and all six stack
		// children are hidden.
		Assert.Equal(0, s.fsm.tempScore);
		Assert.All(Enumerable.Range(0, 6), i => Assert.False(Shown(s, i)));
	}

	[Fact]
	public void EarlyTapDropsTheGiftBesideTheStackAndEndsTheRun()
	{
		GameScene s = Started(true);
		// A distance of +5 taps before the balloon reaches the sensor, and the Early notice shows
		// at once.
		BaloonContainer b = TapAt(s, 5);
		Assert.Same(s.fsm.textEffecttextures[8], s.fsm.Noticeeffects.mainTexture);
		Giftbox gift = b.Gift.GetComponent<Giftbox>();
		RunUntil(() => gift.GiftBoxL.activeSelf);
		Assert.True(!b.Gift.activeSelf && !Shown(s, 1) && b.Gift.rigidbody.isKinematic);
		// The left-hand box takes the gift's place and material, while the gift itself turns
		// kinematic and hidden.
		Near(b.Gift.transform.position, gift.GiftBoxL.transform.position);
		Assert.Same(b.Gift.renderer.material, gift.GiftBoxL.renderer.material);
		Host.Run(2.5f);
		Assert.True(s.fsm.GameFailed && !s.fsm.GameTime);
	}

	[Fact]
	public void UntouchedBalloonIsAMissAndEndsTheRun()
	{
		GameScene s = Started(true);
		Giftbox gift = OnTrack(s)[0].Gift.GetComponent<Giftbox>();
		RunUntil(() => gift.GiftBoxE.activeSelf);
		Assert.Same(s.fsm.textEffecttextures[9], s.fsm.Noticeeffects.mainTexture);
		Near(gift.transform.position, gift.GiftBoxE.transform.position);
		// 2.5 seconds after a miss or an early tap, the run is failed and play stops.
		Host.Run(2.5f);
		Assert.True(s.fsm.GameFailed && !s.fsm.GameTime);
	}

	[Fact]
	public void LeftBalloonIsParkedForReuseAndTheSecondLaysTheNextRow()
	{
		GameScene s = Started(true);
		BaloonContainer[] row = OnTrack(s);
		TapAt(s, -3);
		// A caught balloon leaves the track, is parked at x 50 under the name Ready, and has its
		// doors and gift reset for reuse.
		RunUntil(() => !row[0].OnTrack);
		Near(new Vector3(50, 0, 0), row[0].transform.position);
		Assert.True(row[0].name == "Ready" && row[0].Gift.activeSelf);
		Near(Vector3.zero, row[0].Door1.transform.rotation.eulerAngles);
		Near(Vector3.zero, row[0].Door2.transform.rotation.eulerAngles);
		Near(new Vector3(903, 206, 0), row[0].Gift.transform.localPosition);
		TapAt(s, -3);
		TapAt(s, -3);
		// Once the fourth balloon can move down, five new balloons must sit beyond the fifth,
		// starting 28 to 41 units past it.
		RunUntil(() => row[3].CanMoveDown);
		float fifth = row[4].transform.localPosition.z;
		BaloonContainer[] next = OnTrack(s).Where(b => b.transform.localPosition.z > fifth).ToArray();
		Assert.Equal(5, next.Length);
		Assert.InRange(next[0].transform.localPosition.z - fifth, 28, 41);
	}

	/// <summary>
	/// Ends a fresh run with the given score and waits 2.5 seconds for the end screen.
	/// </summary>
	static GameGUIFSM End(int score, bool testMode)
	{
		GameGUIFSM fsm = Started(true).fsm;
		fsm.testMode = testMode;
		fsm.currentScore = score;
		fsm.GameEnd();
		Host.Run(2.5f);
		return fsm;
	}

	[Fact]
	public void GameEndShowsTheScoresAndKeepsTheHigherOne()
	{
		PlayerPrefs.DeleteAll();
		// The stored high score starts at 3, so a score of 5 is a new record.
		PlayerPrefs.SetInt("HighScore", 3);
		GameGUIFSM fsm = End(5, false);
		Assert.True(fsm.GameFailed && !fsm.GameTime && fsm.newNotifier.activeSelf && fsm.chotoBeanAnimPlay.animation.IsPlaying("Dispoint"));
		// A culling mask of 1 << 10 renders only layer 10. Asks reaches 2: one at start-up and one
		// at the end.
		Assert.True(fsm.envMovRef.speed == 0 && fsm.AddMofi.asks == 2 && fsm.camera.cullingMask == 1 << 10);
		Assert.Equal(5, PlayerPrefs.GetInt("HighScore"));
		Assert.Equal("5 5", fsm.highScore.text + " " + fsm.CurrentScoreEndUI.text);
		fsm = End(2, false);
		Assert.Equal(5, PlayerPrefs.GetInt("HighScore"));
		Assert.False(fsm.newNotifier.activeSelf);
		Assert.Equal("5 2", fsm.highScore.text + " " + fsm.CurrentScoreEndUI.text);
		// In test mode GameEnd neither fails the run nor asks for another ad.
		fsm = End(2, true);
		Assert.True(!fsm.GameFailed && fsm.GameTime && fsm.AddMofi.asks == 1);
	}

	[Fact]
	public void PlayerReachingATerrainSensorMovesTheOtherTerrainAhead()
	{
		GameScene s = Started();
		Transform[] terrains = s.terrains.terrainSensors.Select(t => t.transform.parent).ToArray();
		// Shifts the moving scenery back by sensor 1's z, so the player meets that sensor on the
		// next frame. Terrain 0 must then sit 2900 ahead of terrain 1, to one decimal.
		s.fsm.envMovRef.transform.position = new Vector3(0, 0, -s.terrains.terrainSensors[1].transform.position.z);
		Host.Frame();
		Assert.Equal(terrains[1].position.z + 2900, terrains[0].position.z, 1);
	}

	[Fact]
	public void ReadmeSampleCatchesTwoThenEndsAndRestartKeepsTheHighScore()
	{
		PlayerPrefs.DeleteAll();
		StringWriter output = new StringWriter();
		// Two catches are followed by an early tap that ends the run. After a restart, one early
		// tap ends a run with score 0. Then comes an unknown command and an escape.
		string sample = "play\nwait 2.9\ntap\nwait 3.5\ntap\nwait 2\ntap\nwait 3\nrestart\nplay\nwait 2\ntap\nwait 3\nhop\nescape\nplay\n";
		GameScene.Run(new StringReader(sample), output);
		// Empty entries are dropped, so the trailing newline adds no line to the count of 15.
		string[] lines = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
		Assert.Equal(15, lines.Length);
		Assert.Contains("score=2 stack=1 effect=Cold", lines[4]);
		Assert.Contains("notice=Early", lines[6]);
		Assert.EndsWith("| end: score 2 high 2 NEW", lines[7]);
		Assert.EndsWith("| end: score 0 high 2", lines[12]);
		Assert.Equal("unknown command: hop", lines[13]);
	}
}
