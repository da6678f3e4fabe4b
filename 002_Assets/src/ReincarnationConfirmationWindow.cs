/*
 * Shows the reincarnation requirements and enables the OK button only when every shown condition
 * passes. The manager calls CanDoReincarnation to refresh player status and then runs
 * CheckCondition. CheckCondition totals the unlocked cost items in bag and garage, looks up the
 * trigger for the current reincarnation count and asks the server whether that trigger's quest is
 * cleared, then fills in each condition row. OK asks the manager to run the reincarnation with no
 * extra items. Back and the back key return to the manager's main window, and Shop hides this
 * window and closes the manager when the shop returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReincarnationConfirmationWindow : UiPanelControl
{
	#region SerializeField
	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UILabel m_descLabel;

	[SerializeField]
	private UILabel m_conditionTitleLabel;

	[SerializeField]
	private UILabel m_okButtonLabel;

	[SerializeField]
	private UISprite m_okButtonSpirte;

	[SerializeField]
	private UILabel m_shopButtonLabel;

	[SerializeField]
	private BoxCollider m_okButtonCollider;

	[SerializeField]
	private UILabel m_cancelButtonLabel;

	[SerializeField]
	private UILabel[] m_conditionDescLabels;

	[SerializeField]
	private UILabel[] m_conditionResultLabels;
	#endregion

	private ReincarnationManager m_mane;
	/// <summary>
	/// Must be set before any click, because every button handler goes through the manager.
	/// </summary>
	public ReincarnationManager Manager
	{
		set
		{
			this.m_mane = value;
			return;
		}
	}


	/// <summary>
	/// Master data for the cost item, found in Awake from the item number stored in constant data.
	/// </summary>
	private ItemElement m_costItemEle;

	/// <summary>
	/// Cost row for the level chosen in CheckReincarnationCondition; it is empty until that method
	/// has run.
	/// </summary>
	private ReincarnationLevelCostElement m_levelCostElement;

	//ターゲットとなるクエストをクリアしてるか
	private bool isClearedTargetQuest;

	private ReincarnationTriggerElement m_triggerElement;

	// カウント可能な未施錠の消費アイテム情報
	private InventoryListResponsePacket.Bag haveConstItem;

	protected override void Awake ()
	{
		base.Awake ();
		// The item number is parsed from the first value of the constant entry.
		var costItemdefine = GlobalResources.instance.constData.Find (GameConstants.REINCARNATION_COST_ITEM_NO);
		if(costItemdefine != null){
			m_costItemEle = GlobalResources.instance.itemData.find(int.Parse(costItemdefine.value[0]));
		}
		// Labels get placeholder text right away, so the window has text before the server checks
		// run.
		SetText ();
		SetFocus ();
	}

	/// <summary>
	/// テキスト設定
	/// </summary>
	private void SetText()
	{
		this.m_titleLabel.text = StringTable.GetStringTable(5351UL);
		this.m_descLabel.text = StringTable.GetStringTable(5360UL);
		this.m_conditionTitleLabel.text = StringTable.GetStringTable(5361UL);
		this.m_okButtonLabel.text = StringTable.GetStringTable(5365UL);
		this.m_cancelButtonLabel.text = StringTable.GetStringTable(1UL);
		this.m_shopButtonLabel.text = string.Format (StringTable.GetStringTable (5378UL), m_costItemEle.jpName);

		// Condition rows start with 0 or empty arguments, and CheckReincarnationCondition fills in
		// the real values.
		this.m_conditionDescLabels[0].text = string.Format(StringTable.GetStringTable(5362UL), 0);
		this.m_conditionDescLabels[1].text = string.Format(StringTable.GetStringTable(5363UL), 0);
		this.m_conditionDescLabels[2].text = string.Format(StringTable.GetStringTable(5364UL), 0);
		this.m_conditionDescLabels[3].text = string.Format(StringTable.GetStringTable(5377UL), string.Empty, 0);
		// Every result label starts with the same text, and the checks below overwrite a label
		// only when its condition fails.
		for (var j = 0; j < this.m_conditionResultLabels.Length; j++)
		{
			this.m_conditionResultLabels[j].text = StringTable.GetStringTable(11UL);
		}
		return;
	}


	/// <summary>
	/// 転生可能か
	/// </summary>
	public IEnumerator CanDoReincarnation(Action<bool> canRein){
		// 最新のステータスを取得
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(delegate(ChrStatResponsePacket obj)
		            {
					// Stores the fresh status, so the later condition checks read the current
					// level, money and reincarnation count.
					PlayerController.inst.playerStatus.UpdateStatus(obj);
					},
		            new ChrStatRequestPacket());
		//判定
		canRein(true);
	}

	/// <summary>
	/// 転生条件チェック
	/// </summary>
	public IEnumerator CheckCondition(Action res)
	{
		PlayerStatus status = PlayerController.inst.playerStatus;

		#region 未施錠のコストアイテム取得
		// Stays null when the cost item is not in the bag; otherwise the first matching entry is
		// taken.
		InventoryListResponsePacket.Bag? bagCostItem = null;
		yield return CommonApi.GetInventoryItemListStart(delegate(InventoryListResponsePacket obj) {
			var array = obj.inBag;
			var index = Array.FindIndex(array, item => item.itemNo == m_costItemEle.itemNo);
			bagCostItem = (index >= 0) ? array[index] : default(InventoryListResponsePacket.Bag?);
		});
		InventoryListResponsePacket.Bag? garageCostItem = null;
		// The garage is searched the same way as the bag.
		yield return CommonApi.ListupGarageStart(delegate(InventoryListResponsePacket.Bag[] arg1, int arg2) {
			var array = arg1;
			var index = Array.FindIndex(array, item => item.itemNo == m_costItemEle.itemNo);
			garageCostItem = (index >= 0) ? array[index] : default(InventoryListResponsePacket.Bag?);
		});

		// Reset on every run, so the total from an earlier check does not carry over.
		haveConstItem = default(InventoryListResponsePacket.Bag);
		// カウントしない施錠アイテムは除く
		if(bagCostItem != null) {
			// Locked stacks are not counted. Example: 3 unlocked in the bag plus 2 unlocked in the
			// garage gives 5; 3 locked in the bag plus 2 unlocked in the garage gives 2, taken
			// from the garage entry alone.
			if(!bagCostItem.Value.locked) {
				haveConstItem = bagCostItem.Value;
			}
		}
		if(garageCostItem != null) {
			if(!garageCostItem.Value.locked) {
				// Item number 0 means no unlocked bag stack was taken, so the garage entry is
				// copied instead of added.
				if(haveConstItem.itemNo != 0) {
					haveConstItem.itemCount += garageCostItem.Value.itemCount;
				} else {
					haveConstItem = garageCostItem.Value;
				}
			}
		}
		#endregion

		// The trigger row is keyed by how many times the player has already reincarnated.
		m_triggerElement = GlobalResources.instance.reincarnationTriggerData.find(status.reincarnationCount);
		if(m_triggerElement != null){
			// クエストの確認
			yield return CommonApi.QuestClearCheckStart (delegate(int _result) {
				// Only a server result of 16 sets the flag to true; without a trigger row the flag
				// keeps its previous value.
				isClearedTargetQuest = _result == 16;
			}, m_triggerElement.quest_no);
		}

		//判定
		CheckReincarnationCondition ();
		// The callback runs only after every check has written its labels.
		res ();
	}

	/// <summary>
	/// 転生条件判定チェック
	/// </summary>
	private void CheckReincarnationCondition ()
	{
		// Labels are reset first because each check writes its result label only on failure, so a
		// stale failure mark would otherwise stay.
		SetText ();
		// Conditions are combined with &=, so every check still runs and labels its own row even
		// after an earlier one fails.
		bool allok = true;
		PlayerStatus status = PlayerController.inst.playerStatus;
		//転生条件（下限レベル）
		this.m_conditionDescLabels[0].text = string.Format(StringTable.GetStringTable(5362UL), m_triggerElement.lower_limit_lv);
		allok &= IsReincarnationLevel (status.level,m_triggerElement.lower_limit_lv);
		//転生条件（想定クエストクリア）
		var questEle = GlobalResources.instance.questData.find (m_triggerElement.quest_no);
		// If the quest is missing from master data, the row shows an empty name.
		this.m_conditionDescLabels[1].text = string.Format(StringTable.GetStringTable(5363UL), (questEle != null)?questEle.quest_name : string.Empty);
		allok &= IsClearedTargetQuest (isClearedTargetQuest);

		//消費ゲーム内通貨
		int costMoneyLv = (status.level >= m_triggerElement.lower_limit_lv)?status.level:m_triggerElement.lower_limit_lv;
		// The cost level is the higher of the player's level and the trigger's minimum, so a level
		// 80 player facing a minimum of 100 is charged the level 100 cost.
		m_levelCostElement = GlobalResources.instance.reincarnationLevelCostData.find (costMoneyLv);
		// The formatted money text is nested inside the condition text.
		this.m_conditionDescLabels[2].text = string.Format(StringTable.GetStringTable(5364UL), string.Format(StringTable.GetStringTable(2043u), m_levelCostElement.cost_money));
		allok &= HasCostMoney (status.money, m_levelCostElement.cost_money);
		//消費アイテム
		if (m_costItemEle != null) {
			this.m_conditionDescLabels [3].text = string.Format (StringTable.GetStringTable (5377UL), m_costItemEle.jpName, m_levelCostElement.cost_item_num);
			allok &= HasCostItem (m_levelCostElement.cost_item_num);
		}
		// The shop button is hidden when the platform setting ignores the paid shop or when this
		// level needs no cost items.
		if(AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop || m_levelCostElement.cost_item_num == 0){
			m_shopButtonLabel.transform.parent.gameObject.SetActive (false);
		}

		ChangeEnableOKButton (allok);
	}

	/// <summary>
	/// 転生レベル下限に達しているか
	/// </summary>
	/// <returns><c>true</c>, if reincarnation level was ised, <c>false</c> otherwise.</returns>
	/// <param name="noewLevel">Noew level.</param>
	/// <param name="needLowLevel">Need low level.</param>
	private bool IsReincarnationLevel(int noewLevel,int needLowLevel){
		// Each check writes failure text only into its own row: 0 for level, 1 for quest, 2 for
		// money and 3 for items.
		if (noewLevel < needLowLevel) {
			m_conditionResultLabels[0].text = StringTable.GetStringTable(5366UL);
			return false;
		}
		return true;
	}

	/// <summary>
	/// 転生条件クエストをクリアしているか
	/// </summary>
	/// <returns><c>true</c>, if cleared target quest was ised, <c>false</c> otherwise.</returns>
	/// <param name="cleared">If set to <c>true</c> cleared.</param>
	private bool IsClearedTargetQuest(bool cleared){
		if (!cleared) {
			m_conditionResultLabels[1].text = StringTable.GetStringTable(5366UL);
			return false;
		}
		return true;
	}
	/// <summary>
	/// ゲーム内通貨（お金）が足りてるか
	/// </summary>
	/// <returns><c>true</c>, if cost money was hased, <c>false</c> otherwise.</returns>
	/// <param name="haveMoney">Have money.</param>
	/// <param name="costMoney">Cost money.</param>
	private bool HasCostMoney(int haveMoney,int costMoney){
		if (haveMoney < costMoney) {
			m_conditionResultLabels[2].text = StringTable.GetStringTable (5366UL);
			return false;
		}
		return true;
	}
	/// <summary>
	/// 消費アイテムが足りてるか
	/// </summary>
	/// <returns><c>true</c>, if enough cost items are held, <c>false</c> otherwise.</returns>
	/// <param name="needItemNum">Need item num.</param>
	private bool HasCostItem(int needItemNum){
		// A level that needs no items passes even if the player holds none.
		if (needItemNum == 0)
		{
			return true;
		}
		// Item number 0 is the default value left when no unlocked stack was found.
		if (haveConstItem.itemNo == 0) {
			m_conditionResultLabels[3].text = StringTable.GetStringTable (5366UL);
			return false;
		}
		if (haveConstItem.itemCount < needItemNum) {
			m_conditionResultLabels[3].text = StringTable.GetStringTable (5366UL);
			return false;
		}
		return true;
	}

	/// <summary>
	/// 転生執り行いtask
	/// </summary>
	/// <returns>The exce.</returns>
	private IEnumerator TaskExce(){
		// This window offers no count choice, so the manager is told to spend no extra cost items
		// before it executes.
		m_mane.UseCostItemNum = 0;
		this.m_mane.ReincarnationExc ();
		yield break;
	}

	/// <summary>
	/// OKボタンの使用可否
	/// </summary>
	/// <param name="isActive">If set to <c>true</c> is active.</param>
	private void ChangeEnableOKButton(bool isActive){
		// Gray colouring plus a disabled collider makes the button look disabled and stop taking
		// clicks.
		var We = Color.gray;
		if (isActive) {
			We = Color.white;
		} 

		this.m_okButtonSpirte.color = We;
		this.m_okButtonLabel.color = We;
		this.m_okButtonCollider.enabled = isActive;
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "OKButton":
			// The coroutine runs on the manager, because the manager hides this window during
			// execution and Unity stops coroutines on a deactivated GameObject.
			m_mane.StartCoroutine (TaskExce());
			break;
		case "BackButton":
			this.m_mane.ChangeReincarnationWindow();
			break;
		case "ShopButton":
			OepnAcShop();
			break;
		}
	}

	public override void OnBackKey()
	{
		m_mane.ChangeReincarnationWindow ();
	}

	/// <summary>
	/// AC課金への店舗を開く
	/// </summary>
	private void OepnAcShop(){
		// Hides itself first; when the shop calls back, the manager closes every reincarnation
		// window.
		this.gameObject.SetActive (false);
		// Item number 0 is passed when no cost item master data was found.
		PaidShop.PaidShopManager.Create (delegate(GameConstants.WindowResult res) {
			this.m_mane.Close();
		}, PaidShop.PaidShopCategory.Shop , (m_costItemEle != null) ? m_costItemEle.itemNo : 0);
	}

	private void SetFocus(){
		// Focus order follows this array: shop, OK, then cancel.
		var objs = new GameObject[]{
			m_shopButtonLabel.transform.parent.gameObject,
			m_okButtonLabel.transform.parent.gameObject,
			m_cancelButtonLabel.transform.parent.gameObject
		};
		UIFocusableComponent.CreateAndSetFocus(
			objs,
			UIFocusableComponent.OperationMode.Cursor,
			this.gameObject);
	}
}
