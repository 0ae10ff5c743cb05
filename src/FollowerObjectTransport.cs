/*
 * Moves a carried object with its Rigidbody once enough transporters have joined. Transporters
 * register in 25 slots through addTransporter, and count sounds play as they arrive. Each Update
 * starts normalMove, which sets moveDirection toward a point beside and behind the player, or
 * toward toFollowPlace. FixedUpdate then applies moveDirection as the velocity. On reaching the
 * place, followState moves from 2 to 3 and every transporter is released.
 */
using UnityEngine;

using System.Collections;
using System;


#pragma warning disable 219
#pragma warning disable 219
#pragma warning disable 414
[System.Serializable]
public class FollowerObjectTransport : MonoBehaviour {
	
	[HideInInspector]
	public NavMeshAgent agent;
	
	protected bool shouldFollow;
	
	protected Transform toFollow;
	
	protected Transform toFollowPlace;
	
	protected Transform mallaTransform;
	
	public float speed;
	
	protected Rigidbody controller;
	
	protected bool shouldUpdate;
	
	public Collider mCollider;
	
	protected Vector3 moveDirection;
	
	protected  float gravity;
	
	protected Vector3 goToPoint;
	
	[HideInInspector]
	public int numFollower;
	
	public TextMesh mUpdateText;
	
	[HideInInspector]
	public TextMesh mUpdateText2;
	
	public int minNumTransporters;
	
	[HideInInspector]
	public int numTransporters;
	
	public int futureNumTransporters;
	
	[HideInInspector]
	public int followState;
	
	public int kindOfObject;
	
	/// <summary>
	/// Parallel 25-slot arrays; a 1 in numTransportersIndex marks the same index in
	/// transportersArray as taken.
	/// </summary>
	protected FollowerControllerTransporter[] transportersArray;
	
	protected int[] numTransportersIndex;
	
	public bool isFruit;
	
	public bool inPlatform;
	
	protected AudioSource[] secretCountSound;
	
	public FollowerObjectTransport() {
		speed = 1F;
		gravity = -10;
		numFollower = 1;
		minNumTransporters = 5;
		kindOfObject = 1;
	}
	
	/// <summary>
	/// Does nothing here.
	/// </summary>
	public virtual IEnumerator activePlatform(Transform mPlatform) {
		yield return null;
	}
	
	public virtual void  desactivePlatform() {
	}
	
	public virtual void  Start() {
		transportersArray = new FollowerControllerTransporter[25];
		numTransportersIndex = new int[25];
		for (int i = 0; i < 25; i++) {
			numTransportersIndex[i] = 0;
		}
		controller = (Rigidbody)GetComponent(typeof(Rigidbody));
		moveDirection = new Vector3(0, 0, 0);
		followState = 0;
		secretCountSound = new AudioSource[11];
		for (int i = 0; i < 11; i++) {
			// Sounds sc0 through sc10 are looked up by absolute path.
			secretCountSound[i] = (AudioSource)GameObject.Find("/00GameCamera/Sounds/sc"+i.ToString()).GetComponent(typeof(AudioSource));
		}
	}
	
	/// <summary>
	/// The first transporter registers this object with MayaController. Each transporter takes the
	/// first free slot, and when all 25 are taken nothing changes.
	/// </summary>
	public virtual void  addTransporter(FollowerControllerTransporter mTransporter) {
		if (numTransporters == 0) {
			print("Add new object");
			((MayaController)toFollow.GetComponent(typeof(MayaController))).addObject((FollowerObjectTransport)GetComponent(typeof(FollowerObjectTransport)));
			
		}
		for (int i = 0; i < 25; i++) {
			if (numTransportersIndex[i] == 0) {
				numTransportersIndex[i] = 1;
				mTransporter.indexOnObject = i;
				transportersArray[i] = mTransporter;
				// The n-th arrival up to the eleventh plays sc(n-1), except the one reaching the minimum,
				// which plays sc9. For example, with 5 needed, the fourth plays sc3 and the fifth sc9.
				if (numTransporters + 1 == minNumTransporters) {
					secretCountSound[9].Play();
				} else if (numTransporters < secretCountSound.Length) {
					secretCountSound[numTransporters].Play();
				}
				numTransporters++;
				// Restarting by name cancels the pending check, so only the latest arrival's check
				// can reach its sound.
				StopCoroutine("CheckTransporters");
				StartCoroutine("CheckTransporters");
				break;
			}
		}
	}
	
	/// <summary>
	/// Waits 0.25 s per required transporter, so 1.25 s for 5, then clears the reservation count if
	/// still short.
	/// </summary>
	public virtual IEnumerator resetFutureNum() {
		yield return new WaitForSeconds(minNumTransporters*0.25f);
		if (numTransporters < minNumTransporters) {
			futureNumTransporters = 0;
		}
	}
	
	/// <summary>
	/// Found is decided before the wait, so sc10 plays a second later if, at the call, the object
	/// was short and some transporter had a state other than 1 or 2.
	/// </summary>
	public virtual IEnumerator CheckTransporters() {
		
		print("checkTransporter");
		bool found = false;
		if (numTransporters < minNumTransporters) {
			FollowerControllerTransporter[] mTransporters =  (FollowerControllerTransporter[])FindObjectsOfType(typeof(FollowerControllerTransporter));
			foreach (FollowerControllerTransporter f  in  mTransporters) {
				if (f.transportState != 1 && f.transportState != 2) {
					found = true;
					break;
				}
			}
		}
		
		yield return new WaitForSeconds(1);
		if (found) {
			secretCountSound[10].Play();
		}
	}
	
