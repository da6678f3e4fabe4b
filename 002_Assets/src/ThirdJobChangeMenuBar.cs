/*
 * Menu bar entry for a third job: it shows the job's name, or a grey "???" placeholder with the
 * Hide state, and switches its back sprite between selected and unselected looks.
 */
using UnityEngine;

public class ThirdJobChangeMenuBar : ScrollBarBase
{
	public enum ThirdJobState
	{
		Hide,
		Lock,
		Unlock,
		Master,
	}

	[SerializeField]
	private UISprite m_BackSprite;

	private FeaturesElement m_JobInfo;
	private ThirdJobState m_JobState;

	public FeaturesElement JobInfo
	{
		get { return m_JobInfo; }
		// Value must be non-null, since its name is copied into the label.
		set
		{
			m_JobInfo = value;
			NameLabel.text = value.name;
		}
	}

	public ThirdJobState JobState { get { return m_JobState; } set { m_JobState = value; } }


	private void Start()
	{
		GetPanelRange();
	}

	public void SetQuestionBar()
	{
		NameLabel.text = "???";
		m_BackSprite.color = Color.gray;
		m_NameLabel.color = Color.gray;
		m_JobState = ThirdJobState.Hide;
	}

	/// <summary>
	/// Only the back sprite changes here, so a grey name label set by SetQuestionBar stays grey.
	/// </summary>
	public void Select()
	{
		m_BackSprite.color = SELECT_COLOR;
		m_BackSprite.spriteName = SELECT_SPRITE;
	}

	public void NotSelect()
	{
		m_BackSprite.color = NON_SELECT_COLOR;
		m_BackSprite.spriteName = NON_SELECT_SPRITE;
	}
}
