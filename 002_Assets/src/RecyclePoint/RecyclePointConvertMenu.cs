/*
 * Runs a two-list panel that turns inventory items into recycle points. The left list pages
 * through the filtered items of the current source (bag, warehouse or avatar garage), and the
 * right list holds what the player has picked. Picks are stored per source in selectedItemDic and
 * mirrored by selectedbarList; each pick or removal changes both, then refreshes the bars, the
 * point text and the focus list. The isClickTask flag keeps a second click from starting another
 * coroutine while one runs. Awake builds bars and state, Start sets paging and focus, and a
 * successful conversion clears the picks through ResetData.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RecyclePoint
{
	/// <summary>
	/// リサイクルポイント変換メニュー パネル
	/// </summary>
	public class RecyclePointConvertMenu : global::UiPanelControl
	{
		// パス
		private const string BAR_PREFAB_PATH = "ui/RecyclePoint/RecyclePointBar";
		/// <summary>
		/// Number of reusable bars on one left-list page; UpdateLeftBar skips the page index times
		/// this many displayable items before filling bars.
		/// </summary>
		private const int MAX_BAR_NUM = 10;
		[SerializeField]
		private UILabel leftTitleLabel;
		[SerializeField]
		private UILabel rightTitleLabel;
		[SerializeField]
		private UILabel changeListTextLabel;
		[SerializeField]
		private UILabel changeListButtonText;
		[SerializeField]
		private UILabel filterButtonLabel;
		[SerializeField]
		private UILabel filterTextLabel;
		[SerializeField]
		private UILabel closeButtonText;
		[SerializeField]
		private UILabel okButtonText;
		[SerializeField]
		private UILabel selectRecyclePointText;
		[SerializeField]
		private UILabel selectRecyclePointUnitText;
		[SerializeField]
		private UILabel selectRecyclePointNumLabel;
		[SerializeField]
		private UILabel possessionRecyclePointText;
		[SerializeField]
		private UILabel possessionRecyclePointUnitText;
		[SerializeField]
		private UILabel possessionRecyclePointNumLabel;
		[SerializeField]
		private UILabel selectedNumLabel;
		[SerializeField]
		private UIButton okButton;
		[SerializeField]
		private GameObject closeButton;
		[SerializeField]
		private GameObject changeListButton;
		[SerializeField]
		private GameObject filterButton;
		[SerializeField]
		private UISprite okButtonSprite;
		[SerializeField]
		private Collider okButtonCollider;

		[SerializeField]
		private ScrollBarPanel_lambda leftScrollBarPanel;
		[SerializeField]
		private ScrollBarPanel_lambda rightScrollBarPanel;
		[SerializeField]
		private BarPageControl barPageControl;

		/// <summary>
		/// Set when a click starts a task and cleared when that task ends; click handlers and the
		/// back key return early while it is set.
		/// </summary>
		private bool isClickTask = false;
		/// <summary>
		/// Starts at the manager's DefaultBagKind and is stepped by ClickChangeListButton; new
		/// picks are filed under it.
		/// </summary>
		private RecyclePointManager.BagKind selectType = RecyclePointManager.BagKind.Bag;        // 素材リストの表示区分
		/// <summary>
		/// Points the current picks are worth, without owned points; UpdateRecyclePointText
		/// rebuilds it and ClickListBar reads it for the limit check, so it must be refreshed after
		/// every change to the picks.
		/// </summary>
		private int currentRecyclePoint;										// 選択数RP
		private InventoryListResponsePacket.Bag[] choicesItemArray;				// 素財リストに表示するアイテム一覧
		private RecyclePointBar nonSelectBar = null;							// 選択なしバー表示用
		private List<RecyclePointBar> selectedbarList = new List<RecyclePointBar>();	// 選択したアイテム
		private List<RecyclePointBar> choiceBarList;                            // 素財リストのBar一覧
		/// <summary>
		/// Kept in step with selectedbarList: each picked item has one entry under some source and
		/// one right-side bar, matched by itemUniqueNo.
		/// </summary>
		private CompactDictionary<RecyclePointManager.BagKind, List<InventoryListResponsePacket.Bag>> selectedItemDic;
		private ItemSortFilterWindow.SortFilterSettings filterSetting;                  // フィルター設定情報
		/// <summary>
		/// Fixed order in which the three per-source lists are walked when searching, removing or
		/// summing picks.
		/// </summary>
		private RecyclePointManager.BagKind[] bagKindArray = new RecyclePointManager.BagKind[]{RecyclePointManager.BagKind.Bag,RecyclePointManager.BagKind.Warehouse,RecyclePointManager.BagKind.AvatarGarage};

		private UIFocusableComponent focus;

		private List<GameObject> baseFocusObjList = null;

		/// <summary>
		/// Counts picked entries, not their quantities, across the three sources; this is what
		/// RecyclePointConvertLimit is compared with. It needs selectedItemDic to have been built
		/// by Init.
		/// </summary>
		private int selectedCount { get { return selectedItemDic[RecyclePointManager.BagKind.Bag].Count + selectedItemDic[RecyclePointManager.BagKind.Warehouse].Count + selectedItemDic[RecyclePointManager.BagKind.AvatarGarage].Count; } }

		/// <summary>
		/// リサイクルポイント変換メニューを生成
		/// </summary>
		/// <returns></returns>
		public static GameObject Create()
		{
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/RecyclePoint/RecyclePointConvertMenu");
		}

		/// <summary>
		/// Init runs here so all state exists before Start and before any click arrives.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			Init();
		}

		/// <summary>
		/// Runs after Awake has filled choicesItemArray and choiceBarList; the page is set to 1
		/// before the first UpdateBar, and focus is built last because it collects the bars just
		/// set up.
		/// </summary>
		private void Start()
		{
			barPageControl.NowPage = 1;
			barPageControl.CalcMaxPage(choicesItemArray.Length ,MAX_BAR_NUM);
			UpdateBar();

			SetFocus();
		}
		private void Init()
		{
			selectType = RecyclePointManager.instance.DefaultBagKind;

			SetText();
			AddRedirectCom();
			SetChangeListState(selectType);

			// 初期化フィルター設定
			filterSetting = new ItemSortFilterWindow.SortFilterSettings();

			// 初期化リスト
			choicesItemArray = RecyclePointManager.instance.GetFilteringList(selectType, filterSetting);

			// CreateBar must come before anything that reads choiceBarList, since that list is
			// filled by the callback given to CreateAndSetBar.
			CreateBar();	// バーの作成
			InitScrollBarPanels();	// スクロールパネル初期化

			//------ 選択アイテム ------
			List<InventoryListResponsePacket.Bag> bagItemList = new List<InventoryListResponsePacket.Bag>();
			List<InventoryListResponsePacket.Bag> warehouseItemList = new List<InventoryListResponsePacket.Bag>();
			List<InventoryListResponsePacket.Bag> avatarGarageItemList = new List<InventoryListResponsePacket.Bag>();
			// One list per source so the convert call can pass them separately; later lookups
			// index all three keys, so each must be present.
			selectedItemDic = new CompactDictionary<RecyclePointManager.BagKind, List<InventoryListResponsePacket.Bag>>();
			selectedItemDic[RecyclePointManager.BagKind.Bag] = bagItemList;
			selectedItemDic[RecyclePointManager.BagKind.Warehouse] = warehouseItemList;
			selectedItemDic[RecyclePointManager.BagKind.AvatarGarage] = avatarGarageItemList;
			//--------------------------

			// 選択Barリスト
			selectedbarList = new List<RecyclePointBar>();

			// With nothing picked yet, this sets currentRecyclePoint to 0, and the OK button
			// starts disabled.
			UpdateRecyclePointText();
			SetEnableOKButton(false);
		}

		private void SetText()
		{
			leftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)5552);
			rightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)4593);

			changeListTextLabel.text = StringTable.GetStringTable((StringTable.TableData)5554);
			closeButtonText.text = StringTable.GetStringTable((StringTable.TableData)1);
			okButtonText.text = StringTable.GetStringTable((StringTable.TableData)5565); ;
			selectRecyclePointUnitText.text = possessionRecyclePointUnitText.text = StringTable.GetStringTable((StringTable.TableData)5561);
			selectRecyclePointText.text = StringTable.GetStringTable((StringTable.TableData)5559);
			possessionRecyclePointText.text = StringTable.GetStringTable((StringTable.TableData)5560);
			filterTextLabel.text = StringTable.GetStringTable((StringTable.TableData)5557);
			filterButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)5558);
		}

		private void AddRedirectCom()
		{
			// Both buttons get a UiComponentControl whose panelControll is this panel;
			// OnChildClick then dispatches on the names ChangeListButton and FilterButton.
			changeListButton.AddComponent<global::UiComponentControl>().panelControll = this;
			filterButton.AddComponent<global::UiComponentControl>().panelControll = this;
		}

		private void CreateBar()
		{
			CreateLeftBar();

			// 右側はBarで選択なし表示を一枚デフォルトで用意する
			nonSelectBar = CommonApiBase.CreateUi(rightScrollBarPanel.BarRoot.gameObject, null, BAR_PREFAB_PATH, true).GetComponent<RecyclePointBar>();
			nonSelectBar.NoItemMode();
			rightScrollBarPanel.AddBar(nonSelectBar.gameObject);
		}

		#region スクロールパネル
		private void InitScrollBarPanels()
		{
			InitLeftScrollBarPanel();
			InitRightScrollBarPanel();
		}

		private void CreateLeftBar()
		{
			// Creates the MAX_BAR_NUM left bars once; the second callback stores them in
			// choiceBarList, and UpdateLeftBar refills the same bars for every page.
			leftScrollBarPanel.CreateAndSetBar<RecyclePointBar>((bar, idx) =>
			{
				bar.SetEnableSaleLabel(false);
			}, (list) => choiceBarList = list, MAX_BAR_NUM, BAR_PREFAB_PATH);
		}

		private void InitLeftScrollBarPanel()
		{
			// バークリック時のコールバックアクションをセットする
			leftScrollBarPanel.BarClickFunc = (bar) =>
			{
				if (isClickTask) return;

				var barCom = bar.GetComponent<RecyclePointBar>();
				if (barCom == null) return;
				// Emark is enabled for equipped items and KeySprite for locked ones in
				// SetItemInfoBar, so such bars cannot be picked.
				if (barCom.Emark.enabled || barCom.KeySprite.enabled) return;

				isClickTask = true;
				CommonUtilBase.StartCoroutine(ClickListBar(barCom));
			};
			// Changing page reruns only the left list, with a scroll reset.
			barPageControl.UpdateFunc = (idx) =>
			{
				UpdateLeftBar(true);
			};
		}

		/// <summary>
		/// 選択済みのバー作成
		/// </summary>
		/// <param name="selectedNum">選択したアイテムの個数</param>
		/// <param name="setItem">選択したアイテム</param>
		private void CreateSelectedBar(int selectedNum, InventoryListResponsePacket.Bag setItem)
		{   
			// 右側に選択済みのBarを追加する
			var barObj = rightScrollBarPanel.BarRoot;
			// Each new pick gets a fresh bar under the right panel root; it goes away only through
			// DestroyBar or ResetRightBar.
			var barCom = CommonApiBase.CreateUi(barObj.gameObject, null, BAR_PREFAB_PATH, true).GetComponent<RecyclePointBar>();
			var newpos = barCom.transform.localPosition;
			// Z軸がずれてしまうので修正(こうしないと選択Barだけ色が変になってしまう)
			newpos.z = 0;
			barCom.transform.localPosition = newpos;

			// 選択された数を反映する
			setItem.itemCount = selectedNum;

			// 情報セットをする
			SetItemInfoBar(barCom, ref setItem);

			barCom.SetEnableSaleLabel(false);

			// 選択リストに反映
			selectedItemDic[selectType].Add(setItem);
			// The entry is filed under the current source selectType, and its bar is appended to
			// selectedbarList, keeping both in step.
			selectedbarList.Add(barCom);

			rightScrollBarPanel.AddBar(barCom.gameObject);

			// 一番下までスクロールさせる
			rightScrollBarPanel.ScrollReset();
			// Scroll value 1 moves to the bottom when the panel scrolls vertically, so the newly
			// added bar is in view; otherwise it is 0.
			rightScrollBarPanel.ScrollBar.scrollValue = rightScrollBarPanel.draggablePanel.shouldMoveVertically ? 1.0f : 0.0f;
		}

		private void InitRightScrollBarPanel()
		{
			// バークリック時のコールバックアクションをセットする
			rightScrollBarPanel.BarClickFunc = (bar) =>
			{
				if (isClickTask) return;

				var barCom = bar.GetComponent<RecyclePointBar>();
				if (barCom == null) return;
				if (barCom.Emark.enabled || barCom.KeySprite.enabled) return;

				isClickTask = true;
				CommonUtilBase.StartCoroutine(ClickSelectedBar(barCom));
			};
		}

		private void ResetRightBar()
		{
			// Clears only the bars; ResetData clears the per-source pick lists separately.
			selectedbarList.Clear();
			rightScrollBarPanel.AllBarDestroy();

			// 選択なし表示のBarも破棄されるので作り直す
			nonSelectBar = CommonApiBase.CreateUi(rightScrollBarPanel.BarRoot.gameObject, null, BAR_PREFAB_PATH, true).GetComponent<RecyclePointBar>();
			nonSelectBar.NoItemMode();
			rightScrollBarPanel.AddBar(nonSelectBar.gameObject);
		}
		#endregion

		/// <summary>
		/// ボタンをクリックしたとき
		/// </summary>
		public override void OnChildClick(GameObject component)
		{
			// The flag is cleared by the dispatched handler or, for a name that matches no case,
			// at the end of ClickTask.
			if (isClickTask) return;
			isClickTask = true;
			CommonUtilBase.StartCoroutine(ClickTask(component));
		}
		private IEnumerator ClickTask(GameObject button)
		{
			// Each matched case leaves through yield break, so the reset below runs only for an
			// unknown button name; the handlers clear isClickTask themselves.
			switch (button.name)
			{
				case "ChangeListButton":
					yield return CommonUtilBase.StartCoroutine(ClickChangeListButton());
					yield break;
				case "OKButton":
					// 変換処理呼び出し
					yield return CommonUtilBase.StartCoroutine(ClickConvertButton());
					yield break;
				case "CloseButton":
					ClickCloseButton();
					yield break;
				case "FilterButton":
					ClickFilterButton();
					yield break;
			}

			isClickTask = false;
			yield break;
		}

		/// <summary>
		/// バックキーを押したときの処理
		/// </summary>
		public override void OnBackKey()
		{
			// Back acts as the close button, but not while a task is running.
			if (isClickTask) return;
			ClickCloseButton();
		}
		private void ClickCloseButton()
		{
			// Unity destroys the object at the end of the frame, so the flag reset below still
			// runs.
			Destroy(this.gameObject);
			isClickTask = false;
		}

		private IEnumerator ClickConvertButton()
		{
			// 自分を一旦非表示にして操作不可にしておく
            gameObject.SetActive(false);

			// 変換の内部本処理を開始する
			// その際の各アクションをセットする
			yield return CommonUtilBase.StartCoroutine(RecyclePointExec.ConvertItemExec((res) => 
			{
				// The panel stays hidden during the conversion so nothing can be clicked. The
				// callback shows it again for either result, and only a success clears the picks;
				// on failure they stay as they were.
				gameObject.SetActive(true);
				if (res)
				{
					// 成功しているなら情報を初期化
					ResetData();
				}
			}, selectedItemDic[RecyclePointManager.BagKind.Bag], selectedItemDic[RecyclePointManager.BagKind.Warehouse], selectedItemDic[RecyclePointManager.BagKind.AvatarGarage]));
			// Cleared once the conversion coroutine has finished, whatever its result.
			isClickTask = false;
		}

		private IEnumerator ClickChangeListButton()
		{
			// Steps to the next enum value and wraps to DefaultBagKind on reaching BagKindLength.
			// Picks made from other sources are kept.
			selectType++;
			if ((int)selectType >= RecyclePointManager.instance.BagKindLength) selectType = RecyclePointManager.instance.DefaultBagKind;

			choicesItemArray = RecyclePointManager.instance.GetFilteringList(selectType, filterSetting);
			SetChangeListState(selectType);
			UpdateLeftBar(true);

			isClickTask = false;
			yield break;
		}

		// フィルター画面へ遷移
		private void ClickFilterButton()
		{
			// 自身を非表示に
			gameObject.SetActive(false);

			// ソート＆フィルター設定
			ItemSortFilterWindow.CreateNameSearch((ret) =>
			{
				// フィルター設定を保存
				gameObject.SetActive(true);
				// The panel was hidden while the filter window was open; the returned settings
				// replace the old ones and the list is fetched again for the current source.
				filterSetting = ret;
				choicesItemArray = RecyclePointManager.instance.GetFilteringList(selectType, filterSetting);

				// 更新
				UpdateBar();

				// ページも現在の場所を初期位置に
				barPageControl.NowPage = 1;

				leftScrollBarPanel.ScrollReset();
				// isClickTask has stayed set since OnChildClick and is cleared only when the
				// filter window reports back here.
				isClickTask = false;
			}, filterSetting, SortFilterUtil.ItemSortFilterUI.None);
		}

		/// <summary>
		/// Sets the change-list button text for the given source; for any other value the text is
		/// left unchanged.
		/// </summary>
		private void SetChangeListState(RecyclePointManager.BagKind type)
		{
			switch (type)
			{
				case RecyclePointManager.BagKind.Bag:
					changeListButtonText.text = StringTable.GetStringTable((StringTable.TableData)5555);
					break;
				case RecyclePointManager.BagKind.Warehouse:
					changeListButtonText.text = StringTable.GetStringTable((StringTable.TableData)5556);
					break;
				case RecyclePointManager.BagKind.AvatarGarage:
					changeListButtonText.text = StringTable.GetStringTable((StringTable.TableData)5607);
					break;
			}
		}
		
		private IEnumerator ClickListBar(RecyclePointBar bar)
		{
			// 既に変換枚数上限ならクリックしない
			if (selectedCount >= RecyclePointManager.instance.RecyclePointConvertLimit)
			{
				// The limit counts entries, so once it is reached every pick is refused, even more
				// of an item that is already picked.
				isClickTask = false;
				yield break;
			}

			// 選択されたバーのBarItem情報を使用する
			// 左側にあるので使ったアイテムから消すようにする
			var selectedNum = bar.ItemInfo.itemCount;
			// itemElement supplies the per-unit recyclePoint for the limit check; without the
			// count dialog the whole stack is taken.
			var itemElement = GlobalResources.instance.itemData.find(bar.ItemInfo.itemNo);
			// The count dialog opens when checkDispDetail is set, or when checkSelectNum is set
			// and the stack holds more than one.
			if (RecyclePointManager.instance.checkDispDetail 
				|| (RecyclePointManager.instance.checkSelectNum && bar.ItemInfo.itemCount > 1))
			{
				{ 	// 値が更新されていない可能性があるのでスコープで囲って確実性を高める
					bool isOK = false;
					this.gameObject.SetActive(false);
					// The panel is hidden while the dialog runs and shown again from its callback;
					// a result of 0 or less is treated as cancel.
					yield return CommonUtilBase.StartCoroutine(RecyclePointExec.SelectItemNumExec((select)=>
					{
						selectedNum = select;
						isOK = select > 0;
						this.gameObject.SetActive(true);
					}, bar.ItemInfo, bar.ItemInfo.itemCount,bar.ItemInfo.itemCount));
					if (!isOK)
					{
						// キャンセルで戻ってきた場合はなにもしない
						isClickTask = false;
						yield break;
					}
				}
				// RPが上限を超えるかどうか判定
				if (RecyclePointManager.instance.RecyclePointLimit <= currentRecyclePoint
					+ itemElement.recyclePoint * selectedNum)
				{
					// Reaching the limit exactly is also refused. For example, with a limit of
					// 1000, currentRecyclePoint at 900 and an item worth 50, picking 2 gives 1000,
					// so the warning opens. isClickTask stays set until the window's button clears
					// it.
					StartCoroutine(CheckOverTransactionWindow());
					yield break;
				}
			}
			else
			{
				// RPが上限を超えるかどうか判定
				if (RecyclePointManager.instance.RecyclePointLimit <= currentRecyclePoint
					+ itemElement.recyclePoint * bar.ItemInfo.itemCount)
				{
					StartCoroutine(CheckOverTransactionWindow());
					yield break;
				}
			}

			// まず同じitemUniqueNoか確認する
			// 存在しない場合は、生成する
			if (!CheckExistSelectedList(bar.ItemInfo.itemUniqueNo, selectedNum, selectedItemDic[RecyclePointManager.BagKind.Bag]))
			{
				// An item already picked under any source has its count raised by
				// CheckExistSelectedList and gets no new bar; only an item found in none of the
				// three lists gets a new bar.
				if (!CheckExistSelectedList(bar.ItemInfo.itemUniqueNo, selectedNum, selectedItemDic[RecyclePointManager.BagKind.Warehouse]))
				{
					if (!CheckExistSelectedList(bar.ItemInfo.itemUniqueNo, selectedNum, selectedItemDic[RecyclePointManager.BagKind.AvatarGarage]))
					{
						// ここまで来たら新しく生成が必要
						CreateSelectedBar(selectedNum, bar.ItemInfo);
					}
				}
			}
			
			// OK/キャンセルボタンの活性状態を更新する
			SetEnableOKButton(selectedCount > 0);
			// バーを更新
			UpdateBar();
            UpdateRecyclePointText();

			isClickTask = false;

			// The right-side bars are part of the focus list, so it is rebuilt after the picks
			// change. The cursor then returns to the clicked left bar if that bar is still active
			// and not the empty placeholder.
			UpdateFocus();

			// 処理完了後に左Barがフォーカスされてプレハブがアクティブだったら選んだBarにカーソルを戻す
			if (bar.gameObject.activeSelf && !bar.IsNoneBar)
				focus.SelectObject(bar.gameObject, false);
		}

		/// <summary>
		/// 変換制限枚数を超えるというウィンドウを表示する
		/// </summary>
		private IEnumerator CheckOverTransactionWindow()
		{
			// The message includes RecyclePointLimit through a format string. The panel stays
			// hidden until the window's ClickAction shows it again and clears isClickTask.
			OKWindowWithFrame okWindow = OKWindowWithFrame.Create();
			okWindow.SetModal();
			okWindow.SetMsg(StringTable.GetStringTable((StringTable.TableData)5570), StringTable.GetStringTable((StringTable.TableData)5606), string.Format(StringTable.GetStringTable((StringTable.TableData)5605), RecyclePointManager.instance.RecyclePointLimit));
			okWindow.ClickAction = () => 
			{
				isClickTask = false;
				this.gameObject.SetActive(true);
			};
			this.gameObject.SetActive(false);
			// ウインドウが閉じるのを確認後:
			while (okWindow != null)
			{
				// Waits one frame at a time until Unity's null check reports the window destroyed.
				yield return null;
			}
			yield break;
		}

		/// <summary>
		/// 既に選択済みのリストにアイテムが存在しているのか調べる
		/// 既にある場合、選択済みのリストにある同じidのアイテムの個数とリストある個数を加算したものを反映
		/// </summary>
		/// <param name="checkUniqueID">選択したアイテムのUniqueNo</param>
		/// <param name="selectedNum">選択した数</param>
		/// <param name="checkList">調べる対象のリスト</param>
		/// <returns></returns>
		private bool CheckExistSelectedList(long checkUniqueID, int selectedNum, List<InventoryListResponsePacket.Bag> checkList)
		{
			
			// Searches only the list it is given; ClickListBar calls it for each source in turn
			// and stops at the first hit.
			for (int i = 0; i < checkList.Count; i++)
			{
				if(checkList[i].itemUniqueNo == checkUniqueID)
				{
					// For example, an entry holding 2 plus a new pick of 3 becomes 5, and the
					// matching right bar shows 5. The element is read out, changed and written
					// back, so the list holds the new count.
					InventoryListResponsePacket.Bag tempBag = checkList[i];
					tempBag.itemCount += selectedNum;
					checkList[i] = tempBag;

					// もし既にアイテムがあれば、選択済みの値を反映
					var selectedBar = selectedbarList.Find( searchBar => searchBar.ItemInfo.itemUniqueNo == checkList[i].itemUniqueNo);
					selectedBar.SetItemCount(tempBag.itemCount);

					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 右側の選択したBarを押して、選択を削除するときの処理
		/// </summary>
		/// <param name="bar">選択したBarの情報</param>
		private IEnumerator ClickSelectedBar(RecyclePointBar bar)
		{
			// 選択されたバーのBarItem情報を使用する
			// ここから選んだ数に応じて、減算して選択済みリストから消していく
			var selectedNum = bar.ItemInfo.itemCount;
			// Uses the same dialog rule as picking; on this side the stack size is the picked
			// count shown on the bar.
			if (RecyclePointManager.instance.checkDispDetail
				|| (RecyclePointManager.instance.checkSelectNum && bar.ItemInfo.itemCount > 1))
			{
				{	// スコープで囲って値が更新されていない可能性を排除
					bool isOK = false;

					// 数を選択するために一旦非表示
					this.gameObject.SetActive(false);
					yield return CommonUtilBase.StartCoroutine(RecyclePointExec.SelectItemNumExec((select) =>
					{
						selectedNum = select;
						isOK = select > 0;
						this.gameObject.SetActive(true);
					}, bar.ItemInfo, bar.ItemInfo.itemCount,bar.ItemInfo.itemCount));
					if (!isOK)
					{
						// キャンセルで戻ってきた場合はなにもしない
						isClickTask = false;
						yield break;
					}
				}
			}

			// もとから選択しているアイテムのindexを取得し、リストから消した後のフォーカス処理をおこなう
			int selectBarIdx = selectedbarList.FindIndex(check => check == bar);

            // 自身がリストのアイテムの個数と同じだったら、削除
            if (selectedNum == bar.ItemInfo.itemCount)
			{
				// Removing the whole picked count drops the bar from selectedbarList, deletes the
				// first matching entry from each source list, and destroys the bar.
				selectedbarList.Remove(bar);

				// リストの中から削除
				for (int i = 0; i < bagKindArray.Length; i++)
				{
					var checkList = selectedItemDic[bagKindArray[i]];
					for (int j = 0; j < checkList.Count; j++)
					{
						if (checkList[j].itemUniqueNo == bar.ItemInfo.itemUniqueNo)
						{
							checkList.RemoveAt(j);
							break;
						}
					}
				}
				// バー自体も破棄
				rightScrollBarPanel.DestroyBar(bar.gameObject);

				// OK/キャンセルボタンの活性状態を更新する
				SetEnableOKButton(selectedCount > 0);
			}
			else
			{
				// 個数を反映する
				for (int i = 0; i < bagKindArray.Length; i++)
				{
					var checkList = selectedItemDic[bagKindArray[i]];
					for (int j = 0; j < checkList.Count; j++)
					{
						if (checkList[j].itemUniqueNo == bar.ItemInfo.itemUniqueNo)
						{
							InventoryListResponsePacket.Bag tempData = checkList[j];
							// Partial removal: a bar showing 5 with 2 removed keeps its entry at 3
							// and shows 3, and the left list offers those 2 again.
							tempData.itemCount -= selectedNum;
							checkList[j] = tempData;
							bar.SetItemCount(tempData.itemCount);
							break;
						}
					}
				}
			}

			// バーを更新
			UpdateBar();
			UpdateRecyclePointText();

			isClickTask = false;

			UpdateFocus();

			// 処理完了後に指定したBarにフォーカスする
			if (selectedbarList.Count > 0 && selectBarIdx >= 0)
			{
				// The cursor returns to the same position, or to the new last bar if the last one
				// was removed. For example, removing index 2 of 3 bars selects index 1. With no
				// bars left, focus stays as UpdateFocus set it.
				if (selectedbarList.Count <= selectBarIdx) selectBarIdx = selectedbarList.Count - 1;
				focus.SelectObject(selectedbarList[selectBarIdx].gameObject, false);
			}
		}

		/// <summary>
		/// 一覧リストのバーを更新する
		/// </summary>
		private void UpdateBar()
		{
			UpdateLeftBar(false);
			UpdateRightBar();
			UpdateSelectedNumText();
		}

		/// <summary>
		/// 左側Barの一覧リストのバーを更新する
		/// </summary>
		/// <param name="isScrollReset">スクロール位置を初期化するか</param>
		private void UpdateLeftBar(bool isScrollReset)
		{
			// Pages are counted from the items not picked in full, so a fully picked stack leaves
			// no gap. This count checks only the picks under selectType.
			var choiceItemLimitNum = GetUnSelectChoiceListNum();

			barPageControl.CalcMaxPage(choiceItemLimitNum, MAX_BAR_NUM);
			// Clamps the page when fewer pages remain, for example from page 3 to page 2 after
			// picks.
			if (barPageControl.MaxPage < barPageControl.NowPage)
			{
				barPageControl.NowPage = barPageControl.MaxPage;
			}


			// アイテムが一つもなかった場合、一つだけ初期化して後のは全部非表示
			if(choicesItemArray.Length <= 0)
			{
				ChoiceBarListNonItemState();
				leftScrollBarPanel.ScrollReset();
				return;
			}

			// 現在のページの先頭までのアイテム数を計算して、そこから表示するようにする
			var moveNum = barPageControl.NowPageAsIdx * MAX_BAR_NUM;

			// 表示するアイテムのindex
			int choiceIdx = 0;

			// 表示できるアイテム数
			int canDispItemNum = 0;	

			//アイテムのカウント用
			int itemCount = 0;

			// 選択数が変換上限に達しているか
			bool isOverTenDispNum = selectedCount >= RecyclePointManager.instance.RecyclePointConvertLimit;
			// One pass over choicesItemArray with choiceIdx fills every bar. For each bar, the
			// inner loop skips stacks picked in full, then skips displayable items until itemCount
			// reaches moveNum. For example, with NowPageAsIdx 1, moveNum is 10. With 15 items of
			// which 2 are fully picked, 10 are skipped, the last 3 fill bars 0 to 2, and bars 3 to
			// 9 are hidden.
			for (int barIdx = 0;barIdx < choiceBarList.Count; barIdx++)
			{
				// 全選択されているアイテムと前のページのアイテムは飛ばす
				int selectedNum = 0;
				while (choiceIdx < choicesItemArray.Length)
				{
					// 選択された素材アイテムを取得
					selectedNum = GetSelectedNum(choicesItemArray[choiceIdx].itemUniqueNo, choicesItemArray[choiceIdx].itemCount);
					// 数が同じだったら全選択されているので通さない
					if (selectedNum == choicesItemArray[choiceIdx].itemCount )
					{
						choiceIdx++;
						continue;
					}
					if(moveNum > itemCount)
					{
						itemCount++;
						choiceIdx++;
						continue;
					}
					break;
				}

				if (choiceIdx >= choicesItemArray.Length)
				{
					// 非表示で確定なので切っておく
					choiceBarList[barIdx].gameObject.SetActive(false);
					continue;
				}

				InventoryListResponsePacket.Bag nextItem = choicesItemArray[choiceIdx];
				// カウントを減算して表示数を反映
				nextItem.itemCount -= selectedNum;
				// The bar shows what is left to pick: a stack of 5 with 2 picked shows 3.
				SetItemInfoBar(choiceBarList[barIdx], ref nextItem);

				// 上限以上選択できなくする
				if (isOverTenDispNum)
				{
					// 変換RP上限の文章を使用する
					choiceBarList[barIdx].SetDisableSelectReason(StringTable.GetStringTable((StringTable.TableData)360));
					// Once the entry limit is reached, every shown bar is darkened with a reason
					// text; ClickListBar refuses the pick on its own as well.
					choiceBarList[barIdx].ChangeDark();
				}
				else { choiceBarList[barIdx].ChangeNormal(); }

				itemCount++;
				choiceIdx++;
				canDispItemNum++;
			}

			// 何も出ていなかったら、一つ目だけ空欄を出して、後は消す
			if (canDispItemNum <= 0)
			{
				ChoiceBarListNonItemState();
			}

			if (isScrollReset)
			{
				leftScrollBarPanel.ScrollReset();
			}
		}

		/// <summary>
		/// choiceBarListの状態を空欄表示にする
		/// </summary>
		private void ChoiceBarListNonItemState()
		{
			// 一件目は空表示だけ出す
			choiceBarList[0].gameObject.SetActive(true);
			// Relies on choiceBarList holding at least one bar, which CreateLeftBar requests
			// through MAX_BAR_NUM.
			choiceBarList[0].SetDisableSelectReason(StringTable.GetStringTable((StringTable.TableData)362));
			choiceBarList[0].NoItemMode();

			// 後は非表示
			for (int i = 1; i < choiceBarList.Count; i++) choiceBarList[i].gameObject.SetActive(false);
		}

		/// <summary>
		/// 既に選択済みのものの中から一致したuniqueIdを絞り込み、選択済みの個数を返す
		/// </summary>
		private int GetSelectedNum(long uniqueNo,int count)
		{
			// Returns the count of the first entry with this itemUniqueNo across all three
			// sources, or 0 if there is none.
			for (int i = 0; i < bagKindArray.Length; i++)
			{
				var checkList = selectedItemDic[bagKindArray[i]];
				for (int j = 0; j < checkList.Count; j++)
				{
					if (checkList[j].itemUniqueNo == uniqueNo)
					{
						return checkList[j].itemCount;
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// BarのBarItemを反映する
		/// </summary>
		/// <param name="settingBar">反映先のBar</param>
		/// <param name="setItemInfo">反映したいアイテム情報</param>
		private void SetItemInfoBar(RecyclePointBar settingBar,ref InventoryListResponsePacket.Bag setItemInfo)
		{
			// Fully resets the bar, because left bars are reused for other items and may have been
			// the empty placeholder before.
			settingBar.gameObject.SetActive(true);
			settingBar.SetItem(setItemInfo);
			settingBar.IsNoneBar = false;
			settingBar.KeySprite.enabled = setItemInfo.locked;
			settingBar.NormalMode();
			settingBar.SetEnableSaleLabel(false);
			settingBar.ParamLabel.enabled = false;
			settingBar.SetRecyclePoint(setItemInfo.itemElement.recyclePoint);

			// 装備中かどうか
			bool isSetEnable = false;
            // Equip state is checked only for equip items, against avatar or normal equipment
            // depending on isAvatar. Equipped or locked bars are darkened, and their marks stop
            // clicks on both lists.
            if (setItemInfo.itemElement.isEquipItem)
			{
				if (setItemInfo.itemElement.isAvatar)
				{
					isSetEnable = RecyclePointManager.instance.CheckEquipAvatarItem(setItemInfo.itemUniqueNo);
				}
				else
				{
					isSetEnable = RecyclePointManager.instance.CheckEquip(setItemInfo.itemUniqueNo);
				}
			}

			settingBar.Emark.enabled = isSetEnable;

			if (isSetEnable || setItemInfo.locked) settingBar.ChangeDark();
			else settingBar.ChangeNormal();


			// バー自身に情報を設置
			if (!setItemInfo.itemElement.isEquipUniqueInfo) return;

            // Weapon or cloth details are added only when the item has unique info and the manager
            // returns it.
            if (setItemInfo.itemElement.isWeapon)
			{
				var weaponUniqueInfo = RecyclePointManager.instance.GetWeaponUniqueInfo(setItemInfo.itemUniqueNo);
				if(weaponUniqueInfo != null)
				{
					settingBar.SetWeaponUniqueInfo(setItemInfo, (CommonUtilBase.WeaponUniqueInfos)weaponUniqueInfo);
				}
			}
			else
			{
				var clothUniqueInfo = RecyclePointManager.instance.GetClothUniqueInfo(setItemInfo.itemUniqueNo);
				if(clothUniqueInfo != null)
				{
					settingBar.SetClothUniqueInfo(setItemInfo, (CommonUtilBase.ClothUniqueInfos)clothUniqueInfo);
				}
			}
        }

		/// <summary>
		/// 選択された素材以外で現在選択中の素材アイテムで選択されたものを抜いたものの数を返す
		/// </summary>
		/// <returns></returns>
		private int GetUnSelectChoiceListNum()
		{
			// Counts entries whose picked count under selectType is below their stack size. For
			// example, stacks of 5 and 1 with 5 and 0 picked give 1.
			int canChoiceAcountNum = 0;
			var checkList = selectedItemDic[selectType];
			for(int i = 0; i < choicesItemArray.Length; i++)
			{
				var checkIdx = checkList.FindIndex(item => item.itemUniqueNo == choicesItemArray[i].itemUniqueNo);
				if (checkIdx >= 0)
				{
					if (checkList[checkIdx].itemCount >= choicesItemArray[i].itemCount)
						continue;
				}
				canChoiceAcountNum++;
			}
			return canChoiceAcountNum;
		}

		/// <summary>
		/// 右側Barの一覧リストのバーを更新する
		/// </summary>
		private void UpdateRightBar()
		{
			// Returns early when the no-item bar or the scroll bar does not exist yet.
			if (nonSelectBar == null) return;
			if (rightScrollBarPanel.ScrollBar == null) return;

			// 選択済みのアイテムが0ならば、NoItemを表示
			nonSelectBar.gameObject.SetActive(selectedbarList.Count <= 0);

			// Keeps the user's scroll position across the reset, unless it was at or past the end,
			// below 0, or the content fits the view (barSize of 1 or more). In those cases it
			// jumps to the end, as in CreateSelectedBar.
			var checkScrollNum = rightScrollBarPanel.ScrollBar.scrollValue;
			rightScrollBarPanel.ScrollReset();
			if (checkScrollNum >= 1.0f || checkScrollNum < 0.0f || rightScrollBarPanel.ScrollBar.barSize >= 1.0f)
			{
				rightScrollBarPanel.ScrollBar.scrollValue = rightScrollBarPanel.draggablePanel.shouldMoveVertically ? 1.0f : 0.0f;
			}
			else { rightScrollBarPanel.ScrollBar.scrollValue = checkScrollNum; }
		}

		/// <summary>
		/// RP所持数と選択しているアイテムを変換するとどのくらいRPがもらえるか表示する
		/// </summary>
		private void UpdateRecyclePointText()
		{
			// 所持RPは選択とは無関係
			possessionRecyclePointNumLabel.text = string.Format("{0:#,0}", RecyclePointManager.instance.PossessionRecyclePoint);

			// 何も選択されていなければ0にしておく
			if (selectedCount <= 0)
			{
				currentRecyclePoint = 0;
				selectRecyclePointNumLabel.text = "0";
				return;
			}

			// 選択されていたら
			// 合計しておく
			currentRecyclePoint = 0;
			for (int i = 0; i < bagKindArray.Length; i++)
			{
				var checkList = selectedItemDic[bagKindArray[i]];
				for (int j = 0; j < checkList.Count; j++)
				{
					// Per-unit points times picked count: 3 of an item worth 20 plus 1 worth 50
					// gives 110.
					currentRecyclePoint += checkList[j].itemElement.recyclePoint * checkList[j].itemCount;
				}
			}

			// The figure turns red when owned points plus the picks exceed RecyclePointLimit. For
			// example, 950 owned plus 110 against a limit of 1000 gives 1060.
			int sumRp = RecyclePointManager.instance.PossessionRecyclePoint + currentRecyclePoint;
			selectRecyclePointNumLabel.text = ((RecyclePointManager.instance.RecyclePointLimit < sumRp) ? "[FF0000]" : "[FFFFFF]") + string.Format("{0:#,0}", currentRecyclePoint);
		}

		/// <summary>
		/// 完了後に情報初期化
		/// </summary>
		private void ResetData()
		{
			// Runs after a successful conversion: clears bars and picks, then fetches the list
			// again for the current source and filter.
			ResetRightBar();
			for (int i = 0; i < bagKindArray.Length; i++) selectedItemDic[bagKindArray[i]].Clear();
			SetEnableOKButton(false);

			choicesItemArray = RecyclePointManager.instance.GetFilteringList(selectType, filterSetting);
			UpdateBar();
			UpdateRecyclePointText();
		}

		/// <summary>
		///  OKボタンの活性状態を設定する
		/// </summary>
		/// <param name="isEnable">変更する値</param>
		private void SetEnableOKButton(bool isEnable)
		{
            // The collider lets the button receive clicks, so disabling it blocks OK; the grey
            // sprite and text only show the state.
            okButtonCollider.enabled = isEnable;
			var color = isEnable ? Color.white : Color.gray;
			okButtonSprite.color = color;
            okButtonText.color = color;
			okButton.defaultColor = Color.white;
		}

		/// <summary>
		/// 選択中のアイテム数を更新する
		/// </summary>
		private void UpdateSelectedNumText()
		{
			//アイテム選択数と上限を表示
			int selectNum = selectedCount;
			// Shown as picked/limit, for example 10/10 in red once the limit is reached.
			selectedNumLabel.color = (selectNum >= RecyclePointManager.instance.RecyclePointConvertLimit) ? Color.red : Color.white;
			selectedNumLabel.text = $"{selectNum}/{RecyclePointManager.instance.RecyclePointConvertLimit}";
		}

		private void SetFocus()
		{
			focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		}

		private void UpdateFocus()
		{
			focus.SetParts(GetFocusObjList());
		}

		private List<GameObject> GetFocusObjList()
		{
			List<GameObject> focusObjList = new List<GameObject>();

			// The part of the list that never changes is built once and reused; picked bars, OK
			// and Close are appended on each call. Cursor order is list buttons, left bars, page
			// controls, picked bars, OK, Close.
			if (baseFocusObjList == null)		// 重複するオブジェクトはキャッシュしておく
			{
				baseFocusObjList = new List<GameObject>();

				baseFocusObjList.Add(changeListButton);
				baseFocusObjList.Add(filterButton);

				for (int i = 0; i < choiceBarList.Count; i++)
				{
					baseFocusObjList.Add(choiceBarList[i].gameObject);
				}

				baseFocusObjList.Add(barPageControl.LeftArrowObject);
				baseFocusObjList.Add(barPageControl.PageInputObject);
				baseFocusObjList.Add(barPageControl.RightArrowObject);
			}

			focusObjList.AddRange(baseFocusObjList);

			for (int i = 0; i < selectedbarList.Count; i++)
			{
				focusObjList.Add(selectedbarList[i].gameObject);
			}

			focusObjList.Add(okButton.gameObject);
			focusObjList.Add(closeButton);

			return focusObjList;
		}
	}
}
