using System;
using UnityEngine;

// The objects a stage scene holds, wired as the inspector would, built by StageRig for the stage scene.
// Layers as the scripts use them: 8 ground, 10 HUD, 11 workers, 12 transporters, 13 warriors, 18 Maya.
// The world's ground is y = 0; Maya starts at the origin facing +z, the game camera 10 behind and 5 up.
// HUD paths (under 00GUIInGameCamera): Worker_BTN, Transporter_BTN, Warrior_BTN (each with its counter
// "num"), All_BTN, Maya_BTN, RightSide/INGAME/PAUSE, RightSide/levelNum, PAUSE_ANIM/PAUSE with 0Resume,
// 0Replay, 0Back, joyControll and touchControll (each with its check mark "on"), 00JoyStick, Touch_FX,
// RELOJ_GUI (TimeText, damaged, plusTimeGreen), CherryText, TutoText_maya, Reward_Cam (rewardWin), TimeOut
// (timeOutWin), CongratulationScreen, LostScreen.
public class Stage
{
	public GameObject GameCamera, Hud, PatrolCam, Player, Ground, Manager;
	public Camera Camera, HudCamera;
	public CameraController Controller;
	public MayaCamera Follow;
	public ButtonCall Buttons;
	public JoyInput_Maya Joy;
	public PatrolCamera Patrol;
	public MayaController Maya;
	public Transform Mesh;
	public GameManagerTest Clock;
	public rewardWin Reward;
	public timeOutWin TimeOut;

	// A sound under 00GameCamera/Sounds, where the stage scripts find them by path.
	public AudioSource Sound(string name) { return GameCamera.transform.Find("Sounds/" + name).GetComponent<AudioSource>(); }

	// An object under 00GUIInGameCamera by path, active or not.
	public GameObject HudObject(string path) { return Hud.transform.Find(path).gameObject; }

	public TextMesh Text(string path) { return HudObject(path).GetComponent<TextMesh>(); }

	// A tap on a HUD object (a press in one frame, its release in the next).
	public void Tap(string hudPath)
	{
		Vector3 p = EngineHost.ScreenPoint(HudCamera, HudObject(hudPath).transform.position);
		EngineHost.Click(p.x, p.y);
	}

	// Where a world point shows on the screen through the game camera.
	public Vector3 ScreenPoint(Vector3 world) { return EngineHost.ScreenPoint(Camera, world); }

	public FollowerControllerWorkerNavMesh AddWorker(Vector3 at) { return Ant<FollowerControllerWorkerNavMesh>("Worker", 11, at); }
	public FollowerControllerTransporterNavMesh AddTransporter(Vector3 at) { return Ant<FollowerControllerTransporterNavMesh>("Transporter", 12, at); }
	public FollowerControllerWarriorNavMesh AddWarrior(Vector3 at) { return Ant<FollowerControllerWarriorNavMesh>("Warrior", 13, at); }

	// An ant on the ground: its script, NavMeshAgent and collider on its layer; "Ant" with the clips
	// of every kind and the "Ant_Low" renderer; ten walk sounds under "Sounds".
	public static T Ant<T>(string name, int layer, Vector3 at) where T : FollowerController
	{
		GameObject go = new GameObject(name);
		go.layer = layer;
		go.transform.position = at;
		CapsuleCollider body = go.AddComponent<CapsuleCollider>();
		body.height = 1;
		body.center = new Vector3(0, 0.5f, 0);
		go.AddComponent<NavMeshAgent>();
		GameObject mesh = Child(go, "Ant");
		Clips(mesh.AddComponent<Animation>(), "Move", "Idle", "IdleCall", "Destroy", "Pick", "PickMove", "Attack_FirstPunch", "Attack_Punch", "Attack_Kick");
		Child(mesh, "Ant_Low").AddComponent<Renderer>();
		GameObject sounds = Child(go, "Sounds");
		for (int i = 0; i < 10; i++) Child(sounds, "walk" + i).AddComponent<AudioSource>();
		T ant = go.AddComponent<T>();
		ant.speed = 6;
		ant.normalMat = new Material { name = "ant" };
		ant.damageMat = new Material { name = "antDamaged", color = Color.red };
		return ant;
	}

	// A child object on its parent's layer, at a local position.
	internal static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		go.layer = parent.layer;
		go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	// One-second clips; the idles, moves and run loop.
	internal static Animation Clips(Animation animation, params string[] names)
	{
		foreach (string name in names) EngineHost.AddClip(animation, name, 1f, name.StartsWith("Idle") || name.EndsWith("Move") || name == "Run" ? WrapMode.Loop : WrapMode.Once);
		return animation;
	}
}

public static class StageRig
{
	// The first meadow stage; a reload ("replay") rebuilds it through the registered builder.
	public const string Scene = "kj_ALPHA_navMesh2";

