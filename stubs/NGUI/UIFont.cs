// Stand-in for NGUI's UIFont (a bitmap font; here every glyph is one unit high, full-width glyphs one unit wide and the rest half).
using System.Collections.Generic;
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle { None, Uncolored, Colored }

	// Pixel height of the glyphs (the game's labels are built at a scale of 20).
	[SerializeField] int mSize = 20;

	public int size { get { return mSize; } }

	// Printed size of the text in units of the font size (lines are not wrapped).
	public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
	{
		return Measure(text, encoding, 0f, 0);
	}

	// Printed size of the text wrapped at maxWidth (0: no wrapping) and cut after maxLines (0: no limit).
	internal static Vector2 Measure(string text, bool encoding, float maxWidth, int maxLines)
	{
		List<float> lines = new List<float>();
		float width = 0f;
		if (!string.IsNullOrEmpty(text))
		{
			for (int i = 0; i < text.Length; )
			{
				int len = encoding ? NGUITools.SymbolLength(text, i) : 0;
				if (len > 0) { i += len; continue; }
				char c = text[i++];
				if (c == '\n') { lines.Add(width); width = 0f; continue; }
				if (c == '\r') continue;
				float w = GlyphWidth(c);
				if (maxWidth > 0f && width > 0f && width + w > maxWidth) { lines.Add(width); width = 0f; }
				width += w;
			}
		}
		lines.Add(width);
		if (maxLines > 0 && lines.Count > maxLines) lines.RemoveRange(maxLines, lines.Count - maxLines);
		float widest = 0f;
		foreach (float l in lines) widest = Mathf.Max(widest, l);
		return new Vector2(widest, lines.Count);
	}

	// The text as printed: a line break where a line wraps at maxWidth (0: no wrapping), text after maxLines (0: no limit) dropped.
	internal static string Wrap(string text, bool encoding, float maxWidth, int maxLines)
	{
		if (string.IsNullOrEmpty(text)) return "";
		System.Text.StringBuilder printed = new System.Text.StringBuilder();
		int lines = 1;
		float width = 0f;
		for (int i = 0; i < text.Length; )
		{
			int len = encoding ? NGUITools.SymbolLength(text, i) : 0;
			if (len > 0) { printed.Append(text, i, len); i += len; continue; }
			char c = text[i++];
			if (c == '\r') { printed.Append(c); continue; }
			bool wrap = maxWidth > 0f && width > 0f && width + GlyphWidth(c) > maxWidth;
			if (c == '\n' || wrap)
			{
				if (maxLines > 0 && lines >= maxLines) break;
				printed.Append('\n');
				lines++;
				width = 0f;
				if (c == '\n') continue;
			}
			width += GlyphWidth(c);
			printed.Append(c);
		}
		return printed.ToString();
	}

	static float GlyphWidth(char c)
	{
		bool half = c < 0x1100 || (c >= 0xFF61 && c <= 0xFFDC) || (c >= 0xFFE8 && c <= 0xFFEE);
		return half ? 0.5f : 1f;
	}
}
