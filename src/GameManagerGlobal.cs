using UnityEngine;

[System.Serializable]
public class GameManagerGlobal : MonoBehaviour
{

	public virtual void  Update (){
	}
	
	/// <summary>
	/// Persists across scene loads; the copy a reloaded scene brings is destroyed, keeping the first.
	/// </summary>
	public virtual void  Awake (){
		if(FindObjectsOfType(typeof(GameManagerGlobal)).Length == 1)
			DontDestroyOnLoad (gameObject);
		else
			Destroy (gameObject);
	}
	
	public virtual void  Main (){}
}