	// Every sound a stage script finds under 00GameCamera/Sounds (sc0..sc10 are the count sounds).
	static readonly string[] sounds = { "Ambient", "TextSound", "antDamage", "antTrans", "antWarrior", "antWork", "atk01", "atk02", "atk03",
		"click", "follow", "myDamage", "myFly", "sPause", "uPause", "unfollow", "tipNotify", "tipNotify2", "tipNotify3" };

	// The stage last built; a reload replaces it.
	public static Stage Current;

	// Registers the stage's builder for Scene (or another stage scene); extra adds a test's own
	// objects (ants, enemies, obstacles) on every build, inside the build so they wake with the scene.
	public static void Register(Action<Stage> extra = null, string scene = Scene)
	{
		EngineHost.RegisterScene(scene, () => { Current = Build(); if (extra != null) extra(Current); });
	}

	// Registers the builder, starts the game's global object as the menu would have (its progress and
	// settings read), loads the stage and runs its first frame, so every Start has run.
	public static Stage Load(Action<Stage> extra = null)
	{
		Register(extra);
		GameGlobal.GetInstance();
		EngineHost.Step();
		EngineHost.LoadScene(Scene);
		EngineHost.Step();
		return Current;
	}

	// The stage's objects; the scripts find each other in their Start, on the first frame.
	public static Stage Build()
	{
		Stage s = new Stage();
		// Maya flies over the ants: her layer does not collide with theirs.
		Physics.IgnoreLayerCollision(18, 11, true);
		Physics.IgnoreLayerCollision(18, 12, true);
		Physics.IgnoreLayerCollision(18, 13, true);

		// The game camera: it follows Maya, turns taps into orders, and holds the sounds.
		s.GameCamera = new GameObject("00GameCamera");
		s.GameCamera.tag = "MainCamera";
		s.GameCamera.transform.position = new Vector3(0, 5.5f, -10);
		s.GameCamera.transform.LookAt(new Vector3(0, 0.5f, 0));
		s.Camera = s.GameCamera.AddComponent<Camera>();
		s.Controller = s.GameCamera.AddComponent<CameraController>();
		s.Follow = s.GameCamera.AddComponent<MayaCamera>();
		GameObject fade = Stage.Child(s.GameCamera, "Plano1x1", 0, 0, 1);
		fade.active = false;
		fade.AddComponent<Renderer>().enabled = false;
		Stage.Clips(fade.AddComponent<Animation>(), "cameraTransitionIN");
		GameObject soundRoot = Stage.Child(s.GameCamera, "Sounds");
		foreach (string name in sounds) Stage.Child(soundRoot, name).AddComponent<AudioSource>();
		for (int i = 0; i <= 10; i++) Stage.Child(soundRoot, "sc" + i).AddComponent<AudioSource>();

		// The HUD camera (orthographic, layer 10) away from the world, its buttons facing it.
		s.Hud = new GameObject("00GUIInGameCamera");
		s.Hud.tag = "guiCam";
		s.Hud.layer = 10;
		s.Hud.transform.position = new Vector3(0, 500, 0);
		s.HudCamera = s.Hud.AddComponent<Camera>();
		s.HudCamera.orthographic = true;
		s.HudCamera.cullingMask = 1 << 10;
		s.Buttons = s.Hud.AddComponent<ButtonCall>();
		s.Buttons.workerColor = new Color(1, 0.5f, 0, 1);
		s.Buttons.transporterColor = new Color(0, 0.5f, 1, 1);
		s.Buttons.warriorColor = new Color(1, 0, 0.5f, 1);
		s.Buttons.workerCollider = Button(s.Hud, "Worker_BTN", -7, -4);
		s.Buttons.transporterCollider = Button(s.Hud, "Transporter_BTN", -5, -4);
		s.Buttons.warriorCollider = Button(s.Hud, "Warrior_BTN", -3, -4);
		s.Buttons.allCollider = Button(s.Hud, "All_BTN", -1, -4);
		s.Buttons.mallaCollider = Button(s.Hud, "Maya_BTN", -7, -2.5f);
		Text(s.Buttons.workerCollider.gameObject, "num").gameObject.AddComponent<numWorkers>();
		Text(s.Buttons.transporterCollider.gameObject, "num").gameObject.AddComponent<numTransporters>();
		Text(s.Buttons.warriorCollider.gameObject, "num").gameObject.AddComponent<numWarriors>();
		GameObject right = Stage.Child(s.Hud, "RightSide", 0, 0, 5);
		Text(right, "levelNum", 6, 4.5f);
		s.Buttons.pauseCollider = Button(Stage.Child(right, "INGAME"), "PAUSE", 7, 4);
		GameObject pause = Stage.Child(Stage.Child(s.Hud, "PAUSE_ANIM", 0, 0, 5), "PAUSE");
		Stage.Clips(pause.AddComponent<Animation>(), "PAUSE_IN", "PAUSE_OUT");
		Button(pause, "0Resume", 0, 2);
		Button(pause, "0Replay", 0, 0);
		Button(pause, "0Back", 0, -2);
		Stage.Child(Button(pause, "joyControll", -3, 0).gameObject, "on");
		Stage.Child(Button(pause, "touchControll", 3, 0).gameObject, "on");
		GameObject joy = Stage.Child(s.Hud, "00JoyStick", -6, 1, 5);
		joy.transform.localRotation = Quaternion.Euler(0, 180, 0);
		joy.transform.localScale = new Vector3(2, 2, 1);
		joy.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.1f);
		joy.AddComponent<Renderer>();
		s.Joy = joy.AddComponent<JoyInput_Maya>();
		s.Joy.cam2d = s.HudCamera;
		s.Joy.movableTrans = Stage.Child(joy, "knob").transform;
		s.Joy.movableTrans.gameObject.AddComponent<Renderer>();
		GameObject touch = Stage.Child(s.Hud, "Touch_FX");
		touch.AddComponent<ParticleSystem>();
		touch.AddComponent<Renderer>();
		GameObject clock = Stage.Child(s.Hud, "RELOJ_GUI", 6, 3, 5);
		Stage.Clips(clock.AddComponent<Animation>(), "relojGUI");
		GameObject time = Text(clock, "TimeText").gameObject;
		Text(time, "shadow");
		Text(time, "plusMinus");
		Stage.Child(clock, "damaged");
		Stage.Child(clock, "plusTimeGreen");
		Text(s.Hud, "CherryText", 6, 2, 5);
		Text(Text(s.Hud, "TutoText_maya", 0, 3, 5).gameObject, "shadow");
		foreach (string name in new[] { "CongratulationScreen", "LostScreen" }) Stage.Child(s.Hud, name);
		s.Reward = RewardScreen(s.Hud);
		s.TimeOut = TimeOutScreen(s.Hud);

