/*
 * When enabled, starts one coroutine per Animation that waits for its named previous clip to stop,
 * then crossfades almost instantly to its named next clip; the three arrays are matched by index.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class playBeforeAnims : MonoBehaviour
{
	public Animation[] animations;
	public string[] animationPreviousNames;
	public string[] animationNames;

	public virtual void OnEnable()
	{
		for ( var i = 0; i < animations.Length; ++i )
		{
			StartCoroutine(waitAndPlay(animations[i], animationNames[i], animationPreviousNames[i]));
		}

	}

	public virtual IEnumerator waitAndPlay(Animation mAnim, string mName, string oldName)
	{
	yield return new WaitForSeconds(0.1f);
	if (  mAnim.IsPlaying(oldName) )
	{
		yield return new WaitForSeconds(0.5f);
	}
	if (  mAnim.IsPlaying(oldName) )
	{
		while ( mAnim.IsPlaying(oldName) )
		{
			yield return null;
		}
	}
	mAnim.CrossFade(mName, 0.001f);
	}

	public virtual void Main()
	{
	}
}