	/// <summary>
	/// Resets the transporter and frees its slot. When the count hits zero, the object is removed
	/// from MayaController under numFollower, and the count is clamped at zero.
	/// </summary>
	public virtual FollowerControllerTransporter removeTransporter(int indexOfTranspoerter) {
		FollowerControllerTransporter ret = transportersArray[indexOfTranspoerter];
		transportersArray[indexOfTranspoerter].restartStateWithoutDeleting();
		transportersArray[indexOfTranspoerter] = null;
		numTransportersIndex[indexOfTranspoerter] = 0;
		this.numTransporters--;
		futureNumTransporters--;
		if (numTransporters == 0) {
			((MayaController)toFollow.GetComponent(typeof(MayaController))).removeObject(numFollower);
		}
		if (numTransporters < 0) {
			numTransporters = 0;
		}
		return ret;
	}
	
	public virtual void  Update() {
		// Each frame starts a new normalMove; shouldUpdate lets the next FixedUpdate apply the
		// moveDirection it sets.
		StartCoroutine( normalMove());
		shouldUpdate = true;
		if (mUpdateText.renderer.isVisible) {
			mUpdateText.text = string.Empty+this.numTransporters+"\n------\n"+minNumTransporters;
		}
	}
	
	public virtual void  FixedUpdate() {
		if (shouldUpdate) {
			// A velocity change of moveDirection minus the current velocity sets the body's
			// velocity to moveDirection in one step.
			controller.AddForce(moveDirection - controller.velocity, ForceMode.VelocityChange);
		}
		shouldUpdate = false;
	}
	
	public virtual IEnumerator normalMove() {
		if (followState == 0) {
			// Following starts a second after the minimum is reached, and dropping below the
			// minimum at any point stops it.
			if (numTransporters >= minNumTransporters) {
				yield return new WaitForSeconds(1);
				shouldFollow = true;
				followState = 1;
			}
		}
		if (numTransporters < minNumTransporters) {
			shouldFollow = false;
			followState = 0;
		}
		// Even numFollower sits 3 units to the player mesh's right and odd to its left, 5 units
		// back per pair by integer division: numFollower 3 sits left and 5 back, 4 right and 10
		// back.
		int parImpar = 1;
			if (numFollower % 2 == 0) {
				parImpar = 1;
			} 
		else {
				parImpar = -1;
			}
		if (followState == 0) {
			goToPoint = transform.position;
		}
		if (followState == 1) {
			goToPoint = toFollow.position+(mallaTransform.right*3*parImpar)+(mallaTransform.forward*(numFollower/2)*-5);
		}
		if (followState == 2) {
			goToPoint = toFollowPlace.position;
		}
		Vector3 positionWithouY = transform.position;
		positionWithouY.y = 0;
		Vector3 goToPointWithoutY = goToPoint;
		goToPointWithoutY.y = 0;
			if (shouldFollow) {
				// Arrival is tested on the flat plane, within 0.5 units.
				if ((positionWithouY- goToPointWithoutY).sqrMagnitude > 0.25F) {
					moveDirection = goToPoint - transform.position;
					moveDirection = moveDirection.normalized;
					moveDirection = moveDirection * speed;
					// The y component is set directly rather than scaled: a light -0.1 when the
					// target is over 0.2 higher, otherwise -5.
					if (goToPoint.y > transform.position.y + 0.2F) {
						gravity = -0.1F;
					} 
					else {
						if (transform.rigidbody.velocity.y <= 0) {
							gravity = -5;
						}
						else {
							gravity = -5;
						}
					}
					moveDirection.y = gravity;
					yield break;
				} 
			}
			// Reaching the place releases every transporter once, since state 3 is not handled
			// again.
			if (followState == 2) {
				followState = 3;
				for (int i = 0; i < 25; i++) {
					if (numTransportersIndex[i] == 1) {
						removeTransporter(i);
					}
				}
			}
			// Once stopped, the object is pressed down at 10 units per second.
			moveDirection = new Vector3(0, -10, 0);
	}
	
	public virtual void  unFollowAll_object() {
		for (int i = 0; i < 25; i++) {
			if (numTransportersIndex[i] == 1) {
				removeTransporter(i);
			}
		}
	}
	
	public virtual IEnumerator dissapear() {
		yield return new WaitForSeconds(1);
		gameObject.active = false;
	}
	
	public virtual void  toPlaceTransport(Transform placeToFollow) {
		toFollowPlace = placeToFollow;
		followState = 2;
	}
	
	public virtual void  OnCollisionEnter(Collision collision) {
		// Layer 9 contacts zero gravity unless the object is already falling faster than 0.5;
		// exiting restores -10.
		if (collision.gameObject.layer == 9) {
			if (controller.velocity.y > -0.5F) {
				gravity = 0;
			}
		}
	}
	
	public virtual void  OnCollisionExit(Collision collision) {
		if (collision.gameObject.layer == 9) {
			gravity = -10;
		}
	}
	
	public virtual void  Main() {}
}
#pragma warning restore 219
#pragma warning restore 219
#pragma warning restore 414
