// Stand-in for NGUI's UICheckbox (a checked state that a click toggles, shown by its check sprite and told to its listeners).
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public UISprite checkSprite;
	// Sent the message functionName (with the new state) when the state changes.
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public OnStateChange onStateChange;

	[SerializeField] bool mChecked = false;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (mChecked == value) return;
			mChecked = value;
			if (checkSprite != null) checkSprite.alpha = value ? 1f : 0f;
			if (onStateChange != null) onStateChange(value);
			NGUITools.Send(eventReceiver, functionName, value);
		}
	}

	void OnClick()
	{
		if (enabled) isChecked = !isChecked;
	}
}
