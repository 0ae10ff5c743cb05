/*
 * Swaps a rock's static render child for its animated child and plays that animation at quarter
 * speed. It then sinks the animated child and destroys the whole object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Stinger_DestroyRoca : MonoBehaviour
{
	Transform zarzaAnim01;
	Transform zarzaAnim02;
	Animation anim01;
	
	public virtual void Start (){
		zarzaAnim01 = transform.FindChild ("FB_Stinger_Rock_ANIM").transform;
		zarzaAnim02 = transform.FindChild ("mRender").transform;
		
		anim01 = (Animation)zarzaAnim01.GetComponent(typeof(Animation));
		
		// Kept hidden until the coroutine swaps it in.
		zarzaAnim01.gameObject.active = false;
		

	}
	
	public virtual IEnumerator waitForDisable(){
		zarzaAnim02.gameObject.active = false;
		zarzaAnim01.gameObject.active = true;
		
		anim01["Take 001"].speed =0.25f;
		
		anim01.Play("Take 001");
		
		float amountY =0;
		
		yield return new WaitForSeconds(0.5f);
		
		// Sinks 0.4 units per second until the total reaches -2, about five seconds after the
		// half-second pause.
		while (amountY > -2){
			Vector3 pos = zarzaAnim01.localPosition;
			pos.y -= ( Time.deltaTime * 0.4f ) ;
			zarzaAnim01.localPosition = pos;
			amountY -= ( Time.deltaTime * 0.4f )  ;
			
			yield return null;
		}
		zarzaAnim01.gameObject.active = false;
		
		Destroy(gameObject);
	}
	
	public virtual void  Main (){}
	
}
