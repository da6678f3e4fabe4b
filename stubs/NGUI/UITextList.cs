// Stand-in for NGUI's UITextList (paragraphs shown one below the other on the label of its object).
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour
{
	readonly List<string> mParagraphs = new List<string>();

	public void Clear()
	{
		mParagraphs.Clear();
		UpdateLabel();
	}

	public void Add(string text)
	{
		mParagraphs.Add(text);
		UpdateLabel();
	}

	void UpdateLabel()
	{
		UILabel label = GetComponentInChildren<UILabel>();
		if (label != null) label.text = string.Join("\n", mParagraphs);
	}
}
