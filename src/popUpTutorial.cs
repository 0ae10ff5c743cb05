/*
 * Runs an in-world tutorial dialog, started either when a layer-18 collider enters the trigger or,
 * on replays, when the player stands near mayaLookAt and presses the tutorial button. Either start
 * hides the FacingCamera renderers, shortens the camera's far clip, hands the character and camera
 * to the tutorial targets, and launches processDialog. That coroutine types each translated line
 * through addText, then exitDialog undoes those changes. inTutorial blocks overlapping runs, and
 * numTutos gates replays in secondTime. Start must run first, since it fetches the shared camera,
 * GUI, character, text and sound references.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class popUpTutorial : MonoBehaviour{
	
	private MayaCamera mCamera;
	private ButtonCall gui;
	private MayaController maya;
	private TextMesh tutoText;
	
	public string[] dialog;
	/// <summary>
	/// False means the current line has not been started yet; processDialog sets it true when it
	/// starts addText and false on each advance.
	/// </summary>
	private bool inDialog;
	private bool inTutorial;
	public Transform lookAt;
	public Transform mayaLookAt;
	public bool correctY;
	/// <summary>
	/// Set on the first trigger entry and never cleared, so the trigger path runs at most once per
	/// component; later runs go through showTutorial.
	/// </summary>
	private bool once;
	/// <summary>
	/// Only compared against zero: secondTime offers replays once any tutorial has started.
	/// </summary>
	private int numTutos;
	private AudioSource textSound;
	
	public System.Boolean shouldRepeat = true;
	public delegate void LoadDelegate(); 
	public LoadDelegate delegateTrigger = delegate{};
	public LoadDelegate @delegate = delegate{};
	
	private TextMesh tutoTextPreLoad;
	private bool preLoad;
	
	/// <summary>
	/// Captured at tutorial start so exitDialog re-enables renderers on exactly the objects that
	/// were hidden.
	/// </summary>
	private FacingCamera[] guiTexts;
	
	
	public virtual void Start(){
		mCamera = (MayaCamera) Camera.mainCamera.GetComponent(typeof(MayaCamera));
		gui = (ButtonCall) GameObject.Find("00GUIInGameCamera").GetComponent(typeof(ButtonCall));
		maya = (MayaController) GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController));
		tutoText = (TextMesh) GameObject.Find("00GUIInGameCamera/TutoText_maya").GetComponent(typeof(TextMesh));
		textSound = (AudioSource) GameObject.Find("00GameCamera/Sounds/TextSound").GetComponent(typeof(AudioSource));
		
		GameObject original = GameObject.Find("00GUIInGameCamera/TutoText_maya");
		// The copy, on layer 10, is offset 100 units in local z and y, and every translated dialog
		// line is appended to its text in Start.
		GameObject preLoader = (GameObject) Object.Instantiate(original, original.transform.position, original.transform.rotation);
		preLoader.layer = 10;
		preLoader.transform.GetChild(0).gameObject.layer = 10;
		
		
		Vector3 preLoadPosition = preLoader.transform.localPosition;
		preLoadPosition.z += 100;
		preLoader.transform.localPosition = preLoadPosition;
		// The position is read back between the two edits; the net offset is +100 on both z and y.
		preLoadPosition = preLoader.transform.localPosition;
		preLoadPosition.y += 100;
		preLoader.transform.localPosition = preLoadPosition;
		tutoTextPreLoad = (TextMesh) preLoader.GetComponent(typeof(TextMesh));
		tutoTextPreLoad.text = "test";
		
		preLoad = true;
		
		if(preLoad){
			for(int i = 0; i < dialog.Length; i++)
				tutoTextPreLoad.text += GameGlobal.GetInstance().mTranslate.translate(dialog[i]);
		}
		
		if(shouldRepeat)	StartCoroutine( secondTime() );
	}
	
	public virtual IEnumerator OnTriggerEnter(Collider other)
	{
		// Colliders on any other layer are ignored.
		if(other.gameObject.layer == 18){
			if(once)	yield break;
			if(inTutorial)	yield break;
			
			inTutorial = true;
			
			numTutos++;
			
			once = true;
			
			// Hides the renderer of each FacingCamera and of its first child, where present.
			guiTexts = FindObjectsOfType(typeof(FacingCamera)) as FacingCamera[];
			
			for(int i = 0;i<guiTexts.Length;i++){
				if(guiTexts[i].transform.GetComponent(typeof(Renderer)))
					((Renderer) guiTexts[i].transform.GetComponent(typeof(Renderer))).enabled = false;
				if(guiTexts[i].transform.childCount > 0)
					if(guiTexts[i].transform.GetChild(0).GetComponent(typeof(Renderer)))		((Renderer) guiTexts[i].transform.GetChild(0).GetComponent(typeof(Renderer))).enabled = false;
			}
			
			// Set to 150 for the tutorial; exitDialog sets it to 80.
			Camera.mainCamera.farClipPlane = 150;
			
			if(GameObject.Find("00GameCamera/Sounds/tipNotify"))	(GameObject.Find("00GameCamera/Sounds/tipNotify").GetComponent(typeof(AudioSource)) as AudioSource).Play();
			
			tutoText.text = "";
			
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(gui.showTutorial());
			maya.enterTutorial(mayaLookAt);
			StartCoroutine(mCamera.changeTarget(lookAt));
			
			yield return new WaitForSeconds(0.1f);
			
			// Forces a local yaw of 34 degrees after the camera retarget starts; exitDialog resets
			// it to 0.
			if(correctY){
				Vector3 euler = mayaLookAt.localEulerAngles;
				euler.y = 34;
				mayaLookAt.localEulerAngles = euler;
			}
			
			StartCoroutine(processDialog());
			delegateTrigger();
		}
	}
	
	/// <summary>
	/// Distances are squared, so 30 means about 5.48 units. At exactly 30 neither inner loop runs,
	/// so the collider is enabled and then disabled again.
	/// </summary>
	public virtual IEnumerator secondTime(){
		
		float mDistance;
		
		while(true){
			if(numTutos > 0){
				mDistance = ((maya.transform.position) - (mayaLookAt.position)).sqrMagnitude;
				
				// Polls every 0.5 s while the player is far away.
				while(mDistance > 30){
					mDistance = ((maya.transform.position) - (mayaLookAt.position)).sqrMagnitude;
					yield return new WaitForSeconds(0.5f);
				}
				
				gui.tutoCollider.gameObject.active = true;
				while(mDistance < 30){
					mDistance = ((maya.transform.position) - (mayaLookAt.position)).sqrMagnitude;
					
					// The flag is cleared before starting, so one press starts one showTutorial;
					// presses made during a run are dropped by its inTutorial check.
					if(gui.tutoPressed){
						gui.tutoPressed = false;
						StartCoroutine(showTutorial());
					}
					
					yield return null;
				}

				gui.tutoCollider.gameObject.active = false;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Same steps as the trigger path, but without the layer and once checks, so it can replay any
	/// number of times.
	/// </summary>
	public virtual IEnumerator showTutorial()
	{
		if(inTutorial)	yield break;
		inTutorial = true;
		
		numTutos++;
		
		guiTexts = FindObjectsOfType(typeof(FacingCamera)) as FacingCamera[];
		
		for(int i = 0;i<guiTexts.Length;i++){
			if(guiTexts[i].transform.GetComponent(typeof(Renderer)))
				((Renderer) guiTexts[i].transform.GetComponent(typeof(Renderer))).enabled = false;
			if(guiTexts[i].transform.childCount > 0)
				if(guiTexts[i].transform.GetChild(0).GetComponent(typeof(Renderer)))		((Renderer) guiTexts[i].transform.GetChild(0).GetComponent(typeof(Renderer))).enabled = false;
		}
		
		Camera.mainCamera.farClipPlane = 150;
		
		if(GameObject.Find("00GameCamera/Sounds/tipNotify"))	(GameObject.Find("00GameCamera/Sounds/tipNotify").GetComponent(typeof(AudioSource)) as AudioSource).Play();
		
        tutoText.text = "";

        yield return new WaitForSeconds(0.1f);

        StartCoroutine(gui.showTutorial());
        maya.enterTutorial(mayaLookAt);
        StartCoroutine(mCamera.changeTarget(lookAt));

        yield return new WaitForSeconds(0.1f);

        if (correctY) {
            Vector3 euler = mayaLookAt.localEulerAngles;
            euler.y = 34;
            mayaLookAt.localEulerAngles = euler;
        }

        StartCoroutine(processDialog());
        delegateTrigger();
    }

    public virtual void changeTarget(Transform mTransform) {
        StartCoroutine(mCamera.changeTarget(mTransform));
    }
	
	public virtual IEnumerator processDialog(){
		if(dialog.Length == 0)	yield break;
		
		int numDialog = 0;
		float mTapTime = 0;
		inDialog = false;
		
		while(true){
			if(!inDialog && dialog.Length > numDialog){
				inDialog = true;
				
				if(numDialog == 0)	StartCoroutine(addText(GameGlobal.GetInstance().mTranslate.translate(dialog[numDialog]),true));
				else			StartCoroutine(addText(GameGlobal.GetInstance().mTranslate.translate(dialog[numDialog]),false));
			}
			
			if(mTapTime > 1 && Input.anyKeyDown && numDialog < dialog.Length){
				@delegate();
				
				mTapTime = 0;
				inDialog = false;
				numDialog++;
			}
			
			if(numDialog == dialog.Length){
				StartCoroutine(exitDialog());
				yield break;
			}
			
			mTapTime += Time.deltaTime;
			
			yield return null;
		}
	}
	
	/// <summary>
	/// inTutorial stays true for 3 s after exit, so a replay press in that window is ignored.
	/// </summary>
	public virtual IEnumerator exitDialog(){
		Camera.mainCamera.farClipPlane = 80;
		
		tutoText.text = "";
		
		StartCoroutine(maya.exitTutorial());
		StartCoroutine(mCamera.changeToMaya());
		gui.unShowTutorial();
		Vector3 euler = mayaLookAt.localEulerAngles;
		euler.y = 0;
		mayaLookAt.localEulerAngles = euler;
		
		// Looks for a PaulFromA_to_B component on this object and starts its movement if one is
		// present.
		if(GetComponent("PaulFromA_to_B"))	StartCoroutine( (GetComponent("PaulFromA_to_B") as PaulFromA_to_B).startMoving() );
		
		for(int i = 0;i<guiTexts.Length;i++){
			if(guiTexts[i].transform.GetComponent(typeof(Renderer)))
				((Renderer) guiTexts[i].transform.GetComponent(typeof(Renderer))).enabled = true;
			if(guiTexts[i].transform.childCount > 0)
				if(guiTexts[i].transform.GetChild(0).GetComponent(typeof(Renderer)))		((Renderer) guiTexts[i].transform.GetChild(0).GetComponent(typeof(Renderer))).enabled = true;
		}
		
		yield return new WaitForSeconds(3);
		inTutorial = false;
	}
	
	/// <summary>
	/// Types one character every 0.01 s and plays the text sound for each; wait adds a 1 s pause,
	/// used only for the first line.
	/// </summary>
	public virtual IEnumerator addText(string mNewText, bool wait){
		tutoText.text = "";
		int i = 0;
		if(wait)	yield return new WaitForSeconds(1);
		while(i < mNewText.Length){
			tutoText.text += mNewText[i];
			i++;
			textSound.Play();
			yield return new WaitForSeconds(.01f);
			
			// A new line clears tutoText, so its length falls below i; this stops an older
			// typing coroutine once the next line has started.
			if(tutoText.text.Length < i) yield break;
		}
	}
}
