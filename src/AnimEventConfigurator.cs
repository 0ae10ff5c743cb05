/*
 * Counts the clicks reported by the popUpTutorial on the same object and starts the configured
 * action coroutines on matching clicks. Its trigger event resets the count and starts every
 * preAction's preState coroutine.
 */
using UnityEngine;

[System.Serializable]
public class AnimEventConfigurator : MonoBehaviour {
		
	popUpTutorial mPopUp;
	int numClicks;
	
	public int[] actionClicks;
	
	public genericAnimAction[] actions;
	public genericAnimAction[] preActions;
	
	// Use this for initialization
	public virtual void Start ()
	{
		mPopUp = (popUpTutorial)this.transform.GetComponent (typeof(popUpTutorial));
		
		mPopUp.@delegate += popUpDelegate;
		mPopUp.delegateTrigger += popUpDelegateTrigger;

	}
	
	public virtual void popUpDelegateTrigger ()
	{
		numClicks = 0;
		
		for(int i = 0; i < preActions.Length; i++)
			StartCoroutine(preActions[i].preState());
	}
	
	public virtual void popUpDelegate ()
	{
		Debug.Log("animEventConfigurator click " + numClicks);
		
		// actionClicks and actions are parallel arrays. For example, actionClicks {0, 2} runs
		// actions[0] on the first click and actions[1] on the third.
		for(int i = 0; i < actionClicks.Length; i++)
		{
			if(numClicks == actionClicks[i])
				StartCoroutine(actions[i].doAction());
		}
		numClicks++;
	}
}
