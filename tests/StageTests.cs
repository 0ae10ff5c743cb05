/*
 * Drives a built stage through the engine host's input and clock to check several behaviours:
 * Maya's movement by touch and joystick, the game camera's follow, the HUD's call, All and pause
 * buttons, hits on Maya and on ants, and the radar. StageRig.Load builds the scene and runs its
 * first frame. A test's ants are added inside that build, so their Start runs with the scene's.
 * The tests then feed clicks, touches, axes and keys and advance time with Run or Step. The fields
 * share the current stage and its ants between helpers and assertions, and most tests end by
 * checking that the host logged no errors.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Playing a stage: Maya moves by touch and joystick, the camera follows, the HUD calls ants and pauses.
public class StageTests : Rig
{
	Stage s;
	FollowerControllerWorkerNavMesh worker;
	FollowerControllerTransporterNavMesh transporter;
	/// <summary>
	/// farWarrior sits 12 units ahead, beyond the reach of a call made at Maya's start, while the
	/// other three ants lie within 4 units of her.
	/// </summary>
	FollowerControllerWarriorNavMesh warrior, farWarrior;

	// The stage with a worker, a transporter and a warrior around Maya, and a warrior beyond her call.
	void LoadWithAnts()
	{
		s = StageRig.Load(st =>
		{
			worker = st.AddWorker(new Vector3(3, 0, 2));
			transporter = st.AddTransporter(new Vector3(-3, 0, 2));
			warrior = st.AddWarrior(new Vector3(0, 0, 4));
			farWarrior = st.AddWarrior(new Vector3(0, 0, 12));
		});
	}

	Vector3 Maya { get { return s.Player.transform.position; } }

	/// <summary>
	/// Gives the horizontal distance, zeroing y on both copies so Maya's 0.5 height does not count;
	/// for example, (3, 0.5, 4) to the origin gives 5.
	/// </summary>
	static float Flat(Vector3 a, Vector3 b) { a.y = b.y = 0; return (a - b).magnitude; }

	// The arrow keys fly her 15 units ahead (+z).
	void FlyAhead()
	{
		// The axis is held for 1.5 s, then released with 0.5 s more so she has stopped before the
		// check that she is 12 to 18 units ahead.
		EngineHost.SetAxis("Vertical", 1);
		EngineHost.Run(1.5f);
		EngineHost.SetAxis("Vertical", 0);
		EngineHost.Run(0.5f);
		Assert.InRange(Maya.z, 12, 18);
	}

	/// <summary>
	/// Compares against an empty array so that a failure lists the logged errors.
	/// </summary>
	void NoErrors() { Assert.Equal(new string[0], EngineHost.Errors.ToArray()); }

	[Fact]
	public void ATouchOnTheGroundSendsMayaThereAndTheCameraFollows()
	{
		s = StageRig.Load();
		Vector3 target = new Vector3(3, 0, 6);
		Vector3 screen = s.ScreenPoint(target);
		// A single click (a press, then a release on the next frame) gives only a short hop of 0.3
		// to 2 units toward the target, after which she stays put.
		EngineHost.Click(screen.x, screen.y);
		EngineHost.Run(0.5f);
		Vector3 hop = Maya;
		Assert.InRange(Flat(hop, Vector3.zero), 0.3f, 2f);
		Assert.True(Flat(hop, target) < Flat(Vector3.zero, target));
		EngineHost.Run(0.5f);
		Assert.Equal(hop, Maya);

		// Held down, the finger keeps her flying that way; lifted, she stops where it led her.
		EngineHost.SetMousePosition(screen.x, screen.y);
		// Holding the button keeps steering her, and she must come within 1 unit of the target
		// inside 3 seconds.
		EngineHost.SetMouseButton(0, true);
		Assert.True(EngineHost.RunUntil(() => Flat(Maya, target) < 1, 3));
		Assert.True(s.Sound("myFly").isPlaying);
		Assert.True(s.Maya.anim.IsPlaying("Run"));
		EngineHost.SetMouseButton(0, false);
		EngineHost.Run(1);
		Vector3 stop = Maya;
		EngineHost.Run(1);
		Assert.Equal(stop, Maya);
		Assert.InRange(Flat(stop, target), 0, 2);
		// The mesh turns rather than the body, and its forward ends close to the direction from
		// the start to the target.
		Assert.True(Flat(s.Mesh.forward, target.normalized) < 0.3f);
		// The camera starts at (0, 5.5, -10) with Maya at (0, 0.5, 0), and the same (0, 5, -10)
		// offset holds after she has moved.
		Assert.Equal(new Vector3(0, 5, -10), s.GameCamera.transform.position - Maya);
		NoErrors();
	}

	[Fact]
	public void TheJoystickMovesHerWhereTheStickPointsAndTapsNoLonger()
	{
		GameGlobal.GetInstance();
		EngineHost.Step();
		// The setting is made on the global progress before the stage loads, so Maya reads
		// joystick control in her Start.
		GameGlobal.Instance.mGameProgress.isJoyControll = 1;
		s = StageRig.Load();
		Vector3 ground = s.ScreenPoint(new Vector3(0, 0, 6));
		EngineHost.Click(ground.x, ground.y);
		EngineHost.Run(1);
		// In joystick mode a tap on the ground leaves her at her start.
		Assert.Equal(new Vector3(0, 0.5f, 0), Maya);

		Vector3 pad = EngineHost.ScreenPoint(s.HudCamera, s.Joy.transform.position);
		// The touch begins on the pad in its own frame before moving, and a drag of 60 pixels to
		// the right sends her along +x only.
		EngineHost.SetTouches(EngineHost.Touch(0, pad.x, pad.y, TouchPhase.Began));
		EngineHost.Step();
		EngineHost.SetTouches(EngineHost.Touch(0, pad.x + 60, pad.y, TouchPhase.Moved));
		EngineHost.Run(1);
		Assert.True(s.Joy.movableTrans.renderer.enabled);
		Assert.InRange(Maya.x, 5, 12);
		Assert.InRange(Maya.z, -0.1f, 0.1f);
		EngineHost.SetTouches(EngineHost.Touch(0, pad.x + 60, pad.y, TouchPhase.Ended));
		EngineHost.Step();
		// Ending the touch and then clearing all touches stops her and hides the knob.
		EngineHost.SetTouches();
		EngineHost.Run(0.5f);
		Vector3 stop = Maya;
		EngineHost.Run(0.5f);
		Assert.Equal(stop, Maya);
		Assert.False(s.Joy.movableTrans.renderer.enabled);
		NoErrors();
	}

	[Fact]
	public void EachCallButtonCallsTheAntsOfItsKindNearMayaIntoHerGroup()
	{
		LoadWithAnts();
		Renderer ring = s.Player.transform.Find("Sphere_CallRender_maya").GetComponent<Renderer>();
		// A call lights the ring in the button's colour, plays that kind's sound once and takes
		// only ants of that kind.
		s.Tap("Worker_BTN");
		Assert.True(ring.enabled);
		Assert.Equal(s.Buttons.workerColor, ring.material.color);
		Assert.Equal(1, EngineHost.TimesPlayed(s.Sound("antWork")));
		Assert.True(worker.shouldFollow);
		Assert.False(transporter.shouldFollow || warrior.shouldFollow);
		s.Tap("Transporter_BTN");
		s.Tap("Warrior_BTN");
		// The second warrior tap still plays the follow sound, making four in all, but adds no
		// second warrior, so each group holds one ant.
		s.Tap("Warrior_BTN");
		EngineHost.Run(1);
		Assert.False(ring.enabled);
		Assert.Equal(4, EngineHost.TimesPlayed(s.Sound("follow")));
		Assert.Equal(new[] { 1, 1, 1 }, new[] { s.Maya.workersArray.length, s.Maya.transportersArray.length, s.Maya.warriorsArray.length });
		Assert.Equal("1 1 1", s.Text("Worker_BTN/num").text + " " + s.Text("Transporter_BTN/num").text + " " + s.Text("Warrior_BTN/num").text);
		// The warrior 12 units away is out of reach.
		Assert.False(farWarrior.shouldFollow);

		// They follow her to their places behind her.
		FlyAhead();
		EngineHost.Run(5);
		foreach (FollowerController ant in new FollowerController[] { worker, transporter, warrior })
			Assert.True(Flat(ant.transform.position, s.Maya.getFollowPoint(ant.numFollower)) < 1.5f, ant.name);
		NoErrors();
	}

	// A stage may lack the follow sound: a call still ends, its ring put out.
	[Fact]
	public void ACallEndsWithoutTheFollowSound()
	{
		// The follow sound is deactivated inside the build, so it is already inactive when the
		// stage's scripts start.
		s = StageRig.Load(st => st.Sound("follow").gameObject.active = false);
		s.Tap("Worker_BTN");
		EngineHost.Run(1);
		Assert.False(s.Player.transform.Find("Sphere_CallRender_maya").renderer.enabled);
		NoErrors();
	}

	[Fact]
	public void AllSendsTheGroupAway()
	{
		LoadWithAnts();
		s.Tap("Worker_BTN");
		s.Tap("Transporter_BTN");
		s.Tap("Warrior_BTN");
		EngineHost.Run(1);
		s.Tap("All_BTN");
		EngineHost.Run(1);
		// All dismisses every follower with a single unfollow sound and resets each counter to 0.
		Assert.Equal(1, EngineHost.TimesPlayed(s.Sound("unfollow")));
		Assert.False(worker.shouldFollow || transporter.shouldFollow || warrior.shouldFollow);
		Assert.Equal("0 0 0", s.Text("Worker_BTN/num").text + " " + s.Text("Transporter_BTN/num").text + " " + s.Text("Warrior_BTN/num").text);
		Vector3 left = worker.transform.position;
		FlyAhead();
		// A dismissed worker no longer moves with her.
		Assert.Equal(left, worker.transform.position);
		NoErrors();
	}

	[Fact]
	public void PauseFreezesTheGameUntilResumed()
	{
		s = StageRig.Load();
		GameObject window = s.HudObject("PAUSE_ANIM");
		s.Tap("RightSide/INGAME/PAUSE");
		EngineHost.Run(2);
		Assert.True(window.active);
		// Pausing slows time to 0.0001 rather than 0 and drops the volume to 0.1, and the pause
		// sound and the three tip sounds each play once.
		Assert.Equal(0.0001f, Time.timeScale);
		Assert.Equal(0.1f, AudioListener.volume);
		Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { "sPause", "tipNotify", "tipNotify2", "tipNotify3" }.Select(n => EngineHost.TimesPlayed(s.Sound(n))));
		int clock = s.Clock.timeScene;
		EngineHost.Run(3);
		// The stage clock does not advance during three paused seconds.
		Assert.Equal(clock, s.Clock.timeScene);
		s.Tap("PAUSE_ANIM/PAUSE/0Resume");
		EngineHost.Run(2);
		Assert.False(window.active);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1f, AudioListener.volume);

		// Escape opens and closes the same window as the buttons.
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(2);
		Assert.True(window.active);
		Assert.Equal(0.0001f, Time.timeScale);
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(2);
		Assert.False(window.active);
		Assert.Equal(1f, Time.timeScale);
		NoErrors();
	}

	[Theory]
	[InlineData("0Replay", StageRig.Scene)]
	[InlineData("0Back", "Main_GUI")]
	public void FromThePauseWindowReplayReloadsTheStageAndBackOpensTheMenu(string button, string scene)
	{
		s = StageRig.Load();
		Stage first = s;
		s.Tap("RightSide/INGAME/PAUSE");
		EngineHost.Run(2);
		s.Tap("PAUSE_ANIM/PAUSE/" + button);
		// Only the stage and then the chosen scene have been loaded. Time and volume are restored
		// before leaving, and the first build's Player is destroyed, which Unity's bool conversion
		// reports as false.
		Assert.Equal(new[] { StageRig.Scene, scene }, EngineHost.LoadedScenes);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1f, AudioListener.volume);
		Assert.False(first.Player);
		NoErrors();
	}

	[Fact]
	public void TheControlToggleSwitchesAndSavesIsJoyControll()
	{
		s = StageRig.Load();
		Assert.False(s.Maya.isJoyControll);
		s.Tap("RightSide/INGAME/PAUSE");
		EngineHost.Run(2);
		// The toggle takes effect at once and moves the check mark to the joystick option.
		s.Tap("PAUSE_ANIM/PAUSE/joyControll");
		Assert.True(s.Maya.isJoyControll);
		Assert.True(s.HudObject("PAUSE_ANIM/PAUSE/joyControll/on").active);
		Assert.False(s.HudObject("PAUSE_ANIM/PAUSE/touchControll/on").active);

		Restart();
		// After Restart the choice comes back from the saved prefs, and the pause window starts
		// hidden.
		s = StageRig.Load();
		Assert.True(s.Maya.isJoyControll);
		Assert.False(s.HudObject("PAUSE_ANIM").active);
		s.Tap("RightSide/INGAME/PAUSE");
		EngineHost.Run(2);
		Assert.True(s.HudObject("PAUSE_ANIM/PAUSE/joyControll/on").active);
		s.Tap("PAUSE_ANIM/PAUSE/touchControll");
		Assert.False(s.Maya.isJoyControll);
		// Switching back stores 0 under isJoyControll in the encrypted prefs; -1 would mean that
		// no value was found.
		Assert.Equal(0, EncryptedPlayerPrefs.GetInt("isJoyControll", -1));
		NoErrors();
	}

	[Fact]
	public void AHitKnocksMayaBackTintsHerRedAndCostsTime()
	{
		LoadWithAnts();
		int clock = s.Clock.timeScene;
		s.Maya.Damage();
		EngineHost.Run(0.2f);
		// Within 0.2 s the hit lifts her above a height of 1 and pushes her back past z = -0.3.
		Assert.True(Maya.y > 1 && Maya.z < -0.3f);
		Assert.Equal(Color.red, s.Maya.mRenderer.material.color);
		Assert.Equal(1, EngineHost.TimesPlayed(s.Sound("myDamage")));
		// A hit takes 20 from the stage clock, shown as -20 with the time text turned red.
		Assert.Equal(clock - 20, s.Clock.timeScene);
		Assert.Equal("-20", s.Text("RELOJ_GUI/TimeText/plusMinus").text);
		Assert.Equal(Color.red, s.Text("RELOJ_GUI/TimeText").renderer.material.color);

		// While she reels, another hit costs nothing, and neither taps nor calls reach her.
		s.Maya.Damage();
		Vector3 ground = s.ScreenPoint(new Vector3(0, 0, 6));
		EngineHost.Click(ground.x, ground.y);
		s.Tap("Warrior_BTN");
		// The second hit, the ground tap and the warrior call all came while she reeled, so the
		// clock and the warrior are unchanged.
		Assert.Equal(clock - 20, s.Clock.timeScene);
		Assert.False(warrior.shouldFollow);
		EngineHost.Run(2);
		Assert.Equal(Color.white, s.Maya.mRenderer.material.color);
		Assert.False(s.Maya.isDamaging);
		Assert.Equal(0.5f, Maya.y, 3);
		// Two seconds later she is white again, back at height 0.5 and resting 0.5 to 1.5 units
		// behind her start.
		Assert.InRange(Maya.z, -1.5f, -0.5f);
		NoErrors();
	}

	[Fact]
	public void TheRadarTurnsRedWhileAnAntIsHurt()
	{
		LoadWithAnts();
		Material radar = s.PatrolCam.transform.Find("00Ground_Radar").renderer.material;
		s.Tap("Worker_BTN");
		EngineHost.Run(1);
		// With no hurt ant the radar is black at 0.3 alpha. One hurt ant turns it red at the same
		// alpha and leaves a marker.
		Assert.Equal(new Color(0, 0, 0, 0.3f), radar.color);
		worker.Damage();
		EngineHost.Run(1);
		Assert.Equal(new Color(1, 0, 0, 0.3f), radar.color);
		Assert.Equal(1, s.Maya.damagedAnts);
		Assert.True(worker.alertObject.GetComponent<deadAntInRadar>());

		// Recovered, it waits to be called; called back, the radar clears and its marker goes.
		EngineHost.Run(3);
		// Recovered after three seconds, the worker does not rejoin by itself.
		Assert.False(worker.shouldFollow);
		s.Tap("Worker_BTN");
		EngineHost.Run(1);
		// Calling it back clears the count, destroys its marker and restores the black radar.
		Assert.Equal(0, s.Maya.damagedAnts);
		Assert.Null(worker.alertObject);
		Assert.Equal(new Color(0, 0, 0, 0.3f), radar.color);
		NoErrors();
	}

	[Fact]
	public void TheMarkerOfAFarFallenAntStaysAtTheRadarsRimTowardIt()
	{
		LoadWithAnts();
		worker.Damage();
		EngineHost.SetAxis("Vertical", 1);
		// Flying for 4.5 s leaves the hurt worker 40 to 55 units from Maya, more than the 30 units
		// each way that the radar camera shows.
		EngineHost.Run(4.5f);
		EngineHost.SetAxis("Vertical", 0);
		EngineHost.Run(3);
		Vector3 radar = s.PatrolCam.transform.position, marker = worker.alertObject.transform.position;
		Assert.InRange(Flat(Maya, worker.transform.position), 40, 55);
		Assert.InRange(Flat(marker, radar), 28, 31);
		// The marker sits on the rim, 28 to 31 units from the radar's centre, on the line toward
		// the ant. With the ant 50 units from the centre, the marker lies 19 to 22 units from the
		// ant.
		Assert.InRange(Flat(marker, worker.transform.position), Flat(radar, worker.transform.position) - 31, Flat(radar, worker.transform.position) - 28);
		NoErrors();
	}
}
