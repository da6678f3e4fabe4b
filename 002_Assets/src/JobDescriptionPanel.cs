/*
 * Puts a job's name and description into labels and returns the scrolling description panel to its
 * starting position.
 */
using UnityEngine;

public class JobDescriptionPanel : MonoBehaviour
{
	[SerializeField]
	private UILabel _jobNameLabel;
	[SerializeField]
	private UILabel _jobDescriptionLabel;
	[SerializeField]
	private UIDraggablePanel _dragPanel;

	private UILabel jobNameLabel
	{
		get
		{
			return this._jobNameLabel;
		}
	}
	private UILabel jobDescriptionLabel
	{
		get
		{
			return this._jobDescriptionLabel;
		}
	}
	private UIDraggablePanel dragPanel
	{
		get
		{
			return this._dragPanel;
		}
	}

	public void SetJobInfo(FeaturesElement element)
	{
		this.jobNameLabel.text = element.name;
		// Turns literal backslash-n pairs in the text into real line breaks.
		string desc = element.descript.Replace("\\n", "\n");
		this.jobDescriptionLabel.text = desc;
		// Resets after the new text is set so a previous scroll offset is not kept.
		this.dragPanel.ResetPosition();
	}
}
