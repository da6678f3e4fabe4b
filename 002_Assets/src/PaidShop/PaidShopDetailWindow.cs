using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using UGUI;

namespace PaidShop
{
	/// <summary>
	/// ガチャ・商品の詳細ウィンドウ（ショップウィンドウの詳細エリアに置く）
	/// 左右にめくると前・次の商品へ移る
	/// </summary>
	public class PaidShopDetailWindow : UGUI.UIPanel
	{
		#region EventClass

		public class GachaEvent : UnityEvent<GachaSpinData>
		{
		}

		public class ProductEvent : UnityEvent<ProductData, int>
		{
		}

		#endregion

		private static readonly string WINDOW_PATH = "UGUI/PaidShop/DetailWindow";

		// 前・今・次のページ（今のページが中央）
		private const int PageNum = 3;
		private const int CenterPage = 1;

		// 購入上限の無い商品を一度に購入できる最大数
		private const int MaxPurchaseNum = 99;

		[SerializeField]
		private SnapScrollRect _pageScroll = null;
		[SerializeField]
		private Text _titleText = null;
		[SerializeField]
		private Text _explainText = null;
		[SerializeField]
		private GameObject _timeRoot = null;
		[SerializeField]
		private Text _timeText = null;
		[SerializeField]
		private GameObject _tagRoot = null;
		[SerializeField]
		private Text _tagText = null;
		[SerializeField]
		private RawImage _bannerImage = null;
		[SerializeField]
		private GameObject _gachaRoot = null;
		[SerializeField]
		private PaidShopGachaButton _gachaButtonTemplate = null;
		[SerializeField]
		private Button _lineupButton = null;
		[SerializeField]
		private Button _previewButton = null;
		[SerializeField]
		private GameObject _productRoot = null;
		[SerializeField]
		private Text _priceText = null;
		[SerializeField]
		private Text _numText = null;
		[SerializeField]
		private Button _numUpButton = null;
		[SerializeField]
		private Button _numDownButton = null;
		[SerializeField]
		private Button _purchaseButton = null;
		[SerializeField]
		private Button _nextButton = null;
		[SerializeField]
		private Button _prevButton = null;

		#region Property

		private SnapScrollRect pageScroll { get { return _pageScroll; } }
		private Text titleText { get { return _titleText; } }
		private Text explainText { get { return _explainText; } }
		private GameObject timeRoot { get { return _timeRoot; } }
		private Text timeText { get { return _timeText; } }
		private GameObject tagRoot { get { return _tagRoot; } }
		private Text tagText { get { return _tagText; } }
		private RawImage bannerImage { get { return _bannerImage; } }
		private GameObject gachaRoot { get { return _gachaRoot; } }
		private PaidShopGachaButton gachaButtonTemplate { get { return _gachaButtonTemplate; } }
		private Button lineupButton { get { return _lineupButton; } }
		private Button previewButton { get { return _previewButton; } }
		private GameObject productRoot { get { return _productRoot; } }
		private Text priceText { get { return _priceText; } }
		private Text numText { get { return _numText; } }
		private Button numUpButton { get { return _numUpButton; } }
		private Button numDownButton { get { return _numDownButton; } }
		private Button purchaseButton { get { return _purchaseButton; } }
		private Button nextButton { get { return _nextButton; } }
		private Button prevButton { get { return _prevButton; } }

		/// <summary> ガチャを回すボタンを押したときのイベント </summary>
		public GachaEvent onClickGacha { get; private set; }
		/// <summary> 商品を買うボタンを押したときのイベント </summary>
		public ProductEvent onClickProduct { get; private set; }
		/// <summary> KILLに遷移するときのイベント </summary>
		public UnityEvent onClickKill { get; private set; }
		/// <summary> 次の商品へめくったときのイベント </summary>
		public UnityEvent onClickNext { get; private set; }
		/// <summary> 前の商品へめくったときのイベント </summary>
		public UnityEvent onClickPrev { get; private set; }

		/// <summary> マネージャーが処理中か </summary>
		public Func<bool> isManagerBusy { private get; set; }

		/// <summary> 開閉中、またはラインナップ・プレビュー表示中 </summary>
		public bool isBusy { get; private set; }

