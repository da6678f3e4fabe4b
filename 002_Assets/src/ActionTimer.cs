/*
 * Fires the assigned action when its RestTime countdown runs out, then either removes this
 * component or restarts the countdown from the interval.
 */
using System;
using UnityEngine;

public class ActionTimer : MonoBehaviour
{
	private TimeSpan m_interval = new TimeSpan();
	private Action m_action;
	private bool m_is_once;

	private RestTime m_rest_time = new RestTime ();

	public TimeSpan interval {
		set { m_interval = value; }
	}

	public Action action {
		set { m_action = value; }
	}

	public bool is_once {
		set { m_is_once = value; }
	}

	/// <summary>
	/// The interval must be assigned before Start runs, because it seeds the first countdown; a
	/// later change applies only from the next restart.
	/// </summary>
	void Start ()
	{
		m_rest_time.SetRestTime (m_interval);
	}

	public void SetRestTime (TimeSpan rest_time)
	{
		m_rest_time.SetRestTime (rest_time);
	}

	void Update ()
	{
		if (m_rest_time.rest_time.TotalSeconds <= 0) {
			if (m_action != null) {
				m_action ();
			}

			if (m_is_once) {
				Destroy (this);
			}
			else {
				m_rest_time.SetRestTime (m_interval);
			}
		}
	}
}
