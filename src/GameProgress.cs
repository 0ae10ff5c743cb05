/*
 * Holds the per-level cherry totals and player preferences, loading them from EncryptedPlayerPrefs
 * in Awake and writing them back through saveData and savePreferences. Scene build indices drive
 * the rest. setLevelStarsAndSavedata maps a finishing scene to one of fifteen level slots, raises
 * that slot's score, unlocks the next slot and saves. OnLevelWasLoaded clears cherryTemp at the
 * scenes where a level name begins. getLevelName turns the loaded index into a display name
 * through the shared Translate component. All three of these scene-index methods bail out early
 * when the build has fewer than 30 scenes.
 */
using UnityEngine;

[System.Serializable]
public class GameProgress  : MonoBehaviour {
	
	//TOTAL cherries per level
	public int level01;
	public int level02;
	public int level03;
	public int level04;
	public int level05;
	public int level06;
	public int level07;
	public int level08;
	public int level09;
	public int level10;
	public int level11;
	public int level12;
	public int level13;
	public int level14;
	public int level15;
	
	//is hacked - we should never reset the data again
	public bool hacked = false;
	//temprorary cherries got
	public int cherryTemp;
	//is Joystick Controll besides Tilt
	public int isJoyControll = 0;
	//is background music enabled
	public int isMusicEnabled = 1;
	//which language for the texts
	public string mForcedLanguage = "none";
	
	// Use this for initialization
	public virtual void Awake ()
	{
		// Set before any other EncryptedPlayerPrefs call in Awake.
		EncryptedPlayerPrefs.keys =  new string[] {"KEY_PLACEHOLDER_1", "KEY_PLACEHOLDER_2", "KEY_PLACEHOLDER_3","KEY_PLACEHOLDER_4","KEY_PLACEHOLDER_5"};
		
		// When hacked is true, the fifteen level fields keep their serialized values and none are
		// read. The three preferences below are loaded either way.
		if(!hacked){
			// Defaults before loading: level01 starts at 0 and the rest start at -1, the value
			// that the unlock step in setLevelStarsAndSavedata turns into 0.
			level01 = 0;
			level02 = -1;
			level03 = -1;
			level04 = -1;
			level05 = -1;
			level06 = -1;
			level07 = -1;
			level08 = -1;
			level09 = -1;
			level10 = -1;
			level11 = -1;
			level12 = -1;
			level13 = -1;
			level14 = -1;
			level15 = -1;
			
			
			// Each HasKey guard keeps the default when the key was never saved, and the GetInt
			// fallback repeats that same default.
			if(EncryptedPlayerPrefs.HasKey ("level01")){level01 = EncryptedPlayerPrefs.GetInt ("level01", 0);}
			if(EncryptedPlayerPrefs.HasKey ("level02")){level02 = EncryptedPlayerPrefs.GetInt ("level02", -1);}
			if(EncryptedPlayerPrefs.HasKey ("level03")){level03 = EncryptedPlayerPrefs.GetInt ("level03", -1);}
			if(EncryptedPlayerPrefs.HasKey ("level04")){level04 = EncryptedPlayerPrefs.GetInt ("level04", -1);}
			if(EncryptedPlayerPrefs.HasKey ("level05")){level05 = EncryptedPlayerPrefs.GetInt ("level05", -1);}
			if(EncryptedPlayerPrefs.HasKey ("level06")){level06 = EncryptedPlayerPrefs.GetInt ("level06", -1);}
			if(EncryptedPlayerPrefs.HasKey ("level07")){level07 = EncryptedPlayerPrefs.GetInt ("level07", -1);}
			if(EncryptedPlayerPrefs.HasKey ("level08")){level08 = EncryptedPlayerPrefs.GetInt ("level08", -1);}
			if(EncryptedPlayerPrefs.HasKey ("level09")){level09 = EncryptedPlayerPrefs.GetInt ("level09", -1);}
			if(EncryptedPlayerPrefs.HasKey ("level10")){level10 = EncryptedPlayerPrefs.GetInt ("level10", -1);}
			if(EncryptedPlayerPrefs.HasKey ("level11")){level11 = EncryptedPlayerPrefs.GetInt ("level11", -1);}
			if(EncryptedPlayerPrefs.HasKey ("level12")){level12 = EncryptedPlayerPrefs.GetInt ("level12", -1);}
			if(EncryptedPlayerPrefs.HasKey ("level13")){level13 = EncryptedPlayerPrefs.GetInt ("level13", -1);}
			if(EncryptedPlayerPrefs.HasKey ("level14")){level14 = EncryptedPlayerPrefs.GetInt ("level14", -1);}
			if(EncryptedPlayerPrefs.HasKey ("level15")){level15 = EncryptedPlayerPrefs.GetInt ("level15", -1);}
			
		}
		// isMusicEnabled and isJoyControll are ints used as flags, with defaults of 1 and 0.
		if(EncryptedPlayerPrefs.HasKey ("isMusicEnabled")){isMusicEnabled = EncryptedPlayerPrefs.GetInt ("isMusicEnabled", 1);}
		if(EncryptedPlayerPrefs.HasKey ("isJoyControll")){isJoyControll = EncryptedPlayerPrefs.GetInt ("isJoyControll", 0);}
		if(EncryptedPlayerPrefs.HasKey ("mForcedLanguage")){mForcedLanguage = EncryptedPlayerPrefs.GetString ("mForcedLanguage", "none");}
		
	}
	
