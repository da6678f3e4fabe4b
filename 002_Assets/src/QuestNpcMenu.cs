/*
 * Builds an NPC menu panel whose labels come from the string table on Awake. Child clicks are sent
 * by name to a coroutine: close destroys the panel, while talk and quest hide it, wait until the
 * message window or quest menu is gone, then show it again. The hidden state is shared with the
 * back key handler.
 */
using System.Collections;
using UnityEngine;

public class QuestNpcMenu : UiPanelControl
{
	[SerializeField]
	private UILabel m_titleLabel;
	[SerializeField]
	private UILabel m_closeButtonLabel;
	[SerializeField]
	private UILabel m_questButtonLabel;
	[SerializeField]
	private UILabel m_talkButtonLabel;

	/// <summary>
	/// Set by WindowOFF and cleared by WindowON, so the back key is ignored while the menu is
	/// hidden.
	/// </summary>
	private bool m_backEventSkip = false;

	// Use this for initialization
	protected override void Awake()
	{
		base.Awake();
		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.NPC_MENU_TITLE);
		m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NPC_MENU_BTN_CLOSE);
		m_questButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NPC_MENU_BTN_QUEST);
		m_talkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.NPC_MENU_BTN_TALK);
	}

	public void WindowOFF()
	{
		m_backEventSkip = true;
		CommonUtilBase.SetChildActiveRecursively(gameObject, false);
	}

	public void WindowON()
	{
		m_backEventSkip = false;
		CommonUtilBase.SetChildActiveRecursively(gameObject, true);
	}

	private IEnumerator NPCTalk(string _msg)
	{
		WindowOFF();

		// メッセージ表示
		UGUI.PagedMessageWindow msg = UGUI.PagedMessageWindow.Create();
		msg.SetMessageInfo(_msg);
		// A destroyed Unity object tests false, so this loop waits until the message window is
		// closed.
		while (msg)
		{
			yield return null;
		}

		WindowON();
	}

	private void WindowClose()
	{
		GameObject.Destroy(this.gameObject);
	}

	//コンポーネントクリック
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	IEnumerator OnClickTask(GameObject component)
	{
		switch(component.name)
		{
			case "CloseButton":
				WindowClose();
				break;

			case "TalkButton":
				yield return NPCTalk(StringTable.GetStringTable(StringTable.TableData.NPC_MENU_NPC_TALK));
				break;

			case "QuestButton":
				WindowOFF();
				// Passes a one-element array whose element is zero.
				GameObject _obj = QuestUtil.CreateNPCQuestMenu(new int[1]);
				while( _obj )
				{
					yield return null;
				}
				WindowON();
				break;
		}
		yield return null;
	}

	//バックキー処理
	public override void OnBackKey()
	{
		// Without this check, a back press during talk or quest would destroy the hidden menu
		// under the open window.
		if (m_backEventSkip) { return; }

		WindowClose();
	}
}
