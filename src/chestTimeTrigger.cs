/*
 * One-shot chest pickup. Start caches the GameManagerTest on the object tagged "GameManager", and
 * the first layer-18 collider to enter plays the sound and chest animation, shows timeAnim after
 * half a second and calls addCherry half a second later.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ChestTimeTrigger : MonoBehaviour 
{
	private	bool once;
	private	GameManagerTest gManager;
	
	public GameObject plusTimeGraphic;
	public Animation chest_new;
	public GameObject timeAnim;
	
	


	// Use this for initialization
	public void Start () 
	{
		
		if(GameObject.FindGameObjectWithTag("GameManager"))
			gManager =(GameObject.FindGameObjectWithTag("GameManager").GetComponent(typeof(GameManagerTest)) as GameManagerTest);
	}
	
	
	
	public virtual IEnumerator  OnTriggerEnter ( Collider other   )
	{ 
		// once is set before the first wait, so re-entries during the delays do nothing.
		if(!once && other.gameObject.layer == 18)
		{
			(GetComponent(typeof(AudioSource)) as AudioSource).Play();
			once =true;
			chest_new.Play();
			yield return new WaitForSeconds(0.5f);
			timeAnim.active =true;
			yield return new WaitForSeconds(0.5f);
			gManager.addCherry();
		}
	}
}
