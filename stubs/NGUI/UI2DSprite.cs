// Stand-in for NGUI's UI2DSprite: a widget showing a Unity Sprite, with an optional border for
// sliced drawing. MakePixelPerfect takes the sprite texture's size. Nothing is drawn.
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class UI2DSprite : UIBasicSprite
{
	[SerializeField] Sprite mSprite;
	[SerializeField] Vector4 mBorder;

	public Sprite sprite2D
	{
		get { return mSprite; }
		set { mSprite = value; }
	}

	public Vector4 border
	{
		get { return mBorder; }
		set { mBorder = value; }
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mSprite != null && mSprite.texture != null)
			FitToImage(mSprite.texture.width, mSprite.texture.height);
	}
}
