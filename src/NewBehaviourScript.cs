/*
 * Logs a fixed message at Start, plus a second message only when running in the Windows editor.
 */
using UnityEngine;
public class NewBehaviourScript : MonoBehaviour {
	
	public NewBehaviourScript()
	{

	}
	
	  public virtual void Start () {
		Debug.Log(" UNITY_STANDALONE_OSX || UNITY_ANDROID ");
		
		if( Application.platform == RuntimePlatform.WindowsEditor)
		{
			Debug.Log ( "Do something special here!");
		}
	}
	
	  public virtual void Update () {
	}
	
	  public virtual void Main () {
	}
	
}
