/*
 * Runs a yes/no exit popup: after a 0.1 second delay it polls input each frame, quitting the
 * application on a Yes click and hiding itself on a No click or Escape, which also ends polling.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class popUpExitAndroid : MonoBehaviour
{
	public Collider yesCollider;
	public Collider noCollider;
	public Camera mCam;

	private AudioSource clickSound;
	private AudioSource backSound;

	public virtual void OnEnable()
	{
		StartCoroutine(_Start());
	}

	public virtual IEnumerator _Start()
	{
		// The sounds are looked up by scene path each time the popup opens, so both objects must
		// exist under AmbientSound.
		clickSound = (AudioSource) GameObject.Find("AmbientSound/click").GetComponent(typeof(AudioSource));
		backSound = (AudioSource) GameObject.Find("AmbientSound/back").GetComponent(typeof(AudioSource));
		yield return new WaitForSeconds(0.1f);
		while ( true )
		{	_Update();
			yield return null;
		}
	}
	public virtual void _Update()
	{
		if (( Input.GetKeyDown(KeyCode.Escape) ))
		{
			backSound.Play();
			gameObject.active = false;
		}
		if (Input.GetMouseButtonUp(0))
		{
			Vector2 screenRef = Input.mousePosition;

			float distance = 100f;
			var hit = new RaycastHit();
			Ray screenRay = mCam.ScreenPointToRay(screenRef);
			if (( yesCollider.Raycast(screenRay, out hit, distance) ))
			{
				Application.Quit();
				clickSound.Play();
			}
			if (( noCollider.Raycast(screenRay, out hit, distance) ))
			{
				gameObject.active = false;
				backSound.Play();
			}
		}
	}
	public virtual void Main()
	{
	}
}
