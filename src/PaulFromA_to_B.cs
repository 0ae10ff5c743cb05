using UnityEngine;
using System.Collections;

[System.Serializable]
public class PaulFromA_to_B : MonoBehaviour {
	
	public Transform pointB;
	public Transform Paul;
	private Vector3 firstPoint;
	private Vector3 direction;
    public AudioSource[] walkSounds;
    protected AudioSource currentWalk;
	
	public virtual void Start ()
	{
		firstPoint = Paul.position;
		
		// The heading is fixed here, so if pointB moves later Paul keeps the old direction.
		direction = (pointB.position - Paul.position).normalized;
		
		int i = 0;
		// One slot per child of the Sounds object, which must exist and have at least one child.
		Transform sounds = GameObject.Find("Tuto_Dialog_Paul/Paul_HI/Sounds").transform;
		walkSounds = new AudioSource[sounds.childCount];
		foreach(Transform t in sounds)
		{
			walkSounds[i]= (AudioSource)t.GetComponent(typeof(AudioSource));
			i++;
		}
		currentWalk = walkSounds[Random.Range(0,walkSounds.Length)];
	}
	
	public virtual void Update ()
	{
		
	}
	
	public virtual IEnumerator startMoving ()
	{
		((Animation)Paul.GetComponent(typeof(Animation))).CrossFade("Move",0.1f);
        
		Vector3 horizontalVel;
		// Stops once within about 0.32 units of pointB (0.1 is the squared distance).
		while((pointB.position-Paul.position).sqrMagnitude  >0.1f)
		{
			// Moves 10 units per second whatever the frame rate, never past pointB.
			Paul.position = Paul.position+direction*Mathf.Clamp(Time.deltaTime*10, 0, (pointB.position-Paul.position).magnitude);
			
        	// look rotation
	        horizontalVel = direction; horizontalVel.y = 0;
	        if (horizontalVel != Vector3.zero)
	        {
	            Quaternion rot =  Quaternion.LookRotation(horizontalVel);
	            if ( Quaternion.Angle(Paul.rotation,rot)  > 2) // para que no tiemble tanto, un minimo de rotacion hasta que se alinea un poco más
	                Paul.rotation = Quaternion.Lerp(Paul.rotation, rot, Time.deltaTime * 20);
			
	        }
            // A new random step sound starts only after the previous one has finished.
            if (!currentWalk.isPlaying)
            {
                currentWalk = walkSounds[Random.Range(0,walkSounds.Length)];
                currentWalk.Play();
            }
			yield return null;
		}
		((Animation)Paul.GetComponent(typeof(Animation))).CrossFade("Idle",0.1f);
		
		// lerp hasta la posicion 
		horizontalVel= pointB.forward; horizontalVel.y = 0;
        if (horizontalVel != Vector3.zero)
        {
            Quaternion rot =  Quaternion.LookRotation(horizontalVel);
            while ( Quaternion.Angle(Paul.rotation,rot)  > 2) // para que no tiemble tanto, un minimo de rotacion hasta que se alinea un poco más
            {
                Paul.rotation = Quaternion.Lerp(Paul.rotation, rot, Time.deltaTime * 20);
                yield return null;
            }
        }
		
		
		Debug.Log("finish");
	}
}
