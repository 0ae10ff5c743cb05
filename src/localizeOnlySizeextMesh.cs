/*
 * Adjusts the TextMesh on this object and the TextMesh on its first child each time the object is
 * enabled. Both are first reset to size 1 and spacing 1. Size then drops to 0.7 for Chinese,
 * Japanese, Korean or Russian, and spacing becomes 1.5. The language is the forced language from
 * the game progress, or, when that is "none", the system language with a stored zh preference
 * mapped to Chinese. The text itself is never changed.
 */
using UnityEngine;
using UnityScript.Lang;
[System.Serializable]
public class localizeOnlySizeextMesh : MonoBehaviour
{
	private bool isLocalized = false;
	private TextMesh shadowText;
	
	public virtual void Start ()
	{
	}
	
	public virtual void OnEnable ()
	{
		// The string lookup yields no component when the object has no TextMesh, and then nothing
		// is changed.
		if (!GetComponent ("TextMesh")) {
			return ;
		} 
		
		(GetComponent ("TextMesh") as TextMesh).characterSize = 1;
		(GetComponent (typeof(TextMesh)) as TextMesh).lineSpacing = 1;
		string mLang;
		
		// A forced language other than these four or "none" leaves both sizes at 1.
		if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Chinese") {
			(GetComponent (typeof(TextMesh)) as TextMesh).characterSize = 0.7f;
		} else if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Japanese") {
			(GetComponent (typeof(TextMesh)) as TextMesh).characterSize = 0.7f;
		} else if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Korean") {
			(GetComponent (typeof(TextMesh)) as TextMesh).characterSize = 0.7f;
		} else if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Russian") {
			(GetComponent (typeof(TextMesh)) as TextMesh).characterSize = 0.7f;
		} else if (GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "none") {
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
		
		// The shadow gets the same reset and language rule as the main text, so both stay aligned.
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
