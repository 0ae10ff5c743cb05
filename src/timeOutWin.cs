/*
 * Runs a timeout screen: on enable it plays the camera transition animation backward to reveal the
 * screen, fades out the ambient sound, flags the player controller as in tutorial and disables two
 * other cameras, then polls input each frame. Escape or the menu collider loads Main_GUI, and the
 * reload collider reloads the current level. Each choice first runs camOut, which plays the
 * closing transition and lowers the global audio volume.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class timeOutWin : MonoBehaviour
{
	private Camera mCam;
	public Collider reload;
	public Collider menu;
	private bool shouldUpdate;
	
	private AudioSource clickSound;
	
	public timeOutWin()
	{
		shouldUpdate = true;
	}

	public virtual void OnEnable()
	{
		mCam = (Camera)GetComponent(typeof(Camera));
		StartCoroutine(plane());
	}

	public virtual IEnumerator plane()
	{
		Animation mAnim = (Animation)transform.Find("Plano1x1").GetComponent(typeof(Animation));
		// Starting at the end with speed -1 plays the clip in reverse; the loop waits until it is
		// 90 percent undone, then freezes it at 0.1.
		mAnim["cameraTransitionIN"].normalizedTime = 1f;
		mAnim["cameraTransitionIN"].speed = -1f;
		mAnim.Play("cameraTransitionIN");
		StartCoroutine(soundOut());
		while (mAnim["cameraTransitionIN"].normalizedTime > 0.1f)
		{
			yield return null;
		}
		mAnim["cameraTransitionIN"].speed = 0f;
		mAnim["cameraTransitionIN"].normalizedTime = 0.1f;
		((MayaController)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController))).inTutorial = true;
		((Camera)GameObject.Find("/00GUIInGameCamera").GetComponent(typeof(Camera))).enabled = false;
		((Camera)GameObject.Find("/00Camera_Patrol").GetComponent(typeof(Camera))).enabled = false;
		// The click sound is fetched before polling starts, so camOut, which is only started from
		// _Update, has it when it runs.
		clickSound = (AudioSource)GameObject.Find("00GameCamera/Sounds/click").GetComponent(typeof(AudioSource));
		while (shouldUpdate)
		{
			_Update();
			yield return null;
		}
	}

	public virtual IEnumerator soundOut()
	{
		AudioSource mAmbiet = (AudioSource)GameObject.Find("00GameCamera/Sounds/Ambient").GetComponent(typeof(AudioSource));
		// Volume falls by one unit per second, so a full-volume source is silent after about a
		// second, and then the sc10 sound plays.
		while (mAmbiet.volume > 0f)
		{
			mAmbiet.volume -= Time.deltaTime * 1f;
			yield return null;
		}
		((AudioSource)GameObject.Find("00GameCamera/Sounds/sc10").GetComponent(typeof(AudioSource))).Play();
	}

	public virtual void _Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			StartCoroutine(camOut());
			shouldUpdate = false;
			Application.LoadLevelAsync("Main_GUI");
		}
		if (Input.GetMouseButtonUp(0))
		{
			Vector2 point = Input.mousePosition;
			RaycastHit hit;
			Ray finalRay = mCam.ScreenPointToRay(point);
			if (reload.Raycast(finalRay, out hit, 100f))
			{
				StartCoroutine(camOut());
				// Clearing shouldUpdate ends the polling loop in plane after this frame.
				shouldUpdate = false;
				Application.LoadLevelAsync(Application.loadedLevel);
			}
			if (menu.Raycast(finalRay, out hit, 100f))
			{
				StartCoroutine(camOut());
				shouldUpdate = false;
				Application.LoadLevelAsync("Main_GUI");
			}
		}
	}

	public virtual IEnumerator camOut()
	{
		shouldUpdate = false;
		clickSound.Play();
		GameObject camTransition = transform.Find("Plano1x1").gameObject;
		camTransition.active = true;
		((Animation)camTransition.GetComponent(typeof(Animation)))["cameraTransitionIN"].speed = -1f;
		((Animation)camTransition.GetComponent(typeof(Animation))).Play("cameraTransitionIN");
		if (camTransition.transform.GetChildCount() > 0)
		{
			camTransition.transform.GetChild(0).gameObject.active = true;
		}
		while (true)
		{
			// This loop has no exit; it keeps lowering the global AudioListener volume by one unit
			// per second until the coroutine stops with its object.
			AudioListener.volume -= 1 * Time.deltaTime;
			yield return null;
		}
	}

	public virtual void Main()
	{
	}
}
