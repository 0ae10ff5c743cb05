/*
 * Polls once a second until this object's FollowerObjectTransport reports at least five
 * transporters. It then activates enemy if one is set. After that the loop keeps running but does
 * nothing.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]

public class TriggerFruitTest : MonoBehaviour {

	private bool once;
	public GameObject enemy;
	// Use this for initialization
	public virtual void Start () {
		
		StartCoroutine(mUpdate() );
	}
	
	public IEnumerator mUpdate () {
		while(true){
			if(!once){
				if(((FollowerObjectTransport)GetComponent(typeof(FollowerObjectTransport))).numTransporters>=5)
					doAction();
			}
			yield return new WaitForSeconds(1);
		}
	}
	public void doAction(){
		Debug.Log("do acition");
		if(enemy)
			enemy.active = true;
		once = true;

	}
}
