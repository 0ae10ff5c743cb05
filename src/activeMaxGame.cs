/*
 * activeMax reveals the Plano1x1 plane under 00GameCamera and plays its cameraTransitionIN clip
 * backwards from the last frame. It loads maxGame one second later.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]

public class activeMaxGame : MonoBehaviour {
	
	public virtual IEnumerator activeMax () {
      	((Renderer)GameObject.Find("00GameCamera/Plano1x1").GetComponent(typeof(Renderer))).enabled= true;
      	
      	Animation mAnim = (Animation)GameObject.Find("00GameCamera/Plano1x1").GetComponent(typeof(Animation));
      	//cargo el ultimo estado de la animacion.
      	mAnim["cameraTransitionIN"].normalizedTime= 1;
      	mAnim["cameraTransitionIN"].speed = -1;
      	mAnim.Play("cameraTransitionIN");
      	
      	// The one-second wait is fixed and is not read from the clip's length.
      	yield return new WaitForSeconds(1);
      	Application.LoadLevel("maxGame");
	}

	public virtual void Main () {
	}
}
