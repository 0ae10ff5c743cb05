/*
 * Turns mouse clicks, touches and a gamepad button into orders for the player's MayaController. A
 * tap that starts and ends on the map sets a move point. Taps or the button on enemies, clickable
 * objects, transporters, transport destinations or workers send the target to the controller, play
 * a click sound and show a colored particle burst. Update first gives up and clears processPoint
 * while the controller reports damage or tutorial, or focus is 0. Otherwise it handles the button,
 * a second-finger tap on enemies, and then the first pointer's press, release and hold. A press
 * records which kind of target it hit in flags, and the release acts on the target only if that
 * flag is set.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CameraController : MonoBehaviour
{
	/// <summary>
	/// World point on map layer 8 under the pointer on hold or release after a press that started
	/// on the map; only meaningful while processPoint is true.
	/// </summary>
	public Vector3 goToPoint;
	/// <summary>
	/// Set true when a map point is chosen. Cleared when input goes to a target, and on every frame
	/// Update gives up early.
	/// </summary>
	public bool processPoint = false;
	/// <summary>
	/// When 0, Update ignores all input and clears processPoint; any other value lets input
	/// through.
	/// </summary>
	public int focus = 1;
	
	/// <summary>
	/// Set by a press whose ray hits map layer 8, then cleared again if the same press also hits a
	/// target layer. Hold and release move goToPoint only while it is set.
	/// </summary>
	private bool firstInputMove = false;
	
	private Quaternion desiredRotation;
	
	/// <summary>
	/// Set by a press over a clickable (layer 23), over an enemy while warriors are available, or
	/// over a transporter (layer 14) while transporters are available; it lets the release act on
	/// layers 23 and 14.
	/// </summary>
	private bool firstClickTransport = false;
	/// <summary>
	/// Set by a press over a transport destination (layer 15), or over a worker (layer 16) while
	/// workers are available; it lets the release act on layers 15 and 16.
	/// </summary>
	private bool firstClickDestinyTransport = false;
	
	private MayaController mallaController;
	private AudioSource clickSound;
	
	private ParticleSystem clickParticle;
	private Transform clickParticleTf;
	
	private Color workerColor;
	private Color transporterColor;
	private Color warriorColor;
	
	/// <summary>
	/// Finds the player controller, click sound, touch particle and the three unit colors from
	/// ButtonCall by tag and fixed scene paths; Update and showClick use these without null checks.
	/// </summary>
	public virtual void  Start (){
		AudioListener.volume = 1;
		goToPoint = new Vector3(0,0,0);
		desiredRotation = transform.rotation;
		mallaController = (MayaController)GameObject.FindGameObjectWithTag ("Player").GetComponent(typeof(MayaController));
		clickSound = (AudioSource) GameObject.Find ("00GameCamera/Sounds/click").GetComponent(typeof(AudioSource));
		
		clickParticleTf = (Transform)GameObject.Find ("00GUIInGameCamera/Touch_FX").GetComponent(typeof(Transform));
		clickParticle = (ParticleSystem)clickParticleTf.GetComponent(typeof(ParticleSystem));
		// Stopped here so the particle only shows when showClick plays it.
		clickParticle.Stop();
		
		workerColor = ((ButtonCall) GameObject.Find ("00GUIInGameCamera").GetComponent(typeof(ButtonCall))).workerColor;
		transporterColor = ((ButtonCall) GameObject.Find ("00GUIInGameCamera").GetComponent(typeof(ButtonCall))).transporterColor;
		warriorColor = ((ButtonCall) GameObject.Find ("00GUIInGameCamera").GetComponent(typeof(ButtonCall))).warriorColor;
		
		Camera camera = (Camera) transform.GetComponent(typeof(Camera));
		camera.clearFlags = CameraClearFlags.Skybox;
	}
	
	public virtual void  Update (){
		if(mallaController.isDamaging)
		{
			processPoint = false;
			return;
		}
		
		if(mallaController.inTutorial)
		{
			processPoint = false;
			return;
		}
		
		if(focus == 0)
		{
			processPoint = false;
			return;
		}
		
		// The button needs no aiming: every collider within radius 7 of the player on each target
		// layer is acted on in the same frame. The return then skips pointer input for that frame.
		// Example: two enemies and one worker in range, with warriors available, give two warrior
		// orders and one worker order. The sound plays once, and since all bursts share one
		// particle, the last showClick call sets its place and color.
		if (Input.GetButtonDown("iOSY"))
		{
			Collider[] enemies;
			int enemyLayerMask;
			int x;
			
			// 1 << 19 = 524288 selects only layer 19, the enemy layer used throughout this method.
			enemyLayerMask = 1 << 19;
			enemies = Physics.OverlapSphere (mallaController.transform.position, 7, enemyLayerMask);
			for (x=0;x<enemies.Length;x++)
			{
				// Checked again for each enemy, so orders stop as soon as checkNumWarriors returns
				// false.
				if(mallaController.checkNumWarriors())
				{
					// processPoint is cleared only when the controller accepts the warrior order.
					if(mallaController.sendWarriorToEnemy(enemies[x].transform.gameObject))
						processPoint = false;
					
					// The sound is not restarted while it is playing, so several orders close
					// together give one click.
					if(!clickSound.isPlaying)
						clickSound.Play();
					
					StartCoroutine(showClick(enemies[x].transform.position, 3));
				}
			}
			
			Collider[] clickables;
			int clickableLayerMask;
			
			clickableLayerMask = 1 << 23;
			clickables = Physics.OverlapSphere (mallaController.transform.position, 7, clickableLayerMask);
			for (x=0;x<clickables.Length;x++)
			{
				processPoint = false;					
				mallaController.goToButton(clickables[x].transform);
				
				if(!clickSound.isPlaying)
					clickSound.Play();
				
				StartCoroutine(showClick(clickables[x].transform.position));
			}

			Collider[] transporters;
			int transporterLayerMask;
			int t;
			
			transporterLayerMask = 1 << 14;
			transporters = Physics.OverlapSphere (mallaController.transform.position, 7, transporterLayerMask);
			
			for (t=0;t<transporters.Length;t++)
			{
				processPoint = false;
				// The transporter collider's parent object is what the controller receives.
				StartCoroutine(mallaController.sendTransporterToObject(transporters[t].transform.parent.gameObject));
				
				if(!clickSound.isPlaying)
					clickSound.Play();
				
				StartCoroutine(showClick(transporters[t].transform.position, 2));
			}
			
			Collider[] transportersDestinations;
			int transporterLayerClickableMask;
			
			transporterLayerClickableMask = 1 << 15;
			transportersDestinations = Physics.OverlapSphere (mallaController.transform.position, 7, transporterLayerClickableMask);
			
			for (t=0;t<transportersDestinations.Length;t++)
			{
				processPoint = false;
				mallaController.sendObjectToPlace(transportersDestinations[t].transform.gameObject);
				
				if(!clickSound.isPlaying)
					clickSound.Play();
				
				StartCoroutine(showClick(transportersDestinations[t].transform.position, 2));
			}
			
			Collider[] workers;
			int workerLayerMask;
			int w;
			
			workerLayerMask = 1 << 16;
			workers = Physics.OverlapSphere (mallaController.transform.position, 7, workerLayerMask);
			
			for (w=0;w<workers.Length;w++)
			{
				processPoint = false;
				StartCoroutine(mallaController.sendWorkerToObject(workers[w].transform.gameObject));
				
				if(!clickSound.isPlaying)
					clickSound.Play();
				
				StartCoroutine(showClick(workers[w].transform.position, 1));
			}
			
			return;
		}
		
		// Default touches stand in when fewer fingers are down; every phase check below also tests
		// touchCount first.
		Touch touch0 = new Touch();
		Touch touch1 = new Touch();
		if(Input.touchCount > 0)
			touch0 = Input.GetTouch(0);
		
		if(Input.touchCount > 1)
			touch1 = Input.GetTouch(1);
		
		//ENEMIGOS
		
		if(Input.touchCount > 1 && touch1.phase == TouchPhase.Began)
		{
			// A second finger landing on an enemy sends a warrior at once, whatever the first
			// finger is doing.
			Vector3 fingerPos1 = touch1.position;
			
			RaycastHit hit1 = new RaycastHit();
			Ray ray1;
			
			ray1 = Camera.main.ScreenPointToRay(fingerPos1);
			
			int enemyLayerMask;
			enemyLayerMask = 1 << 19;
			
			//Solo ingresara si el raycast esta tocando la posicion en pantalla del touch pero para el layer en mente
			if (Physics.Raycast(ray1, out hit1, 100, enemyLayerMask))
			{
				if(mallaController.checkNumWarriors())
				{
					if(mallaController.sendWarriorToEnemy(hit1.transform.gameObject))
						processPoint = false;
					
					if(!clickSound.isPlaying)
						clickSound.Play();
					
					StartCoroutine(showClick(hit1.point, 3));
				}
			}
		}
		
		// Press: the target layers are tried in the order 23, 19, 14, 15, 16, and only the first
		// match sets its flag and cancels the map move.
		if(Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && touch0.phase == TouchPhase.Began))
		{
			// The mouse position is used unless a finger is down, in which case the first touch
			// wins.
			Vector3 fingerPos = Input.mousePosition;
			
			if(Input.touchCount > 0)
				fingerPos = touch0.position;
			
			int mapCantMask;
			RaycastHit hit = new RaycastHit();
			Ray ray;
			
			mapCantMask = 1 << 8;

			ray = Camera.main.ScreenPointToRay(fingerPos);
			
			// A map hit arms a move, but any target hit in the chain below disarms it again.
			if (Physics.Raycast(ray, out hit, 100, mapCantMask))
				firstInputMove = true;
			
			//CLICK PERSONAJE
			int clickableLayerMask;
			clickableLayerMask = 1 << 23;
			
			if (Physics.Raycast(ray, out hit, 100, clickableLayerMask))
			{
				firstClickTransport = true;
				processPoint = false;
				firstInputMove = false;
			}
			else
			{
				//ENEMIGOS
				int enemyLayerMask;
				enemyLayerMask = 1 << 19;
				
				// Enemies are ordered on the press itself and also set firstClickTransport, so
				// releasing over a clickable or transporter acts as well.
				if (Physics.Raycast(ray, out hit, 100, enemyLayerMask) && mallaController.checkNumWarriors())
				{
					firstClickTransport = true;
					processPoint = false;
					firstInputMove = false;
					
					if(mallaController.sendWarriorToEnemy(hit.transform.gameObject))
						processPoint = false;
					
					if(!clickSound.isPlaying)
						clickSound.Play();
					
					StartCoroutine(showClick(hit.point, 3));
				}
				else
				{
					int transporterLayerMask;
					transporterLayerMask = 1 << 14;
					
					// If no transporter is available, the ray falls through to the layer 15 and 16
					// checks.
					if (Physics.Raycast(ray, out hit, 100, transporterLayerMask) && mallaController.checkNumTransporters())
					{
						firstClickTransport = true;
						processPoint = false;
						firstInputMove = false;
					}
					else
					{
						//CLICK TRANSPORTADORES
						int transporterLayerClickableMask;
						transporterLayerClickableMask = 1 << 15;
						
						if (Physics.Raycast(ray, out hit, 100, transporterLayerClickableMask))
						{
							firstClickDestinyTransport = true;
							processPoint = false;
							firstInputMove = false;
						}
						else
						{
							int workerLayerMask;
							workerLayerMask = 1 << 16;
							
							if (Physics.Raycast(ray, out hit, 100, workerLayerMask) && mallaController.checkNumWorkers())
							{
								firstClickDestinyTransport = true;
								processPoint = false;
								firstInputMove = false;
							}
						}
					}
				}
			}
		}
		else if(Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && touch0.phase == TouchPhase.Ended))
		{

			// Release: each layer is tested on its own, not as a chain, so one release can fire
			// several actions if the ray hits more than one target layer.
			Vector3 fingerPos = Input.mousePosition;
			if(Input.touchCount > 0)
				fingerPos = touch0.position;
			
			int mapCantMask;
			RaycastHit hit = new RaycastHit();
			Ray ray;
			
			mapCantMask = 1 << 8;
			
			ray = Camera.main.ScreenPointToRay(fingerPos);
			
			// A press that started on the map and ends over it sets the move. Ending off the map
			// leaves firstInputMove set for a later hold or release.
			if ((firstInputMove) && (Physics.Raycast(ray, out hit, 100, mapCantMask)))
			{
				goToPoint = hit.point;
				processPoint = true;
				firstInputMove = false;
			}
			
			//CLICK PERSONAJE
			int clickableLayerMask = 1 << 23;
			if ((firstClickTransport) && (Physics.Raycast(ray, out hit, 100, clickableLayerMask)))
			{
				processPoint = false;
				
				mallaController.goToButton(hit.transform);

				if(!clickSound.isPlaying)
					clickSound.Play();
				
				StartCoroutine(showClick(hit.point));
			}

			//CLICK ENEMIGO
			int enemyLayerMask;
			enemyLayerMask = 1 << 19;
			// Not gated by a press flag, so releasing over an enemy also sends a warrior even
			// after a press elsewhere, while any are left.
			if (Physics.Raycast(ray, out hit, 100, enemyLayerMask) && mallaController.checkNumWarriors())
			{
				if(mallaController.sendWarriorToEnemy(hit.transform.gameObject))
					processPoint = false;
				
				if(!clickSound.isPlaying)
					clickSound.Play();
				
				StartCoroutine(showClick(hit.point, 3));
			}
			
			//CLICK TRANSPORTADORES
			int transporterLayerMask;
			transporterLayerMask = 1 << 14;
			if ((firstClickTransport) && (Physics.Raycast(ray, out hit, 100, transporterLayerMask)))
			{
				processPoint = false;
				
				// As with the button path, the transporter's parent object is sent.
				StartCoroutine(mallaController.sendTransporterToObject(hit.transform.parent.gameObject));
				
				if(!clickSound.isPlaying)
					clickSound.Play();
				
				StartCoroutine(showClick(hit.point, 2));
			}
			
			int transporterLayerClickableMask;
			transporterLayerClickableMask = 1 << 15;
			if ((firstClickDestinyTransport) && (Physics.Raycast(ray, out hit, 100, transporterLayerClickableMask)))
			{
				processPoint = false;
				
				mallaController.sendObjectToPlace(hit.transform.gameObject);
				
				if(!clickSound.isPlaying)
					clickSound.Play();
				
				StartCoroutine(showClick(hit.point, 2));
			}
			
			int workerLayerMask;
			workerLayerMask = 1 << 16;
			if ((firstClickDestinyTransport) && (Physics.Raycast(ray, out hit, 100, workerLayerMask)))
			{
				processPoint = false;
				
				StartCoroutine(mallaController.sendWorkerToObject(hit.transform.gameObject));
				
				if(!clickSound.isPlaying)
					clickSound.Play();
				
				StartCoroutine(showClick(hit.point, 1));
			}
			
			// Both target flags are cleared after every release, whether or not anything matched.
			firstClickTransport = false;
			firstClickDestinyTransport = false;

		}
		else if(Input.GetMouseButton(0) || (Input.touchCount > 0 && touch0.phase == TouchPhase.Stationary))
		{
			// Hold: while the mouse button is down or the first finger is stationary, goToPoint
			// follows the pointer over the map. firstInputMove stays set until a release over the
			// map clears it.
			Vector3 fingerPos = Input.mousePosition;
			
			if(Input.touchCount > 0)
				fingerPos = touch0.position;
			
			int mapCantMask;
			RaycastHit hit = new RaycastHit();
			Ray ray;
			
			mapCantMask = 1 << 8;

			
			ray = Camera.main.ScreenPointToRay(fingerPos);
			
			if ((firstInputMove) && (Physics.Raycast(ray, out hit, 100, mapCantMask)))
			{
				goToPoint = hit.point;
				processPoint = true;
			}
		}
	}
	
	/// <summary>
	/// Puts the shared particle at the hit point, pulls it 1 unit toward the camera, plays it for
	/// 0.61 s, then stops it. Example: hit (0,0,0) with the camera at (0,10,0) puts the particle at
	/// (0,1,0). SetColor on sharedMaterial changes the color for every renderer that uses that
	/// material.
	/// </summary>
	public virtual IEnumerator showClick(Vector3 hitInfo){
		clickParticleTf.renderer.sharedMaterial.SetColor("_Color", Color.white);
		
		clickParticleTf.position = hitInfo;
		
		clickParticleTf.position = clickParticleTf.position + (transform.position - clickParticleTf.position).normalized * 1;
		
		clickParticle.Play();
		// Bursts share one particle, so an earlier call's Stop can end a later burst early.
		yield return new WaitForSeconds(.61f);
		clickParticle.Stop();
	}
	
	/// <summary>
	/// color 1 is the worker color, 2 the transporter color and 3 the warrior color. Any other
	/// value keeps the material's last color.
	/// </summary>
	public virtual IEnumerator showClick(Vector3 hitInfo, int color){
		if(color == 1)
			clickParticleTf.renderer.sharedMaterial.SetColor("_Color", workerColor);
		if(color == 2)
			clickParticleTf.renderer.sharedMaterial.SetColor("_Color", transporterColor);
		if(color == 3)
			clickParticleTf.renderer.sharedMaterial.SetColor("_Color", warriorColor);
		
		clickParticleTf.position = hitInfo;
		
		clickParticleTf.position = clickParticleTf.position + (transform.position - clickParticleTf.position).normalized * 1;
		
		clickParticle.Play();
		yield return new WaitForSeconds(.61f);
		clickParticle.Stop();
	}
	
	public virtual void  Main (){}	
}