		private GachaDetailInfo gachaInfo { get; set; }
		private ProductData productData { get; set; }
		private int purchaseNum { get; set; }
		private AvatarPreviewPack previewPack { get; set; }
		private List<PaidShopGachaButton> gachaButtons { get; set; }
		private string bannerPath { get; set; }
		private bool isPageResetting { get; set; }
		private ShopLineup.ShopLineupWindow lineupWindow { get; set; }
		private ShopPreview.ShopPreviewWindow previewWindow { get; set; }

		#endregion

		public static PaidShopDetailWindow Create(Transform parent, AvatarPreviewPack previewPack)
		{
			var window = UGUI.UIUtil.CreateUI<PaidShopDetailWindow>(WINDOW_PATH, parent);
			window.previewPack = previewPack;
			return window;
		}

		private void Awake()
		{
			onClickGacha = new GachaEvent();
			onClickProduct = new ProductEvent();
			onClickKill = new UnityEvent();
			onClickNext = new UnityEvent();
			onClickPrev = new UnityEvent();
			gachaButtons = new List<PaidShopGachaButton>();

			gachaButtonTemplate.gameObject.SetActive(false);
			pageScroll.hPageNum = PageNum;
			pageScroll.ScrollToImmediate(CenterPage, 0);

			pageScroll.onPageChangedH.AddListener(OnPageChanged);
			lineupButton.onClick.AddListener(OnClickLineup);
			previewButton.onClick.AddListener(OnClickPreview);
			numUpButton.onClick.AddListener(OnClickNumUp);
			numDownButton.onClick.AddListener(OnClickNumDown);
			purchaseButton.onClick.AddListener(OnClickPurchase);
			nextButton.onClick.AddListener(OnClickNextButton);
			prevButton.onClick.AddListener(OnClickPrevButton);
		}

		private void OnDestroy()
		{
			if (lineupWindow)
			{
				Destroy(lineupWindow.gameObject);
			}
			if (previewWindow)
			{
				Destroy(previewWindow.gameObject);
			}
		}

		//===========================================================================
		// 開く
		public IEnumerator OpenTask()
		{
			isBusy = true;
			yield return UGUI.UIUtil.Wakeup(gameObject, UGUI.UIUtil.DefaultFadeSec);
			isBusy = false;
		}

		// 閉じる
		public IEnumerator CloseTask()
		{
			isBusy = true;
			yield return UGUI.UIUtil.Sleep(gameObject, UGUI.UIUtil.DefaultFadeSec);
			isBusy = false;
		}

		/// <summary>
		/// ガチャの情報を表示する
		/// </summary>
		public void SetGachaInfo(PaidShopImageManager imageManager, GachaDetailInfo info)
		{
			gachaInfo = info;
			productData = null;

			SetCommonInfo(imageManager, info.name, info.explain1, info.banner_img_url,
				PaidShopUtil.GetLimitString(info.purchase_end_date, info.sale_limit_date));

			gachaRoot.SetActive(true);
			productRoot.SetActive(false);
			lineupButton.gameObject.SetActive(info.gacha_prize_count > 0);
			previewButton.gameObject.SetActive(info.category_id == GachaCategory.Avatar);

			UpdatePrice();
			UpdateTag();
		}

		/// <summary>
		/// 商品の情報を表示する
		/// </summary>
		public void SetProductInfo(PaidShopImageManager imageManager, ProductData info)
		{
			gachaInfo = null;
			productData = info;
			purchaseNum = 1;

			SetCommonInfo(imageManager, info.name, info.explain1, info.detail_img_url,
				PaidShopUtil.GetLimitString(info.purchase_end_date, info.sale_limit_date));

			gachaRoot.SetActive(false);
			productRoot.SetActive(true);

			UpdatePrice();
			UpdateTag();
		}

		/// <summary>
		/// 表示中の情報を開放する
		/// </summary>
		public void ReleaseInfo(PaidShopImageManager imageManager)
		{
			imageManager.CancelRequestImage(OnBannerLoaded, PaidShopImageInfo.ImageType.Banner, bannerPath);
			bannerPath = null;
			bannerImage.texture = null;
			bannerImage.gameObject.SetActive(false);

			ClearGachaButtons();
			gachaInfo = null;
			productData = null;
		}

