using UnityEngine;

[System.Serializable]
public class GameManagerGlobal : MonoBehaviour
{

	public virtual void  Update (){
	}
	
	/// <summary>
	/// Persists across scene loads; a new copy is created each time the scene loads.
	/// </summary>
	public virtual void  Awake (){
		DontDestroyOnLoad (gameObject);
	}
	
	public virtual void  Main (){}
}
