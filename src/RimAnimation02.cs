/*
 * Pulses the red channel of the shared material's _RimColor between 0.5 and 1 at one unit per
 * second, starting from the material's own red and keeping green, blue and alpha as read in Start.
 */
using UnityEngine;
[System.Serializable]

public class RimAnimation02 : MonoBehaviour {

	Material mMaterial;
	float r,g,b,a;
	float minR,maxR;
	int dir=1;
	// Use this for initialization
	public virtual void Start () {
		mMaterial = this.renderer.sharedMaterial;
		r = mMaterial.GetColor("_RimColor").r;
		g= mMaterial.GetColor("_RimColor").g;
		b= mMaterial.GetColor("_RimColor").b;
		a= mMaterial.GetColor("_RimColor").a;
		minR = 0.50f;
		maxR = 1;
	}
	
	// Update is called once per frame
	public virtual void Update () {
		if(dir>0){
			r+= 1 * Time.deltaTime;
			if(r>maxR)
				dir = -1;
		}else{
			r-= 1 * Time.deltaTime;
			if(r<minR)
				dir = 1;
		}
		mMaterial.SetColor("_RimColor",new Color(r,g,b,a));

	}
}
