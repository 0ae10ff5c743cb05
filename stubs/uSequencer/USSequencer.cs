// Stand-in for the cut-scene sequencer plug-in, which can't be had: a sequence of a length the host sets
// plays from the scene's start; IsPlaying is true until it has run that long.
using UnityEngine;

public class USSequencer : MonoBehaviour
{
	public float Duration = 1f;
	float runningTime;

	public bool IsPlaying { get { return runningTime < Duration; } }

	public void Update()
	{
		runningTime += Time.deltaTime;
	}
}
