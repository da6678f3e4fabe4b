// Stand-in for NGUI's UIInput (an input field: selected by a tap, its text shown on its label, submitted with Enter while selected).
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum KeyboardType { Default }

	public delegate void OnSubmit(string inputString);

	public UILabel label;
	// Longest text kept (0: no limit).
	public int maxChars = 0;
	// Label colour while there is text or the field is selected.
	public Color activeColor = Color.white;
	// Sent the message functionName (with the text) on submit; none set: the input's own object.
	public GameObject eventReceiver;
	public string functionName = "OnSubmit";
	public OnSubmit onSubmit;

	// Unity's key codes of the two Enter keys.
	const KeyCode Return = (KeyCode)13, KeypadEnter = (KeyCode)271;

	string mText = "";
	string mDefaultText = "";
	Color mDefaultColor = Color.white;
	bool mSelected;
	bool mInit;

	// The input a tap selected (one at a time).
	static UIInput mSelection;

	// The label's own text and colour are shown while the field is empty and not selected.
	void Init()
	{
		if (mInit) return;
		mInit = true;
		if (label != null)
		{
			mDefaultText = label.text;
			mDefaultColor = label.color;
		}
	}

	public string text
	{
		get { Init(); return mText; }
		set
		{
			Init();
			mText = value ?? "";
			if (maxChars > 0 && mText.Length > maxChars) mText = mText.Substring(0, maxChars);
			UpdateLabel();
		}
	}

	public string defaultText
	{
		get { Init(); return mDefaultText; }
		set { Init(); mDefaultText = value ?? ""; UpdateLabel(); }
	}

	public bool selected
	{
		get { return mSelected; }
		set { Init(); mSelected = value; UpdateLabel(); }
	}

	// A tap selects the input, as UICamera selects the object pressed (the stand-in's UICamera takes no input): the one
	// selected before is no longer.
	void OnPress(bool isPressed)
	{
		if (!isPressed) return;
		if (mSelection != null && mSelection != this) mSelection.selected = false;
		mSelection = this;
		selected = true;
	}

	void OnDisable()
	{
		if (mSelection == this) mSelection = null;
	}

	void UpdateLabel()
	{
		if (label == null) return;
		bool empty = string.IsNullOrEmpty(mText) && !mSelected;
		label.text = empty ? mDefaultText : mText;
		label.color = empty ? mDefaultColor : activeColor;
	}

	void Update()
	{
		if (mSelected && (Input.GetKeyDown(Return) || Input.GetKeyDown(KeypadEnter))) Submit();
	}

	// Enter (a keyboard's done): the delegate and the receiver (none set: the input's own object, where the window's
	// UiComponentControl hands it to OnChildSubmit) are given the text; the input is then no longer selected.
	void Submit()
	{
		string value = text;
		if (onSubmit != null) onSubmit(value);
		NGUITools.Send(eventReceiver != null ? eventReceiver : gameObject, functionName, value);
		selected = false;
	}
}
