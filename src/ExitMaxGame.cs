/*
 * When a collider on layer 18 enters the trigger, this reverses the transition clip on the
 * animated fade plane, Plano1x1_anim, and loads PROT_STAGE04a two seconds later.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ExitMaxGame : MonoBehaviour {
	public popUpTutorial mTrigger;
	
	public virtual void  OnTriggerEnter (Collider other){
		if(other.gameObject.layer == 18){
			StartCoroutine(mUpdate());			
		}	
	}
		
	public virtual IEnumerator  mUpdate (){
		((Renderer)GameObject.Find("00GameCamera/Plano1x1_anim").GetComponent(typeof(Renderer))).enabled = true;
		Animation mAnim = (Animation)GameObject.Find("00GameCamera/Plano1x1_anim").GetComponent(typeof(Animation));
	
		// Reverse playback starts at normalizedTime 1 and runs toward the clip's start at speed
		// -1.
		mAnim["cameraTransitionIN"].normalizedTime = 1;
		mAnim["cameraTransitionIN"].speed = -1;
		mAnim.Play("cameraTransitionIN");
	
		yield return new WaitForSeconds(2);
		
		Application.LoadLevel("PROT_STAGE04a");
	}
}
