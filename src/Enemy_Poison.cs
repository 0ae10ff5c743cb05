/*
 * Runs an enemy that sprays poison on a fixed cycle: mUpdate starts attack every duration plus
 * waitTime seconds. Each attack plays the animation and a sound, and for duration seconds casts
 * rays ahead of originRay to damage FollowerController and MayaController objects. A hit sets
 * avoidNextTime, so later attacks run silently, with no spray or rays, until a timer coroutine
 * clears the flag. The waiting flag lets waitToAvoid and waitToAvoidAnts run only one timer at a
 * time between them.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Enemy_Poison : MonoBehaviour
{
	public GameObject poison;
	private ParticleSystem poisonParticle;
	private bool isAttacking = false;
	public Transform originRay;
	public float duration = 2.0f;
	public float waitTime = 3.0f;
	public Animation mAnimation;
	public bool avoidNextTime = false;


	private bool waiting = false;
	private AudioSource humoSound;

	public void Start ()
	{
		poisonParticle = (ParticleSystem)poison.GetComponent(typeof(ParticleSystem));
		poisonParticle.Stop();

		humoSound = (AudioSource)transform.Find("plant_out").GetComponent(typeof(AudioSource));

		// The animation is held at its first frame with speed zero, so it stays at rest until an
		// attack sets the speed.
		mAnimation["Take 001"].wrapMode = WrapMode.ClampForever;
		mAnimation["Take 001"].normalizedTime = 0;
		mAnimation["Take 001"].speed = 0;
		mAnimation.Play("Take 001");

		StartCoroutine(mUpdate());
		
	}
	
	public IEnumerator mUpdate ()
	{
		while (true)
		{
			StartCoroutine(attack());
			// With the defaults of 2 and 3 seconds, an attack starts every 5 seconds.
			yield return new WaitForSeconds(duration + waitTime);
		}
	}


	public IEnumerator fadeIn ()
	{
		humoSound.volume = 0;
		humoSound.Play();

		// Volume rises by 2 per second, so a fade takes about half a second; fadeOut lowers it at
		// the same rate.
		while (humoSound.volume < 1)
		{
			humoSound.volume += Time.deltaTime * 2;

			yield return null;
		}
	}

	public IEnumerator fadeOut ()
	{
		while (humoSound.volume > 0)
		{
			humoSound.volume -= Time.deltaTime * 2;
			yield return null;
		}

		humoSound.Stop();
	}

	public IEnumerator attack ()
	{
		// While avoidNextTime is set the cycle still runs, but the animation stays frozen and only
		// the sound fade-out plays.
		if (avoidNextTime )
			mAnimation["Take 001"].speed = 0;
		else
		{
			mAnimation["Take 001"].speed = 1;
			mAnimation["Take 001"].normalizedTime = 0;
		}

		if (!avoidNextTime)
			StartCoroutine(fadeIn());

		if (avoidNextTime)
			StartCoroutine(fadeOut());


		// Spray and ray checks begin 0.25 seconds after the animation starts, and isAttacking
		// keeps both check loops running.
		yield return new WaitForSeconds(0.25f);
		
		if (!avoidNextTime)
			poisonParticle.Play();

		if (!avoidNextTime)
			isAttacking = true;

		if (!avoidNextTime)
			StartCoroutine(checkForAnts());

		if (!avoidNextTime)
			StartCoroutine(checkForMaya());	

		yield return new WaitForSeconds(duration);
		
		// Setting isAttacking to false ends both check loops on their next frame.
		isAttacking = false;
		
		poisonParticle.Stop();

		StartCoroutine(fadeOut());

		if (avoidNextTime)
			mAnimation["Take 001"].speed = 0;
		else
		{
			// At speed -1, starting from the end, the animation plays backward to its first frame.
			mAnimation["Take 001"].speed = -1;
			mAnimation["Take 001"].normalizedTime = 1;
		}
	}
	
	public IEnumerator waitToAvoid ()
	{
		if (waiting)
			yield break;
			
		waiting = true;

		
		// With the defaults this is (2 + 3) * 2.1 = 10.5 seconds, so about two attack cycles are
		// skipped after MayaController is hit.
		yield return new WaitForSeconds((duration + waitTime) * 2.1f);
		
		avoidNextTime = false;
		waiting = false;
	}

	public IEnumerator waitToAvoidAnts ()
	{
		if (waiting)
			yield break;
			
		waiting = true;

		// A hit on followers keeps the enemy quiet longer: 20 seconds plus one cycle, which is 25
		// seconds with the defaults.
		yield return new WaitForSeconds(20);

		yield return new WaitForSeconds(duration + waitTime);
		
		avoidNextTime = false;
		waiting = false;
	}
	
	public IEnumerator checkForAnts ()
	{
		// Each frame, five parallel rays of length 9 are cast from offsets 0, 0.25, 0.5, 0.95 and
		// 1 along originRay's right axis. Every follower hit whose goToHome is 0 is damaged, and
		// the loop goes on until the attack ends.
		while (isAttacking)
		{
			Vector3 origin =   originRay.position;
			int layerMask = 14336;
			RaycastHit hitInfo;
			if ( Physics.Raycast ( origin ,originRay.forward , out hitInfo,9, layerMask) && hitInfo.transform.GetComponent<FollowerController>().goToHome == 0 ){
				hitInfo.transform.GetComponent<FollowerController>().Damage();
				avoidNextTime = true;
			}
			
			Debug.DrawRay(origin, originRay.forward * 9, Color.red, 0.1f);		
			
			origin =   originRay.position + (originRay.right * 0.25f);
			 if ( Physics.Raycast ( origin ,originRay.forward , out hitInfo,9, layerMask) && hitInfo.transform.GetComponent<FollowerController>().goToHome == 0){
				hitInfo.transform.GetComponent<FollowerController>().Damage();
				avoidNextTime = true;
			}
			
			
			origin =   originRay.position + (originRay.right * 0.5f);
			 if ( Physics.Raycast ( origin ,originRay.forward , out hitInfo,9, layerMask) && hitInfo.transform.GetComponent<FollowerController>().goToHome == 0){
				hitInfo.transform.GetComponent<FollowerController>().Damage();
				 avoidNextTime = true;
			}
			
			
			origin =   originRay.position + (originRay.right * 0.95f);
			 if ( Physics.Raycast ( origin ,originRay.forward , out hitInfo,9, layerMask)  && hitInfo.transform.GetComponent<FollowerController>().goToHome == 0){
				 hitInfo.transform.GetComponent<FollowerController>().Damage();
				 avoidNextTime = true;
			}
					
			origin =   originRay.position + (originRay.right * 1);
			 if ( Physics.Raycast ( origin ,originRay.forward , out hitInfo,9, layerMask)  && hitInfo.transform.GetComponent<FollowerController>().goToHome == 0){
				hitInfo.transform.GetComponent<FollowerController>().Damage();
				avoidNextTime = true;
			}

			// Started on every frame with a hit, but the waiting flag lets only the first call run
			// a timer.
			if (avoidNextTime)
				StartCoroutine(waitToAvoidAnts());
			
			yield return null;
		}
		

	}    
	public IEnumerator checkForMaya ()
	{
		
		// Casts the same five rays with a different layer mask and skips a target whose isDamaging
		// is set. The first hit damages once, starts waitToAvoid and ends this loop.
		while (isAttacking)
		{
		
			Vector3 origin =   originRay.position;
			int layerMask = 262144;
			RaycastHit hitInfo;
			if ( Physics.Raycast ( origin ,originRay.forward , out hitInfo,9, layerMask) && ! hitInfo.transform.GetComponent<MayaController>().isDamaging ){
				hitInfo.transform.GetComponent<MayaController>().Damage();
				avoidNextTime = true;
				StartCoroutine(waitToAvoid());
				yield break;
			}
			
			origin =   originRay.position + (originRay.right * 0.25f);
			 if ( Physics.Raycast ( origin ,originRay.forward , out hitInfo,9, layerMask) && ! hitInfo.transform.GetComponent<MayaController>().isDamaging){
				hitInfo.transform.GetComponent<MayaController>().Damage();
				avoidNextTime = true;
				StartCoroutine(waitToAvoid());
				yield break;
			}
			
			
			origin =   originRay.position + (originRay.right * 0.5f);
			 if ( Physics.Raycast ( origin ,originRay.forward , out hitInfo,9, layerMask) && ! hitInfo.transform.GetComponent<MayaController>().isDamaging){
				hitInfo.transform.GetComponent<MayaController>().Damage();
				avoidNextTime = true;
				StartCoroutine(waitToAvoid());
				yield break;
			}
			
			
			origin =   originRay.position + (originRay.right * 0.95f);
			 if ( Physics.Raycast ( origin ,originRay.forward , out hitInfo,9, layerMask)  && ! hitInfo.transform.GetComponent<MayaController>().isDamaging){
				 hitInfo.transform.GetComponent<MayaController>().Damage();
				 avoidNextTime = true;
				 StartCoroutine(waitToAvoid());
				 yield break;
			}
					
			origin =   originRay.position + (originRay.right * 1);
			 if ( Physics.Raycast ( origin ,originRay.forward , out hitInfo,9, layerMask) && ! hitInfo.transform.GetComponent<MayaController>().isDamaging ){
				hitInfo.transform.GetComponent<MayaController>().Damage();
				avoidNextTime = true;
				StartCoroutine(waitToAvoid());
				yield break;
			}
			    
			yield return null;
		}
		

	}
	
}
