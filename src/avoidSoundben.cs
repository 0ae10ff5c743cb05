/*
 * Sets the player's avoidSound flag while a collider on layer 18 stays in this trigger and clears
 * it on exit, so BenController2 skips its falling sound there. The player and manager are looked
 * up by tag once in Start.
 */
using UnityEngine;

[System.Serializable]
public class avoidSoundben : MonoBehaviour 
{

	
	private BenController2 benController;
	private benManager mManager;
	
	private bool once;
	
	public virtual void  Start (){
		benController=(BenController2)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(BenController2));
		mManager = (benManager)GameObject.FindGameObjectWithTag("GameManager").GetComponent(typeof(benManager));
	}
	
	
	public virtual void OnTriggerStay (Collider other){
		if(other.gameObject.layer == 18)
			benController.avoidSound = true;
	}  
	
	public virtual void OnTriggerExit (Collider other){
		if(other.gameObject.layer == 18)
			benController.avoidSound = false;
	}
    public virtual void Main (){}
}
