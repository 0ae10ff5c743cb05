/*
 * Shows the Player-tagged MayaController's numWorkersInMaya as this TextMesh's text, refreshed
 * every half second by a coroutine started in Start. Appending string.Empty turns the number into
 * text.
 */
using UnityEngine;
using System.Collections;

public class numWorkers : MonoBehaviour {

private MayaController mMayaController;
private TextMesh mText;
	
	public numWorkers()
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
			mText.text = mMayaController.numWorkersInMaya + string.Empty;
			yield return new WaitForSeconds(.5f);
		}
	}
				
	
	  public virtual void Main () {
	}

	
}
