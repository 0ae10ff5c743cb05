/*
 * Drives a patrolling enemy that wanders between randomly chosen points on a NavMeshAgent, scans
 * for targets and switches among patrol (0), ant attack (1), Maya attack (2), stand-by after a
 * swing (10) and a death exit (99). Update dispatches on enemyState each frame, then calls
 * animation(), which both picks the clip and fires the hit check during the Attack clip.
 * checkForMaya runs as a polling coroutine during patrol and sets foundMaya, kindOfAnt and
 * mayaTransform, which normalMove reads to pick the next state. RestartState must be called on
 * every state change, because it clears the per-state flags that the other methods use as guards.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EnemyControllerPatrol02 : EnemyController 
{
	
	/// <summary>
	/// Seconds a warrior-ant attack waits in waitEndAnimAndDamage before the Attack clip starts.
	/// </summary>
	public float windowAttackTime=2f;
	
	//Son las animaciones, ojo, quiza no se llame animation
	protected Transform mesh;
	protected Animation anim;

	//Array of points to patrol, randomly chosen
	public Transform[] points;

	//Current points to goto, chose randombly
	protected int currentPoint;
	
	/// <summary>
	/// Holds a squared distance, either to the patrol point or to mAnt, so its thresholds compare
	/// against squared units.
	/// </summary>
	float mDistance=100f;
	
	/// <summary>
	/// Gates mesh rotation and the Run clip, and its true-to-false edge in normalMove starts
	/// waitAndMove only once per arrival.
	/// </summary>
	bool moving;
	
	/// <summary>
	/// Divisor on agent speed while approaching a point; reset to 1 whenever the enemy is far from
	/// it.
	/// </summary>
	float slowDown=1;	
	
	//0: Patrol, 1: Go To Ant
	public int enemyState=0;
	
	//0: normal ant, 1: warriorAnt
	public int kindOfAnt;
	
	/// <summary>
	/// Ant chosen by checkForMaya for kindOfAnt 2; it is set to null when a candidate's path is
	/// only partial.
	/// </summary>
	protected Transform mAnt;
	public TextMesh mText;
	
	/// <summary>
	/// Copy of the life text, found next to mText and reparented under it in Start so both move
	/// together.
	/// </summary>
	TextMesh mShadow;

	/// <summary>
	/// Current target; depending on kindOfAnt it can be a warrior, a busy ant or an object carrying
	/// MayaController.
	/// </summary>
	Transform mayaTransform;
	/// <summary>
	/// Compared with mRandTime in goToMaya; -1 marks that the attack coroutine has been started.
	/// </summary>
	float mTimeAttack;
	float mRandTime;
	
	/// <summary>
	/// Set when a swing should play; animation() clears it once the Attack clip passes 0.9
	/// normalized time.
	/// </summary>
	bool atackAnim=false;
	/// <summary>
	/// Guard so the ant attack routines start one swing per state; only RestartState clears it.
	/// </summary>
	bool isAttacking;
	bool isDamaging;
	
	/// <summary>
	/// Makes goToWarriorAnt turn toward the target once per state entry; RestartState re-arms it.
	/// </summary>
	bool antLooking;
	
	ParticleSystem particleAttack;
	
	/// <summary>
	/// Radius of the OverlapSphere scans in checkForMaya and checkForAnts.
	/// </summary>
	public float mayaDistanceToCheck=15f;
	float state10Time;
	
	/// <summary>
	/// Guard so only one checkForMaya coroutine polls at a time, even though normalMove starts it
	/// every frame.
	/// </summary>
	protected bool isCheckingMaya;
	
	protected bool foundMaya;
	
	//Enemy Sounds
	AudioSource enemyHit1;
	AudioSource enemyHit2;
	
	/// <summary>
	/// True for 3 seconds after a swing lands; while set, normalMove starts no new target scan.
	/// </summary>
	bool isWaitForAttack;
	
	/// <summary>
	/// Becomes non-zero on the first goOutState call, so later calls from Update end at once.
	/// </summary>
	float goOutTime = 0f;
	
	
	
	
	/// <summary>
	/// Child lookups by name (hit1, hit2, Enemy_Wasp_Fat, Stamp, Point01-04) and the Player and
	/// shadow objects must exist, or the casts and field uses below fail.
	/// </summary>
	public override void Start () 
		{
			//Ray icon of monster
			mShadow = (TextMesh) mText.transform.parent.FindChild("shadow").GetComponent(typeof(TextMesh));
			mShadow.transform.parent = mText.transform;

			//Desactivamos los renders de la caja
			((Renderer) transform.Find("Point01").GetComponent(typeof(Renderer))).enabled = false;
			((Renderer) transform.Find("Point02").GetComponent(typeof(Renderer))).enabled = false;
			((Renderer) transform.Find("Point03").GetComponent(typeof(Renderer))).enabled = false;
			((Renderer) transform.Find("Point04").GetComponent(typeof(Renderer))).enabled = false;

			//Sounds
			enemyHit1 = (AudioSource) transform.Find("hit1").GetComponent(typeof(AudioSource));
			enemyHit2 = (AudioSource) transform.Find("hit2").GetComponent(typeof(AudioSource));

			//Animation & Mesh code
			mesh = (Transform) transform.Find("Enemy_Wasp_Fat").GetComponent(typeof(Transform));
			anim = (Animation) transform.Find("Enemy_Wasp_Fat").GetComponent(typeof(Animation));
			particleAttack = (ParticleSystem) transform.Find("Stamp").GetComponent(typeof(ParticleSystem));
			
			
			// Patrol points are detached so they stay fixed in the world while the enemy moves.
			for(int i = 0; i < points.Length; i++)
				points[i].parent = null;

			//Select one point to go at randomly

			//Initial variables
			currentPoint = Mathf.RoundToInt(UnityEngine.Random.Range(0, points.Length));
			//Para almacenar los warrior
			warriorArray = new FollowerControllerWarrior[25];
			//Para saber cuando usamos o no usar un frame
			numWarriorIndex = new int[25];
			    // A 0 in numWarriorIndex marks a free warriorArray slot, a 1 an occupied one.
			    for (int i= 0;i<25;i++)
				numWarriorIndex [i]=0;
			moveDirection = new Vector3(0f,0f,0f);
			//0: Waiting, 1: atacking, 2: Defending
			atckState = AttackState.NormalMove;
			agent = (NavMeshAgent) GetComponent(typeof(NavMeshAgent));
			agent.speed = speed;
			shouldFollow = true;
			currentLife = MaxLife;

			mTimeAttack=0;
			// Integer Random.Range excludes its upper bound, so this yields 2 to 5.
			mRandTime = UnityEngine.Random.Range(2,6);
			particleAttack.Stop();
			particleAttack.loop = false;
			state10Time = 0;
			mayaController = (MayaController) GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController));

			
		}
		
		/// <summary>
		/// Takes the first free slot of 25 and stores that index on the warrior so removeWarrior
		/// can find it; when all 25 are taken the warrior is not stored and numWarriors is
		/// unchanged.
		/// </summary>
		public override void addWarrior(FollowerControllerWarrior mTransporter){

			// Keeps the animation running while the enemy is off screen once warriors are
			// attached.
			anim.cullingType = AnimationCullingType.AlwaysAnimate;

			for(int i = 0; i < 25;i++ ){
				if(numWarriorIndex[i] == 0)
				{
					numWarriorIndex[i] = 1;
					mTransporter.indexOnObject = i;
					warriorArray[i] = mTransporter;
					numWarriors++;
					break;
				}
			}

		}
		/// <summary>
		/// Frees the slot and resets the warrior, then after 0.1 s waitAndCallAgain gives it back
		/// to mayaController if it is not already following.
		/// </summary>
		public override void removeWarrior(int indexOfWarrior)
		{
			FollowerControllerWarrior mWarrior = warriorArray[indexOfWarrior];
			warriorArray[indexOfWarrior].restartStateWithoutDeleting();
			warriorArray[indexOfWarrior] = null;
			numWarriorIndex[indexOfWarrior] = 0;
			numWarriors--;
			if(numWarriors<0)
				numWarriors = 0;
			StartCoroutine (waitAndCallAgain(mWarrior));
		}
		//Esta corutina libera el warrior de los soldados
		public override IEnumerator waitAndCallAgain(FollowerControllerWarrior mWarrior)
		{
			yield return new WaitForSeconds(0.1f);
			if(!mWarrior.shouldFollow)
			{
				mayaController.addWarrior(mWarrior);
				mWarrior.shouldFollow = true;
			}
		}
		
		//This functions needs to be overwritten by each enemy
		public override void Update () 
		{
			// States 0 and 10 read foundMaya, enemyState and the guard flags set by the
			// coroutines, so the order of calls within a frame matters.
			if(enemyState == 10){
				standByState();
			}
			else if(enemyState == 0){
				normalMove();
			}
			else if(enemyState == 1){
				//For the normal ant
				if(kindOfAnt == 1){
					goToWarriorAnt();
				}
				if(kindOfAnt == 2){
					goToAnt();
				}
			}
			else if(enemyState == 2){
				//Golpea a maya
				goToMaya();
			}
			else if(enemyState == 99){
				// Returns before animation() so the death sequence owns the clips; goOutState
				// ignores repeat starts through goOutTime.
				StartCoroutine (goOutState());
				return;
			}
			animation();

			// Life text is only rewritten when its renderer is visible.
			if(mText.renderer.isVisible)
			
			{
				
				mText.text = "" + currentLife;
				
				mShadow.text = "" + currentLife;
				
			}
			
			// On death every occupied warrior slot is released and the timer is extended once;
			// after this, state 99 makes Update return early, so this block does not run again.
			if(currentLife <=0)
			{
				for(int i=0;i<25;i++){
					if(numWarriorIndex[i] == 1)
						removeWarrior(i);
				}
				((GameManagerTest) GameObject.FindGameObjectWithTag("GameManager").GetComponent(typeof(GameManagerTest))).AddTime();
				enemyState = 99;
			}

		}

		/// <summary>
		/// Plays Damaged for a second, then raises the mesh each frame; lerping toward 21 ensures y
		/// passes 20 and the loop ends before the object is deactivated.
		/// </summary>
		public virtual IEnumerator goOutState(){
			if(goOutTime > 0)
				yield break;
			goOutTime += Time.deltaTime;
			agent.Stop(true);
			anim.CrossFade("Damaged",0.1f);
			yield return new WaitForSeconds(1f);
			anim.CrossFade("Idle",0.1f);
			while(mesh.localPosition.y < 20){
				Vector3 localPos = mesh.localPosition;
				localPos.y = Mathf.Lerp(mesh.localPosition.y , 21, 2 * Time.deltaTime);
				mesh.localPosition = localPos;
				yield return null;
			}
			gameObject.active = false;
		}
		/// <summary>
		/// Holds isWaitForAttack for 3 seconds, which pauses target scanning in normalMove.
		/// </summary>
		public virtual IEnumerator waitForAttack(){
			if(isWaitForAttack)
				yield break;
			isWaitForAttack = true;
			yield  return new WaitForSeconds(3f);
			isWaitForAttack = false;
		}
		
		/// <summary>
		/// Waits only while the Attack clip is below 0.9; state10Time is reset to 0 by RestartState
		/// and only grows, so the test passes on the first later frame and patrol resumes.
		/// </summary>
		public virtual void standByState()
		{
			if(anim.IsPlaying("Attack") && anim["Attack"].normalizedTime < 0.9f)
					return;
			state10Time += Time.deltaTime;
			if(state10Time >= 0){
				enemyState = 0;
				RestartState();
			}
		}
		/// <summary>
		/// Runs synchronously up to its first yield, so setting enemyState to 10 stops animation()
		/// from calling it again during the same 0.4–0.6 swing window.
		/// </summary>
		public virtual IEnumerator checkDistanceToMayaAndAttack(){
			bool hitTarget = false;
			float mDistanceToMaya = (transform.position - mayaTransform.position).sqrMagnitude;
			// Squared distance below 10 means within about 3.16 units of the target.
			if(mDistanceToMaya< 10){
				if(((MayaController) mayaTransform.GetComponent(typeof(MayaController)))){
					((MayaController) mayaTransform.GetComponent(typeof(MayaController))).Damage();
					hitTarget = true;
				}
				//Check distance to ants 
				Collider[] hit;
				var layer = 0;
				// Ants on layers 11, 12 and 13 within 5 units are hit too, three Damage calls
				// each, unless they are heading home.
				layer = 1 << 11 | 1 << 12 | 1 << 13;
				//null the array
				hit = null;
				{
					hit = Physics.OverlapSphere(transform.position, 5, layer);
					for(int i =0 ;i<hit.Length;i++){
						if((FollowerController) hit[i].gameObject.GetComponent(typeof(FollowerController))){
							FollowerController mFollower = (FollowerController) hit[i].gameObject.GetComponent(typeof(FollowerController));
							//Is not go to home
							if(mFollower.goToHome == 0){
								//He attacks to the top of the tower
								((FollowerController) hit[i].GetComponent(typeof(FollowerController))).Damage();
								((FollowerController) hit[i].GetComponent(typeof(FollowerController))).Damage();
								((FollowerController) hit[i].GetComponent(typeof(FollowerController))).Damage();
								//He should to die
								hitTarget = true;
							}
						}
					}
				}
			}
			if(hitTarget){
				//If the eenmy hit someone he should wait to enter in state 0
				StartCoroutine(waitForAttack());
			}
				
			agent.Stop(true);
			enemyState = 10;
			RestartState();
			//Choose other point
			int aux = currentPoint;
			// Re-rolls once per frame until a different point index comes up.
			while(aux == currentPoint){
				currentPoint = Mathf.RoundToInt(UnityEngine.Random.Range(0, points.Length));
				yield return null;
			}
		}
		
		//Cuando al enemigo le pegan, simplemento se reestablece el estado de patrullar 
		public override void damage()
		{
			if(enemyState == 2)
			{
				enemyState = 0;
				RestartState();
			}
			currentLife = currentLife - 1;
			isDamaging = true;
		}
		
		//Controla la animacion, por cada frame
		public virtual void animation()
		{
						//Por si esta en el estado 10 o has sido aturdido y debes esperar
			if(enemyState ==10){
				if(anim.IsPlaying("Attack") && anim["Attack"].normalizedTime < 0.9f)
					return;
				atackAnim = false;
				anim.CrossFade("Idle",0.1f);
			}
			else if(atackAnim ==true)
			{
				anim.CrossFade("Attack",0.1f);
				// The hit lands between 0.4 and 0.6 normalized time, for ant and Maya attacks
				// alike.
				if(enemyState ==1 && anim["Attack"].normalizedTime > 0.4f && anim["Attack"].normalizedTime < 0.6f )
				{
					StartCoroutine(checkDistanceToMayaAndAttack());
					boomParticle();
				}
				if(enemyState ==2 && anim["Attack"].normalizedTime > 0.4f && anim["Attack"].normalizedTime < 0.6f )
				{
					StartCoroutine(checkDistanceToMayaAndAttack());
					boomParticle();
				}
				if(anim["Attack"].normalizedTime > 0.9f )
				{
					atackAnim = false;
					particleAttack.Stop();
				}
				isDamaging = false;
				
			}
			else if(isDamaging==true)
			{
				anim.CrossFade("Damaged",0.1f);
				if(anim["Damaged"].normalizedTime > 0.9f )
					isDamaging = false;
			}			
			else if(moving == true)
			{
				// mDistance is squared, so beyond about 2.65 units Run plays at 0.5 speed, between
				// 1 and 2.65 at 0.3, and closer than 1 unit the speed is left as it was.
				if(mDistance >7f)
					anim["Run"].speed = 0.5f;
				else if(mDistance>1f)
					anim["Run"].speed = 0.3f;
				anim.CrossFade("Run",0.1f);
			}
			else
			{
				anim.CrossFade("Idle",0.1f);
			}
		}
		
		/// <summary>
		/// Plays one of the two hit sounds at even odds, and moves the detached particle 1.3 units
		/// in front of the mesh, only when the effect is not already playing.
		/// </summary>
		public virtual void boomParticle()
		{
			if(particleAttack.isStopped){	
				if(UnityEngine.Random.value > 0.5f)
					enemyHit1.Play();
				else
					enemyHit2.Play();
				particleAttack.transform.parent = null;
				particleAttack.transform.position = transform.position;
				particleAttack.transform.position += mesh.forward * 1.3f;
				if(particleAttack.isStopped)
					particleAttack.Play();
			}
		}
		
		/// <summary>
		/// Drops back to patrol when a busy ant is in range or when the target is already taking
		/// damage.
		/// </summary>
		public virtual void goToMaya()
		{
			if(checkForAnts()){
				enemyState = 0;
				RestartState();
				return;
			}
            if( ((MayaController) mayaTransform.GetComponent(typeof(MayaController))).isDamaging == true)
            {
                enemyState = 0;
                RestartState();
            }
			mTimeAttack = 100;
			if(mTimeAttack < mRandTime && mTimeAttack >= 0)
			{
				mTimeAttack += Time.deltaTime;
				Vector3 horizontalVel = mayaTransform.position - transform.position;
				
				horizontalVel.y = 0f;
				if (moving && horizontalVel != Vector3.zero) {
					var rot = Quaternion.LookRotation(horizontalVel);
					if (Quaternion.Angle(mesh.rotation, rot) > 2)
						mesh.rotation = Quaternion.Lerp(mesh.rotation, rot, Time.deltaTime * 10.0f);
				}
			}
			else if(mTimeAttack >= mRandTime)
			{
				mTimeAttack = -1;
				StartCoroutine( AttackMaya());
			}
            
        } 
		
		
		/// <summary>
		/// Chases at three times normal speed toward the target's live position, but starts the
		/// swing by squared distance to its position when the attack began: below 40, about 6.3
		/// units.
		/// </summary>
		public virtual IEnumerator AttackMaya()
        { 
			Vector3 mGoToPoint = mayaTransform.position;
			while(enemyState == 2)
			{
					// A partial path means the target can't be reached, so the chase is dropped.
					if(agent.pathStatus == NavMeshPathStatus.PathPartial)
					{
						Debug.Log("no llego");
	                    enemyState = 0;
						RestartState();
						yield break;
					}
					agent.speed = speed*3;
	                moving = true;
					agent.Resume();
	                agent.destination = mayaTransform.position;
	
					float mDistanceMaya = (transform.position - mGoToPoint).sqrMagnitude;
					
					if(mDistanceMaya < 40)
						atackAnim = true;
	                 //Cut the inclination of the enemy
	                 Vector3 horizontalVel = agent.velocity;
	                 horizontalVel.y = 0;
	
	                 //Rotate to the velocity that it's moving 
	                 if (moving && horizontalVel != Vector3.zero) {
	                         var rot = Quaternion.LookRotation(horizontalVel);
	                         if (Quaternion.Angle(mesh.rotation, rot) > 2)
	                                 mesh.rotation = Quaternion.Lerp(mesh.rotation, rot, Time.deltaTime * 10.0f);
	                 }
				 yield return null;
			}
        }
		/// <summary>
		/// Stops the agent and turns to the warrior once per state; waitEndAnimAndDamage is called
		/// each frame, but isAttacking lets only the first call through.
		/// </summary>
		public virtual void goToWarriorAnt()
		{	

			if(antLooking){
				StartCoroutine(lookAt(mayaTransform.position - transform.position));
				antLooking = false;
			}
			agent.Stop(true);

			StartCoroutine( waitEndAnimAndDamage());
		}
		/// <summary>
		/// Chases the chosen ant at triple speed and starts one swing when the squared distance is
		/// at most 1, so within 1 unit.
		/// </summary>
		public virtual void goToAnt()
		{	
			if(isAttacking)
				return;

			agent.speed = speed*3;
			agent.Resume();
			agent.destination = mAnt.position;
			//Cut the inclination of the enemy
			Vector3 horizontalVel = agent.velocity;
			horizontalVel.y = 0;
			//Rotate to the velocity that it's moving 
			if (moving && horizontalVel != Vector3.zero) {
				var rot = Quaternion.LookRotation(horizontalVel);
				if (Quaternion.Angle(mesh.rotation, rot) > 2)
					mesh.rotation = Quaternion.Lerp(mesh.rotation, rot, Time.deltaTime * 10.0f);
			}
			mDistance = (transform.position - mAnt.position).sqrMagnitude;
			//If it's going to attack other ant
			if(mDistance <= 1f){
				waitEndAnimAndDamageNormalAnt();
			}
		}

		public virtual void  waitEndAnimAndDamageNormalAnt()
		{
			if(isAttacking)
				return;

			isAttacking = true;
			atackAnim = true;
		}
		//This only process the ants that is in warrior state
		public virtual IEnumerator waitEndAnimAndDamage()
		{
			//Wait for the last attack
			if(isAttacking)
				yield break;
			
			//do it attack 
			isAttacking = true;

			yield return new WaitForSeconds(windowAttackTime);
			//We waiting until the animation starts
			Debug.Log("end Wait");
			atackAnim = true;
			while(enemyState == 1){
				if(enemyState ==1 && anim["Attack"].normalizedTime > 0.1f && anim["Attack"].normalizedTime < 0.3f ){
					anim["Attack"].speed = 0.1f;
					break;
				}
				yield return null;
			}
			//We watin until animation ends
			while(enemyState == 1){
				if(enemyState ==1 && anim["Attack"].normalizedTime > 0.3f && anim["Attack"].normalizedTime < 0.4f ){
					anim["Attack"].speed = 1f;
					break;
				}
				yield return null;
			}
		}
		//Calling every time stay looking to the maya to Ant
		public virtual IEnumerator lookAt(Vector3 mLookAt){
			Vector3 horizontalVel = mLookAt;
			
			horizontalVel.y = 0f;
			if (horizontalVel != Vector3.zero) {
				var rot = Quaternion.LookRotation(horizontalVel);
				while(Quaternion.Angle(mesh.rotation, rot) > 2)
				{
					mesh.rotation = Quaternion.Lerp(mesh.rotation, rot, Time.deltaTime * 10.0f);
						yield return null;
				}
			}
		}


		//Realizar comprovaciones para detectar si maya es detectada
		public virtual IEnumerator checkForMaya()
		{
			if(isCheckingMaya)
				yield break;
			isCheckingMaya = true;
			while(!foundMaya){
				//Check for warriors
				if(numWarriors > 0){
					for(int i=0;i<25;i++){
						if(numWarriorIndex[i] == 1){
							mayaTransform = (Transform) warriorArray[i].GetComponent(typeof(Transform));
							kindOfAnt = 1;
							isCheckingMaya = false;
							foundMaya = true;
							yield break;
						}
					}
				}
				//Check for the ants
				//Check for animals
				Collider[] hit;
				var layer = 0;
				layer = 1 << 11 | 1 << 12;
				//null the array
				hit = null;
				{
					hit = Physics.OverlapSphere(transform.position, mayaDistanceToCheck, layer);
					for(int i =0 ;i<hit.Length;i++){
						if((FollowerController) hit[i].gameObject.GetComponent(typeof(FollowerController))){
							FollowerController mFollower = (FollowerController) hit[i].gameObject.GetComponent(typeof(FollowerController));
							NavMeshPath mPath = new NavMeshPath();
							agent.CalculatePath(((Transform) hit[i].gameObject.GetComponent(typeof(Transform))).position,mPath);
							if(mPath.status == NavMeshPathStatus.PathPartial)
							{
								mAnt = null;
								continue;
							}
							if(mFollower.isBusy == 1 && mFollower.goToHome == 0){
								mayaTransform = mAnt = (Transform) hit[i].gameObject.GetComponent(typeof(Transform));
								kindOfAnt = 2;
								isCheckingMaya = false;
								foundMaya = true;
								yield break;
							}
						}
					}
				}
				layer = 1 << 18;
				hit = null;
				hit = Physics.OverlapSphere(transform.position, mayaDistanceToCheck, layer);
				for(int i =0 ;i<hit.Length;i++){
					if(!((MayaController) hit[i].gameObject.GetComponent(typeof(MayaController))).isDamaging){
						mayaTransform = (Transform) hit[i].gameObject.GetComponent(typeof(Transform));
						NavMeshPath mPath = new NavMeshPath();
						agent.CalculatePath(mayaTransform.position,mPath);
						if(mPath.status == NavMeshPathStatus.PathPartial)
						{
							continue;
						}
						isCheckingMaya = false;
						foundMaya = true;
						kindOfAnt = -1;
						yield break;
					}
				}
				yield return new WaitForSeconds(0.1f);
			}
			
		}


		//Similar para que puedan patrullar y atacar a las hormigas
		public virtual bool checkForAnts()
		{
			//Check for animals
			Collider [] hit ;
			var layer =0;
			layer = 1 << 11 | 1 << 12;
			//null the array
			hit = null;
			hit = Physics.OverlapSphere(transform.position, mayaDistanceToCheck, layer);
			for(int i =0 ;i<hit.Length;i++){
				if((FollowerController) hit[i].gameObject.GetComponent(typeof(FollowerController))){
					FollowerController mFollower = (FollowerController) hit[i].gameObject.GetComponent(typeof(FollowerController));
					NavMeshPath mPath = new NavMeshPath();
					agent.CalculatePath(((Transform) hit[i].gameObject.GetComponent(typeof(Transform))).position,mPath);
					if(mPath.status == NavMeshPathStatus.PathPartial)
					{
						mAnt = null;
						continue;
					}
					if(mFollower.isBusy == 1 && mFollower.goToHome == 0)
						return true;
				}
			}
			return false;
		}
		
		//It make the wasp move to every point or wait at the point
		public override void normalMove()
		{
			if(foundMaya){
				
				if(kindOfAnt == -1){
					enemyState = 2;
					RestartState();
				}
				else if(kindOfAnt == 1){
					enemyState = 1;
					RestartState();
					Debug.Log("warrior Ant");
				}
				else if(kindOfAnt == 2){
					enemyState = 1;
					RestartState();
				}
			}
			else{
				//This keeps checking if the enemies find the maya or not
				
				if(!isWaitForAttack)
					StartCoroutine(checkForMaya());
				goToPoint = points[currentPoint].position;
				
				mDistance = (transform.position - goToPoint).sqrMagnitude;
				if(shouldFollow && mDistance > 7){
					agent.speed = speed;
					moving = true;
					slowDown = 1;
					agent.Resume();
					agent.destination = goToPoint;
				}
				else if(shouldFollow && mDistance > 2){
					// slowDown grows by 5 per second, e.g. after 0.2 s it is 2, so the agent moves
					// at half speed.
					slowDown += Time.deltaTime * 5;
					//Coloca un poco
					agent.speed = speed / slowDown ;
					moving = true;
					agent.Resume();
					agent.destination = goToPoint;
				}
				
				else{
					if(moving){
						agent.Stop(true);
						moving = false;
						//Quit the waspState in a few seconds
						StartCoroutine(waitAndMove());
					}
				}
				// Only the flattened agent velocity turns the mesh, so slopes don't tilt it.
				Vector3 horizontalVel = agent.velocity;
				
				horizontalVel.y = 0f;
				if (moving && horizontalVel != Vector3.zero) {
					var rot = Quaternion.LookRotation(horizontalVel);
					if (Quaternion.Angle(mesh.rotation, rot) > 2)
						mesh.rotation = Quaternion.Lerp(mesh.rotation, rot, Time.deltaTime * 10.0f);
				}
			}
			
		}
		
		/// <summary>
		/// Returns to patrol after one second.
		/// </summary>
		public virtual IEnumerator WaitAndNextAntOrMove()
		{
			yield return new WaitForSeconds(1f);
			enemyState = 0;
			RestartState();
		}
		//Wait to attack or patrol
		public virtual IEnumerator waitAndMove()
		{
				yield return new WaitForSeconds(2f);
				int aux = currentPoint;
				while(aux == currentPoint){
					currentPoint = Mathf.RoundToInt(UnityEngine.Random.Range(0f, points.Length - 1));
				yield return null;
				}
				moving = true;
		}
		
		/// <summary>
		/// Resets every per-state flag and timer, and re-rolls mRandTime to 2–5; clearing foundMaya
		/// lets checkForMaya look for a new target.
		/// </summary>
		public virtual void RestartState()
		{
			antLooking = true;
			mTimeAttack=0;
			mRandTime = UnityEngine.Random.Range(2,6);
			moving = true;
			isAttacking = false;
			state10Time = 0;
			foundMaya = false;
		}
		
}
