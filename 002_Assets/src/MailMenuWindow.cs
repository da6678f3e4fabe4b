using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// メールメニュー(フレンド・ギルドの受信箱と送信箱).
/// 下書き・送信失敗メールは端末に保存して送信箱に並べる.
/// </summary>
public class MailMenuWindow : UiPanelControl
{
	/// <summary>
	/// メール詳細・作成ウインドウの処理結果.
	/// </summary>
	public enum Result
	{
		Close,		// 送信などを終えてメールトップに戻る.
		Update,		// メールの削除・受け取りがあった.
		Back,		// 何もせずに戻る.
		InfoUpdate,	// 既読・保護の状態が変わった.
	}

	/// <summary>
	/// 端末に保存するメールの種類.
	/// </summary>
	public enum ConserveType
	{
		Conserve,	// 下書き.
		Failed,		// 送信失敗.
	}

	/// <summary>
	/// 表示するメールボックス(FriendMailWindow.MailModeと同じ並び).
	/// </summary>
	public enum MailType
	{
		Friend = 0,				// フレンド受信箱.
		Transmission = 1,		// フレンド送信箱.
		Guild = 2,				// ギルド受信箱.
		GuildTransmission = 3,	// ギルド送信箱.
	}

	/// <summary>
	/// 端末に保存するメール1件.
	/// </summary>
	public class ConserveMail
	{
		public int mail_no;
		public MailGroup group;
		public string subject;
		public string message;
		public bool is_send_multi;
		public DateTime create_time;
	}

	/// <summary>
	/// 1ページに表示するBarの数.
	/// </summary>
	private readonly int MAX_BAR_COUNT = 10;

	/// <summary>
	/// 1回の通信で受信するメール数.
	/// </summary>
	private const short RECEIVE_COUNT_PER_PACKET = 20;

	/// <summary>
	/// 受信するメールの最大数.
	/// </summary>
	private const int RECEIVE_COUNT_MAX = 200;

	/// <summary>
	/// 種類ごとに端末に保存できるメールの最大数.
	/// </summary>
	public const int CONSERVE_MAX = 20;

	[SerializeField]
	private UILabel m_TitleLabel;

	[SerializeField]
	private UILabel m_CloseButtonLabel;

	[SerializeField]
	private UILabel m_NewMailButtonLabel;

	[SerializeField]
	private PullDownListButton m_PullDownButton;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	private Action<GameConstants.WindowResult> m_Result;

	private MailType m_MailType;

	private CompactDictionary<MailType, string> m_BoxNameDic;

	private List<MailInfo> m_MailList = new List<MailInfo>();

	private List<MailListBar> m_BarList;

	private GameObject m_BarPrefab;

	private bool m_isUpdatingInfo;

	private UIFocusableComponent m_FocusCom;

	/// <summary>
	/// 生成.
	/// </summary>
	/// <param name="res">閉じた時の結果.</param>
	/// <param name="type">最初に開くメールボックス.</param>
	public static MailMenuWindow Create(Action<GameConstants.WindowResult> res, MailType type = MailType.Friend)
	{
		MailMenuWindow window = CommonApiBase.CreateUi("UI Root (2D)", "ui/MailWindow/MailMenuWindow").GetComponent<MailMenuWindow>();
		window.transform.SetLocalPosZ(0f);
		window.m_Result = res;
		window.m_MailType = type;
		return window;
	}

	protected override void Awake()
	{
		UIManager.MainUIVisible = false;

		base.Awake();

		m_BarList = new List<MailListBar>();
		m_BarPrefab = (GameObject)Resources.Load("ui/MailWindow/MailListBar");

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MenuIconMail);
		m_CloseButtonLabel.text = StringTable.GetStringTable(2586);
		m_NewMailButtonLabel.text = StringTable.GetStringTable(2538);

