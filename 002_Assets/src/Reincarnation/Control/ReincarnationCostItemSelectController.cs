/*
 * Runs a dialog that lets the player spend extra cost items to lower the money needed for
 * reincarnation. Create adds the component to a new GameObject, and Awake loads how much money
 * each item removes. SetInfo must then supply the level cost, the item, the held bag and a
 * starting count before Start builds the window. Each count change recomputes the money and items
 * needed. Enter reports the chosen count through GetAdditionalCostItemNum and then raises
 * OnClose(false), Cancel raises OnClose(false), and a return from the shop raises OnClose(true);
 * closing destroys both the window and this object.
 */
using UnityEngine;
using System;
using Reincarnation.UI;

namespace Reincarnation.Control{
	public class ReincarnationCostItemSelectController : MonoBehaviour{
		/// <summary>
		/// Both events start with an empty handler, so they can be invoked when nothing has
		/// subscribed.
		/// </summary>
		public event Action<int> GetAdditionalCostItemNum = delegate(int num) {};
		public event Action<bool> OnClose = delegate(bool result) {};

		private ReincarnationCostItemSelectWindow costItemSelectWindow;

		private ReincarnationLevelCostElement levelcostElement;
		private ItemElement costItemElement;
		private InventoryListResponsePacket.Bag bag;
		/// <summary>
		/// Money removed from the price per cost item; it is nullable because the constant lookup
		/// can fail.
		/// </summary>
		private int? reduceUnit;
		/// <summary>
		/// Current item count, seeded by SetInfo and overwritten on every count change, so Enter
		/// reports the last value shown.
		/// </summary>
		private int useItemNum;

		/// <summary>
		/// 生成処理
		/// </summary>
		public static ReincarnationCostItemSelectController Create(){
			GameObject obj = new GameObject("ReincarnationCostItemSelectController");
			return obj.AddComponent<ReincarnationCostItemSelectController> ();
		}

		void Awake(){
			reduceUnit = GlobalResources.instance.constData.GetIntValueTry (GameConstants.REINCARNATION_REDUCE_UNIT);
			// When the constant is missing, 500000 per item is used, so reduceUnit.Value is set
			// before Start reads it.
			if (!reduceUnit.HasValue) {
				reduceUnit = 500000;
			}
		}

		/// <summary>
		/// Must be called in the same frame as Create, before Start, because
		/// SetupCostItemSelectWindow reads every field set here.
		/// </summary>
		public void SetInfo(ReincarnationLevelCostElement _levelCostEle,ItemElement _costItemEle,InventoryListResponsePacket.Bag _bag,int _useItemNum){
			levelcostElement = _levelCostEle;
			costItemElement = _costItemEle;
			bag = _bag;
			useItemNum = _useItemNum;
		}


		void Start(){
			SetupCostItemSelectWindow ();
		}

