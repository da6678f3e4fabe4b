/*
 * Fills one row of the recycle-point exchange list with an item's icon, name, point cost, sale
 * marker and limited-time countdown. SetProductInfo looks up the item by the shop entry's itemID
 * and fills the labels. It colours the cost red when the player's points fall short, then stores
 * the shop entry and item. The read-only properties and UpdateLimitedLabel read those stored
 * values, so the properties return 0 or null before the first call. The state overrides extend the
 * base bar's dark, normal and no-item looks to this row's own labels.
 */
using UnityEngine;

namespace RecyclePoint
{
	/// <summary>
	/// リサイクルポイント報酬BAR基底
	/// </summary>
	public class RecyclePointBar : ItemBarBase
	{
		[SerializeField] private UILabel recyclePointLabel;
		[SerializeField] private GameObject saleSprite;
		[SerializeField] private UILabel limitedTimeLabel;
		[SerializeField] private UILabel disableSelectLabel;

		/// <summary>
		/// 交換に必要なポイント数を返す
		/// </summary>
		public int needPoint {
			// Until SetProductInfo stores an entry, this returns 0.
			get { return shopElement != null ? shopElement.needPoint : 0; }
		}
		/// <summary>
		/// 交換出来たアイテムのItemIDを返す
		/// </summary>
		public int		itemID	{ get { return shopElement != null ? shopElement.itemID : 0; } } 
		/// <summary>
		/// リサイクルショップの情報を返す
		/// </summary>
		public RecycleShopElement ShopElement	{ 
			get { return shopElement != null ? shopElement : null; }
		}
		/// <summary>
		/// アイテムの情報を返す
		/// </summary>
		public ItemElement	item	{
			get { return itemElement != null ? itemElement : null; }
		}

		private RecycleShopElement shopElement;
		private ItemElement itemElement;

		/// <summary>
		/// リサイクルポイント設定
		/// </summary>
		/// <param name="recyclePoint"></param>
		public void SetRecyclePoint( int recyclePoint ){
			// "{0:#,0}" groups digits and always prints at least one: 12345 becomes "12,345" where
			// the culture groups with commas, and 0 stays "0". The string-table unit text follows
			// after a space.
			recyclePointLabel.text = string.Format("{0:#,0}", recyclePoint) + " " + StringTable.GetStringTable( 5561 );
		}
		/// <summary>
		/// 選択できない時の理由を表示
		/// </summary>
		/// <param name="reason"></param>
		public void SetDisableSelectReason(string reason)
		{
			disableSelectLabel.text = reason;
			disableSelectLabel.color = Color.cyan;
			// Cyan marks a reason set here; NoItemMode later recolours the same label white.
			disableSelectLabel.enabled = true;
		}

		#region UIバー状態変更
		public override void ChangeDark() {
			base.ChangeDark();
			recyclePointLabel.color = Color.gray;
			limitedTimeLabel.color = Color.gray;
		}
		public override void ChangeNormal() {
			base.ChangeNormal();
			// The reason label is hidden only when it holds text; an empty label keeps whatever
			// enabled state it had.
			if( !string.IsNullOrEmpty(disableSelectLabel.text) ){
				disableSelectLabel.enabled = false;
			}
			recyclePointLabel.color = Color.white;
			limitedTimeLabel.color = Color.white;
		}
		public override void NormalMode() {
			base.NormalMode();
			recyclePointLabel.enabled = true;
			itemIcon.SetIconEnable( true );
			m_NameLabel.enabled = true;
			// The countdown is re-shown only for a stored limited-time entry, so rows without an
			// entry or without a time limit keep it hidden.
			if (shopElement != null && shopElement.isLimitedTime == true) {
				limitedTimeLabel.enabled = true;
			}
		}
		public override void NoItemMode() {
			base.NoItemMode();
			m_NameLabel.enabled = false;
			// A reason already set through SetDisableSelectReason is kept; only an empty label
			// gets the default string-table text.
			if (string.IsNullOrEmpty(disableSelectLabel.text)){
				disableSelectLabel.text = StringTable.GetStringTable(361);
			}
			disableSelectLabel.color = Color.white;
			disableSelectLabel.enabled = true;
			itemIcon.SetIconEnable( false );
			recyclePointLabel.enabled = false;
			limitedTimeLabel.enabled = false;
			SetEnableSaleLabel( false );
		}
		#endregion

