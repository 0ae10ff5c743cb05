/*
 * Starts one waitAndPlay coroutine for each animation, so every entry waits on its own previous
 * clip before it cross-fades; all three arrays are read at the same index.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class playBeforeAnimsAnimAction1 : genericAnimAction 
{
	public Animation[] animations;
	public string[] animationPreviousNames;
	public string[] animationNames;
	public float blendTime;
	public float delay;
	
	public playBeforeAnimsAnimAction1() : base()
	{
		blendTime = 0.1f;
	}

	public override IEnumerator doAction()
	{
		for (int i = 0; i < animations.Length; i++)
		{
			StartCoroutine(waitAndPlay(animations[i], animationNames[i],animationPreviousNames[i]));
		}
		yield return null;
	}
	
	/// <summary>
	/// Waits 0.1 s plus delay. If oldName is still playing, it waits 0.5 s more, and if the clip
	/// still plays after that, it polls each frame until normalizedTime reaches 0.9, then
	/// cross-fades to mName.
	/// </summary>
	public virtual IEnumerator waitAndPlay(Animation mAnim, string mName, string oldName)
	{
		yield return new WaitForSeconds(0.1f);
		yield return new WaitForSeconds(delay);
		if(mAnim.IsPlaying(oldName))
		{
			yield return new WaitForSeconds(0.5f);
		}		
		if(mAnim.IsPlaying(oldName))
		{
			while(mAnim[oldName].normalizedTime < 0.9f)
			{
		  	 	yield return null;
	   		}
		}
		mAnim.CrossFade(mName,blendTime);
	}

}
