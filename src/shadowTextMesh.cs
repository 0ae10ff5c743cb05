[System.Serializable]
public class shadowTextMesh : UnityEngine.MonoBehaviour{
	private UnityEngine.TextMesh mText;
	private UnityEngine.TextMesh mTextParent;
	private UnityEngine.Renderer mRender;
	public virtual void Start()
	{
		this.mText = ((UnityEngine.TextMesh)(object)this.GetComponent(typeof(UnityEngine.TextMesh)));
		// Requires the parent to carry a TextMesh; the shadow mirrors that text every visible
		// frame.
		this.mTextParent = ((UnityEngine.TextMesh)(object)((UnityEngine.Component)this.transform.parent).GetComponent(typeof(UnityEngine.TextMesh)));
		this.mRender = ((UnityEngine.Renderer)(object)this.GetComponent(typeof(UnityEngine.Renderer)));
	}
	public virtual void Update()
	{
		// The text is copied only while the shadow is rendered by some camera, so a hidden shadow
		// shows stale text until it becomes visible again.
		if (this.mRender.isVisible)
		{
			this.mText.text = this.mTextParent.text;
		}
	}
	public virtual void Main()
	{
	}
}
