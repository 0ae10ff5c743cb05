/*
 * Registers with EngineHost a global resource and builders for the DownloadOBB and Main_GUI
 * scenes, and builds each scene from plain GameObjects and components, setting the scripts' public
 * fields directly. StartUp gives the DownloadOBB script a disabled main camera and the screens,
 * bars and text it switches between. MainGUI builds every menu screen as a camera object with its
 * manager script, and links each manager to the screen above it (mainEnviro or optionEnviro) and
 * to the shared camTransition. The helpers at the end place every piece: children sit on their
 * parent's origin, and buttons sit 10 units ahead with a 2 by 1 box collider. Of the views, only
 * Main_cam starts active.
 */
using UnityEngine;

// The objects the game's scenes hold, wired as the inspector would: the engine's scenes are not written,
// so the host builds them when a scene loads.
public static class Scenes
{
	/// <summary>
	/// Program calls this before loading DownloadOBB, so both builders are registered by the time
	/// the host loads those scene names.
	/// </summary>
	public static void Register()
	{
		// The three global components go on a prefab registered under this name, not into either
		// scene.
		EngineHost.RegisterResource("00_GameGlobal", EngineHost.Prefab("00_GameGlobal", go =>
		{
			go.AddComponent<GameProgress>();
			go.AddComponent<Translate>();
			go.AddComponent<GameManagerGlobal>();
		}));
		// The builders drop the returned scripts; only the objects they create matter.
		EngineHost.RegisterScene("DownloadOBB", () => StartUp());
		EngineHost.RegisterScene("Main_GUI", () => MainGUI());
	}

