/*
 * Shows one entry in the gacha page grid: either a gacha with up to two set-spin price rows, or a
 * purchasable item with a price. The SetInfo overload that is called decides whether
 * itemDetailRoot or gachaDetailRoot is visible. RequestResource and ReleaseResource read
 * gachaDetailInfo or productData from the base class, checking the gacha first, to choose the icon
 * URL. OnIconImageLoaded is the callback both of them hand to PaidShopImageManager. UpdatePrice
 * re-applies the gacha data to refresh the prices.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UGUI;

namespace PaidShop
{
	/// <summary>
	/// PaidShopGachaPage用のセルクラス.
	/// </summary>
	public class PaidShopGachaIconCell : PaidShopIconBase
	{
		[SerializeField]
		private RawImage _iconImage = null;
		[SerializeField]
		private GameObject _itemDetailRoot = null;
		[SerializeField]
		private Text _itemValueText = null;
		[SerializeField]
		private Image _itemBuyGemImage = null;
		[SerializeField]
		private GameObject _gachaDetailRoot = null;
		[SerializeField]
		private GachaSetDisp[] _gachaSets = null;

		public RawImage iconImage		{get{return _iconImage;}}
		public GameObject itemDetailRoot			{get{return _itemDetailRoot;}}
		protected Text itemValueText		{get{return _itemValueText;}}
		private Image itemBuyGemImage		{get{return _itemBuyGemImage;}}
		public GameObject gachaDetailRoot			{get{return _gachaDetailRoot;}}
		private GachaSetDisp[] gachaSets			{get{return _gachaSets;}}

		//==============================================================
		// 表示に必要な情報を各々限定で受け取る.
		//==============================================================
		/// <summary>
		/// ガチャ表示用情報を格納する.
		/// </summary>
		/// <param name="info"></param>
		public override void SetInfo(GachaDetailInfo info)
		{
			// Runs first because the set-spin branches below read gachaDetailInfo from the base
			// class alongside info.
			base.SetInfo(info);

			// 切り替え
			itemDetailRoot.SetActive(false);
			gachaDetailRoot.SetActive(true);

			// Every branch indexes gachaSets[0] and gachaSets[1], so the inspector array needs at
			// least two entries. With no sets, both rows are hidden.
			if (info.gacha_set.Length <= 0)
			{ // GachaSetが無い時
				gachaSets[0].rootObj.SetActive(false);
				gachaSets[1].rootObj.SetActive(false);
			}
			else if (info.gacha_set.Length == 1)
			{ // GachaSetが1つ
				// For a single set, coin availability picks the row type. For example, with
				// is_coin_available false the row shows the ticket icon and price_gacha_point
				// instead of price. SpinType.Free is never chosen here.
				bool coinEnable = info.gacha_set[0].is_coin_available;
				gachaSets[0].SetGachaSet(coinEnable ? SpinType.Gem : SpinType.Ticket, gachaDetailInfo.gacha_set[0]);
				gachaSets[0].rootObj.gameObject.SetActive(true);
				gachaSets[1].rootObj.gameObject.SetActive(false);
			}
			else
			{ // GachaSetと等倍を表示.
				// Only the first two sets are used, and coin availability of the second set
				// decides both rows. If set 1 allows coin, row 0 shows set 0 and row 1 shows set
				// 1, both priced in gems. Otherwise row 0 shows set 0 in tickets and row 1 is
				// hidden.
				bool coinEnable = gachaDetailInfo.gacha_set[1].is_coin_available;
				bool ticketEnable = AvabelSetting.Instance.GetDataOnPlatform().EnableGachaTicket && gachaDetailInfo.gacha_set[1].is_ticket_available;

				gachaSets[0].SetGachaSet(coinEnable ? SpinType.Gem : SpinType.Ticket, gachaDetailInfo.gacha_set[0]);
				gachaSets[0].rootObj.gameObject.SetActive(true);
				if (coinEnable)
				{
					gachaSets[1].rootObj.gameObject.SetActive(true);
					gachaSets[1].SetGachaSet(SpinType.Gem, gachaDetailInfo.gacha_set[1]);
				}
				else
				{
					gachaSets[1].rootObj.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// アイテム表示用情報を格納する.
		/// </summary>
		/// <param name="info"></param>
		public override void SetInfo(ProductData info)
		{
			// Besides storing the data, this branch checks for two product types,
			// "monthly_course_dummy" and "direct_sales". These are treated as limited products:
			// they hide the gem icon and show a fixed text instead of a price.
			base.SetInfo(info);

			// 限定商品用判定
			bool isLimitedProduct =
				info.product_type == "monthly_course_dummy"
				|| info.product_type == "direct_sales";

			// 切り替え
			itemBuyGemImage.gameObject.SetActive(!isLimitedProduct);
			itemDetailRoot.SetActive(true);
			gachaDetailRoot.SetActive(false);
			// A normal product priced 500 shows "500". A limited product shows string table entry
			// 5923.
			itemValueText.text = isLimitedProduct ? StringTable.GetStringTable(5923) : info.price.ToString();
		}

		/// <summary>
		///  リソースの読込リクエストを行う.
		/// </summary>
		/// <param name="manager"></param>
		public override void RequestResource(PaidShopImageManager manager)
		{
			// The icon stays hidden until the callback delivers a texture. When both data fields
			// are set, the gacha icon URL wins.
			iconImage.gameObject.SetActive(false);
			if (gachaDetailInfo != null)
			{
				manager.RequestImage(OnIconImageLoaded, PaidShopImageInfo.ImageType.Icon, gachaDetailInfo.icon_img_url);
			}
			else if (productData != null)
			{
				manager.RequestImage(OnIconImageLoaded, PaidShopImageInfo.ImageType.Icon, productData.icon_img_url);
			}
		}
		/// <summary>
		///  リソースの開放リクエストを行う.
		/// </summary>
		/// <param name="manager"></param>
		public override void ReleaseResource(PaidShopImageManager manager)
		{
			// Clears the texture and passes the same callback, image type and URL choice as
			// RequestResource. The URL is read from the current data, so the data should not
			// change between the two calls.
			iconImage.gameObject.SetActive(false);
			iconImage.texture = null;
			if (gachaDetailInfo != null)
			{
				manager.CancelRequestImage(OnIconImageLoaded, PaidShopImageInfo.ImageType.Icon, gachaDetailInfo.icon_img_url);
			}
			else if (productData != null)
			{
				manager.CancelRequestImage(OnIconImageLoaded, PaidShopImageInfo.ImageType.Icon, productData.icon_img_url);
			}
		}

		// コンテンツ用アイコン読込時コールバック
		private void OnIconImageLoaded(Texture2D icon)
		{
			// A null texture leaves the icon hidden, as RequestResource left it.
			if (icon == null)
			{
				return;
			}
			iconImage.gameObject.SetActive(true);
			iconImage.texture = icon;
		}

		/// <summary> 価格の再更新(ガチャ割引対応) </summary>
		public override void UpdatePrice()
		{
			// Acts only on gacha entries whose switch_prices flag is set. Re-running SetInfo
			// recomputes both rows, so discounted prices come from the gacha data itself.
			if (gachaDetailInfo == null)
			{ // ガチャ用のデータで無い時は処理を行わない.
				return;
			}
			if (!gachaDetailInfo.switch_prices)
			{ // 割引キャンペーン中じゃない時は処理を行わない.
				return;
			}

			// 設定し直せばガチャ側でよしなにしてくれる.
			SetInfo(gachaDetailInfo);
		}

		/// <summary> セットガチャの詳細表示用情報. </summary>
		[Serializable]
		public class GachaSetDisp
		{
			[SerializeField]
			private GameObject _rootObj = null;
			[SerializeField]
			private Image _gemImage = null;
			[SerializeField]
			private Image _ticketImage = null;
			[SerializeField]
			private Text _spinText = null;
			[SerializeField]
			private Text _priceText = null;

			private SpinType _spinType;

			public GameObject rootObj { get { return _rootObj; } }
			public Image gemImage { get { return _gemImage; } }
			public Image ticketImage { get { return _ticketImage; } }
			public Text spinText { get { return _spinText; } }
			public Text priceText { get { return _priceText; } }

			public SpinType spinType
			{
				get
				{
					return _spinType;
				}
				// Setting the type shows the gem icon only for Gem and the ticket icon only for
				// Ticket. Free hides both.
				private set
				{
					_spinType = value;
					gemImage.gameObject.SetActive(_spinType == SpinType.Gem);
					ticketImage.gameObject.SetActive(_spinType == SpinType.Ticket);
				}
			}

			/// <summary>
			/// The spin text always formats string table entry 5927 with set.stack. Free shows "0"
			/// as the price. Gem shows set.price, and any other type shows price_gacha_point; for
			/// example, Ticket with price_gacha_point 3 shows "3".
			/// </summary>
			public void SetGachaSet(SpinType type, GachaSet set)
			{
				spinType = type;
				if (spinType == SpinType.Free)
				{
					spinText.text = string.Format(StringTable.GetStringTable(5927), set.stack);
					priceText.text = "0";
				}
				else
				{
					spinText.text = string.Format(StringTable.GetStringTable(5927), set.stack);
					priceText.text = (spinType == SpinType.Gem ? set.price.ToString() : set.price_gacha_point.ToString());
				}
			}
		}
	}
}
