using UnityEngine;

/// <summary>
/// Shows at most one logo child per language. Every child is hidden first, then the first matching
/// language turns its logo on. If nothing matches, no logo is shown.
/// </summary>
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
		// "Turkish" turns on the object held in polishr. The same pairing is used in the device
		// branch below.
		if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Turkish") polishr.active = true;
		if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "German") germanr.active = true;
		if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Russian") russianr.active = true;
		if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Portuguese") portugueser.active = true;
		// idioma del telefono
		if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "none"){
			// The enum name of Application.systemLanguage is compared against the same English
			// names used above.
			var SystemLanguage = Application.systemLanguage.ToString();
			// A stored "zh-Hans" or "zh-Hant" preference overrides the system language. Both
			// variants map to the single Chinese logo.
			if (PlayerPrefs.GetString("language") == "zh-Hans") SystemLanguage = "Chinese";
			if (PlayerPrefs.GetString("language") == "zh-Hant") SystemLanguage = "Chinese";
			
			if (SystemLanguage == "English") englishr.active = true;
			if (SystemLanguage == "Spanish") spanishr.active = true;
			if (SystemLanguage == "French") frenchr.active = true;
			if (SystemLanguage == "Italian") italianr.active = true;
			if (SystemLanguage == "Dutch") dutchr.active = true;
			if (SystemLanguage == "Chinese") chineser.active = true;
			if (SystemLanguage == "Japanese") japaneser.active = true;
			if (SystemLanguage == "Korean") koreanr.active = true;
			if (SystemLanguage == "Turkish") polishr.active = true;
			if (SystemLanguage == "German") germanr.active = true;
			if (SystemLanguage == "Russian") russianr.active = true;
			if (SystemLanguage == "Portuguese") portugueser.active = true;
		}		
	}

	// Update is called once per frame
	public virtual void  Update (){

	}
}