		// The radar camera high above Maya (over the markers' height), 30 each way in its view, its ground
		// disc, and the marker it drops where an ant falls.
		s.PatrolCam = new GameObject("00Camera_Patrol");
		s.PatrolCam.tag = "camPatrol";
		s.PatrolCam.transform.rotation = Quaternion.Euler(90, 0, 0);
		Camera radar = s.PatrolCam.AddComponent<Camera>();
		radar.orthographic = true;
		radar.orthographicSize = 30;
		s.Patrol = s.PatrolCam.AddComponent<PatrolCamera>();
		s.Patrol.height = 40;
		Stage.Child(s.PatrolCam, "00Ground_Radar").AddComponent<Renderer>();
		s.Patrol.alertObject = EngineHost.Prefab("AlertAnt", go => go.AddComponent<deadAntInRadar>().mRender = go.AddComponent<Renderer>());

		// Maya: her body, the "Maya" mesh that turns and plays her clips, the 25 follow points behind
		// her (five rows of five), the call ring and her shadow.
		s.Player = new GameObject("00MayaController");
		s.Player.tag = "Player";
		s.Player.layer = 18;
		s.Player.transform.position = new Vector3(0, 0.5f, 0);
		s.Player.AddComponent<Rigidbody>();
		s.Player.AddComponent<CapsuleCollider>().height = 1;
		s.Maya = s.Player.AddComponent<MayaController>();
		s.Maya.speed = 4;
		GameObject mesh = Stage.Child(s.Player, "Maya");
		s.Mesh = s.Maya.mesh = mesh.transform;
		s.Maya.anim = Stage.Clips(mesh.AddComponent<Animation>(), "Idle", "Run", "Damaged", "Drop", "Summon", "Lever");
		s.Maya.mRenderer = mesh.AddComponent<Renderer>();
		s.Maya.mFollowPoints = new Transform[25];
		for (int i = 0; i < 25; i++) s.Maya.mFollowPoints[i] = Stage.Child(mesh, "follow" + i, i % 5 - 2, -0.5f, -(i / 5) - 2).transform;
		Stage.Child(s.Player, "Sphere_CallRender_maya").AddComponent<Renderer>();
		GameObject shadow = Stage.Child(s.Player, "shadow", 0, -0.5f, 0);
		shadow.AddComponent<Renderer>();
		shadow.AddComponent<shadowMaya>();

