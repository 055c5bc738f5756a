// Stand-in for NGUI's UITexture: a widget showing a whole texture. MakePixelPerfect takes the
// texture's size. Nothing is drawn.
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mTexture != null)
			FitToImage(mTexture.width, mTexture.height);
	}
}
