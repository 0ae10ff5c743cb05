/*
 * Counts size-up pickups and shows the count on a text mesh each frame. The hidden win text is
 * revealed once the count reaches 20.
 */
using UnityEngine;

[System.Serializable]
public class benManager : MonoBehaviour 
{
	public TextMesh sizeUpText;
	public TextMesh winText;
	
	public int numSizeUp = 0;
	
	
	public virtual void  Start (){
		winText.active=false;
	}
	
	
	public virtual void  Update (){
		sizeUpText.text=""+numSizeUp+"";
	}
	public virtual void addSizeUp (){
		numSizeUp++;
		if(numSizeUp>=20)
			winText.active=true;
	}
    public virtual void Main (){}
}
