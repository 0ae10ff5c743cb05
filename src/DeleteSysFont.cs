/*
 * Keeps one of two text objects per platform: the Windows editor and player destroy sysFont, and
 * every other platform destroys textMesh.
 */
using UnityEngine;
public class DeleteSysFont : MonoBehaviour {
	
	public GameObject sysFont;
	public GameObject textMesh;
	
	public DeleteSysFont()
	{

	}
	
	public virtual void Awake()
	{
		if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
			Destroy(sysFont);
		else
			Destroy(textMesh);
	}
	
	  public virtual void Main () {
	}
	
}
