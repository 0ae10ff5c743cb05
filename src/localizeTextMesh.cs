/*
 * Translates the TextMesh text once through GameGlobal's Translate and applies per-language sizing
 * each time the object is enabled. The TextMesh on this object and the one on its first child are
 * first reset to size 1 and spacing 1. Size then drops to 0.7 for Chinese, Japanese, Korean or
 * Russian, with spacing 1.5. The child's text is resized but not translated.
 */
using UnityEngine;
using UnityScript.Lang;
[System.Serializable]
public class localizeTextMesh : MonoBehaviour
{
	private bool isLocalized = false;
	private TextMesh shadowText;
	
	public virtual void Start ()
	{
	}
	
	public virtual void OnEnable ()
	{
		if (!GetComponent ("TextMesh")) {
			return ;
		} 
		
		(GetComponent ("TextMesh") as TextMesh).characterSize = 1;
		(GetComponent (typeof(TextMesh)) as TextMesh).lineSpacing = 1;
		
		
		// Translation is done only once, so text that is already translated is not looked up
		// again. A null result while the table is still loading leaves the flag false, so the next
		// enable tries again.
		if (!isLocalized) {
			
			string localizedString = GameGlobal.GetInstance().mTranslate.translate ((GetComponent ("TextMesh") as TextMesh).text);
			if (!string.IsNullOrEmpty (localizedString)) {
				(GetComponent ("TextMesh") as TextMesh).text = localizedString;
				isLocalized = true;
			}
		}
		
		string mLang;
		
		// A forced language other than these four or "none" leaves the size at 1.
		if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Chinese") {
			(GetComponent (typeof(TextMesh)) as TextMesh).characterSize = 0.7f;
		} else if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Japanese") {
			(GetComponent (typeof(TextMesh)) as TextMesh).characterSize = 0.7f;
		} else if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Korean") {
			(GetComponent (typeof(TextMesh)) as TextMesh).characterSize = 0.7f;
		} else if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Russian") {
			(GetComponent (typeof(TextMesh)) as TextMesh).characterSize = 0.7f;
		} else if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "none") {
			// With no forced language, the system language is used, and a stored zh-Hans or
			// zh-Hant preference counts as Chinese.
			mLang = Application.systemLanguage.ToString ();
		if (PlayerPrefs.GetString ("language") == "zh-Hans")
				mLang = "Chinese";
				if (PlayerPrefs.GetString ("language") == "zh-Hant")
				mLang = "Chinese";
			if (mLang == "Chinese") {
				(GetComponent (typeof(TextMesh)) as TextMesh).characterSize = 0.7f;
			} else if (mLang == "Japanese") {
				(GetComponent (typeof(TextMesh)) as TextMesh).characterSize = 0.7f;
			} else if (mLang == "Korean") {
				(GetComponent (typeof(TextMesh)) as TextMesh).characterSize = 0.7f;
			} else if (mLang == "Russian") {
				(GetComponent (typeof(TextMesh)) as TextMesh).characterSize = 0.7f;
			}
		}
		
		
		// Exact comparison holds because the size was just set to 1 or to 0.7f.
		if ((GetComponent (typeof(TextMesh)) as TextMesh).characterSize == 0.7f) {
			(GetComponent (typeof(TextMesh)) as TextMesh).lineSpacing = 1.5f;
		}
		// Expects at least one child; the null check covers only a child that has no TextMesh.
		shadowText = (transform.GetChild (0).GetComponent (typeof(TextMesh))) as TextMesh;
		
		if (shadowText == null) {
			return;
		}
		
		shadowText.characterSize = 1;
		shadowText.lineSpacing = 1;
		
		if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Chinese") {
			shadowText.characterSize = 0.7f;
		} else if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Japanese") {
			shadowText.characterSize = 0.7f;
		} else if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Korean") {
			shadowText.characterSize = 0.7f;
		} else if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Russian") {
			shadowText.characterSize = 0.7f;
		} else if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "none") {
			mLang = Application.systemLanguage.ToString ();
			if (PlayerPrefs.GetString ("language") == "zh-Hans")
				mLang = "Chinese";
			if (PlayerPrefs.GetString ("language") == "zh-Hant")
				mLang = "Chinese";
			if (mLang == "Chinese") {
				shadowText.characterSize = 0.7f;
			} else if (mLang == "Japanese") {
				shadowText.characterSize = 0.7f;
			} else if (mLang == "Korean") {
				shadowText.characterSize = 0.7f;
			} else if (mLang == "Russian") {
				shadowText.characterSize = 0.7f;
			}
		}
		if (shadowText.characterSize == 0.7f) {
			shadowText.lineSpacing = 1.5f;
		}
		
	}
}
