/// <summary>
/// Runs a one-time tutorial when a collider on layer 18 first enters the trigger. It widens the
/// main camera's far clip plane, shows the tutorial GUI, puts the player's MayaController into
/// tutorial mode facing mayaLookAt, and moves the camera to lookAt. processDialog then types each
/// dialog string into the shared TextMesh through addText, advancing on a click. After the last
/// string, exitDialog restores the clip plane, camera, controller, GUI and look yaw, and starts
/// PaulFromA_to_B on this object if it has one.
/// </summary>
[System.Serializable]
public class popUpTutorialFlip : UnityEngine.MonoBehaviour{
	private MayaCamera mCamera;
	private ButtonCall gui;
	private MayaController maya;
	private UnityEngine.TextMesh tutoText;
	public string[] dialog;
	private bool inDialog;
	public UnityEngine.Transform lookAt;
	public UnityEngine.Transform mayaLookAt;
	public bool correctY;
	private bool once;
	private UnityEngine.AudioSource textSound;
	/// <summary>
	/// Called once for each accepted tap in processDialog; by default it only logs.
	/// </summary>
	public Boo.Lang.ICallable @delegate  = new LogClickCallable();
	private sealed class LogClickCallable : Boo.Lang.ICallable{
		public object Call(object[] args)
		{
			UnityEngine.Debug.Log("click");
			return null;
		}
	}
	public virtual void Start()
	{
		this.mCamera = ((MayaCamera)UnityEngine.Camera.mainCamera.GetComponent(typeof(MayaCamera)));
		this.gui = ((ButtonCall)UnityEngine.GameObject.Find("00GUIInGameCamera").GetComponent(typeof(ButtonCall)));
		this.maya = ((MayaController)UnityEngine.GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController)));
		this.tutoText = ((UnityEngine.TextMesh)UnityEngine.GameObject.Find("00GUIInGameCamera/TutoText_maya").GetComponent(typeof(UnityEngine.TextMesh)));
		this.textSound = ((UnityEngine.AudioSource)UnityEngine.GameObject.Find("00GameCamera/Sounds/TextSound").GetComponent(typeof(UnityEngine.AudioSource)));
	}
	public virtual System.Collections.IEnumerator OnTriggerEnter(UnityEngine.Collider other)
	{
		// once is set before the first yield, so a second collider entering during the waits below
		// also returns here.
		if (this.once)
		{
			yield break;
		}
		if (other.gameObject.layer == 18)
		{
			this.once = true;
			UnityEngine.Camera.mainCamera.farClipPlane = 150;
			UnityEngine.Debug.Log("entrando");
			this.tutoText.text = string.Empty;
			yield return new UnityEngine.WaitForSeconds(0.1f);
			this.StartCoroutine_Auto(this.gui.showTutorial());
			this.maya.enterTutorial(this.mayaLookAt);
			this.StartCoroutine_Auto(this.mCamera.changeTarget(this.lookAt));
			yield return new UnityEngine.WaitForSeconds(0.1f);
			// Sets the look target's local yaw to 34 degrees; exitDialog puts it back to 0.
			if (this.correctY)
			{
				UnityEngine.Vector3 euler = this.mayaLookAt.localEulerAngles;
				euler.y = 34;
				this.mayaLookAt.localEulerAngles = euler;
			}
			this.StartCoroutine_Auto(this.processDialog());
		}
	}
	public virtual void changeTarget(UnityEngine.Transform mTransform)
	{
		this.StartCoroutine_Auto(this.mCamera.changeTarget(mTransform));
	}
	public virtual System.Collections.IEnumerator processDialog()
	{
		// An empty dialog array returns at once, so exitDialog is not called.
		if (this.dialog.Length == 0)
		{
			yield break;
		}
		int numDialog = 0;
		float mTapTime = 0;
		this.inDialog = false;
		while (true)
		{
			// inDialog makes sure each line starts typing only once; a tap clears it so the next
			// line can start.
			if (!(this.inDialog) && this.dialog.Length > numDialog)
			{
				this.inDialog = true;
				// Only the first line waits 1 s before typing begins.
				if (numDialog == 0)
				{
					this.StartCoroutine_Auto(this.addText(this.dialog[numDialog], true));
				}
				else
				{
					this.StartCoroutine_Auto(this.addText(this.dialog[numDialog], false));
				}
			}
			// A tap counts only after more than 1 s of accumulated frame time since the start or
			// the last accepted tap. It is accepted even while the line is still typing.
			if (mTapTime > 1 && UnityEngine.Input.GetMouseButtonDown(0) && numDialog < this.dialog.Length)
			{
				this.@delegate.Call(new object[]{});
				mTapTime = 0;
				this.inDialog = false;
				numDialog++;
			}
			// With three lines, the third accepted tap makes numDialog 3 and ends the dialog.
			if (numDialog == this.dialog.Length)
			{
				this.StartCoroutine_Auto(this.exitDialog());
				yield break;
			}
			mTapTime += UnityEngine.Time.deltaTime;
			yield return null;
		}
	}
	public virtual System.Collections.IEnumerator exitDialog()
	{
		UnityEngine.Debug.Log("exitDialog");
		UnityEngine.Camera.mainCamera.farClipPlane = 80;
		this.tutoText.text = string.Empty;
		this.StartCoroutine_Auto(this.maya.exitTutorial());
		this.StartCoroutine_Auto(this.mCamera.changeToMaya());
		this.gui.unShowTutorial();
		UnityEngine.Vector3 euler = this.mayaLookAt.localEulerAngles;
		euler.y = 0;
		this.mayaLookAt.localEulerAngles = euler;
		if (((PaulFromA_to_B)this.GetComponent(typeof(PaulFromA_to_B))) != null)
		{
			this.StartCoroutine_Auto(((PaulFromA_to_B)this.GetComponent(typeof(PaulFromA_to_B))).startMoving());
		}
		yield return new UnityEngine.WaitForSeconds(1);
	}
	public virtual System.Collections.IEnumerator addText(string mNewText, bool wait)
	{
		this.tutoText.text = string.Empty;
		int i = 0;
		if (wait)
		{
			yield return new UnityEngine.WaitForSeconds(1);
		}
		while (i < mNewText.Length)
		{
			this.tutoText.text += mNewText[i];
			i++;
			this.textSound.Play();
			yield return new UnityEngine.WaitForSeconds(0.01f);
			// This stops an older addText when a newer one has cleared the text. For example, an
			// old run at i = 5 sees a length of 1 after the new run adds its first character, so
			// it stops.
			if (this.tutoText.text.Length < i)
			{
				yield break;
			}
		}
		yield break;
	}
	public virtual void Main()
	{
	}
}
