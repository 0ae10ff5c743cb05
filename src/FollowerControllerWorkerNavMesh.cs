/*
 * Drives a worker ant that moves on the NavMesh. Start caches the child mesh, renderer and
 * animation, the "Player"-tagged transform and its MayaController, the agent and the walk sounds.
 * Each Update runs one branch by state: goToHome 1 backs away via goHomeMove, destroyState 1 walks
 * to a side point of a target via toObjectMove, destroyState 2 faces the target via inObject, and
 * otherwise normalMove follows the slot point that MayaController gives for numFollower. goHome,
 * goToDestroyObjet and activePlatform set these states; restartDestroyState leaves the
 * DestroyObject before resetting them.
 */
using UnityEngine;

using System.Collections;
using System;
using System.Collections.Generic;


#pragma warning disable 219
[System.Serializable]
public class FollowerControllerWorkerNavMesh : FollowerControllerWorker {
	
	/// <summary>
	/// Approach points 0.1 units either side of the target along its right axis, set in
	/// goToDestroyObjet.
	/// </summary>
	private Vector3 destroyA;
	
	private Vector3 destroyB;
	
	/// <summary>
	/// Boxed value of 0, 1 or -1, so toObjectMove compares it with RuntimeServices.EqualityOperator
	/// rather than ==.
	/// </summary>
	private object leftOrRigh;
	
	public FollowerControllerWorkerNavMesh() {
	}

	public override void  Start() {
            // Unparented so the ant's world position is not carried along by whatever spawned it.
            transform.parent = null;
			mesh = (Transform)transform.Find("Ant").GetComponent(typeof(Transform));
			 mRender = (Renderer)mesh.Find("Ant_Low").GetComponent(typeof(Renderer));
			 anim = (Animation)mesh.GetComponent(typeof(Animation));
			 toFollow = (Transform)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(Transform));
			 mallaTransform = toFollow.Find("Maya");
			 numFollower = 0;
			 agent = (NavMeshAgent)GetComponent(typeof(NavMeshAgent));
			agent.speed = speed;
			// Held still until a move method gives the agent a destination.
			agent.Stop(true);
			 mMmayaController = (MayaController)toFollow.GetComponent(typeof(MayaController));

			int ind = 0;
			// Room for at most 11 clips; ind ends as the count of children under "Sounds".
			walkSounds = new AudioSource[11];
			foreach (Transform s in transform.Find("Sounds")) {
				walkSounds[ind] = (AudioSource)s.GetComponent(typeof(AudioSource));
				ind++;
			}
			
			// Integer Random.Range excludes the upper bound, so any loaded clip can be chosen.
			currentWalk = walkSounds[UnityEngine.Random.Range(0,ind)];
			
