/*
 * Shows the Player-tagged MayaController's numWarriorsInMaya as this TextMesh's text, refreshed
 * every half second by a coroutine started in Start. Appending string.Empty turns the number into
 * text.
 */
using UnityEngine;
using System.Collections;

public class numWarriors : MonoBehaviour {

private MayaController mMayaController;
private TextMesh mText;
	
	public numWarriors()
	{

	}
	
	
	public virtual void Start () {
		
		mMayaController = (MayaController)(GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController)));
		mText = ((TextMesh)this.GetComponent(typeof(TextMesh)));
		StartCoroutine(mUpdate());
	}
	
	public virtual IEnumerator mUpdate()
	{
		for(;;)
		{
			mText.text = mMayaController.numWarriorsInMaya + string.Empty;
			yield return new WaitForSeconds(.5f);
		}
	}
				
	
	  public virtual void Main () {
	}

	
}