	// Scene 0: the expansion-file check, its two screens, the loading bars and the text with its shadow.
	public static DownloadOBB StartUp()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		// The camera is disabled, so it never counts for Camera.main, which takes only enabled
		// cameras tagged MainCamera.
		camera.AddComponent<Camera>().enabled = false;
		DownloadOBB download = camera.AddComponent<DownloadOBB>();
		download.screen01 = new GameObject("screen01");
		download.screen02 = new GameObject("screen02");
		download.loadingObject = new GameObject("loadingObject");
		download.loadingObject2 = new GameObject("loadingObject2");
		download.loadingBar = new GameObject("loadingBar").transform;
		// Parented under loadingObject, so activating or deactivating loadingObject shows or hides
		// the bar with it.
		download.loadingBar.parent = download.loadingObject.transform;
		download.textObject = new GameObject("textObject");
		download.textObject.AddComponent<TextMesh>();
		GameObject shadow = new GameObject("shadow");
		shadow.AddComponent<TextMesh>();
		// The shadow has no field of its own; it is reachable only as textObject's child.
		shadow.transform.parent = download.textObject.transform;
		download.background = new Texture2D();
		return download;
	}

	// Main_GUI: each screen a camera with its script and, 10 units in front of it, its buttons (colliders);
	// only the main menu is shown at first. The sounds under "AmbientSound" and the transition are shared.
	public static GuiMainManager MainGUI()
	{
		GameObject ambient = new GameObject("AmbientSound");
		AudioSource music = ambient.AddComponent<AudioSource>();
		// loop keeps the stub AudioSource playing past clipLength, so the music never ends by
		// itself.
		music.loop = true;
		music.Play(); // plays on awake
		Child(ambient, "click").AddComponent<AudioSource>();
		Child(ambient, "back").AddComponent<AudioSource>();
		GameObject transition = new GameObject("camTransition");
		// Three parts, transition00 to transition02: the first and last get a 0.5-second
		// cameraTransitionIN clip, the middle one none, and only transition00 starts active.
		for (int i = 0; i < 3; i++)
		{
			GameObject part = Child(transition, "transition0" + i);
			if (i != 1) EngineHost.AddClip(part.AddComponent<Animation>(), "cameraTransitionIN", 0.5f);
			part.active = i == 0;
		}

		GameObject mainView = View("Main_cam", true);
		GuiMainManager main = mainView.AddComponent<GuiMainManager>();
		main.mCam = mainView.GetComponent<Camera>();
		main.camTransition = transition;
		// tapToStart sits at the centre, options and moreGames in the lower corners and privacy
		// upper right.
		main.tapToStartCollider = Button(mainView, "tapToStart", 0, 0);
		main.optionsCollider = Button(mainView, "options", -7, -4);
		main.moreGamesCollider = Button(mainView, "moreGames", 7, -4);
		main.moreGames = main.moreGamesCollider.gameObject.AddComponent<PlayHaven.PlayHavenContentRequester>();
		main.privacyCollider = Button(mainView, "privacy", 7, 4);
		main.mPopUpAnim = Gate(mainView, out main.timeProgress);
		// popUpExit is built active, like every Child; its yes and no buttons are placed relative
		// to it, and it sits on the view's origin.
		main.popUp = Child(mainView, "popUpExit");
		popUpExitAndroid exit = main.popUp.AddComponent<popUpExitAndroid>();
		exit.mCam = main.mCam;
		exit.yesCollider = Button(main.popUp, "yes", -3, 2);
		exit.noCollider = Button(main.popUp, "no", 3, 2);

		// The chained assignment also stores the view in main.enviroCamObject; like every view but
		// Main_cam it starts inactive.
		GameObject enviroView = main.enviroCamObject = View("Enviro_cam", false);
		EnviroGUIManager enviro = enviroView.AddComponent<EnviroGUIManager>();
		enviro.mainEnviro = mainView;
		enviro.camTransition = transition;
		enviro.backCollider = Button(enviroView, "back", -8, 4);
		// The worlds sit side by side at x -6, 0 and 6; each call hands back its corteza and
		// candado objects through the out fields.
		enviro.enviro01c = World(enviroView, "meadow", -6, "The Meadow", out enviro.corteza01, out enviro.candado01);
		enviro.enviro02c = World(enviroView, "pond", 0, "The Pond", out enviro.corteza02, out enviro.candado02);
		enviro.enviro03c = World(enviroView, "forest", 6, "The Forest", out enviro.corteza03, out enviro.candado03);
		enviro.startsTexts = Child(enviroView, "stars").AddComponent<TextMesh>();

		Collider[] c;
		// c is reused for all three worlds, so each manager takes its five stage colliders (c[0]
		// to c[4]) and back (c[5]) before the next Stages call replaces the array; their
		// mainEnviro is the world view, not the main one.
		MeadOWGUIManager meadow = (enviro.enviro01 = Stages("TheMeadow", out c)).AddComponent<MeadOWGUIManager>();
		meadow.stage01c = c[0]; meadow.stage02c = c[1]; meadow.stage03c = c[2]; meadow.stage04c = c[3]; meadow.stage05c = c[4];
		meadow.backCollider = c[5]; meadow.mainEnviro = enviroView; meadow.camTransition = transition;
		PondGUIManager pond = (enviro.enviro02 = Stages("ThePond", out c)).AddComponent<PondGUIManager>();
		pond.stage01c = c[0]; pond.stage02c = c[1]; pond.stage03c = c[2]; pond.stage04c = c[3]; pond.stage05c = c[4];
		pond.backCollider = c[5]; pond.mainEnviro = enviroView; pond.camTransition = transition;
		ForestGUIManager forest = (enviro.enviro03 = Stages("TheForest", out c)).AddComponent<ForestGUIManager>();
		forest.stage01c = c[0]; forest.stage02c = c[1]; forest.stage03c = c[2]; forest.stage04c = c[3]; forest.stage05c = c[4];
		forest.backCollider = c[5]; forest.mainEnviro = enviroView; forest.camTransition = transition;

		GameObject optionsView = main.optionsCamObject = View("Options_cam", false);
		OptionsGUIManager options = optionsView.AddComponent<OptionsGUIManager>();
		options.mainEnviro = mainView;
		options.camTransition = transition;
		options.backCollider = Button(optionsView, "back", -8, 4);
		options.languageCollider = Button(optionsView, "language", 0, 3);
		options.musicCollider = Button(optionsView, "music", 0, 1);
		options.musicCheck = Sprite(options.musicCollider.gameObject, "check");
		options.controlsCollider = Button(optionsView, "controls", 0, -1);
		// touchControll and joyControll are kept in no field, so only their names reach them; each
		// has a selected mark.
		Sprite(Button(optionsView, "touchControll", -3, -3).gameObject, "selected");
		Sprite(Button(optionsView, "joyControll", 3, -3).gameObject, "selected");
		options.privacyCollider = Button(optionsView, "privacy", 7, 4);
		options.mPopUpAnim = Gate(optionsView, out options.timeProgress);

		// options.langEnviro holds the language view, and the language manager's optionEnviro
		// points back to the options view.
		GameObject languageView = options.langEnviro = View("Language_cam", false);
		languageGUIManager language = languageView.AddComponent<languageGUIManager>();
		language.optionEnviro = optionsView;
		language.camTransition = transition;
		language.backCollider = Button(languageView, "back", -8, 4);
		// Indices 0 to 11 give three rows of four flags; each out field receives that flag's
		// selected mark.
		language.english = Flag(languageView, "english", 0, out language.englishr);
		language.spanish = Flag(languageView, "spanish", 1, out language.spanishr);
		language.french = Flag(languageView, "french", 2, out language.frenchr);
		language.italian = Flag(languageView, "italian", 3, out language.italianr);
		language.dutch = Flag(languageView, "dutch", 4, out language.dutchr);
		language.portuguese = Flag(languageView, "portuguese", 5, out language.portugueser);
		language.german = Flag(languageView, "german", 6, out language.germanr);
		language.chinese = Flag(languageView, "chinese", 7, out language.chineser);
		language.japanese = Flag(languageView, "japanese", 8, out language.japaneser);
		language.korean = Flag(languageView, "korean", 9, out language.koreanr);
		language.polish = Flag(languageView, "polish", 10, out language.polishr);
		language.russian = Flag(languageView, "russian", 11, out language.russianr);
		return main;
	}

	/// <summary>
	/// localPosition is set after parenting, so the child lands on the parent's origin wherever the
	/// parent is.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	static Renderer Sprite(GameObject parent, string name) { return Child(parent, name).AddComponent<MeshRenderer>(); }

	/// <summary>
	/// Each screen is its own camera at the world origin; shown decides whether it starts active.
	/// </summary>
	static GameObject View(string name, bool shown)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<Camera>();
		go.active = shown;
		return go;
	}

	static BoxCollider Button(GameObject parent, string name, float x, float y)
	{
		Renderer face = Sprite(parent, name);
		// For a button placed on a view, z 10 puts it 10 units ahead of that view's camera,
		// between the default clip planes of 0.3 and 1000.
		face.transform.localPosition = new Vector3(x, y, 10);
		BoxCollider box = face.gameObject.AddComponent<BoxCollider>();
		// Every button gets the same box, 2 by 1 and 0.2 deep, whatever its face.
		box.size = new Vector3(2, 1, 0.2f);
		return box;
	}

	// The parental gate: its clip opens it, the bar under it (scaled along z) fills while a button is held.
	static Animation Gate(GameObject view, out Transform bar)
	{
		GameObject gate = Child(view, "parentalGate");
		Animation clip = gate.AddComponent<Animation>();
		// ClampForever holds the clip at its end once played, so the gate stays open until stopped
		// or rewound.
		EngineHost.AddClip(clip, "parentalControll", 0.5f, WrapMode.ClampForever);
		bar = Sprite(gate, "timeProgress").transform;
		// A z scale of 0 starts the bar empty.
		bar.localScale = new Vector3(1, 1, 0);
		return clip;
	}

	// A world's button with its bark and lock and its name, translated, with the name's shadow.
	static Collider World(GameObject view, string name, float x, string title, out GameObject bark, out GameObject padlock)
	{
		BoxCollider button = Button(view, name, x, 0);
		bark = Sprite(button.gameObject, "corteza").gameObject;
		padlock = Sprite(button.gameObject, "candado").gameObject;
		TextMesh text = Sprite(button.gameObject, "title").gameObject.AddComponent<TextMesh>();
		text.text = title;
		TextMesh shadow = Sprite(text.gameObject, "shadow").gameObject.AddComponent<TextMesh>();
		shadow.text = title;
		shadow.gameObject.AddComponent<shadowTextMesh>();
		text.gameObject.AddComponent<localizeTextMesh>();
		return button;
	}

	// A world's stage select: stage buttons with three stars each (named as the scripts find them), a lock
	// for each stage, and back (the last collider).
	static GameObject Stages(string name, out Collider[] colliders)
	{
		GameObject view = View(name, false);
		// Every world uses the select name MEADOW_SELECT and the button names MEADOW_1 and MEADOW2
		// to MEADOW5, whatever the world.
		GameObject select = Child(view, "MEADOW_SELECT");
		colliders = new Collider[6];
		for (int s = 0; s < 5; s++)
		{
			colliders[s] = Button(select, s == 0 ? "MEADOW_1" : "MEADOW" + (s + 1), -8 + 4 * s, 0);
			// The locks, locked01 to locked05, sit directly on the view, outside the select
			// object.
			Sprite(view, "locked0" + (s + 1));
			// Stars are numbered across stages: stage s gets 3s+1 to 3s+3, so stage 0 has Star01,
			// Star002 and Star003 (only the first uses two digits) and stage 4 has Star013 to
			// Star015.
			for (int k = s * 3 + 1; k <= s * 3 + 3; k++)
			{
				string number = k == 1 ? "01" : k.ToString("000");
				Sprite(Child(colliders[s].gameObject, "Star" + number), "Star_" + number);
			}
		}
		// back is built last, into the sixth slot, on the view itself.
		colliders[5] = Button(view, "back", -8, 4);
		return view;
	}

	// A language's button and the mark shown on the current language; four to a row.
	static Collider Flag(GameObject view, string name, int index, out Renderer mark)
	{
		// x steps -6, -2, 2, 6 with index % 4, and y steps 2, 0, -2 with index / 4; for example,
		// index 5 (portuguese) lands at (-2, 0).
		BoxCollider button = Button(view, name, -6 + 4 * (index % 4), 2 - 2 * (index / 4));
		mark = Sprite(button.gameObject, "selected");
		return button;
	}
}
