/*
 * Runs the title screen: it sets the audio levels and starts a per-frame polling coroutine that
 * handles Escape, a parental hold gate and the start and options buttons. Pressing the more-games
 * or privacy collider shows the parentalControll popup and starts skipTimeCoroutine, which plays
 * the popup backwards after two seconds without a new press. Holding either collider fills the
 * timeProgress bar, and a full bar triggers that button's action. Start and options run a
 * coroutine that restarts camTransition, enables the target camera object and deactivates this
 * object, which ends polling. Escape shows popUp, which blocks all touch handling while active.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GuiMainManager : MonoBehaviour {

	public Collider tapToStartCollider;
	public Collider optionsCollider;
	public Collider moreGamesCollider;
	public Collider privacyCollider;
	public Camera mCam;
	public GameObject camTransition;
	public GameObject enviroCamObject;
	public GameObject optionsCamObject;
	private AudioSource clickSound;
	private AudioSource backSound;
	public GameObject popUp;
	/// <summary>
	/// Copied from moreGamesCollider in _Start before the first yield, so it is already set when
	/// _Update first runs.
	/// </summary>
	private Collider moreGCollider;
	
	/// <summary>
	/// Hold timer for the gate: it grows by half a second for each second held and doubles as the
	/// bar's z scale. It is set to 100 after an action so one hold triggers only once, and it goes
	/// back to 0 on release.
	/// </summary>
	private float privacyTime = 0.0f;
	/// <summary>
	/// Seconds since the last press on a gate collider; 0 means the popup is not being timed, so
	/// the next press plays it forward.
	/// </summary>
	public float skipTime = 0.0f;
	public Transform timeProgress;
	public Animation mPopUpAnim;
	
	public PlayHaven.PlayHavenContentRequester moreGames;

	// Should only be autom called once
	public virtual void Awake () {

		// Called only for its side effect; the returned instance is discarded.
		GameGlobal.GetInstance();
	} // Awake
	
	virtual public void OnEnable () {
		// Restores full volume, which the forest screen's camOut fades down during scene
		// transitions.
		AudioListener.volume = 1;
		StartCoroutine(_Start());
		// Music volume is set only when the flag is exactly 1 or 0 and an AmbientSound object
		// exists; any other value leaves it unchanged.
		if (GameGlobal.GetInstance().mGameProgress.isMusicEnabled == 1 && GameObject.Find("AmbientSound"))
			((AudioSource)GameObject.Find("AmbientSound").GetComponent( typeof(AudioSource))).volume=1;
		if (GameGlobal.GetInstance().mGameProgress.isMusicEnabled == 0 && GameObject.Find("AmbientSound"))
			((AudioSource)GameObject.Find("AmbientSound").GetComponent( typeof(AudioSource))).volume=0;
		
		popUp.active = false;
		mPopUpAnim.gameObject.active =false;
	} 
	
	virtual public IEnumerator _Start () {
		moreGCollider = moreGamesCollider;
		clickSound = (AudioSource)GameObject.Find("AmbientSound/click").GetComponent( typeof(AudioSource));
		backSound = (AudioSource)GameObject.Find("AmbientSound/back").GetComponent( typeof(AudioSource));
		
		yield return new WaitForSeconds(0.1f);
		while(true){
			_Update();
			yield return null;
		}
	}
	
	virtual public void _Update () {
		
		//Since windows phone has no back button
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			backSound.Play();
			popUp.active=true;
			
		}
		
		// While popUp is active, no touch is handled on this screen.
		if(!popUp.active)
		{
			if(Input.GetMouseButton(0))
			{
				Vector2 touchPos = Input.mousePosition;
				RaycastHit hit11;
				Ray ray_11 = mCam.ScreenPointToRay (touchPos);
				
				if (moreGCollider.Raycast (ray_11, out hit11, 100)) {
					// Clearing skipTime on every held frame keeps skipTimeCoroutine from reaching
					// its two-second limit, so the popup stays up while the finger is down.
					skipTime = 0;
					privacyTime+=Time.deltaTime*0.5f;
					// The bar scale is compared before it is updated. At 60 fps privacyTime gains
					// about 0.0083 per frame, reaches 1 after about 2 seconds, and the action
					// fires on the following frame.
					if(timeProgress.localScale.z >= 1)
					{
						if(privacyTime < 10)
						{
							privacyTime =100;
							// A string name is used so the same coroutine started by name below
							// can be stopped.
							StopCoroutine("skipTimeCoroutine");
							if(mPopUpAnim["parentalControll"].normalizedTime > 1)
								mPopUpAnim["parentalControll"].normalizedTime = 1;
							mPopUpAnim["parentalControll"].speed = -1;
							mPopUpAnim.Play("parentalControll");
							clickSound.Play();
							moreGames.Request();
						}
					}else
					{
						Vector3 scale = timeProgress.localScale;
						scale.z = privacyTime;
						timeProgress.localScale = scale;
					}
				}
				
				if (privacyCollider.Raycast (ray_11, out hit11, 100)) {
					skipTime = 0;
					privacyTime+=Time.deltaTime*0.5f;
					if(timeProgress.localScale.z >= 1)
					{
						if(privacyTime < 10)
						{
							privacyTime =100;
							StopCoroutine("skipTimeCoroutine");
							if(mPopUpAnim["parentalControll"].normalizedTime > 1)
								mPopUpAnim["parentalControll"].normalizedTime = 1;
							mPopUpAnim["parentalControll"].speed = -1;
							mPopUpAnim.Play("parentalControll");
							clickSound.Play();
							// Same gate as the more-games collider, but a full bar opens a
							// document in the browser instead of requesting content.
							Application.OpenURL("https://cdn.example/legal/Charte_COPPA-EN.pdf");
						}
					}else
					{
						Vector3 scale = timeProgress.localScale;
						scale.z = privacyTime;
						timeProgress.localScale = scale;
					}
				}
				
				
			}else
			{
				// Releasing the pointer resets the hold, so the gate needs one unbroken hold of
				// about two seconds.
				privacyTime=0;
				Vector3 scale = timeProgress.localScale;
				scale.z = privacyTime;
				timeProgress.localScale = scale;
			}
			
			// On the frame of a press, the held-button block above has already run for this frame.
			if(Input.GetMouseButtonDown(0))
			{
				Vector2 touchPos = Input.mousePosition;
				RaycastHit hit12;
				Ray ray_12 = mCam.ScreenPointToRay (touchPos);
				
				if (moreGCollider.Raycast (ray_12, out hit12, 100)) {
					
					if(skipTime == 0 )
					{
						mPopUpAnim.active =true;
						
						mPopUpAnim["parentalControll"].speed = 1;
						Debug.Log(mPopUpAnim["parentalControll"].normalizedTime);
						// The clamp keeps a forward play from starting at a negative time left by
						// an earlier reverse play.
						if(mPopUpAnim["parentalControll"].normalizedTime <0)
							mPopUpAnim["parentalControll"].normalizedTime = 0;
						mPopUpAnim.Play("parentalControll");
					}
					
					skipTime=0;
					moreGames.PreFetch();
					StopCoroutine("skipTimeCoroutine");
					// Stopping before starting restarts the two-second countdown instead of
					// running two countdowns at once.
					StartCoroutine("skipTimeCoroutine");
				}

				if (privacyCollider.Raycast (ray_12, out hit12, 100)) {
					
					if(skipTime == 0 )
					{
						mPopUpAnim.active =true;
						
						mPopUpAnim["parentalControll"].speed = 1;
						Debug.Log(mPopUpAnim["parentalControll"].normalizedTime);
						if(mPopUpAnim["parentalControll"].normalizedTime <0)
							mPopUpAnim["parentalControll"].normalizedTime = 0;
						mPopUpAnim.Play("parentalControll");
					}
					skipTime=0;
					StopCoroutine("skipTimeCoroutine");
					StartCoroutine("skipTimeCoroutine");
				}
			}
				
			if(Input.GetMouseButtonUp(0))
			{
				Vector2 touchPos = Input.mousePosition;
				RaycastHit hit;
				Ray ray = mCam.ScreenPointToRay (touchPos);
				if (tapToStartCollider.Raycast (ray, out hit, 100)) {
					 StartCoroutine(showSelectEnvironment());
					 clickSound.Play();
				}
				if (optionsCollider.Raycast (ray, out hit, 100)) {
					 StartCoroutine(showOptions());
					 clickSound.Play();
				}
				
				
				
				
			}
		}
	} // Update()
	
	/// <summary>
	/// Waits until skipTime reaches 2 seconds, reverses the popup from at most its end, and then
	/// resets skipTime so the next press shows it again.
	/// </summary>
	virtual public IEnumerator skipTimeCoroutine(){
		while (skipTime<2) {
			skipTime+=Time.deltaTime;
			yield return null;
		}
		
		if(mPopUpAnim["parentalControll"].normalizedTime > 1)
			mPopUpAnim["parentalControll"].normalizedTime = 1;
		mPopUpAnim["parentalControll"].speed = -1;
		mPopUpAnim.Play("parentalControll");
		skipTime=0;
	}
	
	/// <summary>
	/// Restarts camTransition over two frames, enables the environment-select camera object, and
	/// then deactivates this object, which also stops the polling coroutine.
	/// </summary>
	virtual public IEnumerator showSelectEnvironment(){
		camTransition.active=false;
		yield return null;
		camTransition.active = true;
		
		enviroCamObject.active = true;
		yield return null;
		
		this.gameObject.active=false;
	}
	
	virtual public IEnumerator showOptions(){
		camTransition.active=false;
		yield return null;
		camTransition.active = true;
		
		optionsCamObject.active = true;
		yield return null;
		
		this.gameObject.active=false;
	}
	
} // class main
