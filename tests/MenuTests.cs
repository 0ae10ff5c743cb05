/*
 * MenuRig loads Main_GUI and turns a button into a mouse press at its screen pixel, found through
 * the camera of the screen that holds it. This lets tests act as a player would. MenuTests uses it
 * for the main menu, world and stage select, the held gate in front of more games and privacy, the
 * options, and the single global object. Saved state such as stars or music settings is written to
 * GameProgress or read back from EncryptedPlayerPrefs. Some tests restart or reload the scene to
 * check that this state survives.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Main_GUI as the example builds it, and a player's taps, holds and keys on its screens.
public abstract class MenuRig : Rig
{
	/// <summary>
	/// Set by OpenMenu. It goes stale after any reload of Main_GUI, so tests that reload assign it
	/// again.
	/// </summary>
	protected GuiMainManager main;

	/// <summary>
	/// Reads through the GameGlobal instance on each access, so it follows whichever global object
	/// is current.
	/// </summary>
	protected static GameProgress Progress { get { return GameGlobal.GetInstance().mGameProgress; } }

	/// <summary>
	/// Runs 0.2 s after loading so the scene's scripts have started before the manager is searched
	/// for. FindObjectOfType gives null if no GuiMainManager exists.
	/// </summary>
	protected void OpenMenu()
	{
		EngineHost.LoadScene("Main_GUI");
		EngineHost.Run(0.2f);
		main = (GuiMainManager)Object.FindObjectOfType(typeof(GuiMainManager));
	}

	// Presses over a button, seen through the camera of the screen that holds it.
	protected static void Press(Component button)
	{
		// The walk up the parents stops only at an object with a Camera, so every button passed in
		// must sit under one.
		Transform view = button.transform;
		while (view.GetComponent<Camera>() == null) view = view.parent;
		// The button's world position is projected through its own screen's camera, so buttons on
		// different cameras land on their own pixels.
		Vector3 p = EngineHost.ScreenPoint(view.GetComponent<Camera>(), button.transform.position);
		EngineHost.SetMousePosition(p.x, p.y);
		EngineHost.SetMouseButton(0, true);
		// One Step with the button down lets the scripts see the press before any release.
		EngineHost.Step();
	}

	/// <summary>
	/// The default 0.2 s lets menu transitions finish. Hold tests pass longer times so animations
	/// can play out after the release.
	/// </summary>
	protected static void Release(float thenSeconds = 0.2f)
	{
		EngineHost.SetMouseButton(0, false);
		EngineHost.Run(thenSeconds);
	}

	protected static void Tap(Component button)
	{
		Press(button);
		Release();
	}

	protected static void Escape()
	{
		EngineHost.PressKey(KeyCode.Escape);
		EngineHost.Run(0.2f);
	}

	/// <summary>
	/// The named child must exist under AmbientSound, because the result of Find is used without a
	/// null check.
	/// </summary>
	protected static int Played(string sound)
	{
		return EngineHost.TimesPlayed((AudioSource)GameObject.Find("AmbientSound/" + sound).GetComponent(typeof(AudioSource)));
	}

	/// <summary>
	/// The volume of the AmbientSound source itself; the options tests expect it at 0 once music is
	/// switched off.
	/// </summary>
	protected static float MusicVolume { get { return ((AudioSource)GameObject.Find("AmbientSound").GetComponent(typeof(AudioSource))).volume; } }
}

public class MenuTests : MenuRig
{
	/// <summary>
	/// Looked up from main on each access, so it follows main after a reload.
	/// </summary>
	EnviroGUIManager Worlds { get { return (EnviroGUIManager)main.enviroCamObject.GetComponent(typeof(EnviroGUIManager)); } }

	[Fact]
	public void TheMainMenuOpensWorldSelectAndOptionsAndEscapeAsksToQuit()
	{
		OpenMenu();
		Tap(main.tapToStartCollider);
		Assert.True(main.enviroCamObject.active);
		Assert.False(main.gameObject.active);
		// At this point only the tap on start should have played a click.
		Assert.Equal(1, Played("click"));
		Escape();
		Tap(main.optionsCollider);
		Assert.True(main.optionsCamObject.active);
		Assert.False(main.gameObject.active);
		Escape();

		// Taken before the pop-up is shown. The popUp object carries the exit dialog with its yes
		// and no colliders.
		popUpExitAndroid exit = (popUpExitAndroid)main.popUp.GetComponent(typeof(popUpExitAndroid));
		// Escape on the main menu opens the exit pop-up. While it is up, a tap on start must not
		// open world select.
		Escape();
		Assert.True(main.popUp.active);
		Tap(main.tapToStartCollider);
		Assert.False(main.enviroCamObject.active);
		Tap(exit.noCollider);
		Assert.False(main.popUp.active);
		// The earlier Escape opened the pop-up, so here the second Escape must close what the
		// first one opens, leaving the main menu up.
		Escape();
		Escape();
		Assert.False(main.popUp.active);
		Assert.True(main.gameObject.active);
		Escape();
		Tap(exit.yesCollider);
		// Yes is the path that must request quitting the application.
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void TheGateAsksOnceAfterATwoSecondHoldAndEmptiesItsBarOnRelease()
	{
		OpenMenu();
		// The gate pop-up's animation state. Its normalizedTime of 1 means the clip has reached
		// its end, and 0 means it is back at the start.
		AnimationState gate = main.mPopUpAnim["parentalControll"];
		// A press released before the hold completes shows the gate pop-up, played to its end, and
		// prefetches once. After another 1.6 s the animation is back at 0.
		Press(main.moreGamesCollider);
		Release(1f);
		Assert.True(main.mPopUpAnim.gameObject.active);
		Assert.Equal(1f, gate.normalizedTime);
		Assert.Equal(1, main.moreGames.preFetchCount);
		EngineHost.Run(1.6f);
		Assert.Equal(0f, gate.normalizedTime);

		Press(main.moreGamesCollider);
		// At 1.8 s of a 2 s hold, the progress bar's z scale is near 0.9 (1.8 / 2) and no request
		// has been made yet. Releasing must empty the bar.
		EngineHost.Run(1.8f);
		Assert.InRange(main.timeProgress.localScale.z, 0.85f, 0.95f);
		Assert.Equal(0, main.moreGames.requestCount);
		Release();
		Assert.Equal(0f, main.timeProgress.localScale.z);

		Press(main.moreGamesCollider);
		// A 3 s hold passes the 2 s mark. Exactly one request must follow, not one per frame past
		// the mark, and both the bar and the gate animation end at 0.
		EngineHost.Run(3f);
		Release(1f);
		Assert.Equal(1, main.moreGames.requestCount);
		Assert.Equal(0f, main.timeProgress.localScale.z);
		Assert.Equal(0f, gate.normalizedTime);

		// The privacy button uses the same hold. A 3 s hold opens one URL and leaves the
		// more-games request count unchanged.
		Press(main.privacyCollider);
		EngineHost.Run(3f);
		Release();
		Assert.Single(EngineHost.OpenedUrls);
		Assert.Equal(1, main.moreGames.requestCount);
	}

	[Fact]
	public void WorldSelectShowsTheSavedStarsAndLocksAndOpensTheOpenWorlds()
	{
		OpenMenu();
		// Stars are written after the menu loads but before world select opens: 3 + 2 + 1 + 0 = 6
		// shown out of 45. With this progress, candado02 must be off and candado03 on.
		Progress.level01 = 3;
		Progress.level02 = 2;
		Progress.level05 = 1;
		Progress.level06 = 0;
		Tap(main.tapToStartCollider);
		Assert.Equal("6 / 45", Worlds.startsTexts.text);
		Assert.False(Worlds.candado02.active);
		Assert.True(Worlds.candado03.active);

		// A tap on the third world's button leaves world select up and that world's screen hidden.
		Tap(Worlds.enviro03c);
		Assert.True(Worlds.gameObject.active);
		Assert.False(Worlds.enviro03.active);
		Tap(Worlds.enviro02c);
		Assert.True(Worlds.enviro02.active);
		Assert.False(Worlds.gameObject.active);
		Escape();
		Assert.True(Worlds.gameObject.active);
		Assert.False(Worlds.enviro02.active);
		Tap(Worlds.backCollider);
		Assert.True(main.gameObject.active);
		Assert.False(Worlds.gameObject.active);
		Assert.Equal(2, Played("back"));
	}

	// The menu scene holding the global object, loaded again, keeps the first object only.
	[Fact]
	public void TheMenuLoadedAgainKeepsOneGlobalObject()
	{
		// The scene builder is replaced so that each load of Main_GUI first instantiates the
		// 00_GameGlobal prefab, tagged GameGlobal, and then builds the menu.
		EngineHost.RegisterScene("Main_GUI", () =>
		{
			((GameObject)Object.Instantiate(Resources.Load("00_GameGlobal", typeof(GameObject)))).tag = "GameGlobal";
			Scenes.MainGUI();
		});
		OpenMenu();
		// After the second load, only one tagged object may remain, and it must be the
		// singleton's, along with a single GameManagerGlobal.
		OpenMenu();
		Assert.Same(GameGlobal.Instance.singletonObject, GameObject.FindGameObjectsWithTag("GameGlobal").Single());
		Assert.Single(Object.FindObjectsOfType(typeof(GameManagerGlobal)));
	}

	// A world's first stage with 2 stars, the next with 3, the third reached, the last two locked.
	[Theory]
	[InlineData(0, "IntroCutScene")]
	[InlineData(1, "PROT_STAGE06")]
	[InlineData(2, "PROT_STAGE11")]
	public void StageSelectShowsLocksAndStarsAndLoadsOnlyAnOpenStage(int world, string firstStage)
	{
		OpenMenu();
		// Stars per stage: -1 marks a locked stage and 0 a reached stage with no stars. The fields
		// are found by name; for example, world 1, stage 1 is level06 (1 * 5 + 0 + 1).
		int[] stars = { 2, 3, 0, -1, -1 };
		for (int i = 0; i < 5; i++)
			typeof(GameProgress).GetField("level" + (world * 5 + i + 1).ToString("00")).SetValue(Progress, stars[i]);
		Tap(main.tapToStartCollider);
		// world indexes both arrays, so the InlineData values 0 to 2 must match the three world
		// buttons and screens.
		Collider worldButton = new[] { Worlds.enviro01c, Worlds.enviro02c, Worlds.enviro03c }[world];
		GameObject screen = new[] { Worlds.enviro01, Worlds.enviro02, Worlds.enviro03 }[world];
		Tap(worldButton);
		Assert.True(screen.active);
		// The children of MEADOW_SELECT, in order, are the five stage buttons. Each button's
		// children are stars, counted as lit when their first child is active.
		Transform[] stages = screen.transform.Find("MEADOW_SELECT").Cast<Transform>().ToArray();
		for (int i = 0; i < 5; i++)
		{
			// The lock icons locked01 to locked05 must be on only for the -1 stages. Math.Max
			// turns -1 into 0 expected stars.
			Assert.Equal(stars[i] == -1, screen.transform.Find("locked0" + (i + 1)).renderer.enabled);
			Assert.Equal(System.Math.Max(stars[i], 0), stages[i].Cast<Transform>().Count(star => star.GetChild(0).gameObject.active));
		}

		// The world screen is closed and reopened, and the click count is taken only after that.
		Tap(screen.transform.Find("back"));
		Assert.False(screen.active);
		Tap(worldButton);
		AudioSource click = (AudioSource)GameObject.Find("AmbientSound/click").GetComponent(typeof(AudioSource));
		int clicks = EngineHost.TimesPlayed(click);
		// stages[3] is locked, so the tap keeps Main_GUI loaded and plays no click. stages[0]
		// plays one click and loads the world's first stage.
		Tap(stages[3]);
		Assert.Equal("Main_GUI", EngineHost.LoadedScene);
		Assert.Equal(clicks, EngineHost.TimesPlayed(click));
		Tap(stages[0]);
		Assert.Equal(clicks + 1, EngineHost.TimesPlayed(click));
		Assert.Equal(firstStage, EngineHost.LoadedScene);
	}

	[Fact]
	public void OptionsSaveMusicAndControlsAndOpenPrivacyThroughTheGate()
	{
		OpenMenu();
		Tap(main.optionsCollider);
		OptionsGUIManager options = (OptionsGUIManager)main.optionsCamObject.GetComponent(typeof(OptionsGUIManager));
		// The active first child of each control object marks the chosen scheme; touch is chosen
		// at the start.
		Transform touch = options.transform.Find("touchControll"), joy = options.transform.Find("joyControll");
		Assert.True(options.musicCheck.enabled);
		Assert.True(touch.GetChild(0).gameObject.active);

		// Turning music off must mute the ambient source and store 0 under isMusicEnabled.
		Tap(options.musicCollider);
		Assert.False(options.musicCheck.enabled);
		Assert.Equal(0f, MusicVolume);
		Assert.Equal(0, EncryptedPlayerPrefs.GetInt("isMusicEnabled", 1));
		Tap(joy);
		Assert.True(joy.GetChild(0).gameObject.active);
		Assert.False(touch.GetChild(0).gameObject.active);
		// After joy is tapped, two taps on the controls collider must still leave isJoyControll
		// stored as 1.
		Tap(options.controlsCollider);
		Tap(options.controlsCollider);
		Assert.Equal(1, EncryptedPlayerPrefs.GetInt("isJoyControll", 0));

		Press(options.privacyCollider);
		EngineHost.Run(3f);
		Release();
		Assert.Single(EngineHost.OpenedUrls);
		// The options screen has its own hold bar, and it must be empty again after the hold.
		Assert.Equal(0f, options.timeProgress.localScale.z);
		Tap(options.backCollider);
		Assert.True(main.gameObject.active);
		Assert.False(options.gameObject.active);

		// After Restart and OpenMenu, the muted music and the joy choice must come back from
		// storage. Escape out of the options must leave the volume at 0.
		Restart();
		OpenMenu();
		Assert.Equal(0f, MusicVolume);
		Tap(main.optionsCollider);
		options = (OptionsGUIManager)main.optionsCamObject.GetComponent(typeof(OptionsGUIManager));
		Assert.False(options.musicCheck.enabled);
		Assert.True(options.transform.Find("joyControll").GetChild(0).gameObject.active);
		Escape();
		Assert.Equal(0f, MusicVolume);
	}
}