		/// <summary>
		/// 価格の表示を更新する（ガチャはセットごとのボタンを作り直す）
		/// </summary>
		public void UpdatePrice()
		{
			if (productData != null)
			{
				priceText.text = (productData.price * purchaseNum).ToString();
				numText.text = purchaseNum.ToString();
				numUpButton.interactable = purchaseNum < GetMaxPurchaseNum();
				numDownButton.interactable = purchaseNum > 1;
				return;
			}

			if (gachaInfo == null)
			{
				return;
			}

			ClearGachaButtons();
			bool ticketEnable = AvabelSetting.Instance.GetDataOnPlatform().EnableGachaTicket;
			for (int i = 0; i < gachaInfo.gacha_set.Length; i++)
			{
				var set = gachaInfo.gacha_set[i];

				// 無料ガチャは最後のセットが無料分
				if (gachaInfo.category_id == GachaCategory.Free && i == gachaInfo.gacha_set.Length - 1)
				{
					AddGachaButton(SpinType.Free, set);
					continue;
				}
				if (set.is_coin_available)
				{
					AddGachaButton(SpinType.Gem, set);
				}
				if (ticketEnable && set.is_ticket_available)
				{
					AddGachaButton(SpinType.Ticket, set);
				}
			}
		}

		/// <summary>
		/// タグ（箱ガチャの残り数、商品の購入数）を更新する
		/// </summary>
		public void UpdateTag()
		{
			string tag = null;
			if (gachaInfo != null && gachaInfo.box_flg && gachaInfo.gacha_prize != null)
			{
				int remain = 0;
				foreach (var prize in gachaInfo.gacha_prize)
				{
					if (!prize.is_purchased)
					{
						remain++;
					}
				}
				tag = string.Format("{0}/{1}", remain, gachaInfo.gacha_prize_count);
			}
			else if (productData != null && productData.purchase_limit > 0)
			{
				tag = string.Format("{0}/{1}", productData.purchase_number, productData.purchase_limit);
			}

			tagRoot.SetActive(tag != null);
			tagText.text = tag ?? string.Empty;
		}

		/// <summary>
		/// 表示内容に合わせてレイアウトを整える
		/// </summary>
		public void UpdateLayout()
		{
			UGUI.UIUtil.FitTextParentRect(explainText, true, false);
			ResetPage(false);
		}

		/// <summary>
		/// めくったページを今の商品に戻す
		/// </summary>
		public void UpdateBounds()
		{
			ResetPage(true);
		}

		//===========================================================================
		private void SetCommonInfo(PaidShopImageManager imageManager, string title, string explain, string banner, string limit)
		{
			titleText.text = title;
			explainText.text = explain;

			timeRoot.SetActive(!string.IsNullOrEmpty(limit));
			timeText.text = limit;

			bannerImage.gameObject.SetActive(false);
			bannerPath = banner;
			imageManager.RequestImage(OnBannerLoaded, PaidShopImageInfo.ImageType.Banner, bannerPath);
		}

		private void OnBannerLoaded(Texture2D banner)
		{
			if (!banner)
			{
				return;
			}
			bannerImage.gameObject.SetActive(true);
			bannerImage.texture = banner;
		}

		private void AddGachaButton(SpinType type, GachaSet set)
		{
			var button = Instantiate(gachaButtonTemplate, gachaButtonTemplate.transform.parent);
			button.gameObject.SetActive(true);
			button.SetGachaSet(type, set);
			button.onClick.AddListener(OnClickGachaButton);
			gachaButtons.Add(button);
		}

		private void ClearGachaButtons()
		{
			foreach (var button in gachaButtons)
			{
				Destroy(button.gameObject);
			}
			gachaButtons.Clear();
		}

		private int GetMaxPurchaseNum()
		{
			if (productData.purchase_limit > 0)
			{
				return Mathf.Max(productData.purchase_limit - productData.purchase_number, 1);
			}
			return MaxPurchaseNum;
		}

		private bool IsOperable()
		{
			return !isBusy && (isManagerBusy == null || !isManagerBusy());
		}

		private void ResetPage(bool useAnimation)
		{
			isPageResetting = true;
			pageScroll.ScrollTo(CenterPage, 0, useAnimation);
			isPageResetting = false;
		}

