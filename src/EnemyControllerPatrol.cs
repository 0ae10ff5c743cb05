/*
 * Drives a patrolling enemy through a state machine kept in enemyState: each frame Update
 * dispatches to standby (10), patrol (0), attack (2) or leaving (99), then runs animation() and
 * refreshes the floating life text. While patrolling, the checkForMaya coroutine looks for the
 * player or an ant that is inside the enemy's own camera frustum and has a clear line to it.
 * Finding one makes normalMove switch to state 2. goToMaya turns the enemy toward the target, then
 * AttackMaya winds up and charges, and checkDistanceToMayaAndAttack deals the damage and sends the
 * enemy back to patrol. The atackAnim field is shared: animation() moves it from 1 to 2, which
 * releases the charge in AttackMaya.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyControllerPatrol : EnemyController
{
	protected Transform mesh;
	protected Animation anim;
	public Transform[] points;
	protected int currentPoint;
	private float mDistance;
	private bool moving;
	private float slowDown;
	protected int enemyState;
	protected int kindOfAnt;
	protected Transform mAnt;
	public TextMesh mText;
	private TextMesh mShadow;
	private Transform attackTransform;
	private float mTimeAttack;
	private float mRandTime;
	private int atackAnim;
	private bool isAttacking;
	private bool isDamaging;
	private bool antLooking;
	private ParticleSystem particleAttack;
	public Camera cam;
	public bool isCheckingMaya;
	public bool foundMaya;
	private Collider mayaCollider;
	private Collider[] antColliders;
	private float state10Time;
	private bool isWaitForAttack;

	private AudioSource flySound;
	private AudioSource enemyHit1;
	private AudioSource enemyHit2;

	private float goOutTime;


	public EnemyControllerPatrol ()
	{
		mDistance = 100.0f;
		slowDown = 1f;
	}


	/// <summary>
	/// Holds isWaitForAttack true for three seconds after a hit. Meanwhile animation() plays
	/// AfterAttack and normalMove starts no search. A call while the flag is set returns at once,
	/// so the window is not extended.
	/// </summary>
	public virtual System.Collections.IEnumerator waitForAttack (){
		if(isWaitForAttack)
			yield break;
		isWaitForAttack = true;
		yield return new WaitForSeconds(3);
		
		isWaitForAttack = false;
	}

	public override void Start ()
	{
			
		// The shadow is reparented under mText so it moves with the text; Update writes the life
		// value into both.
		mShadow = (TextMesh) mText.transform.parent.FindChild("shadow").GetComponent(typeof(TextMesh));
		mShadow.transform.parent = mText.transform;

		enemyHit1 = (AudioSource) transform.Find("hit1").GetComponent(typeof(AudioSource));
		enemyHit2 = (AudioSource) transform.Find("hit2").GetComponent(typeof(AudioSource));

		// The orthographic size shrinks as the screen gets wider: at 1920x1080 the ratio is about
		// 1.78, so the size is about 2.93. This camera's frustum is the vision volume that
		// checkForMaya tests.
		float mWidth = (float) Screen.width;
		float mHeight = (float) Screen.height;
		float mRatio = mWidth / mHeight;
		
		cam.orthographicSize = 5.2f / mRatio;
		cam.farClipPlane = 26.5f;
		
		mayaController = (MayaController) GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController));
		mayaCollider = (Collider) GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(Collider));

		// Ant colliders are cached once here, so only objects tagged ants when Start runs are ever
		// checked as targets.
		GameObject[] mAnts = GameObject.FindGameObjectsWithTag("ants");
		antColliders = new Collider[mAnts.Length];
		int i = 0;
		
		foreach(GameObject mObject in mAnts){
			antColliders[i] = (Collider) mObject.GetComponent(typeof(Collider));
			i++;
		}
		
		mesh = (Transform) transform.Find("Enemy_Wasp_Fat").GetComponent(typeof(Transform));
		anim = (Animation) transform.Find("Enemy_Wasp_Fat").GetComponent(typeof(Animation));
		anim["Attack"].wrapMode = WrapMode.Once;
		particleAttack = (ParticleSystem) transform.Find("Stamp").GetComponent(typeof(ParticleSystem));

		((Renderer) transform.Find("Point01").GetComponent(typeof(Renderer))).enabled = false;
		((Renderer) transform.Find("Point02").GetComponent(typeof(Renderer))).enabled = false;
		((Renderer) transform.Find("Point03").GetComponent(typeof(Renderer))).enabled = false;
		((Renderer) transform.Find("Point04").GetComponent(typeof(Renderer))).enabled = false;
		
		
		// Waypoints are detached so they keep their world positions while the enemy moves.
		for (int j=0; j<points.Length; j++)
			points[j].parent = null;
		
		// The float result is rounded, so with four points the range 0..3 gives indices 0 to 3,
		// but 0 and 3 each get half the chance of 1 and 2.
		currentPoint = Mathf.RoundToInt(UnityEngine.Random.Range(0.0f, (float) points.Length - 1));

		// numWarriorIndex marks each of the 25 slots in warriorArray as 0 for free or 1 for taken.
		warriorArray = new FollowerControllerWarrior[25];
		numWarriorIndex = new int[25];
		for(int j=0; j<25; j++)
			numWarriorIndex[j] = 0;

		moveDirection = new Vector3(0,0,0);
		atckState = AttackState.NormalMove;
		
		agent = (NavMeshAgent) GetComponent(typeof(NavMeshAgent));
		agent.speed = speed;
		shouldFollow = true;
		
		currentLife = MaxLife;
		
		mTimeAttack = 0;
		mRandTime = UnityEngine.Random.Range(2,6);
		
		particleAttack.Stop();
		particleAttack.loop = false;
		
		state10Time = 0;
		
		flySound = (AudioSource) transform.Find("flySound").GetComponent(typeof(AudioSource));
	}
	
	public override void Update ()
	{
		// State 1 only animates. State 99 starts goOutState on every frame and returns before the
		// animation and life checks, and goOutTime stops the repeat starts.
		switch (enemyState) {
		case 10:
			standByState();
			break;

		case 0:
			normalMove();
			break;

		case 1:
			break;

		case 2:
			goToMaya();
			break;

		case 99 :
			StartCoroutine(goOutState());
			return;
		}
		animation();

		if (mText.renderer.isVisible){
			mText.text = String.Empty + currentLife;
			mShadow.text = String.Empty + currentLife;
		}
		
		// Stopping coroutines first keeps AttackMaya and the others from changing state again.
		// Each occupied warrior slot is then released, and state 99 makes the next Update start
		// goOutState.
		if (currentLife <= 0){
			
			StopAllCoroutines();

			for(int i=0; i<25; i++){
				if(numWarriorIndex[i] == 1)
					removeWarrior(i);
			}
			
			((GameManagerTest) GameObject.FindGameObjectWithTag("GameManager").GetComponent(typeof(GameManagerTest))).AddTime();
			
			this.enemyState = 99;
		}
	}

	/// <summary>
	/// The first run makes goOutTime positive, so later starts exit at once. The mesh's local y is
	/// lerped toward 21 at rate 2*deltaTime, a fraction of the remaining gap each frame. Because
	/// the target lies past 20, the loop ends, and the whole object is then deactivated.
	/// </summary>
	public virtual System.Collections.IEnumerator goOutState (){
		if(goOutTime > 0)
			yield break;

		goOutTime += Time.deltaTime;
		agent.Stop(true);
		anim.CrossFade("Damaged", 0.1f);

		yield return new WaitForSeconds(1);
		anim.CrossFade("Idle", 0.1f);

		while (mesh.localPosition.y < 20){
			mesh.localPosition = new Vector3(mesh.localPosition.x, Mathf.Lerp(mesh.localPosition.y, 21.0f, 2 * Time.deltaTime), mesh.localPosition.z);
			yield return null;
		}

		gameObject.active = false;
	}

	public virtual void die (){
		enemyState = 99;
	}

	/// <summary>
	/// RestartState zeroes state10Time and deltaTime is never negative, so this test passes on the
	/// first call and standby lasts a single Update.
	/// </summary>
	public virtual void standByState (){
		
		state10Time += Time.deltaTime;

		if (state10Time >= 0){
			enemyState = 0;
			RestartState();
		}
	}

	/// <summary>
	/// Tests every half second until a target is found, checking the player first. The player is
	/// skipped while mayaController.isDamaging, and an ant counts only when its goToHome is 0. A
	/// target's bounds must lie in this camera's frustum, and the ray from the enemy to it must hit
	/// nothing on layer 9 (512 is 1 &lt;&lt; 9). Clearing isCheckingMaya on success lets a later
	/// patrol start a new search.
	/// </summary>
	public virtual System.Collections.IEnumerator checkForMaya()
	{
		if (isCheckingMaya)
			yield break;
		isCheckingMaya = true;
		while (!foundMaya){
			
			if (!mayaController.isDamaging && GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(cam), mayaCollider.bounds)){
				Vector3 mPosition = transform.position;
				int mask = 512;
				RaycastHit hit = new RaycastHit();
				
				float mDistance2 = (mayaCollider.transform.position - mPosition).magnitude;
				
				if (!Physics.Raycast(mPosition, mayaCollider.transform.position - mPosition, out hit, mDistance2, mask)){
					attackTransform = mayaCollider.transform;
					isCheckingMaya = false;
					foundMaya = true;
					
					Debug.Log("foundMaya");
					
					yield break;
				}
			}
			
			for (int i = 0; i<antColliders.Length; i++){
				
				if (((FollowerController) antColliders[i].GetComponent(typeof(FollowerController))).goToHome == 0){
					if (GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(cam), antColliders[i].bounds)){
						Vector3 mPosition2 = transform.position;
						int mask2 = 512;
						RaycastHit hit2 = new RaycastHit();
						
						float mDistance3 = (antColliders[i].transform.position - mPosition2).magnitude;
						
						if (!Physics.Raycast(mPosition2, antColliders[i].transform.position - mPosition2, out hit2, mDistance3, mask2)){
							attackTransform = antColliders[i].transform;
							isCheckingMaya = false;
							foundMaya = true;
							yield break;
						}
					}
				}
			}
			yield return new WaitForSeconds(0.5f);
		}
	}

	public virtual void goToMaya (){
		// For the first half second of state 2, the agent stands still while the mesh turns toward
		// the target. Setting -1 fails both tests, so AttackMaya starts once per attack, until
		// RestartState resets the timer to 0.
		if (mTimeAttack < 0.5f && mTimeAttack >= 0){
			agent.Stop(true);
			mTimeAttack += Time.deltaTime;
			
			Vector3 lookDirection = attackTransform.position - transform.position;
			lookDirection.y = 0;
			
			if (moving && lookDirection != Vector3.zero){
				Quaternion rot = Quaternion.LookRotation(lookDirection);
				
				if (Quaternion.Angle(mesh.rotation, rot) > 2)
					mesh.rotation = Quaternion.Lerp(mesh.rotation, rot, Time.deltaTime * 10);
			}
		}
		
		if (mTimeAttack >= 0.5f){
			mTimeAttack = -1;
			StartCoroutine(AttackMaya());
		}
	}

	/// <summary>
	/// Runs once per frame while in state 2. A partial path means the target can't be reached, so
	/// the enemy drops to standby. While atackAnim is 1 the agent holds still during LoadAttack. At
	/// 2 it charges at five times its speed toward the target's current position. Under squared
	/// distance 2 it starts the hit check; a hit sets state 10, which ends this loop.
	/// </summary>
	public virtual System.Collections.IEnumerator AttackMaya (){
		
		var mDistanceMaya = (transform.position - attackTransform.position).sqrMagnitude;
		while (enemyState == 2){

			if (agent.pathStatus == NavMeshPathStatus.PathPartial){
				Debug.Log("no llego");
				atackAnim = 0;
				agent.Stop(true);
				enemyState = 10;
				RestartState();
				yield break;
			}

			if (atackAnim == 0){
				atackAnim = 1;
			}

			if (atackAnim == 1)
				agent.Stop(true);

			if (atackAnim == 2){
				agent.speed = speed * 5;
				moving = true;
				agent.Resume();
				agent.destination = attackTransform.position;
			}


			mDistanceMaya = (transform.position - attackTransform.position).sqrMagnitude;
			if (mDistanceMaya < 2){
				StartCoroutine(checkDistanceToMayaAndAttack());
			}
			
			var horizontalVel = agent.velocity;
			horizontalVel.y = 0;
			
			if (moving && horizontalVel != Vector3.zero){
				
				var rot = Quaternion.LookRotation(horizontalVel);
				
				if (Quaternion.Angle(mesh.rotation, rot) > 2)
					mesh.rotation = Quaternion.Lerp(mesh.rotation, rot, Time.deltaTime * 10);
			}
			
			
			yield return null;
		}
	}

	/// <summary>
	/// The squared limit of 20 is wider than AttackMaya's 2, so from that caller this test passes.
	/// A MayaController target is damaged once. Each follower on layers 11 to 13 within 5 units
	/// whose goToHome is 0 is damaged three times. Only the first hit calls boomParticle. With no
	/// hit the coroutine ends and AttackMaya keeps charging.
	/// </summary>
	public virtual System.Collections.IEnumerator checkDistanceToMayaAndAttack (){
		isAttacking = false;
		var mDistanceMaya = (transform.position - attackTransform.position).sqrMagnitude;
		
		if (mDistanceMaya < 20){
			if ((MayaController) attackTransform.GetComponent(typeof(MayaController))){
				((MayaController) attackTransform.GetComponent(typeof(MayaController))).Damage();
				boomParticle();
				isAttacking = true;
			}
			
			var mask3 = (1 << 11) | (1 << 12) | (1 << 13);
			
			Collider[] hitColliders = null;
			
			hitColliders = Physics.OverlapSphere(transform.position, 5, mask3);
			for (var i = 0; i < hitColliders.Length; i++){
				if ((FollowerController) hitColliders[i].gameObject.GetComponent(typeof(FollowerController))){
					FollowerController mTransporter = (FollowerController) hitColliders[i].gameObject.GetComponent(typeof(FollowerController));
					if (mTransporter.goToHome == 0){
						((FollowerController) hitColliders[i].GetComponent(typeof(FollowerController))).Damage();
						((FollowerController) hitColliders[i].GetComponent(typeof(FollowerController))).Damage();
						((FollowerController) hitColliders[i].GetComponent(typeof(FollowerController))).Damage();
						
						if (!isAttacking)
							boomParticle();
						isAttacking = true;
					}
				}
			}
			
		}

		if (isAttacking){
			StartCoroutine(waitForAttack());
		}
		else
			yield break;

		// The old index is kept so the loop below draws again each frame until it gets a different
		// waypoint.
		var mCurrentPoint = currentPoint;
		atackAnim = 0;
		agent.Stop(true);
		enemyState = 10;
		RestartState();
		
		
		
		while (mCurrentPoint == currentPoint){
			// Integer Random.Range leaves out its upper bound, so points.Length lets every
			// waypoint be chosen. With one point this loop never ends, because currentPoint
			// cannot change.
			currentPoint = Mathf.RoundToInt(UnityEngine.Random.Range(0, points.Length));
			yield return null;
		}
	}

	public virtual void waitToEndBoom (){
		boomParticle();
	}

	public virtual void checkForAnts (){
		kindOfAnt = 0;
		mAnt = null;
	}

	public override  void damage (){
		// isDamaging asks animation() for a hurt clip. Both attack branches clear it, so damage
		// taken during the wind-up or the charge shows no hurt clip.
		currentLife -= 1;
		isDamaging = true;
	}

	/// <summary>
	/// Checks run in priority order and the first match returns: state -1, the post-attack wait,
	/// standby, wind-up, charge, hurt, and then run or idle.
	/// </summary>
	public virtual  void animation (){
		
		if (this.enemyState == -1){
			anim.CrossFade("Damaged", 0.1f);
			return;
		}
		
		if (isWaitForAttack){
			anim.CrossFade("AfterAttack", 0.1f);
			return;
		}
		
		if (this.enemyState == 10){
			particleAttack.Stop();
			atackAnim = 0;
			anim.CrossFade("Idle", 0.1f);
			return;
		}
			
		
		if (atackAnim == 1){
			anim.cullingType = AnimationCullingType.AlwaysAnimate;
			anim["LoadAttack"].speed = 2.5f;
			anim.CrossFade("LoadAttack", 0.1f);
			// Once LoadAttack passes 80%, played at 2.5 speed, atackAnim becomes 2, which is the
			// signal AttackMaya waits for before it charges.
			if (anim["LoadAttack"].normalizedTime > 0.8f)
				atackAnim = 2;
			isDamaging = false;
			return;
		}
		
		if (atackAnim == 2){
			anim.CrossFade("Attack", 0.1f);
			isDamaging = false;
			return;
		}
		
		if (isDamaging){
			anim.cullingType = AnimationCullingType.AlwaysAnimate;
			// Alternates Damaged and Damaged2 as each nears its end, or picks one at random.
			// isDamaging clears once either clip passes 90%.
			if (anim.IsPlaying("Damaged") && anim["Damaged"].normalizedTime > 0.8f)
				anim.CrossFade("Damaged2", 0.1f);
			else if (anim.IsPlaying("Damaged2") && anim["Damaged2"].normalizedTime > 0.8f){
				anim.CrossFade("Damaged", 0.1f);
			}else if (!anim.IsPlaying("Damaged") && !anim.IsPlaying("Damaged2")){
				if (UnityEngine.Random.value > 0.5f)
					anim.CrossFade("Damaged", 0.1f);
				else
					anim.CrossFade("Damaged2", 0.1f);
			}
			
			if (anim["Damaged"].normalizedTime > 0.9f || anim["Damaged2"].normalizedTime > 0.9f)
				isDamaging = false;
			
			return;
		}
		
		if (moving){
			// mDistance is the squared distance from normalMove, so 7 is about 2.6 units. At 1 or
			// less, Run keeps its last speed.
			if (mDistance > 7 )
				anim["Run"].speed = 0.5f;
			else if( mDistance > 1 )
				anim["Run"].speed = 0.3f;
			anim.CrossFade("Run", 0.1f);
			
			return;
		}
		else
			anim.CrossFade("Idle", 0.1f);
	}

	/// <summary>
	/// Fires only after the previous burst has stopped. The emitter is detached and placed 1.3
	/// units ahead of the mesh, so it stays there instead of following the enemy.
	/// </summary>
	public virtual void boomParticle (){
		if (particleAttack.isStopped){
			if (UnityEngine.Random.value > 0.5f)
				enemyHit1.Play();
			else
				enemyHit2.Play();

			particleAttack.transform.parent = null;
			particleAttack.transform.position = transform.position;
			particleAttack.transform.position = particleAttack.transform.position + mesh.forward * 1.3f;
			if (particleAttack.isStopped)
				particleAttack.Play();
		}
	}

	public virtual  void waitEndAnimAndDamage (){
		
	}

	public virtual System.Collections.IEnumerator lookAt (Vector3 mLookAt){
		var horizontalVel = mLookAt;
		horizontalVel.y = 0;
		
		if (horizontalVel != Vector3.zero){
			var rot = Quaternion.LookRotation(horizontalVel);
			
			// Turns the mesh by 10*deltaTime of the remaining angle each frame until it is within
			// 2 degrees; a vertical or zero direction does nothing.
			while (Quaternion.Angle(mesh.rotation, rot) > 2){
				mesh.rotation = Quaternion.Lerp(mesh.rotation, rot, Time.deltaTime * 10);
				yield return null;
			}
		}
	}

	public override  void normalMove (){
		
		// After switching to state 2, this call still steers toward the waypoint for one frame.
		if (foundMaya){
			enemyState = 2;
			RestartState();
		}
		else if(!isWaitForAttack)
			StartCoroutine(checkForMaya());
		
		
		
		goToPoint = points[currentPoint].position;
		mDistance = (transform.position - goToPoint).sqrMagnitude;
		
		
		// Squared distance above 7 gives full speed. From 2 to 7, slowDown grows by 5 per second
		// and divides the speed, so after 0.2 s the speed is halved. At 2 or less the agent stops
		// and waitAndMove picks the next point.
		if (shouldFollow && mDistance > 7){
			agent.speed = speed;
			moving = true;
			slowDown = 1f;
			agent.Resume();
			agent.destination = goToPoint;
		}
		else if (shouldFollow && mDistance > 2){
			slowDown += Time.deltaTime * 5;
			agent.speed = speed / slowDown;
			moving = true;
			agent.Resume();
			agent.destination = goToPoint;
		}
		
		else if (moving){
			agent.Stop(true);
			moving = false;
			StartCoroutine(waitAndMove());
		}
		
		var horizontalVel = agent.velocity;
		horizontalVel.y = 0;
		
		if (moving && horizontalVel != Vector3.zero){
			
			var rot = Quaternion.LookRotation(horizontalVel);
			
			if (Quaternion.Angle(mesh.rotation, rot) > 2)
				mesh.rotation = Quaternion.Lerp(mesh.rotation, rot, Time.deltaTime * 10);
		}
		
	}

	public virtual System.Collections.IEnumerator waitAndMove (){
		// The integer Range waits 1, 2 or 3 whole seconds. moving stays false until then, so
		// normalMove doesn't start a second wait.
		yield return new WaitForSeconds(UnityEngine.Random.Range(1,4));
		var mCurrentPoint = currentPoint;
		while (mCurrentPoint == currentPoint){
			currentPoint = Mathf.RoundToInt(UnityEngine.Random.Range(0.0f, (float) points.Length - 1));
			yield return null;
		}
		
		moving = true;
	}

	/// <summary>
	/// Clearing foundMaya here lets normalMove start a new search after an attack, while
	/// attackTransform still holds the last target.
	/// </summary>
	public virtual void RestartState (){
		antLooking = true;
		mTimeAttack = 0;
		state10Time = 0;
		mRandTime = UnityEngine.Random.Range(2 , 6);
		moving = true;
		isAttacking = false;
		foundMaya = false;
	}

	/// <summary>
	/// Takes the first free slot and stores its index on the warrior. With all 25 slots taken,
	/// nothing is stored and numWarriors is unchanged.
	/// </summary>
	public override void addWarrior (FollowerControllerWarrior mTransporter){
		for(int i=0; i<25; i++){
			if(numWarriorIndex[i] == 0){
				numWarriorIndex[i] = 1;
				mTransporter.indexOnObject = i;
				warriorArray[i] = mTransporter;
				this.numWarriors += 1;
				break;
			}
		}
	}

	/// <summary>
	/// Expects the slot to hold a warrior. The count is kept from going below zero, and the warrior
	/// goes back to the player after a delay.
	/// </summary>
	public override void removeWarrior (int indexOfWarrior){

		var mWarrior = warriorArray[indexOfWarrior];
		
		warriorArray[indexOfWarrior].restartStateWithoutDeleting();
		warriorArray[indexOfWarrior] = null;
		numWarriorIndex[indexOfWarrior] = 0;
		this.numWarriors -= 1;
		if(this.numWarriors < 0)
			this.numWarriors = 0;


		StartCoroutine(waitAndCallAgain(mWarrior));
	}

	public override System.Collections.IEnumerator waitAndCallAgain (FollowerControllerWarrior mWarrior){
		// The warrior is handed to mayaController only if it isn't already following, and is then
		// marked as following.
		yield return new WaitForSeconds(0.1f);

		if (!mWarrior.shouldFollow){
			mayaController.addWarrior(mWarrior);
			mWarrior.shouldFollow = true;
		}
	}
}
