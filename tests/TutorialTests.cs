using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The tutorial dialogs in a stage: Maya walks into a dialog's trigger, the camera turns to its target
// and Paul's lines type out; taps advance them and fire the actions set for each tap; at the end she
// is free and a replay button shows by the place. The older dialog, and the intro dialogue.
public class TutorialTests : Rig
{
	static readonly string[] Lines = { "Hello Maya", "Call the ants", "Go!" };

	Stage s;
	GameObject root;
	popUpTutorial pop;
	AnimEventConfigurator events;
	Transform paul, lookAt, mayaLookAt, pointB;
	Renderer sign;

	TextMesh Text { get { return s.Text("TutoText_maya"); } }
	Vector3 Maya { get { return s.Player.transform.position; } }
	void NoErrors() { Assert.Equal(new string[0], EngineHost.Errors.ToArray()); }

	// The game camera stands 3.5 behind a target, looking at it.
	bool Views(Transform target)
	{
		Transform cam = s.GameCamera.transform;
		return (cam.position - (target.position - target.forward * 3.5f)).magnitude < 0.1f
			&& (cam.forward - (target.position - cam.position).normalized).magnitude < 0.1f;
	}

	// A dialog as a stage holds it: "Tuto_Dialog_Paul" ahead of Maya with its "Trigger" across her way
	// (the pop-up, its actions' configurator, Paul's walk), Paul ("Paul_HI": clips, walk sounds), the
	// camera's target, Maya's place facing it and where Paul walks to; a sign facing the camera; the
	// replay button "talk_BTN" on the HUD. The first line has a Spanish row in the test's own table.
	void Dialog(Stage st, bool older = false)
	{
		root = new GameObject("Tuto_Dialog_Paul");
		root.transform.position = new Vector3(0, 0, 10);
		GameObject trigger = Stage.Child(root, "Trigger");
		BoxCollider box = trigger.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(4, 2, 2);
		lookAt = Stage.Child(root, "lookAt", 0, 1, 6).transform;
		mayaLookAt = Stage.Child(root, "mayaLookAt", 0, 0.5f, 4).transform;
		paul = Stage.Child(root, "Paul_HI", 5, 0, 6).transform;
		Stage.Clips(paul.gameObject.AddComponent<Animation>(), "Move", "Idle", "Talk", "Happy");
		GameObject sounds = Stage.Child(paul.gameObject, "Sounds");
		for (int i = 0; i < 10; i++) Stage.Child(sounds, "walk" + i).AddComponent<AudioSource>();
		pointB = Stage.Child(root, "pointB", 1, 0, 6).transform;
		PaulFromA_to_B walk = trigger.AddComponent<PaulFromA_to_B>();
		walk.Paul = paul;
		walk.pointB = pointB;
		if (older)
		{
			popUpTutorialFlip flipPop = trigger.AddComponent<popUpTutorialFlip>();
			flipPop.dialog = Lines;
			flipPop.lookAt = lookAt;
			flipPop.mayaLookAt = mayaLookAt;
		}
		else
		{
			pop = trigger.AddComponent<popUpTutorial>();
			pop.dialog = Lines;
			pop.lookAt = lookAt;
			pop.mayaLookAt = mayaLookAt;
			events = trigger.AddComponent<AnimEventConfigurator>();
			events.actionClicks = new int[0];
			events.actions = events.preActions = new genericAnimAction[0];
		}
		GameObject label = new GameObject("Sign");
		sign = label.AddComponent<Renderer>();
		label.AddComponent<FacingCamera>();
		GameObject talk = Stage.Child(st.HudObject("RightSide/INGAME"), "talk_BTN", 7, 2);
		talk.transform.localRotation = Quaternion.Euler(-90, 0, 0);
		talk.AddComponent<BoxCollider>().size = new Vector3(1, 0, 1);
	}

