// Stand-in for NGUI's UILabel: a text widget. It keeps text, font size and overflow method.
// Nothing is drawn; with ResizeFreely or ResizeHeight the size follows the text, measured as
// if each wide (Hangul, CJK) character were fontSize wide and any other half that, one line
// fontSize high. NGUI colour and style markup ([rrggbb], [-], [b] ...) takes no room.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

[UnityEngine.PlaceholderComponent]
public class UILabel : UIWidget
{
	public enum Overflow
	{
		ShrinkContent,
		ResizeFreely,
		ResizeHeight,
	}

	static readonly Regex Markup = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bisuc]|/?sub|/?sup|url=[^\]]*|/url)\]");

	[SerializeField] string mText = string.Empty;
	[SerializeField] int mFontSize = 16;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? string.Empty;
			ResizeToText();
		}
	}

	public int fontSize
	{
		get { return mFontSize; }
		set
		{
			mFontSize = value < 0 ? 0 : value;
			ResizeToText();
		}
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set
		{
			mOverflow = value;
			ResizeToText();
		}
	}

	protected override void OnResize()
	{
		if (mOverflow == Overflow.ResizeHeight) ResizeToText();
	}

	/// <summary>The text without markup, one entry per line as it would wrap.</summary>
	List<float> MeasureLines(float maxWidth)
	{
		List<float> lines = new List<float>();
		string plain = Markup.Replace(mText, string.Empty);
		foreach (string line in plain.Split('\n'))
		{
			float w = 0f;
			foreach (char ch in line)
			{
				float cw = CharWidth(ch);
				if (maxWidth > 0f && w > 0f && w + cw > maxWidth)
				{
					lines.Add(w);
					w = 0f;
				}
				w += cw;
			}
			lines.Add(w);
		}
		return lines;
	}

	float CharWidth(char ch)
	{
		bool wide = (ch >= 0x1100 && ch <= 0x11FF) || (ch >= 0x2E80 && ch <= 0xA4CF)
			|| (ch >= 0xAC00 && ch <= 0xD7A3) || (ch >= 0xF900 && ch <= 0xFAFF) || (ch >= 0xFF00 && ch <= 0xFF60);
		return wide ? mFontSize : mFontSize * 0.5f;
	}

	void ResizeToText()
	{
		if (mOverflow == Overflow.ResizeFreely)
		{
			List<float> lines = MeasureLines(0f);
			float w = 0f;
			foreach (float lw in lines) if (lw > w) w = lw;
			mWidth = System.Math.Max(minWidth, (int)System.Math.Ceiling(w));
			mHeight = System.Math.Max(minHeight, lines.Count * mFontSize);
		}
		else if (mOverflow == Overflow.ResizeHeight)
		{
			List<float> lines = MeasureLines(mWidth);
			mHeight = System.Math.Max(minHeight, lines.Count * mFontSize);
		}
	}
}
