/*
 * Pulses the green channel of the shared material's _RimColor between 0.5 and 1 at one unit per
 * second, keeping red, blue and alpha as read in Start and turning back once a bound is passed.
 */
using UnityEngine;
[System.Serializable]

public class RimAnimation01 : MonoBehaviour {

	Material mMaterial;
	float r,g,b,a;
	float minG,maxG;
	int dir=1;
	// Use this for initialization
	public virtual void Start () {
		mMaterial = this.renderer.sharedMaterial;
		r = mMaterial.GetColor("_RimColor").r;
		g = 0.50f;
		b= mMaterial.GetColor("_RimColor").b;
		a= mMaterial.GetColor("_RimColor").a;
		minG = 0.50f;
		maxG = 1;
	}
	
	// Update is called once per frame
	public virtual void Update () {
		if(dir>0){
			g+= 1 * Time.deltaTime;
			if(g>maxG)
				dir = -1;
		}else{
			g-= 1 * Time.deltaTime;
			if(g<minG)
				dir = 1;
		}
		mMaterial.SetColor("_RimColor",new Color(r,g,b,a));

	}
}
