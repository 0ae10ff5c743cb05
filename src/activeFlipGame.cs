/*
 * Coroutine that runs the same reversed camera transition on the overlay plane, then loads the
 * FlipGame scene one second later.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class activeFlipGame : MonoBehaviour {
	
	public popUpTutorial mTrigger;

	public virtual  IEnumerator activeFlip (){
		//play camera Transition
		GameObject.Find ("00GameCamera/Plano1x1").GetComponent<Renderer> ().enabled = true;
		Animation mAnim = GameObject.Find("00GameCamera/Plano1x1").GetComponent<Animation>();
		mAnim["cameraTransitionIN"].normalizedTime = 1;
		mAnim["cameraTransitionIN"].speed = -1;
		mAnim.Play("cameraTransitionIN");
		// The one-second wait lets the reversed transition play before the scene is replaced.
		yield return new WaitForSeconds(1f);
		
		//load next level
		Application.LoadLevel("FlipGame");
	}
	
	public virtual  void Main (){
	
	}
}