	// The stage with the dialog (and a test's own objects), Spanish, the dialog's line in the table.
	void Load(System.Action<Stage> extra = null, bool older = false)
	{
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, "languages_tsv.tsv"), "Hello Maya\tHello Maya\tHola Maya\n");
		EngineHost.StreamingAssetsFolder = folder;
		EngineHost.SystemLanguage = SystemLanguage.Spanish;
		s = StageRig.Load(st => { Dialog(st, older); if (extra != null) extra(st); });
	}

	// The arrow keys fly Maya for a while (+1 ahead, -1 back).
	void Fly(float way, float seconds)
	{
		EngineHost.SetAxis("Vertical", way);
		EngineHost.Run(seconds);
		EngineHost.SetAxis("Vertical", 0);
	}

	// She flies into the trigger, and the first line has typed out.
	void WalkIn()
	{
		EngineHost.SetAxis("Vertical", 1);
		Assert.True(EngineHost.RunUntil(() => s.Maya.inTutorial, 5));
		EngineHost.SetAxis("Vertical", 0);
		EngineHost.Run(1.5f);
	}

	// A tap anywhere, and time for the next line to type out (a tap counts a second after the last).
	static void Tap()
	{
		EngineHost.Click(20, 20);
		EngineHost.Run(1.1f);
	}

	static T Action<T>(GameObject parent, string name) where T : genericAnimAction
	{
		return Stage.Child(parent, name).AddComponent<T>();
	}

	// Paul talks from the start of the dialog and cheers at its first tap, each time it plays.
	void TalkAndCheer(Stage st)
	{
		Animation clips = paul.GetComponent<Animation>();
		EngineHost.AddClip(clips, "Talk", 1, WrapMode.Loop);
		EngineHost.AddClip(clips, "Happy", 3);
		playAnimsAnimAction talk = Action<playAnimsAnimAction>(root, "talk");
		talk.animations = new[] { clips };
		talk.animationNames = new[] { "Talk" };
		playAnimsAnimAction cheer = Action<playAnimsAnimAction>(root, "cheer");
		cheer.animations = new[] { clips };
		cheer.animationNames = new[] { "Happy" };
		events.preActions = new genericAnimAction[] { talk };
		events.actions = new genericAnimAction[] { cheer };
		events.actionClicks = new[] { 0 };
	}

	[Fact]
	public void WalkingIntoTheTriggerOpensTheDialogAndTheLastTapFreesMaya()
	{
		Load(TalkAndCheer);
		Animation clips = paul.GetComponent<Animation>();
		EngineHost.SetAxis("Vertical", 1);
		Assert.True(EngineHost.RunUntil(() => s.Maya.inTutorial, 5));
		EngineHost.SetAxis("Vertical", 0);
		EngineHost.Run(1.2f);
		// She stands 4 ahead of her place facing it, the camera turns to the target, the sign hides,
		// Paul talks and the translated first line types out letter by letter, a sound for each.
		Assert.Equal(mayaLookAt.position + mayaLookAt.forward * 4, Maya);
		Assert.InRange(Text.text.Length, 1, "Hola Maya".Length - 1);
		Assert.StartsWith(Text.text, "Hola Maya");
		Assert.False(sign.enabled);
		Assert.True(clips.IsPlaying("Talk"));
		EngineHost.Run(0.3f);
		Assert.Equal("Hola Maya", Text.text);
		Assert.Equal(9, EngineHost.TimesPlayed(s.Sound("TextSound")));
		Assert.True(Views(lookAt));
		Fly(1, 0.5f);
		Assert.Equal(mayaLookAt.position + mayaLookAt.forward * 4, Maya);

		// Each tap shows the next line (a second tap within a second does nothing), the first makes
		// Paul cheer; the last closes the dialog: the sign shows, Paul walks to his end point, Maya
		// flies again and the replay button shows while she is by the place.
		EngineHost.Click(20, 20);
		Tap();
		Assert.Equal("Call the ants", Text.text);
		Assert.True(clips.IsPlaying("Happy"));
		Tap();
		Assert.Equal("Go!", Text.text);
		Tap();
		Assert.Equal("", Text.text);
		Assert.True(sign.enabled);
		Assert.True((paul.position - pointB.position).sqrMagnitude <= 0.1f);
		Assert.True(clips.IsPlaying("Idle"));
		Assert.Contains(paul.Find("Sounds").Cast<Transform>(),
			t => EngineHost.TimesPlayed(t.GetComponent<AudioSource>()) > 0);
		GameObject talk = s.HudObject("RightSide/INGAME/talk_BTN");
		Assert.True(talk.active);
		Fly(1, 2);
		EngineHost.Run(0.6f);
		Assert.False(talk.active);
		EngineHost.SetAxis("Vertical", -1);
		Assert.True(EngineHost.RunUntil(() => Maya.z < 17, 3));
		Fly(0, 0.6f);
		Assert.True(talk.active);

		// A tap on it plays the dialog again from its start, its actions counted afresh.
		s.Tap("RightSide/INGAME/talk_BTN");
		EngineHost.Run(1.5f);
		Assert.True(s.Maya.inTutorial);
		Assert.Equal("Hola Maya", Text.text);
		Assert.True(clips.IsPlaying("Talk"));
		Tap();
		Assert.True(clips.IsPlaying("Happy"));
		NoErrors();
	}

	// Paul's talk on the trigger; the first tap turns the camera and hides a rock, the second shows a
	// bridge, moves the rock, restarts the music, stops the dust, has Paul cheer once his talk is
	// nearly through and starts the flip game; the last ends the enemies' tutorials and fades out to
	// the next stage.
	[Fact]
	public void TapsFireTheActionsSetForTheirCounts()
	{
		Renderer rock = null, bridge = null;
		Transform spot = null, lookAt2 = null;
		AudioSource music = null;
		ParticleSystem dust = null;
		GameObject mayaHud = null, flipGame = null, flipIntro = null;
		EnemyBirdShadow bird = null;
		EnemyStinger stinger = null;
		Load(st =>
		{
			rock = Stage.Child(root, "Rock", -3, 0, 6).AddComponent<Renderer>();
			bridge = Stage.Child(root, "Bridge", 3, 0, 6).AddComponent<Renderer>();
			bridge.enabled = false;
			spot = Stage.Child(root, "spot", -3, 0, 9).transform;
			lookAt2 = Stage.Child(root, "lookAt2", 4, 1, 6).transform;
			music = Stage.Child(root, "Music").AddComponent<AudioSource>();
			dust = Stage.Child(root, "Dust").AddComponent<ParticleSystem>();
			dust.Play();
			Animation paulAnim = paul.GetComponent<Animation>();
			EngineHost.AddClip(paulAnim, "Talk", 5);
			playAnimsAnimAction talk = Action<playAnimsAnimAction>(root, "talk");
			talk.animations = new[] { paulAnim };
			talk.animationNames = new[] { "Talk" };
			changeTargetAnimAction turn = Action<changeTargetAnimAction>(root, "turn");
			turn.numLookAt = lookAt2;
			unShowRendererAnimAction hide = Action<unShowRendererAnimAction>(root, "hide");
			hide.mRenders = new[] { rock };
			showRendererAnimAction show = Action<showRendererAnimAction>(root, "show");
			show.mRenders = new[] { bridge };
			rePositionAnimAction move = Action<rePositionAnimAction>(root, "move");
			move.toMove = rock.transform;
			move.whereToMove = spot;
			pausePlayAudioAnimAction restart = Action<pausePlayAudioAnimAction>(root, "music");
			restart.mAudio = music;
			stopParticleAnimAction stop = Action<stopParticleAnimAction>(root, "dust");
			stop.mParticle = dust;
			stop.delay = 0.5f;
			playBeforeAnimsAnimAction1 cheer = Action<playBeforeAnimsAnimAction1>(root, "cheer");
			cheer.animations = new[] { paulAnim };
			cheer.animationPreviousNames = new[] { "Talk" };
			cheer.animationNames = new[] { "Happy" };
			mayaHud = new GameObject("MayaHud");
			flipGame = new GameObject("FlipGame");
			flipGame.active = false;
			flipIntro = new GameObject("FlipIntro");
			flipStartGameAnimAction flip = Action<flipStartGameAnimAction>(flipIntro, "start");
			flip.mayaObjects = new[] { mayaHud };
			flip.flipObjects = new[] { flipGame };
			GameObject enemies = new GameObject("Enemies");
			enemies.active = false;
			bird = Stage.Child(enemies, "Bird").AddComponent<EnemyBirdShadow>();
			stinger = Stage.Child(enemies, "Stinger").AddComponent<EnemyStinger>();
			finishBirdTuto01AnimAction bird1 = Action<finishBirdTuto01AnimAction>(root, "bird1");
			finishBirdTuto02AnimAction bird2 = Action<finishBirdTuto02AnimAction>(root, "bird2");
			finishBirdTuto03AnimAction bird3 = Action<finishBirdTuto03AnimAction>(root, "bird3");
			bird1.mEnemyBird = bird2.mEnemyBird = bird3.mEnemyBird = bird;
			finishStigerTuto01AnimAction stinger1 = Action<finishStigerTuto01AnimAction>(root, "stinger1");
			finishStigerTuto02AnimAction stinger2 = Action<finishStigerTuto02AnimAction>(root, "stinger2");
			stinger1.mEnemyStiner = stinger2.mEnemyStiner = stinger;
			loadLevelAnimAction load = Action<loadLevelAnimAction>(root, "load");
			load.mLevel = "PROT_STAGE02";
			events.preActions = new genericAnimAction[] { talk };
			events.actions = new genericAnimAction[] { turn, hide, show, move, restart, stop, cheer, flip,
				bird1, bird2, bird3, stinger1, stinger2, load };
			events.actionClicks = new[] { 0, 0, 1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 2 };
		});
		Animation paulClips = paul.GetComponent<Animation>();
		WalkIn();
		Assert.True(paulClips.IsPlaying("Talk"));
		Assert.True(rock.enabled);

		Tap();
		Assert.False(rock.enabled);
		Assert.True(Views(lookAt2));
		Assert.False(bridge.enabled);
		Assert.Equal(0, EngineHost.TimesPlayed(music));
		Assert.False(dust.isStopped);

		Tap();
		Assert.True(bridge.enabled);
		Assert.Equal(spot.position, rock.transform.position);
		Assert.Equal(1, EngineHost.TimesPlayed(music));
		Assert.True(dust.isStopped);
		Assert.False(mayaHud.active);
		Assert.True(flipGame.active);
		Assert.False(flipIntro.active);
		Assert.True(paulClips.IsPlaying("Talk"));
		Assert.True(EngineHost.RunUntil(() => paulClips.IsPlaying("Happy"), 2));
		Assert.False(bird.tuto01Finish || stinger.tuto01Finish);

		Transform fade = s.GameCamera.transform.Find("Plano1x1");
		Renderer fadeRenderer = fade.GetComponent<Renderer>();
		AnimationState fadeClip = fade.GetComponent<Animation>()["cameraTransitionIN"];
		Tap();
		Assert.True(bird.tuto01Finish && bird.tuto02Finish && bird.tuto03Finish);
		Assert.True(stinger.tuto01Finish && stinger.tuto02Finish);
		Assert.Equal("PROT_STAGE02", EngineHost.LoadedScene);
		Assert.False(s.HudCamera.enabled);
		Assert.True(fadeRenderer.enabled);
		Assert.Equal(-1, fadeClip.speed);
		NoErrors();
	}

	// A cut-scene keeps the normal cameras off while it plays; at its end they come back, its own
	// camera goes off and the dialog opens.
	[Fact]
	public void TheSequencesEndOpensItsDialog()
	{
		Camera sequenceCam = null;
		Load(st =>
		{
			GameObject go = new GameObject("Sequence");
			USSequencer sequence = go.AddComponent<USSequencer>();
			sequence.Duration = 3;
			sequenceCam = go.AddComponent<Camera>();
			waitSequencerStartPopUp wait = go.AddComponent<waitSequencerStartPopUp>();
			wait.mSequence = sequence;
			wait.popUpTutorial = pop;
			wait.uSequenceCam = sequenceCam;
			wait.normalCameras = new[] { st.Camera, st.HudCamera };
		});
		EngineHost.Run(1.1f);
		Assert.False(s.Camera.enabled || s.HudCamera.enabled);
		EngineHost.Run(1.8f);
		Assert.False(s.Camera.enabled);
		Assert.True(sequenceCam.enabled);
		EngineHost.Run(0.2f);
		Assert.True(s.Camera.enabled && s.HudCamera.enabled);
		Assert.False(sequenceCam.enabled);
		EngineHost.Run(1.5f);
		Assert.True(s.Maya.inTutorial);
		Assert.Equal("Hola Maya", Text.text);
		NoErrors();
	}

	// The soldiers hide until their dialog; an object put in its place opens it a second later, and
	// the dialog's first action shows them.
	[Fact]
	public void AnObjectPutInItsPlaceOpensTheSoldiersDialog()
	{
		PlaceObject place = null;
		Renderer soldier = null;
		Load(st =>
		{
			place = new GameObject("Place").AddComponent<PlaceObject>();
			soldier = Stage.Child(root, "Soldier", 2, 0, 6).AddComponent<Renderer>();
			animDialogSoldiersDelegate soldiers = root.AddComponent<animDialogSoldiersDelegate>();
			soldiers.soldiers = new[] { soldier };
			soldiers.mPlaceable = place;
			soldiers.animDialog = pop;
			showRendererAnimAction show = Action<showRendererAnimAction>(root, "show");
			show.mRenders = soldiers.soldiers;
			events.preActions = new genericAnimAction[] { show };
		});
		EngineHost.Run(1);
		Assert.False(soldier.enabled);
		place.activeMehcanism();
		EngineHost.Run(0.9f);
		Assert.False(s.Maya.inTutorial);
		EngineHost.Run(0.5f);
		Assert.True(s.Maya.inTutorial);
		Assert.True(soldier.enabled);
		NoErrors();
	}

	// The older dialog: the same lines, untranslated, advanced by clicks only, each click calling its
	// delegate (by default a logged "click"); after the last Maya is free and Paul walks off.
	[Fact]
	public void TheOlderDialogsClicksAdvanceItAndCallItsDelegate()
	{
		Load(older: true);
		WalkIn();
		Assert.Equal("Hello Maya", Text.text);
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(1.1f);
		Assert.Equal("Hello Maya", Text.text);
		Tap();
		Assert.Equal("Call the ants", Text.text);
		Assert.Single(EngineHost.Log, l => l == "click");
		Tap();
		Tap();
		Assert.Equal(3, EngineHost.Log.Count(l => l == "click"));
		Assert.Equal("", Text.text);
		Assert.False(s.Maya.inTutorial);
		Assert.True((paul.position - pointB.position).sqrMagnitude <= 0.1f);
		NoErrors();
	}

	// In frames of 0.15 s (a step of 1.5) Paul, 4 from pointB, still stops at it.
	[Fact]
	public void PaulStopsAtPointBInLongFrames()
	{
		PaulFromA_to_B walk = null;
		EngineHost.Build(() =>
		{
			root = new GameObject("Tuto_Dialog_Paul");
			paul = Stage.Child(root, "Paul_HI", 5).transform;
			Stage.Clips(paul.gameObject.AddComponent<Animation>(), "Move", "Idle");
			GameObject sounds = Stage.Child(paul.gameObject, "Sounds");
			for (int i = 0; i < 10; i++) Stage.Child(sounds, "walk" + i).AddComponent<AudioSource>();
			walk = root.AddComponent<PaulFromA_to_B>();
			walk.Paul = paul;
			walk.pointB = Stage.Child(root, "pointB", 1).transform;
		});
		EngineHost.Step();
		Time.timeScale = 7.5f;
		walk.StartCoroutine(walk.startMoving());
		EngineHost.Run(0.2f);
		Assert.True((paul.position - walk.pointB.position).sqrMagnitude <= 0.1f);
		NoErrors();
	}

	RufMainManager LoadIntro()
	{
		RufMainManager intro = null;
		EngineHost.RegisterScene("IntroCutScene", () =>
		{
			GameObject main = new GameObject("Main Camera");
			main.tag = "MainCamera";
			GameObject talk = new GameObject("Talk Camera");
			GameObject text = new GameObject("stage_text");
			Stage.Clips(text.AddComponent<Animation>(), "dialogo_ruf_main", "dialogo_ruf_main_off");
			GameObject menu = new GameObject("stage_Menu");
			GameObject paulGo = new GameObject("Paul"), mayaGo = new GameObject("Maya"), fade = new GameObject("Fade");
			intro = new GameObject("RufMain").AddComponent<RufMainManager>();
			intro.camera_main = main.AddComponent<Camera>();
			intro.camera_talk = talk.AddComponent<Camera>();
			intro.stage_text = text;
			intro.stage_Menu = menu;
			intro.mText = Stage.Child(text, "text").AddComponent<TextMesh>();
			intro.outAnim = Stage.Clips(fade.AddComponent<Animation>(), "cameraTransitionIN");
			intro.paulAnim = Stage.Clips(paulGo.AddComponent<Animation>(), "Preocupado", "Resolutivo", "Silbar", "Vamos");
			intro.mayaAnim = Stage.Clips(mayaGo.AddComponent<Animation>(), "Oh", "Alegre", "Vamos");
			Stage.Clips(menu.AddComponent<Animation>(), "stage_menu_rufMain");
			intro.text01 = "Oh no!";
			intro.text02 = "Let's go";
			intro.text03 = "Come on";
		});
		EngineHost.LoadScene("IntroCutScene");
		EngineHost.Step();
		return intro;
	}

	// The intro: taps type Paul's two lines, show the menu, then the third line; the menu and the
	// camera fade play out and the first stage loads.
	[Fact]
	public void TheIntrosTapsEndInTheFirstStage()
	{
		RufMainManager intro = LoadIntro();
		Assert.False(intro.stage_Menu.active || intro.camera_talk.gameObject.active);
		EngineHost.Click(20, 20);
		Assert.True(intro.camera_talk.gameObject.active);
		Assert.False(intro.camera_main.gameObject.active);
		EngineHost.Run(1.5f);
		Assert.Equal("Oh no!", intro.mText.text);
		EngineHost.Click(20, 20);
		EngineHost.Run(0.5f);
		Assert.Equal("Let's go", intro.mText.text);
		Assert.True(intro.paulAnim.IsPlaying("Resolutivo"));
		EngineHost.Click(20, 20);
		EngineHost.Run(0.5f);
		Assert.False(intro.stage_Menu.active);
		EngineHost.Run(0.6f);
		Assert.True(intro.stage_Menu.active);
		EngineHost.Click(20, 20);
		EngineHost.Run(0.5f);
		Assert.Equal("Come on", intro.mText.text);
		EngineHost.Run(2);
		Assert.Equal("IntroCutScene", EngineHost.LoadedScene);
		Assert.True(intro.outAnim.IsPlaying("cameraTransitionIN"));
		Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScene == StageRig.Scene, 2));
		NoErrors();
	}

	// A second tap while the menu is on its way counts once: the tap after the menu still leaves.
	[Fact]
	public void ADoubleTapBeforeTheIntrosMenuStillLeadsToTheFirstStage()
	{
		RufMainManager intro = LoadIntro();
		foreach (float wait in new[] { 1.5f, 0.5f, 0.2f, 1.5f })
		{
			EngineHost.Click(20, 20);
			EngineHost.Run(wait);
		}
		Assert.True(intro.stage_Menu.active);
		EngineHost.Click(20, 20);
		Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScene == StageRig.Scene, 5));
	}

	// The first stage's hints: the sixth tap of its dialog starts the first, which gives way to the
	// second once Maya leads two workers; the second ends when its obstacle is gone.
	[Fact]
	public void TheSixthTapStartsTheHintsThatFollowMayasProgress()
	{
		tuto_tap01 hints = null;
		ParticleSystem first = null, second = null;
		Load(st =>
		{
			pop.dialog = new[] { "1", "2", "3", "4", "5", "6" };
			st.AddWorker(new Vector3(2, 0, 19));
			st.AddWorker(new Vector3(-2, 0, 19));
			hints = new GameObject("Hints").AddComponent<tuto_tap01>();
			hints.mPopUp = pop;
			hints.particle = first = Stage.Child(hints.gameObject, "hint").AddComponent<ParticleSystem>();
			hints.particle02 = second = Stage.Child(hints.gameObject, "hint02").AddComponent<ParticleSystem>();
			first.gameObject.AddComponent<Renderer>();
			second.gameObject.AddComponent<Renderer>();
			hints.mCollider = new GameObject("Obstacle").AddComponent<BoxCollider>();
		});
		WalkIn();
		for (int i = 0; i < 5; i++) Tap();
		Assert.True(first.isStopped);
		Tap();
		Assert.False(first.isStopped);
		EngineHost.Run(2);
		Assert.Equal(2, EngineHost.TimesPlayed(first));
		Assert.True(second.isStopped);
		s.Tap("Worker_BTN");
		Assert.True(EngineHost.RunUntil(() => !second.isStopped, 3));
		EngineHost.Run(1.9f);
		Assert.True(first.isStopped);
		hints.mCollider.gameObject.active = false;
		EngineHost.Run(3);
		Assert.True(first.isStopped && second.isStopped);
		int played = EngineHost.TimesPlayed(second);
		EngineHost.Run(2);
		Assert.Equal(played, EngineHost.TimesPlayed(second));
		NoErrors();
	}
}
