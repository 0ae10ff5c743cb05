/*
 * Two seconds after Start, asks the font to add this TextMesh's characters to its texture, logging
 * before and after.
 */
using UnityEngine;
using System.Collections;

public class fixFonts : MonoBehaviour {
	public Font font;
	
	public fixFonts()
	{

	}
	
	
	public virtual IEnumerator Start () {
		yield return new WaitForSeconds(2);
		Debug.Log("fixFont");
		
		font.RequestCharactersInTexture(((TextMesh)this.GetComponent(typeof(TextMesh))).text);
		Debug.Log("fixFont_2");
	}
	
	public virtual void Update () {
		
	}
	
	  public virtual void Main () {
	}
	
}
