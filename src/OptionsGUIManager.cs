/*
 * Runs the options screen: music on or off, touch or joystick controls, a language screen, a back
 * button, and a press-and-hold gate before a privacy document opens. OnEnable reads the saved
 * preferences from GameGlobal to set the check mark and control markers, then starts a per-frame
 * _Update loop. Holding on the privacy collider fills timeProgress; a full bar closes the popup
 * and opens the document in a browser. A press on that collider shows the "parentalControll"
 * popup, and skipTimeCoroutine hides it again after 2 seconds without a hold. Every toggle saves
 * the preferences at once.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class OptionsGUIManager : MonoBehaviour 
{
private Camera mCam;
public Collider backCollider;
public Collider languageCollider;
public GameObject mainEnviro;
public GameObject langEnviro;
public GameObject camTransition;
private AudioSource clickSound;
private AudioSource backSound;
public Renderer musicCheck;
public Collider musicCollider;
public Collider controlsCollider;
private Collider joyCollider;
private Collider touchCollider;
public Collider privacyCollider;
/// <summary>
/// Hold progress on the privacy collider; it is 0 while nothing is held and is set to 100 once the
/// document has opened.
/// </summary>
private float privacyTime;
/// <summary>
/// Seconds since the privacy collider was last pressed or held; skipTimeCoroutine closes the popup
/// when this reaches 2.
/// </summary>
public float skipTime;
public Transform timeProgress;
public Animation mPopUpAnim;
public OptionsGUIManager ()
{
}

public virtual void OnEnable ()
{
clickSound = (AudioSource)GameObject.Find("AmbientSound/click").GetComponent(typeof(AudioSource));
backSound = (AudioSource)GameObject.Find("AmbientSound/back").GetComponent(typeof(AudioSource));
joyCollider = (Collider)GameObject.Find("Options_cam/joyControll").GetComponent(typeof(Collider));
touchCollider = (Collider)GameObject.Find("Options_cam/touchControll").GetComponent(typeof(Collider));
if(GameGlobal.GetInstance().mGameProgress.isMusicEnabled != 0)
{
musicCheck.enabled = true;
}
else
{
musicCheck.enabled = false;
}
// Child 0 of each control collider is its selection marker; isJoyControll 0 marks touch and any
// other value marks joystick.
if(GameGlobal.GetInstance().mGameProgress.isJoyControll == 0)
{
touchCollider.transform.GetChild(0).gameObject.active = true;
joyCollider.transform.GetChild(0).gameObject.active = false;
}
else
{
touchCollider.transform.GetChild(0).gameObject.active = false;
joyCollider.transform.GetChild(0).gameObject.active = true;
}
mCam = (Camera)GetComponent(typeof(Camera));
// The popup starts hidden and is shown by the first press on the privacy collider.
mPopUpAnim.gameObject.active = false;
StartCoroutine(_Start());
}
public virtual IEnumerator  _Start ()
{
yield return new WaitForSeconds(0.1f);
for(;;)
{
_Update();
yield return null;
}
}
public virtual void  _Update ()
{

if(Input.GetKeyDown(KeyCode.Escape))
{
StartCoroutine(backFunction());
backSound.Play();
}

// Each held frame over the privacy collider keeps skipTime at 0, which holds the popup open, and
// adds to privacyTime.
if(Input.GetMouseButton(0))
{
Vector2 touchPos = Input.mousePosition;
RaycastHit hit = new RaycastHit();
Ray touchRay = mCam.ScreenPointToRay(touchPos);
if(privacyCollider.Raycast(touchRay, out hit, 100))
{
skipTime = 0;
// At 60 fps, privacyTime rises by about 0.0083 each frame and reaches 1 after about 2 s of
// holding. The bar is full on the next frame.
privacyTime += Time.deltaTime * 0.5f;
if(timeProgress.localScale.z >= 1)
{

// Once it fires, privacyTime becomes 100, so the rest of the same hold cannot open the document
// again.
if(privacyTime < 10)
{
privacyTime = 100;
StopCoroutine("skipTimeCoroutine");
// The clip is clamped to its end so that playing backwards closes the popup from the fully open
// pose.
if(mPopUpAnim["parentalControll"].normalizedTime > 1)
{
mPopUpAnim["parentalControll"].normalizedTime = 1;
}
mPopUpAnim["parentalControll"].speed = -1;
mPopUpAnim.Play("parentalControll");
clickSound.Play();
Application.OpenURL("https://cdn.publisher.example/legal/Charte_COPPA-EN.pdf");
}
}
else
{

Vector3 scale = timeProgress.localScale;
scale.z = privacyTime;
timeProgress.localScale = scale;
}
}
}
else
{

// Any frame with no button held empties the bar; holding off the collider leaves it unchanged.
privacyTime = 0;
Vector3 scale = timeProgress.localScale;
scale.z = privacyTime;
timeProgress.localScale = scale;
}

if(Input.GetMouseButtonDown(0))
{
Vector2 touchPos = Input.mousePosition;
RaycastHit hit = new RaycastHit();
Ray touchRay = mCam.ScreenPointToRay(touchPos);
if(privacyCollider.Raycast(touchRay, out hit, 100))
{
if(skipTime == 0)
{
mPopUpAnim.active = true;
mPopUpAnim["parentalControll"].speed = 1;
Debug.Log(mPopUpAnim["parentalControll"].normalizedTime);
// The clip is clamped to its start so that playing forwards opens the popup from the closed pose.
if(mPopUpAnim["parentalControll"].normalizedTime < 0)
{
mPopUpAnim["parentalControll"].normalizedTime = 0;
}
mPopUpAnim.Play("parentalControll");
}
skipTime = 0;
StopCoroutine("skipTimeCoroutine");
// The coroutine is started by name so that StopCoroutine with the same string can cancel it; each
// new press restarts the 2-second countdown.
StartCoroutine("skipTimeCoroutine");
}
}

if(Input.GetMouseButtonUp(0))
{
Vector2 touchPos = Input.mousePosition;
RaycastHit hit = new RaycastHit();
Ray touchRay = mCam.ScreenPointToRay(touchPos);
if(languageCollider.Raycast(touchRay, out hit, 100))
{
StartCoroutine(languageFunction());
clickSound.Play();
}

if(musicCollider.Raycast(touchRay, out hit, 100))
{

// Only a stored value of exactly 1 turns music off; any other value switches it to 1.
if(GameGlobal.GetInstance().mGameProgress.isMusicEnabled == 1)
{
musicCheck.enabled = false;
GameGlobal.GetInstance().mGameProgress.isMusicEnabled = 0;
GameGlobal.GetInstance().mGameProgress.savePreferences();
}
else
{
musicCheck.enabled = true;
GameGlobal.GetInstance().mGameProgress.isMusicEnabled = 1;
GameGlobal.GetInstance().mGameProgress.savePreferences();
}
((AudioSource)GameObject.Find("AmbientSound").GetComponent(typeof(AudioSource))).volume = GameGlobal.GetInstance().mGameProgress.isMusicEnabled;
clickSound.Play();
}

// Switches between the two control modes, the opposite of the stored one, and saves the choice.
if(controlsCollider.Raycast(touchRay, out hit, 100))
{
clickSound.Play();

if(GameGlobal.GetInstance().mGameProgress.isJoyControll == 1)
{
touchCollider.transform.GetChild(0).gameObject.active = true;
joyCollider.transform.GetChild(0).gameObject.active = false;
GameGlobal.GetInstance().mGameProgress.isJoyControll = 0;
GameGlobal.GetInstance().mGameProgress.savePreferences();
}
else
{
touchCollider.transform.GetChild(0).gameObject.active = false;
joyCollider.transform.GetChild(0).gameObject.active = true;
GameGlobal.GetInstance().mGameProgress.isJoyControll = 1;
GameGlobal.GetInstance().mGameProgress.savePreferences();
}
}


// Picks a mode directly instead of toggling; the null checks skip a collider that was not found.
if(touchCollider && touchCollider.Raycast(touchRay, out hit, 100))
{
clickSound.Play();
touchCollider.transform.GetChild(0).gameObject.active = true;
joyCollider.transform.GetChild(0).gameObject.active = false;
GameGlobal.GetInstance().mGameProgress.isJoyControll = 0;
GameGlobal.GetInstance().mGameProgress.savePreferences();
}

if(joyCollider && joyCollider.Raycast(touchRay, out hit, 100))
{
clickSound.Play();
touchCollider.transform.GetChild(0).gameObject.active = false;
joyCollider.transform.GetChild(0).gameObject.active = true;
GameGlobal.GetInstance().mGameProgress.isJoyControll = 1;
GameGlobal.GetInstance().mGameProgress.savePreferences();
}

if(backCollider.Raycast(touchRay, out hit, 100))
{
StartCoroutine(backFunction());
backSound.Play();
}
}
}
/// <summary>
/// Counts skipTime up to 2 s, then plays the popup clip backwards to close it and resets skipTime.
/// </summary>
public virtual IEnumerator  skipTimeCoroutine ()
{
while(skipTime < 2)
{
skipTime += Time.deltaTime;
yield return null;
}
if(mPopUpAnim["parentalControll"].normalizedTime > 1)
{
mPopUpAnim["parentalControll"].normalizedTime = 1;
}
mPopUpAnim["parentalControll"].speed = -1;
mPopUpAnim.Play("parentalControll");
skipTime = 0;
}
/// <summary>
/// Same switch pattern as backFunction, but it shows the language screen instead of the main one.
/// </summary>
public virtual IEnumerator  languageFunction ()
{
camTransition.active = false;
yield return null;
camTransition.active = true;
langEnviro.active = true;
yield return null;
gameObject.active = false;
}
/// <summary>
/// Restarts camTransition with a disable and enable one frame apart, shows mainEnviro, then
/// deactivates this screen, which ends its _Start loop.
/// </summary>
public virtual IEnumerator  backFunction ()
{
camTransition.active = false;
yield return null;
camTransition.active = true;
mainEnviro.active = true;
yield return null;
gameObject.active = false;
}
public virtual void  Main ()
{
}
}
