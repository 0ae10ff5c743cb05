/*
 * After delay seconds, calls Pause and then Play on mAudio, one after the other in the same frame.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class pausePlayAudioAnimAction : genericAnimAction 
{
	public AudioSource mAudio;
	public float delay;
	
	public override IEnumerator doAction()
	{
		yield return new WaitForSeconds(delay);
		mAudio.Pause();
		mAudio.Play();
		yield return null;
	}
}
