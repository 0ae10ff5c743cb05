/*
 * Drives a falling rock. On start the rock is lifted to local height 15 with a random rotation,
 * and its shadow is hidden for one second. When the rock hits layer 8 or 9, it hides the shadow,
 * plays a sound, hits each follower within 0.5 units three times and removes its parent 1.5
 * seconds later. Touching layer 18 damages the MayaController there, and two helpers apply similar
 * damage over radius 5.
 */
using System.Collections;
using System;

[Serializable]
public class TecklaFallBall : UnityEngine.MonoBehaviour
{
	private bool isAttacking;
	public UnityEngine.Transform originRay;
	public UnityEngine.Transform mShadow;
	public UnityEngine.Transform mRock;
	private UnityEngine.AudioSource rockSound;

	public TecklaFallBall()
	{
	}

	public virtual IEnumerator Start()
	{
		// The rock is kinematic while it is placed and rotated, then made dynamic so gravity can
		// drop it.
		mRock.rigidbody.isKinematic = true;
		var rockPosition = mRock.localPosition;
		rockPosition.y = 15;
		mRock.localPosition = rockPosition;
		mRock.rotation = UnityEngine.Random.rotation;
		mRock.rigidbody.isKinematic = false;
		rockSound = transform.GetComponent(typeof(UnityEngine.AudioSource)) as UnityEngine.AudioSource;
		mShadow.active = false;
		yield return new UnityEngine.WaitForSeconds(1);
		mShadow.active = true;
	}

	public virtual void mUpdate()
	{
	}

	public virtual void checkForAnts()
	{
		// Bits 11, 12 and 13 are distinct, so adding them equals OR-ing them: 2048 + 4096 + 8192 =
		// 14336.
		int layerMask = (1 << 13) + (1 << 12) + (1 << 11);
		UnityEngine.Collider[] hitColliders = UnityEngine.Physics.OverlapSphere(originRay.position, 5, layerMask);
		var i = 0;
		while (i < hitColliders.Length)
		{
			UnityEngine.Debug.Log("Te he dado");
			// Colliders on follower layers without a FollowerController, and followers with goToHome
			// set, are skipped.
			if((FollowerController)hitColliders[i].gameObject.GetComponent(typeof(FollowerController)) && (hitColliders[i].transform.GetComponent(typeof(FollowerController)) as FollowerController).goToHome == 0)
			{
				((FollowerController)hitColliders[i].transform.GetComponent(typeof(FollowerController))).Damage();
			}
			i++;
		}
	}

	public virtual void checkForMaya()
	{
		int layerMask = 1 << 18;
		UnityEngine.Collider[] hitColliders = UnityEngine.Physics.OverlapSphere(originRay.position, 5, layerMask);
		var i = 0;
		while (i < hitColliders.Length)
		{
			UnityEngine.Debug.Log("Te he dado");
			((MayaController)hitColliders[i].transform.GetComponent(typeof(MayaController))).Damage();
			// The break ends the loop after the first collider, so at most one controller is
			// damaged per call.
			break;
		}
	}

	public virtual void OnCollisionEnter(UnityEngine.Collision collision)
	{
		if(collision.gameObject.layer == 18)
		{
			((MayaController)collision.transform.GetComponent(typeof(MayaController))).Damage();
		}
		if(collision.gameObject.layer == 8 || collision.gameObject.layer == 9)
		{
			mShadow.active = false;
			rockSound.Play();
			// The coroutine yields at once on its first wait, so the damage scan below finishes
			// before it resumes.
			StartCoroutine_Auto(WaitAndDisable(collision));
			int layerMask = (1 << 13) + (1 << 12) + (1 << 11);
			// Radius 0.5 limits this to the impact point, unlike the radius 5 in the helpers.
			UnityEngine.Collider[] hitColliders = UnityEngine.Physics.OverlapSphere(originRay.position, 0.5f, layerMask);
			var i = 0;
			while (i < hitColliders.Length)
			{
				if((FollowerController)hitColliders[i].gameObject.GetComponent(typeof(FollowerController)))
				{
					((FollowerController)hitColliders[i].transform.GetComponent(typeof(FollowerController))).Damage();
					((FollowerController)hitColliders[i].transform.GetComponent(typeof(FollowerController))).Damage();
					((FollowerController)hitColliders[i].transform.GetComponent(typeof(FollowerController))).Damage();
				}
				i++;
			}
		}
	}

	public virtual IEnumerator WaitAndDisable(UnityEngine.Collision collision)
	{
		yield return new UnityEngine.WaitForSeconds(0.5f);
		// After half a second the rock stops colliding with what it hit, and one second later its
		// whole parent object is destroyed.
		UnityEngine.Physics.IgnoreCollision(collision.collider,collider,true);
		yield return new UnityEngine.WaitForSeconds(1);
		UnityEngine.Object.Destroy(transform.parent.gameObject);
	}
}
