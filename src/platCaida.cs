/*
 * On any collision, waits 0.3 seconds and then makes this object's Rigidbody non-kinematic, so the
 * physics engine starts moving it.
 */
using UnityEngine;

[System.Serializable]
public class platCaida : MonoBehaviour 
{
	
	public virtual void  Start (){
	}
	
	public virtual void OnCollisionEnter (Collision collision){
		StartCoroutine_Auto(waitAndMagic());
	}
	public virtual System.Collections.IEnumerator waitAndMagic (){
		yield return new WaitForSeconds (0.3f);
		this.rigidbody.isKinematic = false;
	}
    public virtual void Main (){}
}
