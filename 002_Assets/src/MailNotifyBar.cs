/*
 * A button bar that holds a notification type and shows its text; SetInfo sets both.
 */
using UnityEngine;
using UnityEngine.UI;


public class MailNotifyBar :
					UGUI.ButtonControlBase<MailNotifyBar>
{
	[SerializeField]	Text	TextLabel;

	public MailNotifyWindow.NotifyType
					notifyType
	{
		get;
		private set;
	}

	public void SetInfo( MailNotifyWindow.NotifyType type, string text )
	{
		notifyType = type;
		TextLabel.text = text;
	}
}
