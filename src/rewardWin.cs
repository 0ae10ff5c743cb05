/// <summary>
/// Plays the end-of-level reward screen from the cherry count stored in GameGlobal. OnEnable hides
/// and stops every reward object, then starts mAnimations after 0.1 s. mAnimations cross-fades the
/// ambient audio and plays one reward stage for each cherry, up to three. It then shows the next,
/// reload and menu buttons and calls _Update every frame until a choice is made. Each choice runs
/// camOut, which plays the transition backwards and fades out global audio, and starts an async
/// level load.
/// </summary>
[System.Serializable]
public class rewardWin : UnityEngine.MonoBehaviour{
	private UnityEngine.Camera mCam;
	public UnityEngine.Collider next;
	public UnityEngine.Collider reload;
	public UnityEngine.Collider menu;
	public UnityEngine.Renderer menu2;
	public UnityEngine.GameObject chest01;
	public UnityEngine.GameObject chest02;
	public UnityEngine.GameObject fruit;
	public UnityEngine.ParticleSystem particle01;
	public UnityEngine.ParticleSystem particle02;
	public UnityEngine.ParticleSystem particle03;
	public UnityEngine.Animation cuencoAnim;
	public UnityEngine.Animation star01;
	public UnityEngine.Animation star02;
	public UnityEngine.Animation star03;
	public UnityEngine.Animation maya;
	public UnityEngine.Animation paul;
	public UnityEngine.AudioSource r1;
	public UnityEngine.AudioSource r2;
	public UnityEngine.AudioSource r3;
	public UnityEngine.AudioSource ambient;
	/// <summary>
	/// Ends the polling loop in mAnimations; both _Update and camOut clear it.
	/// </summary>
	private bool shouldUpdate = true;
	private UnityEngine.AudioSource clickSound;
	/// <summary>
	/// Counts the stages played so far. Stage k lights star k, whatever object it used; with 2
	/// cherries, the chest01 stage lights star01 and the fruit stage lights star02.
	/// </summary>
	private int currentStar;
	/// <summary>
	/// Copied once on enable, so changes to cherryTemp during the sequence have no effect.
	/// </summary>
	private int mCherryCount;
	public virtual void OnEnable()
	{
		this.mCherryCount = GameGlobal.GetInstance().mGameProgress.cherryTemp;
		this.mCam = (UnityEngine.Camera)this.GetComponent(typeof(UnityEngine.Camera));
		// Everything shown during the sequence is hidden and stopped, and the star count cleared,
		// first so that re-enabling the screen replays it from the start.
		this.currentStar = 0;
		this.chest01.gameObject.active = false;
		this.chest02.gameObject.active = false;
		this.fruit.gameObject.active = false;
		this.particle01.Stop();
		this.particle02.Stop();
		this.particle03.Stop();
		this.cuencoAnim.Stop();
		this.star01.gameObject.active = false;
		this.star02.gameObject.active = false;
		this.star03.gameObject.active = false;
		this.star01.Stop();
		this.star02.Stop();
		this.star03.Stop();
		this.next.renderer.enabled = false;
		this.next.collider.enabled = false;
		this.reload.renderer.enabled = false;
		this.reload.collider.enabled = false;
		this.menu.renderer.enabled = false;
		this.menu.collider.enabled = false;
		this.menu2.renderer.enabled = false;
		this.clickSound = (UnityEngine.AudioSource)UnityEngine.GameObject.Find("00GameCamera/Sounds/click").GetComponent(typeof(UnityEngine.AudioSource));
		this.StartCoroutine_Auto(this._Start());
	}
	public virtual System.Collections.IEnumerator _Start()
	{
		yield return new UnityEngine.WaitForSeconds(0.1f);
		this.StartCoroutine_Auto(this.mAnimations());
	}
	/// <summary>
	/// Maps 1, 2 and 3 to clip names, which are the only values mAnimations passes. It then waits
	/// until the clip reaches 90% of its normalized time and cross-fades to idle over 0.5 s.
	/// </summary>
	public virtual System.Collections.IEnumerator playMaya(int mayaAnim)
	{
		string animString = null;
		if (mayaAnim == 1)
		{
			animString = "OK";
		}
		if (mayaAnim == 2)
		{
			animString = "Reward01";
		}
		if (mayaAnim == 3)
		{
			animString = "Reward02";
		}
		this.maya[animString].speed = 1;
		this.maya.CrossFade(animString, 0.1f);
		while (this.maya[animString].normalizedTime < 0.9f)
		{
			yield return null;
		}
		this.maya.CrossFade("HI_Idle", 0.5f);
	}
	/// <summary>
	/// Works the same way as playMaya but on Paul's clips; the parameter name is kept as it stands.
	/// </summary>
	public virtual System.Collections.IEnumerator playPaul(int mayaAnim)
	{
		string animString = null;
		if (mayaAnim == 1)
		{
			animString = "Paul_Reward01";
		}
		if (mayaAnim == 2)
		{
			animString = "Paul_Reward02";
		}
		if (mayaAnim == 3)
		{
			animString = "Paul_Reward03";
		}
		this.paul[animString].speed = 1;
		this.paul.CrossFade(animString, 0.1f);
		while (this.paul[animString].normalizedTime < 0.9f)
		{
			yield return null;
		}
		this.paul.CrossFade("Paul_Idle01", 0.5f);
	}
	public virtual System.Collections.IEnumerator mAnimations()
	{
		this.ambient.volume = 0;
		this.ambient.Play();
		UnityEngine.AudioSource mAudio = (UnityEngine.AudioSource)UnityEngine.GameObject.Find("00GameCamera/Sounds/Ambient").GetComponent(typeof(UnityEngine.AudioSource));
		// Each frame lowers the scene ambient source by deltaTime and raises this ambient by the
		// same amount. A source at volume 1 therefore takes about one second. The loop ends once
		// mAudio reaches 0 or below.
		while (mAudio.volume > 0)
		{
			mAudio.volume = mAudio.volume - 1 * UnityEngine.Time.deltaTime;
			this.ambient.volume = this.ambient.volume + 1 * UnityEngine.Time.deltaTime;
			yield return null;
		}
		// Stages run from the highest threshold down: 3 or more cherries play the chest02, chest01
		// and fruit stages; 2 play chest01 and fruit; 1 plays only fruit; 0 goes straight to the
		// buttons.
		if (this.mCherryCount >= 3)
		{
			this.chest02.gameObject.active = true;
			// Waits until the now-active object's local y is -1 or lower, then hides it. The loop
			// advances only if something moves the object.
			while (this.chest02.transform.localPosition.y > -1)
			{
				yield return null;
			}
			this.chest02.gameObject.active = false;
			this.currentStar++;
			if (this.currentStar == 1)
			{
				this.star01.gameObject.active = true;
				this.star01.Play();
			}
			if (this.currentStar == 2)
			{
				this.star02.gameObject.active = true;
				this.star02.Play();
			}
			if (this.currentStar == 3)
			{
				this.star03.gameObject.active = true;
				this.star03.Play();
			}
			this.r1.Play();
			this.cuencoAnim.Rewind("Cuenco");
			this.cuencoAnim.Play();
			// Resetting time makes each stage replay the particles from their start.
			this.particle01.time = 0;
			this.particle02.time = 0;
			this.particle03.time = 0;
			this.particle01.Play();
			this.particle02.Play();
			this.particle03.Play();
			this.StartCoroutine_Auto(this.playMaya(1));
			this.StartCoroutine_Auto(this.playPaul(1));
			// Leaves 1.5 s between stages, and before the buttons appear.
			yield return new UnityEngine.WaitForSeconds(1.5f);
		}
		if (this.mCherryCount >= 2)
		{
			this.chest01.gameObject.active = true;
			while (this.chest01.transform.localPosition.y > -1)
			{
				yield return null;
			}
			this.chest01.gameObject.active = false;
			this.currentStar++;
			if (this.currentStar == 1)
			{
				this.star01.gameObject.active = true;
				this.star01.Play();
			}
			if (this.currentStar == 2)
			{
				this.star02.gameObject.active = true;
				this.star02.Play();
			}
			if (this.currentStar == 3)
			{
				this.star03.gameObject.active = true;
				this.star03.Play();
			}
			this.r2.Play();
			this.cuencoAnim.Rewind("Cuenco");
			this.cuencoAnim.Play();
			this.particle01.time = 0;
			this.particle02.time = 0;
			this.particle03.time = 0;
			this.particle01.Play();
			this.particle02.Play();
			this.particle03.Play();
			this.StartCoroutine_Auto(this.playMaya(2));
			this.StartCoroutine_Auto(this.playPaul(2));
			yield return new UnityEngine.WaitForSeconds(1.5f);
		}
		if (this.mCherryCount >= 1)
		{
			this.fruit.gameObject.active = true;
			while (this.fruit.transform.localPosition.y > -1)
			{
				yield return null;
			}
			this.fruit.gameObject.active = false;
			this.currentStar++;
			if (this.currentStar == 1)
			{
				this.star01.gameObject.active = true;
				this.star01.Play();
			}
			if (this.currentStar == 2)
			{
				this.star02.gameObject.active = true;
				this.star02.Play();
			}
			if (this.currentStar == 3)
			{
				this.star03.gameObject.active = true;
				this.star03.Play();
			}
			this.r3.Play();
			this.cuencoAnim.Rewind("Cuenco");
			this.cuencoAnim.Play();
			this.particle01.time = 0;
			this.particle02.time = 0;
			this.particle03.time = 0;
			this.particle01.Play();
			this.particle02.Play();
			this.particle03.Play();
			this.StartCoroutine_Auto(this.playMaya(3));
			this.StartCoroutine_Auto(this.playPaul(3));
			yield return new UnityEngine.WaitForSeconds(1.5f);
		}
		// The buttons become visible and clickable only after every stage for the count has
		// played.
		this.next.renderer.enabled = true;
		this.next.collider.enabled = true;
		this.reload.renderer.enabled = true;
		this.reload.collider.enabled = true;
		this.menu.renderer.enabled = true;
		this.menu.collider.enabled = true;
		this.menu2.renderer.enabled = true;
		while (this.shouldUpdate)
		{
			this._Update();
			yield return null;
		}
	}
	public virtual void _Update()
	{
		// Escape takes the same exit path as the menu button.
		if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))
		{
			this.StartCoroutine_Auto(this.camOut());
			this.shouldUpdate = false;
			UnityEngine.Application.LoadLevelAsync("Main_GUI");
		}
		if (UnityEngine.Input.GetMouseButtonUp(0))
		{
			UnityEngine.Vector2 screenPoint = UnityEngine.Input.mousePosition;
			int layerMask = 1024;
			UnityEngine.RaycastHit hit;
			UnityEngine.Ray rayo = this.mCam.ScreenPointToRay(screenPoint);
			// Collider.Raycast tests only that one collider, out to 100 units. The three buttons
			// are checked in turn on the same click.
			if (this.next.Raycast(rayo, out hit, 100))
			{
				this.StartCoroutine_Auto(this.camOut());
				this.shouldUpdate = false;
				// Loads the next scene by build index.
				UnityEngine.Application.LoadLevelAsync(UnityEngine.Application.loadedLevel + 1);
			}
			if (this.reload.Raycast(rayo, out hit, 100))
			{
				this.StartCoroutine_Auto(this.camOut());
				this.shouldUpdate = false;
				UnityEngine.Application.LoadLevelAsync(UnityEngine.Application.loadedLevel);
			}
			if (this.menu.Raycast(rayo, out hit, 100))
			{
				this.StartCoroutine_Auto(this.camOut());
				this.shouldUpdate = false;
				UnityEngine.Application.LoadLevelAsync("Main_GUI");
			}
		}
	}
	/// <summary>
	/// Plays cameraTransitionIN backwards from its end on Plano1x1 and loadingMaya. It then lowers
	/// AudioListener.volume by 1 per second; from 1 this reaches 0 in about a second. The loop
	/// never exits on its own.
	/// </summary>
	public virtual System.Collections.IEnumerator camOut()
	{
		this.shouldUpdate = false;
		this.clickSound.Play();
		UnityEngine.GameObject camTransition = this.transform.Find("Plano1x1").gameObject;
		camTransition.active = true;
		((UnityEngine.Animation)camTransition.GetComponent(typeof(UnityEngine.Animation)))["cameraTransitionIN"].speed = -1;
		((UnityEngine.Animation)camTransition.GetComponent(typeof(UnityEngine.Animation)))["cameraTransitionIN"].normalizedTime = 1;
		((UnityEngine.Animation)camTransition.GetComponent(typeof(UnityEngine.Animation))).Play("cameraTransitionIN");
		camTransition = this.transform.Find("loadingMaya").gameObject;
		((UnityEngine.Renderer)camTransition.GetComponent(typeof(UnityEngine.Renderer))).enabled = true;
		((UnityEngine.Animation)camTransition.GetComponent(typeof(UnityEngine.Animation)))["cameraTransitionIN"].speed = -1;
		((UnityEngine.Animation)camTransition.GetComponent(typeof(UnityEngine.Animation)))["cameraTransitionIN"].normalizedTime = 1;
		((UnityEngine.Animation)camTransition.GetComponent(typeof(UnityEngine.Animation))).Play("cameraTransitionIN");
		camTransition.SetActiveRecursively(true);
		while (true)
		{
			UnityEngine.AudioListener.volume -= 1 * UnityEngine.Time.deltaTime;
			yield return null;
		}
	}
	public virtual void Main()
	{
	}
}
