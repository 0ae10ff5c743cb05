/*
 * When a collider on layer 18 enters, this plays a screen-cover animation backwards from its end
 * and lowers global volume each frame. The "Ben_Scene" object is hidden after half a second, and
 * the level reloads after 1.5 seconds. Start restores volume to 1 for the reloaded level.
 */
using UnityEngine;

[System.Serializable]
public class resetBenGame : MonoBehaviour {
	
	private GameObject benScene; 
	
	public virtual void  Start (){
        AudioListener.volume=1;
        benScene=GameObject.Find("Ben_Scene");
	}
	
	public virtual System.Collections.IEnumerator OnTriggerEnter (Collider other){
		if(other.gameObject.layer == 18)
		{
			GameObject mPlane = GameObject.Find("00GameCamera/Plano1x1");
			mPlane.renderer.enabled=true;
			
			mPlane.animation["cameraTransitionIN"].speed = -1f;
			mPlane.animation["cameraTransitionIN"].normalizedTime = 1f;//empezar por el final
			mPlane.animation.Play("cameraTransitionIN");
			
			float mTime = 0;
	
	
			while(mTime<1.50f)
			{
				AudioListener.volume-=1*Time.deltaTime;
				mTime+=Time.deltaTime;
				yield return null;
				if(mTime>0.5f)
					benScene.active=false;
							
			}
			
			Application.LoadLevel(Application.loadedLevel);
		}
	}
    public virtual void Main (){}
}
