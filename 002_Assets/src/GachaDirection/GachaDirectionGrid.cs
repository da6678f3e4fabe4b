/*
 * Shows a paged grid of gacha prize cards that the player opens one at a time or all at once, then
 * closes or continues. Create builds the panel and sets the gem frame, and SetInfo splits the
 * prizes into pages of cardMaxPerPage on the SnapScrollRect, storing each page's cards in
 * cardPageDic. Opening runs as coroutines: CardOpenTask or CardAllOpenTask stops the scroll view
 * taking raycasts, and CardsOpenTask plays the effects and sound, waits out a skippable timer,
 * then marks the cards Opened. Once every card is opened, a card click shows the result window,
 * and the close and continue buttons raise onClickClose and onClickContinue. The effect properties
 * parent their instances under effectRoot, and flashEffect and openSE destroy the instance they
 * replace.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UGUI;
using static GachaDirection.GachaDirection;

namespace GachaDirection
{
	public class GachaDirectionGrid : UGUI.UIPanel
	{
		/// <summary>
		/// Once the open timer has this many seconds or fewer left, pressing skip no longer ends
		/// the wait early. A skip taken earlier seeks the flash animations and sound forward, to
		/// this many seconds before their end.
		/// </summary>
		const float SeekEnableRemainTime = 0.15f;

		[SerializeField]
		private GameObject _fadePanel = null;
		private GameObject fadePanel { get { return _fadePanel; } }

		[SerializeField]
		private PaidShop.PaidShopFrameArea _frameArea = null;
		public PaidShop.PaidShopFrameArea frameArea { get { return _frameArea; } }

		[SerializeField]
		private GameObject _pageRootTemplate = null;
		private GameObject pageRootTemplate { get { return _pageRootTemplate; } }

		[SerializeField]
		private GameObject _effectRoot = null;
		private GameObject effectRoot { get { return _effectRoot; } }

		/// <summary>
		/// SetInfo divides the prize count by this, so it must be above zero.
		/// </summary>
		[SerializeField]
		private int _cardMaxPerPage = 10;
		private int cardMaxPerPage { get { return _cardMaxPerPage; } }

		[SerializeField]
		private Text _skipText = null;
		private Text skipText { get { return _skipText; } }

		[SerializeField]
		private Text _continueText = null;
		private Text continueText { get { return _continueText; } }

		[SerializeField]
		private Text _closeText = null;
		private Text closeText { get { return _closeText; } }

		[SerializeField]
		private Button _allOpenButton = null;
		private Button allOpenButton { get { return _allOpenButton; } }

		[SerializeField]
		private Button _continueButton = null;
		private Button continueButton { get { return _continueButton; } }

		[SerializeField]
		private Button _closeButton = null;
		private Button closeButton { get { return _closeButton; } }

		[SerializeField]
		private Button _nextButton = null;
		private Button nextButton { get { return _nextButton; } }

		[SerializeField]
		private Button _prevButton = null;
		private Button prevButton { get { return _prevButton; } }

		[SerializeField]
		private Button _openSkipButton = null;
		private Button openSkipButton { get { return _openSkipButton; } }

		[SerializeField]
		private GameObject _skipRoot = null;
		private GameObject skipRoot { get { return _skipRoot; } }

		[SerializeField]
		private GameObject _closeRoot = null;
		private GameObject closeRoot { get { return _closeRoot; } }

		[SerializeField]
		private SnapScrollRect _scrollView = null;
		private SnapScrollRect scrollView { get { return _scrollView; } }

		[SerializeField]
		private RawImage _backgroundRawImage = null;
		private RawImage backgroundRawImage { get { return _backgroundRawImage; } }

		/// <summary>
		/// Created by the backgroundObject setter and destroyed in OnDestroy.
		/// </summary>
		private RenderTexture backgroundRenderTex { get; set; }

		/// <summary>
		/// Keys each page's GridLayoutGroup to the cards placed in it. SetInfo adds the pages in
		/// page order, and CardAllOpenTask scrolls forward once per entry as it walks them.
		/// </summary>
		private CompactDictionary<GridLayoutGroup, List<GachaDirectionCard>> cardPageDic { get; set; }

		private GachaResult.GachaResultWindow resultWindow { get; set; }

		/// <summary>
		/// True only when a result window exists and is active in the hierarchy. The click handlers
		/// check it so that input is ignored while the window shows.
		/// </summary>
		private bool isResultWindowOpend { get { return resultWindow && resultWindow.gameObject.activeInHierarchy; } }

		public Button.ButtonClickedEvent onClickClose { get; private set; }

		public Button.ButtonClickedEvent onClickContinue { get; private set; }

		public GameObject flashEffect
		{
			get { return _flashEffect; }
			// Destroys the current effect before taking the new one, so assigning null just
			// removes it. A new effect is parented under effectRoot with the FlashEffect sorting
			// order.
			set
			{
				if (_flashEffect)
					Destroy(_flashEffect);

				_flashEffect = value;
				if (_flashEffect)
				{
					_flashEffect.transform.SetParent(effectRoot.transform, false);
					SetSortingOrder(_flashEffect, OrderLayer.FlashEffect);
				}
			}
		}
		private GameObject _flashEffect;

		public GameObject backgroundObject
		{
			get { return _backgroundObject; }
			// Moves the object to y -5000 and points its child camera at a new render texture
			// sized by graphicConfig from the screen size. backgroundRawImage displays that
			// texture. The camera's AudioListener is destroyed.
			set
			{
				_backgroundObject = value;
				if (_backgroundObject)
				{
					_backgroundObject.transform.position = new Vector3(0, -5000, 0);

					var camera = _backgroundObject.GetComponentInChildren<Camera>();

					if (camera)
					{
						var width = SceneManager.inst.graphicConfig.GetImageSize(Screen.width);
						var height = SceneManager.inst.graphicConfig.GetImageSize(Screen.height);
						backgroundRenderTex = new RenderTexture(width, height, 24, RenderTextureFormat.Default);
						camera.targetTexture = backgroundRenderTex;
						backgroundRawImage.texture = backgroundRenderTex;

						var audioLinsner = camera.GetComponent<AudioListener>();
						if (audioLinsner)
							Destroy(audioLinsner);
					}
				}
			}
		}
		private GameObject _backgroundObject;

		public GameObject cloudEffect
		{
			// Parents the effect under effectRoot with the CloudEffect sorting order. Unlike
			// flashEffect, it does not destroy a previous value.
			set
			{
				_cloudEffect = value;
				if (_cloudEffect)
				{
					_cloudEffect.transform.SetParent(effectRoot.transform, false);
					SetSortingOrder(_cloudEffect, OrderLayer.CloudEffect);
				}
			}
			get { return _cloudEffect; }
		}
		private GameObject _cloudEffect;

		public GameObject openSE
		{
			get { return _openSE; }
			// Replaces and destroys the previous sound object. The new one must carry an
			// AudioSource, which takes its mute and volume from the UI sound settings.
			set
            {
				if (_openSE)
					Destroy(_openSE);

				_openSE = value;
				if (_openSE)
                {
					_openSE.transform.SetParent(effectRoot.transform, false);

					var ase = _openSE.GetComponent<AudioSource>();
					ase.mute = SceneManager.inst.uiSoundConfig.isMuteUi;
					ase.volume = SceneManager.inst.uiSoundConfig.uiVolume;
				}
			}
		}
		private GameObject _openSE;

		/// <summary>
		/// Stored only as the continue button's active state, so hiding the button also disables
		/// continuing.
		/// </summary>
		private bool enableOneMore { get { return continueButton.gameObject.activeSelf; } set { continueButton.gameObject.SetActive(value); } }

		private CompactDictionary<string, GameObject> resourceTable { get; set; }

		private PaidShop.AvatarPreviewPack previewPack { get; set; }

		public bool isAllOpened
		{
			// Returns false on the first card, on any page, that is not Opened. With no pages at
			// all it returns true.
			get
			{
				foreach (var cardList in cardPageDic.Values)
				{
					if (cardList.Find(card => card.openState != GachaDirectionCard.State.Opened) != null)
						return false;
				}
				return true;
			}
		}

		public bool isAnyOpening
		{
			get
			{
				foreach (var cardList in cardPageDic.Values)
				{
					if (cardList.Find(card => card.openState == GachaDirectionCard.State.Opening) != null)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Set by the skip button or the back key, and reset to false at the start of each
		/// skippable wait.
		/// </summary>
		private bool isOpenSkip { get; set; }

		/// <summary>
		/// OnCardClick calls this without a null check once all cards are open, so it must be
		/// assigned before then.
		/// </summary>
		public System.Func<bool> isManagerBusy { private get; set; }

		public static GachaDirectionGrid Create(
			CompactDictionary<string, GameObject> resources, PaidShop.AvatarPreviewPack previewPack,
			PaidShop.GemData gemData, DispData dispData)
		{
			// The gem and ticket counts and their enabled flags go to the frame area. The frame
			// area stays hidden (see Awake) until every card is opened.
			var panel = UGUI.UIUtil.CreatePanelUI<GachaDirectionGrid>(
					"UGUI/GachaDirection/DirectionGridPanel", CanvasManager.Layer.SceneUI);

			panel.resourceTable = resources;
			panel.previewPack = previewPack;
			panel.frameArea.SetGem(gemData.gem, gemData.ticket);
			panel.frameArea.SetGemEnable(dispData.gemOk, dispData.ticketOk);
			panel.enableOneMore = dispData.continueOk;

			return panel;
		}

		void Awake()
		{
			// The fade panel starts transparent and lets clicks through. The scroll view takes no
			// raycasts until SetInfo enables them, and the gem frame stays hidden until every card
			// has been opened.
			SetCanvasSortingOrder(backgroundRawImage.gameObject, OrderLayer.BackgroundMap);
			SetCanvasSortingOrder(fadePanel, OrderLayer.Canvas);

			var canvasGroup = fadePanel.CanvasGroup();
			canvasGroup.alpha = 0.0f;
			canvasGroup.blocksRaycasts = false;

			frameArea.gameObject.SetActive(false);

			scrollView.CanvasGroup().blocksRaycasts = false;

			cardPageDic = new CompactDictionary<GridLayoutGroup, List<GachaDirectionCard>>();

			onClickClose = new Button.ButtonClickedEvent();
			onClickContinue = new Button.ButtonClickedEvent();
			RegistEvent();

			closeText.text = StringTable.GetStringTable(StringTable.TableData.GACHADIRECTION_100);
			continueText.text = StringTable.GetStringTable(StringTable.TableData.GACHADIRECTION_99);
			skipText.text = StringTable.GetStringTable(StringTable.TableData.GACHA_15);
			openSkipButton.gameObject.SetActive(false);
		}

		void Start()
		{
			// Any canvas height above the minimum is split across the grid's row spacing at one
			// third per gap. For example, 90 extra pixels add 30 to spacing.y. Extra width
			// stretches the page template to the scroll view's width. Pages are cloned from this
			// template in SetInfo.
			var remainSize = CanvasManager.instance.canvasSize - UGUI.UIUtil.minCanvasSize;

			if (remainSize.y > 0)
			{
				var layout = pageRootTemplate.GetComponentInChildren<GridLayoutGroup>();
				var spacing = layout.spacing;
				spacing.y = Mathf.CeilToInt(spacing.y + remainSize.y / 3);
				layout.spacing = spacing;
			}

			if (remainSize.x > 0)
			{
				var rectTrans = pageRootTemplate.RectTransform();
				var sizeDelta = rectTrans.sizeDelta;
				sizeDelta.x = scrollView.RectTransform().rect.width;
				rectTrans.sizeDelta = sizeDelta;
			}
		}

		void OnDestroy()
		{
			// The raw image lets go of the texture before the render texture is destroyed.
			// Assigning null to backgroundObject passes through its setter's null branch and does
			// nothing more.
			if (backgroundRawImage)
				backgroundRawImage.texture = null;

			if (backgroundRenderTex)
			{
				Destroy(backgroundRenderTex);
				backgroundRenderTex = null;
			}

			if (backgroundObject)
			{
				Destroy(backgroundObject);
				backgroundObject = null;
			}

			if (resultWindow)
				Destroy(resultWindow.gameObject);

			resourceTable = null;
		}

		void RegistEvent()
		{
			allOpenButton.onClick.AddListener(OnAllOpenClick);
			openSkipButton.onClick.AddListener(OnOpenSkipClick);
			continueButton.onClick.AddListener(OnContinueClick);
			closeButton.onClick.AddListener(OnCloseClick);
			nextButton.onClick.AddListener(OnNextClick);
			prevButton.onClick.AddListener(OnPrevClick);
			scrollView.onPageChangedH.AddListener(OnPageChanged);
		}

		void UnregistEvent()
		{
			allOpenButton.onClick.RemoveListener(OnAllOpenClick);
			openSkipButton.onClick.RemoveListener(OnOpenSkipClick);
			continueButton.onClick.RemoveListener(OnContinueClick);
			closeButton.onClick.RemoveListener(OnCloseClick);
			nextButton.onClick.RemoveListener(OnNextClick);
			prevButton.onClick.RemoveListener(OnPrevClick);
			scrollView.onPageChangedH.RemoveListener(OnPageChanged);
		}

		private GameObject InstantiateFromResourceTable(string resourceTableKey)
		{
			// A resource table entry that is null or destroyed yields null instead of an instance.
			// Callers then store null as the effect.
			var res = resourceTable[resourceTableKey];
			if (!res)
				return null;

			return Instantiate(res);
		}

		public void SetInfo(PaidShop.GachaPurchaseInfo purchaseInfo, bool skipOpen)
		{
			// Rounds up to whole pages. For example, 23 prizes at 10 per page give 2 + 1 = 3 pages
			// holding 10, 10 and 3 cards. With no prizes there are no pages and both arrow buttons
			// are hidden.
			var pageNum = purchaseInfo.gacha_prize.Count / cardMaxPerPage + (purchaseInfo.gacha_prize.Count%cardMaxPerPage > 0 ? 1 : 0);
			for (int pageCnt = 0; pageCnt < pageNum; ++pageCnt)
			{
				var pageRoot = Instantiate(pageRootTemplate, scrollView.content);
				pageRoot.SetActive(true);
				var rootLayout = pageRoot.GetComponentInChildren<GridLayoutGroup>();

				var cardList = new List<GachaDirectionCard>();
				for (int cardCnt = 0; cardCnt < cardMaxPerPage && pageCnt * cardMaxPerPage + cardCnt < purchaseInfo.gacha_prize.Count; ++cardCnt)
				{
					var obtainData = purchaseInfo.gacha_prize[pageCnt * cardMaxPerPage + cardCnt];
					var item = GlobalResources.instance.itemData.find(obtainData.game_id);
					var card = GachaDirectionCard.Create(rootLayout.transform);
					card.itemElement = item;
					card.prizeElement = obtainData;
					card.onClick.AddListener(OnCardClick);
					// When opening is skipped, the card shows the back effect of its real rarity.
					// Otherwise it uses the displayed rarity, which CardsOpenTask may later reveal
					// as different.
					card.backEffect = InstantiateFromResourceTable(GetBacksideEffectPath(skipOpen ? obtainData.rare : obtainData.dispRare));
					card.openState = skipOpen ? GachaDirectionCard.State.Opened : GachaDirectionCard.State.Closed;
					cardList.Add(card);
				}

				cardPageDic.Add(rootLayout, cardList);
			}

			scrollView.hPageNum = pageNum;

			// Only the next arrow can be needed at first, because the view starts on page 0.
			if (pageNum > 1)
			{
				StartCoroutine(UGUI.UIUtil.Wakeup(nextButton.gameObject, 0.25f));
				StartCoroutine(UGUI.UIUtil.Sleep(prevButton.gameObject, 0.0f));
			}
			else
			{
				StartCoroutine(UGUI.UIUtil.Sleep(nextButton.gameObject, 0.0f));
				StartCoroutine(UGUI.UIUtil.Sleep(prevButton.gameObject, 0.0f));
			}

			StartCoroutine(UGUI.UIUtil.Wakeup(fadePanel, 0.25f));
			scrollView.CanvasGroup().blocksRaycasts = true;
			
			// When opening is skipped, the close buttons show at once. Otherwise they stay hidden
			// until CardOpenTask or CardAllOpenTask finds every card opened.
			if (skipOpen)
			{
				StartCoroutine(UGUI.UIUtil.Sleep(skipRoot, 0.0f));
				StartCoroutine(UGUI.UIUtil.Wakeup(closeRoot, 0.25f));
				closeButton.Select();
			}
			else
			{
				StartCoroutine(UGUI.UIUtil.Sleep(closeRoot, 0.0f));
				allOpenButton.Select();
			}
		}

		public override bool OnBackKey()
		{
			// During a skippable wait, the back key acts as skip. Otherwise it closes only when
			// everything is opened and both the panel and the scroll view accept input. It returns
			// true in every case, so the key is always consumed.
			if (openSkipButton.gameObject.activeSelf)
            {
				OnOpenSkipClick();
            }
			else if (!isResultWindowOpend && this.CanvasGroup().blocksRaycasts && scrollView.CanvasGroup().blocksRaycasts)
			{
				if (isAllOpened)
					OnCloseClick();
			}
			return true;
		}

		private void OnOpenSkipClick()
        {
			isOpenSkip = true;
        }

		private void OnCardClick(GachaDirectionCard card)
		{
			// Once all cards are open, a click shows that card's item in the result window, which
			// is created once and then reused, unless the manager is busy. Before that, only a
			// Closed card responds, and only while no other card is opening.
			if (scrollView.animationing || isResultWindowOpend)
				return;

			if (isAllOpened && !isManagerBusy())
			{
				if (!resultWindow)
					resultWindow = GachaResult.GachaResultWindow.Create(() => { });

				resultWindow.SetItemInfo(card.itemElement, previewPack);
				StartCoroutine(resultWindow.OpenTask());
				return;
			}

			if (card.openState != GachaDirectionCard.State.Closed || isAnyOpening)
				return;

			StartCoroutine(CardOpenTask(card));
		}

		private void OnAllOpenClick()
		{
			// The opening routines turn off scroll raycasts, so this check also refuses a second
			// open-all while one is still running.
			if (isAnyOpening ||
				scrollView.animationing || isAllOpened || isResultWindowOpend ||
				!scrollView.CanvasGroup().blocksRaycasts)
				return;

			StartCoroutine(CardAllOpenTask());
		}

		private void OnNextClick()
		{
			if (isAnyOpening ||
				scrollView.animationing || isResultWindowOpend ||
				!scrollView.CanvasGroup().blocksRaycasts)
				return;
			
			StartCoroutine(NextPageTask());
		}

		private void OnPrevClick()
		{
			if (isAnyOpening ||
				scrollView.animationing || isResultWindowOpend ||
				!scrollView.CanvasGroup().blocksRaycasts)
				return;

			StartCoroutine(PrevPageTask());
		}

		private void OnCloseClick()
		{
			// Both close and continue fire only after every card is opened and no result window is
			// showing.
			if (isAllOpened && !isAnyOpening && !isResultWindowOpend)
				onClickClose.Invoke();
		}

		private void OnContinueClick()
		{
			if (isAllOpened && !isAnyOpening && !isResultWindowOpend)
				onClickContinue.Invoke();
		}


		private void OnPageChanged(int prevIndex, int currentIndex)
		{
			// For example, with 3 pages, moving from 1 to 2 makes currentIndex + 1 reach 3, so the
			// next arrow sleeps. Moving back from 2 to 1 makes prevIndex + 1 equal 3, so the next
			// arrow wakes. The previous arrow wakes on leaving page 0 and sleeps on returning to
			// it.
			if (prevIndex+1 >= scrollView.hPageNum && currentIndex < scrollView.hPageNum)
				StartCoroutine(UGUI.UIUtil.Wakeup(nextButton.gameObject, 0.25f));

			if (prevIndex < scrollView.hPageNum && currentIndex+1 >= scrollView.hPageNum)
				StartCoroutine(UGUI.UIUtil.Sleep(nextButton.gameObject, 0.25f));

			if (prevIndex == 0 && currentIndex > 0)
				StartCoroutine(UGUI.UIUtil.Wakeup(prevButton.gameObject, 0.25f));

			if (prevIndex > 0 && currentIndex < 1)
				StartCoroutine(UGUI.UIUtil.Sleep(prevButton.gameObject, 0.25f));
		}

		private IEnumerator NextPageTask()
		{
			// Clamped to the last page. When already there, the routine ends without scrolling.
			int page = Mathf.Min(scrollView.hIndex+1, scrollView.hPageNum-1);
			if (scrollView.hIndex == page)
				yield break;

			scrollView.ScrollTo(page, 0);
			yield return new WaitWhile(() => { return scrollView.animationing; });
		}

		private IEnumerator PrevPageTask()
		{
			int page = Mathf.Max(scrollView.hIndex-1, 0);
			if (scrollView.hIndex == page)
				yield break;

			scrollView.ScrollTo(page, 0);
			yield return new WaitWhile(() => { return scrollView.animationing; });
		}

		private IEnumerator CardOpenTask(GachaDirectionCard card)
		{
			// Blocks card and scroll input for the whole animation. If this open finishes the set,
			// the skip area swaps for the close area and the gem frame.
			scrollView.CanvasGroup().blocksRaycasts = false;

			var cards = new List<GachaDirectionCard>() { card };
			yield return CardsOpenTask(cards);
			if (isAllOpened)
            {
				StartCoroutine(UGUI.UIUtil.Sleep(skipRoot, 0.0f));
				yield return new WaitForSeconds(0.1f);
				StartCoroutine(UGUI.UIUtil.Wakeup(closeRoot, 0.25f));
				StartCoroutine(UGUI.UIUtil.Wakeup(frameArea.gameObject, 0.25f));
			}

			scrollView.CanvasGroup().blocksRaycasts = true;
		}

		private IEnumerator CardAllOpenTask()
		{
			// Returns to page 0 first, then opens each page's closed cards in turn. Between pages
			// it waits 2.5 seconds, which the skip button or back key can cut short, before
			// scrolling to the next page. After the last page there is no pause, because pageIndex
			// has reached hPageNum - 1.
			scrollView.CanvasGroup().blocksRaycasts = false;

			if (scrollView.hIndex != 0)
			{
				scrollView.ScrollTo(0, 0);
				yield return new WaitWhile(() => { return scrollView.animationing; });
			}

			int pageIndex = 0;
			foreach (var page in cardPageDic)
			{
				yield return CardsOpenTask(page.Value);

				if (pageIndex < scrollView.hPageNum-1)
				{
					++pageIndex;
					openSkipButton.gameObject.SetActive(true);
					isOpenSkip = false;
					float timer = 2.5f;
					while (timer > 0f && !isOpenSkip)
					{
						yield return null;
						timer -= Time.deltaTime;
					}
					openSkipButton.gameObject.SetActive(false);

					yield return NextPageTask();
				}
			}
			StartCoroutine(UGUI.UIUtil.Sleep(skipRoot, 0.0f));
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(UGUI.UIUtil.Wakeup(closeRoot, 0.25f));
			StartCoroutine(UGUI.UIUtil.Wakeup(frameArea.gameObject, 0.25f));

			scrollView.CanvasGroup().blocksRaycasts = true;

			closeButton.Select();
		}

		private IEnumerator CardsOpenTask(List<GachaDirectionCard> cardList)
		{
			// Only the Closed cards on the list are opened. A list with none of them ends at once,
			// without sound or flash.
			var openList = cardList.FindAll(card => card.openState == GachaDirectionCard.State.Closed);
			if (openList.Count <= 0)
				yield break;

			openList.ForEach(card => { card.openState = GachaDirectionCard.State.Opening; });

			// The flash source is the last card whose real rarity differs from its displayed one,
			// or the first card if none differs. Its pair of rarities chooses the sound, the flash
			// effect and a default wait of 4.6 rather than 3.5 seconds.
			GachaDirectionCard flashSourceCard = openList[0];
			openList.ForEach(card =>
			{
				card.frontEffect = InstantiateFromResourceTable(GetOpenEffectPath(card.prizeElement.rare, card.prizeElement.dispRare));
				if (card.prizeElement.rare != card.prizeElement.dispRare)
					flashSourceCard = card;
			});

			openSE = InstantiateFromResourceTable(GetOpenSE(flashSourceCard.prizeElement.rare, flashSourceCard.prizeElement.dispRare));
			float waitTime = (flashSourceCard.prizeElement.rare != flashSourceCard.prizeElement.dispRare) ? 4.6f : 3.5f;

			flashEffect = InstantiateFromResourceTable(GetFlashEffectPath(flashSourceCard.prizeElement.rare, flashSourceCard.prizeElement.dispRare));
			waitTime = GetEventTime(flashEffect, waitTime);

			openSkipButton.gameObject.SetActive(true);
			isOpenSkip = false;
			float timer = waitTime;
			// The loop ends when the timer runs out, or on a skip while more than
			// SeekEnableRemainTime is left. For example, a skip with 2 of 3.5 seconds left exits
			// at once, and a skip with 0.1 left waits the 0.1 out.
			while (timer > 0f && (!isOpenSkip || timer <= SeekEnableRemainTime))
			{
				yield return null;
				timer -= Time.deltaTime;
			}
			if (timer > SeekEnableRemainTime)
            {
				// The flash animations and sound are sought to 0.15 seconds before the end of the
				// wait. For a 3.5 second wait, that is the 3.35 second mark.
				var remainTime = Mathf.Max(waitTime - SeekEnableRemainTime, 0);

				if (flashEffect)
					CommonUtil.SeekToAnimations(flashEffect.GetComponentsInChildren<Animation>(true), remainTime);
				if (openSE)
					CommonUtil.SeekToAudioSource(openSE.GetComponent<AudioSource>(), remainTime);
			}

			// The cards are marked Opened only after the wait. Each card's front effect is
			// removed, and a card whose real rarity differs from its displayed one gets the
			// reversal back effect for its displayed rarity.
			openList.ForEach(card =>
			{
				card.openState = GachaDirectionCard.State.Opened;
				Destroy(card.frontEffect);
				if (card.prizeElement.rare != card.prizeElement.dispRare)
					card.backEffect = InstantiateFromResourceTable(GetReversalBacksideEffectPath(card.prizeElement.dispRare));
			});
			openSkipButton.gameObject.SetActive(false);
		}
	}

}
