/*
 * Runs a click-driven dialogue on left mouse release. Each release advances countClick through
 * four steps: switch to the talk camera, crossfade the two characters' clips, type lines into a
 * TextMesh, show the menu, then close it and load the next scene. Update, waitForDialog and
 * loadAlphaLevel share that counter, and waitingDialog stops step 2 from starting twice. Once the
 * counter passes 3, no branch matches and clicks do nothing.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]

public class RufMainManager : MonoBehaviour {
private int  countClick ;
	private bool waitingDialog;
	public Camera camera_main, camera_talk;
	public GameObject stage_text, stage_Menu;
	public Animation outAnim, paulAnim,mayaAnim;
	public TextMesh mText;
	public string text01,text02, text03;
	// Use this for initialization
	public virtual void Start () {
		stage_Menu.active = false;
		camera_talk.active = false;
	}

	// Update is called once per frame
	public virtual void Update () {

		if(Input.GetMouseButtonUp(0)){
			// Step 0 switches to the talk camera, starts the dialogue panel and types text01 after
			// a one-second delay.
			if(countClick ==0){
				camera_talk.gameObject.active =true;
				camera_main.gameObject.active = false;
			
				(stage_text.GetComponent("Animation") as Animation).Play("dialogo_ruf_main");
				paulAnim.CrossFade("Preocupado",0.1f);
				mayaAnim.CrossFade("Oh", 0.1f);
				StartCoroutine(addText(text01,true));
				countClick++;
			}else if(countClick == 1){
				paulAnim.CrossFade("Resolutivo",0.1f);
				mayaAnim.CrossFade("Alegre", 0.1f);
				
				StartCoroutine(addText(text02,false));
				countClick++;
			}else if(countClick == 2 && !waitingDialog){
				paulAnim.CrossFade("Silbar",0.1f);
				mayaAnim.CrossFade("Alegre", 0.1f);
				// Step 2 leaves the counter alone; waitForDialog advances it after one second, and
				// clicks until then are ignored.
				waitingDialog = true;
				StartCoroutine(waitForDialog() );
			}else if(countClick ==3 ){
				(stage_text.GetComponent("Animation") as Animation).Play("dialogo_ruf_main");
				StartCoroutine(addText(text03,false));
				
				
				(stage_Menu.GetComponent("Animation") as Animation)["stage_menu_rufMain"].speed = -1;
				(stage_Menu.GetComponent("Animation") as Animation)["stage_menu_rufMain"].normalizedTime = 1;
				
				(stage_Menu.GetComponent("Animation") as Animation).Play("stage_menu_rufMain");
				
				// The menu clip was just set to run backwards from its end, which closes the menu;
				// loadAlphaLevel waits for that before leaving.
				StartCoroutine(loadAlphaLevel() );
				countClick++;
			}
			
		}

	}

	public IEnumerator waitForDialog(){
		yield return new WaitForSeconds (1);
		
		(stage_text.GetComponent("Animation") as Animation).Play("dialogo_ruf_main_off");
		stage_Menu.active= true;
		(stage_Menu.GetComponent("Animation") as Animation).Play("stage_menu_rufMain");
		// Advancing to 3 here, not in Update, is what lets the next click reach the final step.
		countClick++;
	}
	
	public IEnumerator loadAlphaLevel(){
		paulAnim.CrossFade("Vamos",0.1f);
		mayaAnim.CrossFade("Vamos",0.1f);
		// Waits a frame at a time until the menu clip stops, then one more second, then plays the
		// camera transition in reverse and loads only after it ends.
		while((stage_Menu.GetComponent("Animation") as Animation).isPlaying)
			yield return null;

		yield return new WaitForSeconds(1);
		
			outAnim["cameraTransitionIN"].speed = -1;
			outAnim["cameraTransitionIN"].normalizedTime = 1;
			outAnim.Play("cameraTransitionIN");
			while(outAnim.isPlaying)
				yield return null;
			
	    Application.LoadLevel("kj_ALPHA_navMesh2");

	}

	public IEnumerator addText(string mNewText, bool wait){
		// Clearing first is what lets an older call still typing notice that a newer call has
		// taken over the mesh.
		mText.text = string.Empty;
		int i =0;
		if(wait)
			yield return new WaitForSeconds (1);
		while(i<mNewText.Length){
			mText.text += mNewText[i];
			i++;
			// After each frame's pause, a text shorter than this call's count means another call
			// cleared it, so this one stops; at i = 10 with one new character shown, the loop
			// ends.
			yield return null;
			//mesh no tiene un len;
			if(mText.text.Length < i)
				break;
			
		}
	}
}
