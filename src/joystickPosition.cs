/*
 * Places and scales up to three on-screen controls once at Start. It picks one of four fixed
 * layouts by screen aspect ratio and by whether the device is treated as an iPad. Each control
 * that is not assigned is skipped.
 */
using UnityEngine;

[System.Serializable]
public class joystickPosition : MonoBehaviour
{
	public Transform fireJoy;
	public Transform dirJoy;
	public Transform jumpBut;
	
	
	public virtual void  Start (){
		bool iPad = false ;
		
		
		float aspectRatio;
		// 1024x768 gives 1.333 and takes a narrow layout, and 1136x640 gives 1.775 and takes a
		// wide one. A ratio from 1.49 to 1.51, such as 960x640's 1.5, matches no block, so the
		// controls keep their scene placement.
		aspectRatio = (float)Screen.width/(float)Screen.height;
		
		iPad = true;
		
		Debug.Log(iPad);
		Debug.Log(aspectRatio);
		
		// In every layout the direction and fire controls mirror each other across x and share the
		// same z depth. Only the jump button is placed on its own.
		if(!iPad && (aspectRatio>1.51f))
		{
			if(dirJoy)
			{
				dirJoy.localPosition=new Vector3(20.88947f,-10.95813f,7.821755f);
				dirJoy.localScale=new Vector3(12,12,1);
			}
			if(fireJoy)
			{
				fireJoy.localPosition=new Vector3(-20.88947f,-10.95813f,7.821755f);
				fireJoy.localScale=new Vector3(12,12,1);
			}
			if(jumpBut)
			{
				jumpBut.localPosition=new Vector3(22.6222f,-1.149261f,7.821755f);
				jumpBut.localScale=new Vector3(7,7,1);
			}
			
	
		}
		
		if(iPad && (aspectRatio>1.51f))
		{
			if(dirJoy)
			{
				dirJoy.localPosition= new Vector3(23.82571f,-13.6f,7.821755f);
				dirJoy.localScale=new Vector3(7,7,1);
			}
			if(fireJoy)
			{
				fireJoy.localPosition= new Vector3(-23.82571f,-13.6f,7.821755f);
				fireJoy.localScale=new Vector3(7,7,1);
			}
			if(jumpBut)
			{
				jumpBut.localPosition= new Vector3(24.8029f,-7.54451f,7.821755f);
				jumpBut.localScale=new Vector3(5,5,1);
			}
		}
		
		if(!iPad && (aspectRatio<1.49f))
		{
			if(dirJoy)
			{
				dirJoy.localPosition=new Vector3(20.88947f,-10.95813f,7.821755f);
				dirJoy.localScale=new Vector3(12,12,1);
			}
			if(fireJoy)
			{
				fireJoy.localPosition=new Vector3(-20.88947f,-10.95813f,7.821755f);
				fireJoy.localScale=new Vector3(12,12,1);
			}
			if(jumpBut)
			{
				jumpBut.localPosition=new Vector3(22.88559f,1.495468f,7.821755f);
				jumpBut.localScale=new Vector3(7,7,1);
			}
		}
		// The narrow iPad layout puts the two pads closer to centre than the wide one (x ±18.9
		// against ±23.8) at scale 7, with the jump button at scale 5.
		if(iPad && (aspectRatio<1.49f))
		{
			if(dirJoy)
			{
				dirJoy.localPosition=new Vector3(18.88788f,-13.16698f,7.821755f);
				dirJoy.localScale=new Vector3(7,7,1);
			}
			if(fireJoy)
			{
				fireJoy.localPosition=new Vector3(-18.88788f,-13.16698f,7.821755f);
				fireJoy.localScale=new Vector3(7,7,1);
			}
			if(jumpBut)
			{
				jumpBut.localPosition=new Vector3(20.27132f,-6.866165f,7.821755f);
				jumpBut.localScale=new Vector3(5,5,1);
			}
		}
	}
    public virtual void Main (){}
}
