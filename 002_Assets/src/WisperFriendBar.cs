/*
 * Shows one friend as a row in the whisper list, with name, level, job and online state, and
 * reports clicks to a receiver by method name. SetInfo supplies the receiver, method name and
 * friend, and BackColorCheck highlights the row when its friend's character number matches the
 * selected one. Each frame, Update turns the row's collider off while it lies outside the clip
 * area of the panel two levels above it.
 */
using UnityEngine;

public class WisperFriendBar : MonoBehaviour 
{
	private const string NON_SELECT_SPRITE = "windowFrameBlack";
	private const string SELECT_SPRITE = "windowFrameWhite";

	[SerializeField]
	private UILabel m_NameLabel;
	[SerializeField]
	private UILabel m_LevelLabel;
	[SerializeField]
	private UILabel m_JobLabel;
	[SerializeField]
	private UILabel m_OnlineLabel;

	[SerializeField]
	private UISlicedSprite m_buttonBack;

	private readonly Color32 NON_SELECT_COLOR = new Color32(255,255,255,255);
	private readonly Color32 SELECT_COLOR = new Color32(84,255,0,80);
	private readonly int WINDOW_HALF_SIZE = 210;

	private GameObject eventReceiver;
	private string callWhenSelected;
	private FriendInfo friendInfo;
	private WisperChatExec whisExec;

	private UIPanel m_panel;
	private Transform parent;

	private void Start()
	{
		parent = transform.parent;
		// Assumes the bar sits in a grid whose parent holds the clipping UIPanel.
		m_panel = parent.parent.GetComponent<UIPanel>();
	}

	void Update ()
	{
		// clipRange.y minus the grid offset is the clip centre in grid coordinates; the row is
		// clickable only within 210 units of it. E.g. centre 0 and row at -300: 0 > -90, so the
		// collider is disabled.
		if(m_panel.clipRange.y - parent.localPosition.y > (transform.localPosition.y + WINDOW_HALF_SIZE) || m_panel.clipRange.y - parent.localPosition.y < (transform.localPosition.y - WINDOW_HALF_SIZE))
		{
			GetComponent<Collider>().enabled = false;
		}
		else
		{
			GetComponent<Collider>().enabled = true;
		}
	}

	public void SetInfo (GameObject in_eventReceiver, string callName, FriendInfo in_info)
	{
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;
		friendInfo = in_info;

		m_NameLabel.text = in_info.inCharaName;
		m_LevelLabel.text = in_info.inLevel.ToString();
		m_JobLabel.text = GlobalResources.instance.featuresData.GetFullName(friendInfo.inJobNo);
		if(friendInfo.inLogined)
		{
			m_OnlineLabel.text = StringTable.GetStringTable(StringTable.TableData.LoginText); //ログイン中
		}
		else
		{
			m_OnlineLabel.text = StringTable.GetStringTable(StringTable.TableData.LogoffText); //オフライン
		}
	}

	//フレンドプレイヤー選択時
	private void OnClick()
	{
		// SendMessage passes the FriendInfo to the named method; a receiver without it is ignored.
		eventReceiver.SendMessage(callWhenSelected, friendInfo, SendMessageOptions.DontRequireReceiver);
	}

	//バー背景色判定
	public void BackColorCheck(int select_pc_no)
	{
		if(friendInfo.inCharaNo == select_pc_no)
		{
			// Sprite and colour change only when the state flips, so repeated calls do not rewrite
			// them.
			if(m_buttonBack.spriteName != SELECT_SPRITE)
			{
				m_buttonBack.spriteName = SELECT_SPRITE;
				m_buttonBack.color = SELECT_COLOR;
			}
		}
		else
		{
			if (m_buttonBack.spriteName != NON_SELECT_SPRITE)
			{
				m_buttonBack.spriteName = NON_SELECT_SPRITE;
				m_buttonBack.color = NON_SELECT_COLOR;
			}
		}
	}
}
