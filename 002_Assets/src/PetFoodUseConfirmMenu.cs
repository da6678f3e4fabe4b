/*
 * Shows a confirmation panel that lists the items to be fed to a pet, with a bar previewing the
 * level the given exp would reach. Create builds the prefab and stores the callback, mode and item
 * list. Init then sets the texts for the mode, builds the name list, fills the bar and sets focus.
 * In NormalConfirm, OK sends the items to the server for StatusWindowManager's current pet,
 * reloads that pet's data and shows a before/after result window. In LockConfirm, OK only reports
 * OK. Cancel and the back key report CANCEL.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ペットフードの使用確認メニュー
/// </summary>
public class PetFoodUseConfirmMenu : UiPanelControl
{
	/// <summary>
	/// モード
	/// </summary>
	public enum Mode
	{
		NormalConfirm,		// 通常の確認メニュー
		LockConfirm,        // ロックの確認メニュー
	}

	// バー
	[SerializeField] private SynthesisPetBar barEnhancePet;
	// タイトルラベル
	[SerializeField] private UILabel m_TitleLabel;
	// メッセージラベル2
	[SerializeField] private UILabel m_MsgLabel2;
	// Expのオブジェクト名ラベル
	[SerializeField] private UILabel m_ExpNameLabel;
	// Expの値ラベル
	[SerializeField] private UILabel m_ExpValLabel;
	// OKボタンラベル
	[SerializeField] private UILabel m_OKButtonLabel;
	// キャンセルボタンラベル
	[SerializeField] private UILabel m_CancelButtonLabel;
	// 名前一覧パネル
	[SerializeField] private ItemDescPanel m_NameListPanel;
	// 使用OKスプライト
	[SerializeField] private UISprite m_OKSprite;
    //アンダーラインスプライト
    [SerializeField] private UISprite m_UnderLine;
	// 使用するアイテムリスト
	private List<InventoryListResponsePacket.Bag> m_UseItemList;

	// モード
	public Mode MenuMode { get; set; }
	// 終了時のコールバック
	public System.Action<GameConstants.WindowResult> CallBack { get; set; }
	
	protected override void Awake()
	{
		base.Awake();

		// Awake starts with an empty list so iteration works even without Create; Create then
		// replaces it with the caller's list.
		m_UseItemList = new List<InventoryListResponsePacket.Bag>();
	}

	/// <summary>
	/// オブジェクト生成
	/// </summary>
	/// <returns>生成したオブジェクト</returns>
	/// <param name="callBack">終了時のコールバック</param>
	/// <param name="mode">表示モード</param>
	/// <param name="useItemList">使用するアイテムリスト</param>
	/// <param name="petData">対象のペットデータ</param>
	/// <param name="exp">EXP</param>
	public static PetFoodUseConfirmMenu Create(System.Action<GameConstants.WindowResult> callBack, PetFoodUseConfirmMenu.Mode mode,
		List<InventoryListResponsePacket.Bag> useItemList, PetData petData, int exp)
	{
		PetFoodUseConfirmMenu menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PetWindow/PetFoodUseConfirmMenu").GetComponent<PetFoodUseConfirmMenu>();
		menu.CallBack = callBack;
		menu.MenuMode = mode;
		// Only the reference is stored, so the caller's list is what ClickOKTask later turns into
		// the request.
		menu.m_UseItemList = useItemList;
		// Init must run after MenuMode is set, because SetText picks its texts by mode.
		menu.Init(petData, exp);

		return menu;
	}

	/// <summary>
	/// 生成後の設定
	/// </summary>
	/// <param name="petData">対象のペットデータ</param>
	/// <param name="exp">EXP</param>
	public void Init(PetData petData, int exp)
	{
		SetText();
		CreateList();
		barEnhancePet.PetData = petData;
		// The same exp drives the bar preview and the label; 150 is shown as "150 Exp". In lock
		// mode the label is disabled, so only the bar reflects it.
		barEnhancePet.CalculateSynthesisLv(exp);
		m_ExpValLabel.text = string.Format("{0} Exp", exp);
		SetFocus();
	}

	/// <summary>
	/// テキストのセット
	/// </summary>
	private void SetText()
	{
		if (MenuMode == Mode.NormalConfirm)
		{
			m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Feed_Confirm);
			m_ExpNameLabel.text = StringTable.GetStringTable(StringTable.TableData.Feeding_Exp);
			m_ExpValLabel.enabled = true;
			m_MsgLabel2.text = StringTable.GetStringTable(StringTable.TableData.Feed_Confirm_Msg2);
			m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Feed_Confirm_Feed);
			m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Feed_Confirm_Cancel);
		}
		else
		{
			m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PetFood_Lock_Title);
			// Lock mode hides the exp name, the exp value and the underline, but keeps the same OK
			// and cancel texts as normal mode.
			m_ExpNameLabel.enabled = false;
			m_ExpValLabel.enabled = false;
			m_MsgLabel2.text = StringTable.GetStringTable(StringTable.TableData.PetFood_Lock_Confirm_Msg2);
			m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Feed_Confirm_Feed);
			m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Feed_Confirm_Cancel);
            m_UnderLine.enabled = false;
		}
	}

	/// <summary>
	/// リスト生成
	/// </summary>
	private void CreateList()
	{
		// The text is cleared first so repeated calls do not append. Each bag adds one line, so a
		// bag with count 3 adds "<name>x3" and a newline; two bags with the same itemNo give two
		// lines.
		m_NameListPanel.DescText = string.Empty;
		foreach (InventoryListResponsePacket.Bag bagVal in m_UseItemList)
		{
			ItemElement item = GlobalResources.instance.itemData.find(bagVal.itemNo);
			m_NameListPanel.DescText += string.Format("{0}x{1}\n", item.jpName, bagVal.itemCount);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		// Dispatch is by GameObject name, so the buttons must be named exactly "OKButton" and
		// "CancelButton".
		case "OKButton":
			ClickOK();
			break;
		case "CancelButton":
			ClickCancel();
			break;
		}
	}

	/// <summary>
	/// バックキー押下
	/// </summary>
	public override void OnBackKey()
	{
		// While the connecting dialog exists, the back key does nothing, so cancel cannot fire
		// during the feed request.
		if (ConnectingDialogBase.IsExist) return;
		this.ClickCancel();
	}

	/// <summary>
	/// OK押下
	/// </summary>
	private void ClickOK()
	{
		if (this.MenuMode == Mode.NormalConfirm)
		{
			// 通常時の場合
			StatusWindowManager.Inst.StartCoroutine(ClickOKTask());
		}
		else
		{
			// ロック機能の場合
			this.CallBack.Invoke(GameConstants.WindowResult.OK);
		}
	}

	/// <summary>
	/// OK押下
	/// </summary>
	private IEnumerator ClickOKTask()
	{

		List<MinimumItemInfo> itemList = new List<MinimumItemInfo>();
		// Each bag becomes one MinimumItemInfo carrying its unique id, item number and count.
		foreach (InventoryListResponsePacket.Bag bagVal in m_UseItemList)
		{
			MinimumItemInfo minimumItemInfo;
			minimumItemInfo = new MinimumItemInfo();
			minimumItemInfo.item_uid = bagVal.itemUniqueNo;
			minimumItemInfo.item_no = bagVal.itemNo;
			minimumItemInfo.item_amount = bagVal.itemCount;
			itemList.Add(minimumItemInfo);
		}

		// The result starts as ApiError, so if the callback never assigns it, the failure branch
		// runs.
		ServerApiResult result = ServerApiResult.ApiError;
        // コネクトダイアログ表示
        CommonUtilBase.CreateConnectDialog();

        // 通信
        yield return CommonApi.PetFeedStart(delegate(ServerApiResult res)
        {
            // The callback only records the result; the decision is made after the request
            // finishes.
            result = res;
        }, StatusWindowManager.Inst.TakingPetData.Value.pet_uid, itemList.ToArray()); ;    //目的のアイテムをペットに食わせる。 

        // コネクトダイアログ削除
        CommonUtilBase.DeleteConnectDialog();

		if (result == ServerApiResult.GAMEAPIRESULT_OK)
		{
            // The data is read before GetPetInfo reloads it, so the result window can compare old
            // and new values.
            PetData beforeData = StatusWindowManager.Inst.TakingPetData.Value;
			// パラメーターの取得
			yield return StatusWindowManager.Inst.StartCoroutine(StatusWindowManager.Inst.GetPetInfo());
            PetData afterData = StatusWindowManager.Inst.TakingPetData.Value;

            // 合成を閉じる
            this.gameObject.SetActive(false);

            // 結果表示
            PetSynthesisResultWindow.Create(delegate (GameConstants.WindowResult res)
            {
                // The result window's own result is ignored; the caller always receives OK.
                this.CallBack.Invoke(GameConstants.WindowResult.OK);
            }, beforeData, afterData, false);
		}
		else
		{
			// Any result other than GAMEAPIRESULT_OK shows a message window, and OK is still
			// reported to the callback once it is dismissed.
			this.gameObject.SetActive(false);
			OkWindowExec.Create(delegate(bool res)
			{
				this.CallBack.Invoke(GameConstants.WindowResult.OK);
			}, StringTable.GetStringTable(StringTable.TableData.PetFoode_Empty_Msg1), StringTable.GetStringTable(StringTable.TableData.PetFoode_Empty_Msg2));
		}
		yield break;
	}

	/// <summary>
	/// キャンセル押下
	/// </summary>
	private void ClickCancel()
	{
		this.CallBack.Invoke(GameConstants.WindowResult.CANCEL);
	}

	/// <summary>
	/// フォーカスの設定
	/// </summary>
	private void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}

	/// <summary>
	/// フォーカスリストの取得
	/// </summary>
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> outList = new List<GameObject>();
		outList.AddRange(m_NameListPanel.GetFocusObjList());
		// The labels' parents are the button objects, so focus lands on the buttons after the name
		// list entries.
		outList.Add(m_OKButtonLabel.transform.parent.gameObject);
		outList.Add(m_CancelButtonLabel.transform.parent.gameObject);

		return outList;
	}
}
