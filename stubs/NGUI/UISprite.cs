// Stand-in for NGUI's UISprite: a widget showing a named sprite from an atlas. Only the name is
// kept; there is no atlas and nothing is drawn.
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class UISprite : UIBasicSprite
{
	[SerializeField] string mSpriteName;

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}
