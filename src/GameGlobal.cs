/*
 * Lazily builds a single GameGlobal that points at the scene object tagged GameGlobal,
 * instantiating the 00_GameGlobal prefab from Resources when none is found. It then caches that
 * object's GameProgress and Translate components for callers such as GameProgress.getLevelName.
 */
using UnityEngine;

[System.Serializable]
public class GameGlobal : ScriptableObject {	
	
	[System.NonSerialized]
	public static GameGlobal Instance;
	
	public GameObject singletonObject;
	public GameProgress mGameProgress;
	public Translate mTranslate;
	
	//////////constructors

	private GameGlobal(){
		// This only logs an error, and construction still goes ahead.
		if (Instance != null)
			Debug.LogError ("This is a singleton class!  Use GameGlobal.GetInstance() instead!");
	}
	
	//////////singleton creator
	
	public static GameGlobal GetInstance (){
		
		if(Instance == null){
			
			Instance = ScriptableObject.CreateInstance(typeof(GameGlobal)) as GameGlobal;
			
			//Find/instantiate prefab on the scene
			Instance.singletonObject = GameObject.FindGameObjectWithTag("GameGlobal");
			if (Instance.singletonObject == null) {
				Instance.singletonObject = (GameObject) GameObject.Instantiate(Resources.Load("00_GameGlobal",typeof(GameObject)) as GameObject);
				// Naming and tagging the new copy lets the tag lookup above find it if Instance is
				// ever null again.
				Instance.singletonObject.name = "00_GameGlobal";
				Instance.singletonObject.tag = "GameGlobal";
				Instance.singletonObject.transform.position = new Vector3(0,0,0);
			}
			
			//get componenets of singleton object
			Instance.mGameProgress = Instance.singletonObject.GetComponent(typeof(GameProgress)) as GameProgress;
			Instance.mTranslate = Instance.singletonObject.GetComponent(typeof(Translate)) as Translate;
		}
	    return Instance;
	}
}
