// Stand-in for NGUI's UILabel (text with its font, wrapping and effect settings; measured, not drawn).
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }

	[SerializeField] UIFont mFont;
	[SerializeField] string mText = "";
	[SerializeField] int mMaxLineWidth = 0;
	[SerializeField] int mMaxLineCount = 0;
	[SerializeField] bool mEncoding = true;
	[SerializeField] UIFont.SymbolStyle mSymbols = UIFont.SymbolStyle.Uncolored;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public UIFont font { get { return mFont; } set { mFont = value; } }
	// Wrapping width in pixels (0: no wrapping).
	public int lineWidth { get { return mMaxLineWidth; } set { mMaxLineWidth = value; } }
	// Lines shown at most (0: no limit).
	public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = value; } }
	// Whether "[rrggbb]" colour codes in the text are read as colours.
	public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; } }
	public UIFont.SymbolStyle symbolStyle { get { return mSymbols; } set { mSymbols = value; } }
	public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }

	// The text as printed, with the line breaks the wrapping inserts (NGUI's processedText).
	public string processedText
	{
		get
		{
			float scaleX = transform.localScale.x;
			float maxWidth = (mMaxLineWidth > 0 && scaleX > 0f) ? mMaxLineWidth / scaleX : 0f;
			return UIFont.Wrap(mText, mEncoding, maxWidth, mMaxLineCount);
		}
	}

	// Size of the printed text in units of the font size (the transform's scale); an empty label is one unit.
	public override Vector2 relativeSize
	{
		get
		{
			if (string.IsNullOrEmpty(mText)) return Vector2.one;
			float scaleX = transform.localScale.x;
			float maxWidth = (mMaxLineWidth > 0 && scaleX > 0f) ? mMaxLineWidth / scaleX : 0f;
			return UIFont.Measure(mText, mEncoding, maxWidth, mMaxLineCount);
		}
	}
}
