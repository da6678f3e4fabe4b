/*
 * Lets the player pick a crystal quantity from bars built out of constant data, shows what it
 * costs in money and buys it after a yes/no confirmation. Awake creates two helpers: a count
 * manager that holds the chosen count and refreshes the labels through a callback, and a buy
 * manager that supplies the exchange rate and performs the purchase. The opener must call SetMoney
 * and SetCrystalManager before a purchase, since the buy manager uses both. Start then turns the
 * constant entries into bars and wires cursor focus across them. Buying hides the window, and the
 * result dialog's close runs the back button command.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace WvW
{
	/// <summary>
	/// クリスタルの変更ウィンドウ.
	/// </summary>
	public class CrystalChangeWindow : UiPanelControl {
		/// <summary>
		/// タイトルラベルプロパティ.
		/// </summary>
		[SerializeField]
		private UILabel m_title_label;

		/// <summary>
		/// メッセージラベルプロパティ.
		/// </summary>
		[SerializeField]
		private UILabel m_message_label;

		/// <summary>
		/// クリスタル名ラベルプロパティ.
		/// </summary>
		[SerializeField]
		private UILabel m_crystal_name_label;

		/// <summary>
		/// クリスタル価格ラベルプロパティ.
		/// </summary>
		[SerializeField]
		private UILabel m_crystal_value_label;

		/// <summary>
		/// コスト名ラベルプロパティ.
		/// </summary>
		[SerializeField]
		private UILabel m_cost_name_label;

		/// <summary>
		/// コスト価格ラベルプロパティ.
		/// </summary>
		[SerializeField]
		private UILabel m_cost_value_label;

		/// <summary>
		/// 所持通貨名ラベルプロパティ.
		/// </summary>
		[SerializeField]
		private UILabel m_possession_money_name_label;

		/// <summary>
		/// 所持通貨価格ラベルプロパティ.
		/// </summary>
		[SerializeField]
		private UILabel m_possession_money_value_label;

		/// <summary>
		/// クリスタル購入ボタンプロパティ.
		/// </summary>
		[SerializeField]
		private UITextButton m_buy_button;

		/// <summary>
		/// 戻るボタン.
		/// </summary>
		[SerializeField]
		private UITextButton m_back_button;

		/// <summary>
		/// バーリストプロパティ.
		/// </summary>
		[SerializeField]
		private BarListManager m_bar_list;

		/// <summary>
		/// 選択可能オブジェクト.
		/// </summary>
		private UIFocusableComponent m_focus;

		/// <summary>
		/// クリスタル交換レートクリスタル.
		/// </summary>
		private float m_exchange_crystal_rate = 10;

		/// <summary>
		/// クリスタルカウントマネージャー.
		/// </summary>
		private CrystalCountManager m_crystal_count_manager;

		/// <summary>
		/// クリスタルバイマネージャー.
		/// </summary>
		private CrystalBuyManager m_crystal_buy_manager;

		/// <summary>
		/// 所持通貨数.
		/// </summary>
		private int m_money;

		/// <summary>
		/// 作成.
		/// </summary>
		/// <returns> クリスタル変更ウィンドウ.</returns>
		public static CrystalChangeWindow Create() {
			// Callers such as PrepareWindow2 call SetMoney and SetCrystalManager right after this,
			// which relies on Awake having already created the two managers.
			return CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "ui/WvW/Renewal201609/CrystalChangeWindow").GetComponent<CrystalChangeWindow>();
		}

		/// <summary>
		/// 起動時処理.
		/// </summary>
		protected override void Awake () {
			base.Awake ();

			// 定数データからクリスタル交換レートクリスタルを取得
			ConstElement const_element = GlobalResources.instance.constData.Find ("WvWExchangeCrystalRate");

			// Parsing uses the invariant culture and allows thousands separators, so "1,000" reads
			// as 1000 on any device locale. If the key is missing the field keeps its default; a
			// failed parse makes TryParse write 0.
			if (const_element != null) {
				float.TryParse (const_element.value [0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out this.m_exchange_crystal_rate);
			}

			// クリスタルカウントマネージャーを生成
			this.m_crystal_count_manager = new CrystalCountManager ();
			this.m_crystal_count_manager.Initialize ();
			// This callback is what ties a change in the chosen count to the cost labels and the
			// buy button state.
			this.m_crystal_count_manager.callback = this.UpdateBuyCrystalInfo;

			// クリスタルバイマネージャーを生成
			this.m_crystal_buy_manager = new CrystalBuyManager ();
			// Initialize must run before exchange_crystal_rate is read on the next step, or the
			// buy manager's default of 1.0 would be used. Taking the rate from the buy manager
			// keeps the displayed cost and the amount BuyCrystal debits on the same rate.
			this.m_crystal_buy_manager.Initialize ();

			// 生成したマネージャーから値を設定
			this.m_exchange_crystal_rate = this.m_crystal_buy_manager.exchange_crystal_rate;

			// コマンド系コンポーネントを追加
			this.m_buy_button.gameObject.AddComponent<ActionCommandComponent>().action = this.ClickBuyButton;
			// The back button's action stays empty here and is filled in later by
			// SetBackButtonCommand.
			this.m_back_button.gameObject.AddComponent<ActionCommandComponent>();

			// 表示文字の初期化
			this.m_title_label.text = StringTable.GetStringTable (StringTable.TableData.WvWCrystalChangeWindowTitle);
			// This message shows max_count as loaded. SetCrystalManager later lowers it by the
			// crystals already held and rewrites this text.
			this.m_message_label.text = string.Format (StringTable.GetStringTable (StringTable.TableData.WvWCrystalChangeWindowMessage), this.m_crystal_count_manager.max_count);
			this.m_crystal_name_label.text = StringTable.GetStringTable (StringTable.TableData.WvWBuyCrystal);
			// The zero values and the empty money text are placeholders until SetMoney calls
			// UpdateBuyCrystalInfo.
			this.m_crystal_value_label.text = 0.ToString ();
			this.m_cost_name_label.text = StringTable.GetStringTable (StringTable.TableData.WvWCrystalCost);
			this.m_cost_value_label.text = 0.ToString ();
			this.m_possession_money_name_label.text = StringTable.GetStringTable (StringTable.TableData.WvWCrystalPossedMoney);
			this.m_possession_money_value_label.text = string.Empty;
			this.m_buy_button.label_text = StringTable.GetStringTable (StringTable.TableData.WvWCrystalBuyButton);
			this.m_back_button.label_text = StringTable.GetStringTable (StringTable.TableData.FONT008);
			// The button stays disabled until UpdateBuyCrystalInfo finds a count of at least 1
			// that the held money covers.
			this.m_buy_button.is_enabled = false;
		}

		/// <summary>
		/// Each "WvWExchangeCrystalCount" entry becomes one bar. Its cost is count times the rate,
		/// truncated toward zero; for example, count 100 at rate 1.5 gives 150.
		/// </summary>
		private void Start(){
			// 定数データからクリスタル購入数リストを取得し、バーメタデータに変換
			ConstElement[] const_elements = GlobalResources.instance.constData.FindList ("WvWExchangeCrystalCount").ToArray ();

			int length = const_elements.Length;
			CrystalChangeBar.BarMetaData[] meta_datas = new CrystalChangeBar.BarMetaData[length];

			for (int i = 0; i < length; ++i) {
				ConstElement const_element = const_elements [i];
				int count = 0;

				// An unparsable entry leaves count at 0, so that bar offers zero crystals at zero
				// cost.
				int.TryParse (const_element.value [0], out count);

				meta_datas [i] = new CrystalChangeBar.BarMetaData (count, this.m_crystal_count_manager, (int)(count * this.m_exchange_crystal_rate));
			}

			// 変換したメタデータをバーリストマネージャーに渡す
			this.m_bar_list.meta_datas = meta_datas;

			// 選択可能オブジェクトの設定
			this.SetFocus ();
		}

		/// <summary>
		/// 戻るボタンにコマンドを設定.
		/// </summary>
		/// <param name="command">コマンド.</param>
		public void SetBackButtonCommand(System.Action command){
			// This replaces the action on the component added in Awake. OnBackKey and the purchase
			// result dialog both route through the back button, so this command decides what
			// closing the window does.
			this.m_back_button.GetComponent<ActionCommandComponent> ().action = command;
		}

		/// <summary>
		/// 所持通貨情報をセット.
		/// </summary>
		/// <param name="money_manager">マネーマネージャー.</param>
		public void SetMoney(MoneyManager money_manager){
			this.m_crystal_buy_manager.money_manager = money_manager;
			// Money is captured once here. The affordability check and the label use this copy,
			// which is not refreshed after a purchase.
			this.m_money = money_manager.money;

			// 所持金ラベル更新
			this.m_possession_money_value_label.text = CommonUtil.GetTextOfMoneyAmount (this.m_money, false);

			// クリスタル購入情報ラベルを更新
			this.UpdateBuyCrystalInfo ();
		}

		/// <summary>
		/// クリスタルマネージャーを設定.
		/// </summary>
		/// <param name="crystal_manager">To set. .</param>
		public void SetCrystalManager(CrystalManager crystal_manager){
			// 設定したクリスタルマネージャーをクリスタル購入マネージャーにも設定
			this.m_crystal_buy_manager.crystal_manager = crystal_manager;

			// 購入出来る数は最大値から現在の所持クリスタルを差し引いた値になる
			this.m_crystal_count_manager.max_count -= crystal_manager.crystal;

			// メッセージを更新
			this.m_message_label.text = string.Format (StringTable.GetStringTable (StringTable.TableData.WvWCrystalChangeWindowMessage), this.m_crystal_count_manager.max_count);
		}
			
		/// <summary>Raises the child click event.</summary>
		/// <param name="component">Component.</param>
		public override void OnChildClick(GameObject component)
		{
			// Only objects that carry a ButtonCommandComponent react; clicks on any other child
			// are ignored.
			ButtonCommandComponent button_com = component.GetComponent<ButtonCommandComponent> ();

			if (button_com != null) {
				button_com.Execute ();
			}
		}

		/// <summary>
		/// 端末の「戻る」ボタンによって、閉じられる際
		/// </summary>
		public override void OnBackKey( ) {
			// The device back key behaves exactly like pressing the on-screen back button.
			this.OnChildClick (this.m_back_button.gameObject);
		}

		/// <summary>
		/// 購入ボタンの押下時の処理.
		/// </summary>
		private void ClickBuyButton(){

			// ボタンがクリック無効の場合は終了
			if (!this.m_buy_button.is_enabled) {
				// is_enabled, set by UpdateBuyCrystalInfo, is the only gate: a click while it is
				// false opens no dialog.
				return;
			}
			// The GameObject is captured so the No branch can use Unity's destroyed-object check
			// before reactivating it.
			GameObject game_object = this.gameObject;
			// The count is copied into the buy manager now. The purchase uses this value even
			// though the dialog text reads the count manager again.
			this.m_crystal_buy_manager.crystal_count = this.m_crystal_count_manager.crystal_count;
			YesNoWindowWithMultiMessage.Create (
				(result) => {
					if (result) {
						// Yesボタン押下時
						this.ClickCrystalBuyDialogYesButton ();
					} else {
						// 自分を表示
						if (game_object) {
							// No leaves the purchase undone and brings this window back, since it
							// was hidden when the dialog opened.
							game_object.SetActive (true);
						}
					}
				},
				StringTable.GetStringTable (StringTable.TableData.WvWCrystalChangeWindowDialog_1),
				string.Format (StringTable.GetStringTable (StringTable.TableData.WvWCrystalChangeWindowDialog_2), this.m_crystal_count_manager.crystal_count),
				StringTable.GetStringTable (StringTable.TableData.WvWCrystalChangeWindowDialog_YES),
				StringTable.GetStringTable (StringTable.TableData.WvWCrystalChangeWindowDialog_NO));
			// YNウィンドウを開いたら自分を非表示
			this.gameObject.SetActive (false);
		}

		/// <summary>
		/// クリスタル購入ダイアログのYesボタン押下時の処理.
		/// </summary>
		private void ClickCrystalBuyDialogYesButton(){
			// BuyCrystal debits money first. If that fails it reports NG without touching
			// crystals; on success it adds the count to the crystal manager. This window stays
			// hidden in both cases until the result dialog closes through the back command.
			this.m_crystal_buy_manager.BuyCrystal (
				(result) => {
					// The failure texts are the defaults and are swapped for the success texts
					// only on GAMEAPIRESULT_OK.
					string message_1 = StringTable.GetStringTable (StringTable.TableData.WvWCrystalChangeWindowOK_1);
					string message_2 = StringTable.GetStringTable (StringTable.TableData.WvWCrystalChangeWindowOK_2);
					if(result == ServerApiResult.GAMEAPIRESULT_OK) {
						message_1 = StringTable.GetStringTable (StringTable.TableData.WvWCrystalChangeWindowDialog_1);
						message_2 = string.Format (StringTable.GetStringTable (StringTable.TableData.WvWCrystalChangeWindowOK_3), this.m_crystal_count_manager.crystal_count);
					} 

					// 結果メッセージを表示
					OKWindowWithMultiMessage.Create (
						() => {this.OnChildClick(this.m_back_button.gameObject);},
						message_1,
						message_2);
				});
		}

		/// <summary>
		/// クリスタル購入情報ラベルを更新.
		/// </summary>
		private void UpdateBuyCrystalInfo(){
			// The cost uses the same truncation as the bars: count 250 at rate 2 gives 500.
			int crystal_count = this.m_crystal_count_manager.crystal_count;
			int cost = (int)(crystal_count * this.m_exchange_crystal_rate);

			// クリスタル数とクリスタルコストのラベルを更新
			this.m_crystal_value_label.text = string.Format ("{0:#,0}", crystal_count);
			// The "{0:#,0}" format adds group separators and no decimals, so 1500 shows as
			// "1,500".
			this.m_cost_value_label.text = string.Format ("{0:#,0}", cost);

			// 購入啓示
			this.m_buy_button.is_enabled = (this.m_money >= cost && crystal_count >= 1);

			// 購入の可否によって色を変える
			this.m_possession_money_value_label.color = (this.m_money >= cost) ? Color.white : Color.red;;
		}

		/// <summary>
		/// Sets the focus.
		/// </summary>
		private void SetFocus()
		{
			// The list holds two objects per bar, followed by the back button and then the buy
			// button. The link indexes below assume this layout and at least one bar.
			List<GameObject> objects_can_focus = this.GetFocusObjList ();

			// Cursor mode is chosen here, so focus moves along the explicit links added below.
			this.m_focus = UIFocusableComponent.CreateAndSetFocus
				(objects_can_focus.ToArray(),UIFocusableComponent.OperationMode.Cursor,this.gameObject);
			// The back button is selected first, so a confirm input with no movement does not
			// start a purchase.
			this.m_focus.selectedObject = this.m_back_button.gameObject;

			//クリスタル１００
			this.m_focus.AddItemLinkElem(new UIFocusableItemLinkElem(
				objects_can_focus[0],null,objects_can_focus[2],null,objects_can_focus[1]));
			///交換ボタン
			this.m_focus.AddItemLinkElem(new UIFocusableItemLinkElem(
				objects_can_focus[1],null,objects_can_focus[3],objects_can_focus[0],null));

			//クリスタル(1000~10000)
			for (int i = 2; i < objects_can_focus.Count - 2; i += 2) {
				// Each link names the item and then its four neighbour slots. Bar objects link to
				// the matching object two places earlier and two places later. For example, with 3
				// bars the list has 8 entries: index 4 links to 2 and 6 (back), and index 5 links
				// to 3 and 7 (buy).
				this.m_focus.AddItemLinkElem (new UIFocusableItemLinkElem (
					objects_can_focus [i], objects_can_focus [i - 2], objects_can_focus [i + 2], null, objects_can_focus [i + 1]));
				this.m_focus.AddItemLinkElem(new UIFocusableItemLinkElem(
					objects_can_focus[i+1],objects_can_focus[i-1],objects_can_focus[i+3],objects_can_focus[i],null));
			}

			// With one bar the count is 4, so item_count - 4 is 0. The back button then links back
			// to the first bar's first object.
			int item_count = objects_can_focus.Count;
			// 戻るボタン
			this.m_focus.AddItemLinkElem(new UIFocusableItemLinkElem(
				objects_can_focus[item_count - 2],objects_can_focus[item_count - 4],null,null,objects_can_focus[item_count - 1]));
			// 購入ボタン
			this.m_focus.AddItemLinkElem(new UIFocusableItemLinkElem(
				objects_can_focus[item_count - 1],objects_can_focus[item_count - 3],null,objects_can_focus[item_count - 2],null));

		}

		/// <summary>
		/// リストで追加した直接タップ可能オブジェクトを取得.
		/// </summary>
		/// <returns>リストで追加した直接タップ可能オブジェクト.</returns>
		private List<GameObject> GetFocusObjList(){
			List<GameObject> objects_can_focus = new List<GameObject> ();

			foreach(BarBase bar in this.m_bar_list.bar_list){
				// The cast expects every bar in the list to be a CrystalChangeBar.
				CrystalChangeBar crystal_bar = (CrystalChangeBar)bar;

				objects_can_focus.AddRange (crystal_bar.GetFocusObjects ());
			}

			// Back and buy must be the last two entries, in this order, because SetFocus addresses
			// them as Count-2 and Count-1.
			objects_can_focus.Add (this.m_back_button.gameObject);
			objects_can_focus.Add (this.m_buy_button.gameObject);

			return objects_can_focus;
		}
	}
}
