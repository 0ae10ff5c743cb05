/*
 * When a collider on layer 18 enters the trigger, this plays the fade plane's transition clip in
 * reverse, then loads the PROT_STAGE13a scene after one second.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ExitBengame : MonoBehaviour {
	public popUpTutorial mTrigger;
	
	public virtual void  OnTriggerEnter (Collider other){
		if(other.gameObject.layer == 18){
			StartCoroutine(mUpdate());			
		}	
	}
	
	public virtual IEnumerator  mUpdate (){
		((Renderer)GameObject.Find("00GameCamera/Plano1x1").GetComponent(typeof(Renderer))).enabled = true;
		Animation mAnim = (Animation)GameObject.Find("00GameCamera/Plano1x1").GetComponent(typeof(Animation));
	
		// A reverse run begins at the clip's last frame (normalizedTime 1) and moves toward 0 at
		// speed -1.
		mAnim["cameraTransitionIN"].normalizedTime = 1;
		mAnim["cameraTransitionIN"].speed = -1;
		mAnim.Play("cameraTransitionIN");
	
		yield return new WaitForSeconds(1);
		
		Application.LoadLevel("PROT_STAGE13a");
	}
}
