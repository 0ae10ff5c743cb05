/*
 * Drives one enemy through three modes held in enemyState: 0 patrols random waypoints, 1 chases
 * and hits the first warrior attached to it, and 2 stands facing the player for a random 4 to 9
 * seconds and then charges. Update runs the current mode, then animation picks the clip from the
 * shared flags atackAnim and moving and the squared distance mDistance. Warriors take up slots in
 * a 25-entry table; patrol and waiting both check that table every frame and switch to mode 1 when
 * it holds anyone. Mode changes call StopAllCoroutines to cancel pending waits. At zero life every
 * held warrior is released and the object is deactivated.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;
using Random = UnityEngine.Random;

[Serializable]
public class EnemyControllerKind02 : EnemyController
{
	/// <summary>
	/// Every turn toward a target below rotates this transform, not the object the agent moves.
	/// </summary>
	public Transform mesh;
	public Animation anim;
	public Transform[] points;
	public int currentPoint;
	/// <summary>
	/// Holds a squared distance, so the threshold 7 means about 2.65 units; animation reads it to
	/// choose the Run speed.
	/// </summary>
	private float mDistance = 100f;
	private bool moving;
	/// <summary>
	/// Divides agent speed in the approach band of normalMove and is reset to 1 when farther out.
	/// </summary>
	private float slowDown = 1f;
	public int enemyState;
	public Transform mAnt;
	public TextMesh mText;
	private Transform mayaTransform;
	/// <summary>
	/// Counts the seconds spent waiting in mode 2; -1 marks a charge in progress, so neither
	/// waiting branch of goToMaya fires.
	/// </summary>
	private float mTimeAttack;
	private float mRandTime;
	private bool atackAnim;

	public override void Start()
	{
		for (int p = 0 ; p < points.Length ; p++)
		{
			// Detaching the waypoints keeps them fixed in the world while this enemy moves.
			points[p].parent = null;
		}
		// Any waypoint can be the first (the integer Random.Range excludes its upper bound).
		currentPoint = Random.Range (0, points.Length);
		// A slot is in use when its numWarriorIndex entry is 1, and the warrior's indexOnObject
		// records that slot.
		warriorArray = new FollowerControllerWarrior[25];
		numWarriorIndex = new int[25];
		for(int i = 0; i < 25; i++) {
			numWarriorIndex[i] = 0;
		}
		moveDirection = new Vector3 (0f, 0f, 0f);
		atckState = AttackState.NormalMove;
		agent = (NavMeshAgent)GetComponent(typeof(NavMeshAgent));
		Debug.Log( speed );
		agent.speed = speed;
		shouldFollow = true;
		currentLife = MaxLife;
		mTimeAttack = 0.0f;
		// The int overload excludes its upper bound, so the wait is a whole number from 4 to 9.
		mRandTime = Random.Range(4, 10);
		mayaController = (MayaController)GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController));
	}

	public override void addWarrior( FollowerControllerWarrior mTransporter )
	{
		anim.cullingType = AnimationCullingType.AlwaysAnimate;
		// Takes the first free slot; when all 25 are full, the warrior is not stored and
		// numWarriors is unchanged.
		for(int i = 0; i < 25; i++) {
			if(numWarriorIndex[i] == 0) {
				numWarriorIndex[i] = 1;
				mTransporter.indexOnObject = i;
				warriorArray[i] = mTransporter;
				numWarriors++;
				break;
			}	
		}
	}

	public override void removeWarrior( int indexOfWarrior )
	{
		// Kept in a local variable before the slot is cleared, so the coroutine still has the
		// warrior.
		FollowerControllerWarrior mWarrior = warriorArray[indexOfWarrior];
		warriorArray[indexOfWarrior].restartStateWithoutDeleting();
		warriorArray[indexOfWarrior] = null;
		numWarriorIndex[indexOfWarrior] = 0;
		numWarriors--;
		if(numWarriors < 0)
		{
			numWarriors = 0;
		}
		// Runs on the player's controller, so it outlives this object's StopAllCoroutines calls
		// and its deactivation.
		mayaController.StartCoroutine(waitAndCallAgain(mWarrior));
	}

	public override IEnumerator waitAndCallAgain( FollowerControllerWarrior mWarrior )
	{
		yield return new WaitForSeconds(0.1f);
		// Hands the warrior back to the player only if nothing has made it follow again in the 0.1
		// s wait.
		if(mWarrior.shouldFollow == false)
		{
			mayaController.addWarrior( mWarrior );
			mWarrior.shouldFollow = true;
		}
	}	

	public override void Update()
	{
		if (enemyState == 0)
		{
			normalMove();
		}
		else if (enemyState == 1)
		{
			anim.cullingType = AnimationCullingType.AlwaysAnimate;
			goToAnt();
		}
		else if (enemyState == 2)
		{
			anim.cullingType = AnimationCullingType.AlwaysAnimate;
			goToMaya();
		}
		animation();
		mText.text = string.Empty + currentLife;
		if (currentLife <= 0)
		{
			// Releases every occupied slot before deactivating, so each warrior goes back to the
			// player.
			for (int i = 0; i < 25; i++)
			{
				if (numWarriorIndex[i] == 1)
				{
					removeWarrior(i);
				}
			}
			gameObject.active = false;
		}
	}

	public virtual void checkDistanceToMayaAndAttack()
	{
		float sqrDistance = (transform.position - mayaTransform.position).sqrMagnitude;
		// 5 is a squared distance, a reach of about 2.24 units.
		if (sqrDistance >= 5f)
		{
			return;
		}
		((MayaController)mayaTransform.GetComponent(typeof(MayaController))).Damage();
	}

	public virtual void animation()
	{
		if (atackAnim)
		{
			anim.CrossFade("Attack", 0.1f);
			float normalizedTime = anim["Attack"].normalizedTime;
			// Damage is dealt on each frame whose normalized time falls in the middle of the clip,
			// and only in mode 2.
			if (enemyState == 2 && normalizedTime > 0.4f && normalizedTime < 0.6f)
			{
				checkDistanceToMayaAndAttack();
			}
			if (normalizedTime > 0.9f)
			{
				atackAnim = false;
			}
		}
		else if (moving)
		{
			// Squared distance above 7 gives speed 0.5, from above 1 up to 7 gives 0.3, and at 1
			// or less the last speed set stays.
			if (mDistance > 7f)
			{
				anim["Run"].speed = 0.5f;
			}
			else if (mDistance > 1f)
			{
				anim["Run"].speed = 0.3f;
			}
			anim.CrossFade("Run", 0.1f);
		}
		else
		{
			anim.CrossFade("Idle", 0.1f);
		}
	}

	public virtual void goToMaya()
	{
		// A held warrior takes priority over the player and cancels the waiting or the charge.
		checkForAnts();
		if (mAnt != null)
		{
			enemyState = 1;
			StopAllCoroutines();
			mTimeAttack = 0f;
			mRandTime = Random.Range(4, 10);
			moving = true;
		}
		else if (mTimeAttack < mRandTime && mTimeAttack >= 0f)
		{
			// While waiting, the agent stays stopped and only the mesh turns toward the player.
			agent.Stop(true);
			mTimeAttack += Time.deltaTime;
			Vector3 lookDirection = mayaTransform.position - transform.position;
			lookDirection.y = 0.0f;
			if (moving && lookDirection != Vector3.zero)
			{
				Quaternion rot = Quaternion.LookRotation(lookDirection);
				if (Quaternion.Angle(mesh.rotation, rot) > 2f)
				{
					mesh.rotation = Quaternion.Lerp(mesh.rotation, rot, Time.deltaTime * 10f);
				}
			}
		}
		else if (mTimeAttack >= mRandTime)
		{
			// Setting -1 blocks both waiting branches until the charge coroutine resets the timer.
			mTimeAttack = -1f;
			StartCoroutine(AttackMaya());
		}
	}

	public virtual IEnumerator AttackMaya()
	{
		Debug.Log("AttackMaya");
		// The target is the player's position at the start, so later player movement is not
		// followed.
		Vector3 pos = mayaTransform.position;
		agent.speed = speed * 3;
		moving = true;
		agent.Resume();
		agent.destination = pos;
		float sqrDistance = (transform.position - pos).sqrMagnitude;
		// Loops until the squared distance is under 2 (about 1.41 units); the attack clip starts
		// once it drops below 40.
		while (sqrDistance > 2f)
		{
			sqrDistance = (transform.position - pos).sqrMagnitude;
			if (sqrDistance < 40f)
			{
				atackAnim = true;
			}
			Vector3 horizontalVel = agent.velocity;
			horizontalVel.y = 0.0f;
			if (moving && horizontalVel != Vector3.zero)
			{
				Quaternion rot = Quaternion.LookRotation(horizontalVel);
				if (Quaternion.Angle(mesh.rotation, rot) > 2f)
				{
					mesh.rotation = Quaternion.Lerp(mesh.rotation, rot, Time.deltaTime * 10f);
				}
			}
			yield return null;
		}
		agent.Stop(true);
		mRandTime = Random.Range(4, 10);
		int curP = currentPoint;
		if (points.Length > 1)
		{
			// Picks a different waypoint; this only ends because points holds more than one entry.
			while (curP == currentPoint)
			{
				currentPoint = Random.Range(0, points.Length);
			}
		}
		yield return new WaitForSeconds(1f);
		mTimeAttack = 0;
		mRandTime = Random.Range(4, 10);
		enemyState = 0;
		// Also ends this coroutine itself, after the state has been reset to patrol.
		StopAllCoroutines();
		moving = true;
	}

	public virtual void goToAnt()
	{
		if (mAnt == null)
		{
			return;
		}
		goToPoint = mAnt.position;
		mDistance = (transform.position - goToPoint).sqrMagnitude;
		if (shouldFollow && mDistance > 7f)
		{
			agent.speed = speed;
			moving = true;
			slowDown = 1f;
			agent.Resume();
			agent.destination = goToPoint;
		}
		else if (mDistance <= 7f && mAnt != null)
		{
			StartCoroutine(lookAt(goToPoint - transform.position));
			StartCoroutine(waitEndAnimAndDamage(mAnt));
			// With the target cleared, later frames return at the top until WaitAndNextAntOrMove
			// switches mode.
			mAnt = null;
			agent.Stop(true);
			moving = false;
			StartCoroutine(WaitAndNextAntOrMove());
		}
		if (mDistance < 40f)
		{
			atackAnim = true;
		}
		Vector3 lookDirection = goToPoint - transform.position;
		lookDirection.y = 0.0f;
		if (lookDirection != Vector3.zero)
		{
			Quaternion rot = Quaternion.LookRotation(lookDirection);
			if (Quaternion.Angle(mesh.rotation, rot) > 2f)
			{
				mesh.rotation = Quaternion.Lerp(mesh.rotation, rot, Time.deltaTime * 10f);
			}
		}
	}

	public virtual IEnumerator waitEndAnimAndDamage( Transform mAnt )
	{
		while(true)
		{
			float normalizedTime = anim["Attack"].normalizedTime;
			// Polls each frame until the middle of the attack clip and hits only if still in mode
			// 1.
			if (enemyState == 1 && normalizedTime > 0.4f && normalizedTime < 0.6f)
			{
				((FollowerController)mAnt.GetComponent(typeof(FollowerController))).Damage();
				yield break;
			}
			yield return null;
		}
	}

	public virtual IEnumerator lookAt( Vector3 mLookAt )
	{
		Vector3 horizontalVel = mLookAt;
		horizontalVel.y = 0.0f;
		if (horizontalVel != Vector3.zero)
		{
			Quaternion rot = Quaternion.LookRotation(horizontalVel);
			// Turns over several frames with a Lerp factor of 10 × deltaTime and stops within 2
			// degrees.
			while (Quaternion.Angle(mesh.rotation, rot) > 2f)
			{
				mesh.rotation = Quaternion.Lerp(mesh.rotation, rot, Time.deltaTime * 10f);
				yield return null;
			}
		}
	}

	public virtual void checkForMaya()
	{
		int mask = 262144;
		Collider[] hits = Physics.OverlapSphere(transform.position, 15, mask);
		int i = 0;
		// Returns in the first pass, so the first collider found within radius 15 becomes the
		// player target.
		while (i < hits.Length)
		{
			mayaTransform = (Transform)hits[i].gameObject.GetComponent(typeof(Transform));
			return;
		}
		mayaTransform = null;
	}

	public virtual void checkForAnts()
	{
		// Targets the warrior in the lowest occupied slot.
		if (numWarriors > 0)
		{
			for (int i = 0; i < 25; i++)
			{
				if (numWarriorIndex[i] == 1)
				{
					mAnt = (Transform)warriorArray[i].GetComponent(typeof(Transform));
					return;
				}
			}
		}
		mAnt = null;
	}

	public override void normalMove()
	{
		goToPoint = points[currentPoint].position;
		mDistance = (transform.position - goToPoint).sqrMagnitude;
		if (shouldFollow && mDistance > 7f)
		{
			agent.speed = speed;
			moving = true;
			slowDown = 1f;
			agent.Resume();
			agent.destination = goToPoint;
		}
		else if (shouldFollow && mDistance > 2f)
		{
			// Squared distance in (2, 7]: slowDown grows by 5 each second, so after 0.2 s it is 2
			// and the agent moves at half speed.
			slowDown += Time.deltaTime * 5f;
			agent.speed = speed / slowDown;
			moving = true;
			agent.Resume();
			agent.destination = goToPoint;
		}
		else if (moving)
		{
			// Because moving becomes false, this runs once on arrival; waitAndMove then picks the
			// next waypoint.
			agent.Stop(true);
			moving = false;
			StartCoroutine(waitAndMove());
		}
		Vector3 horizontalVel = agent.velocity;
		horizontalVel.y = 0.0f;
		if (moving && horizontalVel != Vector3.zero)
		{
			Quaternion rot = Quaternion.LookRotation(horizontalVel);
			if (Quaternion.Angle(mesh.rotation, rot) > 2f)
			{
				mesh.rotation = Quaternion.Lerp(mesh.rotation, rot, Time.deltaTime * 10f);
			}
		}
		// Warriors are checked before the player, so mode 1 wins when both apply.
		checkForAnts();
		if (mAnt != null)
		{
			enemyState = 1;
			StopAllCoroutines();
			return;
		}
		checkForMaya();
		if (mayaTransform != null)
		{
			// Cancels any pending waitAndMove so it cannot change the waypoint during the
			// encounter.
			StopAllCoroutines();
			enemyState = 2;
			mTimeAttack = 0f;
			mRandTime = Random.Range(4, 10);
			moving = true;
		}
	}

	public virtual IEnumerator WaitAndNextAntOrMove()
	{
		yield return new WaitForSeconds(1f);
		enemyState = 0;
		StopAllCoroutines();
		mTimeAttack = 0f;
		mRandTime = Random.Range(4, 10);
		moving = true;
	}

	public virtual IEnumerator waitAndMove()
	{
		yield return new WaitForSeconds(2f);
		int lastPoint = currentPoint;
		if (points.Length > 1)
		{
			// Same retry as in AttackMaya; with a single waypoint the enemy returns to the same
			// point.
			while (lastPoint == currentPoint)
			{
				currentPoint = Random.Range(0, points.Length);
			}
		}
		moving = true;
	}
}
