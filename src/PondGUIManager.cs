/*
 * Runs a five-stage selection screen. On enable it shows a lock over each stage whose progress
 * value is -1 and shows up to three stars per stage by that value, then polls input every frame
 * from a coroutine. A click on an unlocked stage's collider starts loading that stage's scene in
 * the background and plays the outgoing camera transition, which also stops input polling. The
 * back collider or Escape reactivates the main environment and hides this screen. Progress is read
 * from the GameGlobal singleton on each enable and click.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PondGUIManager : MonoBehaviour

{
	private Camera mCam;
	public Collider backCollider;
	public Collider stage01c;
	public Collider stage02c;
	public Collider stage03c;
	public Collider stage04c;
	public Collider stage05c;
	public GameObject mainEnviro;
	public GameObject camTransition;

	private AudioSource clickSound;
	private AudioSource backSound;

	/// <summary>
	/// Star objects indexed [stage, slot], five stages by three slots, filled from fixed scene
	/// paths in OnEnable; a missing path leaves null and the reset loop below then throws.
	/// </summary>
	private GameObject[,] stars;

	// Lock Stages Beginning

	private Renderer locked01;
	private Renderer locked02;
	private Renderer locked03;
	private Renderer locked04;
	private Renderer locked05;
	/// <summary>
	/// Keeps the polling loop in _Start running; disableColliders clears it so no clicks are read
	/// once a stage has been chosen.
	/// </summary>
	private bool shouldUpdate = true;

	public virtual void OnEnable()
	{
		// Lock Stages Beginning

		locked01 = (Renderer) transform.Find("locked01").GetComponent(typeof(Renderer));
		locked02 = (Renderer) transform.Find("locked02").GetComponent(typeof(Renderer));
		locked03 = (Renderer) transform.Find("locked03").GetComponent(typeof(Renderer));
		locked04 = (Renderer) transform.Find("locked04").GetComponent(typeof(Renderer));
		locked05 = (Renderer) transform.Find("locked05").GetComponent(typeof(Renderer));

		// All locks are hidden first so a stage unlocked since the last enable loses its lock; a
		// progress value of exactly -1 then marks a stage locked.
		locked01.enabled = false;
		locked02.enabled = false;
		locked03.enabled = false;
		locked04.enabled = false;
		locked05.enabled = false;

		if (( GameGlobal.GetInstance().mGameProgress.level06 == -1 ))
		{
			locked01.enabled = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.level07 == -1 ))
		{
			locked02.enabled = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.level08 == -1 ))
		{
			locked03.enabled = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.level09 == -1 ))
		{
			locked04.enabled = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.level10 == -1 ))
		{
			locked05.enabled = true;
		}
		// Lock Stages End

		stars = new GameObject[5, 3];
		stars[0, 0] = ((GameObject) GameObject.Find("ThePond/MEADOW_SELECT/MEADOW_1/Star01/Star_01"));
		stars[0, 1] = ((GameObject) GameObject.Find("ThePond/MEADOW_SELECT/MEADOW_1/Star002/Star_002"));
		stars[0, 2] = ((GameObject) GameObject.Find("ThePond/MEADOW_SELECT/MEADOW_1/Star003/Star_003"));
		stars[1, 0] = ((GameObject) GameObject.Find("ThePond/MEADOW_SELECT/MEADOW2/Star004/Star_004"));
		stars[1, 1] = ((GameObject) GameObject.Find("ThePond/MEADOW_SELECT/MEADOW2/Star005/Star_005"));
		stars[1, 2] = ((GameObject) GameObject.Find("ThePond/MEADOW_SELECT/MEADOW2/Star006/Star_006"));
		stars[2, 0] = ((GameObject) GameObject.Find("ThePond/MEADOW_SELECT/MEADOW3/Star008/Star_008"));
		stars[2, 1] = ((GameObject) GameObject.Find("ThePond/MEADOW_SELECT/MEADOW3/Star007/Star_007"));
		stars[2, 2] = ((GameObject) GameObject.Find("ThePond/MEADOW_SELECT/MEADOW3/Star009/Star_009"));
		stars[3, 0] = ((GameObject) GameObject.Find("ThePond/MEADOW_SELECT/MEADOW4/Star010/Star_010"));
		stars[3, 1] = ((GameObject) GameObject.Find("ThePond/MEADOW_SELECT/MEADOW4/Star011/Star_011"));
		stars[3, 2] = ((GameObject) GameObject.Find("ThePond/MEADOW_SELECT/MEADOW4/Star012/Star_012"));
		stars[4, 0] = ((GameObject) GameObject.Find("ThePond/MEADOW_SELECT/MEADOW5/Star013/Star_013"));
		stars[4, 1] = ((GameObject) GameObject.Find("ThePond/MEADOW_SELECT/MEADOW5/Star015/Star_015"));
		stars[4, 2] = ((GameObject) GameObject.Find("ThePond/MEADOW_SELECT/MEADOW5/Star014/Star_014"));
		// Every star is reset to a fixed local y and deactivated, so only those re-enabled by the
		// checks below are shown.
		for (var stage = 0; stage < 5; stage += 1)
		{
			for (var star = 0; star < 3; star += 1)
			{
				var pos = stars[stage, star].transform.localPosition;
				pos.y = -0.1652139f;
				stars[stage, star].transform.localPosition = pos;
				stars[stage, star].active = false;
			}
		}
		// Each of a stage's three stars needs its value to reach 1, 2 or 3. Example: level07 == 2
		// shows stars[1,1] and stars[1,2] but not stars[1,0]; a value of 0 or -1 shows none.
		if (( GameGlobal.GetInstance().mGameProgress.level06 >= 3 ))
		{
			stars[0, 0].active = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.level06 >= 1 ))
		{
			stars[0, 1].active = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.level06 >= 2 ))
		{
			stars[0, 2].active = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.level07 >= 3 ))
		{
			stars[1, 0].active = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.level07 >= 2 ))
		{
			stars[1, 1].active = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.level07 >= 1 ))
		{
			stars[1, 2].active = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.level08 >= 3 ))
		{
			stars[2, 0].active = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.level08 >= 2 ))
		{
			stars[2, 1].active = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.level08 >= 1 ))
		{
			stars[2, 2].active = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.level09 >= 3 ))
		{
			stars[3, 0].active = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.level09 >= 1 ))
		{
			stars[3, 1].active = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.level09 >= 2 ))
		{
			stars[3, 2].active = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.level10 >= 2 ))
		{
			stars[4, 0].active = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.level10 >= 1 ))
		{
			stars[4, 1].active = true;
		}
		if (( GameGlobal.GetInstance().mGameProgress.level10 >= 3 ))
		{
			stars[4, 2].active = true;
		}
		// Both sounds are found by scene path, so the objects must exist under AmbientSound or
		// GetComponent is called on null and throws.
		clickSound = (AudioSource) GameObject.Find("AmbientSound/click").GetComponent(typeof(AudioSource));
		backSound = (AudioSource) GameObject.Find("AmbientSound/back").GetComponent(typeof(AudioSource));
		mCam = (Camera) GetComponent(typeof(Camera));
		// Input is read from this coroutine rather than Update, so clearing shouldUpdate or
		// deactivating the object ends it.
		StartCoroutine(_Start());
	}

	public virtual IEnumerator _Start()
	{
		// Ignoring input for the first 0.1 seconds keeps a release left over from the click that
		// opened this screen from being read as a choice here.
		yield return new WaitForSeconds(0.1f);
		while ( shouldUpdate )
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

			// Collider.Raycast tests only that one collider and ignores every other object, so
			// nothing in front can block a button; the ray is limited to 100 units, and each
			// button is tested in turn.
			float distance = 100f;
			var hit = new RaycastHit();
			Ray screenRay = mCam.ScreenPointToRay(screenRef);
			if (( stage01c.Raycast(screenRay, out hit, distance) ))
			{
				// A locked stage returns at once, so the remaining checks of this frame, including
				// back, are skipped.
				if (( GameGlobal.GetInstance().mGameProgress.level06 == -1 )) { return;  }
				clickSound.Play();
				hit.collider.enabled = false;
				// The scene loads in the background while this screen keeps running; camOut runs
				// up to its first yield at once, so polling and all buttons are off before _Update
				// returns.
				Application.LoadLevelAsync("PROT_STAGE06");
				StartCoroutine(camOut());
			}
			if (( stage02c.Raycast(screenRay, out hit, distance) ))
			{
				if (( GameGlobal.GetInstance().mGameProgress.level07 == -1 )) { return;  }
				clickSound.Play();
				hit.collider.enabled = false;
				Application.LoadLevelAsync("PROT_STAGE07");
				StartCoroutine(camOut());
			}
			if (( stage03c.Raycast(screenRay, out hit, distance) ))
			{
				if (( GameGlobal.GetInstance().mGameProgress.level08 == -1 )) { return;  }
				clickSound.Play();
				hit.collider.enabled = false;
				Application.LoadLevelAsync("PROT_STAGE08");
				StartCoroutine(camOut());
			}
			if (( stage04c.Raycast(screenRay, out hit, distance) ))
			{
				if (( GameGlobal.GetInstance().mGameProgress.level09 == -1 )) { return;  }
				clickSound.Play();
				hit.collider.enabled = false;
				Application.LoadLevelAsync("PROT_STAGE09");
				StartCoroutine(camOut());
			}
			if (( stage05c.Raycast(screenRay, out hit, distance) ))
			{
				if (( GameGlobal.GetInstance().mGameProgress.level10 == -1 )) { return;  }
				clickSound.Play();
				hit.collider.enabled = false;
				Application.LoadLevelAsync("PROT_STAGE10");
				StartCoroutine(camOut());
			}
			if (( backCollider.Raycast(screenRay, out hit, distance) ))
			{
				StartCoroutine(backFunction());
				backSound.Play();
			}
		}
	}

	public virtual void disableColliders()
	{
		shouldUpdate = false;
		backCollider.enabled = false;
		stage01c.enabled = false;
		stage02c.enabled = false;
		stage03c.enabled = false;
		stage04c.enabled = false;
		stage05c.enabled = false;
	}

	public virtual IEnumerator camOut()
	{
	disableColliders();
	// Children 0 and 2 play cameraTransitionIN backwards: speed -1 with normalizedTime 1 starts at
	// the last frame, and both must be set before Play. Child 1 is only activated, so
	// camTransition needs at least three children.
	camTransition.active = true;
	((Animation) camTransition.transform.GetChild(0).GetComponent(typeof(Animation)))["cameraTransitionIN"].speed =  - 1;
	((Animation) camTransition.transform.GetChild(0).GetComponent(typeof(Animation)))["cameraTransitionIN"].normalizedTime = 1;
	((Animation) camTransition.transform.GetChild(0).GetComponent(typeof(Animation))).Play("cameraTransitionIN");
	camTransition.transform.GetChild(2).gameObject.active = true;
	((Animation) camTransition.transform.GetChild(2).GetComponent(typeof(Animation)))["cameraTransitionIN"].speed =  - 1;
	((Animation) camTransition.transform.GetChild(2).GetComponent(typeof(Animation)))["cameraTransitionIN"].normalizedTime = 1;
	((Animation) camTransition.transform.GetChild(2).GetComponent(typeof(Animation))).Play("cameraTransitionIN");
	camTransition.transform.GetChild(1).gameObject.active = true;
	// The loop has no exit of its own; it lowers the global listener volume by one unit per
	// second, about 0.017 per frame at 60 fps, so a volume of 1 fades out in roughly one second.
	while ( true )
	{	AudioListener.volume = AudioListener.volume -  1 * Time.deltaTime;
		yield return null;
	}
	}

	/// <summary>
	/// Switching camTransition off and back on a frame later makes its scripts run OnEnable again.
	/// The main environment is then shown and every star reactivated, and deactivating this object
	/// last also stops its coroutines, including the polling loop.
	/// </summary>
	public virtual IEnumerator backFunction()
	{
	camTransition.active = false;
	yield return null;
	camTransition.active = true;
	mainEnviro.active = true;
	yield return null;
	for (var stage = 0; stage < 5; stage += 1)
	{
		for (var star = 0; star < 3; star += 1)
		{
			stars[stage, star].active = true;
		}
	}
	gameObject.active = false;
	}

	public virtual void Main()
	{
	}
}