	public virtual string getLevelName ()
	{
		// With fewer than 30 scenes in the build, every name is Debug, matching the early returns
		// in the other scene-index methods.
		if(Application.levelCount < 30)
			return "Debug";
		
		int ln = Application.loadedLevel;
		// All three translated prefixes are fetched up front, even when a fixed name is returned.
		// GetInstance may build the GameGlobal singleton on this first use.
		string meadow = GameGlobal.GetInstance().mTranslate.translate("The Meadow");
		string pond = GameGlobal.GetInstance().mTranslate.translate("The Pond");
		string forest = GameGlobal.GetInstance().mTranslate.translate("The Forest");
		// Scenes 1 to 4 have fixed names. Scene 0, scenes 5 to 8 and any index above 30 fall
		// through to unknow.
		if(ln == 1)
			return "Max";
		if(ln == 2)
			return "Beatriz";
		if(ln == 3)
			return "Ben";
		if(ln == 4)
			return GameGlobal.GetInstance().mTranslate.translate("Flip!");
		if(ln == 9)
			return meadow + "-1";
		if(ln == 10)
			return meadow + "-2";
		if(ln == 11)
			return meadow + "-3";
		// Some consecutive scenes share a name; for example, 12 and 13 both give The Meadow-4. The
		// later scene of each such pair is the one that setLevelStarsAndSavedata records.
		if(ln == 12)
			return meadow + "-4";
		if(ln == 13)
			return meadow + "-4";
		if(ln == 14)
			return meadow + "-5";
		if(ln == 15)
			return meadow + "-5";
		if(ln == 16)
			return pond + "-1";
		if(ln == 17)
			return pond + "-1";
		if(ln == 18)
			return pond + "-2";
		if(ln == 19)
			return pond + "-3";
		if(ln == 20)
			return pond + "-3";
		if(ln == 21)
			return pond + "-4";
		if(ln == 22)
			return pond + "-5";
		if(ln == 23)
			return pond + "-5";
		if(ln == 24)
			return forest + "-1";
		if(ln == 25)
			return forest + "-2";
		if(ln == 26)
			return forest + "-3";
		if(ln == 27)
			return forest + "-3";
		if(ln == 28)
			return forest + "-4";
		if(ln == 29)
			return forest + "-5";
		if(ln == 30)
			return forest + "-5";
		
		return "unknow";
	}
	
