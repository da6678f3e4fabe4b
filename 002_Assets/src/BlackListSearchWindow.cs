/*
 * Lists the other players now on the field who are not already blacklisted, ten per page, and lets
 * the user sort them and open one for detail. Init fills m_OPCList from SceneManager.opcManager,
 * skipping blacklisted player numbers, and UpdateBar copies the current page into the pooled
 * BlackListBar objects. The page control and scroll panel call back into UpdateBar and ClickBar.
 * Each rebuild of the focus list also refreshes list_end and a_page_ctrl, which update_button_link
 * and the focus move rule read, so GetFocusObjList must run before update_button_link.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BlackListSearchWindow : UiPanelControl
{
	/// <summary>
	/// Sort orders in the order ClickSortButton cycles through them; MAX only marks the end, and
	/// the four real kinds match the four SortNameList entries.
	/// </summary>
	private enum SortKind
	{
		NAME,
		LV_UP,
		LV_DOWN,
		JOB,
		MAX
	}

	public struct OPCInfo
	{
		public int playerNo;

		public string name;

		public int jobNo;

		public int level;
	}

	private const int MAX_BAR_COUNT = 10;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_SortNameLabel;

	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private UILabel m_SortButtonLabel;

	private SortKind m_SortKind;

	private List<OPCInfo> m_OPCList;

	private List<BlackListBar> m_BarList;

	[SerializeField]
	private BarPageControl m_PageCtrl;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	private UIFocusableComponent m_FocusCom;

	private List<GameObject> focusList;

	/// <summary>
	/// Page control focus objects captured by the last GetFocusObjList call; update_button_link
	/// reads element 1, so at least two are needed.
	/// </summary>
	private GameObject[] a_page_ctrl;

	/// <summary>
	/// Index in focusList where the page controls begin, which is one past the last bar; it stays
	/// -1 until GetFocusObjList has run.
	/// </summary>
	private int list_end = -1;

	/// <summary>
	/// Button captions indexed by SortKind; LoadText overwrites all four from the string table.
	/// </summary>
	private string[] SortNameList = new string[4] { "a", "b", "c", "d" };

	protected override void Awake()
	{
		base.Awake();
		m_OPCList = new List<OPCInfo>();
		m_BarList = new List<BlackListBar>();
		m_PageCtrl.UpdateFunc = delegate
		{
			UpdateBar();
		};
		m_ScrollBarPanel.BarClickFunc = delegate(GameObject obj)
		{
			ClickBar(obj);
		};
		SetFocus();
	}

	private void Start()
	{
		LoadText();
	}

	private void LoadText()
	{
		BlackListManager inst = BlackListManager.inst;
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.BlackListTitle);
		m_SortNameLabel.text = StringTable.GetStringTable(StringTable.TableData.BlackListKindSortTitle);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SystemBack);
		SortNameList[0] = StringTable.GetStringTable(StringTable.TableData.BlackListKindSortName);
		SortNameList[1] = StringTable.GetStringTable(StringTable.TableData.BlackListKindSortLvUp);
		SortNameList[2] = StringTable.GetStringTable(StringTable.TableData.BlackListKindSortLvDown);
		SortNameList[3] = StringTable.GetStringTable(StringTable.TableData.BlackListKindSortJob);
		m_SortButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BlackListKindSortName);
	}

	/// <summary>
	/// When isInit is true, the player list is rebuilt and the bar pool is created only the first
	/// time; when false, the current page is redrawn from the existing list.
	/// </summary>
	public void Init(bool isInit)
	{
		if (isInit)
		{
			if (m_BarList.Count == 0)
			{
				BarCreate();
			}
			CreatePcList();
		}
		UpdateBar();
		m_FocusCom.SetParts(GetFocusObjList(), true);
		update_button_link();
	}

	private void BarCreate()
	{
		m_ScrollBarPanel.CreateAndSetBar<BlackListBar>(delegate(BlackListBar obj, int idx)
		{
			obj.transform.SetLocalPosZ(0f);
		}, delegate(List<BlackListBar> list)
		{
			m_BarList = list;
		}, 10, "ui/BlackList/BlackListbar");
		m_ScrollBarPanel.ScrollReset();
	}

	private void CreatePcList()
	{
		m_OPCList.Clear();
		List<FieldPlayerController> oPCList = SceneManager.opcManager.GetOPCList();
		foreach (FieldPlayerController item in oPCList)
		{
			// Players with either of the two listed names are never offered.
			if (!(item.name == "GM") && !(item.name == "\uff27\uff2d"))
			{
				bool flag = false;
				// Each player is checked with a linear scan of the blacklist, and a match on
				// charactor_no excludes that player.
				foreach (BlackListElement blackList in BlackListManager.BlackList)
				{
					if (blackList.charactor_no == item.fieldPlayer.playerNo)
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					OPCInfo item2 = default(OPCInfo);
					item2.playerNo = item.fieldPlayer.playerNo;
					item2.level = item.stBaseLevel.Value;
					item2.name = item.fieldPlayer.playerName;
					item2.jobNo = item.jobNo;
					m_OPCList.Add(item2);
				}
			}
		}
		// The page count is computed from the filtered count at 10 per page, and the view restarts
		// at the first page.
		m_PageCtrl.CalcMaxPage(m_OPCList.Count, 10);
		m_PageCtrl.NowPage = 1;
	}

	private void UpdateBar()
	{
		// With no players, only the first bar stays visible and shows the no-player message; the
		// other bars are hidden and the focus list is not rebuilt.
		if (m_OPCList.Count == 0)
		{
			for (int i = 0; i < m_BarList.Count; i++)
			{
				if (i == 0)
				{
					CommonUtilBase.SetActiveRecursively(m_BarList[i].gameObject, true);
					m_BarList[i].SetNotPlayerInfo(StringTable.GetStringTable(StringTable.TableData.BlackListNotReportPlayer));
				}
				else
				{
					CommonUtilBase.SetActiveRecursively(m_BarList[i].gameObject, false);
				}
			}
			m_ScrollBarPanel.ScrollReset();
			return;
		}
		// This is the first list index for the page: with an index of 2 the bars show entries 20
		// to 29, and bars past the end of the list are hidden.
		int num = m_PageCtrl.NowPageAsIdx * 10;
		if (num == -1)
		{
			num = 0;
		}
		foreach (BlackListBar barList in m_BarList)
		{
			if (num < m_OPCList.Count)
			{
				CommonUtilBase.SetActiveRecursively(barList.gameObject, true);
				barList.PlayerNo = m_OPCList[num].playerNo;
				barList.PlayerName = m_OPCList[num].name;
				barList.JobNo = m_OPCList[num].jobNo;
				barList.Level = m_OPCList[num].level;
				barList.Player = m_OPCList[num];
				int level = m_OPCList[num].level;
				string shortName = GlobalResources.instance.featuresData.GetShortName(m_OPCList[num].jobNo);
				barList.SetPlayerInfo(m_OPCList[num].name, level, shortName, m_OPCList[num].playerNo);
			}
			else
			{
				CommonUtilBase.SetActiveRecursively(barList.gameObject, false);
			}
			num++;
		}
		m_ScrollBarPanel.ScrollReset();
		m_FocusCom.SetParts(GetFocusObjList(), false);
		update_button_link();
	}

	private void DestroyBar()
	{
		foreach (BlackListBar barList in m_BarList)
		{
			// Detaching first removes the bar from the hierarchy at once, since Destroy only takes
			// effect at the end of the frame.
			barList.transform.parent = null;
			UnityEngine.Object.Destroy(barList.gameObject);
		}
		m_BarList.Clear();
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "BlackListBar":
			ClickBar(component);
			break;
		case "SortButton":
			ClickSortButton();
			break;
		case "BackButton":
			BlackListManager.inst.ChangeMain(false);
			break;
		}
	}

	public override void OnBackKey()
	{
		BlackListManager.inst.ChangeMain(false);
	}

	private void ClickBar(GameObject component)
	{
		if (component.GetComponent<BlackListBar>().PlayerNo == 0)
		{
			return;
		}
		BlackListManager.inst.ChangeDetailWindow(component.GetComponent<BlackListBar>().Player);
	}

	private void ClickSortButton()
	{
		// Advances to the next kind and wraps MAX back to NAME, so starting from the default NAME,
		// the first click sorts by ascending level.
		m_SortKind++;
		if (m_SortKind == SortKind.MAX)
		{
			m_SortKind = SortKind.NAME;
		}
		m_SortButtonLabel.text = SortNameList[(int)m_SortKind];
		switch (m_SortKind)
		{
		case SortKind.NAME:
			// List.Sort is not stable, so players with equal keys may change relative order
			// between sorts.
			m_OPCList.Sort((OPCInfo x, OPCInfo y) => x.name.CompareTo(y.name));
			break;
		case SortKind.LV_UP:
			m_OPCList.Sort((OPCInfo x, OPCInfo y) => x.level - y.level);
			break;
		case SortKind.LV_DOWN:
			m_OPCList.Sort((OPCInfo x, OPCInfo y) => y.level - x.level);
			break;
		case SortKind.JOB:
			m_OPCList.Sort((OPCInfo x, OPCInfo y) => x.jobNo - y.jobNo);
			break;
		}
		m_PageCtrl.NowPage = 1;
		UpdateBar();
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		m_FocusCom.disableDefaultLRMove = true;
		m_FocusCom.SetCancelButtonChange(m_BackButtonLabel.transform.parent.gameObject);
		// Default cursor movement is ignored for the page controls and back button, whose index is
		// at or after list_end. Objects not in the list give an index of -1 and are not ignored.
		m_FocusCom.defaultMoveIgnoreCond = (GameObject _selobj) => list_end <= focusList.IndexOf(_selobj);
	}

	private void update_button_link()
	{
		if (null == m_FocusCom)
		{
			return;
		}
		m_FocusCom.ResetItemLinkElem();
		GameObject goTop = null;
		GameObject goEnd = null;
		UIFocusableItemLinkUtility.FindBarListTopEndObject(m_BarList, out goTop, out goEnd);
		GameObject cancelButton = m_BackButtonLabel.transform.parent.gameObject;
		UIFocusableItemLinkUtility.FormatPageCtrl(m_FocusCom, goEnd, cancelButton, a_page_ctrl);
		// Adds a link entry tying the back button to the second page control and to the sort
		// button.
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(cancelButton, a_page_ctrl[1], m_SortButtonLabel.transform.parent.gameObject, null, null));
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_SortButtonLabel.transform.parent.gameObject);
		foreach (BlackListBar barList in m_BarList)
		{
			list.Add(barList.gameObject);
		}
		// Recorded before the page controls are appended, so with 10 bars list_end is 11: the sort
		// button is at 0 and the bars are at 1 to 10.
		list_end = list.Count;
		List<GameObject> focusObjList = m_PageCtrl.GetFocusObjList();
		list.AddRange(focusObjList);
		a_page_ctrl = focusObjList.ToArray();
		list.Add(m_BackButtonLabel.transform.parent.gameObject);
		focusList = list;
		return list;
	}
}
