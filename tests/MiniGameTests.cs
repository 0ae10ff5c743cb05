/*
 * Builds each mini-game scene by hand from GameObjects and components and registers it with
 * EngineHost. Each test then drives the scene with touches, the mouse, axes and clicks. It checks
 * positions, sounds, fades and the list of loaded scenes. GameCamera, Box, Sound, Button and
 * Dialog make the recurring pieces. BuildBen, BuildBea and BuildFlip assemble whole scenes; Flip's
 * is built on a StageRig stage, and its dialogs and exit swap Maya's objects for Flip's and back.
 * The static flip field carries the Flip rig out of the registered builder, so each build replaces
 * it. Most tests end with NoErrors, which fails if the host logged any error.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

// The mini-games, each its own scene built as the scene holds it, and the scene changes into and out of them.
public class MiniGameTests : Rig
{

	/// <summary>
	/// Joins every logged error into the failure message, and passes only when none were logged.
	/// </summary>
	void NoErrors() { Assert.Equal("", string.Join("\n", EngineHost.Errors)); }

	// The game camera with its fade plane (shown, its renderer off) as the mini-games hold it.
	static GameObject GameCamera(Vector3 at, Vector3 lookAt)
	{
		// The fade plane sits 1 unit in front of the camera, with its renderer off and a
		// cameraTransitionIN clip. Tests detect a fade-out by that renderer turning on and the
		// clip's speed becoming -1.
		GameObject go = new GameObject("00GameCamera");
		go.tag = "MainCamera";
		go.transform.position = at;
		go.transform.LookAt(lookAt);
		go.AddComponent<Camera>();
		GameObject fade = Stage.Child(go, "Plano1x1", 0, 0, 1);
		fade.AddComponent<Renderer>().enabled = false;
		Stage.Clips(fade.AddComponent<Animation>(), "cameraTransitionIN");
		return go;
	}

	/// <summary>
	/// The parent is set before the position, so at is a world position either way. Asking for
	/// BoxCollider returns the collider already added instead of adding a second one; any other T
	/// is added beside it.
	/// </summary>
	static T Box<T>(string name, Vector3 at, Vector3 size, bool trigger, int layer = 0, GameObject parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		go.layer = layer;
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.position = at;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return typeof(T) == typeof(BoxCollider) ? box as T : go.AddComponent<T>();
	}

	static AudioSource Sound(GameObject parent, string name) { return Stage.Child(parent, name).AddComponent<AudioSource>(); }

	/// <summary>
	/// Found by path on each access, so it resolves to the camera of the latest build.
	/// </summary>
	static Animation Fade { get { return GameObject.Find("00GameCamera/Plano1x1").GetComponent<Animation>(); } }

	// ---- Ben: the ball rolled by the stick over 20 pick-ups on a 60-unit floor, a reset trigger below ----

	class Ben { public BenController2 Ball; public benManager Manager; public JoyInput Joy; public Camera Hud; public AudioSource PickUp; }

	/// <summary>
	/// Layers used are 10 for the HUD, 8 for the floor and 18 for the ball. The stick sits 8 in
	/// front of the orthographic HUD camera at y 500, turned 180 about y. The floor spans x -10 to
	/// 50, and the 20 pick-ups stand 1 apart from x 3 to 22.
	/// </summary>
	static Ben BuildBen(bool silentZone)
	{
		Ben b = new Ben();
		GameCamera(new Vector3(0, 10, -15), new Vector3(0, 0, 0));
		GameObject hud = new GameObject("Camera2D");
		hud.layer = 10;
		hud.transform.position = new Vector3(0, 500, 0);
		b.Hud = hud.AddComponent<Camera>();
		b.Hud.orthographic = true;
		b.Hud.orthographicSize = 16;
		GameObject stick = Stage.Child(hud, "00JoyStick", 0, 0, 8);
		stick.transform.localRotation = Quaternion.Euler(0, 180, 0);
		stick.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f);
		b.Joy = stick.AddComponent<JoyInput>();
		b.Joy.cam2d = b.Hud;
		b.Joy.movableTrans = Stage.Child(stick, "knob").transform;
		b.Joy.movableTrans.gameObject.AddComponent<Renderer>();
		hud.AddComponent<joystickPosition>().dirJoy = stick.transform;

		GameObject level = new GameObject("Ben_Scene");
		Box<BoxCollider>("Floor", new Vector3(20, -0.5f, 0), new Vector3(60, 1, 20), false, 8, level);
		for (int i = 0; i < 20; i++) Box<sizeUp>("Pick" + i, new Vector3(3 + i, 1, 0), new Vector3(1, 1, 1), true, 0, level);
		// The optional hole, centred at x 70 and 60 wide, spans x 40 to 100 and y -10 to 0, along
		// the path past the floor's end at x 50.
		if (silentZone) Box<avoidSoundben>("Hole", new Vector3(70, -5, 0), new Vector3(60, 10, 20), true, 0, level);
		// At y -12 and 400 by 400, the reset trigger lies under every path off the floor. Unlike
		// the level pieces, it has no parent.
		Box<resetBenGame>("Reset", new Vector3(0, -12, 0), new Vector3(400, 2, 400), true);
		b.PickUp = new GameObject("PickUpSound").AddComponent<AudioSource>();

		GameObject ball = new GameObject("00Ben");
		ball.tag = "Player";
		ball.layer = 18;
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<SphereCollider>();
		b.Ball = ball.AddComponent<BenController2>();
		b.Ball.benMesh = Stage.Child(ball, "ball").transform;
		b.Ball.benTrigger = Stage.Child(ball, "trigger").transform;
		b.Ball.benGraphic = Stage.Child(ball, "Ben").transform;
		b.Ball.benAnim = Stage.Clips(b.Ball.benGraphic.gameObject.AddComponent<Animation>(), "Run");
		b.Ball.mTouchJoy = b.Joy;
		b.Ball.bolaSound = Sound(ball, "bola");
		b.Ball.caidaSound = Sound(ball, "caida");
		// 1.05 is half of the 2.1 scale the test expects at the start, so a ball of unit diameter
		// rests on the floor's top at y 0.
		ball.transform.position = new Vector3(0, 1.05f, 0);

		GameObject manager = new GameObject("00GameManager");
		manager.tag = "GameManager";
		b.Manager = manager.AddComponent<benManager>();
		b.Manager.sizeUpText = Stage.Child(hud, "sizeUpText").AddComponent<TextMesh>();
		b.Manager.winText = Stage.Child(hud, "winText").AddComponent<TextMesh>();
		return b;
	}

	/// <summary>
	/// b is filled in by the registered builder when the scene loads. The Step lets the built
	/// components start before the rig is returned.
	/// </summary>
	Ben LoadBen(bool silentZone = false)
	{
		Ben b = null;
		EngineHost.RegisterScene("benGame02", () => b = BuildBen(silentZone));
		EngineHost.LoadScene("benGame02");
		EngineHost.Step();
		return b;
	}

	// A finger on the stick, then moved by dx pixels.
	static void HoldStick(Ben b, float dx)
	{
		// The touch begins on the stick's pixel and then moves dx pixels right. No lift is sent,
		// so the stick stays held for as long as the host keeps this touch.
		Vector3 pad = EngineHost.ScreenPoint(b.Hud, b.Joy.transform.position);
		EngineHost.SetTouches(EngineHost.Touch(0, pad.x, pad.y, TouchPhase.Began));
		EngineHost.Step();
		EngineHost.SetTouches(EngineHost.Touch(0, pad.x + dx, pad.y, TouchPhase.Moved));
	}

	[Fact]
	public void BenRollsByTheStickGrowsOnEachPickUpAndWinsAt20()
	{
		Ben b = LoadBen();
		Assert.Equal(new Vector3(2.1f, 2.1f, 2.1f), b.Ball.transform.localScale);
		Assert.False(b.Manager.winText.active);
		HoldStick(b, 40);
		EngineHost.Run(1);
		Assert.True(b.Joy.movableTrans.renderer.enabled);
		Assert.True(b.Ball.transform.position.x > 0.5f);
		Assert.True(b.Ball.bolaSound.isPlaying);
		// Pick-ups are collected as the ball rolls over x 3 to 22. The win text must stay off at
		// 19 and turn on one Step after the 20th.
		Assert.True(EngineHost.RunUntil(() => b.Manager.numSizeUp == 19, 5));
		Assert.False(b.Manager.winText.active);
		Assert.True(EngineHost.RunUntil(() => b.Manager.numSizeUp == 20, 2));
		EngineHost.Step();
		Assert.True(b.Manager.winText.active);
		Assert.Equal("20", b.Manager.sizeUpText.text);
		Assert.Equal(20, EngineHost.TimesPlayed(b.PickUp));
		// The scale goes from 2.1 to 4.1 over 20 pick-ups, 0.1 each. The centre rises to about
		// 2.05, half the scale above the floor.
		Assert.Equal(4.1f, b.Ball.transform.localScale.x, 3);
		// The graphic must sit exactly on the ball's position.
		Assert.Equal(b.Ball.transform.position, b.Ball.benGraphic.position);
		Assert.InRange(b.Ball.transform.position.y, 2.04f, 2.06f);
		NoErrors();
	}

	// Off the floor's end it falls (its fall sound, unless over a silent hole) into the reset trigger:
	// the fade runs backwards, the sound fades, the level hides, and the scene reloads at full volume.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void BenFallingIntoTheResetTriggerFadesAndReloads(bool silentZone)
	{
		Ben b = LoadBen(silentZone);
		HoldStick(b, 40);
		Assert.True(EngineHost.RunUntil(() => Fade.isPlaying, 10));
		// Holding right rolls the ball past x 50. The fall sound must play only in the variant
		// without the hole.
		Assert.Equal(!silentZone, EngineHost.TimesPlayed(b.Ball.caidaSound) > 0);
		Assert.False(b.Ball.bolaSound.isPlaying);
		Assert.True(Fade.GetComponent<Renderer>().enabled);
		// A speed of -1 plays the transition clip backwards.
		Assert.Equal(-1, Fade["cameraTransitionIN"].speed);
		EngineHost.Run(1);
		Assert.Null(GameObject.Find("Ben_Scene"));
		Assert.True(AudioListener.volume < 0.1f);
		// After 1 s the level object is gone and the volume is near 0, but the scene has not
		// reloaded yet. The reload comes within the next 0.6 s, with the volume back at 1.
		Assert.Equal(new[] { "benGame02" }, EngineHost.LoadedScenes);
		EngineHost.Run(0.6f);
		Assert.Equal(new[] { "benGame02", "benGame02" }, EngineHost.LoadedScenes);
		Assert.Equal(1f, AudioListener.volume);
		NoErrors();
	}

	// The mouse-driven ball: a held button steers by the pointer's offset from the screen's centre, else the keys.
	[Fact]
	public void TheMouseBallRollsTowardThePointerOrByTheKeys()
	{
		// The pointer is placed at 960, 360 with the button held, and the test expects an x speed
		// near 2.4 and none on z. After release, the vertical axis must add about 5 on z while the
		// x speed is kept.
		Rigidbody ball = null;
		EngineHost.Build(() =>
		{
			Box<BoxCollider>("Floor", new Vector3(0, -0.5f, 0), new Vector3(100, 1, 100), false);
			ball = Box<Rigidbody>("Ball", new Vector3(0, 0.5f, 0), new Vector3(1, 1, 1), false, 18);
			ball.gameObject.AddComponent<BenController3>();
		});
		EngineHost.SetMousePosition(960, 360);
		EngineHost.SetMouseButton(0, true);
		EngineHost.Run(1);
		Assert.InRange(ball.velocity.x, 2.3f, 2.5f);
		Assert.Equal(0, ball.velocity.z);
		EngineHost.SetMouseButton(0, false);
		EngineHost.SetAxis("Vertical", 1);
		EngineHost.Run(1);
		Assert.InRange(ball.velocity.x, 2.3f, 2.5f);
		Assert.InRange(ball.velocity.z, 4.8f, 5);
	}

	// ---- Bea: the boat with the camera on it, three lanes (z 15, 0, -15), a boost and a rock on lane z 15 ----

	class Bea { public beaController Boat; public touchControll Lanes; }

	/// <summary>
	/// The boat has no gravity and starts at z 0. The game camera is parented to it, 12 behind and
	/// 8 up, looking ahead, and also carries followBeaCam. Both the boost trigger at x 40 and the
	/// layer-16 rock at x 90 sit on the z 15 lane.
	/// </summary>
	static Bea BuildBea()
	{
		Bea b = new Bea();
		GameObject boat = new GameObject("00Bea");
		boat.layer = 18;
		boat.transform.position = new Vector3(0, 0.5f, 0);
		boat.AddComponent<Rigidbody>().useGravity = false;
		boat.AddComponent<BoxCollider>();
		b.Boat = boat.AddComponent<beaController>();
		b.Boat.boat = Stage.Child(boat, "boat").transform;
		b.Boat.auchSound = Sound(boat, "auch");
		GameObject cam = GameCamera(new Vector3(-12, 8, 0), new Vector3(10, 0, 0));
		cam.transform.parent = boat.transform;
		cam.AddComponent<followBeaCam>().target = boat.transform;

		GameObject lanes = new GameObject("Lanes");
		b.Lanes = lanes.AddComponent<touchControll>();
		b.Lanes.mCollider01 = Lane(lanes, "lane01", 15);
		b.Lanes.mCollider02 = Lane(lanes, "lane02", 0);
		b.Lanes.mCollider03 = Lane(lanes, "lane03", -15);
		b.Boat.mTouch = b.Lanes;
		Box<addSpeedBea>("Boost", new Vector3(40, 0.5f, 15), new Vector3(2, 4, 10), true);
		Box<BoxCollider>("Rock", new Vector3(90, 0.5f, 15), new Vector3(2, 4, 10), false, 16);
		return b;
	}

	static Collider Lane(GameObject parent, string name, float z)
	{
		// Lanes are thin colliders 1000 long, centred on x 500 at y -1. Each gets a renderer so
		// the test can read which lane is lit.
		BoxCollider lane = Box<BoxCollider>(name, new Vector3(500, -1, z), new Vector3(1000, 0.2f, 10), false, 0, parent);
		lane.gameObject.AddComponent<Renderer>();
		return lane;
	}

	[Fact]
	public void BeaSailsOnChangesLaneOnATapSpeedsUpAndReloadsOnAHit()
	{
		Bea b = null;
		EngineHost.RegisterScene("beaGame", () => b = BuildBea());
		EngineHost.LoadScene("beaGame");
		// After 0.5 s the boat must be between x 10 and 20 on z 0, with only the middle lane lit.
		EngineHost.Run(0.5f);
		Transform boat = b.Boat.transform;
		Assert.InRange(boat.position.x, 10, 20);
		Assert.Equal(0, boat.position.z, 3);
		Assert.Equal(new[] { false, true, false }, new[] { b.Lanes.mCollider01, b.Lanes.mCollider02, b.Lanes.mCollider03 }.Select(l => l.renderer.enabled));

		Camera cam = Camera.main;
		// The tap falls on the z 15 lane, 30 ahead of the boat, projected through the main camera.
		// The boat must reach about z 15 while the camera's z stays at 0.
		Vector3 tap = EngineHost.ScreenPoint(cam, new Vector3(boat.position.x + 30, -1, 15));
		EngineHost.Click(tap.x, tap.y);
		EngineHost.Run(0.5f);
		Assert.InRange(boat.position.z, 14.5f, 15.1f);
		Assert.Equal(0, cam.transform.position.z, 3);
		Assert.Equal(new[] { true, false, false }, new[] { b.Lanes.mCollider01, b.Lanes.mCollider02, b.Lanes.mCollider03 }.Select(l => l.renderer.enabled));
		// Crossing the boost at x 40 on that lane must raise the boat's speed to 40.
		Assert.True(EngineHost.RunUntil(() => boat.position.x > 45, 2));
		Assert.Equal(40, b.Boat.speed);

		// The rock at x 90 must play the hit sound and detach the boat model. The fade starts
		// about a second later, and the reload about a second after that.
		Assert.True(EngineHost.RunUntil(() => b.Boat.auchSound.isPlaying, 2));
		Assert.Null(b.Boat.boat.parent);
		Renderer fade = cam.transform.Find("Plano1x1").renderer;
		Assert.False(fade.enabled);
		EngineHost.Run(1.1f);
		Assert.True(fade.enabled);
		Assert.Equal(-1, fade.animation["cameraTransitionIN"].speed);
		Assert.Equal(new[] { "beaGame" }, EngineHost.LoadedScenes);
		EngineHost.Run(1);
		Assert.Equal(new[] { "beaGame", "beaGame" }, EngineHost.LoadedScenes);
		NoErrors();
	}

	// ---- Max: a stage with Max in Maya's place, the smooth-follow camera and a follower ----

	[Fact]
	public void MaxMovesAfterHisLockAndTheCameraAndFollowerTrackHim()
	{
		// Maya's player is made inactive and untagged and its follow script disabled, so Max is
		// the only Player. The game camera carries MayaCamera_max.
		MaxController max = null;
		FollowMax follower = null;
		StageRig.Register(st =>
		{
			st.Player.active = false;
			st.Player.tag = "Untagged";
			st.Follow.enabled = false;
			st.GameCamera.AddComponent<MayaCamera_max>();
			GameObject go = new GameObject("00MaxController");
			go.tag = "Player";
			go.layer = 18;
			go.transform.position = new Vector3(0, 0.5f, 0);
			go.AddComponent<Rigidbody>();
			go.AddComponent<CapsuleCollider>().height = 1;
			max = go.AddComponent<MaxController>();
			max.speed = 4;
			GameObject mesh = Stage.Child(go, "Max");
			max.mesh = mesh.transform;
			max.anim = Stage.Clips(mesh.AddComponent<Animation>(), "Idle", "Run", "Damaged");
			max.mRenderer = mesh.AddComponent<Renderer>();
			Stage.Child(go, "Sphere_CallRender_maya").AddComponent<Renderer>();
			follower = new GameObject("Follower").AddComponent<FollowMax>();
			follower.maxTransform = go.transform;
			follower.maxTransformB = new GameObject("Lookout").transform;
		}, "maxGame");
		// The global instance is created and stepped before the stage scene loads.
		GameGlobal.GetInstance();
		EngineHost.Step();
		EngineHost.LoadScene("maxGame");
		Stage s = StageRig.Current;
		EngineHost.SetAxis("Vertical", 1);
		// For 4.8 s Max must stay at his start even with the axis held. Within the following
		// second he must move between 3 and 12 on z.
		EngineHost.Run(4.8f);
		Assert.Equal(new Vector3(0, 0.5f, 0), max.transform.position);
		EngineHost.Run(1);
		Assert.InRange(max.transform.position.z, 3, 12);
		Assert.True(max.anim.IsPlaying("Run"));
		Assert.True(s.Sound("myFly").isPlaying);
		EngineHost.SetAxis("Vertical", 0);
		EngineHost.Run(1);
		Vector3 at = max.transform.position;
		Assert.True((follower.transform.position - at).magnitude < 0.5f);
		// Once he stops, the follower must be on him and the camera about 5 above and 10 behind
		// him.
		Assert.True((s.GameCamera.transform.position - at - new Vector3(0, 5, -10)).magnitude < 0.5f);

		// A hit knocks him back and tints him, but costs no time.
		int clock = s.Clock.timeScene;
		max.Damage();
		Assert.Equal(clock, s.Clock.timeScene);
		EngineHost.Run(0.2f);
		Assert.True(max.transform.position.z < at.z - 0.2f);
		Assert.Equal(Color.red, max.mRenderer.material.color);
		NoErrors();
	}

	// ---- The scene changes: a trigger Maya enters, or a method a dialog's animation event starts.
	// The boss and Flip doors (to...) show the fade plane themselves and hide the HUD and radar cameras. ----

	[Theory]
	[InlineData(typeof(activeBeaGame), "activeBea", "Plano1x1", 1f, "beaGame")]
	[InlineData(typeof(activeBenGame), "activeBen", "Plano1x1", 1f, "benGame02")]
	[InlineData(typeof(activeFlipGame), "activeFlip", "Plano1x1", 1f, "FlipGame")]
	[InlineData(typeof(activeMaxGame), "activeMax", "Plano1x1", 1f, "maxGame")]
	[InlineData(typeof(ExitBeaGame), null, "Plano1x1", 1f, "PROT_STAGE06a")]
	[InlineData(typeof(ExitBengame), null, "Plano1x1", 1f, "PROT_STAGE13a")]
	[InlineData(typeof(ExitMaxGame), null, "Plano1x1_anim", 2f, "PROT_STAGE04a")]
	[InlineData(typeof(toFinalBossBi), null, "Plano1x1", 1f, "99FinalBoss_Bird_CUTSCENE")]
	[InlineData(typeof(toFinalBossStinger), null, "Plano1x1", 1f, "99FinalBoss_Stinger_CUTSCENE")]
	[InlineData(typeof(toFinalBossThekla), null, "Plano1x1", 1f, "99finalBoss_Thekla_CUTSCENE")]
	[InlineData(typeof(toFlipGame), null, "Plano1x1", 1f, "FlipGame")]
	[InlineData(typeof(loadLevelAnimAction), "doAction", null, 0.5f, "PROT_STAGE04")]
	public void EachSceneChangeFadesOutThenLoadsItsScene(Type script, string method, string fade, float wait, string scene)
	{
		// boss is true for the scripts whose names start with to. For those, Plano1x1 starts
		// inactive, so finding it active below means the script activated it.
		MonoBehaviour change = null;
		bool boss = script.Name.StartsWith("to");
		Stage s = StageRig.Load(st =>
		{
			st.GameCamera.transform.Find("Plano1x1").gameObject.active = !boss;
			// A second fade plane, used only by ExitMaxGame, which the data expects to fade with
			// Plano1x1_anim and wait 2 s.
			GameObject anim = Stage.Child(st.GameCamera, "Plano1x1_anim", 0, 0, 1);
			anim.AddComponent<Renderer>().enabled = false;
			Stage.Clips(anim.AddComponent<Animation>(), "cameraTransitionIN");
			// Each script goes on a 2-unit trigger at the origin. loadLevelAnimAction takes its
			// scene and delay from the row; the others carry their own targets.
			change = (MonoBehaviour)Box<BoxCollider>("Change", new Vector3(0, 0.5f, 0), new Vector3(2, 2, 2), true).gameObject.AddComponent(script);
			loadLevelAnimAction load = change as loadLevelAnimAction;
			if (load != null) { load.mLevel = scene; load.delay = wait; }
		});
		// Rows that name a method get that coroutine started by reflection; the other rows must
		// start on their own.
		if (method != null) change.StartCoroutine((IEnumerator)script.GetMethod(method).Invoke(change, null));
		if (fade != null)
		{
			Renderer plane = s.GameCamera.transform.Find(fade).renderer;
			Assert.True(plane.enabled && plane.gameObject.active);
			Assert.True(plane.animation.IsPlaying("cameraTransitionIN"));
			Assert.Equal(-1, plane.animation["cameraTransitionIN"].speed);
		}
		// Until 0.1 s before the wait ends, only the stage is loaded; 0.1 s after it, the target
		// follows. For example, ExitMaxGame shows nothing new at 1.9 s and PROT_STAGE04a by 2.1 s.
		EngineHost.Run(wait - 0.1f);
		Assert.Equal(new[] { StageRig.Scene }, EngineHost.LoadedScenes);
		// Both the HUD camera and the patrol camera must be disabled exactly for the boss rows.
		Assert.Equal(boss, !s.HudCamera.enabled && !s.PatrolCam.GetComponent<Camera>().enabled);
		EngineHost.Run(0.2f);
		Assert.Equal(new[] { StageRig.Scene, scene }, EngineHost.LoadedScenes);
		NoErrors();
	}

	// ---- Flip: a stage scene (FlipGame) that holds Maya's part and Flip's, far apart ----

	class Flip
	{
		public Stage S;
		public FlipController Hero;
		public Camera Hud;
		public GameObject Gui, Seta, Water, Dialog2;
		public PlaceObject Place;
		/// <summary>
		/// Text and Tap find GUI items by their path under 00GUI_FLIP. Tap clicks the item's pixel
		/// through the HUD camera.
		/// </summary>
		public TextMesh Text(string path) { return Gui.transform.Find(path).GetComponent<TextMesh>(); }
		public void Tap(string path) { Vector3 p = EngineHost.ScreenPoint(Hud, Gui.transform.Find(path).position); EngineHost.Click(p.x, p.y); }

		// A finger held on an arrow ("right" or "left") of Flip's HUD, or lifted (null).
		public void Hold(string arrow)
		{
			// With null, no position is set and the button is simply released.
			if (arrow != null) { Vector3 p = EngineHost.ScreenPoint(Hud, Gui.transform.Find(arrow).position); EngineHost.SetMousePosition(p.x, p.y); }
			EngineHost.SetMouseButton(0, arrow != null);
		}
	}

	/// <summary>
	/// Assigned by BuildFlip on each build, so after a reload it holds the new rig while a local
	/// copy keeps the old one.
	/// </summary>
	static Flip flip;

	// Flip's world at x 1000: a floor (a spring, layer 16, if asked) under a mushroom whose top (layer 9)
	// is 2 above it, and the exit on the right. Flip stands on the floor under the mushroom.
	static void BuildFlip(Stage st, bool spring)
	{
		// The floor's top is at y 0 from x 997 to 1003. The mushroom's top collider spans y 2 to
		// 3, and Flip's origin starts at y 1. The exit trigger spans x 1006 to 1010 and y -20 to
		// 20.
		Flip f = flip = new Flip { S = st };
		Vector3 o = new Vector3(1000, 0, 0);
		new GameObject("00ResetFlip").AddComponent<resetFlipGame>();
		GameObject world = new GameObject("FlipWorld");
		Box<BoxCollider>("Floor", o + new Vector3(0, -0.5f, 0), new Vector3(6, 1, 6), false, spring ? 16 : 8, world);
		f.Seta = Stage.Child(world, "Seta", o.x, 2.5f, 0);
		Stage.Child(f.Seta, "cap").AddComponent<Renderer>();
		Box<BoxCollider>("top", o + new Vector3(0, 2.5f, 0), new Vector3(3, 1, 3), false, 9, f.Seta);
		f.Water = Stage.Child(world, "Water");
		// Water carries the pTouched tag; the test later expects the mushroom's top to carry it
		// too once landed on.
		f.Water.tag = "pTouched";
		Stage.Clips(f.Water.AddComponent<Animation>(), "Water_Anim01");
		// Water_Anim01 is expected at speed 4 once the scene has loaded.
		world.AddComponent<quadanim>();

		GameObject hero = new GameObject("FlipController");
		hero.layer = 18;
		hero.transform.position = o + new Vector3(0, 1, 0);
		hero.AddComponent<CharacterController>();
		f.Hero = hero.AddComponent<FlipController>();
		f.Hero.anim = Stage.Clips(Stage.Child(hero, "Flip").AddComponent<Animation>(), "Jump1", "Jump2", "Jump3", "Fall");
		// Two separate materials, so a test can tell by reference when the cap has switched to
		// platMat02.
		f.Hero.platMat01 = new Material();
		f.Hero.platMat02 = new Material();
		GameObject sounds = Stage.Child(hero, "Sounds");
		f.Hero.caerSound = Sound(sounds, "caer");
		f.Hero.jumpSound01 = Sound(sounds, "jump01");
		f.Hero.jumpSound02 = Sound(sounds, "jump02");
		f.Hero.notaSound01 = Sound(sounds, "nota01");
		f.Hero.notaSound02 = Sound(sounds, "nota02");
		f.Hero.notaSound03 = Sound(sounds, "nota03");
		f.Hero.notaSound04 = Sound(sounds, "nota04");
		f.Hero.notaSound05 = Sound(sounds, "nota05");
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = o + new Vector3(0, 5, -15);
		cam.AddComponent<Camera>();
		cam.AddComponent<FlipCamera>().flipTransform = hero.transform;

		// Flip's HUD: its camera, and 5 in front of it the pause button and window, the texts, the arrows.
		GameObject cam2d = new GameObject("Camera2D");
		// The HUD camera sits at y 500 and the GUI root 5 in front of it, so each button's local x
		// and y are its place in the orthographic view.
		cam2d.transform.position = new Vector3(0, 500, 0);
		f.Hud = cam2d.AddComponent<Camera>();
		f.Hud.orthographic = true;
		cam2d.AddComponent<ButtonCallFlip>();
		f.Gui = new GameObject("00GUI_FLIP");
		f.Gui.transform.position = new Vector3(0, 500, 5);
		Button(Stage.Child(f.Gui, "f_INGAME"), "PAUSE", 7, 4);
		GameObject pause = Stage.Child(Stage.Child(f.Gui, "f_PAUSE_ANIM"), "PAUSE");
		Stage.Clips(pause.AddComponent<Animation>(), "PAUSE_IN", "PAUSE_OUT");
		Button(pause, "0Resume", 0, 2);
		Button(pause, "0Replay", 0, 0);
		Button(pause, "0Back", 0, -2);
		Stage.Child(f.Gui, "CherryText").AddComponent<TextMesh>();
		Stage.Child(f.Gui, "levelNum").AddComponent<TextMesh>();
		GameObject guiSounds = Stage.Child(f.Gui, "Sounds");
		foreach (string name in new[] { "tipNotify", "tipNotify2", "tipNotify3", "sPause", "uPause" }) Sound(guiSounds, name);
		// One InputFlip serves as the hero's input and holds the HUD camera and both arrow
		// colliders and meshes.
		InputFlip arrows = f.Hero.flipInput = f.Gui.AddComponent<InputFlip>();
		arrows.mCam = f.Hud;
		arrows.rightCollider = Button(f.Gui, "right", 6, -3);
		arrows.leftCollider = Button(f.Gui, "left", -6, -3);
		arrows.rightMesh = Stage.Child(arrows.rightCollider.gameObject, "mesh").transform;
		arrows.leftMesh = Stage.Child(arrows.leftCollider.gameObject, "mesh").transform;

		// Flip's dialog 5 ahead of Maya, whose first tap swaps Maya's part for Flip's; the dialog after
		// the exit, and with it the congratulations that five objects on their place bring.
		GameObject[] maya = { st.GameCamera, st.Hud, st.Player, st.PatrolCam, st.Manager };
		GameObject[] flips = { cam2d, f.Gui, hero, cam };
		GameObject d1 = Dialog("AnimDialog01", new Vector3(0, 0.5f, 5));
		AnimEventConfigurator events = d1.AddComponent<AnimEventConfigurator>();
		flipStartGameAnimAction start = Stage.Child(d1, "startFlip").AddComponent<flipStartGameAnimAction>();
		start.mayaObjects = maya;
		start.flipObjects = flips;
		// The start action runs on the dialog's first click (index 0), and there are no
		// pre-actions.
		events.actionClicks = new[] { 0 };
		events.actions = new genericAnimAction[] { start };
		events.preActions = new genericAnimAction[0];
		// The exit gets both dialogs and both object sets, matching the swap back to Maya that the
		// test expects when Flip reaches it. AnimDialog02 sits at x -20.
		ExitFlipgame exit = Box<ExitFlipgame>("Exit", o + new Vector3(8, 0, 0), new Vector3(4, 40, 6), true, 0, world);
		exit.animDialog01 = d1;
		exit.animDialog02 = f.Dialog2 = Dialog("AnimDialog02", new Vector3(-20, 0.5f, 0));
		exit.activeDialog02 = f.Dialog2.GetComponent<popUpTutorial>();
		exit.mayaObjects = maya;
		exit.flipObjects = flips;
		// AnimDialog03 is parented to AnimDialog02, and its popUpTutorial is the congratulations
		// trigger. The test brings it up with five activeMehcanism calls on Place.
		GameObject d3 = Dialog("AnimDialog03", new Vector3(20, 0.5f, 0), f.Dialog2);
		flipCongratulations congratulations = d3.AddComponent<flipCongratulations>();
		congratulations.mPlaceableObject = f.Place = new GameObject("Place").AddComponent<PlaceObject>();
		congratulations.mTrigger = d3.GetComponent<popUpTutorial>();
	}

	/// <summary>
	/// Each dialog's only line is its own name, so the shown text tells which dialog opened. The
	/// look target is 6 in front and serves for both lookAt fields.
	/// </summary>
	static GameObject Dialog(string name, Vector3 at, GameObject parent = null)
	{
		popUpTutorial dialog = Box<popUpTutorial>(name, at, new Vector3(2, 2, 2), true, 0, parent);
		dialog.dialog = new[] { name };
		dialog.shouldRepeat = false;
		dialog.lookAt = dialog.mayaLookAt = Stage.Child(dialog.gameObject, "lookAt", 0, 0, 6).transform;
		return dialog.gameObject;
	}

	/// <summary>
	/// Flat 1.5-unit square colliders, placed by local x and y under the parent.
	/// </summary>
	static Collider Button(GameObject parent, string name, float x, float y)
	{
		BoxCollider box = Stage.Child(parent, name, x, y).AddComponent<BoxCollider>();
		box.size = new Vector3(1.5f, 1.5f, 0.1f);
		return box;
	}

	// FlipGame as a stage first loads it: Maya's part.
	static Flip LoadFlip(bool spring = false)
	{
		// Two Steps: one after the global instance is created, and one after the load so the stage
		// has been built before flip is read.
		StageRig.Register(st => BuildFlip(st, spring), "FlipGame");
		GameGlobal.GetInstance();
		EngineHost.Step();
		EngineHost.LoadScene("FlipGame");
		EngineHost.Step();
		return flip;
	}

	// Maya flies into Flip's dialog; a tap on its first line starts Flip's game.
	static Flip StartFlip(Flip f)
	{
		// Maya flies forward until inTutorial is set, then waits 1.5 s for the dialog. The click
		// at 640, 360 is used as the screen's centre, and 1 s is allowed for the swap.
		EngineHost.SetAxis("Vertical", 1);
		Assert.True(EngineHost.RunUntil(() => f.S.Maya.inTutorial, 2));
		EngineHost.SetAxis("Vertical", 0);
		EngineHost.Run(1.5f);
		EngineHost.Click(640, 360);
		EngineHost.Run(1);
		return f;
	}

	[Fact]
	public void FlipsDialogStartsHisGameAndTheExitBringsMayasStageBack()
	{
		Flip f = LoadFlip();
		// Before the tap, Maya's part and the first dialog are up and Flip's part is hidden.
		Assert.True(f.S.Player.active && GameObject.Find("AnimDialog01"));
		Assert.False(f.Hero.gameObject.active || f.Gui.active);
		Assert.Equal(4, f.Water.animation["Water_Anim01"].speed);
		StartFlip(f);
		Assert.False(f.S.Player.active || f.S.GameCamera.active || f.S.Hud.active || GameObject.Find("AnimDialog01"));
		Assert.True(f.Hero.gameObject.active && f.Gui.active && Camera.main.GetComponent<FlipCamera>());
		Assert.Equal("0/3", f.Text("CherryText").text);
		Assert.Equal("Flip!", f.Text("levelNum").text);

		f.Hold("right");
		// Holding right walks Flip into the exit, which must bring back Maya's objects and
		// AnimDialog02 and leave no resetFlipGame.
		Assert.True(EngineHost.RunUntil(() => f.S.Player.active, 5));
		f.Hold(null);
		Assert.False(f.Hero.gameObject.active || f.Gui.active);
		Assert.True(f.S.GameCamera.active && f.S.Hud.active && f.Dialog2.active);
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(resetFlipGame)));
		EngineHost.Run(1.5f);
		Assert.Equal("AnimDialog02", f.S.Text("TutoText_maya").text);
		EngineHost.Click(640, 360);
		EngineHost.Run(2);
		Assert.False(f.S.Maya.inTutorial);
		// Five activeMehcanism calls stand for five objects placed, which must bring up the
		// congratulations dialog.
		for (int i = 0; i < 5; i++) f.Place.activeMehcanism();
		EngineHost.Run(2.5f);
		Assert.True(f.S.Maya.inTutorial);
		Assert.Equal("AnimDialog03", f.S.Text("TutoText_maya").text);
		NoErrors();
	}

	[Fact]
	public void FlipLandsAMushroomWearsOutAndAFallReloadsHisGame()
	{
		Flip f = StartFlip(LoadFlip());
		Renderer cap = f.Seta.transform.GetChild(0).renderer;
		// A landing shows as the cap's material becoming platMat02. A y near 4 means 1 above the
		// top at 3, since Flip's origin starts 1 above the floor.
		Assert.True(EngineHost.RunUntil(() => cap.material == f.Hero.platMat02, 4));
		Assert.Equal(4, f.Hero.transform.position.y, 1);
		Assert.True(EngineHost.TimesPlayed(f.Hero.jumpSound01) + EngineHost.TimesPlayed(f.Hero.jumpSound02) > 0);
		Assert.Contains(new[] { f.Hero.notaSound01, f.Hero.notaSound02, f.Hero.notaSound03, f.Hero.notaSound04, f.Hero.notaSound05 }, n => EngineHost.TimesPlayed(n) > 0);
		EngineHost.Run(0.2f);
		// After the landing the top must carry pTouched. Then the mushroom hides and Flip drops
		// back toward the floor.
		Assert.Equal("pTouched", f.Seta.transform.GetChild(1).gameObject.tag);
		Assert.True(EngineHost.RunUntil(() => !f.Seta.active, 4));
		Assert.True(EngineHost.RunUntil(() => f.Hero.transform.position.y < 1.5f, 3));

		// Led off the floor, he falls; 25 below his best the game reloads, straight into Flip's part.
		f.Hold("left");
		// He must fall below -10 while the camera keeps his x.
		Assert.True(EngineHost.RunUntil(() => f.Hero.transform.position.y < -10, 4));
		Assert.Equal(f.Hero.transform.position.x, Camera.main.transform.position.x, 3);
		// The reload comes while the finger is still held. After release and a Step, flip holds
		// the new rig with Flip's part on and the mushroom back.
		Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScenes.Count == 2, 4));
		f.Hold(null);
		EngineHost.Step();
		Assert.Equal(new[] { "FlipGame", "FlipGame" }, EngineHost.LoadedScenes);
		Assert.True(flip.Hero.gameObject.active && flip.Gui.active);
		Assert.False(flip.S.Player.active || flip.S.GameCamera.active);
		Assert.True(flip.Seta.active);
		NoErrors();
	}

	// On a spring (layer 16) Flip bounces one and a half times as fast: 11 high instead of 5.
	[Theory]
	[InlineData(false, 5)]
	[InlineData(true, 11.25f)]
	public void FlipBouncesHigherOnASpring(bool spring, float height)
	{
		// top keeps the highest y until the cap switches. A normal bounce peaks at 6 (1 + 5); a
		// spring peaks at 12.25 (1 + 5 * 1.5 * 1.5). The precision 0 compares both rounded.
		Flip f = StartFlip(LoadFlip(spring));
		float top = 0;
		Renderer cap = f.Seta.transform.GetChild(0).renderer;
		Assert.True(EngineHost.RunUntil(() => { top = Math.Max(top, f.Hero.transform.position.y); return cap.material == f.Hero.platMat02; }, 4));
		Assert.Equal(height + 1, top, 0);
	}

	// Flip's pause window: it freezes the game; resume goes on, replay reloads Flip's game, back opens the menu.
	[Theory]
	[InlineData("0Resume", "FlipGame")]
	[InlineData("0Replay", "FlipGame,FlipGame")]
	[InlineData("0Back", "FlipGame,Main_GUI")]
	public void FlipsPauseWindowResumesReplaysOrGoesBack(string button, string scenes)
	{
		// Pausing must set timeScale to 0.0001 and the listener volume to 0.1, and play sPause
		// once. Flip must barely move in a further second. Each button then restores both values
		// to 1: Resume loads nothing, Replay reloads FlipGame, and Back loads Main_GUI.
		Flip f = StartFlip(LoadFlip());
		f.Tap("f_INGAME/PAUSE");
		EngineHost.Run(2);
		Assert.True(f.Gui.transform.Find("f_PAUSE_ANIM").gameObject.active);
		Assert.Equal(0.0001f, Time.timeScale);
		Assert.Equal(0.1f, AudioListener.volume);
		Assert.Equal(1, EngineHost.TimesPlayed(f.Gui.transform.Find("Sounds/sPause").GetComponent<AudioSource>()));
		Vector3 at = f.Hero.transform.position;
		EngineHost.Run(1);
		Assert.True((f.Hero.transform.position - at).magnitude < 0.01f);
		f.Tap("f_PAUSE_ANIM/PAUSE/" + button);
		EngineHost.Run(2);
		Assert.Equal(scenes, string.Join(",", EngineHost.LoadedScenes));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1f, AudioListener.volume);
		if (button == "0Resume") Assert.False(f.Gui.transform.Find("f_PAUSE_ANIM").gameObject.active);
		NoErrors();
	}
}
