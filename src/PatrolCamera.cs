using System;

/// <summary>
/// Follows the player from overhead and tints the ground radar red while any followers of the
/// player are damaged.
/// </summary>
[Serializable]
public class PatrolCamera : UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform target;
	public float height;
	private UnityEngine.Material groundRadar;
	private MayaController maya;
	private bool isReset;
	public UnityEngine.GameObject alertObject;

	public PatrolCamera()
	{
		this.height = 5f;
	}

	public virtual void Start()
	{
		target = ((UnityEngine.Transform)(UnityEngine.GameObject.FindGameObjectWithTag("Player") as UnityEngine.GameObject).transform as UnityEngine.Transform);
		maya = (((UnityEngine.GameObject)(UnityEngine.GameObject.FindGameObjectWithTag("Player") as UnityEngine.GameObject)).GetComponent(typeof(MayaController)) as MayaController);
		groundRadar = ((UnityEngine.Material)((UnityEngine.Transform)((UnityEngine.Component)this).transform.Find("00Ground_Radar") as UnityEngine.Transform).renderer.material as UnityEngine.Material);
		StartCoroutine_Auto(mUpdate());
	}

	public virtual void OnEnable()
	{
		// On the first enable Start has not run yet and the radar is null, so Start launches the
		// loop instead and only later re-enables start it here.
		if((bool)((UnityEngine.Object)groundRadar))
		{
			StartCoroutine_Auto(mUpdate());
		}
	}

	public virtual System.Collections.IEnumerator mUpdate()
	{
		var toResetAux = true;
		while (true)
		{
			// The isReset flag makes each colour change happen once per transition instead of
			// every second.
			if(((int)maya.damagedAnts == 0) && !isReset)
			{
				isReset = true;
				groundRadar.SetColor("_Color",new UnityEngine.Color((float)(float)0,(float)(float)0,(float)(float)0,(float)(float)0.3f));
			}
			if(((int)maya.damagedAnts > 0) && isReset == toResetAux)
			{
				isReset = false;
				groundRadar.SetColor("_Color",new UnityEngine.Color((float)(float)1,(float)(float)0,(float)(float)0,(float)(float)0.3f));
			}
			// Polls once per second, so the tint can lag a change in damaged followers by up to a
			// second.
			yield return new UnityEngine.WaitForSeconds((float)(float)1);
		}
	}

	public virtual void LateUpdate()
	{
		if(!((UnityEngine.Object)target))
		{
			return;
		}
		((UnityEngine.Component)this).transform.position = target.position;
		// The camera sits exactly above the target, offset only on y by height, for example target
		// y 2 and height 5 gives y 7.
		var newPosition = ((float)((UnityEngine.Component)this).transform.position.y + height);
		var pos = ((UnityEngine.Vector3)((UnityEngine.Component)this).transform.position);
		pos.y = (float)newPosition;
		((UnityEngine.Component)this).transform.position = pos;
	}
}
