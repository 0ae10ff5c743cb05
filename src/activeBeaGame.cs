/*
 * activeBea reveals the fade plane under the game camera and plays its transition clip in reverse
 * from the end. After one second it loads the beaGame scene.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class activeBeaGame : MonoBehaviour {
	public popUpTutorial mTrigger;
	
	public virtual IEnumerator  activeBea (){
		((Renderer)GameObject.Find("00GameCamera/Plano1x1").GetComponent(typeof(Renderer))).enabled = true;
		Animation mAnim = (Animation)GameObject.Find("00GameCamera/Plano1x1").GetComponent(typeof(Animation));
	
		mAnim["cameraTransitionIN"].normalizedTime = 1;
		mAnim["cameraTransitionIN"].speed = -1;
		mAnim.Play("cameraTransitionIN");
	
		yield return new WaitForSeconds(1);
		
		Application.LoadLevel("beaGame");
	}
}
