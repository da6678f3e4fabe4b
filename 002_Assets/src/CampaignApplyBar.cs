/*
 * Shows one campaign entry as a selectable bar: assigning data fills the name label and toggles
 * the applied marker, Select and NonSelect restyle the background, and a click passes the bar's
 * data to listeners of its click event.
 */
using UnityEngine;
using CampaignApplyWindow = UI.CampaignApplyWindow;
using CampaignApplyBarData = UI.CampaignApplyControl.CampaignApplyBarData;

public class CampaignApplyBar : MonoBehaviour
{
	[SerializeField]
	private UILabel _nameLabel;
	[SerializeField]
	private UILabel _alreadyLabel;
	[SerializeField]
	private UISprite _backSprite;

	private CampaignApplyBarData _data;

	private readonly string NON_SELECT_SPRITE = "windowFrameBlack";
	private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
	private readonly string SELECT_SPRITE = "windowFrameWhite";
	private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

	/// <summary>
	/// Created with the field, so listeners can subscribe through onClick before any data is
	/// assigned.
	/// </summary>
	private CampaignApplyWindow.BarClickEvent _onClick = new CampaignApplyWindow.BarClickEvent();

	private UILabel nameLabel{get{ return _nameLabel; }}
	private UILabel alreadyLabel{get{ return _alreadyLabel;}}
	private UISprite backSprite{get{ return _backSprite;}}

	public CampaignApplyBarData data{
		get
		{
			return _data;
		}
		set
		{
			_data = value;
			// A null value resets the bar to placeholder text with the marker hidden.
			if(_data != null)
			{
				nameLabel.text = _data.element.name;
				alreadyLabel.gameObject.SetActive(_data.isApplied);
			}
			else
			{
				nameLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_1008_DUMMY);
				alreadyLabel.gameObject.SetActive(false);
			}
		}
	}

	private void Awake()
	{
		// The marker text is set once here, so the data setter only toggles its visibility.
		alreadyLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_1018_DUMMY);
	}

	public void Select()
	{
		backSprite.color = SELECT_COLOR;
		backSprite.spriteName = SELECT_SPRITE;
	}

	public void NonSelect()
	{
		backSprite.color = NON_SELECT_COLOR;
		backSprite.spriteName = NON_SELECT_SPRITE;
	}

	public CampaignApplyWindow.BarClickEvent onClick{ get { return _onClick; } }

	private void OnClick()
	{
		// An empty bar raises no event, so listeners never receive null.
		if(data != null)
		{
			onClick.Invoke(data);
		}
	}
}
