using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 運営からのメール(管理メール)の一覧.
/// </summary>
public class NoticeMailMenuWindow : UiPanelControl
{
	/// <summary>
	/// 一覧に並べるメールグループ(個別・お知らせ).
	/// </summary>
	public static readonly MailGroup[] NOTICE_GROUPS = new MailGroup[] { MailGroup.GmPerson, MailGroup.GmNotice };

	/// <summary>
	/// 1ページに表示するBarの数.
	/// </summary>
	private readonly int MAX_BAR_COUNT = 10;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	private Action<GameConstants.WindowResult> m_Result;

	private List<MailInfo> m_MailList = new List<MailInfo>();

	private List<MailListBar> m_BarList;

	private GameObject m_BarPrefab;

	private bool m_isUpdatingInfo;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// 生成.
	/// </summary>
	/// <param name="res">閉じた時の結果.</param>
	public static NoticeMailMenuWindow Create(Action<GameConstants.WindowResult> res)
	{
		NoticeMailMenuWindow window = CommonApiBase.CreateUi("UI Root (2D)", "ui/MailWindow/NoticeMailMenuWindow").GetComponent<NoticeMailMenuWindow>();
		window.transform.SetLocalPosZ(0f);
		window.m_Result = res;
		return window;
	}

	protected override void Awake()
	{
		UIManager.MainUIVisible = false;

		base.Awake();

		m_BarList = new List<MailListBar>();
		m_BarPrefab = (GameObject)Resources.Load("ui/MailWindow/MailListBar");

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MAIL_M20_TITLE);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.MAIL_M20_BUTTON_CLOSE);

		CreateBar();

		m_BarPageCtrl.UpdateFunc = (page) =>
		{
			UpdateBar();
		};

		m_ScrollBarPanel.BarClickFunc = (bar) =>
		{
			ClickBar(bar);
		};
	}

	private IEnumerator Start()
	{
		SetFocus();

		yield return InfoUpdate();
	}

	/// <summary>
	/// メールを読み直す(新しい順).
	/// </summary>
	private IEnumerator InfoUpdate()
	{
		m_isUpdatingInfo = true;
		CommonUtilBase.CreateConnectDialog();

		List<MailInfo> list = new List<MailInfo>();
		foreach (MailGroup group in NOTICE_GROUPS)
		{
			yield return CommonApi.MailLoadListStart((MailInfo[] mails) =>
			{
				list.AddRange(mails);
			}, group);
		}
		list.Sort((a, b) => b.create_time.CompareTo(a.create_time));
		m_MailList = list;

		m_BarPageCtrl.CalcMaxPage(m_MailList.Count, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;
		UpdateBar();

		CommonUtilBase.DeleteConnectDialog();
		m_isUpdatingInfo = false;
	}

	private void CreateBar()
	{
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			MailListBar bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<MailListBar>();
			m_ScrollBarPanel.AddBar(bar.gameObject);
			bar.gameObject.SetActive(false);
			m_BarList.Add(bar);
		}
		m_ScrollBarPanel.BarRoot.Reposition();
	}

	private void UpdateBar()
	{
		int start_index = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;

		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			int index = start_index + i;
			if (index < m_MailList.Count)
			{
				m_BarList[i].gameObject.SetActive(true);
				m_BarList[i].SetInfo(gameObject, "ClickBar", m_MailList[index]);
			}
			else if (index == 0)
			{
				// メールが1件も無い.
				m_BarList[i].gameObject.SetActive(true);
				m_BarList[i].NotExist();
			}
			else
			{
				m_BarList[i].gameObject.SetActive(false);
			}
		}

		m_ScrollBarPanel.ScrollReset();
	}

	private void ClickBar(GameObject obj)
	{
		if (m_isUpdatingInfo)
		{
			return;
		}
		MailListBar bar = obj.GetComponent<MailListBar>();
		if (bar == null)
		{
			return;
		}

		NoticeMailWindow.Create((MailMenuWindow.Result res) =>
		{
			gameObject.SetActive(true);
			if (res != MailMenuWindow.Result.Back)
			{
				StartCoroutine(InfoUpdate());
			}
		}, bar.MailInfo);
		gameObject.SetActive(false);
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_isUpdatingInfo)
		{
			return;
		}

		switch (component.name)
		{
		case "CloseButton":
			Close();
			break;
		}
	}

	public override void OnBackKey()
	{
		if (OverlayUiPanelControl.isExist || m_isUpdatingInfo)
		{
			return;
		}
		Close();
	}

	private void Close()
	{
		UIManager.MainUIVisible = true;
		if (m_Result != null)
		{
			m_Result(GameConstants.WindowResult.Close);
		}
		Destroy(gameObject);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		m_FocusCom.onCancelKeyAction = () =>
		{
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
		};
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (MailListBar bar in m_BarList)
		{
			list.Add(bar.gameObject);
		}
		list.AddRange(m_BarPageCtrl.GetFocusObjList());
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return list;
	}
}
