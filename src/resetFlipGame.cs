/*
 * Keeps a single instance alive across scene loads and uses it to switch the loaded scene between
 * two sets of objects. The first load after it is created activates the main game objects and
 * hides the Flip ones, and every later load does the reverse.
 */
using UnityEngine;

[System.Serializable]
public class resetFlipGame : MonoBehaviour
{
	private bool once;
	private bool isInit;
	
	
	public virtual void  Awake (){
		
		// Only a sole instance is kept across loads. Any later copy removes just this component,
		// and its isInit stays false, so the isInit guard in OnLevelWasLoaded stops it from
		// acting.
		resetFlipGame[] instances =(resetFlipGame[]) Object.FindObjectsOfType(typeof(resetFlipGame));
		if(instances.Length == 1)
		{
			Object.DontDestroyOnLoad(gameObject);
			isInit = true;
		}
		else
			Object.Destroy(this);
	}
	
	// Use this for initialization
	public virtual void  Start (){
		
	}
	
	public virtual void  OnLevelWasLoaded ( int level  ){
		if(!isInit)return;
		// once is set on the first load only, so every load after that takes the second branch.
		if(!once)
		{   
			once = true;
			
			Debug.Log("first time");
			
			
			// In this branch, only the patrol camera is looked up before it is used.
			if(GameObject.Find("00Camera_Patrol"))
				GameObject.Find("00Camera_Patrol").active = true;
			
			GameObject.Find("00GameCamera").active = true;
			
			GameObject.Find("00GameManagerTemp").active = true;
			
			GameObject.Find("00GUIInGameCamera").active = true;
			
			GameObject.Find("00MayaController").active = true;
			
			GameObject.Find("AnimDialog01").active = true;
			
			GameObject.Find("Camera2D").active = false;
			
			GameObject.Find("00GUI_FLIP").active = false;
			
			GameObject.Find("FlipController").active = false;
			
			GameObject.Find("Main Camera").active = false;
		
		}
		else
		{
			Debug.Log("second time");
			
	
			GameObject.Find("00Camera_Patrol").active = false;
			
			GameObject.Find("00GameCamera").active = false;
			
			GameObject.Find("00GameManagerTemp").active = false;
			
			GameObject.Find("00GUIInGameCamera").active = false;
			
			GameObject.Find("00MayaController").active = false;
			
			GameObject.Find("AnimDialog01").active = false;
			
			GameObject.Find("00GUI_FLIP").active = true;
			
			GameObject.Find("FlipController").active = true;
			
			GameObject.Find("Main Camera").active = true;
		}
		
	}
	
	
	
}
