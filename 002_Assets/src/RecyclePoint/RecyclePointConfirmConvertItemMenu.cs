/*
 * Shows a dialog asking whether to turn chosen items into recycle points and reports the player's
 * answer through a callback. Create loads the prefab under the UI root, keeps the callback and
 * fills the item list. Awake sets the fixed texts and puts focus on the two buttons.
 * SetConfirmItem writes one "name x count" line per item from the bag, warehouse and avatar garage
 * lists, and sums recyclePoint times count as the total. OK, Cancel or the back key passes true or
 * false to the callback once and then destroys the dialog.
 */
using System.Collections.Generic;
using System;

namespace RecyclePoint
{
	using UnityEngine;
	/// <summary>
	/// リサイクルポイント交換、交換商品確認メニュー
	/// </summary>
	public class RecyclePointConfirmConvertItemMenu : UiPanelControl
	{
		[SerializeField] private UILabel titleLabel;
		[SerializeField] private UILabel convertRecyclePointTextLabel;
		[SerializeField] private UILabel convertRecyclePointUnitTextLabel;
		[SerializeField] private UILabel convertRecyclePointNumLLabel;
		[SerializeField] private UILabel okButtonLabel;
		[SerializeField] private UILabel cancelButtonLabel;
		[SerializeField] private UILabel comfirmTextLabel;
		[SerializeField] private GameObject okButton;
		[SerializeField] private GameObject cancelButton;
		[SerializeField] private ItemDescPanel convertItemPanel;
		/// <summary>
		/// Set by the first accepted click or back key and never cleared, so the dialog answers at
		/// most once before it is destroyed.
		/// </summary>
		private	bool isClickTask;
		/// <summary>
		/// Called with true from OK and false from cancel or the back key.
		/// </summary>
		private System.Action<bool> result;
		UIFocusableComponent focus = null; // フォーカス設定コンポーネント

		/// <summary>
		/// 交換商品確認メニューを生成
		/// </summary>
		/// <param name="res">結果受け取りコールバック</param>
		/// <param name="convertBagList">所持品欄の交換アイテム情報</param>
		/// <param name="convertWarehouseList">倉庫の交換アイテム情報</param>
		/// <param name="convertAvatarGarageList">アバターガレージの交換アイテム情報</param>
		/// <returns></returns>
		public static GameObject Create( System.Action<bool> res, List<InventoryListResponsePacket.Bag> convertBagList, List<InventoryListResponsePacket.Bag> convertWarehouseList, List<InventoryListResponsePacket.Bag> convertAvatarGarageList ){
			GameObject anchorUI = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH,"ui/RecyclePoint/RecyclePointConfirmConvertItemMenu");
			RecyclePointConfirmConvertItemMenu re = anchorUI.GetComponent<RecyclePointConfirmConvertItemMenu>();
			// A null callback is replaced by an empty lambda, so ClickOK and ClickCancel can call
			// result without checking it.
			re.result = res != null ? res : (response) => {};
			re.SetConfirmItem(convertBagList, convertWarehouseList, convertAvatarGarageList);
			return anchorUI;
		}
		/// <summary>
		/// 交換アイテム詳細-アイテム情報の設定
		/// </summary>
		/// <param name="confirmBagList"></param>
		/// <param name="confirmWarehouseList"></param>
		/// <param name="confirmAvatarGarageList"></param>
		public void SetConfirmItem( List<InventoryListResponsePacket.Bag> confirmBagList, List<InventoryListResponsePacket.Bag> confirmWarehouseList, List<InventoryListResponsePacket.Bag> confirmAvatarGarageList ){
			string str = string.Empty;
			int point = 0;
			// All three lists must be non-null because Count is read directly; an empty list adds
			// no lines and no points.
			for (int i = 0; i < confirmBagList.Count; ++i)
			{
				var item = confirmBagList[i].itemElement;
				str += string.Format("{0} x {1} \n", item.jpName, confirmBagList[i].itemCount);
				// Example: recyclePoint 20 with itemCount 3 adds 60 to the total.
				point += item.recyclePoint * confirmBagList[i].itemCount;
			}
			for (int i = 0; i < confirmWarehouseList.Count; ++i)
			{
				var item = confirmWarehouseList[i].itemElement;
				str += string.Format("{0} x {1} \n", item.jpName, confirmWarehouseList[i].itemCount);
				point += item.recyclePoint * confirmWarehouseList[i].itemCount;
			}
			for (int i = 0; i < confirmAvatarGarageList.Count; ++i)
			{
				var item = confirmAvatarGarageList[i].itemElement;
				str += string.Format("{0} x {1} \n", item.jpName, confirmAvatarGarageList[i].itemCount);
				point += item.recyclePoint * confirmAvatarGarageList[i].itemCount;
			}

			// The total uses the same grouping format as the bar, e.g. 1500 becomes "1,500".
			convertRecyclePointNumLLabel.text = string.Format("{0:#,0}", point);//合計ポイント
			convertItemPanel.DescText = str;//アイテム一覧文字列
			// Called after the new text has been assigned to the panel.
			convertItemPanel.ScrollReset();
		}

