/*
 * Shows the transport destinations for one shop number, along with the player's DP, its repair
 * countdown and a DP repair button. Create instantiates the prefab and stores the shop number.
 * Start then runs UpdateData, which fetches item and DP data through the shared DPControler,
 * filters the transport table, rebuilds the bars and refreshes the labels. Picking a bar goes
 * through SelectMapTask, which either offers DP recovery or asks for confirmation before
 * ChangeMapTask starts the transport. Update calls TimeUpdate every frame, so the labels count
 * down and DP is re-synced periodically.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildDedicatedMapMenu : UiPanelControl
{
	/// <summary>
	/// Seconds between DP re-syncs with the server while a repair countdown is running.
	/// </summary>
	private const float SYNC_TIME = 15.0f;
	[SerializeField]
	private UILabel		m_LeftTitleLabel;
	[SerializeField]
	private UILabel		m_RightTitleLabel;
	[SerializeField]
	private UILabel		m_CloseButtonLabel;
	[SerializeField]
	private UILabel		m_DPLabel;
	[SerializeField]
	private UILabel		m_DPRepairTimeLabel;
	[SerializeField]
	private UILabel		m_DPRepairButtonLabel;
	[SerializeField]
	private UILabel		m_MessageLabel;
	[SerializeField]
	private UISprite	m_DPRepairButtonSprite;
	[SerializeField]
	private GameObject	m_DPRepairButtonObj;

	[SerializeField]
	private UIDraggablePanel	m_DraggablePanel;
	[SerializeField]
	private UIGrid				m_BarGrid;
	[SerializeField]
	private GameObject			m_BarPrefab;

    [SerializeField]
    private GameObject          m_helpBookButton;

	private List<GuildDedicatedMapMenuBar> m_BarList;
	private List<MainTowerTransportElement> m_TransportList;
	// m_ShopNo: 専用マップの場合は店Noを取得。普通のマップの場合は0を取得。
	private int 	m_ShopNo;
	private bool	m_isBackKey;
	/// <summary>
	/// Counts down to the next DP re-sync. Starting at 0 makes the first TimeUpdate with a running
	/// countdown sync at once.
	/// </summary>
	private float	m_SyncTimeInterval;
	private DPControler m_DPCtrl;
	/// <summary>
	/// Holds the last instance made by Create; CloseTask clears it.
	/// </summary>
	private static GuildDedicatedMapMenu m_instance;
    private HelpBookElement m_helpBookElement;

	private UIFocusableComponent m_FocusCom;

	/** 初期化 */
	protected override void Awake()
	{
		base.Awake();

		m_DPCtrl = new DPControler();
		m_BarList = new List<GuildDedicatedMapMenuBar>();
		m_TransportList = new List<MainTowerTransportElement>();
		m_ShopNo = 0;
		m_SyncTimeInterval = 0;
		m_isBackKey = true;
		UpdateLabel();
		// Forces the repair button grey and unclickable after UpdateLabel. It stays that way until
		// UpdateData's own UpdateLabel re-enables it when DP is below maximum.
		SetDPRepairButtonEnabled(false);
        SetHelpBookElement();
		// SetFocus must run here, before Start, because CreateBar calls m_FocusCom.SetParts and
		// m_FocusCom would otherwise still be null.
		SetFocus();
	}

    /** ヘルプ本要素を設定 */
    private void SetHelpBookElement()
    {
        // The help button stays visible only when the content invite entry for this window exists,
        // is enabled and its help book id resolves; in every other case it is hidden.
        ContentInviteElement? content = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.GuildDedicatedMapMenu);
        if (content != null)
        {
            if (content.Value.isEnable)
            {
                m_helpBookElement = GlobalResources.instance.helpBookData.find(content.Value.help_book_id);
            }
        }
        if (m_helpBookElement == null)
        {
            m_helpBookButton.SetActive(false);
        }
    }

    /** 開始 */
	System.Collections.IEnumerator Start()
	{
		yield return UpdateData();
	}

    /** アイテムクリック通知.
     * @param component 	押されたコライダーオブジェクト */
	public override void OnChildClick (GameObject component)
	{
		switch (component.name)
		{
		case "CloseButton":
			CloseTask();
			break;
			
		case "DPRepairButton":
			StartCoroutine(DPRepairTask(false));
			break;

        case "HelpBookButton":
            OnClickHelpBook();
            break;
		}
	}
	
	/** バックキー押下通知. */
	public override void OnBackKey()
	{
		if (m_isBackKey) {
			CloseTask();
		}
	}

    /** ヘルプ本クリック時に呼ぶ処理 */
    private void OnClickHelpBook()
    {
        if (m_helpBookElement == null)
        {
            return;
        }
        // The menu is hidden while the help content is open and shown again from its close
        // callback, whatever result that callback gets.
        gameObject.SetActive(false);
        HelpContentExec helpContent = HelpContentExec.Create(delegate(bool result) {
            gameObject.SetActive(true);
        }, m_helpBookElement);
    }

    /** 更新 */
	void Update ()
	{
		TimeUpdate();
	}

	/** 専用マップメニューを生成 **/
	public static GuildDedicatedMapMenu Create(int shopNo)
	{
		GameObject obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/GuildDedicatedMap/GuildDedicatedMapMenu");
		// Start runs after this method returns, so UpdateData's filter sees the shop number set
		// here rather than the 0 that Awake assigns.
		m_instance = obj.GetComponent<GuildDedicatedMapMenu>();
		m_instance.m_ShopNo = shopNo;

		return m_instance;
	}

	/** テツ発転送更新 **/
	public void SelectMapTask(int fieldNo, string fieldName, int costDP, int transID)
	{
		// There are three outcomes. Too little DP with a repair item opens the repair menu with
		// its warning kept; too little DP without one shows an OK window; enough DP asks for
		// confirmation.
		if (m_DPCtrl.DP < costDP) {
			if (m_DPCtrl.IsHaveRepairItem) {
				StartCoroutine(DPRepairTask(true));
			} else {
				// メニューを非表示にする.
				gameObject.SetActive(false);

				string titleText 	= StringTable.GetStringTable(StringTable.TableData.GTDEDICATED_MAP_TITLE);
				string bodyText 	= StringTable.GetStringTable(StringTable.TableData.GTDEDICATED_MAP_BODY_DP_LACK);
				System.Action<bool> callBackFunc = delegate(bool dst)
				{
					gameObject.SetActive(true);
				};
				OkWindowExec.Create(callBackFunc, titleText, bodyText);
			}
		} else {
			// メニューを非表示にする.
			CommonUtilBase.SetChildActiveRecursively(gameObject, false);

			string titleText = StringTable.GetStringTable(StringTable.TableData.GTDEDICATED_MAP_TITLE);
			string bodyText1 = string.Format(StringTable.GetStringTable(StringTable.TableData.GTDEDICATED_MAP_BODY_MOVE), fieldName);
			string bodyText2 = m_DPCtrl.GetDPString() + "\n" +  m_DPCtrl.GetRepairTimeString();
			string bodyText3 = string.Format(StringTable.GetStringTable(StringTable.TableData.GTDEDICATED_MAP_BODY_CONSUME_DP), costDP);
			string ok = StringTable.GetStringTable(StringTable.TableData.COM_YES);
			System.Action<bool> callBackFunc	= delegate(bool res)
			{
				if (res)
				{
					ChangeMapTask (fieldNo, transID);
				}else{
					CommonUtilBase.SetChildActiveRecursively(gameObject, true);
                    // Reactivating every child turns the help button back on as well, so it has to
                    // be hidden again when there is no help book.
                    if (m_helpBookElement == null)
                    {
                        m_helpBookButton.SetActive(false);
                    }
				}
			};
			GuildDedicatedMapCheckDialog.Create(callBackFunc, titleText, bodyText1, bodyText2, bodyText3, ok);
		}
	}

	/** DP回復処理 */
	public System.Collections.IEnumerator DPRepairTask(bool isMessage)
	{
		// ウィンドウ非表示.
		gameObject.SetActive(false);
		// 回復アイテム持っていたらDP回復アイテムメニュー.
		if (m_DPCtrl.IsHaveRepairItem) {
			DPRepairItemMenu repairMenu = CommonApiBase.CreateUi("UI Root (2D)", "ui/GuildDedicatedMap/DPRepairItemMenu").GetComponent<DPRepairItemMenu>();
			// When opened from the repair button (isMessage false), the menu's warning text is
			// cleared. When opened from SelectMapTask, it keeps the warning to explain the DP
			// shortage.
			if (!isMessage) {
				repairMenu.SetWarningMessage(string.Empty);
			}
			
			repairMenu.SetBackAction(delegate(bool isUseItem) {
				gameObject.SetActive(true);
				// Data is reloaded only when an item was used, since only then has DP changed.
				if (isUseItem) {
					StartCoroutine(UpdateData());
				}
			});
			
		} else {	// 無かったらメッセージを表示する.
			System.Action<bool> callBackFunc	= delegate(bool dst) 
			{
				gameObject.SetActive(true);
			};
			// OkWindowをだす
			string titleText		= StringTable.GetStringTable(StringTable.TableData.GT_DP_RECOVERY_TITLE);
			string bodyText			= StringTable.GetStringTable(StringTable.TableData.GT_DP_RECOVERY_LACK_ITEM);
			OkWindowExec.Create(callBackFunc, titleText, bodyText);
		}
		yield break;
	}

	/** ポイント / アイテム更新 **/
	private System.Collections.IEnumerator UpdateData()
	{
		CommonUtilBase.CreateConnectDialog();

		// Items are fetched before DP. The list, bars and labels are rebuilt only after both
		// finish, all while the connect dialog is shown.
		yield return m_DPCtrl.UpdateItem();
		yield return m_DPCtrl.UpdateDP();
		GetDungeonListTask();
		CreateBar();
		UpdateLabel();
		CommonUtilBase.DeleteConnectDialog();
	}
	
	// ラベル更新
	private void UpdateLabel()
	{
		m_LeftTitleLabel.text 		= StringTable.GetStringTable(StringTable.TableData.GTDEDICATED_MAP_LEFT_TITLE);
		m_RightTitleLabel.text 		= StringTable.GetStringTable(StringTable.TableData.GTDEDICATED_MAP_RIGHT_TITLE);
		m_MessageLabel.text 		= StringTable.GetStringTable(StringTable.TableData.GTDEDICATED_MAP_DP_MESSAGE);
		m_DPRepairButtonLabel.text 	= StringTable.GetStringTable(StringTable.TableData.GTDEDICATED_MAP_DP_REPAIR_BUTTON);
		m_CloseButtonLabel.text 	= StringTable.GetStringTable(StringTable.TableData.COM_CLOSE);
		
		m_DPLabel.text = m_DPCtrl.GetDPString();
		m_DPRepairTimeLabel.text = m_DPCtrl.GetRepairTimeString();
		// A greyed repair button also has its collider off, so it cannot be clicked while DP is
		// full.
		SetDPRepairButtonEnabled(!m_DPCtrl.IsDPMax);
	}
	
	/** DP回復ボタンのActive設定 */
	private void SetDPRepairButtonEnabled(bool enable)
	{
		if (enable) {
			// 白色
			m_DPRepairButtonLabel.color  = Color.white;
			m_DPRepairButtonSprite.color = Color.white;
			// The collider sits on the label's parent, which is the button object itself.
			m_DPRepairButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
		} else {
			// 灰色
			m_DPRepairButtonLabel.color  = Color.gray;
			m_DPRepairButtonSprite.color = Color.gray;
			m_DPRepairButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
		}
	}

	/** ダンジョンのリスト取得 */
	private void GetDungeonListTask()
	{
		MainTowerTransportElement[] transportElements = GlobalResources.instance.mainTowerTransportData.elements;
		m_TransportList.Clear();
		foreach (MainTowerTransportElement transportElement in transportElements) 
		{
			// A shop number of 0 matches nothing, so a normal map shows an empty list. Example:
			// shop 3 with elements whose shop_no is 3, 5 and 3 gives two bars.
			if( m_ShopNo != 0 && transportElement.shop_no == m_ShopNo )
			{
				m_TransportList.Add(transportElement);
			}
		}
	}

	/// <summary> 残り時間等を更新 </summary>
	public void TimeUpdate()
	{
		m_DPLabel.text = m_DPCtrl.GetDPString();
		m_DPRepairTimeLabel.text = m_DPCtrl.GetRepairTimeString();
		// With no countdown left, the labels are still refreshed but no re-sync is scheduled.
		if (m_DPCtrl.RepairTime.TotalMilliseconds <= 0) {
			return;
		}
		
		// 時間同期.
		m_SyncTimeInterval -= Time.deltaTime;
		if (m_DPCtrl.RepairTime.TotalMilliseconds <= 0 || m_SyncTimeInterval <= 0) {
			m_SyncTimeInterval = SYNC_TIME;
			StartCoroutine(m_DPCtrl.UpdateDP());
		}
	}

	/// <summary> バーを生成・セット. </summary>
	private void CreateBar()
	{
		foreach (GuildDedicatedMapMenuBar oldBar in m_BarList)
		{
			// Unity's overloaded null check skips bars whose objects were already destroyed.
			if( null != oldBar )
			{
				// DestroyImmediate removes old bars at once, so Reposition below lays out only the
				// new ones.
				GameObject.DestroyImmediate(oldBar.gameObject);
			}
		}
		m_BarList.Clear();

		foreach (MainTowerTransportElement element in m_TransportList)
		{
			// バーを生成し配置する.
			GameObject target = CommonApiBase.CreatePreUI( m_BarPrefab, m_BarGrid.transform );
			if( null != target )
			{
				// セットする.
				GuildDedicatedMapMenuBar bar = target.GetComponent<GuildDedicatedMapMenuBar>();
				if( null != bar )
				{
					// スクロールパネルの下にくるオブジェクトにスクロール管理スクリプトを付与.
					UIDragPanelContents panel = target.AddComponent<UIDragPanelContents>();
					panel.draggablePanel = m_DraggablePanel;
					
					// 変数を保持しておく.
					bar.SetClickAction( delegate(GameObject selectBarObject) {
						// Values are read back from the clicked bar's component rather than
						// captured from element, so the handler uses whatever the bar holds when
						// clicked.
						GuildDedicatedMapMenuBar barScript = selectBarObject.GetComponent<GuildDedicatedMapMenuBar>();
						SelectMapTask(barScript.FieldNo, barScript.DungeonName, barScript.CostDP, barScript.TransID);
					} );
					bar.DungeonName 			= element.name;
					bar.FieldNo 				= element.mapId;
					bar.CostDP 					= element.cost_dp;
                    bar.TransID                 = element.transportId;
					
					m_BarList.Add (bar);
				}
			}
		}
		
		m_BarGrid.Reposition();

		// The focus list is rebuilt because the bars it held were just replaced.
		m_FocusCom.SetParts(GetFocusObjList(), false);
	}

	/// <summary> 専用マップメニューを閉じる. </summary>
	private void CloseTask()
	{
		m_instance = null;
		GameObject.DestroyImmediate(gameObject);
	}

	// マップ切り替え時に呼ぶ処理.
	private void ChangeMapTask(int fieldNo, int transID)
	{
        CommonApi.MainTowerTransportStart(delegate(ServerApiResult result) {
			// Any result except SERVER_DEBUGGER shows an OK window, and dismissing it closes this
			// menu.
			if( result != ServerApiResult.SERVER_DEBUGGER )
			{
				System.Action<bool> callBackFunc	= delegate(bool res)
				{
					CloseTask();
				};
				// OkWindowをだす
				string titleText		= StringTable.GetStringTable(StringTable.TableData.GT_ITEM_SEND_TITLE);
				string bodyText			= StringTable.GetStringTable(StringTable.TableData.GT_CURRENT_POSITION_WARP);	// 現在の位置と同じ場所にワープしようとしました.

				OkWindowExec.Create(callBackFunc, titleText, bodyText);
			}
        }, transID, this);
	}

	/// <summary> フォーカスセット. </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		// The cancel key moves the cursor onto the close button instead of closing the menu.
		m_FocusCom.onCancelKeyAction = () =>
		{
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary> フォーカスリスト取得. </summary>
	private List<GameObject> GetFocusObjList()
	{
		// Focus order is the repair button, then the close button, then the bars in list order.
		List<GameObject> focusObjList = new List<GameObject>();
		focusObjList.Add(m_DPRepairButtonObj);
		focusObjList.Add(m_CloseButtonLabel.transform.parent.gameObject);
		foreach(GuildDedicatedMapMenuBar bar in m_BarList)
		{
			focusObjList.Add(bar.gameObject);
		}

		return focusObjList;
	}
}
