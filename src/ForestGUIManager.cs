/*
 * Runs the forest stage-select screen: it shows a lock icon on each locked meadow and the stars
 * earned on each unlocked one, then polls touches and the Escape key every frame. OnEnable reads
 * the five progress values from GameGlobal, fills the 5x3 star grid, caches the sounds and camera,
 * and starts the _Start polling coroutine. A tap on an unlocked stage starts loading that scene
 * and runs camOut, which disables every collider, stops polling and plays the transition backwards
 * while fading the volume. Escape or the back collider runs backFunction, which switches the main
 * environment back on and deactivates this object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ForestGUIManager : MonoBehaviour {

	/// <summary>
	/// Fetched from this object's own Camera in OnEnable and used to turn the pointer position into
	/// a ray for the stage colliders.
	/// </summary>
	Camera mCam ;
	public Collider backCollider;
	public Collider stage01c;
	public Collider stage02c;
	public Collider stage03c;
	public Collider stage04c;
	public Collider stage05c;
	public GameObject mainEnviro;
	public GameObject camTransition;
	private  AudioSource clickSound;
	
	private AudioSource backSound;
	/// <summary>
	/// Indexed [meadow, slot]: rows 0 to 4 are the five meadows and columns 0 to 2 their three star
	/// objects.
	/// </summary>
	GameObject[ , ] stars ;
	
	Renderer locked01;
	Renderer locked02;
	Renderer locked03;
	Renderer locked04;
	Renderer locked05;
	
	/// <summary>
	/// Keeps the _Start loop running; disableColliders clears it, so polling ends once the current
	/// frame's _Update returns.
	/// </summary>
	bool shouldUpdate = true;
	
	virtual public void OnEnable() {
		
		locked01 = (Renderer) transform.Find("locked01").GetComponent(typeof(Renderer)) ;
		locked02 = (Renderer) transform.Find("locked02").GetComponent(typeof(Renderer))  ;
		locked03 = (Renderer) transform.Find("locked03").GetComponent(typeof(Renderer))  ;
		locked04 = (Renderer) transform.Find("locked04").GetComponent(typeof(Renderer))  ;
		locked05 = (Renderer) transform.Find("locked05").GetComponent(typeof(Renderer))  ;
		
		// All lock icons are hidden first so an icon left on from an earlier enable does not stay
		// visible after its stage unlocks.
		locked01.enabled = false;
		locked02.enabled = false;
		locked03.enabled = false;
		locked04.enabled = false;
		locked05.enabled = false;
		
		// A progress value of -1 marks a stage as locked; _Update treats the same value as a
		// reason to ignore taps on that stage.
		if(GameGlobal.GetInstance().mGameProgress.level11 == -1)
			locked01.enabled = true;
		if(GameGlobal.GetInstance().mGameProgress.level12 == -1)
			locked02.enabled = true;
		if(GameGlobal.GetInstance().mGameProgress.level13 == -1)
			locked03.enabled = true;
		if(GameGlobal.GetInstance().mGameProgress.level14 == -1)
			locked04.enabled = true;
		if(GameGlobal.GetInstance().mGameProgress.level15 == -1)
			locked05.enabled = true;
		
		stars = new GameObject[5 , 3];
		stars[0,0] = GameObject.Find("TheForest/MEADOW_SELECT/MEADOW_1/Star01/Star_01").gameObject;
		stars[0,1] = GameObject.Find("TheForest/MEADOW_SELECT/MEADOW_1/Star002/Star_002").gameObject;
		stars[0,2] = GameObject.Find("TheForest/MEADOW_SELECT/MEADOW_1/Star003/Star_003").gameObject;
		
		stars[1,0] = GameObject.Find("TheForest/MEADOW_SELECT/MEADOW2/Star004/Star_004").gameObject;
		stars[1,1] = GameObject.Find("TheForest/MEADOW_SELECT/MEADOW2/Star005/Star_005").gameObject;
		stars[1,2] = GameObject.Find("TheForest/MEADOW_SELECT/MEADOW2/Star006/Star_006").gameObject;
		
		stars[2,0] = GameObject.Find("TheForest/MEADOW_SELECT/MEADOW3/Star008/Star_008").gameObject;
		stars[2,1] = GameObject.Find("TheForest/MEADOW_SELECT/MEADOW3/Star007/Star_007").gameObject;
		stars[2,2] = GameObject.Find("TheForest/MEADOW_SELECT/MEADOW3/Star009/Star_009").gameObject;
		
		stars[3,0] = GameObject.Find("TheForest/MEADOW_SELECT/MEADOW4/Star010/Star_010").gameObject;
		stars[3,1] = GameObject.Find("TheForest/MEADOW_SELECT/MEADOW4/Star011/Star_011").gameObject;
		stars[3,2] = GameObject.Find("TheForest/MEADOW_SELECT/MEADOW4/Star012/Star_012").gameObject;
		
		stars[4,0] = GameObject.Find("TheForest/MEADOW_SELECT/MEADOW5/Star013/Star_013").gameObject;
		stars[4,1] = GameObject.Find("TheForest/MEADOW_SELECT/MEADOW5/Star015/Star_015").gameObject;
		stars[4,2] = GameObject.Find("TheForest/MEADOW_SELECT/MEADOW5/Star014/Star_014").gameObject;
		
		// Every star is moved to the same local height and hidden before the thresholds below
		// switch the earned ones back on.
		for(int i=0 ; i<5 ; i++)
		{
			for(int j=0 ; j<3 ; j++){
				Vector3 pos = stars[i,j].transform.localPosition;
				pos.y = -0.1652139f;
				stars[i,j].transform.localPosition = pos;
				stars[i,j].active=false;
			}
		}
		
		// Each star in a row is shown once the progress value reaches 1, 2 or 3, but which slot
		// gets which threshold varies from row to row; for example, level12 = 2 shows stars[1,1]
		// and stars[1,2] but not stars[1,0].
		if(GameGlobal.GetInstance().mGameProgress.level11 >=3)
			stars[0,0].active=true;
		
		if(GameGlobal.GetInstance().mGameProgress.level11 >=1)
			stars[0,1].active=true;
		
		if(GameGlobal.GetInstance().mGameProgress.level11 >=2)
			stars[0,2].active=true;
		
		if(GameGlobal.GetInstance().mGameProgress.level12 >=3)
			stars[1,0].active=true;
		
		if(GameGlobal.GetInstance().mGameProgress.level12 >=2)
			stars[1,1].active=true;
		
		if(GameGlobal.GetInstance().mGameProgress.level12 >=1)
			stars[1,2].active=true;
		
		
		if(GameGlobal.GetInstance().mGameProgress.level13 >=3)
			stars[2,0].active=true;
		
		if(GameGlobal.GetInstance().mGameProgress.level13 >=2)
			stars[2,1].active=true;
		
		if(GameGlobal.GetInstance().mGameProgress.level13 >=1)
			stars[2,2].active=true;
		
		
		if(GameGlobal.GetInstance().mGameProgress.level14 >=3)
			stars[3,0].active=true;
		
		if(GameGlobal.GetInstance().mGameProgress.level14 >=1)
			stars[3,1].active=true;
		
		if(GameGlobal.GetInstance().mGameProgress.level14 >=2)
			stars[3,2].active=true;
		
		
		if(GameGlobal.GetInstance().mGameProgress.level15 >=2)
			stars[4,0].active=true;
		
		if(GameGlobal.GetInstance().mGameProgress.level15 >=1)
			stars[4,1].active=true;
		
		if(GameGlobal.GetInstance().mGameProgress.level15 >=3)
			stars[4,2].active=true;
		
		
		clickSound = (AudioSource)GameObject.Find("AmbientSound/click").GetComponent( typeof(AudioSource));
		backSound = (AudioSource)GameObject.Find("AmbientSound/back").GetComponent( typeof(AudioSource));
		mCam =  (Camera) GetComponent( typeof(Camera));
		
		// Polling runs in a coroutine rather than Update, so it stops when this object is
		// deactivated or when shouldUpdate is cleared.
		StartCoroutine(_Start());
	}

	virtual public IEnumerator _Start () {
		// The short delay means input during the first 0.1 seconds after enabling is not read.
		yield return new WaitForSeconds(0.1f);
		while(shouldUpdate){
			_Update();
			yield return null;
		}
	}
	
	//Since windows phone has no back button
	virtual public void _Update () {
		
		// Escape acts as the back control and does the same thing as tapping the back collider.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			
			StartCoroutine(backFunction());
			backSound.Play();
		}
		
		
		if(Input.GetMouseButtonUp(0))
		{
			Vector2 touchPos = Input.mousePosition;
			RaycastHit hit;
			Ray ray = mCam.ScreenPointToRay (touchPos);
			
			// Collider.Raycast tests only this one collider, up to 100 units along the ray. On a
			// locked stage the return skips all later checks for this frame, including the back
			// collider.
			if (stage01c.Raycast (ray, out hit, 100)) {
				
				if(GameGlobal.GetInstance().mGameProgress.level11 == -1)
					return;
				
				clickSound.Play();
				// Disabling the hit collider, and then every collider through camOut, stops a
				// second tap from starting another load while the scene loads asynchronously.
				hit.collider.enabled = false;
				Application.LoadLevelAsync("PROT_STAGE11");
				StartCoroutine(camOut());
			}
			
			if (stage02c.Raycast (ray, out hit, 100)) {
				
				if(GameGlobal.GetInstance().mGameProgress.level12 == -1)
					return;
				
				clickSound.Play();
				hit.collider.enabled = false;
				Application.LoadLevelAsync("PROT_STAGE12");
				StartCoroutine(camOut());
			}
			if (stage03c.Raycast (ray, out hit, 100)) {
				
				if(GameGlobal.GetInstance().mGameProgress.level13 == -1)
					return;
				
				clickSound.Play();
				hit.collider.enabled = false;
				Application.LoadLevelAsync("PROT_STAGE13");
				StartCoroutine(camOut());
			}
			
			if (stage04c.Raycast (ray, out hit, 100)) {
				
				if(GameGlobal.GetInstance().mGameProgress.level14 == -1)
					return;
				
				clickSound.Play();
				hit.collider.enabled = false;
				Application.LoadLevelAsync("PROT_STAGE14");
				StartCoroutine(camOut());
			}
			
			if (stage05c.Raycast (ray, out hit, 100)) {

				if(GameGlobal.GetInstance().mGameProgress.level15 == -1)
					return;

				clickSound.Play();
				hit.collider.enabled = false;
				Application.LoadLevelAsync("PROT_STAGE15");
				StartCoroutine(camOut());
			}

			if (backCollider.Raycast (ray, out hit, 100)) {
				StartCoroutine(backFunction());
				backSound.Play();
			}
		}
	}
	
	/// <summary>
	/// Stops the polling loop and disables every collider this screen reads, so no stage or back
	/// tap can register during the transition.
	/// </summary>
	virtual public void disableColliders(){
		shouldUpdate = false;
		backCollider.enabled = false;
		stage01c.enabled = false;
		stage02c.enabled = false;
		stage03c.enabled = false;
		stage04c.enabled = false;
		stage05c.enabled = false;
	}
	
	/// <summary>
	/// Plays the transition child animations backwards, starting at normalizedTime 1 with speed -1,
	/// and then lowers AudioListener.volume by one unit per second of frame time for as long as the
	/// coroutine runs.
	/// </summary>
	virtual public IEnumerator camOut(){
		disableColliders();
		camTransition.active = true;
		(camTransition.transform.GetChild(0).GetComponent( typeof(Animation))as Animation)["cameraTransitionIN"].speed = -1;
		(camTransition.transform.GetChild(0).GetComponent( typeof(Animation))as Animation)["cameraTransitionIN"].normalizedTime = 1;
		(camTransition.transform.GetChild(0).GetComponent( typeof(Animation))as Animation).Play("cameraTransitionIN");
		// Child indexes 0, 1 and 2 of camTransition are used by position, so reordering its
		// children changes which object gets each step.
		camTransition.transform.GetChild(2).gameObject.active = true;
		(camTransition.transform.GetChild(2).GetComponent( typeof(Animation))as Animation)["cameraTransitionIN"].speed = -1;
		(camTransition.transform.GetChild(2).GetComponent( typeof(Animation))as Animation)["cameraTransitionIN"].normalizedTime = 1;
		(camTransition.transform.GetChild(2).GetComponent( typeof(Animation))as Animation).Play("cameraTransitionIN");
		camTransition.transform.GetChild(1).gameObject.active = true;
		while(true){
			AudioListener.volume -= 1*Time.deltaTime;
			yield return null;
		}
		
	}
	
	/// <summary>
	/// camTransition is switched off and then on one frame later, so it goes through a fresh
	/// disable and enable. mainEnviro is turned on a frame before this object is switched off.
	/// </summary>
	virtual public IEnumerator backFunction(){
		camTransition.active=false;
		yield return null;
		camTransition.active = true;
		
		mainEnviro.active = true;
		yield return null;
		// Every star is made active again before this object turns off. GameObject.Find only finds
		// active objects, so the next OnEnable can still locate stars that were hidden this time.
		for(int i=0 ; i<5 ; i++)
		{
			for(int j=0 ; j<3 ; j++)
				stars[i,j].active=true;
		}
		
		// Deactivating this object stops its coroutines, including the _Start polling loop.
		this.gameObject.active=false;
	}

}
