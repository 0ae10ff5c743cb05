/*
 * Carries a mirror with a group of carrier objects. Carriers take slots in a 25-slot table, and
 * once the count reaches minNumTransporters the mirror follows the player on the NavMesh, or walks
 * to an assigned place. At that place it releases its carriers, turns to face the place and
 * detaches its light. addTransporter and removeTransporter keep numTransportersIndex,
 * transportersArray and numTransporters in step. Update sets the light's length and starts a
 * normalMove coroutine each frame. activePlatform walks the mirror onto a platform and hands every
 * carrier over to it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;
using System;
using Boo.Lang;

[Serializable]
public class FollowerObjectTransportNavMeshMirror : FollowerObjectTransport {
	protected float sqrMagnitudSize= 10;
	/// <summary>
	/// Agent radius captured in Start and restored in normalMove when the mirror settles at its
	/// place.
	/// </summary>
	protected float navRadius;
	public bool isForButton= false;
	public bool isTronco= false;
	public Transform mLight;
	public int mLightState= 0;
	/// <summary>
	/// Light length used once the light is detached; adjustOrientation replaces it with the place's
	/// lightDistance.
	/// </summary>
	private float mLightDistance= 10;
	private MayaController mayaController;

	public override void Start()
	{
		// Unparented so the mirror moves in world space rather than with whatever it was spawned
		// under.
		transform.parent = null;
		toFollow = GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(Transform)) as Transform;
		mallaTransform = toFollow.Find("Maya");
		// Slot table: numTransportersIndex 0 marks a free slot and 1 an occupied one, with the
		// carrier in the same index of transportersArray.
		transportersArray = new FollowerControllerTransporter[25];
		numTransportersIndex = new int[25];
		for(int i= 0; i < 25; i++) numTransportersIndex[i]= 0;
		controller = GetComponent(typeof(Rigidbody)) as Rigidbody;
		moveDirection = new Vector3(0, 0, 0);
		followState = 0;
		agent = GetComponent(typeof(NavMeshAgent)) as NavMeshAgent;
		agent.speed = speed;
		navRadius = agent.radius;
		mUpdateText2 = (mUpdateText.transform.GetChild(0).GetComponent(typeof(TextMesh)) as TextMesh);
		mayaController= GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController)) as MayaController;
		secretCountSound = new AudioSource[11];
		// Looks up sounds sc0 to sc10 by path; index 9 marks reaching the minimum and index 10 is
		// played by CheckTransporters.
		for(int i= 0; i < 11; i++) secretCountSound[i]= GameObject.Find("/00GameCamera/Sounds/sc" + "" + i).GetComponent(typeof(AudioSource)) as AudioSource;
	}
	public override void  addTransporter ( FollowerControllerTransporter mTransporter  ){
		// The first carrier registers the mirror with the player's MayaController; removal of the
		// last one unregisters it.
		if(numTransporters == 0){
			(toFollow.GetComponent(typeof(MayaController)) as MayaController).addObject(GetComponent(typeof(FollowerObjectTransport)) as FollowerObjectTransport);
		}
		// Takes the first free slot; with all 25 full the carrier is not stored and the count is
		// unchanged.
		for(int i= 0; i < 25; i++) {
			if(numTransportersIndex[i] == 0)
			{
				numTransportersIndex[i]= 1;
				mTransporter.indexOnObject = i;
				transportersArray[i]= mTransporter;
				// Reaching the minimum plays sound 9 in place of the count sound. Otherwise the
				// sound index is the count before the increment, and a carrier past the eleventh
				// plays none.
				if(numTransporters + 1== minNumTransporters)
				{
					secretCountSound[9].Play();
				}
				else if(numTransporters < secretCountSound.Length)
				{
					secretCountSound[numTransporters].Play();
				}
				numTransporters++;
				// Restarting means the check runs one second after the most recent addition only.
				StopCoroutine("CheckTransporters");
				StartCoroutine("CheckTransporters");
				break;
			}
		}
		checkAgentAnts(3);
    }

	public override IEnumerator CheckTransporters (){
		bool found= false;
		if(numTransporters < minNumTransporters)
		{
			// The scan happens before the wait, so the sound after one second reflects the scene
			// as it was at the call.
			FollowerControllerTransporter[] mTransporters = UnityEngine.Object.FindObjectsOfType(typeof(FollowerControllerTransporter)) as FollowerControllerTransporter[];
			foreach(FollowerControllerTransporter mTransporter in mTransporters)
			{
				if(mTransporter.transportState != 1 && mTransporter.transportState != 2)
				{
					found = true;
					break;
				}
			}
		}
		yield return new WaitForSeconds(1);
		if(found)
		{
			secretCountSound[10].Play();
		}
	}

	public override void  unFollowAll_object (){
		for(int i= 0; i < 25; i++) {
			if(numTransportersIndex[i] == 1)
			{
				removeTransporter(i, false);
			}
		}
	}
	/// <summary>
	/// Caller must pass an occupied slot, since the stored carrier is reset before the slot is
	/// cleared. Both counters drop by one and are clamped at zero. With shouldFollow the carrier is
	/// handed back to the player 0.1 seconds later.
	/// </summary>
	public virtual FollowerControllerTransporter  removeTransporter ( int  indexOfTranspoerter , bool  shouldFollow  ){
		FollowerControllerTransporter mTransporter= transportersArray[indexOfTranspoerter];
		transportersArray[indexOfTranspoerter].restartStateWithoutDeleting();
		transportersArray[indexOfTranspoerter] = null;
		numTransportersIndex[indexOfTranspoerter]= 0;
		numTransporters--;
		futureNumTransporters--;
		if(numTransporters == 0)
		{
			(toFollow.GetComponent(typeof(MayaController)) as MayaController).removeObject(numFollower);
			futureNumTransporters= 0;
		}
		if(numTransporters < 0)
		{
			numTransporters= 0;
			futureNumTransporters= 0;
		}
		if(shouldFollow)
		{
			StartCoroutine_Auto(waitAndCallAgain(mTransporter));
		}
		return mTransporter;
	}
	/// <summary>
	/// Same as the two-argument form, but always schedules the carrier's return to the player.
	/// </summary>
	public override FollowerControllerTransporter  removeTransporter ( int  indexOfTranspoerter  ){
		FollowerControllerTransporter mTransporter= transportersArray[indexOfTranspoerter];
		transportersArray[indexOfTranspoerter].restartStateWithoutDeleting();
		transportersArray[indexOfTranspoerter] = null;
		numTransportersIndex[indexOfTranspoerter]= 0;
		numTransporters--;
		futureNumTransporters--;
		if(numTransporters == 0)
		{
			(toFollow.GetComponent(typeof(MayaController)) as MayaController).removeObject(numFollower);
			futureNumTransporters= 0;
		}
		if(numTransporters < 0)
		{
			numTransporters= 0;
			futureNumTransporters= 0;
		}
		StartCoroutine_Auto(waitAndCallAgain(mTransporter));
		return mTransporter;
	}

	public virtual IEnumerator waitAndCallAgain ( FollowerControllerTransporter mTransporter  ){
		yield return new WaitForSeconds(0.1f);
		// The shouldFollow check keeps a carrier from being registered with the player twice.
		if(!mTransporter.shouldFollow)
		{
			mayaController.addTransporter(mTransporter);
			mTransporter.shouldFollow = true;
		}
	}

	public override void  Update (){
		// While following, the light is parented to the mirror, which forces its length to zero
		// below.
		if(followState == 1 || followState == 2) mLight.parent= transform;
		Vector3 lightScale= mLight.localScale;
		// Detached light length by mLightState: 0 gives 0, 1 gives mLightDistance + 5 (15 with the
		// default 10), 2 gives mLightDistance.
		if(mLight.parent == null) {
			if(mLightState == 0) { lightScale= mLight.localScale; lightScale.z= 0; mLight.localScale= lightScale; }
			if(mLightState == 1) { lightScale= mLight.localScale; lightScale.z= mLightDistance + 5; mLight.localScale= lightScale; }
			if(mLightState == 2) { lightScale= mLight.localScale; lightScale.z= mLightDistance; mLight.localScale= lightScale; }
		} else {
			lightScale.z= 0;
			mLight.localScale= lightScale;
		}
		if(inPlatform) return ;
		if(!agent.enabled) return ;
		// A fresh coroutine starts each frame, so instances waiting in normalMove's one-second
		// delay run alongside later ones.
		StartCoroutine_Auto(normalMove());
		if(mUpdateText.renderer.isVisible)
		{
			mUpdateText.text= "" + "" + numTransporters + "\n------\n" + minNumTransporters;
			mUpdateText2.text= "" + "" + numTransporters + "\n------\n" + minNumTransporters;
		}
	}

	public virtual void  checkAgentAnts ( int  mCase  ){
		
	}

	/// <summary>
	/// Steers each frame to the platform's first child until the horizontal squared distance is at
	/// most 1, ignoring height.
	/// </summary>
	override public IEnumerator  activePlatform ( Transform  mPlatform  ){
		inPlatform = true;
		agent.Stop(true);
		shouldFollow = false;
		followState = 0;
		Vector3 positionWithouY= transform.position;
		positionWithouY.y= 0;
		goToPoint= mPlatform.GetChild(0).transform.position;
		Vector3 goToPointWithoutY = goToPoint;
		goToPointWithoutY.y= 0;
        float sqrDistance = (positionWithouY - goToPointWithoutY).sqrMagnitude;
		while(sqrDistance > 1)
		{
			goToPoint= mPlatform.GetChild(0).transform.position;
			agent.speed = speed;
			agent.Resume();
			agent.destination= goToPoint;
			positionWithouY= transform.position;
			positionWithouY.y= 0;
			goToPointWithoutY = goToPoint;
			goToPointWithoutY.y= 0;
			sqrDistance = (positionWithouY - goToPointWithoutY).sqrMagnitude;
			yield return null;
		}
	 	// The agent is off before parenting, so the mirror rides with the platform transform.
	 	agent.enabled = false;
		FollowerControllerTransporter mAnt= null;
		for(int i= 0; i < 25; i++) {
			if(numTransportersIndex[i] == 1)
			{
				mAnt= removeTransporter(i, false);
				StartCoroutine_Auto(mAnt.activePlatform(mPlatform));
			}
		}
		transform.parent = mPlatform;
		((mPlatform.parent.GetComponent(typeof(movePlatform))) as movePlatform).waitToMove= false;

	}
	override public void  desactivePlatform (){
		Debug.Log("desactive mirrror");
		transform.parent = null;
		agent.enabled= false;
		// Toggling the agent off and on re-places it on the NavMesh at the current position.
		agent.enabled= true;
		inPlatform = false;
	}
	public virtual IEnumerator  waitAndDesactive (){
		yield return new WaitForSeconds(0.1f);
		agent.enabled= false;
		agent.enabled= true;
	}


	/// <summary>
	/// followState: 0 idle, 1 following the player, 2 heading to a place, 3 settled there.
	/// </summary>
	public override IEnumerator  normalMove (){		
		
		// With enough carriers, waits one second and then starts following only if still idle.
		if(followState == 0 && numTransporters >= minNumTransporters)
		{
			yield return new WaitForSeconds(1);
			shouldFollow = true;
			if(followState == 0) followState = 1;

			if(toFollowPlace && ((toFollowPlace.GetComponent(typeof(PlaceObject))) as PlaceObject))
			{
				((toFollowPlace.GetComponent(typeof(PlaceObject))) as PlaceObject).desactiveMechanism();
			}
		}
		// Dropping below the minimum returns the mirror to idle at once, whatever its state.
		if(numTransporters < minNumTransporters)
		{
			mCollider.enabled = true;
			shouldFollow= false;
			followState= 0;
		}

		// Even numFollower gives +1 and odd gives -1, choosing the side in the isTronco formation.
		int parImpar= 1;
		if(numFollower % 2 == 0)
		{
			parImpar= 1;
		}
		else
		{
			parImpar= -1;
		}

		if(followState == 0) {
			goToPoint= transform.position;
			agent.Stop(true);
		}
		// A single file behind the player's mesh, 6 units plus 4 per follower index; numFollower 2
		// is 14 units back.
		if(followState == 1 && !isTronco)goToPoint = toFollow.position + mallaTransform.forward * -6 + mallaTransform.forward * (-4 * numFollower);
		// Two columns 1.25 units to each side; numFollower 2 sits on the right, 4 + 2 = 6 units
		// back.
		if(followState == 1 && isTronco)goToPoint = toFollow.position + mallaTransform.forward * -4 + mallaTransform.right * 1.25f * parImpar + mallaTransform.forward * (numFollower / 2) * (-2);
		if(followState == 2) goToPoint = toFollowPlace.position;
		Vector3 positionWithouY= transform.position;
		positionWithouY.y= 0;
		Vector3 goToPointWithoutY = goToPoint;
		goToPointWithoutY.y= 0;
        float sqrDistance = (positionWithouY - goToPointWithoutY).sqrMagnitude;
		// Moves only when following and more than about 0.32 units (squared 0.1) from the target.
		if(shouldFollow && sqrDistance > 0.1f)
		{
			checkAgentAnts(1);
			agent.enabled = true;
			agent.speed = speed;
			agent.Resume();
			agent.destination = goToPoint;	
            // Orient towards the movement direction.
			Vector3 horizontalVel = mallaTransform.position - transform.position;
			horizontalVel.y = 0;
			if(toFollowPlace && followState == 2) horizontalVel = toFollowPlace.forward;
			// Within 1 unit, or with no direction, the mirror counts as arrived.
			if(sqrDistance > 1 && horizontalVel != Vector3.zero)
			{
				Quaternion rot= Quaternion.LookRotation(horizontalVel);
				if(Quaternion.Angle(transform.rotation, rot) > 2) transform.rotation = Quaternion.Lerp(transform.rotation, rot, Time.deltaTime * 1);
			}
			else
			{
				checkAgentAnts(2);
				if(followState == 2)
				{
					// State 3 makes the arrival steps run once; each carrier is released through
					// the one-argument removal and returns to the player.
					followState= 3;
					for(int i= 0; i < 25; i++){ if(numTransportersIndex[i] == 1) removeTransporter(i);}
					StartCoroutine_Auto(adjustOrientation());
					agent.radius = navRadius;
					mCollider.enabled = true;
					yield return new WaitForSeconds(0.1f);
					if(toFollowPlace && ((toFollowPlace.GetComponent(typeof(PlaceObject))) as PlaceObject))
					{
						((toFollowPlace.GetComponent(typeof(PlaceObject))) as PlaceObject).activeMehcanism();
					}
					if(toFollowPlace) ((toFollowPlace.GetComponent(typeof(PlaceObjectMirror))) as PlaceObjectMirror).mMirror = (GetComponent(typeof(FollowerObjectTransportNavMeshMirror))) as FollowerObjectTransportNavMeshMirror;
					transform.forward = toFollowPlace.forward;
				}
			}
		}
	}
	public virtual IEnumerator adjustOrientation (){
		Quaternion rot = Quaternion.LookRotation(toFollowPlace.forward);
		// Lerps at ten times deltaTime per frame until within half a degree.
		while(Quaternion.Angle(transform.rotation, rot) > 0.5f){
			transform.rotation= Quaternion.Lerp(transform.rotation, rot, Time.deltaTime * 10);
			yield return null;
		}
		// Detaching the light lets Update apply the mLightState lengths.
		mLight.parent = null;
		mLightDistance = ((toFollowPlace.GetComponent(typeof(PlaceObjectMirror))) as PlaceObjectMirror).lightDistance;
	}
	public override IEnumerator  dissapear (){		
		yield return new WaitForSeconds(1);
		gameObject.active = false;
	}

	public override void  toPlaceTransport ( Transform placeToFollow  ){
		toFollowPlace = placeToFollow;
		((toFollowPlace.GetComponent(typeof(PlaceObjectMirror))) as PlaceObjectMirror).mMirror= GetComponent(typeof(FollowerObjectTransportNavMeshMirror)) as FollowerObjectTransportNavMeshMirror;
		// State 2 makes the next normalMove head for the place.
		followState= 2;
	}
}
