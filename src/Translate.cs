/*
 * Loads a tab-separated translation table from streaming assets and answers text lookups in the
 * current language. Start reads the file, splits it into rows and columns, and fills one table per
 * language column, each keyed by column 0. The finished tables are stored in mHasTable under
 * language names. translate picks a language and matches the input against the keys, in which line
 * breaks are written as *_* markers. It returns null until Start has finished.
 */
using UnityEngine;
using System.Collections;


using System.Text;
using Boo.Lang;
[System.Serializable]
public class Translate : MonoBehaviour
{
	string mCSV;
	/// <summary>
	/// Maps a language name such as "English" or "Spanish" to that language's key-to-text table; it
	/// is filled at the end of Start.
	/// </summary>
	private Hashtable mHasTable;
	private Hashtable englishNotRevisedHashTable;
	private Hashtable englishhHashTable;
	private Hashtable spanishHashTable;
	private Hashtable frenchHashTable;
	private Hashtable germanHashTable;
	private Hashtable italianHashTable;
	private Hashtable dutchHashTable;
	private Hashtable portugueseHashTable;
	private Hashtable chineseHashTable;
	private Hashtable japaneseHashTable;
	private Hashtable koreanHashTable;
	private Hashtable polishHashTable;
	private Hashtable russianhHashTable;
	private System.IO.StreamReader mLanguageFile;
	private Hashtable masterHashTable;
	/// <summary>
	/// Set only after every table is built, so translate returns null while the file is still being
	/// read.
	/// </summary>
	private bool isInit;
	
	public virtual IEnumerator Start ()
	{
		// Keeps the component, and the loaded tables with it, alive across scene loads.
		DontDestroyOnLoad (this);
		Debug.Log ("Init Translate System");
		string filePath = System.IO.Path.Combine (Application.streamingAssetsPath, "languages_tsv.tsv");

		string result = string.Empty;
		
		// A path with a scheme cannot be read with File, so it is fetched with WWW and the
		// coroutine waits for the download to finish.
		if (filePath.Contains ("://")) {
			WWW www = new WWW (filePath);
			yield return www;
			
			mCSV = www.text;
			
			
		} else {
			mCSV = System.IO.File.ReadAllText (filePath);
		}
		
		
		
		mHasTable = new  Hashtable ();
		
		englishNotRevisedHashTable = new Hashtable ();
		englishhHashTable = new Hashtable ();
		spanishHashTable = new Hashtable ();
		frenchHashTable = new  Hashtable ();
		italianHashTable = new Hashtable ();
		dutchHashTable = new Hashtable ();
		portugueseHashTable = new Hashtable ();
		
		germanHashTable = new Hashtable ();
		chineseHashTable = new Hashtable ();
		japaneseHashTable = new Hashtable ();
		koreanHashTable = new Hashtable ();
		polishHashTable = new Hashtable ();
		russianhHashTable = new Hashtable ();
		
		string[] lines  = mCSV.Split ("\n" [0]);
		for (int j = 0; j< lines.Length; j++) {
			
			string[] cutLine = lines[j].Split ("\t" [0]);
			
			// Column i goes into that language's table, always keyed by column 0. If a key appears
			// twice, the first value is kept. A row with fewer columns leaves the later languages
			// without that key.
			for (int i = 0; i< cutLine.Length; i++) {
				if (i == 0 && !englishNotRevisedHashTable.ContainsKey (cutLine [0]))
					englishNotRevisedHashTable.Add (cutLine [0], cutLine [i]);
				if (i == 1 && !englishhHashTable.ContainsKey (cutLine [0]))
					englishhHashTable.Add (cutLine [0], cutLine [i]);
				
				if (i == 2 && !spanishHashTable.ContainsKey (cutLine [0]))
					spanishHashTable.Add (cutLine [0], cutLine [i]);
				if (i == 3 && !frenchHashTable.ContainsKey (cutLine [0]))
					frenchHashTable.Add (cutLine [0], cutLine [i]);
				if (i == 4 && !italianHashTable.ContainsKey (cutLine [0]))
					italianHashTable.Add (cutLine [0], cutLine [i]);
				if (i == 5 && !dutchHashTable.ContainsKey (cutLine [0]))
					dutchHashTable.Add (cutLine [0], cutLine [i]);
				if (i == 6 && !portugueseHashTable.ContainsKey (cutLine [0]))
					portugueseHashTable.Add (cutLine [0], cutLine [i]);
				if (i == 7 && !germanHashTable.ContainsKey (cutLine [0]))
					germanHashTable.Add (cutLine [0], cutLine [i]);
				if (i == 8 && !chineseHashTable.ContainsKey (cutLine [0]))
					chineseHashTable.Add (cutLine [0], cutLine [i]);
				if (i == 9 && !japaneseHashTable.ContainsKey (cutLine [0]))
					japaneseHashTable.Add (cutLine [0], cutLine [i]);
				if (i == 10 && !koreanHashTable.ContainsKey (cutLine [0]))
					koreanHashTable.Add (cutLine [0], cutLine [i]);
				if (i == 11 && !polishHashTable.ContainsKey (cutLine [0]))
					polishHashTable.Add (cutLine [0], cutLine [i]);
				if (i == 12 && !russianhHashTable.ContainsKey (cutLine [0]))
					russianhHashTable.Add (cutLine [0], cutLine [i]);		
			}
			
		}
		
		
		mHasTable.Add ("English_noRevision", englishNotRevisedHashTable);		
		mHasTable.Add ("English", englishhHashTable);
		mHasTable.Add ("Spanish", spanishHashTable);
		mHasTable.Add ("French", frenchHashTable);
		mHasTable.Add ("Italian", italianHashTable);
		mHasTable.Add ("Dutch", dutchHashTable);
		mHasTable.Add ("Portuguese", portugueseHashTable);
		mHasTable.Add ("German", germanHashTable);
		mHasTable.Add ("Chinese", chineseHashTable);
		mHasTable.Add ("Japanese", japaneseHashTable);
		mHasTable.Add ("Korean", koreanHashTable);
		mHasTable.Add ("Turkish", polishHashTable);
		mHasTable.Add ("Russian", russianhHashTable);
		masterHashTable = englishNotRevisedHashTable;
		
		isInit = true;
	}
	
