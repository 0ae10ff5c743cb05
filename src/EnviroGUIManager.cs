/*
 * Drives an environment-selection screen: on enable it shows or hides lock overlays based on saved
 * level progress, totals stars into a text label, then polls clicks and Escape each frame. A click
 * on an unlocked environment's collider, or on the back collider, starts a coroutine. That
 * coroutine restarts the camera transition object, activates the chosen target object and then
 * deactivates this object, which ends its polling coroutine until the next OnEnable.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EnviroGUIManager : MonoBehaviour
{
	/// <summary>
	/// Camera on this object; screen clicks are turned into rays through it.
	/// </summary>
	private Camera mCam;
	public Collider backCollider;
	public Collider enviro01c;
	public Collider enviro02c;
	public Collider enviro03c;
	public GameObject mainEnviro;
	public GameObject enviro01;
	public GameObject enviro02;
	public GameObject enviro03;
	public GameObject camTransition;
	
	private AudioSource clickSound;
	private AudioSource backSound;
	
	public GameObject corteza01;
	public GameObject corteza02;
	public GameObject corteza03;
	public GameObject candado01;
	public GameObject candado02;
	public GameObject candado03;
	
	public TextMesh startsTexts;
	
	public EnviroGUIManager()
	{
	}

	public virtual void OnEnable()
	{
		clickSound = (AudioSource)GameObject.Find("AmbientSound/click").GetComponent(typeof(AudioSource));
		backSound = (AudioSource)GameObject.Find("AmbientSound/back").GetComponent(typeof(AudioSource));
		mCam = (Camera)GetComponent(typeof(Camera));
		// Every overlay starts shown, and the branch below hides a subset chosen by the furthest
		// tier whose progress value is 0 or more. Example: level06 = 0 and level11 = -1 takes the
		// middle branch, hiding corteza02, candado01 and candado02 while corteza01, corteza03 and
		// candado03 stay visible.
		corteza01.active = true;
		corteza02.active = true;
		corteza03.active = true;
		candado01.active = true;
		candado02.active = true;
		candado03.active = true;
		if (GameGlobal.GetInstance().mGameProgress.level11 >= 0)
		{
			corteza03.active = false;
			candado01.active = false;
			candado02.active = false;
			candado03.active = false;
		}
		else
		{
			if (GameGlobal.GetInstance().mGameProgress.level06 >= 0)
			{
				corteza02.active = false;
				candado01.active = false;
				candado02.active = false;
			}
			else
			{
				corteza01.active = false;
				candado01.active = false;
			}
		}
		// Only positive per-level values are added, so negative and zero entries contribute
		// nothing; for instance level01 = 3, level02 = 2 and the rest at 0 or -1 gives "5 / 45".
		int gameStars = 0;
		if (GameGlobal.GetInstance().mGameProgress.level01 > 0)
		{
			gameStars += GameGlobal.GetInstance().mGameProgress.level01;
		}
		if (GameGlobal.GetInstance().mGameProgress.level02 > 0)
		{
			gameStars += GameGlobal.GetInstance().mGameProgress.level02;
		}
		if (GameGlobal.GetInstance().mGameProgress.level03 > 0)
		{
			gameStars += GameGlobal.GetInstance().mGameProgress.level03;
		}
		if (GameGlobal.GetInstance().mGameProgress.level04 > 0)
		{
			gameStars += GameGlobal.GetInstance().mGameProgress.level04;
		}
		if (GameGlobal.GetInstance().mGameProgress.level05 > 0)
		{
			gameStars += GameGlobal.GetInstance().mGameProgress.level05;
		}
		if (GameGlobal.GetInstance().mGameProgress.level06 > 0)
		{
			gameStars += GameGlobal.GetInstance().mGameProgress.level06;
		}
		if (GameGlobal.GetInstance().mGameProgress.level07 > 0)
		{
			gameStars += GameGlobal.GetInstance().mGameProgress.level07;
		}
		if (GameGlobal.GetInstance().mGameProgress.level08 > 0)
		{
			gameStars += GameGlobal.GetInstance().mGameProgress.level08;
		}
		if (GameGlobal.GetInstance().mGameProgress.level09 > 0)
		{
			gameStars += GameGlobal.GetInstance().mGameProgress.level09;
		}
		if (GameGlobal.GetInstance().mGameProgress.level10 > 0)
		{
			gameStars += GameGlobal.GetInstance().mGameProgress.level10;
		}
		if (GameGlobal.GetInstance().mGameProgress.level11 > 0)
		{
			gameStars += GameGlobal.GetInstance().mGameProgress.level11;
		}
		if (GameGlobal.GetInstance().mGameProgress.level12 > 0)
		{
			gameStars += GameGlobal.GetInstance().mGameProgress.level12;
		}
		if (GameGlobal.GetInstance().mGameProgress.level13 > 0)
		{
			gameStars += GameGlobal.GetInstance().mGameProgress.level13;
		}
		if (GameGlobal.GetInstance().mGameProgress.level14 > 0)
		{
			gameStars += GameGlobal.GetInstance().mGameProgress.level14;
		}
		if (GameGlobal.GetInstance().mGameProgress.level15 > 0)
		{
			gameStars += GameGlobal.GetInstance().mGameProgress.level15;
		}
		startsTexts.text = gameStars + " / 45";
		StartCoroutine(_Start());
	}

	public virtual IEnumerator _Start()
	{
		// Short delay before polling starts, then _Update runs once per frame for as long as this
		// object stays active.
		yield return new WaitForSeconds(0.1f);
		while (true)
		{
			_Update();
			yield return null;
		}
	}

	public virtual void _Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			StartCoroutine(backFunction());
			backSound.Play();
		}
		if (Input.GetMouseButtonUp(0))
		{
			Vector2 point = Input.mousePosition;
			RaycastHit hit;
			Ray finalRay = mCam.ScreenPointToRay(point);
			// All four colliders are tested against the same ray within 100 units; a hit on an
			// environment whose gating level is -1 returns at once, so the checks after it are
			// skipped for that click.
			if (enviro01c.Raycast(finalRay, out hit, 100f))
			{
				StartCoroutine(enviro01F());
				clickSound.Play();
			}
			if (enviro02c.Raycast(finalRay, out hit, 100f))
			{
				if (GameGlobal.GetInstance().mGameProgress.level06 == -1)
				{
					return;
				}
				StartCoroutine(enviro02F());
				clickSound.Play();
			}
			if (enviro03c.Raycast(finalRay, out hit, 100f))
			{
				if (GameGlobal.GetInstance().mGameProgress.level11 == -1)
				{
					return;
				}
				StartCoroutine(enviro03F());
				clickSound.Play();
			}
			if (backCollider.Raycast(finalRay, out hit, 100f))
			{
				StartCoroutine(backFunction());
				backSound.Play();
			}
		}
	}

	public virtual IEnumerator backFunction()
	{
		// Turning the transition object off and back on one frame later makes Unity run its
		// OnEnable again, restarting it; this object is deactivated one frame after the target is
		// shown, which also stops its coroutines.
		camTransition.active = false;
		yield return null;
		camTransition.active = true;
		mainEnviro.active = true;
		yield return null;
		gameObject.active = false;
	}

	public virtual IEnumerator enviro01F()
	{
		// Same sequence as backFunction, with enviro01 as the target.
		camTransition.active = false;
		yield return null;
		camTransition.active = true;
		enviro01.active = true;
		yield return null;
		gameObject.active = false;
	}

	public virtual IEnumerator enviro02F()
	{
		// Same sequence, with enviro02 as the target.
		camTransition.active = false;
		yield return null;
		camTransition.active = true;
		enviro02.active = true;
		yield return null;
		gameObject.active = false;
	}

	public virtual IEnumerator enviro03F()
	{
		// Same sequence, with enviro03 as the target.
		camTransition.active = false;
		yield return null;
		camTransition.active = true;
		enviro03.active = true;
		yield return null;
		gameObject.active = false;
	}

	public virtual void Main()
	{
	}
}
