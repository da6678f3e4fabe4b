/*
 * A trade screen where recycle points are spent on shop items. It fills a paged, scrolling list of
 * at most ten bars from choiceShopElementArray and shows either the description or a 3D preview of
 * the selected item. A quantity counter drives the point cost and whether the trade button is
 * enabled. Awake creates the bars from the default sort, and Start sets up the counter, the sort
 * list and the viewers, then selects the first bar. The shared isClickTask flag keeps inputs from
 * overlapping: a handler sets it before starting a coroutine, and the coroutine clears it when it
 * finishes. Any change to the list (sort, filter, page, checkbox or trade) runs UpdateBar, then
 * ClickBar on the first bar.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UGUI.Preview;

namespace RecyclePoint {

	public class RecyclePointTradeMenu : UiPanelControl {
		const string CHECK_BOX_CLICK_FNC_NAME = "ClickCheckBox";
		const string BAR_PREFAB_PATH = "ui/RecyclePoint/RecyclePointBar";
		/// <summary>
		/// Used both as the number of bars created and as the page size, so page index n starts at
		/// eligible element n * 10.
		/// </summary>
		const int MAX_BAR_NUM = 10;

		[SerializeField]
		UILabel leftTitleLabel = null;
		[SerializeField]
		UILabel rightTitleLabel = null;
		[SerializeField]
		UILabel closeButtonText = null;
		[SerializeField]
		UILabel okButtonText = null;
		[SerializeField]
		UILabel notTradeDispText = null;
		[SerializeField]
		UILabel sortText = null;

		[SerializeField]
		UILabel useRecyclePointText	= null;
		[SerializeField]
		UILabel useRecyclePointUnitText	= null;
		[SerializeField]
		UILabel useRecyclePointNumLabel	= null;

		[SerializeField]
		UILabel possessionRecyclePointText		= null;
		[SerializeField]
		UILabel possessionRecyclePointUnitText	= null;
		[SerializeField]
		UILabel possessionRecyclePointNumLabel	= null;

		[SerializeField]
		UILabel detailButtonText	= null;
		[SerializeField]
		UILabel previewButtonText	= null;

		[SerializeField]
		GameObject okButton	= null;
		[SerializeField]
		GameObject closeButton	= null;
		[SerializeField]
		GameObject dispDontBuyItemButton = null;
		[SerializeField]
		GameObject previewButton = null;
		[SerializeField]
		GameObject detailButton = null;
		[SerializeField]
		UICheckbox notTradeUnDispItemCheckBox = null;
		[SerializeField]
		PullDownListButton changeSortPullDownButton = null;

		[SerializeField]
		UISprite previewButtonSprite = null;
		[SerializeField]
		UISprite detailButtonSprite = null;
		[SerializeField]
		UISprite okButtonSprite = null;

		[SerializeField]
		Collider okButtonCollider = null;
		[SerializeField]
		Collider previewButtonCollider = null;

		[SerializeField]
		GameObject previewRootObj = null;
		[SerializeField]
		GameObject detailRootObj = null;

		[SerializeField]
		ScrollBarPanel_lambda scrollBarPanel = null;
		[SerializeField]
		BarPageControl barPageControl = null;
		[SerializeField]
		DispItemBarBase dispItemBar = null;
		[SerializeField]
		ItemDescPanel itemDescPanel = null;
		[SerializeField]
		CountInput tradeNumInput = null;

		[SerializeField]
		GameObject avatarPreviewObject = null;
		[SerializeField]
		AvatarPreview avatarPreview	= null;
		[SerializeField]
		Camera prevCamera = null;
		[SerializeField]
		GameObject previewBack = null;
		[SerializeField]
		PetViewer petViewer	= null;

		[SerializeField]
		Transform leftTop = null;
		[SerializeField]
		Transform rightButtom = null;
		[SerializeField]
		GameObject furnitureCollider = null;

		/// <summary>
		/// Created in InitViewers during Start, before the first ClickBar runs; Awake-time code
		/// must not touch it.
		/// </summary>
		ModelViewer furnitureViewer = null;

		/// <summary>
		/// While true, bar clicks, page changes, child button clicks and the back key are ignored;
		/// each coroutine that finishes a task sets it back to false.
		/// </summary>
		bool isClickTask = false;
		/// <summary>
		/// True shows detailRootObj (description), false shows previewRootObj with one of the 3D
		/// viewers; InitViewers starts in detail mode.
		/// </summary>
		bool isDetailMode = false;
		/// <summary>
		/// Mirrors the checkbox; when true, UpdateBar and GetBuyItemNum skip elements whose
		/// needPoint exceeds the possessed points.
		/// </summary>
		bool isUnDispNotTradeItem = false;

		RecyclePointManager.TradeSortKind nowSortKind = RecyclePointManager.TradeSortKind.Default;
		List<string> sortNameList = null;
		List<RecyclePointBar> barList = null;
		/// <summary>
		/// Source of every bar's content; replaced by ChageSort or by the filter window's result.
		/// </summary>
		RecycleShopElement[] choiceShopElementArray	= null;

		GameObject selectedBarObj = null;
		/// <summary>
		/// Null means nothing is selected; UpdateRecyclePointText, the trade callback and the mode
		/// buttons all branch on it.
		/// </summary>
		RecyclePointBar selectedBar = null;

		/// <summary>
		/// Server time at which CheckBuy judges availability; it is only refreshed in Start and
		/// after a trade, so sort, page and checkbox rebuilds all judge against the same moment.
		/// </summary>
		DateTime dispComparTime;

		/// <summary>
		/// Kept between filter windows and passed back in as the starting settings.
		/// </summary>
		ItemSortFilterWindow.SortFilterSettings filterSetting;

		UIFocusableComponent focus = null;

		public static GameObject Create(){
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/RecyclePoint/RecyclePointTradeMenu");
		}

		protected override void Awake() {
			base.Awake();

			// Unchecked so the checkbox matches isUnDispNotTradeItem's initial false.
			this.notTradeUnDispItemCheckBox.isChecked = false;

			this.SetText();
			this.AddRedirectCom();
			
			// The checkbox calls ClickCheckBox by name on this object, so renaming that method
			// breaks the checkbox.
			this.notTradeUnDispItemCheckBox.eventReceiver = this.gameObject;
			this.notTradeUnDispItemCheckBox.functionName = RecyclePointTradeMenu.CHECK_BOX_CLICK_FNC_NAME;

			this.InitScrollBarPanel();
			this.nowSortKind = RecyclePointManager.TradeSortKind.Default;
			this.choiceShopElementArray = RecyclePointManager.instance.GetShopElement(this.nowSortKind);
			// Bars are built here so barList exists before Start indexes barList[0].
			this.CreateBar();
		}

		private void Start() {
			this.dispComparTime = SceneManager.serverTimeManager.SeverTime;

			this.InitChangeSortPullDown();

			// Placeholder range until SetNumInputInfo sets the real maximum; every count change
			// recomputes the cost and the trade button state.
			this.tradeNumInput.NowCnt = 1;
			this.tradeNumInput.MaxCnt = 1;
			this.tradeNumInput.MinCnt = 1;
			this.tradeNumInput.CountChangeFunc = (num)=>{
				this.UpdateRecyclePointText();
			};
			
			this.UpdateBar();
			this.scrollBarPanel.ScrollReset();

			this.InitViewers();

			// Set before the first ClickBar so input stays blocked until the initial selection
			// finishes; ClickBar clears it.
			this.isClickTask = true;
			this.StartCoroutine(
				this.ClickBar(barList[0].gameObject)
			);
			SetFocus();
		}

		void SetText(){
			this.notTradeDispText.text	= StringTable.GetStringTable(StringTable.TableData.TRADE__NOTDISPLAY);
			this.leftTitleLabel.text	= StringTable.GetStringTable(StringTable.TableData.TRADE__PRODUCT);
			this.rightTitleLabel.text	= StringTable.GetStringTable(StringTable.TableData.TRADE__BUY_PLACE);

			this.detailButtonText.text	= StringTable.GetStringTable(StringTable.TableData.TRADE_SHOW_DETAIL);
			this.previewButtonText.text	= StringTable.GetStringTable(StringTable.TableData.TRADE_SHOW_PREVIEW);

			this.okButtonText.text		= StringTable.GetStringTable(StringTable.TableData.LGACY_OK);
			this.closeButtonText.text	= StringTable.GetStringTable(StringTable.TableData.LGACY_CLOSE);
			
			this.useRecyclePointText.text		= StringTable.GetStringTable(StringTable.TableData.RECYCLEPOINT_USE_POINT);
			this.possessionRecyclePointText.text		= StringTable.GetStringTable(StringTable.TableData.RECYCLEPOINT_POINT);
			this.useRecyclePointUnitText.text = this.possessionRecyclePointUnitText.text =	StringTable.GetStringTable(StringTable.TableData.RECYCLEPOINT_P);
		}

		void AddRedirectCom(){
			// Gives the detail and preview buttons this panel as their panelControll, so their
			// clicks can be handled here by name.
			var detailB = detailButton.AddComponent<UiComponentControl>();
			detailB.panelControll = this;

			var prevB = previewButton.AddComponent<UiComponentControl>();
			prevB.panelControll = this;
		}

		void InitChangeSortPullDown(){
			// The chosen display name is resolved to a sort kind in ChageSort.
			changeSortPullDownButton.Init(RecyclePointManager.instance.GetTradeSortNameList(), (name)=>{
				this.ChageSort(ref name);
			});
		}

		public override void OnChildClick(GameObject component) {
			// Drops the click entirely while another task runs.
			if(this.isClickTask == true) return;
			this.isClickTask = true;
			
			this.StartCoroutine(
				this.ClickTask(component)
			);
		}

		IEnumerator ClickTask(GameObject button) {
			// Dispatch is by GameObject name, so these strings must match the scene objects.
			// Matched cases end with yield break and clear the flag inside their own handlers;
			// only an unmatched name reaches the reset below.
			switch(button.name){
				case "CloseButton":
					this.ClickCloseButton();
					yield break;
				case "OKButton":
					yield return CommonUtilBase.StartCoroutine(
						this.ClickTradeButton()
					);
					yield break;
				case "PreviewButton":
					yield return CommonUtilBase.StartCoroutine(
						this.ClickPreviewButton()
					);
					yield break;
				case "DetailButton":
					yield return CommonUtilBase.StartCoroutine(
						this.ClickDetailButton()
					);
					yield break;

			}

			isClickTask = false;

			yield break;
		}

		public override void OnBackKey() {
			if(this.isClickTask == true) return;
			this.ClickCloseButton();
		}

		void ClickCloseButton(){
			// Destroy takes effect at the end of the frame, and OnDestroy then releases the
			// viewers.
			Destroy(gameObject);
			isClickTask = false;
		}

		IEnumerator ClickTradeButton(){
			// The panel is hidden while RecyclePointExec runs. Its callback reactivates the panel,
			// refreshes the points, the availability time and the bars, then resets the counter
			// and preview for the selection.
			this.gameObject.SetActive(false);
			if(this.isDetailMode == false){
				this.avatarPreviewObject.SetActive(false);
			}

			yield return CommonUtilBase.StartCoroutine(
				RecyclePointExec.TradePointExec(()=>{
					this.UpdateRecyclePointText();
					this.gameObject.SetActive(true);
					this.dispComparTime = SceneManager.serverTimeManager.SeverTime;
					this.UpdateBar();
					// UpdateBar clears selectedBar through barListNoneItemState when nothing is
					// left to buy, so there may be no bar to refresh.
					if(this.selectedBar == null) return;
					this.SetNumInputInfo(ref this.selectedBar);
					if(this.isDetailMode == false){
						this.SetViewer(this.selectedBar.item);
					}
				}, this.selectedBar.ShopElement, this.tradeNumInput.NowCnt, this.selectedBar.item)
			);

			isClickTask = false;
			yield break;
		}

		IEnumerator ClickPreviewButton(){
			// Already in preview mode: nothing to change.
			if(this.isDetailMode == false){
				isClickTask = false;
				yield break;
			}
			CommonUtilBase.SetActiveRecursively(this.detailRootObj, false);
			CommonUtilBase.SetActiveRecursively(this.previewRootObj, true);
			this.ChangeButtonState(false, true);
			this.isDetailMode = false;

			// Only these item kinds have a viewer; other items leave the preview area empty.
			if(this.selectedBar.item.isPrev ||
				this.selectedBar.item.isPet ||
				this.selectedBar.item.isFurniture)
			{
				this.SetViewer(this.selectedBar.item);
			}
			isClickTask = false;

			yield break;
		}

		IEnumerator ClickDetailButton() {
			// Already in detail mode: nothing to change.
			if(this.isDetailMode == true) {
				isClickTask = false;
				yield break;
			}

			// All three viewers are switched off so none keeps rendering behind the description.
			this.previewRootObj.SetActive(false);
			this.avatarPreviewObject.SetActive(false);
			this.petViewer.gameObject.SetActive(false);
			if(this.furnitureViewer != null) this.furnitureViewer.is_enabled_preview = false;

			this.detailRootObj.SetActive(true);

			if(this.selectedBar != null) {
				// With no selection the buttons keep their previous state.
				this.ChangeButtonState(true, this.selectedBar.item.isPrev||this.selectedBar.item.isPet||this.selectedBar.item.isFurniture);
			}

			this.isDetailMode = true;
			isClickTask = false;
			yield break;
		}

		void ClickCheckBox(){
			// Sets the flag without checking it first; ClickBar clears it when the first bar has
			// been selected.
			this.isClickTask = true;

			this.isUnDispNotTradeItem = this.notTradeUnDispItemCheckBox.isChecked;

			this.UpdateBar();
			this.scrollBarPanel.ScrollReset();

			this.StartCoroutine(
				this.ClickBar(barList[0].gameObject)
			);
		}

		// isDetailMode == true	...	detailButton is selecting | previewButton is deselecting
		void ChangeButtonState(bool isDetailMode, bool isEnablePrev){
			// isEnablePrev is used only in the detail branch; in preview mode the preview button
			// is the selected one and its collider is left as it is.
			if(isDetailMode){
				this.detailButtonSprite.spriteName	=	RecyclePointManager.instance.selectButtonSpriteName;
				this.detailButtonSprite.color		=	RecyclePointManager.instance.selectButtonColor;

				this.previewButtonSprite.spriteName	=	RecyclePointManager.instance.noneSelectButtonSpriteName;
				this.previewButtonSprite.color		=	RecyclePointManager.instance.noneSelectButtonColor;
				this.SetPreviewButtonEnabel(isEnablePrev);
			}else{
				this.detailButtonSprite.spriteName	=	RecyclePointManager.instance.noneSelectButtonSpriteName;
				this.detailButtonSprite.color		=	RecyclePointManager.instance.noneSelectButtonColor;

				this.previewButtonSprite.spriteName	=	RecyclePointManager.instance.selectButtonSpriteName;
				this.previewButtonSprite.color		=	RecyclePointManager.instance.selectButtonColor;
			}
		}

		void SetPreviewButtonEnabel(bool isEnabel){
			var noActiveColor = isEnabel 
				?	RecyclePointManager.instance.noneSelectButtonColor
				:	RecyclePointManager.instance.desableButtonColor;

			// The disabled colour is applied to the label as well, and the collider is switched
			// off so the button cannot be clicked.
			this.previewButtonSprite.color = noActiveColor;
			this.previewButtonText.color = noActiveColor;

			this.previewButtonCollider.enabled = isEnabel;
		}

		void CreateBar(){
			// Bars need no per-index setup; content comes later from UpdateBar.
			this.scrollBarPanel.CreateAndSetBar<RecyclePointBar>(
				(bar, idx)=>{
				},
				(barList)=>{
					this.barList = barList;
				},
				RecyclePointTradeMenu.MAX_BAR_NUM,
				RecyclePointTradeMenu.BAR_PREFAB_PATH
			);
		}

		void InitScrollBarPanel(){
			this.scrollBarPanel.BarClickFunc = (bar)=>{
				// Clicking the bar that is already selected does nothing.
				if(this.isClickTask == true || bar == this.selectedBarObj) return;
				this.isClickTask = true;

				CommonUtilBase.StartCoroutine(
					this.ClickBar(bar)
				);
			};

			// A page change refills the bars for the new page and selects its first bar.
			this.barPageControl.UpdateFunc = (idx)=>{
				if(this.isClickTask == true) return;
				this.isClickTask = true;

				this.UpdateBar();
				this.scrollBarPanel.ScrollReset();

				CommonUtilBase.StartCoroutine(
					this.ClickBar(barList[0].gameObject)
				);
			};
		}

		void UpdateBar(){
			// An empty source array goes straight to the no-item state.
			if(this.choiceShopElementArray.Length <= 0){
				this.barListNoneItemState();
				this.scrollBarPanel.ScrollReset();
				return;
			}

			var nowTime = SceneManager.serverTimeManager.SeverTime;
			var buyItemNum = this.GetBuyItemNum(ref this.dispComparTime);
			// The page count comes from GetBuyItemNum, which applies the same availability and
			// point rules as the loop below.
			this.barPageControl.CalcMaxPage(buyItemNum, RecyclePointTradeMenu.MAX_BAR_NUM);

			// Clamps the page when the list has shrunk, for example after a trade or a stricter
			// filter.
			if(this.barPageControl.NowPage > this.barPageControl.MaxPage){
				this.barPageControl.NowPage = this.barPageControl.MaxPage;
			}

			int idx		= 0;
			int buyIdx	= 0;
			int elmIdx	= 0;
			int pageElmTop = this.barPageControl.NowPageAsIdx * RecyclePointTradeMenu.MAX_BAR_NUM; // ページ番目のBarのトップの要素の配列番
			// Each bar consumes source elements until it finds one to show. Elements failing
			// CheckBuy or the point rule are skipped without counting. Eligible ones are skipped
			// and counted in elmIdx until the page top is reached. Example: NowPageAsIdx 1 gives
			// pageElmTop 10, so the first ten eligible elements are passed over and the eleventh
			// fills bar 0. Once the array runs out, the remaining bars are hidden.
			for(int i=0; i<this.barList.Count; ++i){
				// Reset first, because a bar may have held a different element or the selection
				// colour.
				this.barList[i].ChangeNormal();
				this.barList[i].ChangeNormalColor();

				while(true){
					if(idx >= this.choiceShopElementArray.Length){
						this.barList[i].gameObject.SetActive(false);
						break;
					}

					var shopEle = this.choiceShopElementArray[idx];
					if(shopEle.CheckBuy(ref this.dispComparTime) == false || (this.isUnDispNotTradeItem == true && shopEle.needPoint > RecyclePointManager.instance.PossessionRecyclePoint)){
						++idx;
						continue;
					}

					// ページ更新
					if(pageElmTop > elmIdx){
						++idx;
						++elmIdx;
						continue;
					}

					this.barList[i].gameObject.SetActive(true);
					this.barList[i].NormalMode();
					this.barList[i].SetProductInfo(ref shopEle, RecyclePointManager.instance.PossessionRecyclePoint, ref nowTime);

					++idx;
					++buyIdx;
					break;
				}
			}

			// No bar received an element on this page.
			if(buyIdx <= 0){
				this.barListNoneItemState();
			}
			
			// The selection colour is reapplied because the reset above cleared it on every bar.
			if(this.selectedBar != null){
				this.selectedBar.ChangeSelectColor();
			}
		}

		void barListNoneItemState(){
			// Bar 0 becomes the "no item" placeholder, which ClickBar recognises through
			// IsNoneBar.
			this.barList[0].gameObject.SetActive(true);
			this.barList[0].ChangeNormalColor();
			this.barList[0].NoItemMode();

			for(int i=1; i<this.barList.Count; ++i){
				this.barList[i].gameObject.SetActive(false);
			}

			this.selectedBar = null;
			this.selectedBarObj = null;
			this.dispItemBar.ItemNone();
			this.itemDescPanel.DescText = string.Empty;

			this.barPageControl.NowPage = 1;
			this.barPageControl.MaxPage = 1;

			// A 0/0/0 counter makes the cost 0 and leaves nothing to trade.
			this.tradeNumInput.MaxCnt = 0;
			this.tradeNumInput.NowCnt = 0;
			this.tradeNumInput.MinCnt = 0;

			this.ChangeButtonState(true, false);
			this.SetEnableTradeButton(false);

			// Viewers are stopped if the avatar object is showing or the panel is in preview mode.
			if(this.avatarPreviewObject.activeSelf == true || this.isDetailMode == false){
				this.avatarPreview.PreviewEnd();
				this.avatarPreviewObject.SetActive(false);
				if(this.furnitureViewer != null) this.furnitureViewer.is_enabled_preview = false;
				this.petViewer.gameObject.SetActive(false);
			}

			this.UpdateRecyclePointText();

			// Forces detail mode; ClickDetailButton clears isClickTask when it runs.
			CommonUtilBase.StartCoroutine(this.ClickDetailButton());
		}

		IEnumerator ClickBar(GameObject clickBar){
			if(this.selectedBar != null){
				this.selectedBar.ChangeNormalColor();
			}

			var tmpBar		= clickBar.GetComponent<RecyclePointBar>();
			// The placeholder bar cannot be selected; only the mode buttons are reset, with
			// preview disabled.
			if(tmpBar.IsNoneBar == true){
				isClickTask = false;
				ChangeButtonState(true, false);
				yield break;
			}
			this.selectedBar = tmpBar;
			this.selectedBarObj = clickBar;
			this.selectedBar.ChangeSelectColor();

			// In preview mode a previewable item gets its viewer; otherwise the avatar and
			// furniture viewers are turned off.
			if(this.isDetailMode == false &&
				(this.selectedBar.item.isPrev ||
				this.selectedBar.item.isPet ||
				this.selectedBar.item.isFurniture))
			{
				this.SetViewer(this.selectedBar.item);
			}else{
				this.avatarPreviewObject.SetActive(false);
				this.furnitureViewer.is_enabled_preview = false;
			}

			var nowTime = SceneManager.serverTimeManager.SeverTime;
			for(int i=0; i<barList.Count; ++i){
				// ShopElement may be null; with ?. and == true a null element counts as not
				// limited, so only time-limited bars get their remaining-time label refreshed with
				// the current time.
				if(barList[i].ShopElement?.isLimitedTime == true){
					barList[i].UpdateLimitedLabel(nowTime);
				}
			}


			// Order matters: the description is loaded first, then the counter limits, then the
			// display mode; the cost text comes last because it reads the NowCnt that
			// SetNumInputInfo just reset to 1.
			yield return CommonUtilBase.StartCoroutine(
				this.UpdateDetailInfo(this.selectedBar)
			);

			this.SetNumInputInfo(ref this.selectedBar);
			yield return CommonUtilBase.StartCoroutine(
				this.CheckChangeDispState(this.selectedBar.item)
			);

			this.UpdateRecyclePointText();
			this.isClickTask = false;

			yield break;
		}

		/// <summary>
		/// Counts elements that pass CheckBuy at nowTime and the checkbox point rule and have a
		/// nonzero itemID; the count feeds CalcMaxPage.
		/// </summary>
		int GetBuyItemNum(ref DateTime nowTime){
			int cnt = 0;
			for(int i=0; i<this.choiceShopElementArray.Length; ++i){
				if(this.choiceShopElementArray[i].CheckBuy(ref nowTime) == true){
					if(this.isUnDispNotTradeItem == false
						|| this.choiceShopElementArray[i].needPoint <= RecyclePointManager.instance.PossessionRecyclePoint
					){
						if(this.choiceShopElementArray[i].itemID != 0){
							++cnt;
						}
					}
				}
			}
			return cnt;
		}

		void UpdateRecyclePointText(){
			// "{0:#,0}" prints whole numbers with group separators, so 12345 becomes "12,345"
			// under the current culture.
			this.possessionRecyclePointNumLabel.text = string.Format("{0:#,0}",RecyclePointManager.instance.PossessionRecyclePoint);

			// Unity's bool conversion is false for both a null and a destroyed bar.
			if(!this.selectedBar){
				this.useRecyclePointNumLabel.text = "0";
				this.possessionRecyclePointNumLabel.color = Color.white;
				SetEnableTradeButton(false);
				
				return;
			}

			// Example: needPoint 150 and count 3 give 450. With 400 points held, the possessed
			// label turns red and trade is disabled.
			int usePoint = this.selectedBar.needPoint * this.tradeNumInput.NowCnt;

			this.useRecyclePointNumLabel.text = string.Format("{0:#,0}",usePoint);

			var enabelCalcResult = usePoint <= RecyclePointManager.instance.PossessionRecyclePoint; // 使用ポイントが持っているポイントを超えているか

			this.possessionRecyclePointNumLabel.color
				 = enabelCalcResult == false ? 
				 	Color.red 
					: Color.white;

			this.SetEnableTradeButton(enabelCalcResult);
		}

		void SetEnableTradeButton(bool isEnable){
			// The unselected button colour serves as the enabled look.
			var color = isEnable ? RecyclePointManager.instance.noneSelectButtonColor : RecyclePointManager.instance.desableButtonColor;
			this.okButtonSprite.color = color;
			this.okButtonText.color = color;
			
			this.okButtonCollider.enabled = isEnable;
		}

		IEnumerator CheckChangeDispState(ItemElement item){
			this.ChangeButtonState(this.isDetailMode, item.isPrev || item.isPet || item.isFurniture);

			// In preview mode, an item with no viewer forces a switch to detail mode.
			if(this.isDetailMode == false && item.isPrev == false && item.isPet == false && item.isFurniture == false){
				yield return CommonUtilBase.StartCoroutine(
					this.ClickDetailButton()
				);
			}
			yield break;
		}

		IEnumerator UpdateDetailInfo(RecyclePointBar selectBar){
			// Only itemNo and uneven_reduce are set on a fresh Bag; it is used solely as the
			// description query.
			InventoryListResponsePacket.Bag setItem = new InventoryListResponsePacket.Bag();
			setItem.itemNo	= selectBar.item.itemNo;
            setItem.uneven_reduce = 1;
			yield return ItemDescription.SetDescription(
				setItem,
				0, // owner_id
				(desc)=>{
					// The text is cleared first so a time-limited warning can come before the
					// description instead of being added to the previous text.
					this.itemDescPanel.DescText = string.Empty;
					if(selectBar.ShopElement.isLimitedTime == true){
						this.itemDescPanel.DescText = GetLimitedTimeText(selectBar.ShopElement);
					}
					this.itemDescPanel.DescText +=desc.desc;
					this.dispItemBar.SetItemDescInfo(desc, selectBar.item);
				}
			);
			this.dispItemBar.NameLabel.text = selectBar.item.jpName;
			// The slot icon is set only for items with unique equipment info.
			if(selectBar.item.isEquipUniqueInfo == true){
				this.dispItemBar.CommonParts.SetSlotIcon(selectBar.item.slot_cap, 0);
			}

			yield break;
		}

		string GetLimitedTimeText(RecycleShopElement ele){
			// The table string receives the end time's year, month, day, hour and minute as format
			// arguments 0 to 4.
			return	string.Format(
						StringTable.GetStringTable(StringTable.TableData.RECYCLE_PRODUCTLINEUP_WARNING),
						ele.endDateTime.Year,
						ele.endDateTime.Month,
						ele.endDateTime.Day,
						ele.endDateTime.Hour,
						ele.endDateTime.Minute
					);
		}

		void ChageSort(ref string name){
			var sortKind = RecyclePointManager.instance.StringToTradeSortKind(ref name);
			// Filtering is checked before the equality test, so choosing the filter entry always
			// reopens the window, even when the list is already filtered.
			if(sortKind == RecyclePointManager.TradeSortKind.Filtering){
				this.ClickFilter();
				return;
			}
			if(this.nowSortKind == sortKind) return;

			// Any other new kind reloads the source array and selects the first bar, whose
			// ClickBar clears isClickTask.
			this.choiceShopElementArray = RecyclePointManager.instance.GetShopElement(sortKind);
			this.nowSortKind = sortKind;

			this.UpdateBar();
			this.scrollBarPanel.ScrollReset();

			this.StartCoroutine(
				this.ClickBar(barList[0].gameObject)
			);
		}

		void ClickFilter(){
			// The panel and viewers are hidden while the filter window is open; finishAction
			// restores them.
			this.gameObject.SetActive(false);
			if(this.isDetailMode == false){
				this.previewRootObj.SetActive(false);
				this.avatarPreviewObject.SetActive(false);
				furnitureViewer.is_enabled_preview = false;
			}

			Action<ItemSortFilterWindow.SortFilterSettings> finishAction = (settingData) =>{
				this.gameObject.SetActive(true);

				this.filterSetting = settingData;
				// The filtered list replaces the source, and the sort kind is marked Filtering.
				this.choiceShopElementArray = RecyclePointManager.instance.GetFilteringShopElementList(this.filterSetting);
				this.nowSortKind = RecyclePointManager.TradeSortKind.Filtering;

				this.UpdateBar();
				this.scrollBarPanel.ScrollReset();

				// The preview root comes back only if the panel was in preview mode.
				this.previewRootObj.SetActive(this.isDetailMode == false);
				this.StartCoroutine(
					this.ClickBar(barList[0].gameObject)
				);
			};

			ItemSortFilterWindow.CreateNameSearch(finishAction, this.filterSetting, SortFilterUtil.ItemSortFilterUI.None);

		}

		void InitViewers(){
			// The preview camera is placed at the sum of the local positions of the panel, the
			// preview root and the backdrop, and sized by the backdrop's scale.
			var pos = this.transform.localPosition	+
				previewRootObj.transform.localPosition +
				previewBack.transform.localPosition;

			CommonUtil.SetPreviewCameraSetting(this.prevCamera, pos, this.previewBack.transform.localScale);
			// The panel starts in detail mode with the preview button disabled until an item is
			// selected.
			this.isDetailMode = true;
			this.previewRootObj.SetActive(false);
			this.detailRootObj.SetActive(true);
			this.ChangeButtonState(this.isDetailMode, false);

			petViewer.transform.localPosition = Vector3.zero;
		
			// The furniture viewer lives under the preview root, bounded by the leftTop and
			// rightButtom corners, with furnitureCollider passed in.
			this.furnitureViewer = ModelViewer.Create(this.previewRootObj, this.leftTop, this.rightButtom, this.furnitureCollider);

		}

		void SetViewer(ItemElement element){
			// Each branch turns one viewer on and the other two off.
			if(element.isFurniture){	// お家アイテム
				this.petViewer.gameObject.SetActive(false);
				this.avatarPreviewObject.SetActive(false);
				furnitureViewer.is_enabled_preview = true;

				var msi = new MyRoomFurnitureStatusPreveiwInfo(
					element.itemNo,
					RecyclePointManager.instance.MyRoomSize
				);
				this.furnitureViewer.PreviewStart(msi.preview_starter);
			}else if(element.isPet){	// ペット
				this.furnitureViewer.is_enabled_preview = false;
				this.avatarPreviewObject.SetActive(false);
				this.petViewer.gameObject.SetActive(true);
				// The pet model is looked up by the item's generalValue1.
				var pet = GlobalResources.instance.petsData.find(element.generalValue1);
				petViewer.Init(pet);
				return;
			}else{						// 装備など
				this.furnitureViewer.is_enabled_preview = false;
				this.petViewer.gameObject.SetActive(false);
				this.avatarPreviewObject.SetActive(true);
				// Ending the previous preview first stops the earlier avatar model from staying
				// behind.
				this.avatarPreview.PreviewEnd();
				this.avatarPreview.PreviewStart(element);
				return;
			}
		}

		void DestroyViewer(){
			// Called from OnDestroy: the avatar preview is ended and its object destroyed, and the
			// pet model is released.
			if(this.avatarPreviewObject != null){
				this.avatarPreview.PreviewEnd();
				this.avatarPreview = null;
				GameObject.Destroy(this.avatarPreviewObject);
			}

			if(this.petViewer != null){
				this.petViewer.DestroyModel();
			}
		}

		void SetNumInputInfo(ref RecyclePointBar bar){
			// The maximum is never below 1, so the counter always has a range; affordability is
			// checked separately in UpdateRecyclePointText.
			int maxCnt = RecyclePointManager.instance.GetPossibleTradeNum(bar.item);
			this.tradeNumInput.MaxCnt = maxCnt > 0 ? maxCnt : 1;
			this.tradeNumInput.NowCnt = 1;
			this.tradeNumInput.MinCnt = 1;
		}

		void OnDestroy() {
			DestroyViewer();
		}

		// カーソル移動Init操作.
		void SetFocus(){
			this.focus = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		}

		/// <summary>
		/// Collects the cursor targets: the checkbox, the sort pull-down, every bar (hidden ones
		/// too), the page arrows and input, the mode buttons, the counter arrows, OK and close.
		/// barList must already exist.
		/// </summary>
		List<GameObject>  GetFocusObjList(){
			var list = new List<GameObject>();

			list.Add( this.notTradeUnDispItemCheckBox.gameObject );

			list.AddRange(
				this.changeSortPullDownButton.GetFocusObjList()
			);

			for(int i=0; i<this.barList.Count; ++i){
				list.Add( this.barList[i].gameObject );
			}
			list.Add(this.barPageControl.LeftArrowObject);
			list.Add(this.barPageControl.PageInputObject);
			list.Add(this.barPageControl.RightArrowObject);

			list.Add(this.detailButton);
			list.Add(this.previewButton);

			list.Add(this.tradeNumInput.UpArrowObj);
			list.Add(this.tradeNumInput.DownArrowObj);

			list.Add(this.okButton);

			list.Add(this.closeButton);

			return list;
		}
	}

}
