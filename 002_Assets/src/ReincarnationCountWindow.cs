/*
 * Counts down 30 seconds before reincarnation runs automatically, showing the remaining whole
 * seconds and a filling progress bar. Awake resets the timer and sets the text, and Update
 * advances the timer only while the window is active. The stop button and the back key close the
 * whole reincarnation flow through the manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReincarnationCountWindow : UiPanelControl
{
	#region SerializeField
	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UILabel m_cancelButtonLabel;

	[SerializeField]
	private UISlider m_progressBar;

	[SerializeField]
	private UILabel m_countLabel;
	#endregion

	private ReincarnationManager m_mane;
	public ReincarnationManager Manager
	{
		set
		{
			this.m_mane = value;
			return;
		}
	}

	private float m_Count;

	private readonly float COUNT_MAX = 30;

	protected override void Awake ()
	{
		base.Awake ();

		this.m_Count = this.COUNT_MAX;
		this.SetText ();
		this.SetFocus ();
	}

	/// <summary>
	/// テキスト設定
	/// </summary>
	public void SetText()
	{
		this.m_titleLabel.text = StringTable.GetStringTable(5351UL);
		this.m_cancelButtonLabel.text = StringTable.GetStringTable(5370UL);
		return;
	}

	void Update()
	{
		this.m_Count -= Time.deltaTime;
		// The bar goes from 0 at the start to 1 at zero; with 12 seconds left it shows 1 - 12/30 =
		// 0.6.
		this.m_progressBar.sliderValue = 1.0f - (m_Count / COUNT_MAX);
		// Rounds up for display: 29.4 seconds shows 30 and 0.2 seconds shows 1.
		this.m_countLabel.text = (Mathf.FloorToInt(m_Count) + 1).ToString();

		if (this.m_Count <= 0)
		{
			this.m_mane.ReincarnationExc();
		}

		return;
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "StopButton":
				this.m_mane.Close();
				break;
		}
	}

	public override void OnBackKey()
	{
		m_mane.Close ();
	}

	private void SetFocus(){
		var objs = new GameObject[]{
			m_cancelButtonLabel.transform.parent.gameObject
		};
		UIFocusableComponent.CreateAndSetFocus(
			objs,
			UIFocusableComponent.OperationMode.Cursor,
			this.gameObject);
	}
}
