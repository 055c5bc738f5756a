// Stand-in for NGUI's UIBasicSprite: the base of sprite-like widgets, holding how the image is
// fitted (Type). Nothing is drawn.
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public abstract class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Filled,
	}

	[SerializeField] protected Type mType = Type.Simple;

	public virtual Type type
	{
		get { return mType; }
		set { mType = value; }
	}

	/// <summary>Sets the size to the image's pixel size (Simple and Filled types only, as NGUI does).</summary>
	protected void FitToImage(int w, int h)
	{
		if (w > 0 && h > 0 && (mType == Type.Simple || mType == Type.Filled))
		{
			width = w;
			height = h;
		}
	}
}
