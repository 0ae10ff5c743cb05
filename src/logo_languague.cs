/*
 * Hides every child of this object, then turns on the logo named by the saved forced language.
 * When that value is "none", it turns on the logo matching the device's language instead. The
 * comparisons are exact, case-sensitive string tests, so an unmatched value leaves every logo
 * hidden.
 */
using UnityEngine;

[System.Serializable]
public class logo_languague : MonoBehaviour {

	public GameObject englishr;
	public GameObject spanishr;
	public GameObject frenchr;
	public GameObject italianr;
	public GameObject dutchr;
	public GameObject chineser;
	public GameObject japaneser;
	public GameObject koreanr;
	public GameObject polishr;
	public GameObject germanr;
	public GameObject russianr;
	public GameObject portugueser;

	// Use this for initialization
	public virtual void  Start (){
		// NOT USED LOGOS
		foreach (Transform child in transform){
			// Every child starts hidden. The checks below set at most one logo active, because
			// each compares against a different name.
			child.gameObject.active = false;
		}
		// ia do jogo
		if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "English") englishr.active = true;
		if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Spanish") spanishr.active = true;
		if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "French") frenchr.active = true;
		if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Italian") italianr.active = true;
		if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Dutch") dutchr.active = true;
		if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Chinese") chineser.active = true;
		if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Japanese") japaneser.active = true;
		if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Korean") koreanr.active = true;
		if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Turkish") polishr.active = true;
		if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "German") germanr.active = true;
		if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Russian") russianr.active = true;
		if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Portuguese") portugueser.active = true;
		// idioma del telefono
		if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "none"){
			// SystemLanguage enum names such as English or Spanish are the strings tested below.
			var mLang = Application.systemLanguage.ToString();
			// A stored language preference of zh-Hans or zh-Hant maps to Chinese, so either script
			// shows the same logo. Other stored values leave the system language in place.
			if (PlayerPrefs.GetString("language") == "zh-Hans") mLang = "Chinese";
			if (PlayerPrefs.GetString("language") == "zh-Hant") mLang = "Chinese";
			
			if (mLang == "English") englishr.active = true;
			if (mLang == "Spanish") spanishr.active = true;
			if (mLang == "French") frenchr.active = true;
			if (mLang == "Italian") italianr.active = true;
			if (mLang == "Dutch") dutchr.active = true;
			if (mLang == "Chinese") chineser.active = true;
			if (mLang == "Japanese") japaneser.active = true;
			if (mLang == "Korean") koreanr.active = true;
			if (mLang == "Turkish") polishr.active = true;
			if (mLang == "German") germanr.active = true;
			if (mLang == "Russian") russianr.active = true;
			if (mLang == "Portuguese") portugueser.active = true;
		}		
	}

	// Update is called once per frame
	public virtual void  Update (){

	}
}
