// Stand-in for NGUI's UISlider (a value 0..1, optionally in steps, told to its listeners when it starts and when it changes).
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);

	// Size of the foreground at full value.
	public Vector2 fullSize = Vector2.zero;
	// Sent the message functionName (with the new value) when the value changes.
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	// Number of values the slider snaps to (below 2: no steps).
	public int numberOfSteps = 0;
	public OnValueChange onValueChange;

	[SerializeField] float rawValue = 1f;

	public float sliderValue
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(rawValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return rawValue;
		}
		set
		{
			float before = sliderValue;
			rawValue = Mathf.Clamp01(value);
			float after = sliderValue;
			if (before == after) return;
			Tell(after);
		}
	}

	// When it starts, the slider tells its listeners its value once (a listener added after the value was set learns it).
	void Start()
	{
		Tell(sliderValue);
	}

	// tells the listeners (the receiver's message and onValueChange) the value
	void Tell(float value)
	{
		NGUITools.Send(eventReceiver, functionName, value);
		if (onValueChange != null) onValueChange(value);
	}
}
