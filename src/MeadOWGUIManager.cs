/*
 * Runs the stage-select screen for five meadow stages, driven by values in GameGlobal's progress
 * data. OnEnable looks up the lock overlays, sounds and a 5×3 grid of star objects, shows locks
 * and stars from the saved progress, then starts _Start. After a short delay, _Start calls _Update
 * once per frame while shouldUpdate is set. A tap on an unlocked stage starts its scene loading in
 * the background and runs camOut. Escape or the back collider runs backFunction, which shows
 * mainEnviro and deactivates this object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MeadOWGUIManager : MonoBehaviour 
{
private Camera mCam;
public Collider backCollider;
public Collider stage01c;
public Collider stage02c;
public Collider stage03c;
public Collider stage04c;
public Collider stage05c;
public GameObject mainEnviro;
public GameObject camTransition;
private AudioSource clickSound;
private AudioSource backSound;
/// <summary>
/// Indexed [stage, slot]: five stages with three star slots each, filled by the scene lookups in
/// OnEnable.
/// </summary>
private GameObject[,] stars;
private Renderer locked01;
private Renderer locked02;
private Renderer locked03;
private Renderer locked04;
private Renderer locked05;
/// <summary>
/// Loop condition for _Start; disableColliders clears it so polling stops after the current frame.
/// </summary>
private bool shouldUpdate = true;
public MeadOWGUIManager ()
{
}

public virtual void OnEnable ()
{
locked01 = (Renderer)transform.Find("locked01").GetComponent(typeof(Renderer));
locked02 = (Renderer)transform.Find("locked02").GetComponent(typeof(Renderer));
locked03 = (Renderer)transform.Find("locked03").GetComponent(typeof(Renderer));
locked04 = (Renderer)transform.Find("locked04").GetComponent(typeof(Renderer));
locked05 = (Renderer)transform.Find("locked05").GetComponent(typeof(Renderer));
// Every lock overlay starts hidden and is shown only for a stage whose progress value is -1;
// _Update uses the same -1 test to ignore taps on that stage.
locked01.enabled = false;
locked02.enabled = false;
locked03.enabled = false;
locked04.enabled = false;
locked05.enabled = false;
if(GameGlobal.GetInstance().mGameProgress.level01 == -1)
{
locked01.enabled = true;
}
if(GameGlobal.GetInstance().mGameProgress.level02 == -1)
{
locked02.enabled = true;
}
if(GameGlobal.GetInstance().mGameProgress.level03 == -1)
{
locked03.enabled = true;
}
if(GameGlobal.GetInstance().mGameProgress.level04 == -1)
{
locked04.enabled = true;
}
if(GameGlobal.GetInstance().mGameProgress.level05 == -1)
{
locked05.enabled = true;
}
clickSound = (AudioSource)GameObject.Find("AmbientSound/click").GetComponent(typeof(AudioSource));
backSound = (AudioSource)GameObject.Find("AmbientSound/back").GetComponent(typeof(AudioSource));
// GameObject.Find only returns active objects, so every star must be active when this runs;
// backFunction reactivates them all before this object is disabled.
stars = new GameObject[5, 3];
stars[0, 0] = GameObject.Find("TheMeadow/MEADOW_SELECT/MEADOW_1/Star01/Star_01").gameObject;
stars[0, 1] = GameObject.Find("TheMeadow/MEADOW_SELECT/MEADOW_1/Star002/Star_002").gameObject;
stars[0, 2] = GameObject.Find("TheMeadow/MEADOW_SELECT/MEADOW_1/Star003/Star_003").gameObject;
stars[1, 0] = GameObject.Find("TheMeadow/MEADOW_SELECT/MEADOW2/Star004/Star_004").gameObject;
stars[1, 1] = GameObject.Find("TheMeadow/MEADOW_SELECT/MEADOW2/Star005/Star_005").gameObject;
stars[1, 2] = GameObject.Find("TheMeadow/MEADOW_SELECT/MEADOW2/Star006/Star_006").gameObject;
stars[2, 0] = GameObject.Find("TheMeadow/MEADOW_SELECT/MEADOW3/Star008/Star_008").gameObject;
stars[2, 1] = GameObject.Find("TheMeadow/MEADOW_SELECT/MEADOW3/Star007/Star_007").gameObject;
stars[2, 2] = GameObject.Find("TheMeadow/MEADOW_SELECT/MEADOW3/Star009/Star_009").gameObject;
stars[3, 0] = GameObject.Find("TheMeadow/MEADOW_SELECT/MEADOW4/Star010/Star_010").gameObject;
stars[3, 1] = GameObject.Find("TheMeadow/MEADOW_SELECT/MEADOW4/Star011/Star_011").gameObject;
stars[3, 2] = GameObject.Find("TheMeadow/MEADOW_SELECT/MEADOW4/Star012/Star_012").gameObject;
stars[4, 0] = GameObject.Find("TheMeadow/MEADOW_SELECT/MEADOW5/Star013/Star_013").gameObject;
stars[4, 1] = GameObject.Find("TheMeadow/MEADOW_SELECT/MEADOW5/Star015/Star_015").gameObject;
stars[4, 2] = GameObject.Find("TheMeadow/MEADOW_SELECT/MEADOW5/Star014/Star_014").gameObject;
// All 15 stars are set to the same local height and hidden, then the checks below reveal the ones
// the progress value has earned.
for (int i = 0; i < 5; i++)
{
for (int j = 0; j < 3; j++)
{
Vector3 pos = stars[i, j].transform.localPosition;
pos.y = -0.1652139f;
stars[i, j].transform.localPosition = pos;
stars[i, j].active = false;
}

}

// The slot that each threshold shows differs from stage to stage. For stage 1, a value of 2 passes
// the >=1 and >=2 checks, so slots 1 and 2 show and slot 0 stays hidden.
if(GameGlobal.GetInstance().mGameProgress.level01 >= 3)
{
stars[0, 0].active = true;
}

if(GameGlobal.GetInstance().mGameProgress.level01 >= 1)
{
stars[0, 1].active = true;
}

if(GameGlobal.GetInstance().mGameProgress.level01 >= 2)
{
stars[0, 2].active = true;
}

if(GameGlobal.GetInstance().mGameProgress.level02 >= 3)
{
stars[1, 0].active = true;
}

if(GameGlobal.GetInstance().mGameProgress.level02 >= 2)
{
stars[1, 1].active = true;
}

if(GameGlobal.GetInstance().mGameProgress.level02 >= 1)
{
stars[1, 2].active = true;
}

if(GameGlobal.GetInstance().mGameProgress.level03 >= 3)
{
stars[2, 0].active = true;
}

if(GameGlobal.GetInstance().mGameProgress.level03 >= 2)
{
stars[2, 1].active = true;
}

if(GameGlobal.GetInstance().mGameProgress.level03 >= 1)
{
stars[2, 2].active = true;
}

if(GameGlobal.GetInstance().mGameProgress.level04 >= 3)
{
stars[3, 0].active = true;
}

if(GameGlobal.GetInstance().mGameProgress.level04 >= 1)
{
stars[3, 1].active = true;
}

if(GameGlobal.GetInstance().mGameProgress.level04 >= 2)
{
stars[3, 2].active = true;
}

if(GameGlobal.GetInstance().mGameProgress.level05 >= 2)
{
stars[4, 0].active = true;
}

if(GameGlobal.GetInstance().mGameProgress.level05 >= 1)
{
stars[4, 1].active = true;
}

if(GameGlobal.GetInstance().mGameProgress.level05 >= 3)
{
stars[4, 2].active = true;
}

// The camera on this object turns screen positions into rays in _Update.
mCam = (Camera)GetComponent(typeof(Camera));
StartCoroutine(_Start());
}
public virtual IEnumerator  _Start ()
{
// Input is ignored for the first 0.1 s after enabling; after that, _Update runs once per frame
// until shouldUpdate is false.
yield return new WaitForSeconds(0.1f);
while(shouldUpdate)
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

// Stage selection and back act on the mouse or touch release, not on the press.
if(Input.GetMouseButtonUp(0))
{
Vector2 touchPos = Input.mousePosition;
RaycastHit hit = new RaycastHit();
Ray touchRay = mCam.ScreenPointToRay(touchPos);
// Collider.Raycast tests only this one collider, out to 100 units along the ray.
if(stage01c.Raycast(touchRay, out hit, 100))
{

// This return leaves _Update entirely, so no later collider is tested in this frame.
if(GameGlobal.GetInstance().mGameProgress.level01 == -1)
{
return;
}

clickSound.Play();
// Turning off the hit collider stops a second release from starting the same load again.
hit.collider.enabled = false;
// The scene loads in the background while camOut plays the outgoing transition.
Application.LoadLevelAsync("IntroCutScene");
StartCoroutine(camOut());
}

if(stage02c.Raycast(touchRay, out hit, 100))
{

if(GameGlobal.GetInstance().mGameProgress.level02 == -1)
{
return;
}

clickSound.Play();
hit.collider.enabled = false;
Application.LoadLevelAsync("PROT_STAGE02");
StartCoroutine(camOut());
}

if(stage03c.Raycast(touchRay, out hit, 100))
{

if(GameGlobal.GetInstance().mGameProgress.level03 == -1)
{
return;
}

clickSound.Play();
hit.collider.enabled = false;
Application.LoadLevelAsync("PROT_STAGE03");
StartCoroutine(camOut());
}

if(stage04c.Raycast(touchRay, out hit, 100))
{

if(GameGlobal.GetInstance().mGameProgress.level04 == -1)
{
return;
}

clickSound.Play();
hit.collider.enabled = false;
Application.LoadLevelAsync("PROT_STAGE04");
StartCoroutine(camOut());
}

if(stage05c.Raycast(touchRay, out hit, 100))
{

if(GameGlobal.GetInstance().mGameProgress.level05 == -1)
{
return;
}

clickSound.Play();
hit.collider.enabled = false;
Application.LoadLevelAsync("PROT_STAGE05");
StartCoroutine(camOut());
}

// Same path as Escape: backFunction returns to the main screen and the back sound plays.
if(backCollider.Raycast(touchRay, out hit, 100))
{
StartCoroutine(backFunction());
backSound.Play();
}
}
}
/// <summary>
/// Stops the polling loop and turns off every tap target, so no further selection or back can be
/// made.
/// </summary>
public virtual void  disableColliders ()
{
shouldUpdate = false;
backCollider.enabled = false;
stage01c.enabled = false;
stage02c.enabled = false;
stage03c.enabled = false;
stage04c.enabled = false;
stage05c.enabled = false;
}
/// <summary>
/// Disables input, then plays the "cameraTransitionIN" clip backwards from its end (speed -1,
/// normalizedTime 1) on children 0 and 2, and activates child 1.
/// </summary>
public virtual IEnumerator  camOut ()
{
disableColliders();
camTransition.active = true;
((Animation)camTransition.transform.GetChild(0).GetComponent(typeof(Animation)))["cameraTransitionIN"].speed = -1;
((Animation)camTransition.transform.GetChild(0).GetComponent(typeof(Animation)))["cameraTransitionIN"].normalizedTime = 1;
((Animation)camTransition.transform.GetChild(0).GetComponent(typeof(Animation))).Play("cameraTransitionIN");
camTransition.transform.GetChild(2).gameObject.active = true;
((Animation)camTransition.transform.GetChild(2).GetComponent(typeof(Animation)))["cameraTransitionIN"].speed = -1;
((Animation)camTransition.transform.GetChild(2).GetComponent(typeof(Animation)))["cameraTransitionIN"].normalizedTime = 1;
((Animation)camTransition.transform.GetChild(2).GetComponent(typeof(Animation))).Play("cameraTransitionIN");
camTransition.transform.GetChild(1).gameObject.active = true;
while(true)
{
// Lowers listener volume by 1 per second of frame time; from a volume of 1 this takes about one
// second. The loop has no exit and stops only with the coroutine.
AudioListener.volume -= 1 * Time.deltaTime;
yield return null;
}
}
/// <summary>
/// Switching camTransition off and back on, one frame apart, makes its components go through
/// OnDisable and OnEnable again.
/// </summary>
public virtual IEnumerator  backFunction ()
{
camTransition.active = false;
yield return null;
camTransition.active = true;
mainEnviro.active = true;
yield return null;
for (int i = 0; i < 5; i++)
{
for (int j = 0; j < 3; j++)
{
// Stars must be active again so the next OnEnable can find them by path.
stars[i, j].active = true;
}
}
// Deactivating this object also stops its coroutines, including the _Start polling loop.
gameObject.active = false;
}
public virtual void  Main ()
{
}
}
