/*
 * Runs a two-stage particle hint. On the sixth pop-up delegate call, particle pulses until the
 * player's MayaController counts at least 2 workers. After that, particle02 pulses until mCollider
 * becomes inactive. Each stage pairs a pulse coroutine with a watcher coroutine that clears the
 * pulse's loop flag.
 */
using UnityEngine; 
using System.Collections; 

[System.Serializable]
public class tuto_tap01 : MonoBehaviour 
{
	public ParticleSystem particle;
	public ParticleSystem particle02;
	public Collider mCollider;
	private bool loop = false;
	private bool loop02 = false;
	public popUpTutorial mPopUp;
	private int numClicks= 0;
	private MayaController maya;
	
	public virtual void Start ()
	{
		particle.Stop();
		particle02.Stop();
		mPopUp.@delegate += popUpDelegate;
		// Needs a Player-tagged object with a MayaController, which CheckForDesactive reads.
		maya = (MayaController)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController));
	}
	
	public virtual void popUpDelegate ()
	{
		numClicks++;
		// Only the sixth call matches, so the sequence starts once; later calls count past 6 and
		// do nothing.
		if(numClicks == 6)
		{
			StartCoroutine_Auto(Activate());
			StartCoroutine_Auto(CheckForDesactive());
		}
	}
	
	public virtual IEnumerator Activate ()
	{
		loop = true;
		particle.renderer.sharedMaterial.color = Color.white;
		while(loop)
		{
			particle.Play();
			yield return new WaitForSeconds(1.8f); // duration of particles
			particle.Stop();
			// After a 1.8 s pulse the system waits one frame and plays again. A cleared flag ends
			// the cycle after the current pulse.
			yield return null;
		}
		particle.Stop();
	}
	
	public virtual IEnumerator CheckForDesactive ()
	{
		while (maya.numWorkersInMaya < 2)
			yield return new WaitForSeconds(1);
		// Stops the first pulse loop and hands over to the second stage.
		loop = false;
		
		StartCoroutine_Auto(Activate02());
		StartCoroutine_Auto(CheckForDesactive02());
	}
	
	public virtual IEnumerator Activate02 ()
	{
		loop02 = true;
		particle02.renderer.sharedMaterial.color = Color.white;
		while(loop02)
		{
			particle02.Play();
			yield return new WaitForSeconds(1.8f); // duration of particles
			particle02.Stop();
			yield return null;
		}
		particle02.Stop();
	}
	public virtual IEnumerator CheckForDesactive02 ()
	{
		while (mCollider.active)
			yield return new WaitForSeconds(1);
		// Ends particle02's pulse cycle after its current pulse.
		loop02 = false;
	}
}