			damageSound = (AudioSource)GameObject.Find("00GameCamera/Sounds/antDamage").GetComponent(typeof(AudioSource));
	}
	
	/// <summary>
	/// Releases the MayaController slot only if it is flagged 1, and counts one damaged ant and
	/// spawns a single alert only when not already going home.
	/// </summary>
	public override void  goHome() {
		if (((MayaController)toFollow.GetComponent(typeof(MayaController))).numFollowers[numFollower] == 1) {
			((MayaController)toFollow.GetComponent(typeof(MayaController))).numFollowers[numFollower] = 0;
			((MayaController)toFollow.GetComponent(typeof(MayaController))).removeAntGoHome(gameObject);
		}
		// State 1 means a slot on the DestroyObject was reserved but not yet taken, so the
		// reservation count is handed back.
		if (destroyState == 1) {
			destroyObject.parent.GetComponent<DestroyObject>().futureNumWorkers = destroyObject.parent.GetComponent<DestroyObject>().futureNumWorkers - 1;
		}
		if (goToHome == 0) {
			((MayaController)toFollow.GetComponent(typeof(MayaController))).damagedAnts = ((MayaController)toFollow.GetComponent(typeof(MayaController))).damagedAnts + 1;
			if (alertObject == null) {
				alertObject = (GameObject)UnityEngine.Object.Instantiate(((PatrolCamera)GameObject.FindGameObjectWithTag("camPatrol").GetComponent(typeof(PatrolCamera))).alertObject, transform.position, transform.rotation);
				alertObject.active = true;
			}
		}
		// restartDestroyState sets goToHome to 0 and the normal material, so goToHome and
		// damageMat must be set after it.
		restartDestroyState();
		goToHome = 1;
		// Retreat point three units behind the mesh's facing; goHomeMove stops once the squared
		// distance is 1 or less.
		goToPoint = transform.position-mesh.forward*3;
		shouldFollow = true;
		mRender.material = damageMat;
	}
	
	/// <summary>
	/// No yield, so the whole body runs as soon as this is called, even without StartCoroutine.
	/// </summary>
	public override IEnumerator activePlatform(Transform mPlatform) {
		shouldFollow = false;
		restartDestroyState();
		agent.Stop(true);
		transform.parent =  mPlatform;
		inPlatform = true;
		// A disabled agent makes Update return at once, so the ant just rides the platform.
		agent.enabled = false;
		((MayaController)toFollow.GetComponent(typeof(MayaController))).removeAntGoHome(gameObject);
		return UnityScript.Lang.UnityRuntimeServices.EmptyEnumerator;
	}
	
	public override void  desactivePlatform() {
		transform.parent = null;
		// Switching the agent off and on again restarts it from the ant's position after the ride.
		agent.enabled = false;
		agent.enabled = true;
		inPlatform = false;
	}
	
	public virtual IEnumerator waitAndDesactive() {
        yield return new WaitForSeconds(0.1f);
        agent.enabled = false;
		agent.enabled = true;
	}
	
	public override void  Update() {
		if (!agent.enabled) {
			return;
		}
		if (inPlatform) {
			return;
		}
		// goToHome is checked first, so going home overrides any destroy state; isBusy is 1 only
		// in the two destroy states.
		if (goToHome == 1) {
			goHomeMove();
			animation();
			isBusy = 0;
		} 
		else if (destroyState == 1) {
			toObjectMove();
			animation();
			shouldUpdate = true;
			isBusy = 1;
		} 
		else if (destroyState == 2) {
			inObject();
			animation();
			shouldUpdate = true;
			isBusy = 1;
		} 
		else {
			normalMove();
			animation();
			isBusy = 0;
		}
	}
	
	public virtual void  FixedUpdate() {
	}
	
	/// <summary>
	/// mDistance is a squared distance: above 7 (about 2.65 units) the Move clip plays at 1, above
	/// 1 at 0.9, and below that it keeps its last speed.
	/// </summary>
	public override void  animation() {
		if (moving) {
			if (mDistance > 7) {
				anim["Move"].speed = 1;
			} 
			else {
				if (mDistance > 1) {
					anim["Move"].speed = 0.9f;
				}
			}
			anim.CrossFade("Move", 0.1f);
			if (!currentWalk.isPlaying) {
				currentWalk = walkSounds[UnityEngine.Random.Range(0,10)];
				currentWalk.Play();
			}
		} 
		else {
			// When idle, shows Destroy while working on a target, Idle while following, and
			// IdleCall otherwise.
			if (destroyState == 2) {
				anim.CrossFade("Destroy", 0.1f);
			} 
			else {
				if (shouldFollow) {
					anim.CrossFade("Idle", 0.1f);
				} 
				else {
					anim.CrossFade("IdleCall", 0.1f);
				}
			}
		}
	}
	
	/// <summary>
	/// Moves the ant across an off-mesh link by hand, and returns true while it is doing so to make
	/// normalMove skip its own steering. horizontalVelocity is the time spent on the link. While it
	/// is 0, the flat link direction is captured and the agent is stopped. The horizontal speed is
	/// 1.5 times the link length per second, for example 6 units per second on a 4-unit link.
	/// </summary>
	public virtual bool offMeshMovement() {
		if ( agent.isOnOffMeshLink) {
			OffMeshLinkData offD;
			if (horizontalVelocity == 0) {
				offD = agent.currentOffMeshLinkData;
				offMesshDir = offD.endPos-offD.startPos;
				offMesshDir.y = 0;
				agent.Stop(true);
			}
			// The vertical step grows with the time on the link, so the fall speeds up each frame.
			transform.position = new Vector3(transform.position.x, transform.position.y - horizontalVelocity * mGravity * 1.5f * Time.deltaTime, transform.position.z);
			horizontalVelocity = horizontalVelocity + Time.deltaTime;
			transform.position = transform.position + offMesshDir*1.5f* Time.deltaTime;
			Quaternion rotacion = Quaternion.LookRotation(offMesshDir);
			if (Quaternion.Angle(mesh.rotation, rotacion) > 2) {
				mesh.rotation = Quaternion.Lerp(mesh.rotation, rotacion, Time.deltaTime*10);
			}
			Vector3 startP = transform.position + offMesshDir.normalized;
			// Only colliders on layer 8 count as floor.
			int groundMask = 1 << 8;
			RaycastHit mHit= new RaycastHit();
			float distFloor = 100;
			if ( Physics.Raycast(startP, new Vector3(0, -1, 0), out mHit, 50, groundMask) ) {
				distFloor = mHit.distance;
			}
			// After half a second, landing is accepted when the floor one unit ahead is under 0.6
			// away or no floor is hit at all, which leaves the value at 100.
			if (horizontalVelocity > 0.5f) {
				if (distFloor < 0.6f || distFloor == 100) {
					agent.CompleteOffMeshLink();
					agent.Resume();
					horizontalVelocity = 0;
					return false;
				}
			}
			return true;
		} 
		else {
			horizontalVelocity = 0;
			return false;
		}
	}
	
	public override void  normalMove() {
		if (offMeshMovement()) {
			return;
		}
		// A parented ant, such as one on a platform, does no steering.
		if (transform.parent != null) {
			return;
		}
		if (goToHome == 0) {
			goToPoint = ((MayaController)toFollow.GetComponent(typeof(MayaController))).getFollowPoint(numFollower);

		}
		// Squared distance: above 7 runs at full speed; between 2 and 7 slowDown grows by 5 per
		// second, so after 0.2 s the speed is speed/2; at 2 or less the agent stops.
		mDistance = (transform.position - goToPoint).sqrMagnitude;
		if (shouldFollow && mDistance > 7) {
			agent.speed = this.speed;
			moving = true;
			slowDown = 1;
			agent.Resume();
			agent.destination = goToPoint;
		} 
		else {
			if (shouldFollow && mDistance > 2) {
				slowDown = slowDown + Time.deltaTime*5;
				agent.speed = speed/slowDown;
				moving = true;
				agent.Resume();
				agent.destination = goToPoint;
			} else {
				if (moving) {
					agent.Stop(true);
					moving = false;		
					if (goToHome == 1) {
						shouldFollow = false;
						goToHome = 3;
						life = 1;						
					}
				}
			}
		}
		// Turns the mesh toward the flat velocity and skips the turn when it is within 2 degrees.
		var vel=agent.velocity;
		vel.y = 0;
		if (moving && vel != Vector3.zero) {
			Quaternion newRotation = Quaternion.LookRotation(vel);
			if (Quaternion.Angle(mesh.rotation, newRotation) > 2) {
				mesh.rotation = Quaternion.Lerp(mesh.rotation, newRotation, Time.deltaTime*10);
			}
		}
		// An ant that is not following turns to face world -Z.
		if (!shouldFollow) {
			Quaternion newRotation = Quaternion.LookRotation(Vector3.forward*-1);
			if (Quaternion.Angle(mesh.rotation, newRotation) > 2) {
				mesh.rotation = Quaternion.Lerp(mesh.rotation, newRotation, Time.deltaTime*10);
			}
		}
	}
	
	/// <summary>
	/// Like normalMove with tighter thresholds (3 and 1), but with no off-mesh handling and no
	/// change of state on arrival.
	/// </summary>
	public virtual void  goHomeMove() {
		mDistance = (transform.position - goToPoint).sqrMagnitude;
		if (shouldFollow && mDistance > 3) {
			agent.speed = this.speed;
			moving = true;
			slowDown = 1;
			agent.Resume();
			agent.destination = goToPoint;
		} 
		else {
			if (shouldFollow && mDistance > 1) {
				slowDown = slowDown + Time.deltaTime*5;
				agent.speed = speed/slowDown;
				moving = true;
				agent.Resume();
				agent.destination = goToPoint;
			} else {
				if (moving) {
					agent.Stop(true);
					moving = false;		
				}
			}
		}
		var vel=agent.velocity;
		vel.y = 0;
		if (moving && vel != Vector3.zero) {
			Quaternion newRotation = Quaternion.LookRotation(vel);
			if (Quaternion.Angle(mesh.rotation, newRotation) > 2) {
				mesh.rotation = Quaternion.Lerp(mesh.rotation, newRotation, Time.deltaTime*10);
			}
		}
	}

	/// <summary>
	/// Chooses the nearer side point: when A is farther, leftOrRigh is 1, which sends toObjectMove
	/// to B. With equal distances it stays 0, and goToPoint keeps its previous value.
	/// </summary>
	public override void  goToDestroyObjet(GameObject mObject) {
		shouldFollow = false;
		destroyObject = (Transform)mObject.GetComponent(typeof(Transform));
		destroyA = destroyObject.position+(destroyObject.right* 0.1f);
		destroyB = destroyObject.position-(destroyObject.right* 0.1f);
		leftOrRigh = 0;
		float mdASq = (destroyA-transform.position).sqrMagnitude;
		float mdBSq = (destroyB-transform.position).sqrMagnitude;
		if (mdASq > mdBSq) {
			leftOrRigh = 1;
		} 
		if (mdASq < mdBSq) {
			leftOrRigh = -1;
		}
		destroyState = 1;
	}
	
	public override void  restartDestroyState() {
		// Unity's bool conversion is false for a null or destroyed Transform, and only a worker
		// that joined in toObjectMove is removed from the object.
		if ((bool)destroyObject && alreadyAdded) {
			destroyObject.parent.GetComponent<DestroyObject>().removeWorker(indexOnObject);
		}
		restartStateWithoutDeleting();
	}
	
	/// <summary>
	/// After two seconds the ant enters home state 3 with life 3 and gets its normal material back.
	/// </summary>
	public override IEnumerator waitToLive() {
		yield return new WaitForSeconds(2.0f);
		shouldFollow = false;
		goToHome = 3;
		life = 3;
		mRender.material = normalMat;
	}
	
	/// <summary>
	/// Does not touch the DestroyObject's worker list, so the caller must remove or un-reserve the
	/// worker itself.
	/// </summary>
	public override void  restartStateWithoutDeleting() {
			agent.enabled = false;
			agent.enabled = true;
			
			
			destroyObject = null;
			destroyState = 0;
			alreadyAdded = false;
			goToHome = 0;
			mRender.material = normalMat;
	}
	
	public virtual void  toObjectMove() {
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(leftOrRigh, 1)) {
			goToPoint = destroyB;
		}
		if (Boo.Lang.Runtime.RuntimeServices.EqualityOperator(leftOrRigh, -1)) {
			goToPoint = destroyA;
		}
		if (destroyState == 1) {
			agent.speed = this.speed;
			agent.Resume();
			agent.destination = goToPoint;
			moving = true;
		} 
		else {
			agent.Stop(true);		
			moving = false;
		}
		if (!alreadyAdded && destroyState == 1) {
			// Within squared distance 5 (about 2.24 units), the ant joins if the object still
			// needs workers and its collider is active. Otherwise it gives back its reservation
			// and returns to MayaController as a follower.
			if ((goToPoint-transform.position).sqrMagnitude < 5) {
				DestroyObject mDestroy = destroyObject.parent.GetComponent<DestroyObject>();
				if (mDestroy.numWorkers < mDestroy.minNumWorkers && mDestroy.mCollider.active) {
					destroyState = 2;
					alreadyAdded = true;
					mDestroy.addWorker(this);
				} else {
					mDestroy.futureNumWorkers = mDestroy.futureNumWorkers - 1;
					restartStateWithoutDeleting();
					((MayaController)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController))).addWorker(this);
					shouldFollow = true;
				}
			}
		}
			
			var vel=agent.velocity;
			vel.y = 0;
			if (moving && vel != Vector3.zero) {
				Quaternion RotacionNueva = Quaternion.LookRotation(vel);
				if (Quaternion.Angle(mesh.rotation, RotacionNueva) > 2) {
					mesh.rotation = Quaternion.Lerp(mesh.rotation, RotacionNueva, Time.deltaTime*10);
				}
			}
		
	}
	
	/// <summary>
	/// Holds still and turns on the horizontal plane toward the target's position.
	/// </summary>
	public virtual void  inObject() {
		agent.Stop(true);
		moving = false;
		Vector3 destpos = destroyObject.position;
		destpos.y = 0;
		Vector3 transPos = transform.position;
		transPos.y = 0;
		Vector3 direction = destpos-transPos;
		Quaternion RotacionNueva = Quaternion.LookRotation(direction);
		if (Quaternion.Angle(mesh.rotation, RotacionNueva) > 2) {
			mesh.rotation = Quaternion.Lerp(mesh.rotation, RotacionNueva, Time.deltaTime*10);
		}
	}
	
	public override void  OnCollisionEnter(Collision collision) {
	}
}
 #pragma warning restore 219
