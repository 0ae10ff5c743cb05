/*
 * After delay seconds, stops mParticle; the Start method is empty and does no setup.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class stopParticleAnimAction : genericAnimAction 
{
	public float delay;
	public ParticleSystem mParticle;

	public virtual void Start ()
    {
	}
	
	public override IEnumerator doAction()
	{
   		 yield return new WaitForSeconds(delay);
    	mParticle.Stop();
	}

}
