/*
 * When a collider on layer 18 enters the trigger, this plays the fade plane's transition clip
 * backwards under the game camera, then loads the PROT_STAGE06a scene one second later.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ExitBeaGame : MonoBehaviour {
	public popUpTutorial mTrigger;
	
	public virtual void  OnTriggerEnter (Collider other){
		if(other.gameObject.layer == 18){
			StartCoroutine(mUpdate());			
		}	
	}
	
	public virtual IEnumerator  mUpdate (){
		((Renderer)GameObject.Find("00GameCamera/Plano1x1").GetComponent(typeof(Renderer))).enabled = true;
		Animation mAnim = (Animation)GameObject.Find("00GameCamera/Plano1x1").GetComponent(typeof(Animation));
	
		// Starting at normalizedTime 1 with speed -1 plays the clip from its end back to its
		// start.
		mAnim["cameraTransitionIN"].normalizedTime = 1;
		mAnim["cameraTransitionIN"].speed = -1;
		mAnim.Play("cameraTransitionIN");
	
		yield return new WaitForSeconds(1);
		
		Application.LoadLevel("PROT_STAGE06a");
	}
}
