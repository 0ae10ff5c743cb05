/*
 * Moves a two-position platform and rewires navmesh walkability to match. touchButton is the entry
 * point. It swings the lever with lerpLever and attaches followers and transport objects standing
 * on the platform through checkForAntsOnPlatform. It then waits while waitToMove is set before
 * playing the platform clip forward or backward. Once the clip is nearly done,
 * UncheckForAntsOnPlatform detaches those objects and waitAndCallAgain hands ants back to the
 * player's groups.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Boo.Lang;

[Serializable]
public class movePlatform : MonoBehaviour
{
	public Animation platAnimation;
	public string layerNameLeft;
	public string layerNameRight;
	public int numPlatform;
	/// <summary>
	/// Holds 1 or -1 while the platform rests at either end, and 0 while the clip is playing.
	/// </summary>
	public int state;
	
	public bool debugActiveButton;
	
	/// <summary>
	/// Set by checkForAntsOnPlatform when a transport object is on the platform; touchButton and
	/// checkForAntsOnPlatform both hold until it is cleared.
	/// </summary>
	public bool waitToMove;
	
	MayaController mayaController;
	
	FollowerObjectTransport mTransportObject;
	
	Transform lever;
	
	/// <summary>
	/// Keeps the loop in lerpLever running; clearing it stops the lever swing where it is.
	/// </summary>
	bool isLever;
		
	public movePlatform()
	{
		numPlatform = 1;
	}

	/// <summary>
	/// Starts in state 1 with only the right layer walkable. It records the lever's world rotation
	/// at local y 330 into mRotation1 and at y 30 into mRotation2, reading each one a frame after
	/// setting it, then leaves the lever at mRotation1.
	/// </summary>
	public virtual IEnumerator Start()
	{
		state = 1;
		desActvieNav( layerNameLeft );
		activeNav( layerNameRight );
		mayaController = (MayaController)GameObject.FindGameObjectWithTag( "Player" ).GetComponent( typeof( MayaController ) );
		lever = transform.Find( "Button/LEVER/seta009" );
		Quaternion leverRotation = lever.localRotation;
		Vector3 eulerAngles = leverRotation.eulerAngles;
		eulerAngles.y = 330;
		leverRotation.eulerAngles = eulerAngles;
		lever.localRotation = leverRotation;
		yield return null;
		mRotation1 = lever.rotation;
		yield return null;
		leverRotation = lever.localRotation;
		eulerAngles = leverRotation.eulerAngles;
		eulerAngles.y = 30;
		leverRotation.eulerAngles = eulerAngles;
		lever.localRotation = leverRotation;
		yield return null;
		mRotation2 = lever.rotation;
		yield return null;
		lever.rotation = mRotation1;
	}
	
	Quaternion mRotation1;
	
	Quaternion mRotation2;
	
	/// <summary>
	/// Clears isLever and waits 0.1 s so the loop of an earlier call sees it false and exits. It
	/// then eases toward mRotation2 for state 1, or mRotation1 otherwise, by Time.deltaTime*2 of
	/// the remaining gap each frame, until touchButton clears isLever.
	/// </summary>
	public virtual IEnumerator lerpLever( int state )
	{
		isLever = false;
		yield return new WaitForSeconds( 0.1f );
		isLever = true;
		if ( state == 1 ) {
			while ( isLever ) {
				lever.rotation = ( Quaternion.Lerp( lever.rotation, mRotation2, Time.deltaTime * 2 ) );
				yield return null;
			}
		} else {
			while ( isLever ) {
				lever.rotation = ( Quaternion.Lerp( lever.rotation, mRotation1, Time.deltaTime * 2 ) );
				yield return null;
			}
		}
	}
	
	public virtual void Update()
	{
		// Inspector toggle that clears itself and runs touchButton once.
		if ( debugActiveButton ) {
			debugActiveButton = false;
			StartCoroutine( touchButton() );
		}
	}

	bool isChecking;
	
	public virtual IEnumerator touchButton()
	{
		// isChecking stays set through the move and one extra second, so repeated presses in that
		// time are ignored.
		if ( isChecking ) {
			yield break;
		}
		isChecking = true;
		if ( state == 1 ) {
			StartCoroutine( lerpLever( 1 ) );
			StartCoroutine( checkForAntsOnPlatform() );
			yield return new WaitForSeconds( 0.1f );
			while ( waitToMove ) {
				yield return null;
			}
			desActvieNav( layerNameLeft );
			desActvieNav( layerNameRight );
			// Reverse playback: speed -1 starting from normalizedTime 1, so the clip runs back
			// toward 0, and the wait below ends at 0.1.
			platAnimation["platform01_right"].speed = -1;
			platAnimation["platform01_right"].normalizedTime = 1;
			platAnimation.Play( "platform01_right" );
			state = 0;
			while ( platAnimation["platform01_right"].normalizedTime > 0.1f ) {
				yield return null;
			}
			// All three nav calls below start their own coroutines, and these apply in the order
			// called, so the end result is that only the left layer is walkable.
			state = -1;
			activeNav( layerNameLeft );
			activeNav( layerNameRight );
			desActvieNav( layerNameRight );
			yield return null;
			UncheckForAntsOnPlatform();
			isLever = false;
			// isLever is cleared first to end the lever swing, and this delay then holds
			// isChecking for another second.
			yield return new WaitForSeconds( 1 );
			isChecking = false;
			yield break;
		} else {
			if ( state == -1 ) {
				StartCoroutine( lerpLever( -1 ) );
				StartCoroutine( checkForAntsOnPlatform() );
				yield return new WaitForSeconds( 0.1f );
				while ( waitToMove ) {
					yield return null;
				}
				desActvieNav( layerNameLeft );
				desActvieNav( layerNameRight );
				// Forward playback from normalizedTime 0; the move counts as done once it passes
				// 0.9.
				platAnimation["platform01_right"].speed = 1;
				platAnimation["platform01_right"].normalizedTime = 0;
				platAnimation.Play( "platform01_right" );
				state = 0;
				while ( platAnimation["platform01_right"].normalizedTime < 0.9f ) {
					yield return null;
				}
				// As in Start, only the right layer is left walkable for state 1.
				state = 1;
				activeNav( layerNameRight );
				activeNav( layerNameLeft );
				desActvieNav( layerNameLeft );
				yield return null;
				UncheckForAntsOnPlatform();
				isLever = false;
				yield return new WaitForSeconds( 1 );
				isChecking = false;
				yield break;
			}
		}
	}
	
	/// <summary>
	/// Casts a ray 10 units downward from one unit above each transport object, and then each ant,
	/// using the mask picked by numPlatform. Transport objects go first and set waitToMove. Ants
	/// are searched only after waitToMove clears, from a freshly fetched list. mTransportObject
	/// ends as the last object hit, or null if none was hit.
	/// </summary>
	public virtual IEnumerator checkForAntsOnPlatform()
	{
		FollowerController[] ants = (FollowerController[])FindObjectsOfType( typeof( FollowerController ) );
		FollowerObjectTransport[] movable = (FollowerObjectTransport[])FindObjectsOfType( typeof( FollowerObjectTransport ) );
		mTransportObject = null;
		int i = 0;
		RaycastHit hitInfo;
		while ( i < movable.Length ) {
			Vector3 origin = movable[i].transform.position + Vector3.up;
			int layerMask = 4194304;
			// numPlatform 2 selects the second mask; any other value keeps the first.
			if ( numPlatform == 2 ) {
				layerMask = 16777216;
			}
			if ( Physics.Raycast( origin, Vector3.up * -1, out hitInfo, 10, layerMask ) ) {
				waitToMove = true;
				StartCoroutine( movable[i].activePlatform( platAnimation.transform ) );
				mTransportObject = movable[i];
			}
			i++;
		}
		while ( waitToMove ) {
			yield return null;
		}
		ants = (FollowerController[])FindObjectsOfType( typeof( FollowerController ) );
		i = 0;
		while ( i < ants.Length ) {
			Vector3 origin = ants[i].transform.position + Vector3.up;
			int layerMask = 4194304;
			if ( numPlatform == 2 ) {
				layerMask = 16777216;
			}
			if ( Physics.Raycast( origin, Vector3.up * -1, out hitInfo, 10, layerMask ) && ants[i] ) {
				StartCoroutine( ants[i].activePlatform( platAnimation.transform ) );
			}
			i++;
		}
	}

	/// <summary>
	/// Runs the same downward ray test as checkForAntsOnPlatform. Ants are detached only if
	/// inPlatform is set, and are then re-added through waitAndCallAgain. Transport objects are
	/// detached only, and likewise only when inPlatform is set.
	/// </summary>
	public virtual void UncheckForAntsOnPlatform()
	{
		FollowerController[] ants = (FollowerController[])FindObjectsOfType( typeof( FollowerController ) );
		RaycastHit hitInfo;
		foreach ( FollowerController ant in ants ) {
			Vector3 origin = ant.transform.position + Vector3.up;
			int layerMask = 4194304;
			if ( numPlatform == 2 ) {
				layerMask = 16777216;
			}
			if ( Physics.Raycast( origin, Vector3.up * -1, out hitInfo, 10, layerMask ) && ant.inPlatform ) {
				ant.desactivePlatform();
				StartCoroutine( waitAndCallAgain( ant ) );
			}
		}
		FollowerObjectTransport[] movable = (FollowerObjectTransport[])FindObjectsOfType( typeof( FollowerObjectTransport ) );
		foreach ( FollowerObjectTransport transportObject in movable ) {
			Vector3 origin = transportObject.transform.position + Vector3.up;
			int layerMask = 4194304;
			if ( numPlatform == 2 ) {
				layerMask = 16777216;
			}
			if ( Physics.Raycast( origin, Vector3.up * -1, out hitInfo, 10, layerMask ) ) {
				if ( transportObject.inPlatform ) {
					transportObject.desactivePlatform();
				}
			}
		}
	}

	/// <summary>
	/// After 0.1 s, re-adds the ant to the player's group according to its component: transporter,
	/// warrior or worker, checked in that order.
	/// </summary>
	public virtual IEnumerator waitAndCallAgain( FollowerController mAnt )
	{
		yield return new WaitForSeconds( 0.1f );
		if ( (bool)( (FollowerControllerTransporter)mAnt.GetComponent( typeof( FollowerControllerTransporter ) ) ) ) {
			// A transporter whose transportState is 2 is left as it is.
			if ( ( (FollowerControllerTransporter)mAnt.GetComponent( typeof( FollowerControllerTransporter ) ) ).transportState == 2 ) {
				yield break;
			}
			mayaController.addTransporter( mAnt );
			mAnt.shouldFollow = true;
			yield return new WaitForSeconds( 0.1f );
			// If a transport object was carried, the transporter is sent to it after another 0.5
			// s, 0.6 s after joining.
			if ( mTransportObject != null ) {
				yield return new WaitForSeconds( 0.5f );
				StartCoroutine( mayaController.sendTransporterToObject( mTransportObject.gameObject ) );
			}
		} else {
			if ( (bool)( (FollowerControllerWarrior)mAnt.GetComponent( typeof( FollowerControllerWarrior ) ) ) ) {
				mayaController.addWarrior( mAnt );
				mAnt.shouldFollow = true;
			} else {
				if ( (bool)( (FollowerControllerWorker)mAnt.GetComponent( typeof( FollowerControllerWorker ) ) ) ) {
					mayaController.addWorker( mAnt );
					mAnt.shouldFollow = true;
				}
			}
		}
	}

	/// <summary>
	/// Starts one coroutine per NavMeshAgent to add the named layer to its walkableMask.
	/// </summary>
	public virtual void activeNav( string layerName )
	{
		NavMeshAgent[] mNavs = FindObjectsOfType( typeof( NavMeshAgent ) ) as NavMeshAgent[];
		foreach ( NavMeshAgent agent in mNavs ) {
			StartCoroutine( waitAndMaskActive( agent, layerName ) );
		}
	}
	
	public virtual IEnumerator waitAndMaskActive( NavMeshAgent agent, string layerName )
	{
		string doorName = layerName;
		// Sets only that layer's bit: with layer 3, a mask of 0b0011 becomes 0b1011.
		agent.walkableMask = ( 1 << NavMesh.GetNavMeshLayerFromName( doorName ) | agent.walkableMask );
		yield return new WaitForSeconds( 0.01f );
		// Agents that are disabled stay disabled; enabled ones are switched off and on again.
		if ( agent.enabled ) {
			agent.enabled = false;
			agent.enabled = true;
		}
	}
	
	public virtual void desActvieNav( string layerName )
	{
		NavMeshAgent[] mNavs = FindObjectsOfType( typeof( NavMeshAgent ) ) as NavMeshAgent[];
		foreach ( NavMeshAgent agent in mNavs ) {
			StartCoroutine( waitAndMaskDesactive( agent, layerName ) );
		}
	}

	public virtual IEnumerator waitAndMaskDesactive( NavMeshAgent agent, string layerName )
	{
		string doorName = layerName;
		// Clears only that layer's bit: with layer 3, a mask of 0b1111 becomes 0b0111.
		agent.walkableMask = ~( 1 << NavMesh.GetNavMeshLayerFromName( doorName ) ) & agent.walkableMask;
		yield return new WaitForSeconds( 0.01f );
		if ( agent.enabled ) {
			agent.enabled = false;
			agent.enabled = true;
		}
	}
	
	public virtual void Main()
	{
	}
	
}
