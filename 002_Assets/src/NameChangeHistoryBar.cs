/*
 * Holds the date and name labels of one history row, assigned through the serialized fields, and
 * exposes their text as properties.
 */
using Avabel;
using UnityEngine;
using UnityEngine.UI;

public class NameChangeHistoryBar : MonoBehaviour
{
	[ SerializeField ]
	private UILabel _dateTextLabel;

	[ SerializeField ]
	private UILabel _nameTextLabel;

	protected virtual UILabel dateTextLabel
	{
		get
		{
			return this._dateTextLabel;
		}
	}

	public virtual string dateText
	{
		get
		{
			return this.dateTextLabel.text;
		}

		set
		{
			this.dateTextLabel.text = value;
		}
	}

	public virtual long dateSeconds
	{
		// dateSeconds is write-only: it formats the seconds value as date text through DateUtil
		// and stores it through dateText.
		set
		{
			long unixTime = value;

			this.dateText = DateUtil.DateTextFromSeconds( unixTime );
		}
	}

	protected virtual UILabel nameTextLabel
	{
		get
		{
			return this._nameTextLabel;
		}
	}

	public virtual string nameText
	{
		get
		{
			return this.nameTextLabel.text;
		}

		set
		{
			this.nameTextLabel.text = value;
		}
	}

}
