using System;
using UnityEngine;
using System.Collections;

public class playBeforeAnimsMayaGUI : MonoBehaviour {
	
	
	public Animation[] animations;
	
	public string[] animationPreviousNames;
	public string[] animationNames;
	public string[] mRandomAnimName;
	int currentAnim;
	string safeAnimName;
	
	
	public playBeforeAnimsMayaGUI()
	{

	}
	
	
		public virtual void OnEnable () {
 		// Starting at -1 means the first random pick never matches it.
 		currentAnim = -1;
		// Each random animation ends with a cross-fade back to this one.
		safeAnimName = animationNames[0];
		StartCoroutine(waitAndPlay(animations[0],animationNames[0],animationPreviousNames[0]));
 	}
	
	public virtual IEnumerator waitAndPlay(Animation mAnim,string mName,string oldName)
	{
		yield return new WaitForSeconds(.1F);
		// If the old animation is still playing, wait half a second more, then until it is 75%
		// done.
		if(mAnim.IsPlaying(oldName))
			yield return new WaitForSeconds(.5f);
		if(mAnim.IsPlaying(oldName))
			while(mAnim[oldName].normalizedTime < .75f)
				yield return null;
		
		mAnim.CrossFade(mName,.2f);
		while(mAnim[mName].normalizedTime < .9f)
			yield return null;
		
		// After the intro, random animations alternate with the rest animation forever.
		for(;;)
			yield return StartCoroutine(randomAnimation());
	}
	
	public virtual IEnumerator randomAnimation()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(1.0f,3.0f));
		// With a single animation the previous pick is not excluded.
		int previousAnim = mRandomAnimName.Length > 1 ? currentAnim : -1;
		// Rerolls until the pick differs from the previous one, so the same animation never plays
		// twice in a row when there are several.
		while(previousAnim == currentAnim)
 		{
			//Random between all the animations
			currentAnim = UnityEngine.Random.Range(0,mRandomAnimName.Length);
			if(currentAnim == mRandomAnimName.Length)
				currentAnim--;
			yield return null;
		}
		Debug.Log("next one " + currentAnim );
		animations[0].CrossFade(mRandomAnimName[currentAnim],.1f);
		while(animations[0][mRandomAnimName[currentAnim]].normalizedTime < .9f)
			yield return null;
		animations[0].CrossFade(safeAnimName,.2f);
		while(animations[0][safeAnimName].normalizedTime < .9f)
			yield return null;
	}

	  public virtual void Main () {
	}
	
}
