/*
 * Checks that stage stars, unlocked stages and settings written by GameProgress come back after
 * Restart, which resets the engine and GameGlobal's singleton but keeps the prefs folder. Each
 * test gets the progress through GameGlobal.GetInstance and steps one frame so its Start has read
 * the prefs. Results are then recorded with setLevelStarsAndSavedata against the loaded scene's
 * index. Levels gathers the fifteen per-stage values in order so a whole row can be compared at
 * once. A value of -1 marks a locked stage and 0 an open one without stars.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

// Saved progress and settings: GameGlobal, GameProgress, EncryptedPlayerPrefs over PlayerPrefs.
public class ProgressTests : Rig
{
	// The program's global object, made on first use as a scene's script would, its Start run.
	static GameProgress StartGame()
	{
		GameProgress progress = GameGlobal.GetInstance().mGameProgress;
		// Runs one frame so the new object's Start has run before a test reads its fields.
		EngineHost.Step();
		return progress;
	}

	// A stage scene loaded, and its end reached with stars.
	static void FinishStage(string scene, int stars)
	{
		EngineHost.LoadScene(scene);
		EngineHost.Step();
		// Application.loadedLevel is the index of the scene just loaded, so the stars land on that
		// scene's stage: kj_ALPHA_navMesh2 fills level01 and PROT_STAGE04a fills level04, as the
		// first test shows.
		GameGlobal.GetInstance().mGameProgress.setLevelStarsAndSavedata(Application.loadedLevel, stars);
	}

	static int[] Levels(GameProgress p)
	{
		return new[] { p.level01, p.level02, p.level03, p.level04, p.level05, p.level06, p.level07, p.level08,
			p.level09, p.level10, p.level11, p.level12, p.level13, p.level14, p.level15 };
	}

	/// <summary>
	/// PlayerPrefs are kept in this file as a JSON object of string values, under the test's own
	/// prefs folder; one test edits it directly.
	/// </summary>
	string PrefsFile { get { return Path.Combine(EngineHost.PrefsFolder, "prefs.json"); } }

	[Fact]
	public void StarsAndTheUnlockedStageComeBackInTheNextRun()
	{
		GameProgress first = StartGame();
		// A fresh store opens only the first stage.
		Assert.Equal(new[] { 0, -1, -1 }, Levels(first).Take(3));
		FinishStage("kj_ALPHA_navMesh2", 2);
		FinishStage("PROT_STAGE04a", 3);

		Restart();
		GameProgress second = StartGame();
		Assert.NotSame(first, second);
		// Two stars on level01 open level02 (0), and three stars on level04 open level05 while
		// level03 stays locked, so a finish opens only the stage after it.
		Assert.Equal(new[] { 2, 0, -1, 3, 0, -1 }, Levels(second).Take(6));
	}

	[Fact]
	public void TheGlobalObjectIsFoundOrMadeOnceAndOutlivesSceneLoads()
	{
		GameObject held = null;
		EngineHost.Build(() =>
		{
			held = new GameObject("00_GameGlobal");
			held.tag = "GameGlobal";
			held.AddComponent<GameProgress>();
			held.AddComponent<Translate>();
		});
		// An object already in the scene and tagged GameGlobal is taken over rather than a second
		// one made, and its Translate component is used.
		Assert.Same(held.GetComponent(typeof(Translate)), GameGlobal.GetInstance().mTranslate);

		Restart();
		GameGlobal global = GameGlobal.GetInstance();
		EngineHost.LoadScene("Main_GUI");
		EngineHost.LoadScene("PROT_STAGE02");
		Assert.True(global.singletonObject);
		// After two scene loads exactly one object carries the tag, and it is the one GetInstance
		// kept.
		Assert.Same(global.singletonObject, GameObject.FindGameObjectsWithTag("GameGlobal").Single());
		Assert.Same(global.singletonObject.GetComponent(typeof(GameProgress)), GameGlobal.GetInstance().mGameProgress);
	}

	[Fact]
	public void ABetterScoreIsKeptAndTheLastStageUnlocksNothing()
	{
		GameProgress progress = StartGame();
		FinishStage("PROT_STAGE02", 3);
		// The later 1-star finish does not lower the 3 already stored.
		FinishStage("PROT_STAGE02", 1);
		Assert.Equal(3, progress.level02);
		// Opens level15 by hand so the final boss scene can be finished without playing the stages
		// before it.
		progress.level15 = 0;
		FinishStage("99FinalBoss_Thekla", 2);
		// level03 opens after level02, level15's 2 stars open nothing past it, and the same row is
		// read back after Restart.
		int[] expected = { 0, 3, 0, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, 2 };
		Assert.Equal(expected, Levels(progress));
		Restart();
		Assert.Equal(expected, Levels(StartGame()));
	}

	[Fact]
	public void CherriesAreZeroedOnlyWhereAStageBegins()
	{
		GameProgress progress = StartGame();
		progress.cherryTemp = 5;
		EngineHost.LoadScene("PROT_STAGE04a");
		// Loading PROT_STAGE04a keeps the count, while loading PROT_STAGE05 resets it to 0.
		Assert.Equal(5, progress.cherryTemp);
		EngineHost.LoadScene("PROT_STAGE05");
		Assert.Equal(0, progress.cherryTemp);
	}

	[Fact]
	public void HackedKeepsTheInspectorScoresButLoadsTheSettings()
	{
		GameProgress progress = StartGame();
		FinishStage("kj_ALPHA_navMesh2", 3);
		progress.isMusicEnabled = 0;
		progress.savePreferences();

		Restart();
		// The next run's GameProgress starts with whatever values are set on this resource's
		// component before StartGame, which is how hacked and the scores reach it.
		GameObject prefab = Resources.Load("00_GameGlobal", typeof(GameObject)) as GameObject;
		GameProgress inspector = prefab.GetComponent(typeof(GameProgress)) as GameProgress;
		inspector.hacked = true;
		inspector.level01 = 1;
		inspector.level02 = -1;
		inspector.level15 = 3;
		progress = StartGame();
		// With hacked set, the stored 3 on level01 gives way to these values, yet the music
		// setting saved as 0 is still read.
		Assert.Equal(new[] { 1, -1, 3 }, new[] { progress.level01, progress.level02, progress.level15 });
		Assert.Equal(0, progress.isMusicEnabled);
	}

	[Fact]
	public void AValueChangedOutsideTheGameReadsAsTheDefault()
	{
		StartGame();
		FinishStage("kj_ALPHA_navMesh2", 3);
		Dictionary<string, string> stored = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(PrefsFile));
		// Each stored value is split on '|'. Flipping the first character of its second field
		// between 'A' and 'B' changes the value without changing its shape.
		string[] parts = stored["level01"].Split('|');
		parts[1] = (parts[1][0] == 'A' ? "B" : "A") + parts[1].Substring(1);
		string changed = string.Join("|", parts);
		// level02 gets level01's untouched stored value, so the test also shows that a value moved
		// to another key is rejected.
		stored["level02"] = stored["level01"];
		stored["level01"] = changed;
		File.WriteAllText(PrefsFile, JsonSerializer.Serialize(stored));

		Restart();
		GameProgress progress = StartGame();
		// Both keys read as a fresh store's values: 0 for level01 and -1 for level02.
		Assert.Equal(new[] { 0, -1 }, new[] { progress.level01, progress.level02 });
	}

	[Fact]
	public void WithFewerThanThirtyScenesNothingIsSaved()
	{
		// Keeps only the first 29 entries of the scene list.
		EngineHost.SceneList = EngineHost.SceneList.Take(29).ToArray();
		GameProgress progress = StartGame();
		FinishStage("kj_ALPHA_navMesh2", 3);
		Assert.Equal(0, progress.level01);
		// Neither the in-memory score nor the store changes, and the level name falls back to
		// Debug.
		Assert.False(PlayerPrefs.HasKey("level01"));
		Assert.Equal("Debug", progress.getLevelName());
	}

	[Fact]
	public void ASettingsChangeSurvivesARestart()
	{
		GameProgress progress = StartGame();
		// A fresh store's settings are music on, touch control and no forced language.
		Assert.Equal(new object[] { 1, 0, "none" }, new object[] { progress.isMusicEnabled, progress.isJoyControll, progress.mForcedLanguage });
		progress.isMusicEnabled = 0;
		progress.isJoyControll = 1;
		progress.mForcedLanguage = "French";
		progress.savePreferences();

		Restart();
		progress = StartGame();
		Assert.Equal(new object[] { 0, 1, "French" }, new object[] { progress.isMusicEnabled, progress.isJoyControll, progress.mForcedLanguage });
	}

	[Fact]
	public void TheLevelNameNamesTheSceneInTheChosenLanguage()
	{
		GameProgress progress = StartGame();
		progress.mForcedLanguage = "Spanish";
		EngineHost.LoadScene("PROT_STAGE02");
		// PROT_STAGE02 is La Pradera's second stage, 99FinalBoss_Bird counts as its fifth, and
		// PROT_STAGE11 starts El Bosque at 1.
		Assert.Equal("La Pradera-2", progress.getLevelName());
		EngineHost.LoadScene("FlipGame");
		Assert.Equal("¡Flip!", progress.getLevelName());
		EngineHost.LoadScene("99FinalBoss_Bird");
		Assert.Equal("La Pradera-5", progress.getLevelName());
		EngineHost.LoadScene("PROT_STAGE11");
		Assert.Equal("El Bosque-1", progress.getLevelName());
	}
}
