/*
 * In one frame, cross-fades each animations[i] to the clip named animationNames[i] over blendTime
 * seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class playAnimsAnimAction : genericAnimAction 
{
	public Animation[] animations;
	/// <summary>
	/// Read at the same index as animations, so it needs at least as many entries.
	/// </summary>
	public string[] animationNames;
	public float blendTime;
	
	public playAnimsAnimAction() : base()
	{
		blendTime = 0.1f;
	}

	public override IEnumerator doAction()
	{
		for (int i = 0; i < animations.Length; i++)
		{
			animations[i].CrossFade(animationNames[i],blendTime);
		}
		yield return null;
	}

}
