/*
 * Drives the pause menu of the Flip stage. Start looks up the pause, resume, replay and home
 * button colliders and the pause window by scene path, hides the window, and fills in the level
 * name and cherry count labels. The paused state is held only in Time.timeScale, where 1 means
 * running and 0.0001 means paused, and every branch in Update tests those exact values. Update
 * toggles pause on Escape and, on a mouse release or the end of a second touch, raycasts that
 * screen point against each button collider. The two coroutines play the window's in and out
 * animations, and only pauseAnimOUT, replay or home put the scale back to 1.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ButtonCallFlip : MonoBehaviour
{
	Collider pauseCollider;
	Collider UnPauseCollider;
	Collider mResetCollider;
	Collider mHomeCollider;
	GameObject pauseWin;
	
	Animation pauseAnim;
	
	Camera cam;
	
	bool firstClick;
	
	float mayaTime;
	
	int oldCulling;
	
	GameObject patrolCam;
	
	AudioSource workerSound;
	AudioSource transporterSound;
	AudioSource warriorSound;
	
	AudioSource unfollowSound;
	
	TextMesh cherryCountText;
	TextMesh levelNameTextMesh;
	
	// Use this for initialization
	public virtual void  Start (){
		
		cam = (Camera)GetComponent(typeof(Camera));
		
		pauseCollider = (Collider)GameObject.Find("00GUI_FLIP/f_INGAME/PAUSE").GetComponent(typeof(Collider));
		
		UnPauseCollider = (Collider)GameObject.Find("00GUI_FLIP/f_PAUSE_ANIM/PAUSE/0Resume").GetComponent(typeof(Collider));
		mResetCollider = (Collider)GameObject.Find("00GUI_FLIP/f_PAUSE_ANIM/PAUSE/0Replay").GetComponent(typeof(Collider));
		mHomeCollider = (Collider)GameObject.Find("00GUI_FLIP/f_PAUSE_ANIM/PAUSE/0Back").GetComponent(typeof(Collider));
		pauseWin = GameObject.Find("f_PAUSE_ANIM");
		pauseAnim = (Animation)GameObject.Find("00GUI_FLIP/f_PAUSE_ANIM/PAUSE").GetComponent(typeof(Animation));
		
		// The window stays hidden until pauseAnimIN activates it.
		pauseWin.active = false;
		
		cherryCountText = (TextMesh)GameObject.Find("00GUI_FLIP/CherryText").GetComponent(typeof(TextMesh));
		levelNameTextMesh = (TextMesh)GameObject.Find("00GUI_FLIP/levelNum").GetComponent(typeof(TextMesh));
		levelNameTextMesh.text = GameGlobal.GetInstance().mGameProgress.getLevelName();
		
		
		// Shows the stage's cherry count out of three, so a count of 2 becomes "2/3".
		cherryCountText.text = GameGlobal.GetInstance().mGameProgress.cherryTemp + "/3";
		
	}
	
	// Update is called once per frame
	public virtual void  Update (){
		
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Pausing lowers the global listener volume to 0.1; pauseAnimOUT, replay or home set
			// it back to 1.
			if(Time.timeScale == 1)
			{
				Time.timeScale = 0.0001f;
				StartCoroutine(pauseAnimIN());
				AudioListener.volume = 0.1f;
			}
			else if(Time.timeScale == 0.0001f)
			{
				StartCoroutine(pauseAnimOUT());
			}	
		}
		
		// Only the second touch (index 1) counts. With fewer than two touches this default value
		// is never read, because each use also checks touchCount.
		Touch myTouch1 = new Touch();
		if (Input.touchCount > 1)
			myTouch1 = Input.GetTouch(1);
			
		if (Input.GetMouseButtonUp(0) || (Input.touchCount > 1 && myTouch1.phase == TouchPhase.Ended))
		{
			Vector2 mouseOrTouchPosition = Input.mousePosition;
			// The mouse position is used unless a second touch has just ended, in which case that
			// touch's position is used.
			if (Input.touchCount > 1 && myTouch1.phase == TouchPhase.Ended)
				mouseOrTouchPosition = myTouch1.position;
			
			
			Ray ray = cam.ScreenPointToRay(mouseOrTouchPosition);
			RaycastHit hit = new RaycastHit();
			
			// Each collider is tested with a ray of up to 100 units. The pause button acts only
			// while running, and the resume button only while paused.
			if (pauseCollider && pauseCollider.Raycast(ray, out hit, 100f)&& Time.timeScale == 1) {
				Time.timeScale = 0.0001f;
				StartCoroutine(pauseAnimIN());
				AudioListener.volume = 0.1f;
			}
			if (UnPauseCollider && UnPauseCollider.Raycast(ray, out hit, 100f)&& Time.timeScale == 0.0001f) {
				StartCoroutine(pauseAnimOUT());

			}
			if (mResetCollider && mResetCollider.Raycast(ray, out hit, 100f)) {
				// Time.timeScale and AudioListener.volume are global and survive a scene load, so
				// they are reset before reloading; otherwise the new scene would start paused and
				// quiet.
				if(Time.timeScale == 0.0001f) {
					Time.timeScale = 1;
					pauseWin.active = false;
					AudioListener.volume = 1.0f;
				}
				
				Application.LoadLevel(Application.loadedLevel);
				
			}
			if (mHomeCollider && mHomeCollider.Raycast(ray, out hit, 100f)) {
				// This is the same reset as replay, done before leaving for Main_GUI.
				if(Time.timeScale == 0.0001f) {
					Time.timeScale = 1;
					pauseWin.active = false;
					AudioListener.volume = 1.0f;
				}
				// Ends Flip's scene switcher, as ExitFlipgame does, or it hides the next stage's objects.
				Destroy(FindObjectOfType(typeof(resetFlipGame)));
				Application.LoadLevel("Main_GUI");
				
			}	
			
			
		}
	}
	/// <summary>
	/// The clip still plays at normal speed under the tiny time scale, because speed 10000 times
	/// scale 0.0001 gives 1. The first yield delays the work by one frame.
	/// </summary>
	public virtual IEnumerator  pauseAnimIN (){
		
		yield return null;
		AudioSource tipSound = (AudioSource)GameObject.Find("00GUI_FLIP/Sounds/tipNotify").GetComponent(typeof(AudioSource));
		AudioSource tipSound2 = (AudioSource)GameObject.Find("00GUI_FLIP/Sounds/tipNotify2").GetComponent(typeof(AudioSource));
		AudioSource tipSound3 = (AudioSource)GameObject.Find("00GUI_FLIP/Sounds/tipNotify3").GetComponent(typeof(AudioSource));
		AudioSource showPause = (AudioSource)GameObject.Find("00GUI_FLIP/Sounds/sPause").GetComponent(typeof(AudioSource));
		
		pauseWin.active = true;
		pauseAnim["PAUSE_IN"].speed = 10000;
		pauseAnim.Play("PAUSE_IN");
		// Playback starts 6% into the clip, and the three tip sounds fire as it passes 30%, 38%
		// and 46%.
		pauseAnim["PAUSE_IN"].normalizedTime = 0.06f;
		showPause.Play();
		
		while(pauseAnim["PAUSE_IN"].normalizedTime < 0.3f)yield return null;
		tipSound.Play();
		while(pauseAnim["PAUSE_IN"].normalizedTime < 0.38f)yield return null;
		tipSound2.Play();
		while(pauseAnim["PAUSE_IN"].normalizedTime < 0.46f)yield return null;
		tipSound3.Play();
		
		while(pauseAnim["PAUSE_IN"].normalizedTime < 0.9f)yield return null;
		
		// Near the end of the clip, normal time runs for one fixed step before the paused scale is
		// restored.
		Time.timeScale = 1;
		yield return new WaitForFixedUpdate();
		Time.timeScale = 0.0001f;
		
	}
	/// <summary>
	/// Plays the close animation the same accelerated way. Once 90% of the clip has played, it
	/// restores running time, hides the window and restores the volume.
	/// </summary>
	public virtual IEnumerator  pauseAnimOUT (){
		AudioSource ushowPause = (AudioSource)GameObject.Find("00GUI_FLIP/Sounds/uPause").GetComponent(typeof(AudioSource));
		ushowPause.Play();
		pauseAnim["PAUSE_OUT"].speed = 10000;
		pauseAnim.Play("PAUSE_OUT");
		pauseAnim["PAUSE_OUT"].normalizedTime = 0.06f;
		
		while(pauseAnim["PAUSE_OUT"].normalizedTime < 0.9f)yield return null;
		
		Time.timeScale = 1;
		pauseWin.active = false;
		AudioListener.volume = 1.0f;
		
		
	}
	
}
