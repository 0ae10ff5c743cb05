/*
 * Reads touch, mouse and gamepad input on this HUD camera and turns it into game actions. These
 * actions are summoning nearby followers by kind, dismissing all followers, pausing, resuming,
 * restarting, going back to the main menu and switching between touch and joystick control. Start
 * looks up scene objects by path and caches them. Update then casts rays from the pointer position
 * against the button colliders and calls the summon methods and coroutines. A press on any HUD
 * button sets firstClick, and most release actions require it, so a drag that only ends on a
 * button does nothing. The exact Time.timeScale value 0.0001f marks the paused state, and Update
 * and the pause coroutines all compare against it.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ButtonCall : MonoBehaviour {


	/// <summary>
	/// Start replaces this with the talk_BTN collider when that object exists and then deactivates
	/// its game object.
	/// </summary>
	public Collider tutoCollider; 

	[HideInInspector]
	public bool tutoPressed = false;


	public Collider workerCollider;
	public Collider transporterCollider;
	public Collider warriorCollider;
	public Collider mallaCollider;
	
	public Collider allCollider;
	private Renderer callRender;
	public Collider pauseCollider;
	public Collider UnPauseCollider;
	
	private Collider mResetCollider;
	private Collider mHomeCollider;
	
	private GameObject pauseWin;
	private Animation pauseAnim;
	private Collider joyCollider;
	private Collider touchCollider;

	
	private CameraController mayaCam;
	private MayaController mayaController;
	private Camera cam;
	
	
	/// <summary>
	/// Set true when a press lands on a HUD collider and cleared in the first frame with no pointer
	/// input.
	/// </summary>
	private bool firstClick = false;
	
	private float mayaTime;
	private int oldCulling;
	
	
	private GameObject patrolCam;
	
	private AudioSource workerSound;
	private AudioSource transporterSound; 
	private AudioSource warriorSound;
	private AudioSource unfollowSound; 
	private AudioSource followSound;

	public Color workerColor;
	public Color transporterColor;
	public Color warriorColor;

	private GameObject rewardObject;

	/// <summary>
	/// Hides every button, adds layer bit 26 to the main camera's mask and disables the patrol
	/// camera. It blanks this camera for 0.5 s and then lets it draw only layer 26. It needs Start
	/// to have run, because cam and patrolCam are set there.
	/// </summary>
	public IEnumerator showTutorial ()
	{
		workerCollider.gameObject.active = false;
		transporterCollider.gameObject.active = false;
		warriorCollider.gameObject.active = false;
		mallaCollider.gameObject.active = false;
		
		allCollider.gameObject.active = false;
		pauseCollider.gameObject.active = false;

		Camera mainCam = Camera.mainCamera;

		mainCam.cullingMask |= (1 << 26);


		patrolCam.active = false;
		cam.cullingMask = (0);
		
		yield return new WaitForSeconds(0.5f);
		
		cam.cullingMask = (1 << 26);
	}
	/// <summary>
	/// Undoes showTutorial. It sets this camera's mask to layer 10 alone rather than restoring
	/// whatever mask it had before.
	/// </summary>
	public void unShowTutorial ()
	{
		Camera mainCam = Camera.mainCamera;
		
		mainCam.cullingMask &= ~(1 << 26);
		
		workerCollider.gameObject.active = true;
		transporterCollider.gameObject.active = true;
		warriorCollider.gameObject.active = true;
		mallaCollider.gameObject.active = true;
		
		allCollider.gameObject.active = true;
		pauseCollider.gameObject.active = true;
		
		patrolCam.active = true;
		cam.cullingMask = (1 << 10);
	}
	
	
	/// <summary>
	/// GameObject.Find returns null for paths that are missing or inactive, so the guarded lookups
	/// are optional. The player tag, Sphere_CallRender_maya and 00Camera_Patrol are not guarded and
	/// must exist.
	/// </summary>
	void Start () 
	{
		if(GameObject.Find("00GUIInGameCamera/RightSide/INGAME/PAUSE"))
		{
			Transform go = GameObject.Find("00GUIInGameCamera/RightSide/INGAME/PAUSE").GetComponent<Transform>();
			go.transform.localScale = new Vector3(0.8f,0f,0.8f);
		}

		rewardObject = GameObject.Find("00GUIInGameCamera/Reward_Cam");

		if (GameObject.Find("00GUIInGameCamera/RightSide/INGAME/talk_BTN"))
		{
			tutoCollider = GameObject.Find("00GUIInGameCamera/RightSide/INGAME/talk_BTN").GetComponent<Collider>();
			tutoCollider.gameObject.active = false;
		}


		// A music flag of 1 sets full volume and 0 mutes; any other value leaves the ambient
		// volume unchanged.
		if(GameGlobal.GetInstance().mGameProgress.isMusicEnabled == 1 && GameObject.Find("00GameCamera/Sounds/Ambient"))
			GameObject.Find("00GameCamera/Sounds/Ambient").GetComponent<AudioSource>().volume = 1;
		
		if(GameGlobal.GetInstance().mGameProgress.isMusicEnabled == 0 && GameObject.Find("00GameCamera/Sounds/Ambient"))
			GameObject.Find("00GameCamera/Sounds/Ambient").GetComponent<AudioSource>().volume = 0;
		
		mayaCam = Camera.mainCamera.GetComponent<CameraController>();
		mayaController = GameObject.FindGameObjectWithTag("Player").GetComponent<MayaController>();
		cam = this.GetComponent<Camera>();		
		callRender = GameObject.Find("Sphere_CallRender_maya").GetComponent<Renderer>();
		callRender.enabled = false;
		mallaCollider.active = false;

		patrolCam = GameObject.Find("00Camera_Patrol").gameObject;
		
		// The pause, reset, home and control-scheme colliders, the pause window and every sound
		// are assigned only inside this block. Update checks the pause-menu colliders for null
		// before using them, and those checks skip them when this block did not run.
		if(GameObject.Find("00GUIInGameCamera/PAUSE_ANIM/PAUSE"))
		{
			UnPauseCollider = GameObject.Find("00GUIInGameCamera/PAUSE_ANIM/PAUSE/0Resume").GetComponent<Collider>();
			
			mResetCollider = GameObject.Find("00GUIInGameCamera/PAUSE_ANIM/PAUSE/0Replay").GetComponent<Collider>();
			mHomeCollider = GameObject.Find("00GUIInGameCamera/PAUSE_ANIM/PAUSE/0Back").GetComponent<Collider>();
			
			joyCollider = GameObject.Find("00GUIInGameCamera/PAUSE_ANIM/PAUSE/joyControll").GetComponent<Collider>();
			touchCollider = GameObject.Find("00GUIInGameCamera/PAUSE_ANIM/PAUSE/touchControll").GetComponent<Collider>();
			
			// A stored value of 0 selects touch and any other value selects the joystick. Child 0
			// of each control button is shown only for the selected scheme.
			if(GameGlobal.GetInstance().mGameProgress.isJoyControll == 0)
			{
				touchCollider.transform.GetChild(0).gameObject.active = true;
				joyCollider.transform.GetChild(0).gameObject.active = false;
				mayaController.isJoyControll = false;
				mayaController.mJoy.desactiveJoy();
			}
			else
			{
				touchCollider.transform.GetChild(0).gameObject.active = false;
				joyCollider.transform.GetChild(0).gameObject.active = true;
				mayaController.isJoyControll = true;
				mayaController.mJoy.activeJoy();
			}
			
			// Cached before it is deactivated, since GameObject.Find cannot locate the window once
			// it is inactive.
			pauseWin = GameObject.Find("PAUSE_ANIM");
			pauseAnim = GameObject.Find("00GUIInGameCamera/PAUSE_ANIM/PAUSE").GetComponent<Animation>();
			
			pauseWin.active = false;
			
			workerSound = GameObject.Find("00GameCamera/Sounds/antWork").GetComponent<AudioSource>();
			transporterSound = GameObject.Find("00GameCamera/Sounds/antTrans").GetComponent<AudioSource>();
			warriorSound = GameObject.Find("00GameCamera/Sounds/antWarrior").GetComponent<AudioSource>();
			unfollowSound = GameObject.Find("00GameCamera/Sounds/unfollow").GetComponent<AudioSource>();
			if(GameObject.Find("00GameCamera/Sounds/follow"))
				followSound = GameObject.Find("00GameCamera/Sounds/follow").GetComponent<AudioSource>();
		}
	}
	
	
	
	// Update is called once per frame
	void Update () 
	{
		
		// Returns before any input is read, so firstClick keeps its last value while the player is
		// damaged or in the tutorial.
		if(mayaController.isDamaging) return;
		if(mayaController.inTutorial) return;
		
		// A new touch on the warrior button calls warriors straight away, with no firstClick
		// check; a release over the button calls them only when no finger is on the screen (a mouse).
		for(int  i = 0; i < Input.touchCount; i++)
		{
			Vector2 touchPos = Input.GetTouch (i).position;
			Ray ray = cam.ScreenPointToRay(touchPos);
			
			RaycastHit hitInfo = new RaycastHit();
			
			if(Input.GetTouch(i).phase == TouchPhase.Began)
			{
				if (warriorCollider.Raycast (ray, out hitInfo, 100.0f))
				{
					StartCoroutine(enableCall(3));
					callWarriors();
				}
			}
		}
		
		
		// Escape pauses when time runs at exactly 1 and resumes when it is exactly 0.0001f; any
		// other timeScale ignores the key.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			mayaCam.focus = 1;
			
			if(Time.timeScale == 1f)
			{
				Time.timeScale = 0.0001f;
				StartCoroutine(pauseAnimIN());
				AudioListener.volume = 0.1f;
			}
			else if(Time.timeScale == 0.0001f)
				StartCoroutine(pauseAnimOUT());
		}
		
		// Gamepad buttons summon at once, without the firstClick requirement.
		if(Input.GetButtonDown("iOSX"))
		{
			StartCoroutine(enableCall(1));
			callWorkers();
		}
		if(Input.GetButtonDown("iOSA"))
		{
			StartCoroutine(enableCall(2));
			callTransporters();
		}
		if(Input.GetButtonDown("iOSB"))
		{
			StartCoroutine(enableCall(3));
			callWarriors();
		}
		
		// t1 is the second touch; with fewer than two touches it stays a default Touch and only
		// the mouse-button calls can enter the branches below.
		Touch t1 = new Touch();
		if(Input.touchCount > 1)t1 = (Input.GetTouch(1));
		
		// Only one branch runs per frame, checked in this order: release, press, hold, then idle.
		// For example, a mouse-up frame runs the release actions, and the next frame with no input
		// clears firstClick and sets focus back to 1.
		if (Input.GetMouseButtonUp (0) || (Input.touchCount > 1 && t1.phase == TouchPhase.Ended))
		{		
			
			
			Vector2 touchPos = Input.mousePosition;
			if(Input.touchCount > 1 && t1.phase == TouchPhase.Ended)touchPos = t1.position;
			Ray ray = cam.ScreenPointToRay(touchPos);
			RaycastHit hitInfo = new RaycastHit();
			

			// A release over allCollider after a press dismisses the followers through unFollow.
			if(firstClick && allCollider.Raycast(ray, out hitInfo, 100.0f))
			{
				mayaCam.focus = 1;
				StartCoroutine(unFollow());
			}

			if(tutoCollider && tutoCollider.Raycast(ray, out hitInfo, 100.0f))
			{
				tutoPressed = true;
			}

			// The pause button only pauses; it has no effect while already paused.
			if(pauseCollider && pauseCollider.Raycast(ray, out hitInfo, 100.0f))
			{
				mayaCam.focus = 1;
				
				if(Time.timeScale == 1f)
				{	
					Time.timeScale = 0.0001f;
					StartCoroutine(pauseAnimIN());
					AudioListener.volume = 0.1f;
				}
			}
			
			if(UnPauseCollider && UnPauseCollider.Raycast(ray, out hitInfo, 100.0f))
			{
				mayaCam.focus = 1;
				
				if(Time.timeScale == 0.0001f)
					StartCoroutine(pauseAnimOUT());
			}
			
			// Time.timeScale and AudioListener.volume are global and outlast a scene load. Both
			// are restored before reloading so the new scene does not start frozen or quiet.
			if(mResetCollider && mResetCollider.Raycast(ray, out hitInfo, 100.0f))
			{
				mayaCam.focus = 1;
				
				if(Time.timeScale == 0.0001f)
				{					
					Time.timeScale = 1f;			
					pauseWin.active = false;
					AudioListener.volume = 1f;
				}
					
				Application.LoadLevel(Application.loadedLevel);
			}
			
			
			if(mHomeCollider && mHomeCollider.Raycast(ray, out hitInfo, 100.0f))
			{
				mayaCam.focus = 1;
				
				if(Time.timeScale == 0.0001f)
				{					
					Time.timeScale = 1f;			
					pauseWin.active = false;
					AudioListener.volume = 1f;
				}
					
				Application.LoadLevel("Main_GUI");
			}
			
			// The chosen control scheme is written to the saved preferences as well as applied to
			// the player at once.
			if(touchCollider && touchCollider.Raycast(ray, out hitInfo, 100.0f))
			{
				touchCollider.transform.GetChild(0).gameObject.active = true;
				joyCollider.transform.GetChild(0).gameObject.active = false;
				mayaController.isJoyControll = false;
				mayaController.mJoy.desactiveJoy();
				GameGlobal.GetInstance().mGameProgress.isJoyControll = 0;
				GameGlobal.GetInstance().mGameProgress.savePreferences();
			}
			if(joyCollider && joyCollider.Raycast(ray, out hitInfo, 100.0f))
			{
				touchCollider.transform.GetChild(0).gameObject.active = false;
				joyCollider.transform.GetChild(0).gameObject.active = true;
				mayaController.isJoyControll = true;
				mayaController.mJoy.activeJoy();
				GameGlobal.GetInstance().mGameProgress.isJoyControll = 1;
				GameGlobal.GetInstance().mGameProgress.savePreferences();
			}
			
			
			if (firstClick && workerCollider.Raycast (ray, out hitInfo, 100.0f))
			{
				
				StartCoroutine(enableCall(1));
				callWorkers();
				
			}
			if (firstClick && transporterCollider.Raycast (ray, out hitInfo, 100.0f))
			{
				
				StartCoroutine(enableCall(2));
				callTransporters();
				
			}
			// Touches on this button already summoned in the began-touch loop above. Checking
			// touchCount == 0 keeps one tap from summoning twice.
			if (firstClick && Input.touchCount == 0 && warriorCollider.Raycast (ray, out hitInfo, 100.0f))
			{
				
				StartCoroutine(enableCall(3));
				callWarriors();
				
			}
		}
		else if (Input.GetMouseButtonDown (0) || (Input.touchCount > 1 && t1.phase == TouchPhase.Began))
		{		
			
			Vector2 touchPos = Input.mousePosition;
			if(Input.touchCount > 1)touchPos = t1.position;
			Ray ray = cam.ScreenPointToRay(touchPos);
			RaycastHit hitInfo = new RaycastHit();

			if(tutoCollider && tutoCollider.Raycast(ray, out hitInfo, 100.0f))
			{
				mayaCam.focus = 0;
				firstClick = true;
			}
			if(mallaCollider.Raycast(ray, out hitInfo, 100.0f))
			{
				firstClick = true;
				mayaTime = 0;
			}
			if(allCollider.Raycast(ray, out hitInfo, 100.0f))
			{
				mayaCam.focus = 0;
				firstClick = true;
			}
			if(pauseCollider.Raycast(ray, out hitInfo, 100.0f))
			{
				mayaCam.focus = 0;
				firstClick = true;
			}
			if (workerCollider.Raycast (ray, out hitInfo, 100.0f))
			{
				mayaCam.focus = 0;
				firstClick = true;
			}
			if (transporterCollider.Raycast (ray, out hitInfo, 100.0f))
			{
				mayaCam.focus = 0;
				firstClick = true;
			}
			if (warriorCollider.Raycast (ray, out hitInfo, 100.0f))
			{
				mayaCam.focus = 0;
				firstClick = true;
			}
		}
		else if(Input.GetMouseButton (0) || (Input.touchCount > 1 && t1.phase == TouchPhase.Moved))
		{
			
			Vector2 touchPos = Input.mousePosition;
			if(Input.touchCount > 1)touchPos = t1.position;
			Ray ray = cam.ScreenPointToRay(touchPos);
			RaycastHit hitInfo = new RaycastHit();
			
			if(firstClick &&allCollider.Raycast(ray, out hitInfo, 100.0f))
			{
				mayaCam.focus = 0;
			}
			if(firstClick &&pauseCollider.Raycast(ray, out hitInfo, 100.0f))
			{
				mayaCam.focus = 0;
			}
			if(firstClick &&workerCollider.Raycast(ray, out hitInfo, 100.0f))
			{
				mayaCam.focus = 0;
			}
			if(firstClick &&transporterCollider.Raycast(ray, out hitInfo, 100.0f))
			{
				mayaCam.focus = 0;
			}
			if(firstClick &&warriorCollider.Raycast(ray, out hitInfo, 100.0f))
			{
				mayaCam.focus = 0;
			}
		}
		else
		{
			// Reached when neither the mouse nor a second touch is active, and disarms firstClick
			// for the next press.
			firstClick = false;
			mayaCam.focus = 1;
			mayaTime = 0;
		}
	
	}

	
	/// <summary>
	/// Collects colliders on layer 11 within radius 7 of the player. Only those not yet following
	/// are passed to addWorker, so repeated calls never register a follower twice. Every collider
	/// on the layer must carry a FollowerController. The sound starts only if at least one collider
	/// was found.
	/// </summary>
	public void callWorkers()
	{
		mayaCam.focus = 1;
		
		Collider[] cols;
		int mLayer = 1 << 11;
		cols = Physics.OverlapSphere(mayaController.transform.position, 7,mLayer);
		
		for(int  i = 0; i < cols.Length; i++)
		{
			if(!cols[i].gameObject.GetComponent<FollowerController>().shouldFollow)
				mayaController.addWorker(cols[i].gameObject.GetComponent<FollowerController>());
			
			cols[i].gameObject.GetComponent<FollowerController>().shouldFollow = true;
			
			if(!workerSound.isPlaying)
				workerSound.Play();
		}
	}
	/// <summary>
	/// Same pattern as callWorkers, using layer 13 and addWarrior.
	/// </summary>
	public void callWarriors()
	{		
		mayaCam.focus = 1;
		
		Collider[] cols;
		int mLayer = 1 << 13;
		cols = Physics.OverlapSphere(mayaController.transform.position, 7,mLayer);
		
		for(int  i = 0; i < cols.Length; i++)
		{
			if(!cols[i].gameObject.GetComponent<FollowerController>().shouldFollow)
				mayaController.addWarrior(cols[i].gameObject.GetComponent<FollowerController>());
			
			cols[i].gameObject.GetComponent<FollowerController>().shouldFollow = true;
			
			if(!warriorSound.isPlaying)
				warriorSound.Play();
		}
	}
	/// <summary>
	/// Same pattern as callWorkers, using layer 12 and addTransporter.
	/// </summary>
	public void callTransporters()
	{
		mayaCam.focus = 1;
		
		Collider[] cols;
		int mLayer = 1 << 12;
		
		cols = Physics.OverlapSphere(mayaController.transform.position, 7,mLayer);
		
		for(int  i = 0; i < cols.Length; i++)
		{
			if(!cols[i].gameObject.GetComponent<FollowerController>().shouldFollow)
				mayaController.addTransporter(cols[i].gameObject.GetComponent<FollowerController>());	
				
			cols[i].gameObject.GetComponent<FollowerController>().shouldFollow = true;
			
			if(!transporterSound.isPlaying)
				transporterSound.Play();
		}
	}
	
	/// <summary>
	/// Flash used for dismissing followers: it marks the player as unfollowing, waits 0.35 s and
	/// then shows the sphere in white. It rotates the sphere at 40 degrees per second for 0.5 s,
	/// about 20 degrees in all, and then hides it.
	/// </summary>
	public IEnumerator enableCall()
	{
		float mTime = 0;
		
		mayaController.unfollowing = true;
		
		while(mTime < 0.35f)
		{
			mTime += Time.deltaTime;
			yield return null;
		}
		
		callRender.material.color = new Color(1,1,1,1);
		callRender.enabled = true;
		mTime = 0;
		while(mTime < 0.5f)
		{
			callRender.transform.Rotate(Vector3.forward, 40 * Time.deltaTime);
			mTime += Time.deltaTime;
			yield return null;
		}
		
		callRender.enabled = false;
	}



	/// <summary>
	/// Returns at once while the reward view is active. A colour value of 1, 2 or 3 picks the
	/// worker, transporter or warrior colour, and any other value keeps the previous colour. Unlike
	/// the white flash, the sphere appears before the wait.
	/// </summary>
	public IEnumerator enableCall(int mColor)
	{	
		if(rewardObject && rewardObject.active)
			yield break;

		float mTime = 0;		

		mayaController.summoning = true;	
		mayaController.restartSummoning = true;
		
		if(mColor == 1)
			callRender.material.color = workerColor;
		if(mColor == 2)
			callRender.material.color = transporterColor;
		if(mColor == 3)
			callRender.material.color = warriorColor;

		callRender.enabled = true;
		
		// Time.deltaTime is scaled, so at the paused timeScale of 0.0001 this 0.35 s wait would
		// last 0.35 / 0.0001 = 3500 real seconds.
		while(mTime < 0.35f)
		{
			mTime += Time.deltaTime;
			yield return null;
		}
		
		// Play is called after this check whatever its result, so the follow sound starts again
		// from the beginning on every call; a scene without the follow sound plays none.
		if(followSound && !followSound.isPlaying)
			followSound.Stop();

		if(followSound)
			followSound.Play();
		
		mTime = 0;
		while(mTime < 0.5f)
		{
			callRender.transform.Rotate(Vector3.forward, 40 * Time.deltaTime);
			mTime += Time.deltaTime;
			yield return null;
		}
		
		callRender.enabled = false;
	}
	/// <summary>
	/// The dismiss sequence plays the unfollow sound 0.3 s after the flash starts and releases
	/// every follower 0.2 s after that.
	/// </summary>
	public IEnumerator unFollow()
	{
		StartCoroutine(enableCall());
		
		yield return new WaitForSeconds(0.3f);
			
		unfollowSound.Play();
		
		yield return new WaitForSeconds(0.2f);
			
		mayaController.unFollowAll();
	}

	/// <summary>
	/// The four sounds are looked up on every call and must exist. The speed of 10000 cancels the
	/// paused timeScale (10000 × 0.0001 = 1), so the animation plays at normal speed. Tip sounds
	/// fire at 30, 38 and 46 percent of the animation. Near the end, time runs at scale 1 for one
	/// fixed step and is then set back to the paused marker value that Update compares against.
	/// </summary>
	public IEnumerator pauseAnimIN()
	{
		yield return null;
		AudioSource tipSound = GameObject.Find("00GameCamera/Sounds/tipNotify").GetComponent<AudioSource>();
		AudioSource tipSound2 = GameObject.Find("00GameCamera/Sounds/tipNotify2").GetComponent<AudioSource>();
		AudioSource tipSound3 = GameObject.Find("00GameCamera/Sounds/tipNotify3").GetComponent<AudioSource>();

		AudioSource showPause = GameObject.Find("00GameCamera/Sounds/sPause").GetComponent<AudioSource>();

		pauseWin.active = true;		
		pauseAnim["PAUSE_IN"].speed = 10000f;		
		pauseAnim.Play("PAUSE_IN");		
		pauseAnim["PAUSE_IN"].normalizedTime = 0.06f;

		showPause.Play();

		while(pauseAnim["PAUSE_IN"].normalizedTime < 0.30f)
			yield return null;

		tipSound.Play();

		while(pauseAnim["PAUSE_IN"].normalizedTime < 0.38f)
			yield return null;

		tipSound2.Play();

		while(pauseAnim["PAUSE_IN"].normalizedTime < 0.46f)
			yield return null;

		tipSound3.Play();

		while(pauseAnim["PAUSE_IN"].normalizedTime < 0.9f)
			yield return null;
		
		Time.timeScale = 1f;
		yield return new WaitForFixedUpdate();
		Time.timeScale = 0.0001f;
	}

	/// <summary>
	/// Uses the same speed trick as pauseAnimIN. Only at 90 percent does it restore timeScale 1,
	/// hide the window and restore volume, so until then Update still treats the game as paused.
	/// </summary>
	public IEnumerator pauseAnimOUT()
	{
		AudioSource ushowPause = GameObject.Find("00GameCamera/Sounds/uPause").GetComponent<AudioSource>();
		ushowPause.Play();

		pauseAnim["PAUSE_OUT"].speed = 10000f;
		pauseAnim.Play("PAUSE_OUT");	
		pauseAnim["PAUSE_OUT"].normalizedTime = 0.06f;
		
		while(pauseAnim["PAUSE_OUT"].normalizedTime < 0.9f)
			yield return null;
		
		Time.timeScale = 1f;
		pauseWin.active = false;
		AudioListener.volume = 1f;
	}
	
}
