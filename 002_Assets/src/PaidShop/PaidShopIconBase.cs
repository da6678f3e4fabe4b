/*
 * Provides an abstract base for shop icons backed by either a gacha detail or a product. Each
 * SetInfo overload stores its data, picks an IconType, writes the title, shows or hides the limit
 * time, and turns the badge off. productId checks the gacha data first, then the product, and
 * falls back to 0. RequestResource, ReleaseResource and UpdatePrice are empty virtual hooks for
 * subclasses to override.
 */
using UnityEngine;
using UnityEngine.UI;
using UGUI;

namespace PaidShop
{
	/// <summary>
	/// PaidShopシーンで表示するアイコン用スクリプトの基底クラス.
	/// </summary>
	public abstract class PaidShopIconBase : ButtonControlBase<PaidShopIconBase>
	{
		[SerializeField]
		private Text _titleText = null;
		[SerializeField]
		private Text _timeText = null;
		[SerializeField]
		private GameObject _timeRoot = null;
		[SerializeField]
		private Image _badgeIcon = null;

		protected Text titleText				{get{return _titleText;}}
		protected Text timeText					{get{return _timeText;}}
		protected GameObject timeRoot			{get{return _timeRoot;}}
		protected Image badgeIcon				{get{return _badgeIcon;}}
		public IconType type					{get; private set;}
		public GachaDetailInfo gachaDetailInfo	{get; private set;}
		public ProductData productData			{get; private set;}

		public int productId
		{
			get
			{
				// A gacha detail with gacha_id 12 yields 12 even if productData is also set,
				// because neither SetInfo overload clears the other's field.
				return (gachaDetailInfo != null ? gachaDetailInfo.gacha_id :
						productData != null ? productData.product_id : 0);
			}
		}
		//赤バッジ使用有無
		public virtual bool badgeEnable
		{
			get
			{
				// activeSelf reads the badge object's own flag, so it can be true while a parent
				// is inactive.
				return this.badgeIcon.gameObject.activeSelf;
			}
			protected set
			{
				this.badgeIcon.gameObject.SetActive(value);
			}
		}

		/// <summary> アイコンの赤バッジタグの表示・非表示設定 </summary>
		public void SetBadgeEnable(bool isOn)
		{
			this.badgeEnable = isOn;
			// The title's parent rect is refit each time the badge is toggled.
			UGUI.UIUtil.FitTextParentRect(titleText, false, true);
		}

		/// <summary>
		/// ガチャ表示用情報を格納する
		/// </summary>
		public virtual void SetInfo(GachaDetailInfo info)
		{
            gachaDetailInfo = info;

			// Free maps to FreeGacha and WebView maps to WebView. Every other category becomes
			// Gacha.
			switch(info.category_id)
			{
				case GachaCategory.Free:
					this.type = IconType.FreeGacha;
					break;
				case GachaCategory.WebView:
					this.type = IconType.WebView;
					break;
				default:
					this.type = IconType.Gacha;	
					break;
			}

			this.titleText.text = info.name;

			// An empty or null limit string hides the whole time group instead of showing blank
			// text.
			string limitString = PaidShopUtil.GetLimitString(info.purchase_end_date,info.sale_limit_date);
			if(!string.IsNullOrEmpty(limitString))
			{
				this.timeText.text = limitString;
				this.timeRoot.SetActive(true);
			}
			else
			{
				this.timeRoot.SetActive(false);
			}

			//赤バッジはデフォルトで非表示
			this.badgeEnable = false;
		}

		/// <summary>
		/// アイテム表示用情報を格納する.
		/// </summary>
		public virtual void SetInfo(ProductData info)
		{
			productData = info;

			// The product type is matched by exact string comparison, and any other value falls
			// through to Item.
			if(info.product_type == "monthly_course_dummy")
			{
				this.type = IconType.Cource;

			}
			else if(info.product_type == "direct_sales")
			{
				this.type = IconType.Direct;

			}
			else
			{
				this.type = IconType.Item;
			}
			this.titleText.text = info.name;

			string limitString = PaidShopUtil.GetLimitString(info.purchase_end_date,info.sale_limit_date);
			if(!string.IsNullOrEmpty(limitString))
			{
				this.timeText.text = limitString;
				this.timeRoot.SetActive(true);
			}
			else
			{
				this.timeRoot.SetActive(false);
			}

			//赤バッジはデフォルトで非表示
			this.badgeEnable = false;
		}

		/// <summary>
		///  リソースの読込リクエストを行う.
		/// </summary>
		public virtual void RequestResource(PaidShopImageManager manager)
		{
		}
		/// <summary>
		///  リソースの開放リクエストを行う.
		/// </summary>
		public virtual void ReleaseResource(PaidShopImageManager manager)
		{
		}

		/// <summary> 価格の再更新(ガチャ割引対応) </summary>
		public virtual void UpdatePrice()
		{
		}
	}
}
