/*
 * Runs a level's countdown and HUD. Start caches HUD objects, hides the result screens and starts
 * timeTrial, which counts timeScene down once a second and shows the time-out screen at zero.
 * damageTime, AddTime and AddTimeCherry change the timer by -20, +20 and +100, tint the time text,
 * show the change label and shake the clock; coroutines restore the display after 3 seconds.
 * addCherry adds to the global cherry count. finishAlpha shows the reward screen, saves stars and
 * turns off units, the player and the cameras.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GameManagerTest : MonoBehaviour
{
	[HideInInspector]
	public bool finishGame = false;
	
	private GameObject congratulationsGO;
	private GameObject lostGO;
	
	private Collider resetCollider;
	
	private TextMesh cherryCountText;
	/// <summary>
	/// Local tally raised by addCherry; the displayed count comes from the global cherryTemp
	/// instead.
	/// </summary>
	public int cherryCount = 0;
	
	private TextMesh timeTextMesh;
	private TextMesh timeTextMesh2;
	private TextMesh timeTextMesh3;
	
	private TextMesh levelNameTextMesh;
	
	/// <summary>
	/// Seconds left, shown by timeTrial. Example: 300, then one damageTime, gives 280.
	/// </summary>
	public int timeScene=300;
	
	private Camera guiCam;
	
	private GameObject timeRed;
	private GameObject plusTime;
	
	/// <summary>
	/// Blocks further damageTime penalties until desactiveRemoveTime clears it 3 s later.
	/// </summary>
	private bool isDamaged = false;
	
	private GameObject rewardScene;
	private GameObject lostScene;
	
	private Transform relojGUI = null;
	
	/// <summary>
	/// At most one -20 per 3-second window. If timeScene drops to 0 or below, timeTrial stops after
	/// its current tick and shows the time-out screen.
	/// </summary>
	public virtual void  damageTime (){
		if(isDamaged)
			return;
		
		isDamaged = true;
		timeRed.active = true;
		StartCoroutine(shakeRelojGUI());
		timeTextMesh.renderer.material.color = Color.red;
		timeTextMesh3.gameObject.active = true;
		timeTextMesh3.text = "-20";
		timeScene -= 20;
		StartCoroutine(desactiveRemoveTime());
	}

	/// <summary>
	/// Has no guard like damageTime, so calls stack, and each adds 20 seconds.
	/// </summary>
	public virtual void  AddTime (){
		StartCoroutine(shakeRelojGUI());
		timeTextMesh.renderer.material.color = Color.green;
		timeTextMesh3.gameObject.active = true;
		timeTextMesh3.text = "+20";
		plusTime.active = true;
		timeScene+=20;
		StartCoroutine(desactiveAddTime());
	}
	
	public virtual void  AddTimeCherry (){
		StartCoroutine(shakeRelojGUI());
		timeTextMesh.renderer.material.color = Color.green;
		timeTextMesh3.gameObject.active = true;
		timeTextMesh3.text = "+100";
		plusTime.active = true;
		timeScene+=100;
		StartCoroutine(desactiveAddTime());
	}
	
	/// <summary>
	/// The loop runs once while timeRed is active: it waits 3 s, then hides the red state, which
	/// ends the loop.
	/// </summary>
	public virtual IEnumerator desactiveRemoveTime (){
		while(timeRed.active)
		{
			yield return new WaitForSeconds(3);
			isDamaged = false;
			timeRed.active = false;
			timeTextMesh.renderer.material.color = Color.white;
			timeTextMesh3.gameObject.active = false;
		}
	}
	
	public virtual IEnumerator desactiveAddTime (){
		while(plusTime.active)
		{
			yield return new WaitForSeconds(3);
			plusTime.active = false;
			timeTextMesh.renderer.material.color = Color.white;
			timeTextMesh3.gameObject.active = false;
		}
	}
	
	/// <summary>
	/// The timer starts before the 0.5 s wait, and the cherry text is filled only after it.
	/// </summary>
	public virtual IEnumerator Start (){
		congratulationsGO = GameObject.Find("CongratulationScreen");
		lostGO = GameObject.Find("LostScreen");
		guiCam = (Camera) GameObject.FindGameObjectWithTag ("guiCam").GetComponent(typeof(Camera));
		timeRed = GameObject.Find("damaged");
		plusTime = GameObject.Find("plusTimeGreen");
		rewardScene = GameObject.Find ("00GUIInGameCamera/Reward_Cam");
		lostScene = GameObject.Find("00GUIInGameCamera/TimeOut");
		relojGUI  = GameObject.Find ("00GUIInGameCamera/RELOJ_GUI").transform;
		
		if(rewardScene) rewardScene.active = false;
		if(lostScene) lostScene.active = false;
		
		congratulationsGO.active = false;
		lostGO.active = false;
		
		cherryCountText = (TextMesh) GameObject.Find("CherryText").GetComponent(typeof(TextMesh));
		timeTextMesh = (TextMesh) GameObject.Find ("TimeText").GetComponent(typeof(TextMesh));
		
		if(GameObject.Find("00GUIInGameCamera/RightSide/levelNum"))
		{
			levelNameTextMesh = (TextMesh) GameObject.Find("00GUIInGameCamera/RightSide/levelNum").GetComponent(typeof(TextMesh));
			levelNameTextMesh.text = GameGlobal.GetInstance().mGameProgress.getLevelName();
		}
		
		// The time text needs at least two children: child 0 mirrors the time and child 1 is the
		// +/- label.
		timeTextMesh2 = (TextMesh) timeTextMesh.transform.GetChild(0).GetComponent(typeof(TextMesh));
		timeTextMesh3 = (TextMesh) timeTextMesh.transform.GetChild(1).GetComponent(typeof(TextMesh));
		timeTextMesh3.gameObject.active = false;
		
		timeRed.active = false;
		plusTime.active = false;
		
		StartCoroutine(timeTrial());
		
		yield return new WaitForSeconds (0.5f);
		
		cherryCountText.text = GameGlobal.GetInstance().mGameProgress.cherryTemp + "/3";
	}
	
	public virtual void  Update (){
	}
	
	/// <summary>
	/// Returns at once if the time-out screen is active, so a win does not overlay a loss.
	/// </summary>
	public virtual IEnumerator  finishAlpha (){
		if(GameObject.Find("00GUIInGameCamera/TimeOut") && GameObject.Find("00GUIInGameCamera/TimeOut").active)
			yield break;
		
		rewardScene.active = true;
		
		// Waits one frame after showing the reward screen before saving.
		yield return null;
		
		// Saves the current scene index with cherryTemp as its star count.
		GameGlobal.GetInstance().mGameProgress.setLevelStarsAndSavedata(Application.loadedLevel, GameGlobal.GetInstance().mGameProgress.cherryTemp);
		
		FollowerController[] ants = (FollowerController[]) FindObjectsOfType(typeof(FollowerController));
		
		
		int i=0;
		for(i = 0; i < ants.Length; i++)
			ants[i].gameObject.active = false;
		
		EnemyController[] enemies = (EnemyController[]) FindObjectsOfType(typeof(EnemyController));
		
		int j=0;
		for(j = 0; j < enemies.Length; j++)
			enemies[j].gameObject.active = false;
		
		FollowerObjectTransport[] followers = (FollowerObjectTransport[]) FindObjectsOfType(typeof(FollowerObjectTransport));
		int l=0;
		
		for(l = 0; l < followers.Length; l++){
			followers[l].gameObject.active = false;
		}
		
		((MayaController) GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController))).inTutorial = true;
		// inTutorial is set on the controller before the player object is turned off.
		GameObject.FindGameObjectWithTag("Player").active=false;
		
		((Camera) GameObject.FindGameObjectWithTag ("guiCam").GetComponent(typeof(Camera))).enabled = false;
		((CameraController) GameObject.FindGameObjectWithTag ("MainCamera").GetComponent(typeof(CameraController))).enabled = false;
		// Turns off the main game camera as well, after the GUI camera and CameraController.
		Camera.mainCamera.enabled = false;
		
		// Stops timeTrial and any pending restore or shake coroutine on this component, which
		// freezes the timer.
		StopAllCoroutines();
	}
	
	public virtual void  loadNext (){
	}
	
	/// <summary>
	/// Each cherry also adds 100 seconds through AddTimeCherry.
	/// </summary>
	public virtual void  addCherry (){
		AddTimeCherry();
		
		cherryCount++;
		
		GameGlobal.GetInstance().mGameProgress.cherryTemp = GameGlobal.GetInstance().mGameProgress.cherryTemp + 1;
		
		cherryCountText.text = GameGlobal.GetInstance().mGameProgress.cherryTemp + "/3";
	}
	
	/// <summary>
	/// Example: timeScene 3 shows 2, 1 and 0 over three seconds, then shows the time-out screen.
	/// </summary>
	public virtual IEnumerator timeTrial (){
		while (timeScene>0){
			yield return new WaitForSeconds (1);
			timeScene--;
			timeTextMesh.text = string.Empty+timeScene;
			timeTextMesh2.text = string.Empty+timeScene;
			
		}
		lostScene.gameObject.active = true;
	}
	
	/// <summary>
	/// Plays the clock's "relojGUI" clip at triple speed for 3 s, then stops it. An overlapping
	/// call's Stop can cut a newer shake short.
	/// </summary>
	public virtual IEnumerator shakeRelojGUI (){
		((Animation)relojGUI.GetComponent(typeof(Animation)))["relojGUI"].speed = 3;
		((Animation)relojGUI.GetComponent(typeof(Animation))).Play();
		
		yield return new WaitForSeconds(3);
		((Animation)relojGUI.GetComponent(typeof(Animation))).Stop();
	}
	
	public virtual void  Main (){}	
}
