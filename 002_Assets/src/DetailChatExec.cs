/*
 * A chat log panel that builds one bar per stored chat entry under a grid, shows or hides the bars
 * by the chat data's display bit mask, and lets the player open a category toggle list, a help
 * book, or a per-character menu from a bar. Awake sets the labels and builds both focus
 * controllers before Start creates and filters the bars, so the cursor focus already exists when
 * FilterLog first runs. Each filter pass rebuilds the focus list and its links, and it runs again
 * whenever the display type changes. Click handling runs in a coroutine guarded by
 * isOpenChildWindow, so clicks are ignored while a child window is open or the category list is
 * animating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DetailChatExec : UiPanelControl
{
	[SerializeField] UILabel titleLabel;
	[SerializeField] UILabel DispButtonLabel;
	[SerializeField] UILabel CloseButtonLabel;
	[SerializeField] TweenScale m_TweenScale;
	[SerializeField] UIGrid m_Grid;
	[SerializeField] UIDraggablePanel parentDraggablePanel;
	[SerializeField] GameObject DispButtonObj;
	[SerializeField] GameObject m_helpBookButton;
	List<ChatLogBar> m_barList;
	bool m_dispListOpenFlag;
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15,50,0);
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0,0,600,450);
	/// <summary>
	/// Height of one bar in the scroll panel; FilterLog uses it with DISP_BAR_MAX to offset the
	/// panel.
	/// </summary>
	private readonly int BAR_SIZE = 90;
	private readonly int DISP_BAR_MAX = 5;
	/// <summary>
	/// OnEnable skips its first call because the bars are built later in Start; later enables, such
	/// as returning from a child window, reposition the grid.
	/// </summary>
	bool firstEnableFlag = false;
	public static DetailChatExec m_instance;

    private bool isOpenChildWindow { get; set; }

	UIFocusableComponent m_FocusCom = null;
	UIFocusableComponent m_CatFocus = null;

	private HelpBookElement helpBookElement = null;

	/// <summary>
	/// Stays -1 until GetFocusObjList first runs, then holds how many visible bars sit at the front
	/// of barFocusList.
	/// </summary>
	int bar_list_count = -1;
	List<GameObject> barFocusList = null;

	protected override void Awake()
	{
		base.Awake();
		m_instance = this;
		m_barList = new List<ChatLogBar>();
		//Componentが非アクティブでも動くように
		Chat.SetLabelButtonList(m_TweenScale.GetComponentsInChildren<UILabel>(true));
		titleLabel.text = StringTable.GetStringTable(StringTable.TableData.TERMINOLOGY_NORMAL_11);
		DispButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TERMINOLOGY_NORMAL_4);
		CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TERMINOLOGY_NORMAL_2);

		// The help button stays visible only if a content-invite entry exists for this window, is
		// enabled, and its help book lookup returns an element.
		var contentInviteElement = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.DetailChatExec);
		if (contentInviteElement.HasValue)
		{
			if (contentInviteElement.Value.isEnable)
			{
				helpBookElement = GlobalResources.instance.helpBookData.find(contentInviteElement.Value.help_book_id);
			}
		}
		if (helpBookElement == null)
			m_helpBookButton.SetActive(false);
		// The main UI stays hidden while this panel is open; Delete shows it again.
		UIManager.MainUIVisible = false;

		// フォーカス設定.
		SetFocus();
	}

	void Start()
	{
		// Collapses the category list; it relies on m_CatFocus having been created by SetFocus in
		// Awake.
		DispButtonReset();
		CreateLogBar();
		FilterLog();

		// Removed again in OnDestroy, so a destroyed panel gets no further filter calls.
		GameSystem.inst.chatDatas.onChatDispTypeChanged.AddListener(OnDispTypeChanged);
	}


	private void OnEnable()
	{
		if (!firstEnableFlag)
		{
			firstEnableFlag = true;
			return;
		}
		if (m_barList.Count > 0)
		{
			m_Grid.Reposition();
		}
	}

	private void OnDestroy()
	{
		GameSystem.inst.chatDatas.onChatDispTypeChanged.RemoveListener(OnDispTypeChanged);
	}


	private void Delete()
	{
		UIManager.MainUIVisible = true;
		Destroy(gameObject);
	}

	//DispList関連
	private void DispButtonReset()
	{
		if(m_dispListOpenFlag)
		{
			m_TweenScale.Reset(false);
		}
		// A Y scale of 0 collapses the category list, so it starts hidden.
		m_TweenScale.scale = new Vector3(1, 0, 1);
		m_TweenScale.enabled = false;
		DispButtonEnable(false);
		m_dispListOpenFlag = false;
		//CloseまでのフォーカスをOnOffする.
		m_CatFocus.enabled = false;

	}

	private void DispButtonEnable(bool enable)
	{
		Transform tm = m_TweenScale.transform;
		int cnt = tm.childCount;
		for (int i = 0; i < cnt; i++)
		{
			CommonUtilBase.SetActiveRecursively(tm.GetChild(i).gameObject, enable);
		}
	}

	private void DispListOpen()
	{
		DispButtonEnable(true);
		m_TweenScale.Toggle();
		m_dispListOpenFlag = true;
		//CloseまでのフォーカスをOnOffする.
		m_CatFocus.enabled = true;
	}

	public void DispListClose()
	{
		// While the tween object is inactive in the hierarchy no animation runs, so only the flag
		// and the focus are cleared.
		if(m_TweenScale.gameObject.activeInHierarchy)
			m_TweenScale.Toggle();
		m_dispListOpenFlag = false;
		//CloseまでのフォーカスをOnOffする.
		m_CatFocus.enabled = false;
	}

	public IEnumerator DispListPopUp()
	{
        isOpenChildWindow = true;
        // The collider is disabled so the list button cannot be pressed again mid-animation.
        DispButtonObj.GetComponent<Collider>().enabled = false;
		if(m_dispListOpenFlag)
		{
			DispListClose();
		}
		else
		{
			DispListOpen();
		}
		// Waits until the tween disables itself at the end of its animation.
		while (m_TweenScale.enabled)
		{
			if (m_TweenScale == null)
			{
				break;
			}
			yield return null;
		}
		// Children are hidden only after the closing animation, so they stay visible while
		// shrinking.
		if (!m_dispListOpenFlag)
		{
			DispButtonEnable(false);
		}
		DispButtonObj.GetComponent<Collider>().enabled = true;
        isOpenChildWindow = false;
    }

	private void CreateLogBar()
	{
		ChatElement[] allLogItems = GameSystem.inst.chatDatas.allLogDatas;
		// The prefab is loaded once; null instances are skipped, so m_barList can be shorter than
		// allLogDatas.
		GameObject chatBarRes = (GameObject)Resources.Load("ui/ChatWindow/ChatLogBar");
		foreach (ChatElement l in allLogItems)
		{
			GameObject chatLogBarObj = CommonApiBase.CreatePreUI(chatBarRes, m_Grid.transform);
			if (chatLogBarObj != null)
			{
				//スクロール用 タッチ処理追加
				UIDragPanelContents panel = chatLogBarObj.AddComponent<UIDragPanelContents>();
				panel.draggablePanel = parentDraggablePanel;
				ChatLogBar chatBar = chatLogBarObj.GetComponent<ChatLogBar>();
				chatBar.SetData(l.name, l.message, l.chat_type.type, l.character_id, l.name, ":");
				// OnChildClick recognises bars by the name "ChatLogBar(Clone)".
				chatLogBarObj.AddComponent<UiComponentControl>().panelControll = this;
				m_barList.Add(chatBar);
			}
		}
	}


	private void OnDispTypeChanged(ChatType type, bool enable)
	{
		FilterLog();
	}

	public void FilterLog()
	{
		int bitMask = GameSystem.inst.chatDatas.displayBitMask;
		int dispBarCnt = 0;
		for (int i = 0; i < m_barList.Count; ++i)
		{
			ChatLogBar bar = m_barList[i];
			// Example: with mask 0b0101, a bar whose bit is 0b0100 is shown and one with 0b0010 is
			// hidden.
			bool dispFlag = (bitMask & bar.chatType.maslBit) > 0;
			if (dispFlag)
			{
				dispBarCnt++;
			}
			bar.gameObject.SetActive(dispFlag);
		}
		m_Grid.Reposition();
		// Must run after the SetActive pass, so only visible bars become focusable; it also
		// refreshes bar_list_count and barFocusList, which the link update on the next line reads.
		m_FocusCom.SetParts(GetFocusObjList(), true);
		update_bar_focus_items_link();

		//スクロールリスト開始位置がずれるバグ対策.
		if(dispBarCnt > DISP_BAR_MAX)
		{
			// Example: 8 visible bars give overAmount 3, so the panel moves to y 50 + 270 = 320
			// while the clip centre moves to 0 - 270 = -270; the two shifts cancel and the visible
			// window stays in place.
			int overAmount = dispBarCnt - DISP_BAR_MAX;
			parentDraggablePanel.transform.localPosition = new Vector3(DEFAULT_PANEL_POS.x,
				DEFAULT_PANEL_POS.y + overAmount * BAR_SIZE, 0);
			parentDraggablePanel.panel.clipRange = new Vector4(DEFAULT_PANEL_CLIPRANGE.x, DEFAULT_PANEL_CLIPRANGE.y - overAmount * BAR_SIZE, DEFAULT_PANEL_CLIPRANGE.z, DEFAULT_PANEL_CLIPRANGE.w);
		}
		else
		{
			// With five or fewer visible bars the panel goes back to its default position and
			// clip.
			parentDraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
			parentDraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
		}
	}

	public override void OnChildClick(GameObject component)
	{
        // A coroutine is used so the list-button case can wait for DispListPopUp to finish.
        StartCoroutine(OnClickTask(component));

		
    }

    private IEnumerator OnClickTask(GameObject component)
    {
        // Ignores every click while a child window is open or the category list is animating.
        if (isOpenChildWindow)
            yield break;

		string name = component.name;
		switch (name)
		{
			case "CloseButton":
				Delete();
				yield break;
			case "DispListButton":
				yield return DispListPopUp();
				yield break;
			case "ChatLogBar(Clone)":
				ClickLogBar(component);
				yield break;
			case "HelpBookButton":
				OnClickHelpBook();
				yield break;
		}
	}

	void OnClickHelpBook()
	{
		if (helpBookElement == null)
			return;

		// The panel hides itself until the help content's callback reactivates it and clears the
		// flag.
		isOpenChildWindow = true;

		gameObject.SetActive(false);
		HelpContentExec.Create((res) => {
			gameObject.SetActive(true);
			isOpenChildWindow = false;
		}, helpBookElement);
	}

	void ClickLogBar(GameObject component)
	{
		var chatLogBar = component.GetComponent<ChatLogBar>();
		//チャットのキャラIDが0 自分 GMの場合は除く
		if (chatLogBar.CharNo != 0 &&
			chatLogBar.CharNo != PlayerController.inst.fieldPlayer.playerNo &&
			!chatLogBar.CharName.Contains("GM") &&
			!chatLogBar.CharName.Contains("ＧＭ"))
		{
            // Only other players' bars open the menu; its callback reactivates the panel, clears
            // the flag and collapses the category list.
            isOpenChildWindow = true;

			gameObject.SetActive(false);
	
			var chatLogMenu = ChatLogMenuWindow.Create();
			chatLogMenu.Init(() => { gameObject.SetActive(true);
                isOpenChildWindow = false;
                DispButtonReset();
			}, chatLogBar.CharNo, chatLogBar.CharName, chatLogBar.Msg);
		}
	}

	public override void OnBackKey()
	{
		Delete();
	}

	// フォーカス設定.
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		m_FocusCom.onSubmitKeyAction = obj => {
			if (obj != null)
			{
				if(obj.name == "DispListButton")
				{
					// Submitting on the list button also enables the category focus so the cursor
					// can move into the list.
					m_CatFocus.enabled = true;
				}
			}
		};
		m_FocusCom.disableDefaultLRMove = true;
		m_FocusCom.SetCancelButtonChange(CloseButtonLabel.transform.parent.gameObject);
		m_FocusCom.defaultMoveIgnoreCond = (GameObject _selobj) =>
		{
			// Example: with 3 bars, CloseButton at index 4 gives !(3 > 4) = true, so default
			// movement is skipped and the explicit links apply; a bar at index 1 gives false, and
			// so does an unknown object at index -1.
			return bar_list_count <= 0 || (0 < bar_list_count && ! (bar_list_count > barFocusList.IndexOf(_selobj)));
		};

		// カテゴリ設定ボタンフォーカス.
		m_CatFocus = UIFocusableComponent.CreateAndSetFocus(GetCatFocusObjList(), UIFocusableComponent.OperationMode.Cursor, gameObject);

		m_CatFocus.onCancelKeyAction = () =>
		{
			m_CatFocus.enabled = false;
			// The flag is still set at this point, so DispListPopUp closes the list.
			StartCoroutine(DispListPopUp());
		};
		// 左右入力は無視する.
		m_CatFocus.disableDefaultLRMove = true;

	}

	void update_bar_focus_items_link()
	{
		GameObject focus_first_bar = null;
		GameObject focus_last_bar = null;
		// With no visible bars, the first and last bar links stay null.
		if (barFocusList != null && 0 < bar_list_count)
		{
			focus_first_bar = barFocusList[0];
			focus_last_bar = barFocusList[bar_list_count - 1];
		}

		// The links are rebuilt from scratch on every filter pass, so they follow whichever bars
		// are currently visible.
		m_FocusCom.ResetItemLinkElem();

		// DispButton
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(DispButtonObj
			, focus_last_bar
			, focus_first_bar
			, CloseButtonLabel.transform.parent.gameObject
			, null
			)
		);
		// CloseButton
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(CloseButtonLabel.transform.parent.gameObject
			, focus_last_bar
			, focus_first_bar
			, null
			, DispButtonObj
			)
		);
		// first_bar
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(focus_first_bar
			, CloseButtonLabel.transform.parent.gameObject
			, null
			, null
			, null
			));
		// last_bar
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(focus_last_bar
			, null
			, CloseButtonLabel.transform.parent.gameObject
			, null
			, null
			));
	}


	List<GameObject> GetFocusObjList()
	{
		List<GameObject> ret = new List<GameObject>();

		// フォーカス管理用リスト作成.
		// チャットログ
		foreach(ChatLogBar bar in m_barList)
		{
			if (bar.gameObject.activeSelf)
			{
				ret.Add(bar.gameObject);
			}
		}
		// Visible bars fill the front of the list, followed by the two buttons.
		bar_list_count = ret.Count;

		ret.Add(DispButtonObj);
		ret.Add(CloseButtonLabel.transform.parent.gameObject);

		// The same list object is returned and kept for the move condition's IndexOf lookups.
		barFocusList = ret;

		return ret;
	}

	GameObject[] GetCatFocusObjList()
	{
		// Every path must exist, because a null from Find would throw on .gameObject.
		GameObject[] ret = { 
			transform.Find("DispTween/SayButton").gameObject,
			transform.Find("DispTween/AllianceButton").gameObject,
			transform.Find("DispTween/ShoutButton").gameObject,
			transform.Find("DispTween/PartyButton").gameObject,
			transform.Find("DispTween/GuildButton").gameObject,
			transform.Find("DispTween/WisperButton").gameObject,
			transform.Find("DispTween/WorldButton").gameObject,
			transform.Find("DispTween/SysButton").gameObject,
		};

		return ret;
	}
}
