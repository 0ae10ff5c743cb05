/*
 * Four trigger components share one scene-exit sequence and differ only in the scene they open.
 * When a collider on layer 18 enters, they disable the 00GUIInGameCamera and camPatrol cameras and
 * activate the first child of 00GameCamera. They then reveal its Plano1x1 plane and play
 * cameraTransitionIN backwards from its last frame. The target scene loads one second later.
 * mPatrol must be found in Start before any trigger fires.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Opens 99FinalBoss_Bird_CUTSCENE. The three classes below repeat this code with their own scene,
/// so a change to the sequence must be made in all four.
/// </summary>
[System.Serializable]
public class toFinalBossBi : MonoBehaviour {
	public popUpTutorial mTrigger;
	private Camera mPatrol;
	
	public virtual void Start(){
		// Throws in Start if no active object carries the camPatrol tag, since
		// FindGameObjectWithTag then returns null.
		mPatrol = (Camera)GameObject.FindGameObjectWithTag("camPatrol").GetComponent(typeof(Camera));
	}
	public virtual void OnTriggerEnter (Collider other){
		// Every entry by a layer-18 collider starts its own coroutine, so a second entry within
		// the wait runs the sequence again.
		if(other.gameObject.layer == 18)
			StartCoroutine(mUpdate());
	}
	public virtual IEnumerator mUpdate(){
		//oculto la camara
		((Camera)GameObject.Find("00GUIInGameCamera").GetComponent(typeof(Camera))).enabled = false;
		mPatrol.enabled = false;
		GameObject.Find("00GameCamera").transform.GetChild(0).gameObject.active = true;
      			
		((Renderer)GameObject.Find("00GameCamera/Plano1x1").GetComponent(typeof(Renderer))).enabled= true;
		// Plano1x1 is looked up by path a second time, and both lookups need it to exist under
		// 00GameCamera.
		Animation mAnim = (Animation)GameObject.Find("00GameCamera/Plano1x1").GetComponent(typeof(Animation));
		//cargo el ultimo estado de la animacion.
		mAnim["cameraTransitionIN"].normalizedTime= 1;
		mAnim["cameraTransitionIN"].speed = -1;
		// Starting at normalizedTime 1 with speed -1 plays the transition from its final frame
		// back to its first.
		mAnim.Play("cameraTransitionIN");
      	
		// The fixed one-second wait is the only thing timing the load against the transition clip.
		yield return new WaitForSeconds(1);
		Application.LoadLevel("99FinalBoss_Bird_CUTSCENE");
		yield return null;
	}

}

/// <summary>
/// Same sequence, opening 99FinalBoss_Stinger_CUTSCENE.
/// </summary>
[System.Serializable]
public class toFinalBossStinger : MonoBehaviour {
	public popUpTutorial mTrigger;
	private Camera mPatrol;
	
	public virtual void Start(){
		mPatrol = (Camera)GameObject.FindGameObjectWithTag("camPatrol").GetComponent(typeof(Camera));
	}
	public virtual void OnTriggerEnter (Collider other){
		if(other.gameObject.layer == 18)
			StartCoroutine(mUpdate());
	}
	public virtual IEnumerator mUpdate(){
		//oculto la camara
		((Camera)GameObject.Find("00GUIInGameCamera").GetComponent(typeof(Camera))).enabled = false;
		mPatrol.enabled = false;
		GameObject.Find("00GameCamera").transform.GetChild(0).gameObject.active = true;
      			
		((Renderer)GameObject.Find("00GameCamera/Plano1x1").GetComponent(typeof(Renderer))).enabled= true;
		Animation mAnim = (Animation)GameObject.Find("00GameCamera/Plano1x1").GetComponent(typeof(Animation));
		//cargo el ultimo estado de la animacion.
		mAnim["cameraTransitionIN"].normalizedTime= 1;
		mAnim["cameraTransitionIN"].speed = -1;
		mAnim.Play("cameraTransitionIN");
      	
		yield return new WaitForSeconds(1);
		Application.LoadLevel("99FinalBoss_Stinger_CUTSCENE");
		yield return null;
	}

}

/// <summary>
/// Same sequence, opening 99finalBoss_Thekla_CUTSCENE through LoadLevelAsync instead of LoadLevel.
/// </summary>
[System.Serializable]
public class toFinalBossThekla : MonoBehaviour {
	public popUpTutorial mTrigger;
	private Camera mPatrol;
	
	public virtual void Start(){
		mPatrol = (Camera)GameObject.FindGameObjectWithTag("camPatrol").GetComponent(typeof(Camera));
	}
	public virtual void OnTriggerEnter (Collider other){
		if(other.gameObject.layer == 18)
			StartCoroutine(mUpdate());
	}
	public virtual IEnumerator mUpdate(){
		//oculto la camara
		((Camera)GameObject.Find("00GUIInGameCamera").GetComponent(typeof(Camera))).enabled = false;
		mPatrol.enabled = false;
		GameObject.Find("00GameCamera").transform.GetChild(0).gameObject.active = true;
      			
		((Renderer)GameObject.Find("00GameCamera/Plano1x1").GetComponent(typeof(Renderer))).enabled= true;
		Animation mAnim = (Animation)GameObject.Find("00GameCamera/Plano1x1").GetComponent(typeof(Animation));
		//cargo el ultimo estado de la animacion.
		mAnim["cameraTransitionIN"].normalizedTime= 1;
		mAnim["cameraTransitionIN"].speed = -1;
		mAnim.Play("cameraTransitionIN");
      	
		yield return new WaitForSeconds(1);
		// The AsyncOperation returned here is not yielded on. The coroutine ends after one more
		// frame while the scene keeps loading.
		Application.LoadLevelAsync("99finalBoss_Thekla_CUTSCENE");
		yield return null;
	}

}

/// <summary>
/// Same sequence, opening FlipGame.
/// </summary>
[System.Serializable]
public class toFlipGame : MonoBehaviour {
	public popUpTutorial mTrigger;
	private Camera mPatrol;
	
	public virtual void Start(){
		mPatrol = (Camera)GameObject.FindGameObjectWithTag("camPatrol").GetComponent(typeof(Camera));
	}
	public virtual void OnTriggerEnter (Collider other){
		if(other.gameObject.layer == 18)
			StartCoroutine(mUpdate());
	}
	public virtual IEnumerator mUpdate(){
		//oculto la camara
		((Camera)GameObject.Find("00GUIInGameCamera").GetComponent(typeof(Camera))).enabled = false;
		mPatrol.enabled = false;
		GameObject.Find("00GameCamera").transform.GetChild(0).gameObject.active = true;
      			
		((Renderer)GameObject.Find("00GameCamera/Plano1x1").GetComponent(typeof(Renderer))).enabled= true;
		Animation mAnim = (Animation)GameObject.Find("00GameCamera/Plano1x1").GetComponent(typeof(Animation));
		//cargo el ultimo estado de la animacion.
		mAnim["cameraTransitionIN"].normalizedTime= 1;
		mAnim["cameraTransitionIN"].speed = -1;
		mAnim.Play("cameraTransitionIN");
      	
		yield return new WaitForSeconds(1);
		Application.LoadLevel("FlipGame");
		yield return null;
	}

}
