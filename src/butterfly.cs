/*
 * Stops both particle systems, then loops forever. It waits 5 to 9 whole seconds and emits one
 * mBut particle, then waits 10 to 14 seconds and emits one or two mBut2 particles.
 */
using System;
using UnityEngine;
using System.Collections;

public class butterfly : MonoBehaviour {
	public ParticleSystem mBut;
	public ParticleSystem mBut2;
	
	
	public butterfly()
	{

	}
	
	public virtual void Start () {
		mBut.Stop();
		mBut2.Stop();
		StartCoroutine(mUpdate());
	}
	
	public virtual IEnumerator mUpdate()
	{
		for(;;)
		{
			yield return new WaitForSeconds(UnityEngine.Random.Range(5,10));
			mBut.Emit(1);
			yield return new WaitForSeconds(UnityEngine.Random.Range(10,15));
			mBut2.Emit(UnityEngine.Random.Range(1,3));
		}
	}
	
	  public virtual void Main () {
	}
	
}
