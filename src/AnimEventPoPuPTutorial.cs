/*
 * Holds a pop-up tutorial reference and an animation event method that does nothing.
 */
using UnityEngine; 

[System.Serializable]
public class AnimEventPoPuPTutorial : MonoBehaviour 
{
  public popUpTutorial mPopUp;
	
  public virtual void amimationEvent01 ()
  {
  }
}
