/*
 * Pickup trigger. When a collider on layer 18 enters, it plays the "PickUpSound" source, grows the
 * player through BenController2.sizeUp and bumps the manager's counter. It then deactivates
 * itself, so it stops receiving trigger events.
 */
using UnityEngine;

[System.Serializable]
public class sizeUp : MonoBehaviour 
{

	
	private BenController2 benController;
	private benManager mManager;
	
	private bool once;
	
	public virtual void  Start (){
		benController=(BenController2)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(BenController2));
		mManager = (benManager)GameObject.FindGameObjectWithTag("GameManager").GetComponent(typeof(benManager));
	}
	
	
	
	public virtual void OnTriggerEnter (Collider other){
		
		if(!once && other.gameObject.layer == 18)
		{
			((AudioSource)GameObject.Find("PickUpSound").GetComponent(typeof(AudioSource))).Play();
			benController.sizeUp();
			mManager.addSizeUp();
			gameObject.active=false;
		}
		
	} 
    public virtual void Main (){}
}
