/*
 * An animation action that waits one frame, disables every listed renderer, then waits one more
 * frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class unShowRendererAnimAction : genericAnimAction 
{
	public Renderer[] mRenders;
	
	public override IEnumerator doAction ()
	{
		yield return null;
		for(int i=0;i<mRenders.Length;i++)
			mRenders[i].enabled = false;
		yield return null;		
	}
}
