/*
 * Waits delay seconds, starts an async load of mLevel, turns off the in-game GUI camera and the
 * patrol camera, and plays the fade plane's cameraTransitionIN clip in reverse.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class loadLevelAnimAction : genericAnimAction 
{
	public string mLevel;
	private Camera mPatrol;
	public bool changeBuffer;
	public float delay;
	
	public virtual void Start ()
	{
		// Caches the camPatrol-tagged camera, so doAction needs Start to have run first.
		mPatrol = (Camera)GameObject.FindGameObjectWithTag("camPatrol").GetComponent(typeof(Camera));
	}
	
	
	public override IEnumerator doAction()
	{
		yield return new WaitForSeconds(delay);
		Application.LoadLevelAsync(mLevel);
		((Camera)GameObject.Find("00GUIInGameCamera").GetComponent(typeof(Camera))).enabled = false;
		mPatrol.enabled = false;
		GameObject.Find("00GameCamera").transform.GetChild(0).gameObject.active = true;
		((Renderer)GameObject.Find("00GameCamera/Plano1x1").GetComponent(typeof(Renderer))).enabled = true; // show the plane with which it have to fade.
		Animation mAnim = (Animation)GameObject.Find("00GameCamera/Plano1x1").GetComponent(typeof(Animation));
		// With normalizedTime set to 1 and speed set to -1, the clip plays backwards from its last
		// frame to its first.
		mAnim["cameraTransitionIN"].normalizedTime = 1;
		
		mAnim["cameraTransitionIN"].speed = -1;
		mAnim.Play("cameraTransitionIN");
		yield return null;
	}

}
