/*
 * Closes the flip section the first time a layer-18 collider enters. It destroys the scene's
 * resetFlipGame component, shows the mayaObjects, hides the flipObjects and swaps dialog 01 for
 * dialog 02. One frame later it drives dialog 02's popup with the Player's collider.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ExitFlipgame : MonoBehaviour {
	public GameObject animDialog02;
	public GameObject animDialog01;
	public popUpTutorial activeDialog02;
	public GameObject[] mayaObjects;
	public GameObject[] flipObjects;
	
	private bool once;
	
	public virtual void  Awake (){
		animDialog02.active = false;
	}

	public virtual IEnumerator  OnTriggerEnter (Collider other){
		if(!once && other.gameObject.layer == 18){
			// The flag is set before the one-frame yield, so a second entry during that wait is
			// ignored.
			once = true;			
			resetFlipGame instance = (resetFlipGame)FindObjectOfType(typeof(resetFlipGame));
			Destroy(instance);
			
			foreach (GameObject c in mayaObjects) c.active = true;
			foreach (GameObject c2 in flipObjects) c2.active = false;
			animDialog02.active = true;
		
			yield return null;
			StartCoroutine(activeDialog02.OnTriggerEnter(GameObject.FindGameObjectWithTag("Player").collider));
			animDialog01.active = false;
			mUpdate();
		}
	}
	
	public virtual void  mUpdate (){

	}
}
