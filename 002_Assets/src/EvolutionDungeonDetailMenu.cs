/*
 * Shows the details of one evolution dungeon and, on confirmation, creates a room for it and
 * enters it. Init fills the value labels from the dungeon record, and Update refreshes the
 * remaining-try texts from the menu manager. The OK button starts the MakeRoom coroutine, which
 * checks the key item and reads the player's dungeon points from the server. If points are short
 * it sends the player to the repair or shop windows; otherwise it creates the room, announces it
 * and enters it through EnterRoom. m_isBackKey is switched off during server waits, and m_isClick
 * blocks repeated clicks within one frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EvolutionDungeonDetailMenu : UiPanelControl
{
	[SerializeField]
	private UILabel m_LimitTimeLabel;	// 制限時間ラベル

	[SerializeField]
	private UILabel m_JoinNumLabel;		// 参加人数ラベル

	[SerializeField]
	private UILabel m_SupInspectionLabel;	// 推奨研究レベル

	[SerializeField]
	private UILabel m_UseDPLabel;	// 踏破にかかるLabel

	[SerializeField]
	private UILabel m_KeyItemInfoLabel;	// キーアイテム情報ラベル

	[SerializeField]
	private UILabel m_TryRepairLabel;	// 踏破残り時間表示ラベル

	[SerializeField]
	private UILabel m_TryNumLabel;	// 踏破残り回数表示ラベル

	[SerializeField]
	private UILabel m_KeyItemLabel;

	[SerializeField]
	private UILabel m_LimitTimeValLabel;	// 制限時間ラベル

	[SerializeField]
	private UILabel m_JoinNumValLabel;		// 参加人数ラベル

	[SerializeField]
	private UILabel m_SupInspectionValLabel;	// 推奨研究パネルレベル

	[SerializeField]
	private UILabel m_OKButtonLabel;	// OKボタンラベル

	[SerializeField]
	private UILabel m_CancelButtonLabel;	// キャンセルボタンラベル

	[SerializeField]
	private UILabel m_CheckBoxLabel;	// チェックボタンラベル

	[SerializeField]
	private UILabel m_TitleLabel;	// タイトルテキストラベル

	[SerializeField]
	private UILabel m_UseDPValLabel;

	[SerializeField]
	private UICheckbox m_InformCheckBox;	// チームにメッセージを送るチェックボックス

	private EvolutionDungeonElement m_DungeonInfo;

	/// <summary>
	/// Set by the first handled click and cleared at the start of each Update, so only one button
	/// click is handled per frame.
	/// </summary>
	private bool m_isClick;

	/// <summary>
	/// When false, OnBackKey does nothing; MakeRoom and EnterRoom clear it around server calls and
	/// set it again when they finish or bail out.
	/// </summary>
	private bool m_isBackKey;

	private UIFocusableComponent m_FocusCom;

	private const float DP_TEXT_UPDATE_INTERVAL = 0.5f;	// ポイントテキスト更新間隔

	/// <summary>
	/// Unscaled time of the last refresh; it starts at 0, so the first refresh happens once
	/// unscaled time passes 0.5 seconds.
	/// </summary>
	private float prevDPTextUpdateTime;	// 前回のポイントテキスト更新時間取得

	
	protected override void Awake()
	{
		base.Awake();
		SetText();
		// The back key is usable as soon as the panel exists; only the running coroutines turn it
		// off.
		m_isBackKey = true;
		SetFocus();
	}

	/// <summary>
	/// 各テキストの文章を設定.
	/// </summary>
	private void SetText()
	{
		m_LimitTimeLabel.text = StringTable.GetStringTable(3005u);
		m_JoinNumLabel.text = StringTable.GetStringTable(3006u);
		m_SupInspectionLabel.text = StringTable.GetStringTable(2980u);
		m_CancelButtonLabel.text = StringTable.GetStringTable(3014u);
		m_OKButtonLabel.text = StringTable.GetStringTable(3017u);
		m_CheckBoxLabel.text = StringTable.GetStringTable(3016u);
		m_UseDPLabel.text = StringTable.GetStringTable(3015u);
		m_KeyItemLabel.text = StringTable.GetStringTable(2976u);
	}

	// Update is called once per frame
	private void Update()
	{
		// Cleared every frame, before the throttle check, so the click guard never carries over
		// into the next frame.
		m_isClick = false;
		// Limits the refresh to at most one per 0.5 seconds of unscaled time, so a paused or
		// slowed Time.timeScale does not stop it.
		if (0.5f > Time.unscaledTime - prevDPTextUpdateTime)
		{
			return;
		}

		string tryNumLabel = string.Empty;
		string tryRepairLabel = string.Empty;
		// The manager writes both texts through the ref parameters; they start empty in case it
		// leaves one untouched.
		EvolutionDungeonMenuManager.Instance.TimeUpdate(ref tryRepairLabel, ref tryNumLabel);
		m_TryRepairLabel.text = tryNumLabel;
		m_TryNumLabel.text = tryRepairLabel;
		prevDPTextUpdateTime = Time.unscaledTime;
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="dungeonInfo">ダンジョン情報.</param>
	public void Init(EvolutionDungeonElement dungeonInfo)
	{
		m_DungeonInfo = dungeonInfo;
		// limit_time is in seconds; for example 5400 gives "1:30:00", with minutes and seconds
		// padded to two digits.
		TimeSpan limitTime = TimeSpan.FromSeconds(m_DungeonInfo.limit_time);
		m_LimitTimeValLabel.text = string.Format("{0}:{1:D2}:{2:D2}", limitTime.Hours, limitTime.Minutes, limitTime.Seconds);
		m_JoinNumValLabel.text = $"{m_DungeonInfo.person_num}{StringTable.GetStringTable(2110u)}";
		// A null or empty recommended level falls back to the same table text that is used when
		// there is no key item.
		m_SupInspectionValLabel.text = string.IsNullOrEmpty(m_DungeonInfo.supposition_inspection) ? StringTable.GetStringTable(2977u) : m_DungeonInfo.supposition_inspection;
		m_UseDPValLabel.text = string.Format("{0}DP", dungeonInfo.use_dp);
		// Key item number 0 means none, so the fallback text is set first and is only overwritten
		// when an item number is present.
		m_KeyItemInfoLabel.text = StringTable.GetStringTable(2977u);
		if (dungeonInfo.key_item_no != 0)
		{
			ItemElement itemData = GlobalResources.instance.itemData.find(dungeonInfo.key_item_no);
			m_KeyItemInfoLabel.text = itemData.jpName;
		}
		m_TitleLabel.text = dungeonInfo.dungeon_name;
		// The party notification box starts checked each time the panel is initialised.
		m_InformCheckBox.isChecked = true;
	}

	/// <summary>
	/// 子UIクリック
	/// </summary>
	/// <param name="component">クリック対象.</param>		
	public override void OnChildClick(GameObject component)
	{
		// Also ignores clicks while a connecting dialog is on screen, that is, while a server
		// request is running.
		if (m_isClick || ConnectingDialogBase.Inst != null)
		{
			return;
		}
		m_isClick = true;
		switch (component.name)
		{
			case "OKButton":
				ClickOKButton();
				break;
			case "CancelButton":
				ClickCancel();
				break;
		}
	}

	/// <summary>
	/// バックキー時の処理.
	/// </summary>
	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			ClickCancel();
		}
	}

	/// <summary>
	/// OKボタンクリック
	/// </summary>
	private void ClickOKButton()
	{
		StartCoroutine(MakeRoom());
	}

	/// <summary>
	/// 部屋作成.
	/// </summary>
	/// <returns></returns>
	private IEnumerator MakeRoom()
	{
		int dungeonPoint = 0;
		var isPossibleTry = false;
		// The manager reports through the callback whether the attempt is allowed; the coroutine
		// waits for it before reading the flag.
		yield return EvolutionDungeonMenuManager.Instance.	CheckHaveKeyItem(res => { isPossibleTry = res; }, m_DungeonInfo, false);
		if (isPossibleTry == false)
		{
			m_isBackKey = true;
			yield break;
		}
		CommonUtilBase.CreateConnectDialog();
		// The back key stays disabled from here until an exit path of this coroutine turns it back
		// on.
		m_isBackKey = false;
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(obj =>
		{
			// inAdventurePoint is the player's current dungeon points, which is compared with the
			// dungeon's cost below.
			dungeonPoint = obj.inAdventurePoint;
		}, new ChrStatRequestPacket());
		CommonUtilBase.DeleteConnectDialog();
		// Not enough points: with a repair item the player goes to the try-fail window. Without
		// one, this panel is hidden and a notice is shown, after which the AC shop opens unless
		// the platform setting disables it. The panel is shown again if the shop is skipped or
		// nothing is bought.
		if (dungeonPoint < m_DungeonInfo.use_dp)
		{
			if (EvolutionDungeonMenuManager.Instance.IsHaveRepairItem())
			{
				EvolutionDungeonMenuManager.Instance.ChangeTryFailWindow(null, gameObject, true);
			}
			else
			{
				gameObject.SetActive(value: false);
				yield return OkWindowExec.Create(delegate(bool flag)
				{
					if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop)
					{
						AcShopItemBuyMenu.Create(delegate(bool _res, InventoryListResponsePacket.Bag _bag)
						{
							if (_res)
							{
								// A successful purchase hands the bought bag entry to the
								// repair-use window instead of showing this panel again.
								EvolutionDungeonMenuManager.Instance.ChangeDPRepairUseWindow(_bag);
							}
							else
							{
								gameObject.SetActive(value: true);
							}
						}, AvabelSetting.Instance.GetDataOnPlatform().ACShopItemIdDungeonPoint, IndividualWebItemBuyDialog.ProductSituationCodeType.dp_repair, StringTable.GetStringTable(2996u));
					}
					else
					{
						gameObject.SetActive(value: true);
					}
				}, StringTable.GetStringTable(2996u), StringTable.GetStringTable(2998u));
			}
			m_isBackKey = true;
			yield break;
		}

		CommonUtilBase.CreateConnectDialog();
		// Starts as Error, so a callback that never runs counts as a failure.
		ServerApiResult result = ServerApiResult.Error;
		yield return CommonApi.EvolutionDungeonMakeRoomStart(delegate(ServerApiResult arg1)
		{
			result = arg1;
		}, m_DungeonInfo.field_no, m_DungeonInfo.person_num, m_DungeonInfo.limit_time,	600, string.Empty, string.Empty, FieldVsRule.EXPLORATION, 1, m_DungeonInfo.dungeon_id,	1, 999);
		CommonUtilBase.DeleteConnectDialog();
		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
      var okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
      var okw = okWindow.AddComponent<OKWindow>();
			okw.SetButtonText(StringTable.GetStringTable(11u));
			okw.SetText(StringTable.GetStringTable(3020u), StringTable.GetStringTable(3021u));
			okw.SetModal();
			// The OK window deactivates itself when dismissed; the coroutine polls each frame
			// until then and destroys the window afterwards.
			while (okWindow.activeSelf)
			{
				yield return null;
			}
			UnityEngine.Object.DestroyImmediate(okWindow);
			// Set before EnterRoom runs, so it is already true when the room is entered.
			EvolutionDungeonController.isAuthorFirstEnter = true;
			if (m_InformCheckBox.isChecked)
			{
				// The party message is sent only while the notification box is still checked.
				CommonApi.ChatSay(ChatType.PARTY, StringTable.GetStringTable(3022u));
			}
			yield return EnterRoom();
			// The dungeon menus are closed only after EnterRoom has finished its request.
			EvolutionDungeonMenuManager.Instance.AllClose();
		}
		else
		{
			GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
			OKWindow okw = okWindow.AddComponent<OKWindow>();
			okw.SetButtonText(StringTable.GetStringTable(11u));
			// The same table string is used for both the title and the body of the failure notice.
			okw.SetText(StringTable.GetStringTable(2191u), StringTable.GetStringTable(2191u));
			okw.SetModal();
			while (okWindow.activeSelf)
			{
				yield return null;
			}
			UnityEngine.Object.DestroyImmediate(okWindow);
		}
		m_isBackKey = true;
	}

	/// <summary>
	/// 部屋入室.
	/// </summary>
	/// <returns></returns>
	private IEnumerator EnterRoom()
	{
		// Stays 0 if the room-list callback never runs, and that value is then passed to
		// PvpEnterMap.
		long room = 0L;
		CommonUtilBase.CreateConnectDialog();
		m_isBackKey = false;
		yield return CommonApi.EvolutionDungeonListRoomStart(delegate(long arg1, PvpRoomInfo[] arg2)
		{
			room = arg1;
		}, 0);
		m_isBackKey = true;
		CommonUtilBase.DeleteConnectDialog();
		// Enters whichever room id the room-list callback reported.
		CommonApi.PvpEnterMap(room);
	}

	/// <summary>
	/// キャンセルボタンクリック
	/// </summary>
	private void ClickCancel()
	{
		EvolutionDungeonMenuManager.Instance.ChangeMainWindow(true);
	}

	/// <summary>
	/// フォーカスの設定
	/// </summary>
	private void SetFocus()
	{
		// The focus order is the checkbox, then the OK button, then the Cancel button; each button
		// is taken as its label's parent object.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		// Adds an explicit navigation link from the Cancel button to the checkbox.
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(m_CancelButtonLabel.transform.parent.gameObject, m_InformCheckBox.gameObject, null, null, null));
	}

	/// <summary>
	/// フォーカスをセットするオブジェクトのリストを返す
	/// </summary>
	/// <returns>フォーカスをセットするオブジェクトのリスト</returns>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_InformCheckBox.gameObject);
		list.Add(m_OKButtonLabel.transform.parent.gameObject);
		list.Add(m_CancelButtonLabel.transform.parent.gameObject);
		return list;
	}
}
