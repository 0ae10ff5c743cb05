/*
 * Makes sure the main expansion (OBB) file exists before loading the "Main_GUI" scene. Off
 * Android, Start waits five seconds and loads the scene directly. On Android, Start runs
 * checkOBBFile, which stores the expansion folder in expPath. If the main file is missing,
 * loadFromOwnServer chooses between the Google Play fetch and a direct download from serverUrl.
 * Both downloads show the loading objects and set loadingBar's z scale from progress, and the
 * own-server path also writes the received bytes into the expansion folder.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

[System.Serializable]
public class DownloadOBB : MonoBehaviour 
{
    /// <summary>
    /// Filled by checkOBBFile, and both download coroutines read it, so they rely on Start having
    /// run the check first.
    /// </summary>
    private string expPath;
    private string serverUrl;
    public  Transform loadingBar;
    public  GameObject screen01;
    public  GameObject screen02;
	public	GameObject loadingObject;
	public	GameObject loadingObject2;
	public	GameObject textObject;
	public	bool loadFromOwnServer;
	
	public Texture2D background;
	 
    public DownloadOBB()
    {
		serverUrl = "https://cdn.download.example/maya/android/Maya_split_20140306.main.obb";
    }
	
	public  void OnGUI()
	{
		if(!loadFromOwnServer)
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background,ScaleMode.StretchToFill,true) ;
	}
	
	
	public  void Awake()
	{
		// Google Play mode enables this object's camera, while own-server mode hides all loading
		// objects until DownloadFromOwnServer shows them.
		if(!loadFromOwnServer)
		{
			(GetComponent(typeof(Camera)) as Camera).enabled = true;
		}
		else
		{
			screen01.active = false;
			screen02.active = false;
			loadingObject.active = false;
			loadingObject2.active = false;
			textObject.active = false;
		}
	}
	
    // Use this for initialization
    public virtual IEnumerator Start() 
    {
		bool ownserver = true;
		if(Application.platform != RuntimePlatform.Android)
		{
			yield return new WaitForSeconds(5);
			Application.LoadLevel("Main_GUI");
			yield break;
		}
		
		
        var obbState = checkOBBFile();
        // checkOBBFile returns 1 when the main file is present, -1 when it is missing and -2 when
        // no expansion path exists; the -2 case only logs and stays on this screen.
        if (obbState == 1)
        {
            Application.LoadLevel("Main_GUI");
			yield break;
        }
        else if (obbState == -1)
        {
            if(!loadFromOwnServer)
			yield return StartCoroutine(DownloadFromGooglePlay());
			// ownserver is always true, so this test matches only when loadFromOwnServer is set,
			// and exactly one of the two downloads runs.
			if(loadFromOwnServer == ownserver)
			yield return StartCoroutine(DownloadFromOwnServer());
        }
        else if (obbState == -2)
        {
            Debug.Log("External Storage is not available");
        }

    }

    public virtual IEnumerator DownloadFromGooglePlay()
    {

        screen01.active = true;
		screen02.active = true;
		loadingObject.active = true;
		loadingObject2.active = true;
		textObject.active = true;
		
        // FetchOBB starts the store download, and the loop then polls every half second until
        // GetMainOBBPath returns a path, with no time limit.
        GooglePlayDownloader.FetchOBB();
        string mainPath = null;
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            Debug.Log("Waiting mainPath " + mainPath);
            if (mainPath != null)
            {
                break;
            }
        }
        string uri = "file://" + mainPath;
        Debug.Log("downloading " + uri);
        WWW www = WWW.LoadFromCacheOrDownload(uri,0);
        while (!www.isDone) {
			Vector3 scale = loadingBar.localScale;
			scale.z = www.progress;
			loadingBar.localScale = scale;
			yield return null;
		}

        if (www.error != null) {
            Debug.Log(www.error);
            yield break;
        }
        Application.LoadLevel("Main_GUI");

    }
	
	public virtual IEnumerator DownloadFromOwnServer()
    {

        screen01.active = true;
		screen02.active = true;
		loadingObject.active = true;
		loadingObject2.active = true;
		textObject.active = true;
		// A French system language gets French text, and every other language gets English.
		if(Application.systemLanguage == SystemLanguage.French)
			(textObject.GetComponent(typeof(TextMesh)) as TextMesh).text = "Chargment...";
		else
			(textObject.GetComponent(typeof(TextMesh)) as TextMesh).text = "Loading... ";
		
        string uri = serverUrl;
        Debug.Log("downloading " + uri);
        WWW www = new WWW(uri);
        
		while (!www.isDone) {
			
			// Progress is multiplied by the fixed total shown in the label, so a progress of 0.5
			// shows 27516/55032Kb.
			if(Application.systemLanguage == SystemLanguage.French)
			{
				(textObject.GetComponent(typeof(TextMesh)) as TextMesh).text = "Téléchargement... " + Mathf.RoundToInt((www.progress* 55032)).ToString() +"/55032Kb";
			}
			else
			{
				(textObject.GetComponent(typeof(TextMesh)) as TextMesh).text = "Downloading... " + Mathf.RoundToInt((www.progress* 55032)).ToString() +"/55032Kb";
			}
			
			Vector3 scale = loadingBar.localScale;
			scale.z = www.progress;
			loadingBar.localScale = scale;
			yield return null;
		}

        // On failure the text and its first child's TextMesh both drop to size 0.4 and the error
        // message stays on screen; nothing is written or loaded.
        if (www.error != null) {
            Debug.Log(www.error);
			(textObject.GetComponent(typeof(TextMesh)) as TextMesh).characterSize = 0.4f;
			((textObject.transform.GetChild(0)).GetComponent(typeof(TextMesh)) as TextMesh).characterSize = 0.4f;
			if(Application.systemLanguage == SystemLanguage.French)
			{
				(textObject.GetComponent(typeof(TextMesh)) as TextMesh).text = "Une erreur est survenue, vérifiez votre connexion internet et recommencez.";
			}else
			{
				(textObject.GetComponent(typeof(TextMesh)) as TextMesh).text = "There has been an error, check your internet connection and try again. ";
			}
            yield break;
        }

		
		 if(Application.systemLanguage == SystemLanguage.French)
			(textObject.GetComponent(typeof(TextMesh)) as TextMesh).text = "Chargment...";
		else
			(textObject.GetComponent(typeof(TextMesh)) as TextMesh).text = "Loading... ";
		
		
        Debug.Log("About to create directory " + expPath);
        // CreateDirectory leaves an existing folder as it is, and the file name comes from
        // GetMainOBBPath_ifNoExist for that folder.
        Directory.CreateDirectory(expPath);
        var futureFile = GooglePlayDownloader.GetMainOBBPath_ifNoExist(expPath);
        Debug.Log("About to create file " + futureFile);
        byte[] bytes = www.bytes;
        // A null byte array skips the write, but the scene switch below still happens.
        if (bytes != null)
        {
            File.WriteAllBytes(futureFile, bytes);
            Debug.Log("file created" + futureFile);
        }
        // After the write the main menu loads two seconds later; checkPath logs the data path every
        // half second for as long as this object lives.
        GooglePlayDownloader.resetPath();
		StartCoroutine(checkPath());
		StartCoroutine(__loadMainLevel(futureFile));

		
    }
	
	
	IEnumerator  __loadMainLevel (string param)
	{
		yield return new WaitForSeconds(2);
		Application.LoadLevel("Main_GUI");
	}

    public virtual int checkOBBFile()
    {
        expPath = GooglePlayDownloader.GetExpansionFilePath();
		
		if(expPath != null)
		{
	        string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
	        string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);
	        Debug.Log("expPath " + expPath);
	        Debug.Log("Main " + mainPath);
	        if (mainPath != null)
	        {
	            Debug.Log("Main " + mainPath);
	            return 1;
	        }
	        else
	        {
	            Debug.Log("mainPath not available");
	            return -1;
	        }
        }
        return -2;
    }


   IEnumerator  checkPath()
   {
   		while(true)
		{
			Debug.Log(Application.dataPath);
			yield return new WaitForSeconds(0.5f);
		}
   }

}