		s.Ground = new GameObject("Ground");
		s.Ground.layer = 8;
		s.Ground.transform.position = new Vector3(0, -0.5f, 0);
		s.Ground.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);

		s.Manager = new GameObject("00GameManagerTemp");
		s.Manager.tag = "GameManager";
		s.Clock = s.Manager.AddComponent<GameManagerTest>();
		return s;
	}

	// The end-of-stage screens, each a camera of its own beside the HUD's, with its buttons 5 in front and
	// its fade "Plano1x1".
	static T EndScreen<T>(GameObject hud, string name, float x, out GameObject go) where T : MonoBehaviour
	{
		go = Stage.Child(hud, name, x, 0, 0);
		go.AddComponent<Camera>().orthographic = true;
		GameObject fade = Stage.Child(go, "Plano1x1", 0, 0, 1);
		fade.AddComponent<Renderer>();
		Stage.Clips(fade.AddComponent<Animation>(), "cameraTransitionIN");
		return go.AddComponent<T>();
	}

	// The reward screen: the chests and the fruit that come down one by one, a star for each, the bowl,
	// Maya and Paul cheering, three bursts, a sound for each reward and the screen's own music.
	static rewardWin RewardScreen(GameObject hud)
	{
		GameObject go;
		rewardWin r = EndScreen<rewardWin>(hud, "Reward_Cam", 50, out go);
		GameObject loading = Stage.Child(go, "loadingMaya");
		loading.AddComponent<Renderer>().enabled = false;
		Stage.Clips(loading.AddComponent<Animation>(), "cameraTransitionIN");
		r.next = Front(go, "next", 3);
		r.reload = Front(go, "reload", 0);
		r.menu = Front(go, "menu", -3);
		r.menu2 = Stage.Child(go, "menu2").AddComponent<Renderer>();
		r.chest01 = Stage.Child(go, "chest01");
		r.chest02 = Stage.Child(go, "chest02");
		r.fruit = Stage.Child(go, "fruit");
		r.particle01 = Stage.Child(go, "particle01").AddComponent<ParticleSystem>();
		r.particle02 = Stage.Child(go, "particle02").AddComponent<ParticleSystem>();
		r.particle03 = Stage.Child(go, "particle03").AddComponent<ParticleSystem>();
		r.cuencoAnim = Stage.Clips(Stage.Child(go, "cuenco").AddComponent<Animation>(), "Cuenco");
		r.star01 = Stage.Clips(Stage.Child(go, "star01").AddComponent<Animation>(), "star");
		r.star02 = Stage.Clips(Stage.Child(go, "star02").AddComponent<Animation>(), "star");
		r.star03 = Stage.Clips(Stage.Child(go, "star03").AddComponent<Animation>(), "star");
		r.maya = Stage.Clips(Stage.Child(go, "maya").AddComponent<Animation>(), "OK", "Reward01", "Reward02", "HI_Idle");
		r.paul = Stage.Clips(Stage.Child(go, "paul").AddComponent<Animation>(), "Paul_Reward01", "Paul_Reward02", "Paul_Reward03", "Paul_Idle01");
		r.r1 = Stage.Child(go, "r1").AddComponent<AudioSource>();
		r.r2 = Stage.Child(go, "r2").AddComponent<AudioSource>();
		r.r3 = Stage.Child(go, "r3").AddComponent<AudioSource>();
		r.ambient = Stage.Child(go, "ambient").AddComponent<AudioSource>();
		r.ambient.loop = true;
		return r;
	}

	// The time-out screen: retry and menu, and the fade's "loadingMaya" shown on leaving.
	static timeOutWin TimeOutScreen(GameObject hud)
	{
		GameObject go;
		timeOutWin t = EndScreen<timeOutWin>(hud, "TimeOut", 80, out go);
		Stage.Child(go.transform.Find("Plano1x1").gameObject, "loadingMaya").active = false;
		t.reload = Front(go, "reload", 2);
		t.menu = Front(go, "menu", -2);
		return t;
	}

	// A screen's button, low in its camera's view, drawn by its own renderer.
	static Collider Front(GameObject screen, string name, float x)
	{
		Collider c = Button(screen, name, x, -3);
		c.transform.localPosition = new Vector3(x, -3, 5);
		c.gameObject.AddComponent<Renderer>();
		return c;
	}

	// A text on the HUD, drawn by its own renderer.
	static TextMesh Text(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = Stage.Child(parent, name, x, y, z);
		go.AddComponent<Renderer>();
		return go.AddComponent<TextMesh>();
	}

	// A HUD button: a plane facing the HUD camera (its local y turned toward the camera), on layer 10.
	static Collider Button(GameObject parent, string name, float x, float y)
	{
		GameObject go = Stage.Child(parent, name, x, y, parent.transform.parent == null ? 5 : 0);
		go.transform.localRotation = Quaternion.Euler(-90, 0, 0);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(1, 0, 1);
		return box;
	}
}