		/// <summary>
		/// アイテム数を設定
		/// </summary>
		/// <param name="itemCount"></param>
		public void SetItemCount( int itemCount ){
			// Both the stored info and the visible text are updated, with no range check, so zero
			// or negative counts are shown as given.
			m_ItemInfo.itemCount = itemCount;
			ItemCountLabel.text  = itemCount.ToString();
		}
		/// <summary>
		/// セール表示設定
		/// </summary>
		/// <param name="isSale"></param>
		public void SetEnableSaleLabel( bool isSale ){
			CommonUtilBase.SetActiveRecursively(saleSprite, isSale);
		}

		/// <summary>
		/// 情報設定
		/// </summary>
		/// <param name="element">リサイクルショップ基礎情報</param>
		/// <param name="possessionPoint">所持ポイント</param>
		/// <param name="nowTime">期間限定アイテムの残時間に必要になる。サーバー時間</param>
		public void SetProductInfo( ref RecycleShopElement element, int possessionPoint, ref System.DateTime nowTime ) {
			// Reset runs before any field is filled, so the values set below are the ones that
			// remain.
			Reset();

			// The result is used below without a null check, so element.itemID must resolve to an
			// item.
			var item = GlobalResources.instance.itemData.find( element.itemID );

			itemIcon.SetIconEnable (true);
			itemIcon.SetItemInfo (item);
			CommonParts.SetInfo (item, false);
			if( item.isEquipUniqueInfo ){
				CommonParts.SetSlotIcon(item.slot_cap );
			}

			m_NameLabel.text			= item.jpName;
			m_ParamLabel.enabled		= false;
			m_ItemCount.enabled			= false;
			SetRecyclePoint(element.needPoint);
			// Example: needPoint 500 with 300 held turns the cost red; 500 with 500 held stays
			// white.
			if (element.needPoint > possessionPoint)
			{
				recyclePointLabel.color = Color.red;
			}
			else
			{
				recyclePointLabel.color = Color.white;
			}
			SetEnableSaleLabel( element.isSale );
			if( element.isLimitedTime ){
				SetLimitedTimeLabel(ref nowTime, ref element.endDateTime);
			}else{
				limitedTimeLabel.enabled = false;
			}

			// The entry and item are stored only after all labels are set.
			shopElement = element;
			itemElement = item;
		}

		/// <summary>
		/// 期間限定ラベル設定
		/// </summary>
		/// <param name="nowTime"></param>
		/// <param name="limitedTime"></param>
		void SetLimitedTimeLabel( ref System.DateTime nowTime, ref System.DateTime limitedTime ){
			limitedTimeLabel.enabled = true;
			// The label shows only the largest non-zero unit: 1 day 5 hours shows 1 day, and 0
			// days 3 hours 20 minutes shows 3 hours. Under a minute left, or an end time already
			// past (negative parts), falls to the fixed text.
			var timeSpan = (limitedTime - nowTime);
			if (timeSpan.Days > 0) {
				limitedTimeLabel.text = string.Format(StringTable.GetStringTable(5584), timeSpan.Days);
			}
			else if (timeSpan.Hours > 0){
				limitedTimeLabel.text = string.Format(StringTable.GetStringTable(5585), timeSpan.Hours);
			}
			else if (timeSpan.Minutes > 0){
				limitedTimeLabel.text = string.Format(StringTable.GetStringTable(5586), timeSpan.Minutes);
			}else{
				limitedTimeLabel.text = StringTable.GetStringTable(5587);// 交換終了間近
			}
		}
		/// <summary>
		/// 期間限定ラベルの更新
		/// </summary>
		/// <param name="nowTime"></param>
		public void UpdateLimitedLabel( System.DateTime nowTime ){
			// The end time comes from the entry stored by SetProductInfo, so this must follow that
			// call; the caller passes the current server time on each refresh.
			SetLimitedTimeLabel( ref nowTime, ref shopElement.endDateTime );
		}
	}
}