	public virtual void setLevelStarsAndSavedata (int levelNum, int stars)
	{		
		Debug.Log(Application.levelCount + " " + levelNum + " " + stars);
		//if we are on the main menu there should be no problem		
		if(Application.levelCount < 30)
			return;
		
		// Only the last scene carrying each level name records a score, so scene 13, not 12,
		// writes level04. A slot only ever rises, so replaying with fewer stars keeps the best
		// result.
		if(levelNum == 9 && level01  < stars) level01 = stars;
		if(levelNum == 10 && level02  < stars) level02 = stars;
		if(levelNum == 11 && level03  < stars) level03 = stars;
		if(levelNum == 13 && level04  < stars) level04 = stars;
		if(levelNum == 15 && level05  < stars) level05 = stars;
		if(levelNum == 17 && level06  < stars) level06 = stars;
		if(levelNum == 18 && level07  < stars) level07 = stars;
		if(levelNum == 20 && level08  < stars) level08 = stars;
		if(levelNum == 21 && level09  < stars) level09 = stars;
		if(levelNum == 23 && level10  < stars) level10 = stars;
		if(levelNum == 24 && level11  < stars) level11 = stars;
		if(levelNum == 25 && level12  < stars) level12 = stars;
		if(levelNum == 27 && level13  < stars) level13 = stars;
		if(levelNum == 28 && level14  < stars) level14 = stars;
		if(levelNum == 30 && level15  < stars) level15 = stars;
		
		//unlock next level - will be replayed with more cherries
		if(levelNum == 9 && level02 == -1) level02 = 0;
		// Each unlock touches only a slot still at -1, so a slot that already has a score is never
		// reset. For example, finishing scene 13 with 2 stars when level04 is 1 sets level04 to 2,
		// turns level05 from -1 to 0 and then saves. Scene 30 has no next slot.
		if(levelNum == 10 && level03 == -1) level03 = 0;
		if(levelNum == 11 && level04 == -1) level04 = 0;
		if(levelNum == 13 && level05 == -1) level05 = 0;
		if(levelNum == 15 && level06 == -1) level06 = 0;
		if(levelNum == 17 && level07 == -1) level07 = 0;
		if(levelNum == 18 && level08 == -1) level08 = 0;
		if(levelNum == 20 && level09 == -1) level09 = 0;
		if(levelNum == 21 && level10 == -1) level10 = 0;
		if(levelNum == 23 && level11 == -1) level11 = 0;
		if(levelNum == 24 && level12 == -1) level12 = 0;
		if(levelNum == 25 && level13 == -1) level13 = 0;
		if(levelNum == 27 && level14 == -1) level14 = 0;
		if(levelNum == 28 && level15 == -1) level15 = 0;

		// Saving here also zeroes cherryTemp.
		saveData();
	}
	
	public virtual void OnLevelWasLoaded (int levelNum)
	{
		//if we are on the main menu there should be no problem		
		if(Application.levelCount < 30)
			return;
		
		//reset cherry counter
		if(levelNum == 9) cherryTemp = 0;
		// These scenes are exactly where each name in getLevelName begins. As a result, cherryTemp
		// carries over into the second scene of a shared name, such as 12 followed by 13.
		if(levelNum == 10) cherryTemp = 0;
		if(levelNum == 11) cherryTemp = 0;
		if(levelNum == 12) cherryTemp = 0;
		if(levelNum == 14) cherryTemp = 0;
		if(levelNum == 16) cherryTemp = 0;
		if(levelNum == 18) cherryTemp = 0;
		if(levelNum == 19) cherryTemp = 0;
		if(levelNum == 21) cherryTemp = 0;
		if(levelNum == 22) cherryTemp = 0;
		if(levelNum == 24) cherryTemp = 0;
		if(levelNum == 25) cherryTemp = 0;
		if(levelNum == 26) cherryTemp = 0;
		if(levelNum == 28) cherryTemp = 0;
		if(levelNum == 29) cherryTemp = 0;
	}
	
	public virtual void savePreferences ()
	{		
		//save gamepad config
		EncryptedPlayerPrefs.SetInt("isMusicEnabled", isMusicEnabled);
		// Writes only the three preferences, under the same keys Awake reads. Level data goes
		// through saveData instead.
		EncryptedPlayerPrefs.SetInt("isJoyControll", isJoyControll);
		EncryptedPlayerPrefs.SetString("mForcedLanguage", mForcedLanguage);
	}
	
	public virtual void saveData ()
	{		
		//only save the total count of the level
		EncryptedPlayerPrefs.SetInt("level01", level01);
		// All fifteen slots are written on every save, including -1 for slots not yet unlocked,
		// which Awake reads back unchanged.
		EncryptedPlayerPrefs.SetInt("level02", level02);
		EncryptedPlayerPrefs.SetInt("level03", level03);
		EncryptedPlayerPrefs.SetInt("level04", level04);
		EncryptedPlayerPrefs.SetInt("level05", level05);
		EncryptedPlayerPrefs.SetInt("level06", level06);
		EncryptedPlayerPrefs.SetInt("level07", level07);
		EncryptedPlayerPrefs.SetInt("level08", level08);
		EncryptedPlayerPrefs.SetInt("level09", level09);
		EncryptedPlayerPrefs.SetInt("level10", level10);
		EncryptedPlayerPrefs.SetInt("level11", level11);
		EncryptedPlayerPrefs.SetInt("level12", level12);
		EncryptedPlayerPrefs.SetInt("level13", level13);
		EncryptedPlayerPrefs.SetInt("level14", level14);
		EncryptedPlayerPrefs.SetInt("level15", level15);
				
		//reset the cherry temp count
		cherryTemp = 0;
	}
}
