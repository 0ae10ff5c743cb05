/*
 * Each frame that this object's renderer is visible, copies the parent's TextMesh text into this
 * object's TextMesh, so the two always show the same text.
 */
using UnityEngine;

[System.Serializable]
public class shadowTextMesh : MonoBehaviour{
	private TextMesh mText;
	private TextMesh mTextParent;
	private Renderer mRender;
	public virtual void Start()
	{
		this.mText = (TextMesh)this.GetComponent(typeof(TextMesh));
		this.mTextParent = (TextMesh)this.transform.parent.GetComponent(typeof(TextMesh));
		this.mRender = (Renderer)this.GetComponent(typeof(Renderer));
	}
	public virtual void Update()
	{
		if (this.mRender.isVisible)
		{
			this.mText.text = this.mTextParent.text;
		}
	}
	public virtual void Main()
	{
	}
}
