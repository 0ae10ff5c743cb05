/*
 * Drives a navmesh-following warrior ant that follows the player, retreats home when damaged,
 * rides platforms, and attacks enemies. Update picks one mover per frame from goToHome and
 * atackWarriorState, then calls animation, which reads the same state plus moving and mDistance.
 * Start must run first because it caches the agent, mesh, renderer, player controller and sounds
 * that every later method uses. Attacks go through two states: 1 runs toward the enemy until a
 * forward ray finds it within 4 units, and 2 stands and strikes until that distance exceeds 6.
 * Both fall back to following when the enemy is gone or its currentLife is below zero.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class FollowerControllerWarriorNavMesh : FollowerControllerWarrior {
	
	protected NavMeshAgent agent;
	
	/// <summary>
	/// Raycast distance to the enemy along the mesh's forward axis; 100 is the value kept when the
	/// ray hits nothing.
	/// </summary>
	protected float mDistancePhysic;
	
	/// <summary>
	/// Set by atackAndWait so that only one damage call runs per second, even though that coroutine
	/// is started every attack frame.
	/// </summary>
	protected bool attacking;
	
	private AudioSource atackSound01;
	
	private AudioSource atackSound02;
	
	private AudioSource atackSound03;
	
	private AudioSource currentSound;
	
	private int attackSoundNum;
	
	private bool waitToPlayNext;
	
	public FollowerControllerWarriorNavMesh() {
		mDistancePhysic = 100;
	}
	
	public override void Start() {
		// Detaches the ant so that it moves in world space and not with its spawn parent.
		transform.parent = null;
		mesh = (Transform) transform.Find("Ant").GetComponent(typeof(Transform));
		mRender = (Renderer) mesh.Find("Ant_Low").GetComponent(typeof(Renderer));
		anim = (Animation) mesh.GetComponent(typeof(Animation));
		toFollow = (Transform) GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(Transform));
		mallaTransform = toFollow.Find("Maya");
		numFollower = 0;
		agent = (NavMeshAgent) GetComponent(typeof(NavMeshAgent));
		agent.speed = speed;
		life = 3;
		agent.Stop(true);
		mMmayaController = (MayaController) toFollow.GetComponent(typeof(MayaController));
		int soundCount = 0;
		walkSounds = new AudioSource[11];
		// Fills walkSounds in child order from the "Sounds" child; walkSounds holds up to 11
		// entries and soundCount ends as the number loaded.
		System.Collections.IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(transform.Find("Sounds"));
		while (enumerator.MoveNext()) {
			Transform soundTransform = (Transform) RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
			walkSounds[soundCount] = (AudioSource) soundTransform.GetComponent(typeof(AudioSource));
			UnityRuntimeServices.Update(enumerator, soundTransform);
			soundCount++;
		}
		atackSound01 = (AudioSource) GameObject.Find("00GameCamera/Sounds/atk01").GetComponent(typeof(AudioSource));
		atackSound02 = (AudioSource) GameObject.Find("00GameCamera/Sounds/atk02").GetComponent(typeof(AudioSource));
		atackSound03 = (AudioSource) GameObject.Find("00GameCamera/Sounds/atk03").GetComponent(typeof(AudioSource));
		// The integer overload excludes 2, so the attack-sound cycle starts at clip 0 or 1.
		attackSoundNum = UnityEngine.Random.Range(0, 2);
		// The integer overload of Random.Range excludes the upper bound, so any loaded clip can be
		// drawn.
		currentWalk = walkSounds[UnityEngine.Random.Range(0, soundCount)];
		damageSound = (AudioSource) GameObject.Find("00GameCamera/Sounds/antDamage").GetComponent(typeof(AudioSource));
	}
	
	public override void goHome() {
		// Gives the ant's follower slot back to the player controller before the retreat starts.
		if (((MayaController) toFollow.GetComponent(typeof(MayaController))).numFollowers[numFollower] == 1) {
			((MayaController) toFollow.GetComponent(typeof(MayaController))).numFollowers[numFollower] = 0;
			((MayaController) toFollow.GetComponent(typeof(MayaController))).removeAntGoHome(gameObject);
		}
		// Retreat target is 3 units behind where the mesh faces.
		goToPoint = transform.position - mesh.forward * 3;
		// Only the first goHome call of a retreat counts a damaged ant and spawns the alert
		// object; later calls see goToHome already set to 1.
		if (goToHome == 0) {
			((MayaController) toFollow.GetComponent(typeof(MayaController))).damagedAnts = ((MayaController) toFollow.GetComponent(typeof(MayaController))).damagedAnts + 1;
			if (alertObject == null) {
				alertObject = ((GameObject) UnityEngine.Object.Instantiate(((PatrolCamera) GameObject.FindGameObjectWithTag("camPatrol").GetComponent(typeof(PatrolCamera))).alertObject, transform.position, transform.rotation));
				alertObject.active = true;
			}
		}
		// restartWarriorState sets goToHome to 0 and restores normalMat, so the retreat flags and
		// damageMat must be assigned after it.
		restartWarriorState();
		goToHome = 1;
		shouldFollow = true;
		mRender.material = damageMat;
	}
	
	/// <summary>
	/// Runs synchronously and returns an empty enumerator; the ant stops, is parented to the
	/// platform, and its agent stays disabled, which makes Update skip it.
	/// </summary>
	public override System.Collections.IEnumerator activePlatform(Transform mPlatform) {
		shouldFollow = false;
		restartWarriorState();
		agent.Stop(true);
		transform.parent = mPlatform;
		inPlatform = true;
		agent.enabled = false;
		((MayaController) toFollow.GetComponent(typeof(MayaController))).removeAntGoHome(gameObject);
		return UnityRuntimeServices.EmptyEnumerator;
	}
	
	public override void desactivePlatform() {
		transform.parent = null;
		// The agent is switched off and on after unparenting so that it starts again from the
		// ant's new world position.
		agent.enabled = false;
		agent.enabled = true;
		inPlatform = false;
	}
	
	/// <summary>
	/// Same as desactivePlatform but delayed by 0.1 s, and without unparenting.
	/// </summary>
	public virtual System.Collections.IEnumerator waitAndDesactive() {
		yield return new WaitForSeconds(0.1f);
		agent.enabled = false;
		agent.enabled = true;
		inPlatform = false;
	}
	
	public override void Update() {
		if (!agent.enabled)
		{
			return;
		}
		if (inPlatform)
		{
			return;
		}
		// goToHome 1 means retreating; isBusy is 1 only while attacking (states 1 and 2).
		if (goToHome == 1) {
			goHomeMove();
			animation();
			isBusy = 0;
		}
		else {
			if (atackWarriorState == 1) {
				toObjectMove();
				animation();
				shouldUpdate = true;
				isBusy = 1;
			}
			else {
				if (atackWarriorState == 2) {
					inObject();
					animation();
					shouldUpdate = true;
					isBusy = 1;
				}
				else {
					isBusy = 0;
					normalMove();
					animation();
				}
			}
		}
	}
	
	public virtual void FixedUpdate() {
	}
	
	public override void animation() {
		if (atackWarriorState == 1) {
			anim["Move"].speed = 2f;
			anim.CrossFade("Move", 0.1f);
		}
		else {
			if (atackWarriorState == 2) {
				// Combo: FirstPunch leads into Punch, then Punch and Kick swap each time the
				// playing one passes 80 percent.
				if (anim.IsPlaying("Attack_Punch") && anim["Attack_Punch"].normalizedTime > 0.8f) {
					anim.CrossFade("Attack_Kick", 0.1f);
				}
				else {
					if (anim.IsPlaying("Attack_Kick") && anim["Attack_Kick"].normalizedTime > 0.8f) {
						anim.CrossFade("Attack_Punch", 0.1f);
					}
					else {
						if (!anim.IsPlaying("Attack_Punch") && !anim.IsPlaying("Attack_Kick")) {
							anim.CrossFade("Attack_FirstPunch", 0.1f);
						}
					}
				}
				if (anim.IsPlaying("Attack_FirstPunch") && anim["Attack_FirstPunch"].normalizedTime > 0.8f) {
					anim.Play("Attack_Punch");
				}
			}
			else {
				if (moving) {
					// mDistance is a squared distance, so 7 means about 2.65 units; at 1 or less
					// the speed is left unchanged.
					if (mDistance > 7) {
						anim["Move"].speed = 1f;
					}
					else {
						if (mDistance > 1) {
							anim["Move"].speed = 0.9f;
						}
					}
					anim.CrossFade("Move", 0.1f);
					if (!currentWalk.isPlaying) {
						currentWalk = walkSounds[UnityEngine.Random.Range(0, 10)];
						currentWalk.Play();
					}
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
	}
	
	/// <summary>
	/// Moves the ant by hand across an off-mesh link and returns true while it is doing so, which
	/// tells normalMove to skip its navmesh steering.
	/// </summary>
	public virtual bool offMeshMovement() {
		if (agent.isOnOffMeshLink) {
			// horizontalVelocity is 0 only on the first frame on the link, so the link's flat
			// direction is taken once.
			if (horizontalVelocity == 0) {
				OffMeshLinkData link = agent.currentOffMeshLinkData;
				offMesshDir = link.endPos - link.startPos;
				offMesshDir.y = 0;
				agent.Stop(true);
			}
			// horizontalVelocity grows with the time spent on the link, so the drop per frame
			// speeds up like a fall.
			float y = transform.position.y - horizontalVelocity * mGravity * 1.5f * Time.deltaTime;
			Vector3 position = transform.position;
			position.y = y;
			transform.position = position;
			horizontalVelocity += Time.deltaTime;
			transform.position += offMesshDir * 1.5f * Time.deltaTime;
			Quaternion rotation = Quaternion.LookRotation(offMesshDir);
			if (Quaternion.Angle(mesh.rotation, rotation) > 2) {
				mesh.rotation = Quaternion.Lerp(mesh.rotation, rotation, Time.deltaTime * 10);
			}
			Vector3 frontPoint = transform.position + offMesshDir.normalized;
			// Bit 8, so the ray tests only layer 8.
			int groundMask = 256;
			RaycastHit hit = default(RaycastHit);
			float groundDistance = 100;
			if (Physics.Raycast(frontPoint, Vector3.up * -1, out hit, 50, groundMask)) {
				groundDistance = hit.distance;
			}
			// After 0.5 s on the link, the jump ends when ground is within 0.6 units ahead, or
			// when nothing is hit (groundDistance still 100).
			if (horizontalVelocity > 0.5f) {
				if (groundDistance < 0.6f || groundDistance == 100) {
					agent.CompleteOffMeshLink();
					agent.Resume();
					horizontalVelocity = 0;
					return false;
				}
			}
			return true;
		}
		horizontalVelocity = 0;
		return false;
	}
	
	public override void normalMove() {
		if (offMeshMovement()) {
			return;
		}
		if (goToHome == 0) {
			goToPoint = ((MayaController) toFollow.GetComponent(typeof(MayaController))).getFollowPoint(numFollower);
		}
		// Squared distance: the ant moves at full speed beyond 7 (about 2.65 units), brakes
		// between 2 and 7, and stops at 2 or less.
		mDistance = (transform.position - goToPoint).sqrMagnitude;
		if (shouldFollow && mDistance > 7) {
			agent.speed = speed;
			moving = true;
			slowDown = 1;
			agent.Resume();
			agent.destination = goToPoint;
		}
		else {
			if (shouldFollow && mDistance > 2) {
				// slowDown grows by 5 per second, so at 60 fps it reaches about 6 after one second
				// and the agent moves at a sixth of its speed.
				slowDown = slowDown + Time.deltaTime * 5;
				agent.speed = speed / slowDown;
				moving = true;
				agent.Resume();
				agent.destination = goToPoint;
			}
			else {
				if (moving) {
					// Reaching home ends the retreat: goToHome 3 and shouldFollow false keep the
					// ant idle where it stands.
					if (goToHome == 1) {
						shouldFollow = false;
						goToHome = 3;
						life = 3;
					}
					agent.Stop(true);
					moving = false;
				}
			}
		}
		Vector3 velocity = agent.velocity;
		velocity.y = 0;
		if (moving && velocity != Vector3.zero) {
			Quaternion rotation = Quaternion.LookRotation(velocity);
			if (Quaternion.Angle(mesh.rotation, rotation) > 2) {
				mesh.rotation = Quaternion.Lerp(mesh.rotation, rotation, Time.deltaTime * 10);
			}
		}
		// An ant that is not following turns to face world -Z.
		if (!shouldFollow) {
			Quaternion backRotation = Quaternion.LookRotation(Vector3.forward * -1);
			if (Quaternion.Angle(mesh.rotation, backRotation) > 2) {
				mesh.rotation = Quaternion.Lerp(mesh.rotation, backRotation, Time.deltaTime * 10);
			}
		}
	}
	
	/// <summary>
	/// Like normalMove's steering, but toward the fixed retreat point, with tighter squared
	/// thresholds of 3 and 1 and no off-mesh handling.
	/// </summary>
	public virtual void goHomeMove() {
		mDistance = (transform.position - goToPoint).sqrMagnitude;
		if (shouldFollow && mDistance > 3) {
			agent.speed = speed;
			moving = true;
			slowDown = 1;
			agent.Resume();
			agent.destination = goToPoint;
		}
		else {
			if (shouldFollow && mDistance > 1) {
				slowDown = slowDown + Time.deltaTime * 5;
				agent.speed = speed / slowDown;
				moving = true;
				agent.Resume();
				agent.destination = goToPoint;
			}
			else {
				if (moving) {
					agent.Stop(true);
					moving = false;
				}
			}
		}
		Vector3 velocity = agent.velocity;
		velocity.y = 0;
		if (moving && velocity != Vector3.zero) {
			Quaternion rotation = Quaternion.LookRotation(velocity);
			if (Quaternion.Angle(mesh.rotation, rotation) > 2) {
				mesh.rotation = Quaternion.Lerp(mesh.rotation, rotation, Time.deltaTime * 10);
			}
		}
	}
	
	/// <summary>
	/// After 2 s, ends a retreat in the same state as arriving home and restores the normal
	/// material.
	/// </summary>
	public override System.Collections.IEnumerator waitToLive() {
		yield return new WaitForSeconds(2f);
		shouldFollow = false;
		goToHome = 3;
		life = 3;
		mRender.material = normalMat;
	}
	
	public override void goToEnemyObjet(GameObject mObject) {
		shouldFollow = false;
		enemyObject = (Transform) mObject.GetComponent(typeof(Transform));
		atackWarriorState = 1;
	}
	
	public override void restartWarriorState() {
		// The enemy's warrior list is touched only if this ant was added to it; otherwise just the
		// local state is reset.
		if ((bool) enemyObject && alreadyAdded)
		{
			enemyObject.GetComponent<EnemyController>().removeWarrior(indexOnObject);
		}
		restartStateWithoutDeleting();
	}
	
	public override void restartStateWithoutDeleting() {
		enemyObject = null;
		atackWarriorState = 0;
		alreadyAdded = false;
		// Leaves shouldFollow false; callers that send the ant back to the player set it to true
		// afterwards.
		shouldFollow = false;
		agent.enabled = false;
		agent.enabled = true;
		transform.parent = null;
		goToHome = 0;
		mRender.material = normalMat;
		agent.Stop(true);
	}
	
	public virtual void toObjectMove() {
		if ((bool) enemyObject) {
			goToPoint = enemyObject.position;
		}
		if (atackWarriorState == 1) {
			// Charges the enemy at twice the normal speed.
			agent.speed = speed * 2;
			agent.Resume();
			agent.destination = goToPoint;
			moving = true;
		}
		else {
			agent.Stop(true);
			moving = false;
			restartStateWithoutDeleting();
			((MayaController) GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController))).addWarrior(this);
			shouldFollow = true;
			return;
		}
		mDistancePhysic = 100;
		// The ray starts 3 units behind and 1 unit above the ant, so an enemy that overlaps the
		// ant is still hit from outside.
		Vector3 rayOrigin = transform.position - mesh.forward * 3;
		rayOrigin.y = rayOrigin.y + 1;
		// Bit 19, so the ray tests only layer 19.
		int enemyMask = 524288;
		RaycastHit hit = default(RaycastHit);
		if (Physics.Raycast(rayOrigin, mesh.forward, out hit, 10, enemyMask)) {
			mDistancePhysic = hit.distance;
		}
		EnemyController enemy = (bool) enemyObject ? enemyObject.GetComponent<EnemyController>() : null;
		if (!((bool) enemyObject && (bool) enemy && enemy.currentLife >= 0)) {
			restartStateWithoutDeleting();
			((MayaController) GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController))).addWarrior(this);
			shouldFollow = true;
		}
		else {
			// The ant registers with the enemy only once; a later approach after falling back to
			// state 1 just switches the state again.
			if (alreadyAdded == false && atackWarriorState == 1 && mDistancePhysic < 4) {
				atackWarriorState = 2;
				alreadyAdded = true;
				enemyObject.GetComponent<EnemyController>().addWarrior(this);
			}
			else {
				if (atackWarriorState == 1 && mDistancePhysic < 4) {
					atackWarriorState = 2;
				}
			}
			Vector3 velocity = agent.velocity;
			velocity.y = 0;
			// Turns only when the squared speed exceeds 3, which keeps the mesh from turning
			// toward tiny velocities near the target.
			if (moving && agent.velocity.sqrMagnitude > 3) {
				Quaternion rotation = Quaternion.LookRotation(velocity);
				if (Quaternion.Angle(mesh.rotation, rotation) > 2) {
					mesh.rotation = Quaternion.Lerp(mesh.rotation, rotation, Time.deltaTime * 10);
				}
			}
		}
	}
	
	/// <summary>
	/// Polls once per frame until the clip ends, then lets inObject start the next attack sound.
	/// </summary>
	public virtual System.Collections.IEnumerator waitPlay(AudioSource toWait) {
		while (toWait.isPlaying) {
			yield return null;
		}
		waitToPlayNext = false;
	}
	
	public virtual void inObject() {
		EnemyController enemy = (bool) enemyObject ? enemyObject.GetComponent<EnemyController>() : null;
		if (!((bool) enemyObject && (bool) enemy && enemy.currentLife >= 0)) {
			restartStateWithoutDeleting();
			((MayaController) GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController))).addWarrior(this);
			shouldFollow = true;
		}
		else {
			if (!waitToPlayNext && (!atackSound01.isPlaying || !atackSound02.isPlaying || !atackSound03.isPlaying)) {
				if (attackSoundNum == 0) {
					currentSound = atackSound01;
				}
				if (attackSoundNum == 1) {
					currentSound = atackSound02;
				}
				if (attackSoundNum == 2) {
					currentSound = atackSound03;
				}
				if (!currentSound.isPlaying) {
					// The shared source is moved to this ant before playing, and the index then
					// cycles 0, 1, 2.
					currentSound.transform.position = transform.position;
					currentSound.Play();
					waitToPlayNext = true;
					StartCoroutine(waitPlay(currentSound));
					attackSoundNum++;
					if (attackSoundNum >= 3) {
						attackSoundNum = 0;
					}
				}
			}
			goToPoint = enemyObject.position;
			mDistancePhysic = 100;
			Vector3 rayOrigin = transform.position - mesh.forward * 3;
			rayOrigin.y = rayOrigin.y + 1;
			int enemyMask = 524288;
			RaycastHit raycastHit = default(RaycastHit);
			if (Physics.Raycast(rayOrigin, mesh.forward, out raycastHit, 10, enemyMask)) {
				mDistancePhysic = raycastHit.distance;
			}
			// Going back to state 1 needs a distance above 6 and state 2 starts below 4, so the
			// ant does not flip between states near one threshold.
			if (atackWarriorState == 2 && mDistancePhysic > 6) {
				atackWarriorState = 1;
			}
			else {
				agent.Stop(true);
				moving = false;
				// Started every frame, but the attacking flag lets only one call deal damage each
				// second.
				StartCoroutine(atackAndWait());
				if ((bool) enemyObject) {
					Vector3 enemyPosition = enemyObject.position;
					enemyPosition.y = 0;
					Vector3 ownPosition = transform.position;
					ownPosition.y = 0;
					Vector3 forward = enemyPosition - ownPosition;
					Quaternion rotation = Quaternion.LookRotation(forward);
					if (Quaternion.Angle(mesh.rotation, rotation) > 2) {
						mesh.rotation = Quaternion.Lerp(mesh.rotation, rotation, Time.deltaTime * 10);
					}
				}
			}
		}
	}
	
	public virtual System.Collections.IEnumerator atackAndWait() {
		if (attacking)
		{
			yield break;
		}
		attacking = true;
		((EnemyController) enemyObject.GetComponent(typeof(EnemyController))).damage();
		yield return new WaitForSeconds(1f);
		attacking = false;
	}
}
