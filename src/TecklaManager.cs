using UnityEngine;
using System.Collections;

/// <summary>
/// Boss enemy driven by an integer state in enemyState: 0 idle, 1 attack, 2 fall, 3 damaged, 99
/// leaving. Update starts that state's coroutine every frame, and each coroutine runs its body only
/// while its timer is still zero. Door handlers and damage() change the state from outside.
/// </summary>
[System.Serializable]

public class TecklaManager : EnemyController {

	/// <summary>
	/// Template that fallRocks clones for each falling rock.
	/// </summary>
	public GameObject fallBall;
	/// <summary>
	/// Template for the rock that lands and gets a NavMeshAgent. Start disables it, and
	/// fallNormalRock clones it.
	/// </summary>
	public GameObject fallBallTransport;
	private Transform mayaTransform;
	private AudioSource fallBallSound;
	public Animation anim;
	public Transform[] points;

	
	/// <summary>
	/// Counts attack rounds. At 2, attackState drops a transport rock and returns to idle. Door
	/// handlers reset it to 0.
	/// </summary>
	private int  numOfDamage;
	private int numOfAttack;
	public int enemyState;
	
	/// <summary>
	/// Per-state guard timers. A coroutine runs only when its timer is &lt;= 0 and then adds
	/// deltaTime, so the copies Update starts on later frames exit at once. RestartState sets these
	/// four back to zero.
	/// </summary>
	private float idleTime;
	private float attackTime;	
	private float fallTime;
	private float damageTime;
	/// <summary>
	/// Set while a dropped transport rock is in place, which stops further drops. Every door
	/// handler clears it.
	/// </summary>
	private bool thereAreOsbatcle;

	[HideInInspector] public bool isDoor00;
	[HideInInspector] public bool isDoor01;
	[HideInInspector] public bool isDoor02;
	[HideInInspector] public bool isDoor03;
	[HideInInspector] public bool isDoor99;

	public PlaceObject placeable00;
	public PlaceObject placeable01;
	public PlaceObject placeable02;	
	public PlaceObject placeable03;

	public GameObject webPart00;
	public GameObject webPart01;
	public GameObject webPart02;
	public GameObject webPart03;

	/// <summary>
	/// Completed damage cycles. The fourth one sends the boss to state 99.
	/// </summary>
	private int numAttacks;


	public Collider attackCollider;

	/// <summary>
	/// Never reset, so goOutState's body runs only once.
	/// </summary>
	private float goOutTime;


	public AudioSource damagedSound;
	public AudioSource shotSound;
	
