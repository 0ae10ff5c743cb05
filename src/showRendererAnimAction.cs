/*
 * After 0.1 seconds, enables every renderer in mRenders, which makes them visible again.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class showRendererAnimAction : genericAnimAction 
{
	public Renderer[] mRenders;

	
	
	public override IEnumerator doAction()
	{
   		 yield return new WaitForSeconds(0.1f);
    	 for(int i = 0; i < mRenders.Length; i++)
    	 {
			mRenders[i].enabled = true;
    	}
	}

}