		/// <summary>
		/// 各テキストの設定
		/// </summary>
		void SetText(){
			titleLabel.text = StringTable.GetStringTable(5563); //タイトルラベル
			okButtonLabel.text = StringTable.GetStringTable(11); //OKラベル
			cancelButtonLabel.text = StringTable.GetStringTable(2); //キャンセルラベル
			convertRecyclePointTextLabel.text = StringTable.GetStringTable(5559); //'消費ポイント'テキスト
			convertRecyclePointUnitTextLabel.text = StringTable.GetStringTable(5561); // feラベル
			comfirmTextLabel.text = StringTable.GetStringTable( 5590 );// 以下のアイテムと交換しますか？
		}

		/// <summary>
		/// Awake
		/// </summary>
		protected override void Awake() {
			base.Awake();
			SetText();
			SetFocus();
		}

		#region UiPanelControlの実装
		/// <summary>
		/// ボタンのIEventSystemHandlerのOnClickから飛んでくる
		/// </summary>
		/// <param name="component">component.name でボタン判別</param>
		public override void OnChildClick(GameObject component) {
			// Later clicks are ignored once one has been accepted.
			if (isClickTask) { return; }
			isClickTask = true;
			ClickTask(component);
		}

		/// <summary>
		/// クリックされたボタンに対する処理
		/// </summary>
		/// <param name="button">クリックしたボタン</param>
		void ClickTask(GameObject button) {
			// The button is chosen by its GameObject name; any other name matches no case and does
			// nothing.
			switch (button.name)
			{
			case "OKButton":
				ClickOK();
				break;
			case "CancelButton":
				ClickCancel();
				break;
			}
		}
		
		/// <summary>
		/// バックキーを受けたときの処理(スマホのback button)
		/// </summary>
		public override void OnBackKey() {
			// The back key follows the cancel path under the same once-only guard as the buttons.
			if (isClickTask) { return; }
			isClickTask = true;
			ClickCancel();
		}
		#endregion

		/// <summary>
		/// OKボタン
		/// </summary>
		void ClickOK() {
			// The callback runs before Destroy; Unity delays the actual destruction until the end
			// of the frame, so the dialog still exists while the callback runs.
			result(true);
			GameObject.Destroy(gameObject);
		}
		/// <summary>
		/// キャンセル
		/// </summary>
		void ClickCancel() {
			result(false);
			GameObject.Destroy(gameObject);
		}

		#region AR選択部対策フォーカス設定
		/// <summary>
		/// フォーカス設定
		/// </summary>
		private void SetFocus() {
			// Cursor-mode focus is built over the two buttons, with this dialog's GameObject
			// passed as the owner.
			focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		}

		/// <summary>
		/// フォーカス対象GameObjectリスト取得
		/// </summary>
		/// <returns>フォーカス対象GameObjectリスト</returns>
		private List<GameObject> GetFocusObjList() {

			List<GameObject> focusTarget = new List<GameObject>();

			// The buttons are listed OK first, then Cancel.
			focusTarget.Add(okButton);
			focusTarget.Add(cancelButton);
			
			return focusTarget;
		}
		#endregion
	}
}
