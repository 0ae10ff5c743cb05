/*
 * Each frame, sets this object's world z to 0 and leaves x and y unchanged.
 */
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
[System.Serializable]
public class followBeaCam : MonoBehaviour
{
	public Transform target;

	private Vector3 finalPos;
	
	public virtual void Start ()
	{
		
	}
	
	public virtual void Update ()
	{
		Vector3 position = transform.position;
		position.z = 0f;
		transform.position = position;
	}
}
