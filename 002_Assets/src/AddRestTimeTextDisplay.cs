/*
 * Each frame, shows the label's original text with the remaining time on a second line; when the
 * countdown ends, it restores the text, runs the callback and removes itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AddRestTimeTextDisplay : MonoBehaviour
{
	private string m_base_name;
	private Action m_callback;
	private RestTime m_rest_time = new RestTime ();

	private Text m_label;

	public Action callback {
		set { m_callback = value;}
	}

	void Awake ()
	{
		m_label = gameObject.GetComponentInChildren<Text> (true);
		if (m_label != null) {
			// The original text is kept so each frame can rebuild the label from it.
			m_base_name = m_label.text;
		}
	}

	public void SetRestTime (TimeSpan rest_time)
	{
		m_rest_time.SetRestTime (rest_time);
	}

	void Update ()
	{
		TimeSpan rest_time = m_rest_time.rest_time;
		if (rest_time.TotalSeconds > 0) {
			m_label.text = m_base_name + "\n" +
				CommonApi.GetRestTimeText (rest_time, false);
		}
		else {
			m_label.text = m_base_name;
			if (m_callback != null) {
				m_callback ();
			}
			// Destroy(this) removes only this component, not its GameObject, so the label stays.
			Destroy (this);
		}
	}
}
