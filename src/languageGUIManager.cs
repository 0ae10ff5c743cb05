/*
 * Runs a language picker. On enable it highlights the renderer for the stored forced language, or
 * for the device language when the stored value is "none", then polls input each frame from a
 * coroutine. Clicking a language collider stores that name as the forced language, saves
 * preferences and reloads the current scene. The back collider or Escape returns to the options
 * environment and hides this screen.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class languageGUIManager : MonoBehaviour
{
	private Camera mCam;
	public Collider backCollider;
	public Collider english;
	public Collider spanish;
	public Collider french;
	public Collider italian;
	public Collider dutch;
	public Collider chinese;
	public Collider japanese;
	public Collider korean;
	public Collider polish;
	public Collider german;
	public Collider russian;
	public Collider portuguese;

	public Renderer englishr;
	public Renderer spanishr;
	public Renderer frenchr;
	public Renderer italianr;
	public Renderer dutchr;
	public Renderer chineser;
	public Renderer japaneser;
	public Renderer koreanr;
	public Renderer polishr;
	public Renderer germanr;
	public Renderer russianr;
	public Renderer portugueser;

	public GameObject optionEnviro;
	public GameObject camTransition;

	private AudioSource clickSound;
	private AudioSource backSound;

	public virtual void OnEnable()
	{
		clickSound = (AudioSource) GameObject.Find("AmbientSound/click").GetComponent(typeof(AudioSource));
		backSound = (AudioSource) GameObject.Find("AmbientSound/back").GetComponent(typeof(AudioSource));

		// All highlights are cleared first; at most one is then shown, the one whose name equals
		// the stored string exactly, case included, and a value matching no name leaves none
		// shown.
		englishr.enabled = false;
		spanishr.enabled = false;
		frenchr.enabled = false;
		italianr.enabled = false;
		dutchr.enabled = false;
		chineser.enabled = false;
		japaneser.enabled = false;
		koreanr.enabled = false;
		polishr.enabled = false;
		germanr.enabled = false;
		russianr.enabled = false;
		portugueser.enabled = false;

		if (( GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "English" ))
		{
			englishr.enabled = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Spanish" ))
		{
			spanishr.enabled = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "French" ))
		{
			frenchr.enabled = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Italian" ))
		{
			italianr.enabled = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Dutch" ))
		{
			dutchr.enabled = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Chinese" ))
		{
			chineser.enabled = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Japanese" ))
		{
			japaneser.enabled = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Korean" ))
		{
			koreanr.enabled = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Turkish" ))
		{
			polishr.enabled = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "German" ))
		{
			germanr.enabled = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Russian" ))
		{
			russianr.enabled = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "Portuguese" ))
		{
			portugueser.enabled = true;
		}

		// With no forced choice the device language is used by its SystemLanguage name, e.g.
		// SystemLanguage.French gives "French" and lights frenchr; a stored "language" preference
		// of zh-Hans or zh-Hant overrides it with "Chinese".
		if (( GameGlobal.GetInstance().mGameProgress.mForcedLanguage == "none" ))
		{
		var mLang = Application.systemLanguage.ToString();
		if (( PlayerPrefs.GetString("language") == "zh-Hans" ))
		{
			mLang = "Chinese";
		}
		if (( PlayerPrefs.GetString("language") == "zh-Hant" ))
		{
			mLang = "Chinese";
		}
		//Sets Language
		if (( mLang == "English" ))
		{
			englishr.enabled = true;
		}
		if (( mLang == "Spanish" ))
		{
			spanishr.enabled = true;
		}
		if (( mLang == "French" ))
		{
			frenchr.enabled = true;
		}
		if (( mLang == "Italian" ))
		{
			italianr.enabled = true;
		}
		if (( mLang == "Dutch" ))
		{
			dutchr.enabled = true;
		}
		if (( mLang == "Chinese" ))
		{
			chineser.enabled = true;
		}
		if (( mLang == "Japanese" ))
		{
			japaneser.enabled = true;
		}
		if (( mLang == "Korean" ))
		{
			koreanr.enabled = true;
		}
		if (( mLang == "Turkish" ))
		{
			polishr.enabled = true;
		}
		if (( mLang == "German" ))
		{
			germanr.enabled = true;
		}
		if (( mLang == "Russian" ))
		{
			russianr.enabled = true;
		}
		if (( mLang == "Portuguese" ))
		{
			portugueser.enabled = true;
		}
		}

		// Clicks are turned into rays through the camera on this same object.
		mCam = (Camera) GetComponent(typeof(Camera));

		StartCoroutine(_Start());
	}

	public virtual IEnumerator _Start()
	{
		// Input in the first 0.1 seconds is ignored, so the release that opened this screen is not
		// read as a choice here.
		yield return new WaitForSeconds(0.1f);
		// The loop has no exit of its own; it stops when this object is deactivated or destroyed.
		while ( true )
		{	_Update();
			yield return null;
		}
	}
	public virtual void _Update()
	{
		if (( Input.GetKeyDown(KeyCode.Escape) ))
		{
			StartCoroutine(backFunction());
			backSound.Play();
		}
		if (Input.GetMouseButtonUp(0))
		{
			Vector2 screenRef = Input.mousePosition;

			float distance = 100f;
			var hit = new RaycastHit();
			Ray screenRay = mCam.ScreenPointToRay(screenRef);
			// Each collider is tested on its own with a 100-unit ray, and the checks don't stop
			// after a match.
			if (( english.Raycast(screenRay, out hit, distance) ))
			{
				clickSound.Play();
					setUpLanguage("English");
				
			}
			if (( spanish.Raycast(screenRay, out hit, distance) ))
			{
				clickSound.Play();
					setUpLanguage("Spanish");
			}
			if (( italian.Raycast(screenRay, out hit, distance) ))
			{
				clickSound.Play();
					setUpLanguage("Italian");
				
			}
			if (( french.Raycast(screenRay, out hit, distance) ))
			{
				clickSound.Play();
					setUpLanguage("French");
				
			}
			if (( german.Raycast(screenRay, out hit, distance) ))
			{
				clickSound.Play();
					setUpLanguage("German");
				
			}
			if (( dutch.Raycast(screenRay, out hit, distance) ))
			{
				clickSound.Play();
					setUpLanguage("Dutch");
				
			}
			if (( portuguese.Raycast(screenRay, out hit, distance) ))
			{
				clickSound.Play();
					setUpLanguage("Portuguese");
				
			}
			if (( chinese.Raycast(screenRay, out hit, distance) ))
			{
				clickSound.Play();
					setUpLanguage("Chinese");
				
			}
			if (( japanese.Raycast(screenRay, out hit, distance) ))
			{
				clickSound.Play();
					setUpLanguage("Japanese");
				
			}
			if (( korean.Raycast(screenRay, out hit, distance) ))
			{
				clickSound.Play();
					setUpLanguage("Korean");
				
			}
			if (( russian.Raycast(screenRay, out hit, distance) ))
			{
				clickSound.Play();
					setUpLanguage("Russian");
				
			}
			if (( polish.Raycast(screenRay, out hit, distance) ))
			{
				clickSound.Play();
					setUpLanguage("Turkish");
				
			}
			if (( backCollider.Raycast(screenRay, out hit, distance) ))
			{
				StartCoroutine(backFunction());
				backSound.Play();
			}
		}
	}

	/// <summary>
	/// The name is stored and saved before the reload so it survives it; Application.loadedLevel is
	/// the current scene's build index, so the same scene is loaded again.
	/// </summary>
	public virtual void setUpLanguage(string newLangauge)
	{
		Debug.Log(newLangauge);
		GameGlobal.GetInstance().mGameProgress.mForcedLanguage = newLangauge;
		GameGlobal.GetInstance().mGameProgress.savePreferences();
		Application.LoadLevel(Application.loadedLevel);
	}

	/// <summary>
	/// Switching camTransition off and back on a frame later makes its scripts run OnEnable again;
	/// deactivating this object last also stops the polling coroutine.
	/// </summary>
	public virtual IEnumerator backFunction()
	{
	camTransition.active = false;
	yield return null;
	camTransition.active = true;
	optionEnviro.active = true;
	yield return null;
	gameObject.active = false;
	}
	public virtual void Main()
	{
	}
}
