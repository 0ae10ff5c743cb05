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

	/// <summary>
	/// Lifts the rock 15 units above its parent and lets it fall with a random spin.
	/// </summary>
	public virtual IEnumerator Start()
	{
		((UnityEngine.Component)mRock).rigidbody.isKinematic = true;
		var value = 15;
		var rockPosition = mRock.localPosition;
		rockPosition.y = (float)value;
		mRock.localPosition = rockPosition;
		mRock.rotation = UnityEngine.Random.rotation;
		((UnityEngine.Component)mRock).rigidbody.isKinematic = false;
		rockSound = (((UnityEngine.Component)((UnityEngine.Component)this).transform as UnityEngine.Component).GetComponent(typeof(UnityEngine.AudioSource)) as UnityEngine.AudioSource);
		((UnityEngine.Component)mShadow).active = false;
		// The shadow stays hidden for the first second of the fall.
		yield return new UnityEngine.WaitForSeconds((float)(float)1);
		((UnityEngine.Component)mShadow).active = true;
	}

	public virtual void mUpdate()
	{
	}

	public virtual void checkForAnts()
	{
		UnityEngine.Collider[] hitColliders = null;
		int layerMask = default(int);
		// Layers 11, 12 and 13 hold the followers; the layers are added rather than ORed, which
		// gives the same mask because the bits are distinct.
		layerMask = ((int)(1 << 13) + (1 << 12) + (1 << 11));
		hitColliders = ((UnityEngine.Collider[])UnityEngine.Physics.OverlapSphere(originRay.position,(float)(float)5,((int)layerMask)));
		var i = 0;
		while (i < ((UnityEngine.Collider[])hitColliders).Length)
		{
			UnityEngine.Debug.Log((object)"Te he dado");
			// Colliders on follower layers without a FollowerController, and followers with goToHome
			// set, are skipped.
			if((bool)((UnityEngine.Object)((FollowerController)(((UnityEngine.Component)((UnityEngine.Collider[])hitColliders)[((int)i)]).gameObject).GetComponent(typeof(FollowerController)))) && ((int)(((FollowerController)(((UnityEngine.Component)((UnityEngine.Component)((UnityEngine.Collider[])hitColliders)[((int)i)]).transform as UnityEngine.Component).GetComponent(typeof(FollowerController)) as FollowerController)).goToHome)) == 0)
			{
				((FollowerController)(((UnityEngine.Component)((UnityEngine.Collider[])hitColliders)[((int)i)]).transform as UnityEngine.Component).GetComponent(typeof(FollowerController))).Damage();
			}
			i++;
		}
	}

	public virtual void checkForMaya()
	{
		UnityEngine.Collider[] hitColliders = null;
		int layerMask = default(int);
		layerMask = 1 << 18;
		hitColliders = ((UnityEngine.Collider[])UnityEngine.Physics.OverlapSphere(originRay.position,(float)(float)5,((int)layerMask)));
		var i = 0;
		while (i < ((UnityEngine.Collider[])hitColliders).Length)
		{
			UnityEngine.Debug.Log((object)"Te he dado");
			((MayaController)((UnityEngine.Component)((UnityEngine.Collider[])hitColliders)[((int)i)]).transform.GetComponent(typeof(MayaController))).Damage();
			// Only the first player collider found in the sphere is damaged.
			break;
		}
	}

	public virtual void OnCollisionEnter(UnityEngine.Collision collision)
	{
		// Layer 18 is the player, hurt on any touch during the fall.
		if(((int)collision.gameObject.layer) == 18)
		{
			((MayaController)collision.transform.GetComponent(typeof(MayaController))).Damage();
		}
		// Layers 8 and 9 count as landing surfaces and trigger the impact.
		if((((int)collision.gameObject.layer) == 8) || ((int)collision.gameObject.layer) == 9)
		{
			((UnityEngine.Component)mShadow).active = false;
			rockSound.Play();
			StartCoroutine_Auto(WaitAndDisable(collision));
			UnityEngine.Collider[] hitColliders = null;
			int layerMask = default(int);
			layerMask = ((int)(1 << 13) + (1 << 12) + (1 << 11));
			// The landing blast only reaches followers within half a unit of originRay.
			hitColliders = ((UnityEngine.Collider[])UnityEngine.Physics.OverlapSphere(originRay.position,(float)(float)0.5f,((int)layerMask)));
			var i = 0;
			while (i < ((UnityEngine.Collider[])hitColliders).Length)
			{
				// Colliders on follower layers without a FollowerController are skipped.
				if((bool)((UnityEngine.Object)((FollowerController)(((UnityEngine.Component)((UnityEngine.Collider[])hitColliders)[((int)i)]).gameObject).GetComponent(typeof(FollowerController)))))
				{
					((FollowerController)(((UnityEngine.Component)((UnityEngine.Collider[])hitColliders)[((int)i)]).transform as UnityEngine.Component).GetComponent(typeof(FollowerController))).Damage();
					((FollowerController)(((UnityEngine.Component)((UnityEngine.Collider[])hitColliders)[((int)i)]).transform as UnityEngine.Component).GetComponent(typeof(FollowerController))).Damage();
					((FollowerController)(((UnityEngine.Component)((UnityEngine.Collider[])hitColliders)[((int)i)]).transform as UnityEngine.Component).GetComponent(typeof(FollowerController))).Damage();
				}
				i++;
			}
		}
	}

	public virtual IEnumerator WaitAndDisable(UnityEngine.Collision collision)
	{
		// After half a second the rock stops colliding with the surface it landed on, then one
		// second later the whole parent object, shadow included, is destroyed.
		yield return new UnityEngine.WaitForSeconds((float)(float)0.5f);
		UnityEngine.Physics.IgnoreCollision(collision.collider,((UnityEngine.Component)this).collider,true);
		yield return new UnityEngine.WaitForSeconds((float)(float)1);
		UnityEngine.Object.Destroy(((UnityEngine.Component)((UnityEngine.Component)this).transform.parent).gameObject);
	}
}