		m_BoxNameDic = new CompactDictionary<MailType, string>();
		m_BoxNameDic.Add(MailType.Friend, StringTable.GetStringTable(2581));
		m_BoxNameDic.Add(MailType.Transmission, StringTable.GetStringTable(2581) + StringTable.GetStringTable(2608));
		m_BoxNameDic.Add(MailType.Guild, StringTable.GetStringTable(2606));
		m_BoxNameDic.Add(MailType.GuildTransmission, StringTable.GetStringTable(2606) + StringTable.GetStringTable(2608));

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
		List<string> names = new List<string>(m_BoxNameDic.Values);
		m_PullDownButton.Init(names, (name) =>
		{
			foreach (var item in m_BoxNameDic.GetEnumerable())
			{
				if (item.Value == name && item.Key != m_MailType)
				{
					m_MailType = item.Key;
					StartCoroutine(InfoUpdate());
					break;
				}
			}
		});
		m_PullDownButton.SelectBar(m_BoxNameDic[m_MailType]);

		SetFocus();

		yield return InfoUpdate();
	}

	/// <summary>
	/// 表示中のメールボックスを読み直す.
	/// </summary>
	private IEnumerator InfoUpdate()
	{
		m_isUpdatingInfo = true;
		CommonUtilBase.CreateConnectDialog();

		List<MailInfo> list = new List<MailInfo>();
		yield return CommonApi.MailLoadListStart_Division((mails) =>
		{
			list.AddRange(mails);
		}, GetLoadGroup(m_MailType), RECEIVE_COUNT_PER_PACKET, RECEIVE_COUNT_MAX);

		// 送信箱には端末に保存したメールも並べる.
		if (m_MailType == MailType.Transmission || m_MailType == MailType.GuildTransmission)
		{
			bool is_guild = (m_MailType == MailType.GuildTransmission);
			list.AddRange(GetConserveMailList(ConserveType.Failed, is_guild));
			list.AddRange(GetConserveMailList(ConserveType.Conserve, is_guild));
			list.Sort((a, b) => b.create_time.CompareTo(a.create_time));
		}
		m_MailList = list;

		m_BarPageCtrl.CalcMaxPage(m_MailList.Count, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;
		UpdateBar();

		CommonUtilBase.DeleteConnectDialog();
		m_isUpdatingInfo = false;
	}

	/// <summary>
	/// メールボックスを読むメールグループ.
	/// </summary>
	public static MailGroup GetLoadGroup(MailType type)
	{
		switch (type)
		{
		case MailType.Transmission:
			return MailGroup.SelfSend;
		case MailType.Guild:
			return MailGroup.Guild;
		case MailType.GuildTransmission:
			return MailGroup.SelfSendGuild;
		default:
			return MailGroup.Friend;
		}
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

	/// <summary>
	/// 保護中のメール数.
	/// </summary>
	private int GetProtectingCount()
	{
		int count = 0;
		foreach (MailInfo info in m_MailList)
		{
			if (info.protected_flg)
			{
				count++;
			}
		}
		return count;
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
		MailInfo info = bar.MailInfo;

		if (m_MailType == MailType.Friend && info.appended_item_no > 0 && info.appended_item_count > 0)
		{
			// アイテムが添付されたメール.
			FriendAttachMailWindow.AttachCreate(OnMailWindowResult, info, GetProtectingCount());
		}
		else
		{
			FriendMailWindow.Create(OnMailWindowResult, info, (FriendMailWindow.MailMode)(int)m_MailType, GetProtectingCount());
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// メール詳細・作成ウインドウが閉じた時.
	/// </summary>
	private void OnMailWindowResult(Result res)
	{
		gameObject.SetActive(true);
		if (res != Result.Back)
		{
			StartCoroutine(InfoUpdate());
		}
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_isUpdatingInfo)
		{
			return;
		}

		switch (component.name)
		{
		case "NewMailButton":
			MailMakeWindow2.Create(OnMailWindowResult);
			gameObject.SetActive(false);
			break;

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
		list.AddRange(m_PullDownButton.GetFocusObjList());
		foreach (MailListBar bar in m_BarList)
		{
			list.Add(bar.gameObject);
		}
		list.AddRange(m_BarPageCtrl.GetFocusObjList());
		list.Add(m_NewMailButtonLabel.transform.parent.gameObject);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return list;
	}

	//==========================================================
	// 端末に保存するメール(下書き・送信失敗)
	//==========================================================

	private static string GetConserveKey(ConserveType type)
	{
		return "MailConserve" + (int)type + "_" + PlayerController.inst.fieldPlayer.playerNo;
	}

	private static List<ConserveMail> LoadConserveMail(ConserveType type)
	{
		return PrefsSerialize.Load<List<ConserveMail>>(GetConserveKey(type)) ?? new List<ConserveMail>();
	}

	/// <summary>
	/// メールを端末に保存する.
	/// </summary>
	/// <returns>保存できたらtrue、保存数が上限ならfalse.</returns>
	/// <param name="type">下書きか送信失敗か.</param>
	/// <param name="subject">件名.</param>
	/// <param name="message">本文.</param>
	/// <param name="group">送信先のメールグループ.</param>
	/// <param name="is_send_multi">メール作成ウインドウ(添付付き)で開き直すか.</param>
	public static bool SetConserveMail(ConserveType type, string subject, string message, MailGroup group, bool is_send_multi)
	{
		List<ConserveMail> list = LoadConserveMail(type);
		if (list.Count >= CONSERVE_MAX)
		{
			return false;
		}

		int mail_no = 1;
		foreach (ConserveMail mail in list)
		{
			mail_no = Mathf.Max(mail_no, mail.mail_no + 1);
		}
		list.Add(new ConserveMail
		{
			mail_no = mail_no,
			group = group,
			subject = subject,
			message = message,
			is_send_multi = is_send_multi,
			create_time = DateTime.Now,
		});
		return PrefsSerialize.Save(GetConserveKey(type), list);
	}

	/// <summary>
	/// 端末に保存したメールを削除する.
	/// </summary>
	public static void DeleteConserveMail(ConserveType type, int mail_no)
	{
		List<ConserveMail> list = LoadConserveMail(type);
		if (list.RemoveAll(mail => mail.mail_no == mail_no) > 0)
		{
			PrefsSerialize.Save(GetConserveKey(type), list);
		}
	}

	/// <summary>
	/// 端末に保存したメールを一覧用のメール情報にする.
	/// </summary>
	/// <param name="is_guild">ギルド宛のメールか.</param>
	public static List<MailInfo> GetConserveMailList(ConserveType type, bool is_guild)
	{
		List<MailInfo> ret = new List<MailInfo>();
		foreach (ConserveMail mail in LoadConserveMail(type))
		{
			if ((mail.group == MailGroup.SelfSendGuild) != is_guild)
			{
				continue;
			}
			ret.Add(new MailInfo(mail.group, mail.mail_no, mail.subject, string.Empty, 0, mail.message, false, 0, 0, true, mail.create_time, 0, false,
				type == ConserveType.Conserve, type == ConserveType.Failed, mail.is_send_multi));
		}
		return ret;
	}

	//==========================================================
	// 未読メールの通知
	//==========================================================

	/// <summary>
	/// 未読メールがあればメールの受信を通知する.
	/// </summary>
	public static IEnumerator GetNotYetReadMail()
	{
		bool friend_unread = false;
		bool guild_unread = false;
		bool gm_unread = false;

		yield return CommonApi.MailLoadListStart_Division((mails) =>
		{
			friend_unread = mails.Exists(mail => !mail.is_already_read);
		}, MailGroup.Friend, RECEIVE_COUNT_PER_PACKET, RECEIVE_COUNT_MAX);

		yield return CommonApi.MailLoadListStart_Division((mails) =>
		{
			guild_unread = mails.Exists(mail => !mail.is_already_read);
		}, MailGroup.Guild, RECEIVE_COUNT_PER_PACKET, RECEIVE_COUNT_MAX);

		foreach (MailGroup group in NoticeMailMenuWindow.NOTICE_GROUPS)
		{
			yield return CommonApi.MailLoadListStart((MailInfo[] mails) =>
			{
				gm_unread |= Array.Exists(mails, mail => !mail.is_already_read);
			}, group);
		}

		if (friend_unread)
		{
			CommonApi.NotifyMailRecieveTask(MailNotifyWindow.NotifyType.Friend);
		}
		if (gm_unread)
		{
			CommonApi.NotifyMailRecieveTask(MailNotifyWindow.NotifyType.GM);
		}
		if (guild_unread)
		{
			CommonApi.NotifyMailRecieveTask(MailNotifyWindow.NotifyType.Guild);
		}
	}
}
