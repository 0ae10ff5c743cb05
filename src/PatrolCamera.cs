/*
 * Keeps this object a fixed height above the player and tints a child radar material red while the
 * player's controller reports damaged ants, and black otherwise. Start finds the player and the
 * material, then launches a coroutine that polls once per second. OnEnable relaunches it only
 * after Start has set the material, because the first OnEnable runs before Start.
 */
using System;
using UnityEngine;

[Serializable]
public class PatrolCamera : MonoBehaviour
{
	public Transform target;
	public float height;
	private Material groundRadar;
	private MayaController maya;
	/// <summary>
	/// True once black is applied; it starts false, so SetColor runs only when the damage state
	/// changes.
	/// </summary>
	private bool isReset;
	public GameObject alertObject;

	public PatrolCamera()
	{
		this.height = 5f;
	}

	public virtual void Start()
	{
		target = GameObject.FindGameObjectWithTag("Player").transform;
		maya = GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(MayaController)) as MayaController;
		groundRadar = transform.Find("00Ground_Radar").renderer.material;
		StartCoroutine_Auto(mUpdate());
	}

	public virtual void OnEnable()
	{
		if(groundRadar)
		{
			StartCoroutine_Auto(mUpdate());
		}
	}

	public virtual System.Collections.IEnumerator mUpdate()
	{
		while (true)
		{
			if(maya.damagedAnts == 0 && !isReset)
			{
				isReset = true;
				groundRadar.SetColor("_Color",new Color(0,0,0,0.3f));
			}
			if(maya.damagedAnts > 0 && isReset)
			{
				isReset = false;
				groundRadar.SetColor("_Color",new Color(1,0,0,0.3f));
			}
			yield return new WaitForSeconds(1);
		}
	}

	public virtual void LateUpdate()
	{
		if(!target)
		{
			return;
		}
		transform.position = target.position;
		Vector3 pos = transform.position;
		pos.y = pos.y + height;
		transform.position = pos;
	}
}
