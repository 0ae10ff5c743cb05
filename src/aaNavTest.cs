/*
 * Each frame sends the NavMeshAgent toward destiny and chooses Move or Idle from the squared
 * distance to the agent's destination.
 */
using UnityEngine;
[System.Serializable]

public class aaNavTest : MonoBehaviour {

	// Use this for initialization
	public Transform destiny;
	public NavMeshAgent agent;
	public Animation anim;
	public virtual void Start () {
	}
	
	// Update is called once per frame
	public virtual void Update () {
		agent.Resume();
		agent.destination= destiny.position;
		
		var mDestiny =(transform.position - agent.destination).sqrMagnitude;
		var play = false;
 
        if(mDestiny >= 1 ){
        	play = true;
        }else
        	play = false;
 
        if(play){
        	// Thresholds use squared distance: above 7 (about 2.65 units) Move runs at speed 1,
        	// above 1 at 0.9. At exactly 1 the earlier speed stays.
        	if(mDestiny > 7 ){
				anim["Move"].speed = 1;
			}else{
				if(mDestiny > 1 ){
					anim["Move"].speed = 0.9f;
				}
        	}
			anim.CrossFade("Move",0.1f);
        }else{ 
        	anim.CrossFade("Idle",0.1f);
        }
	}
}
