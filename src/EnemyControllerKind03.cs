/*
 * Drives one enemy through a state machine that Update polls each frame. The enemy wanders between
 * random patrol points, searches for a target, then either closes on and swings at an ant or waits
 * near the player object and charges it. The checkForMaya coroutine stores the target in mAnt or
 * mayaTransform and sets kindOfAnt and foundMaya, and normalMove reads these to switch enemyState.
 * RestartState clears the shared timers and flags at each switch. The animation method picks the
 * clip and, in the middle of the Attack clip, starts checkDistanceToMayaAndAttack, which deals
 * damage and drops the enemy into stand-by.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EnemyControllerKind03 : EnemyController
{
	/// <summary>
	/// Seconds that waitEndAnimAndDamage waits before it starts the Attack animation against a
	/// warrior target.
	/// </summary>
	public float windowAttackTime = 2; //TIME TO WAIT AFTER ANT DETECTION TO ATTACK A GROUP

	protected Transform mesh;
	protected Animation anim;

	public Transform[] points;
	protected int currentPoint;
	/// <summary>
	/// Squared distance (sqrMagnitude) to the current patrol point or to mAnt, so its thresholds
	/// are squared units: 7 means about 2.6 units.
	/// </summary>
	private float mDistance = 100;
	private bool moving;
	/// <summary>
	/// Divisor on agent speed during the last approach to a point. It resets to 1 while far away
	/// and grows by 5 per second once close, so after 0.2 s it is 2 and speed is halved.
	/// </summary>
	private float slowDown = 1;

	public int enemyState; //STATE MACHINE - 0 Walking :: 1-Go To Ant :: 2-Go to Maya :: 10-STAND_BY :: 99-GO OUT
	public int kindOfAnt; //-1 Maya - 1-WarriorAnt - 2-NormalAnt - set at checkForMaya

	protected Transform mAnt;
	public TextMesh mText;

	private TextMesh mShadow;

	//To go to maya
	private Transform mayaTransform;
	/// <summary>
	/// Time spent standing near the player before charging. Setting it to -1 marks the charge as
	/// started, so goToMaya stops counting and starts AttackMaya only once.
	/// </summary>
	private float mTimeAttack;
	/// <summary>
	/// The integer Random.Range excludes its upper bound, so the wait before a charge is 2, 3, 4 or
	/// 5 seconds.
	/// </summary>
	private float mRandTime;

	private bool atackAnim;
	private bool isAttacking;
	private bool isDamaging;

	private bool antLooking;

	private ParticleSystem particleAttack;

	public float mayaDistanceToCheck = 15;

	/// <summary>
	/// Only grows from 0 after RestartState, so the stand-by check on it passes as soon as the
	/// Attack clip has finished.
	/// </summary>
	private float state10Time;

	public bool isCheckingMaya;
	public bool foundMaya;
	public bool isWaitForAttack;

	private Renderer mRenderer;
	private Material mMaterial;
	private Color originalColor;
	public Color antColor;

	private AudioSource enemyHit1;
	private AudioSource enemyHit2;

	private float goOutTime;

	/// <summary>
	/// Caches which rim colour was last written (1 player, 2 warrior, 3 ant, 4 patrol), so each
	/// state sets the material only when the colour changes.
	/// </summary>
	private int currentColor = -1;

	/// <summary>
	/// Looks up child objects by fixed names, so those children must exist. Patrol points are
	/// unparented so they stay put in the world while the enemy moves.
	/// </summary>
	public override void Start(){
		//Hide Shadow From Life Render
		mShadow = mText.transform.parent.FindChild("shadow").GetComponent<TextMesh>();
		// Parents the shadow text under the life text so both move together.
		mShadow.transform.parent = mText.transform;

		//HideColiderPoints
		transform.Find("Point01").GetComponent<Renderer>().enabled = false;
		transform.Find("Point02").GetComponent<Renderer>().enabled = false;
		transform.Find("Point03").GetComponent<Renderer>().enabled = false;
		transform.Find("Point04").GetComponent<Renderer>().enabled = false;

		//Find objects
		mRenderer = transform.Find("Enemy_Wasp_Fat/Wasp_Fat_LOW").GetComponent<Renderer>();
		enemyHit1 = transform.Find("hit1").GetComponent<AudioSource>();
		enemyHit2 = transform.Find("hit2").GetComponent<AudioSource>();
		mMaterial = mRenderer.material;
		originalColor = mMaterial.GetColor("_RimColor");

		mesh = transform.Find("Enemy_Wasp_Fat").GetComponent<Transform>();
		anim = transform.Find("Enemy_Wasp_Fat").GetComponent<Animation>();
		particleAttack = transform.Find("Stamp").GetComponent<ParticleSystem>();

		//Set components
		for(int i = 0; i < points.Length; i ++)
		points[i].parent = null;

		// Integer Random.Range excludes its upper bound, so this start index is drawn from 0 to
		// points.Length-1.
		currentPoint = Mathf.RoundToInt(Random.Range(0, points.Length)); //For first start

		// There are 25 warrior slots, and numWarriorIndex marks each one as free (0) or used (1).
		warriorArray = new FollowerControllerWarrior[25];

		//Slots Controll
		numWarriorIndex = new int[25];
		for(int i2 = 0; i2 < 25; i2++)
		numWarriorIndex[i2] = 0;

		moveDirection = new Vector3(0,0,0);

		atckState = AttackState.NormalMove;
		agent = GetComponent<NavMeshAgent>();
		agent.speed = speed;

		shouldFollow = true;

		currentLife = MaxLife;

		mTimeAttack = 0;
		mRandTime = Random.Range(2,6);

		particleAttack.Stop();
		particleAttack.loop = false;

		state10Time = 0;

		mayaController = GameObject.FindGameObjectWithTag("Player").GetComponent<MayaController>();
	}

	/// <summary>
	/// Takes the first free slot and records its index on the warrior. When all 25 slots are used,
	/// nothing is stored and numWarriors stays the same.
	/// </summary>
	public override void addWarrior(FollowerControllerWarrior mTransporter){
		anim.cullingType = AnimationCullingType.AlwaysAnimate;

		for(int i = 0; i < 25; i++){
			if (numWarriorIndex[i] == 0){
				numWarriorIndex[i] = 1;
				mTransporter.indexOnObject = i;
				warriorArray[i] = mTransporter;
				numWarriors ++;
				break;
			}
		}
	}

	/// <summary>
	/// Keeps the warrior reference before the slot is cleared so the delayed coroutine can still
	/// reach it. The counter is clamped so it never goes below zero.
	/// </summary>
	public override void removeWarrior(int indexOfWarrior){
		FollowerControllerWarrior mWarrior = warriorArray[indexOfWarrior];

		warriorArray[indexOfWarrior].restartStateWithoutDeleting();

		warriorArray[indexOfWarrior] = null;
		numWarriorIndex[indexOfWarrior] = 0;

		numWarriors--;
		if(numWarriors < 0)
		numWarriors = 0;

		StartCoroutine_Auto( waitAndCallAgain(mWarrior) );
	}

	/// <summary>
	/// After 0.1 s, a warrior that is not following is handed to the player controller's addWarrior
	/// and marked as following again.
	/// </summary>
	public override IEnumerator waitAndCallAgain(FollowerControllerWarrior mWarrior){
		yield return new WaitForSeconds(0.1f);
		if(!mWarrior.shouldFollow){
		mayaController.addWarrior(mWarrior);
		mWarrior.shouldFollow = true;
		}
	}

	/// <summary>
	/// State 99 returns early, so animation, the life text and the death check stop running once
	/// the enemy is leaving.
	/// </summary>
	public override void Update () {
		if(enemyState == 10)
		//STAND_BY
		standByState();
		else if(enemyState == 0)
		//WALKING
		normalMove();
		else if (enemyState == 1){
		//GO TO ANT
		anim.cullingType = AnimationCullingType.AlwaysAnimate;
		if(kindOfAnt == 1)
		goToWarriorAnt();
		if(kindOfAnt == 2)
		goToAnt();

		}else if (enemyState == 2){
		anim.cullingType = AnimationCullingType.AlwaysAnimate;
		goToMaya();
		}
		else if(enemyState == 99){
		StartCoroutine_Auto(goOutState());
		return;
		}

		animation();

		//Check if renderer is visble
		if(mText.renderer.isVisible){
			// The life text and its shadow are rewritten only while the text is visible.
			mText.text = (string.Empty + currentLife);
			mShadow.text = (string.Empty + currentLife);
		}

		// On death, every used slot is freed through removeWarrior, time is added through the
		// GameManager object, and the enemy switches to state 99.
		if(currentLife <= 0){
			for(int i = 0; i < 25; i++)
				if(numWarriorIndex[i] == 1)
					removeWarrior(i);

			//TimeAdd
			GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManagerTest>().AddTime();

			enemyState = 99;
		}
	}

	/// <summary>
	/// Update starts this coroutine every frame in state 99. goOutTime becomes positive on the
	/// first run, so only that first instance plays the sequence and later ones do nothing.
	/// </summary>
	public virtual IEnumerator goOutState(){
		//Make GoOut
		if(goOutTime <= 0){

		goOutTime += Time.deltaTime;

		agent.Stop(true);
		anim.CrossFade("Damaged",0.1f);
		yield return new WaitForSeconds(1);
		anim.CrossFade("Idle",0.1f);

		// Lerping toward 21 ensures y passes 20 in finite time. At 60 fps each frame closes about
		// 3.3% of the remaining gap before the object is deactivated.
		while(mesh.localPosition.y < 20){
			Vector3 newPos = mesh.localPosition;
			newPos.y = Mathf.Lerp(mesh.localPosition.y, 21, 2 * Time.deltaTime);
			mesh.localPosition = newPos;
			yield return null;
		}

		this.gameObject.active = false;
		}
	}

	/// <summary>
	/// While isWaitForAttack is true, normalMove starts no new search, which gives a three-second
	/// pause after a hit. A second call made during that pause exits at once.
	/// </summary>
	public virtual IEnumerator waitForAttack(){
		if(isWaitForAttack)
		yield break;

		isWaitForAttack = true;
		yield return new WaitForSeconds(3);
		isWaitForAttack = false;
	}

	/// <summary>
	/// Waits until the Attack clip reaches 0.9 and then returns to patrol on that same frame.
	/// </summary>
	public virtual void standByState(){
		//If isn't in normall animation wait 
		if(anim.IsPlaying("Attack")){
		if(anim["Attack"].normalizedTime < 0.9f)
		return;
		}
		state10Time += Time.deltaTime;

		if(state10Time >= 0){
		//Walk Around Again
		//Check For Maya Again
		enemyState = 0;
		RestartState();
		}
	}

	/// <summary>
	/// The player is hit when within squared distance 10 (about 3.2 units). Followers are hit when
	/// within radius 3 on layers 11, 12 and 13 and when goToHome is 0, and they take three Damage
	/// calls.
	/// </summary>
	public virtual IEnumerator checkDistanceToMayaAndAttack(){
		bool hasHit = false;

		//Maya
		if(kindOfAnt == -1){
			float mDistanceMaya = (transform.position - mayaTransform.position).sqrMagnitude;
			if(mDistanceMaya < 10 && mayaTransform.GetComponent<MayaController>()){
				mayaTransform.GetComponent<MayaController>().Damage();
				hasHit = true;
			}
		}

		//Ants
		if(kindOfAnt != -1){
			Collider[] hit2;
			int layer2;

			// A bit mask made from layers 11, 12 and 13.
			layer2 = (1<<11) + (1<<12) + (1<<13);

			hit2 = Physics.OverlapSphere(transform.position, 3, layer2);

			for(int i=0;i<hit2.Length;i++){
				if(hit2[i].gameObject.GetComponent<FollowerController>()){
					FollowerController mFollower = hit2[i].gameObject.GetComponent<FollowerController>();
					if(mFollower.goToHome == 0){
						mFollower.Damage();
						mFollower.Damage();
						mFollower.Damage();
						hasHit = true;
					}
				}
			}
		}

		if(hasHit)
		StartCoroutine_Auto(waitForAttack());

		agent.Stop(true);
		enemyState = 10;
		RestartState();

		//Pick another point and stand by
		int mLastPosition = currentPoint;
		// Draws again each frame until the index differs from the last one, so this needs at least
		// two patrol points to finish.
		while (mLastPosition == currentPoint) {
			currentPoint = Mathf.RoundToInt(Random.Range(0, points.Length));
			yield return null;
		}
	}

	/// <summary>
	/// A hit during a charge at the player sends the enemy back to patrol before losing one life
	/// point.
	/// </summary>
	public override void damage()
	{
		//if Attacking Maya come back
		if (enemyState == 2){
			enemyState = 0;
			RestartState();
		}
		currentLife -= 1;
		isDamaging = true;
	}

	/// <summary>
	/// Clip priority runs from stand-by to attack, then damaged, then run, then idle. Stand-by
	/// waits for the Attack clip to pass 0.9 so a swing is not cut off.
	/// </summary>
	public virtual void animation(){

		if(enemyState == 10 ){

			if(anim.IsPlaying("Attack")){
				if(anim["Attack"].normalizedTime < 0.9f)
					return;
			}
			atackAnim = false;
			anim.CrossFade("Idle",0.1f);

		}else if(atackAnim){
			anim.CrossFade("Attack",0.1f);
			if(enemyState == 1 ){
				// The hit check runs while the Attack animation is between 0.4 and 0.6 normalized
				// time; it puts the enemy in stand-by at once, so it fires once per swing.
				// boomParticle only plays sound and particles while the particle is stopped.
				if(anim["Attack"].normalizedTime > 0.4f && anim["Attack"].normalizedTime < 0.6f){
				 StartCoroutine_Auto(checkDistanceToMayaAndAttack());
				 boomParticle();
				}
			}

			if(enemyState == 2 ){
				if(anim["Attack"].normalizedTime > 0.4f && anim["Attack"].normalizedTime < 0.6f){
				 StartCoroutine_Auto(checkDistanceToMayaAndAttack());
				 boomParticle();
				}
			}

			// The attack flag and particle stop near the end of the clip, which lets the later
			// branches take over on the next frame.
			if(anim["Attack"].normalizedTime > 0.9f){
			 atackAnim = false;
			 particleAttack.Stop();
			}

			isDamaging = false;

		}else if(isDamaging){
			anim.CrossFade("Damaged",0.1f);

			if(anim["Damaged"].normalizedTime > 0.9f)
			isDamaging = false;

		}else if(moving){
				// Run playback speed depends on the squared distance. Below 1, the last speed set
				// is kept.
				if(mDistance > 7){
						anim["Run"].speed = 0.5f;
				}else if(mDistance > 1){
						anim["Run"].speed = 0.3f;
				}

			anim.CrossFade("Run",0.1f);

		}else{
		anim.CrossFade("Idle",0.1f);
		}
	}

	/// <summary>
	/// Sound and placement happen only while the particle is stopped. It is unparented and put 1.3
	/// units ahead of the mesh's forward direction, so it stays where the hit landed.
	/// </summary>
	public virtual void boomParticle(){
		if(particleAttack.isStopped){

			//audio
			if(Random.value > 0.5f)
			enemyHit1.Play();
			else
			enemyHit2.Play();

		particleAttack.transform.parent = null;
		particleAttack.transform.position = transform.position;
		particleAttack.transform.position = particleAttack.transform.position + mesh.forward * 1.3f;
		if(particleAttack.isStopped)
			particleAttack.Play();
		}
	}

	/// <summary>
	/// Goes back to patrol if an attackable ant is near or the player is taking damage. Otherwise
	/// it stands still for mRandTime seconds, turning toward the player, and then starts
	/// AttackMaya.
	/// </summary>
	public virtual void goToMaya(){

		if(currentColor != 1){
		mMaterial.SetColor("_RimColor", originalColor);
		currentColor = 1;
		}
		if(checkForAnts()){
		enemyState = 0;
		RestartState();
		}else{

			//IS IN RANGE - (STOP_ATTACK)
			if(mayaTransform.GetComponent<MayaController>().isDamaging){
			enemyState = 0;
			RestartState();
			}

		if(mTimeAttack < mRandTime && mTimeAttack >= 0){
				agent.Stop(true);
				mTimeAttack += Time.deltaTime;

				//STAND AT MAYA SHADOW
				Vector3 lookDirection = mayaTransform.position - transform.position; //mustn't be normalized
				lookDirection.y = 0;

				if(moving && lookDirection != Vector3.zero){
				Quaternion rot = Quaternion.LookRotation(lookDirection);
				if(Quaternion.Angle(mesh.rotation, rot) > 2)
				mesh.rotation = Quaternion.Lerp(mesh.rotation,rot,Time.deltaTime * 10);
				}

			}else if(mTimeAttack >= mRandTime){
			mTimeAttack = -1;
			StartCoroutine_Auto(AttackMaya());
			}
		}

	}

	/// <summary>
	/// The target point is taken once, so the charge heads to where the player stood when it began.
	/// The loop ends when the state leaves 2, for example after the hit sets stand-by, or when the
	/// path is partial.
	/// </summary>
	public virtual IEnumerator AttackMaya(){
	Vector3 mGoToPoint = mayaTransform.position;
		while(enemyState == 2){

				if(agent.pathStatus == NavMeshPathStatus.PathPartial){
				enemyState = 0;
				RestartState(); 
				yield break;
				}

				agent.speed = speed * 3;
				moving = true;

				agent.Resume();
				agent.destination = mGoToPoint;

				float mDistanceMaya = (transform.position - mGoToPoint).sqrMagnitude;

				// Squared distance 40 is about 6.3 units, where the swing starts.
				if(mDistanceMaya < 40)
				atackAnim = true;

				//ROTATE
				Vector3 horizontalVel = agent.velocity;
				horizontalVel.y = 0;
				if(moving && horizontalVel != Vector3.zero){
				Quaternion rot = Quaternion.LookRotation(horizontalVel);
				if(Quaternion.Angle(mesh.rotation, rot) > 2)
				mesh.rotation = Quaternion.Lerp(mesh.rotation,rot,Time.deltaTime * 10);
				}

			yield return null;
			}
	}

	/// <summary>
	/// A warrior target is held in mayaTransform. antLooking makes the turn toward it happen once
	/// per state entry. waitEndAnimAndDamage starts every frame, but its isAttacking check lets
	/// only the first instance act.
	/// </summary>
	public virtual void goToWarriorAnt(){

	if(currentColor != 2){
		mMaterial.SetColor("_RimColor", Color.red);
		currentColor = 2;
		}

	//LOOK AT
	if(antLooking){
		StartCoroutine_Auto(lookAt(mayaTransform.position - transform.position));
		antLooking = false;
		}
		agent.Stop(true);
		StartCoroutine_Auto(waitEndAnimAndDamage());
	}

	/// <summary>
	/// Once isAttacking is set, the chase stops updating. Turning here only happens when the
	/// heading is more than 15 degrees off.
	/// </summary>
	public virtual void goToAnt(){

	if(isAttacking)//CLEAN VAR
	return;	

		if(currentColor != 3){
		mMaterial.SetColor("_RimColor", antColor);
		currentColor = 3;
		}

		agent.speed = speed*3;
		agent.Resume();
		agent.destination = mAnt.position;

		//ROTATE
		Vector3 horizontalVel = agent.velocity;
		horizontalVel.y = 0;
		if(moving && horizontalVel != Vector3.zero){
		Quaternion rot = Quaternion.LookRotation(horizontalVel);
		if(Quaternion.Angle(mesh.rotation, rot) > 15)
		mesh.rotation = Quaternion.Lerp(mesh.rotation,rot,Time.deltaTime * 10);
		}

		mDistance = (transform.position - mAnt.position).sqrMagnitude;

		// Squared distance 5 is about 2.2 units. Inside it the agent drops to a third of its speed
		// and the swing is triggered.
		if(mDistance <= 5){	
			agent.speed = speed/3f;
			waitEndAnimAndDamageNormalAnt();	
		}
	}

	public virtual void waitEndAnimAndDamageNormalAnt(){

		if(isAttacking)//CLEAN VAR
			return;	

		isAttacking = true;

		atackAnim = true;
	}

	/// <summary>
	/// Slows the Attack clip to 0.1 between 0.1 and 0.3 normalized time, then restores it between
	/// 0.3 and 0.4. This delays the 0.4 to 0.6 hit window that animation checks. Each loop stops
	/// early if the state leaves 1.
	/// </summary>
	public virtual IEnumerator waitEndAnimAndDamage(){

		if(isAttacking)//CLEAN VAR
			yield break;	

		isAttacking = true;

		yield return new WaitForSeconds(windowAttackTime);
		atackAnim = true;

		while(enemyState == 1){
		if(enemyState == 1){//CONDITION AND BREAK
			if(anim["Attack"].normalizedTime > 0.1f && anim["Attack"].normalizedTime < 0.3f){
				anim["Attack"].speed = 0.1f;
				break;
			}	
		}
		yield return null;
		}

		while(enemyState == 1){
		if(enemyState == 1){//CONDITION AND BREAK
			if(anim["Attack"].normalizedTime > 0.3f && anim["Attack"].normalizedTime < 0.4f){
				anim["Attack"].speed = 1;
				break;
			}	
		}
		yield return null;
		}
	}

	/// <summary>
	/// Turns the mesh each frame until it is within 2 degrees of the flattened direction. A zero
	/// direction is skipped, because LookRotation needs a non-zero vector.
	/// </summary>
	public virtual IEnumerator lookAt(Vector3 mLookAt){
			Vector3 horizontalVel = mLookAt;
			horizontalVel.y = 0;

			if(horizontalVel != Vector3.zero){
				Quaternion rot = Quaternion.LookRotation(horizontalVel);
				while(Quaternion.Angle(mesh.rotation, rot) > 2 ){
					mesh.rotation = Quaternion.Lerp(mesh.rotation,rot,Time.deltaTime * 10);
					yield return null;
				}
			}
		}

	/// <summary>
	/// Retries once a second until something is found. Attached warriors come first, then busy ants
	/// within radius 30 on layers 11 and 12 whose goToHome is 0, then layer-18 objects within
	/// mayaDistanceToCheck that are not taking damage. Ants and layer-18 objects need a path that
	/// is not partial.
	/// </summary>
	public virtual IEnumerator checkForMaya(){
	if(isCheckingMaya)
	yield break;

	isCheckingMaya = true;

	while(!foundMaya){
		int i;
//Warriors
		//Priority for warriors:
			if(numWarriors > 0){

				for(i=0;i < 25;i++){
					if(numWarriorIndex[i] == 1){
						mayaTransform = warriorArray[i].GetComponent<Transform>();
						kindOfAnt = 1;
						isCheckingMaya = false;

						foundMaya = true;
						yield break;
					}
				}
			}

	//Ants
		Collider[] hit2;
		int layer2;

		layer2 = (1<<11) + (1<<12);
		hit2 = Physics.OverlapSphere(transform.position, 30, layer2);

			for(i=0;i<hit2.Length;i++){		
				if(hit2[i].gameObject.GetComponent<FollowerController>()){	
					FollowerController mFollower = hit2[i].gameObject.GetComponent<FollowerController>();

					//Check for Ant in normal ground
					NavMeshPath mPath = new NavMeshPath();
					agent.CalculatePath(hit2[i].gameObject.GetComponent<Transform>().position,mPath);
					if(mPath.status == NavMeshPathStatus.PathPartial){
						mAnt = null; //End Attack	

					}else{
						if(mFollower.isBusy == 1 && mFollower.goToHome == 0){
						mAnt = hit2[i].gameObject.GetComponent<Transform>();
						kindOfAnt = 2;
						isCheckingMaya = false;
						Debug.Log("foundMaya - ant");
						foundMaya = true;
						yield break;
						}
					}
				}
			}

		layer2 = 1<<18;
		hit2 = Physics.OverlapSphere(transform.position, mayaDistanceToCheck, layer2);

			for(i=0;i<hit2.Length;i++){
				if(!hit2[i].gameObject.GetComponent<MayaController>().isDamaging){
					mayaTransform = hit2[i].gameObject.GetComponent<Transform>();

					 //NO Path
					NavMeshPath mPath = new NavMeshPath();
					agent.CalculatePath(mayaTransform.position,mPath);

					if(mPath.status == NavMeshPathStatus.PathPartial){
						continue;
					}else{

            		kindOfAnt = -1;
					isCheckingMaya = false;
					foundMaya = true;
					yield break;
					}
				}
			}

		yield return new WaitForSeconds(1);

		}
	}

	//Instead of having 2 collider search with this... huge usless search only for ants!
	public virtual bool checkForAnts(){
		Collider[] hit2;
		int layer2;

		int i = 0;
		layer2 = (1<<11) + (1<<12);
		hit2 = Physics.OverlapSphere(transform.position, 30, layer2);

			for(i=0;i<hit2.Length;i++){		
				if(hit2[i].gameObject.GetComponent<FollowerController>()){	
					FollowerController mFollower = hit2[i].gameObject.GetComponent<FollowerController>();

					//Check for Ant in normal ground
					NavMeshPath mPath = new NavMeshPath();
					agent.CalculatePath(hit2[i].gameObject.GetComponent<Transform>().position,mPath);
					if(mPath.status == NavMeshPathStatus.PathPartial){
						mAnt = null; //End Attack	

					}else{
						if(mFollower.isBusy == 1 && mFollower.goToHome == 0){
						return true;
						}
					}
				}
			}
			return false;
	}

	//Moving around random points
	public override void normalMove(){
	if(currentColor != 4){
		mMaterial.SetColor("_RimColor", originalColor);
		currentColor = 4;
		}

	if(foundMaya){
		//Is Busy - Go to where he is
		if(kindOfAnt == 1){
		enemyState = 1;		
		RestartState();
		}else if(kindOfAnt == 2){
		enemyState = 1;
		RestartState();
		}else if(kindOfAnt == -1){
		enemyState = 2;
		RestartState();
		}
	}else{
	//Start Search
	if(!isWaitForAttack)
	StartCoroutine_Auto(checkForMaya());
	//Get current point
	goToPoint = points[currentPoint].position;
	//Get Distance
	mDistance = (transform.position - goToPoint).sqrMagnitude;

	if(shouldFollow && mDistance > 7){

		agent.speed = speed;
		moving = true;
		slowDown = 1;

		agent.Resume();
		agent.destination = goToPoint;

	}else if (shouldFollow && mDistance > 2){

		slowDown += Time.deltaTime * 5;
		agent.speed = speed / slowDown;

		moving = true;

		agent.Resume();
		agent.destination = goToPoint;

	}else if(moving){//ARRIVED
		agent.Stop(true);

		//WAIT AND MOVE
		moving = false;

		//Wait x seconds
		StartCoroutine_Auto( waitAndMove() );
		}

		//ROTATE
		Vector3 horizontalVel = agent.velocity;
		horizontalVel.y = 0;
		if(moving && horizontalVel != Vector3.zero){
		Quaternion rot = Quaternion.LookRotation(horizontalVel);
		if(Quaternion.Angle(mesh.rotation, rot) > 2)
		mesh.rotation = Quaternion.Lerp(mesh.rotation,rot,Time.deltaTime * 10);
		}
	}
}

//Walking...
public virtual IEnumerator WaitAndNextAntOrMove(){
// After one second, the enemy returns to patrol with its flags reset.
yield return new WaitForSeconds(1);
enemyState = 0;
RestartState();
}

	//WAIT FUNCTION
public virtual IEnumerator waitAndMove(){
	yield return new WaitForSeconds(2);

		int mLastPosition = currentPoint;
		while (mLastPosition == currentPoint) {
			// The float draw is inclusive, so with 4 points a value in 0 to 3 rounds to index 0,
			// 1, 2 or 3.
			currentPoint = Mathf.RoundToInt(Random.Range(0f, points.Length-1));
			yield return null;
		}
		// Setting moving again lets normalMove's arrival branch run at the next point.
		moving = true;
}

	/// <summary>
	/// Clearing foundMaya and isCheckingMaya makes the next normalMove start a fresh search.
	/// antLooking lets a warrior target be turned toward again.
	/// </summary>
	public virtual void RestartState(){
	antLooking = true;
	mTimeAttack = 0;
	mRandTime = Random.Range(2,6);

	moving = true;
	isAttacking = false;

	state10Time = 0;

	foundMaya = false;
	isCheckingMaya = false;
	}

}