		/// <summary>
		/// アイテム使用数選択Windowの設定処理
		/// </summary>
		private void SetupCostItemSelectWindow(){
			// The window and its handlers are built only once, while the count limits below are
			// recomputed on every call.
			if (costItemSelectWindow == null) {
				costItemSelectWindow = ReincarnationCostItemSelectWindow.Create ();
				costItemSelectWindow.EnterButtonLabel = StringTable.GetStringTable (11);
				costItemSelectWindow.CancelButtonLabel = StringTable.GetStringTable (2);
				costItemSelectWindow.ShopButtonLabel = string.Format (StringTable.GetStringTable (5378UL), costItemElement.jpName);
				costItemSelectWindow.TitleLabel = StringTable.GetStringTable (5381);
				costItemSelectWindow.TitleNeedMoneyLabel = StringTable.GetStringTable (5384);
				costItemSelectWindow.TitleNeedCostItemLabel = string.Format (StringTable.GetStringTable (5385), costItemElement.jpName);
				costItemSelectWindow.TitleCountInputLabel = StringTable.GetStringTable (5383);

				// A bag with item number 0 means the player holds none of the item, so the bar
				// shows the master item data instead.
				if (bag.itemNo != 0) {
					costItemSelectWindow.CostItemBar.SetItemInfo (bag);
				} else {
					costItemSelectWindow.CostItemBar.SetItemInfo (costItemElement);
				}
				costItemSelectWindow.CostItemBar.ParamLabel.text = string.Format (StringTable.GetStringTable (5382), costItemElement.jpName, reduceUnit.Value);

				//ボタンイベント関連付け
				costItemSelectWindow.OnEnterButtonClick += () => {
					GetAdditionalCostItemNum(useItemNum);
				};
				costItemSelectWindow.OnEnterButtonClick += () => {
					CloseTask(false);
				};
				costItemSelectWindow.OnCancelButtonClick += () => {
					CloseTask(false);
				};
				costItemSelectWindow.OnShopButtonClick += () => {
					OpenAcShop();
				};
				costItemSelectWindow.CountInputCtrl.CountChangeFunc = OnChangeCostItemNum;
			}

			costItemSelectWindow.CountInputCtrl.MinCnt = 0;
			// Example: cost_money 1,200,000 with reduceUnit 500,000 gives Ceiling(2.4) = 3, the
			// count that brings the money to zero.
			int moneySetCnt = (int)Math.Ceiling ((double)levelcostElement.cost_money / reduceUnit.Value);
			// Items held beyond those the level already consumes: 5 held with cost_item_num 1
			// gives 4.
			int itemSetCnt = bag.itemCount - levelcostElement.cost_item_num;
			// The upper limit is the smaller of the two, here Min(3, 4) = 3, and it is clamped to
			// 0 when the player holds fewer items than the base cost.
			costItemSelectWindow.CountInputCtrl.MaxCnt = Mathf.Max(Mathf.Min(moneySetCnt,itemSetCnt),0);
			costItemSelectWindow.CountInputCtrl.NowCnt = useItemNum;

			UpdateUseCostItemNum (useItemNum);
		}

		/// <summary>
		/// アイテム使用数変更イベント
		/// </summary>
		/// <param name="num">Number.</param>
		private void OnChangeCostItemNum(int num){
			UpdateUseCostItemNum(num);
		}

		/// <summary>
		/// アイテム使用数更新処理
		/// </summary>
		/// <param name="num">Number.</param>
		private void UpdateUseCostItemNum(int num){
			// Example: cost_money 1,200,000, reduceUnit 500,000 and num 2 give 200,000; num 3
			// would give -300,000 and is clamped to 0. The item label shows the base count plus
			// the extra count, here 1 + 2 = 3.
			int needMoney = Mathf.Max(levelcostElement.cost_money - reduceUnit.Value * num,0);
			useItemNum = num;
			costItemSelectWindow.NeedMoneyLabel = string.Format (StringTable.GetStringTable (2043), needMoney);
			costItemSelectWindow.NeedCostItemLabel = string.Format(StringTable.GetStringTable(5386), levelcostElement.cost_item_num+num);
		}

		/// <summary>
		/// AC課金への店舗を開く
		/// </summary>
		private void OpenAcShop(){
			// While the shop is open the window is only hidden, not destroyed; when the shop calls
			// back, the whole dialog closes with OnClose(true).
			PaidShop.PaidShopManager.Create(res => {
				CloseTask(true);
			},PaidShop.PaidShopCategory.Shop,costItemElement.itemNo);
			if (costItemSelectWindow != null) {
				costItemSelectWindow.gameObject.SetActive (false);
			}
		}

		/// <summary>
		/// 終了task
		/// </summary>
		private void CloseTask(bool isFinish){
			// Listeners are notified before anything is destroyed.
			OnClose.Invoke (isFinish);
			if (costItemSelectWindow) {
				UnityEngine.Object.Destroy (costItemSelectWindow.gameObject);
				costItemSelectWindow = null;
			}
			UnityEngine.Object.Destroy (gameObject);
		}

	}
}