	public override void Start () {

		fallBallSound = (AudioSource) fallBallTransport.GetComponent(typeof(AudioSource));

		// Passing false turns collision back on between these two layers.
		Physics.IgnoreLayerCollision(17,8, false);
		
		warriorArray = new FollowerControllerWarrior[25];
		numWarriorIndex = new int [25];	
		// Each slot is 0 when free and 1 when it holds a warrior in warriorArray. addWarrior and
		// removeWarrior keep the two arrays in step.
		for(int i = 0; i < 25 ; i ++)numWarriorIndex[i] = 0;
		mayaController = (MayaController) GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController));
		mayaTransform = GameObject.FindGameObjectWithTag("Player").transform;
		enemyState = 0;
		// The coroutine clears the timers before its first yield, so this takes effect
		// immediately.
		StartCoroutine(RestartState());

		((Rigidbody)fallBallTransport.GetComponent(typeof(Rigidbody))).isKinematic = true;
		((NavMeshAgent)fallBallTransport.GetComponent(typeof(NavMeshAgent))).enabled = false;
		// The transport template stays inactive and kinematic with its agent off. Clones re-enable
		// these parts only after landing.
		fallBallTransport.active = false;		
		fallBall.active = false;

		// Each placeable's callback triggers the matching door handler, which sends the boss into
		// the fall state.
		placeable00.@delegate += activeDoor00;
		placeable01.@delegate += activeDoor01;
		placeable02.@delegate += activeDoor02;
		placeable03.@delegate += activeDoor03;
		attackCollider.enabled = false;
	}
	
	public override void Update () {
		
		if(enemyState == 0)
			idleState();	
		else if(enemyState == 1)
			StartCoroutine(attackState());		
		else if(enemyState == 2)
			StartCoroutine(fallState());
		else if(enemyState == 3)
			StartCoroutine(damageState());		
		else if(enemyState == 99)
			StartCoroutine(goOutState());
	}
	/// <summary>
	/// Plays the exit once the body starts. The mesh rises, the two navigation colliders are
	/// disabled, the doors sink, and isDoor99 is set so every active agent gets the Door00 area
	/// added to its walkable mask.
	/// </summary>
	public virtual IEnumerator goOutState(){
		
		if(goOutTime <= 0){
		goOutTime += Time.deltaTime;
		anim.CrossFade("Back",0.1f);
		Transform mesh = anim.transform;	
			
			while(anim["Back"].normalizedTime < 0.9f)
				yield return null;		
			
			while(mesh.localPosition.y < 18){	
				// Each frame closes 5*deltaTime of the remaining gap. At 60 fps that is about 8%,
				// so from y=0 toward 20 the first step reaches about 1.67. The target of 20
				// guarantees the loop reaches 18 and ends.
				float newY = Mathf.Lerp(mesh.localPosition.y, 20, 5 * Time.deltaTime);
				Vector3 oldPos = mesh.localPosition;
				oldPos.y = newY;			
				mesh.localPosition = oldPos;				
				yield return null;				
			}
			yield return new WaitForSeconds(1);
			((Collider)GameObject.Find("Navigation01/Collider").GetComponent(typeof(Collider))).enabled = false;		
			((Collider)GameObject.Find("Navigation02/Collider").GetComponent(typeof(Collider))).enabled = false;
			Transform door01 = GameObject.Find("Door01").transform;
			Transform door02 = GameObject.Find("Door02").transform;
			((AudioSource)GameObject.Find("Navigation01").GetComponent(typeof(AudioSource))).Play();
			// The doors lerp toward -3 and stop once below -2, since a lerp never reaches its
			// target exactly.
			while(door01.position.y > -2){	
				float newY = Mathf.Lerp(door01.position.y, -3, 5 * Time.deltaTime);
				Vector3 oldPos = door01.position;
				oldPos.y = newY;			
				door01.position = oldPos;
				
				newY = Mathf.Lerp(door02.position.y, -3, 5 * Time.deltaTime);
				oldPos = door02.position;
				oldPos.y = newY;			
				door02.position = oldPos;					
				yield return null;				
			}
			string doorName = "Door00";
			isDoor99 = true;			
			NavMeshAgent [] agents = FindObjectsOfType(typeof(NavMeshAgent)) as NavMeshAgent[];
			   for (int i = 0; i < agents.Length; ++i)
				   if(agents[i].active)
					StartCoroutine(waitAndMask(agents[i]));			
		}
	}
	
	public virtual void idleState(){
		anim.CrossFade("Idle",0.1f);
		idleTime += Time.deltaTime;
		// After more than 5 seconds of accumulated frame time, the boss switches to attack.
		if(idleTime > 5){
			enemyState = 1;
			StartCoroutine(RestartState());
		}
	}
	
	/// <summary>
	/// Each round plays Move, shakes the camera, rains rocks, then waits 5 seconds. Every wait is
	/// followed by a state check, so a door activation or damage aborts the loop mid-round.
	/// </summary>
	public virtual IEnumerator attackState(){
		
		if(attackTime <= 0){
		attackTime += Time.deltaTime;		
			while(enemyState == 1){
				anim.CrossFade("Move",0.1f);
				yield return new WaitForSeconds(1);
				if(enemyState != 1)yield break;				
				StartCoroutine(doShake());
				if(!shotSound.isPlaying)						
					shotSound.Play();				
				while(enemyState == 1 && anim["Move"].normalizedTime < 0.9f)
					yield return null;
				if(enemyState != 1)yield break;				
				anim.CrossFade("MoveLoop",0.1f);							
				StartCoroutine(fallRocks());
				yield return new WaitForSeconds(5);				
				if(enemyState != 1)yield break;
				numOfAttack += 1;		
				// On every second round, a transport rock is dropped if none is in place, and the
				// boss goes idle. Execution still reaches the 3-second wait, and the state check
				// after it ends the coroutine.
				if(numOfAttack == 2 && enemyState == 1){
					numOfAttack = 0;	
					if(!thereAreOsbatcle)	
						StartCoroutine(fallNormalRock());					
					enemyState = 0;
					StartCoroutine(RestartState());				
				}
				yield return new WaitForSeconds(3);
				if(enemyState != 1)yield break;				
			}
		}
	}
	
	/// <summary>
	/// Enabling attackCollider here is what exposes the boss. It stays stunned in state 2 until
	/// damage() moves it to state 3.
	/// </summary>
	public virtual IEnumerator fallState(){
		if(fallTime <= 0){
			
			fallTime += Time.deltaTime;		
			print("fall");
			damagedSound.Play();			
			anim.CrossFade ("Fall",0.1f);	
			attackCollider.enabled = true;
			while(anim["Fall"].normalizedTime < 0.9f)
				yield return null;
			anim.CrossFade("Stun",0.1f);
			
		}
	}
	
	public virtual IEnumerator damageState(){
		if(damageTime <= 0){
			damageTime += Time.deltaTime;					
			anim.CrossFade("Damaged",0.1f);

			yield return new WaitForSeconds(2);
			// Every warrior attached to the boss is released before it recovers.
			for(int i = 0; i < 25 ; i ++) if(numWarriorIndex[i] == 1)removeWarrior(i);							
			print ("end damaged");
			attackCollider.enabled = false;			
			numAttacks += 1;
			// Leaving returns before the Back animation, so state 99 starts from the damaged pose.
			if(numAttacks >= 4){
				enemyState = 99;
				yield break;
			}
			anim.CrossFade("Back",0.1f);	
			while(anim["Back"].normalizedTime < 0.9f)
				yield return null;		
			enemyState = 0;
			StartCoroutine(RestartState());	
		}
	}
	
	/// <summary>
	/// Clears every guard timer so the next state's coroutine can run its body once.
	/// </summary>
	public virtual IEnumerator RestartState(){
		idleTime = 0;
		attackTime = 0;		
		fallTime = 0;
		damageTime = 0;
		yield return null;
	}	
	/// <summary>
	/// Six camera shakes one second apart, stopping early if the boss leaves state 1.
	/// </summary>
	public virtual IEnumerator doShake(){
		if(enemyState == 1){
			
			StartCoroutine(((MayaCamera)Camera.main.GetComponent(typeof(MayaCamera))).doShake());
			yield return new WaitForSeconds(1);		
			if(enemyState != 1)
				yield break;			
			StartCoroutine(((MayaCamera)Camera.main.GetComponent(typeof(MayaCamera))).doShake());
			yield return new WaitForSeconds(1);		
			if(enemyState != 1)
				yield break;
			StartCoroutine(((MayaCamera)Camera.main.GetComponent(typeof(MayaCamera))).doShake());
			yield return new WaitForSeconds(1);
			if(enemyState != 1)
				yield break;
			StartCoroutine(((MayaCamera)Camera.main.GetComponent(typeof(MayaCamera))).doShake());
			yield return new WaitForSeconds(1);
			if(enemyState != 1)
				yield break;
			StartCoroutine(((MayaCamera)Camera.main.GetComponent(typeof(MayaCamera))).doShake());
			yield return new WaitForSeconds(1);
			if(enemyState != 1)yield break;
			StartCoroutine(((MayaCamera)Camera.main.GetComponent(typeof(MayaCamera))).doShake());
		}	
    }
	
	public virtual IEnumerator fallRocks() {
		
		GameObject fallBallClone;
		fallBallClone = (GameObject) Instantiate(fallBall,mayaTransform.position,fallBall.transform.rotation);
		fallBallClone.active = true;		
		yield return new WaitForSeconds(0.5f);	
		// Each offset component is in [-1,1] times 5. For example, a roll of (0.4, -0.2) lands at
		// the player plus (2, 0, -1).
		fallBallClone = (GameObject) Instantiate(fallBall,mayaTransform.position + (new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)) * 5),fallBall.transform.rotation);
		fallBallClone.active = true;			
		yield return new WaitForSeconds(0.5f);
		fallBallClone = (GameObject) Instantiate(fallBall,mayaTransform.position + (new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)) * 5),fallBall.transform.rotation);
		fallBallClone.active = true;			
		yield return new WaitForSeconds(0.5f);					
		// After three rocks around the player, one more rock falls at each fixed point.
		foreach(Transform point in points){
			fallBallClone = (GameObject) Instantiate(fallBall,point.position,fallBall.transform.rotation);
			fallBallClone.active = true;	
		}
		if(enemyState == 1)
			anim.CrossFade("Idle",0.1f);			
	}
	public virtual IEnumerator fallNormalRock() {
		thereAreOsbatcle = true;
		numOfAttack = 0;
		GameObject fallBallClone;
		// The clone spawns 15 units above the player and falls under physics once made
		// non-kinematic.
		fallBallClone = (GameObject) Instantiate(fallBallTransport,mayaTransform.position + (Vector3.up * 15),fallBallTransport.transform.rotation);
		fallBallClone.active = true;
		((Rigidbody)fallBallClone.GetComponent(typeof(Rigidbody))).isKinematic = false;
		
        float mDistance = 10000;
			// Polls each frame with a downward ray of up to 50 units against layer 8 only. A miss
			// keeps the previous distance, so the loop ends only after a hit within 4 units.
			while(mDistance > 4){
			Vector3 origin = fallBallClone.transform.position;
			int layerMask = 1 << 8; 	
			RaycastHit hitInfo = new RaycastHit();	
                float mDistanceoffMesh = 100;
				if( Physics.Raycast(origin, Vector3.up * -1, out hitInfo,50, layerMask)){
					mDistance = hitInfo.distance;
                }				
				yield return null;
			}
		((AudioSource)fallBallClone.GetComponent(typeof(AudioSource))).Play();
		((Rigidbody)fallBallClone.GetComponent(typeof(Rigidbody))).isKinematic = true;
		((NavMeshAgent)fallBallClone.GetComponent(typeof(NavMeshAgent))).enabled = true;
		// Once landed, the rock is frozen, its agent is enabled, and it receives the door areas
		// already opened.
		StartCoroutine(waitAndMask((NavMeshAgent)fallBallClone.GetComponent(typeof(NavMeshAgent))));

	}	
	
	public virtual IEnumerator updateActiveNavMesh(){
		yield return new WaitForSeconds(0.1f);
			NavMeshAgent [] agents = FindObjectsOfType(typeof(NavMeshAgent)) as NavMeshAgent[];
			   for (int i = 0; i < agents.Length; ++i)
				   StartCoroutine(waitAndMask(agents[i]));		
	}
	/// <summary>
	/// For each door flag that is set, the matching "DoorNN" area is ORed into the agent's walkable
	/// mask. Flag 00 maps to layer 4, giving "Door04", and 99 maps to "Door00". After a short move,
	/// the agent is stopped and toggled off and on.
	/// </summary>
	public virtual IEnumerator waitAndMask(NavMeshAgent agent){
		string doorName = "Door";	
		int mNavLayer = -1;	
		if(isDoor00){	
			doorName = "Door";			
			mNavLayer = 4; 
			// Zero-pads to two digits: 4 becomes "04", while 12 would stay "12".
			if(mNavLayer < 10)
				doorName += "0" + mNavLayer;
			else
				doorName += "" + mNavLayer;
			
			agent.Resume();	
			agent.walkableMask = (1<<NavMesh.GetNavMeshLayerFromName(doorName))|agent.walkableMask;	
			yield return new WaitForSeconds(0.01f);
			agent.Stop(true);
			yield return null;
			agent.enabled = false;
			agent.enabled = true;
		}		
		if(isDoor01){	
			doorName = "Door";			
			mNavLayer = 1; 
			if(mNavLayer < 10)
				doorName += "0" + mNavLayer;
			else
				doorName += "" + mNavLayer;
			
			agent.Resume();	
			agent.walkableMask = (1<<NavMesh.GetNavMeshLayerFromName(doorName))|agent.walkableMask;	
			yield return new WaitForSeconds(0.01f);
			agent.Stop(true);
			yield return null;
			agent.enabled = false;
			agent.enabled = true;
		}
		if(isDoor02){	
			doorName = "Door";
			mNavLayer = 2;
			if(mNavLayer < 10)
				doorName += "0" + mNavLayer;
			else
				doorName += "" + mNavLayer;
			
			agent.Resume();	
			agent.walkableMask = (1<<NavMesh.GetNavMeshLayerFromName(doorName))|agent.walkableMask;	
			yield return new WaitForSeconds(0.01f);
			agent.Stop(true);
			yield return null;
			agent.enabled = false;
			agent.enabled = true;
		}
		if(isDoor03){	
			doorName = "Door";
			mNavLayer = 3;
			if(mNavLayer < 10)
				doorName += "0" + mNavLayer;
			else
				doorName += "" + mNavLayer;
			
			agent.Resume();	
			agent.walkableMask = (1<<NavMesh.GetNavMeshLayerFromName(doorName))|agent.walkableMask;	
			yield return new WaitForSeconds(0.01f);
			agent.Stop(true);
			yield return null;
			agent.enabled = false;
			agent.enabled = true;
		}	
		if(isDoor99){	
			doorName = "Door";
			mNavLayer = 0;
			if(mNavLayer < 10)
				doorName += "0" + mNavLayer;
			else
				doorName += "" + mNavLayer;
			
			agent.Resume();	
			agent.walkableMask = (1<<NavMesh.GetNavMeshLayerFromName(doorName))|agent.walkableMask;	
			yield return new WaitForSeconds(0.01f);
			agent.Stop(true);
			yield return null;
			agent.enabled = false;
			agent.enabled = true;
		}			
	}
	
	
	/// <summary>
	/// Callback from placeable00. It clears the obstacle and the attack count, hides the web part
	/// and stuns the boss. The other three handlers do the same for their own web part.
	/// </summary>
	public virtual void activeDoor00 (){
		thereAreOsbatcle = false;
		numOfAttack = 0;
		webPart00.active = false;
		print("Door00 activated");
		enemyState = 2;
		StartCoroutine(RestartState());
	}
	
	public virtual void activeDoor01 (){
		thereAreOsbatcle = false;
		numOfAttack = 0;
		webPart01.active = false;		
		print("Door01 activated");
		enemyState = 2;
		StartCoroutine(RestartState());
	}
	public virtual void activeDoor02 (){
		thereAreOsbatcle = false;
		numOfAttack = 0;
		webPart02.active = false;		
		print("Door02 activated");
		enemyState = 2;
		StartCoroutine(RestartState());
	}
	public virtual void activeDoor03 (){
		thereAreOsbatcle = false;
		numOfAttack = 0;
		webPart03.active = false;		
		print("Door03 activated");
		enemyState = 2;
		StartCoroutine(RestartState());
	}
	public override void damage(){
		// The guard keeps repeated hits from resetting timers while damageState is running.
		if(enemyState != 3){
		enemyState = 3;
		StartCoroutine(RestartState());}
	}
	
	public override void addWarrior(FollowerControllerWarrior mTransporter){
		
		// The warrior takes the first free slot of 25. If all are taken, it is not stored and
		// numWarriors is unchanged.
		for(int i = 0; i < 25 ; i ++){
			if(numWarriorIndex[i] == 0){
				numWarriorIndex[i] = 1;
				mTransporter.indexOnObject = i;
				warriorArray[i] = mTransporter;
				numWarriors +=1;
				break;				
			}				
		}
	}
	public override void removeWarrior(int indexOfWarrior){
		
		FollowerControllerWarrior mWarrior = warriorArray[indexOfWarrior];
		
		// The warrior is read and reset before its slot is cleared, and the count is clamped at
		// zero.
		warriorArray[indexOfWarrior].restartStateWithoutDeleting();
		warriorArray[indexOfWarrior] = null;
		numWarriorIndex[indexOfWarrior] = 0;		
		numWarriors -=1;
		if(numWarriors < 0)numWarriors = 0;
		
		StartCoroutine(waitAndCallAgain(mWarrior));
	}
	public override IEnumerator waitAndCallAgain(FollowerControllerWarrior mWarrior){
		yield return new WaitForSeconds(0.1f);
		// After 0.1 seconds, a warrior not already following is handed back to the player's
		// controller.
		if(!mWarrior.shouldFollow){
			mayaController.addWarrior(mWarrior);	
			mWarrior.shouldFollow = true;		
		}				
	}
	public virtual void Main () {
	}
}