	public virtual string translate (string mString)
	{
		if (!isInit)
			return null;
		
		Hashtable mCurTable = null ;
		
		// Precedence, from lowest to highest: the system language, then a stored zh-Hans or
		// zh-Hant preference mapped to Chinese, then English for names with no table, and last a
		// forced language from the game progress unless it is "none".
		string mLang = Application.systemLanguage.ToString ();
		if (PlayerPrefs.GetString ("language") == "zh-Hans")
			mLang = "Chinese";
		if (PlayerPrefs.GetString ("language") == "zh-Hant")
			mLang = "Chinese";

		
		if (mLang != "English" && mLang != "Spanish" && mLang != "French" && mLang != "German" && mLang != "Italian" && mLang != "Dutch" && mLang != "Portuguese" && mLang != "Chinese" && mLang != "Japanese" && mLang != "Korean" && mLang != "Russian" && mLang != "Turkish")
			mLang = "English";
		
		if(GameGlobal.GetInstance().mGameProgress.mForcedLanguage != "none")
				mLang = GameGlobal.GetInstance().mGameProgress.mForcedLanguage;	
		
		mCurTable = mHasTable [mLang] as Hashtable;
		// Carriage returns are dropped and a space on either side of a line break is removed, so
		// "Hello \nworld" becomes "Hello\nworld".
		string mCleanString = mString.Replace ("\r", System.String.Empty);
		
		mCleanString = mCleanString.Replace (" \n ", "\n");
		mCleanString = mCleanString.Replace (" \n", "\n");
		mCleanString = mCleanString.Replace ("\n ", "\n");
		
		// Four spellings of the break marker are tried in order: "Hello*_*world", "Hello*_*
		// world", "Hello *_*world", then "Hello *_* world".
		string mCleanString_1 = mCleanString.Replace ("\n", "*_*");
		string mCleanString_2 = mCleanString.Replace ("\n", "*_* ");
		string mCleanString_3 = mCleanString.Replace ("\n", " *_*");
		string mCleanString_4 = mCleanString.Replace ("\n", " *_* ");
		
		if (mCurTable.ContainsKey (mCleanString_1)) {
			string currentResul = mCurTable [mCleanString_1] as string;
			// Markers go back to line breaks longest pattern first, so the spaces around a marker
			// are removed with it instead of being left at line ends.
			currentResul = currentResul.Replace (" *_* ", "\n");
			currentResul = currentResul.Replace (" *_*", "\n");
			currentResul = currentResul.Replace ("*_* ", "\n");
			currentResul = currentResul.Replace ("*_*", "\n");
			
			return	currentResul;	
		} else if (mCurTable.ContainsKey (mCleanString_2)) {
			string currentResul2 = mCurTable [mCleanString_2] as string;
			currentResul2 = currentResul2.Replace (" *_* ", "\n");
			currentResul2 = currentResul2.Replace (" *_*", "\n");
			currentResul2 = currentResul2.Replace ("*_* ", "\n");
			currentResul2 = currentResul2.Replace ("*_*", "\n");
			
			return currentResul2;
			
			
			
		} else if (mCurTable.ContainsKey (mCleanString_3)) {
			string currentResul3 = mCurTable [mCleanString_3] as string;
			currentResul3 = currentResul3.Replace (" *_* ", "\n");
			currentResul3 = currentResul3.Replace (" *_*", "\n");
			currentResul3 = currentResul3.Replace ("*_* ", "\n");
			currentResul3 = currentResul3.Replace ("*_*", "\n");
			
			return currentResul3;
		} else if (mCurTable.ContainsKey (mCleanString_4)) {
			string currentResul4 =  mCurTable [mCleanString_4] as string;
			currentResul4 = currentResul4.Replace (" *_* ", "\n");
			currentResul4 = currentResul4.Replace (" *_*", "\n");
			currentResul4 = currentResul4.Replace ("*_* ", "\n");
			currentResul4 = currentResul4.Replace ("*_*", "\n");
			
			return currentResul4;
		} else {
			// On a miss the original, uncleaned input is returned.
			Debug.Log (mString);
			Debug.Log ("key not Found");
			return mString;
		}
		
	}
	
	public virtual void write ()
	{
	}
}