		//===========================================================================
		private void OnClickGachaButton(PaidShopGachaButton button)
		{
			if (!IsOperable() || gachaInfo == null)
			{
				return;
			}

			var data = new GachaSpinData();
			data.type = button.spinType;
			data.info = gachaInfo;
			data.set = button.gachaSet;
			onClickGacha.Invoke(data);
		}

		private void OnClickPurchase()
		{
			if (!IsOperable() || productData == null)
			{
				return;
			}
			onClickProduct.Invoke(productData, purchaseNum);
		}

		private void OnClickNumUp()
		{
			if (productData == null || purchaseNum >= GetMaxPurchaseNum())
			{
				return;
			}
			purchaseNum++;
			UpdatePrice();
		}

		private void OnClickNumDown()
		{
			if (productData == null || purchaseNum <= 1)
			{
				return;
			}
			purchaseNum--;
			UpdatePrice();
		}

		private void OnClickNextButton()
		{
			pageScroll.ScrollTo(CenterPage + 1, 0);
		}

		private void OnClickPrevButton()
		{
			pageScroll.ScrollTo(CenterPage - 1, 0);
		}

		private void OnPageChanged(int prevIndex, int selectIndex)
		{
			if (isPageResetting || selectIndex == CenterPage)
			{
				return;
			}

			if (selectIndex > CenterPage)
			{
				onClickNext.Invoke();
			}
			else
			{
				onClickPrev.Invoke();
			}
		}

		private void OnClickLineup()
		{
			if (!IsOperable() || gachaInfo == null)
			{
				return;
			}
			StartCoroutine(LineupTask());
		}

		private void OnClickPreview()
		{
			if (!IsOperable() || gachaInfo == null || gachaInfo.gacha_prize == null)
			{
				return;
			}
			StartCoroutine(PreviewTask());
		}

		// ラインナップ表示
		private IEnumerator LineupTask()
		{
			isBusy = true;
			bool isClosed = false;
			if (!lineupWindow)
			{
				lineupWindow = ShopLineup.ShopLineupWindow.Create(() => isClosed = true);
			}
			lineupWindow.SetAvatarPreviewPack(previewPack);
			// ラインナップ側で賞品がまとめられるので複製を渡す
			lineupWindow.SetGachaInfo(CopyGachaInfo(gachaInfo));
			yield return lineupWindow.OpenTask();
			yield return new WaitUntil(() => isClosed || !lineupWindow);

			if (lineupWindow)
			{
				Destroy(lineupWindow.gameObject);
				lineupWindow = null;
			}
			isBusy = false;
		}

		// アバタープレビュー表示
		private IEnumerator PreviewTask()
		{
			isBusy = true;
			bool isClosed = false;
			previewWindow = ShopPreview.ShopPreviewWindow.Create(pack => isClosed = true);
			previewWindow.ShutDownButtonFunc = onClickKill.Invoke;
			previewWindow.SetInfo(gachaInfo, previewPack);
			yield return previewWindow.OpenTask();
			yield return new WaitUntil(() => isClosed || !previewWindow);

			if (previewWindow)
			{
				Destroy(previewWindow.gameObject);
				previewWindow = null;
			}
			isBusy = false;
		}

		private static GachaDetailInfo CopyGachaInfo(GachaDetailInfo src)
		{
			var info = new GachaDetailInfo();
			info.gacha_id = src.gacha_id;
			info.name = src.name;
			info.category = src.category;
			info.box_flg = src.box_flg;
			info.gacha_prize_count = src.gacha_prize_count;
			if (src.gacha_prize != null)
			{
				info.gacha_prize = Array.ConvertAll(src.gacha_prize, CopyGachaPrize);
			}
			return info;
		}

		private static GachaPrize CopyGachaPrize(GachaPrize src)
		{
			var prize = new GachaPrize();
			prize.product_id = src.product_id;
			prize.product_name = src.product_name;
			prize.game_id = src.game_id;
			prize.category = src.category;
			prize.icon_id = src.icon_id;
			prize.explain1 = src.explain1;
			prize.prize_id = src.prize_id;
			prize.is_purchased = src.is_purchased;
			prize.stack = src.stack;
			prize.product_type = src.product_type;
			prize.rare = src.rare;
			return prize;
		}
	}
}
