/*
 * Builds and runs a modal filter menu for the avatar warehouse. Create loads the prefab and stores
 * a callback and the starting FilterData. Start then fills the category scroll list, the
 * search-type and sort pull-downs, the labels and two focus groups. Child clicks are routed by
 * GameObject name through OnChildClick into ClickTask, and isTask plus the modal collider block a
 * second action while one is running or the category list is animating. Search writes the keyword
 * into filterData and reports it with true, while close and the back key report with false. Both
 * paths then destroy the menu.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;

namespace AvatarWareHouse
{
	//=========================================================
	//	アバター倉庫メニュー
	//=========================================================
	public class AvatarWarehouseFilterMenu : UiPanelControl
	{
		//UIパーツ
		//タイトル名
		[SerializeField] UILabel titleLabel;
		//カテゴリ名
		[SerializeField] UILabel categoryTextLabel;
		//カテゴリボタン名
		[SerializeField] UILabel categoryButtonLabel;
		//キーワードテキスト名
		[SerializeField] UILabel keyWordtextLabel;
		//検索タイプ名
		[SerializeField] UILabel searchTypeTextLabel;
		//検索タイプボタン名
		[SerializeField] UILabel searchTypeButtonLabel;
		//キーワードメッセージ名
		[SerializeField] UILabel keyWordMessageLabel;
		//タップでカテゴリ選択メッセージ名
		[SerializeField] UILabel tapMessageLabel;
		//ソート名
		[SerializeField] UILabel sortTextLabel;
		//ソートボタン名
		[SerializeField] UILabel sortButtonLabel;
		//検索ボタン名
		[SerializeField] UILabel searchButtonLabel;
		//閉じるボタン名
		[SerializeField] UILabel closeButtonLabel;
		//カテゴリボタン
		[SerializeField] GameObject categoryButton;
		//検索タイプボタン
		[SerializeField] GameObject searchTypeButton;
		//ソートボタン
		[SerializeField] GameObject sortButton;
		//検索ボタン
		[SerializeField] GameObject searchButton;
		//閉じるボタン
		[SerializeField] GameObject closeButton;
		//名称入力欄
		[SerializeField] GameObject nameInput;
		//カテゴリスクロールバーパネル
		[SerializeField] ScrollBarPanel categoryScrollBarPanel;
		//カテゴリバーのリスト
		List<StStallCatBar> categoryBarList;
		//多重選択防止用
		bool isTask = false;

		//カテゴリ選択時用コライダー
		[SerializeField] BoxCollider m_ModalCol = null;
		//カテゴリ
		[SerializeField] TweenScale categoryTweenScal;
		//カテゴリの開閉フラグ
		bool isCategoryOpen = false;
		//検索タイププルダウン
		[SerializeField] PullDownListButton searchTypePullDownButton = null;
		//入力フィールド
		[SerializeField] UIInput nameInputCom;
		//ソート順プルダウン
		[SerializeField] PullDownListButton sortTypePullDownButton = null;
		//絞込み用コールバック
		Action<AvatarWarehouseManager.FilterData, bool> dst = null;
		//選択絞込みデータ
		AvatarWarehouseManager.FilterData filterData;

		//検索タイプリスト
		string searchPullDownBarKeyWord;
		/// <summary>
		/// The pull-down texts are cached so the selection callbacks can compare the chosen text
		/// back to an enum value, and so GetSortButtonText can show the current sort.
		/// </summary>
		string searchPullDownBarKeyMatch;
		//ソート順リスト
		string sorttypePullDownBarNone;
		string sorttypePullDownBarAtoZ;
		string sorttypePullDownBarZtoA;

		//フォーカス制御
		private UIFocusableComponent focus = null;
		/// <summary>
		/// This focus group covers only the category bars; it is enabled only while the category
		/// list is open.
		/// </summary>
		private UIFocusableComponent maincategoryFocus = null;


		/// <summary>
		/// AvatarWarehouseFilterMenuを生成し設定を行う
		/// </summary>
		public static GameObject Create(Action<AvatarWarehouseManager.FilterData, bool> dst, AvatarWarehouseManager.FilterData filterData)
		{
			// CreateUi instantiates the prefab under the UI root, and the menu component is taken
			// from the resulting object.
			AvatarWarehouseFilterMenu filterMenu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/AvatarWarehouse/AvatarWarehouseFilterMenu").GetComponent<AvatarWarehouseFilterMenu>();

			// An empty delegate replaces a null callback so the search and close handlers can call
			// dst without checking.
			if (dst == null)
			{
				dst = delegate (AvatarWarehouseManager.FilterData data, bool flg)
				{

				};
			}

			filterMenu.dst = dst;
			// The menu builds and edits its own FilterData from the argument, and hands that
			// instance back through dst.
			filterMenu.filterData = new AvatarWarehouseManager.FilterData(filterData);
			return filterMenu.gameObject;
		}

		/// <summary>
		/// Order matters here: CreateCategoryBar must fill categoryBarList before SetFocus reads
		/// it, and CreateSortTypeBar must cache the sort strings before SetFilterData calls
		/// GetSortButtonText, or the sort label would come back null.
		/// </summary>
		void Start()
		{

			//　カテゴリリストバー作成
			CreateCategoryBar();

			//　検索タイプリストバー作成
			CreateSearchTypeBar();

			//　ソートリストバー作成
			CreateSortTypeBar();


			//　カテゴリ開閉アニメーション
			categoryTweenScal.enabled = false;


			// The collider spans the whole UI root and stays disabled until the category button is
			// pressed; while enabled, OnChildClick ignores all clicks.
			m_ModalCol.center = new Vector3(0, 0, -100);
			m_ModalCol.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 1);
			m_ModalCol.enabled = false;

			// ボタンがクリックされたら反応する為のControll
			categoryButton.AddComponent<UiComponentControl>().panelControll = this;
			// The added UiComponentControl points at this panel so clicks and submits on these
			// objects arrive in OnChildClick and OnChildSubmit.
			searchButton.AddComponent<UiComponentControl>().panelControll = this;
			nameInput.AddComponent<UiComponentControl>().panelControll = this;
			searchTypeButton.AddComponent<UiComponentControl>().panelControll = this;
			sortButton.AddComponent<UiComponentControl>().panelControll = this;

			//	テーブル
			SetFilterData();
			// Fixed captions come from the string table; the search button reuses the menu title
			// text.
			SetText();

			//	フォーカスの設定
			SetFocus();
		}

		//	テキスト
		void SetText()
		{
			titleLabel.text = StringTable.GetStringTable(StringTable.TableData.AWMenuTitle);
			categoryTextLabel.text = StringTable.GetStringTable(StringTable.TableData.AWMenuCategoryText);
			keyWordtextLabel.text = StringTable.GetStringTable(StringTable.TableData.AWMenuKeyWordText);
			tapMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.Touch);
			searchTypeTextLabel.text = StringTable.GetStringTable(StringTable.TableData.AWMenuSearchTypeText);
			sortTextLabel.text = StringTable.GetStringTable(StringTable.TableData.AWMenuSortText);
			searchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.AWMenuTitle);
			closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Close);
		}

		//絞込みデータの表示
		void SetFilterData()
		{
			// Any search type other than KeyWord is shown with the KeyMatch text.
			categoryButtonLabel.text = GetCategoryText(filterData.kind);
			searchTypeButtonLabel.text = (filterData.search == AvatarWarehouseManager.FilterData.SearchType.KeyWord) ? StringTable.GetStringTable(StringTable.TableData.AWMenuPullDown_KeyWord) : StringTable.GetStringTable(StringTable.TableData.AWMenuPullDown_KeyMatch);
			sortButtonLabel.text = GetSortButtonText(filterData.sort);
			// The placeholder message below is shown only when the stored keyword is empty.
			nameInputCom.text = filterData.searchWord;
			//名称入力欄にメッセージ表示
			keyWordMessageLabel.enabled = (filterData.searchWord.Length == 0);
		}


		//*******************************************
		//	カテゴリ関連
		//*******************************************

		void CreateCategoryBar()
		{
			// 大カテゴリ
			Array mainCatS = Enum.GetValues(typeof(AvatarWarehouseManager.AvatarKind));

			// カテゴリのバーを生成し、スクロールバーに乗せる
			categoryScrollBarPanel.CreateAndSetBar<StStallCatBar>(
			(bar, idx) =>
			{
				// ClickTask recognises category bars by this exact name, so renaming it breaks
				// category selection.
				bar.gameObject.name = "CategorySelectBar";
				// The enum's integer value is stored on the bar and cast back to AvatarKind in
				// ClickCategoryBar.
				bar.CatNo = (int)mainCatS.GetValue(idx);
				bar.MyActive = true;
				bar.Label.text = GetCategoryText((AvatarWarehouseManager.AvatarKind)mainCatS.GetValue(idx));
			},
			(list) =>
			{
				categoryBarList = list;
			}

			, (mainCatS.Length - 1), "ui/StreetStall/StStallCategorySelectBar", this);

			// A near-zero scale starts the list visually closed; each categoryTweenScal.Toggle
			// then switches between closed and open.
			categoryTweenScal.gameObject.transform.localScale = new Vector3(0.001f, 0.001f, 0.001f);
			isCategoryOpen = false;
		}

		/// <summary>
		/// Maps each category to its string-table caption; a kind without a case yields an empty
		/// string.
		/// </summary>
		string GetCategoryText(AvatarWarehouseManager.AvatarKind kind)
		{
			switch (kind)
			{
				case AvatarWarehouseManager.AvatarKind.All:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_All);
				case AvatarWarehouseManager.AvatarKind.Weapon:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_Weapon);
				case AvatarWarehouseManager.AvatarKind.Cloth:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_Cloth);
				case AvatarWarehouseManager.AvatarKind.Short_Sword:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_Short_Sword);
				case AvatarWarehouseManager.AvatarKind.Sword:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_Sword);
				case AvatarWarehouseManager.AvatarKind.Two_Hand_Sword:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_Two_Hand_Sword);
				case AvatarWarehouseManager.AvatarKind.Blunt:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_Blunt);
				case AvatarWarehouseManager.AvatarKind.Ax:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_Ax);
				case AvatarWarehouseManager.AvatarKind.Gun:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_Gun);
				case AvatarWarehouseManager.AvatarKind.Two_Hand_Bow:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_Two_Hand_Bow);
				case AvatarWarehouseManager.AvatarKind.Cane:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_Cane);
				case AvatarWarehouseManager.AvatarKind.Two_Hand_Gun:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_Two_Hand_Gun);
				case AvatarWarehouseManager.AvatarKind.Spear:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_Spear);
				case AvatarWarehouseManager.AvatarKind.Two_Hand_Spear:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_Two_Hand_Spear);
				case AvatarWarehouseManager.AvatarKind.Knuckle:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_Knuckle);
				case AvatarWarehouseManager.AvatarKind.One_Hand_Cane:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_One_Hand_Cane);
				case AvatarWarehouseManager.AvatarKind.MagicTool:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_MagicTool);
				case AvatarWarehouseManager.AvatarKind.Shield:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_Shield);
				case AvatarWarehouseManager.AvatarKind.Head:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_Head);
				case AvatarWarehouseManager.AvatarKind.Top_Body:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_Top_Body);
				case AvatarWarehouseManager.AvatarKind.Under_Body:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_Under_Body);
				case AvatarWarehouseManager.AvatarKind.Accessory:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_Accessory);
				case AvatarWarehouseManager.AvatarKind.CompositeTU:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_CompositeTU);
				case AvatarWarehouseManager.AvatarKind.CompositeHT:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_CompositeHT);
				case AvatarWarehouseManager.AvatarKind.CompositeHTU:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_CompositeHTU);
				case AvatarWarehouseManager.AvatarKind.CompositeAll:
					return StringTable.GetStringTable(StringTable.TableData.AWMenuCategory_CompositeAll);
			}
			return string.Empty;
		}

		//*******************************************
		//	検索タイプ関連
		//*******************************************
		void CreateSearchTypeBar()
		{
			// The list order sets the pull-down order: keyword first, then key match.
			List<string> list = new List<string>();
			searchPullDownBarKeyWord = StringTable.GetStringTable(StringTable.TableData.AWMenuPullDown_KeyWord);
			searchPullDownBarKeyMatch = StringTable.GetStringTable(StringTable.TableData.AWMenuPullDown_KeyMatch);
			list.Add(searchPullDownBarKeyWord);
			list.Add(searchPullDownBarKeyMatch);

			searchTypePullDownButton.Init(list,
				(name) =>
				{
					// Any selected text other than the keyword string is treated as Match.
					filterData.search = (name == searchPullDownBarKeyWord) ? AvatarWarehouseManager.FilterData.SearchType.KeyWord : AvatarWarehouseManager.FilterData.SearchType.Match;
				});
		}

		//	子供が選択された時に呼び出される関数
		public override void OnChildSubmit(GameObject component)
		{
			nameInputCom.text = nameInputCom.text.Replace(" ", string.Empty);
			//全角スペースも同様に無視する
			nameInputCom.text = nameInputCom.text.Replace("　", string.Empty);
			//入力値が取り除かれ、文字が空であればキーワードメッセージを有効化する
			if (nameInputCom.text.Length != 0)
			{
				keyWordMessageLabel.enabled = false;
			}
			else
			{
				nameInputCom.text = string.Empty;
				keyWordMessageLabel.enabled = true;
			}
		}

		//*******************************************
		//	ソート順関連
		//*******************************************
		void CreateSortTypeBar()
		{
			// Three entries are added in the order None, AtoZ, ZtoA.
			List<string> list = new List<string>();
			sorttypePullDownBarNone = StringTable.GetStringTable(StringTable.TableData.AWMenuSort_None);
			sorttypePullDownBarAtoZ = StringTable.GetStringTable(StringTable.TableData.AWMenuSort_AtoZ);
			sorttypePullDownBarZtoA = StringTable.GetStringTable(StringTable.TableData.AWMenuSort_ZtoA);
			list.Add(sorttypePullDownBarNone);
			list.Add(sorttypePullDownBarAtoZ);
			list.Add(sorttypePullDownBarZtoA);

			sortTypePullDownButton.Init(list,
				(name) =>
				{
					// Unrecognised texts fall back to SortType.None.
					if (name == sorttypePullDownBarNone)
						filterData.sort = AvatarWarehouseManager.FilterData.SortType.None;
					else if (name == sorttypePullDownBarAtoZ)
						filterData.sort = AvatarWarehouseManager.FilterData.SortType.AtoZ;
					else if (name == sorttypePullDownBarZtoA)
						filterData.sort = AvatarWarehouseManager.FilterData.SortType.ZtoA;
					else
						filterData.sort = AvatarWarehouseManager.FilterData.SortType.None;
				});
		}

		/// <summary>
		/// Depends on the strings cached by CreateSortTypeBar; a sort type without a case gives an
		/// empty label.
		/// </summary>
		string GetSortButtonText(AvatarWarehouseManager.FilterData.SortType sortType)
		{
			switch (sortType)
			{
				case AvatarWarehouseManager.FilterData.SortType.None:
					return sorttypePullDownBarNone;

				case AvatarWarehouseManager.FilterData.SortType.AtoZ:
					return sorttypePullDownBarAtoZ;

				case AvatarWarehouseManager.FilterData.SortType.ZtoA:
					return sorttypePullDownBarZtoA;
			}
			return string.Empty;
		}

		/// <summary>
		/// ボタンが押された時の処理
		/// </summary>
		public override void OnChildClick(GameObject component)
		{
			// A click is dropped while another action holds isTask or while the category tween
			// runs with the modal collider on. Every branch of ClickTask must clear isTask, except
			// search and close, which destroy the menu.
			if (isTask || m_ModalCol.enabled) return;
			isTask = true;
			// ClickTask never yields before its yield break, so the whole switch runs during this
			// StartCoroutine call.
			StartCoroutine(ClickTask(component));
		}

		private IEnumerator ClickTask(GameObject component)
		{
			// The dispatch keys are the GameObject names of the prefab's parts and of the
			// generated category bars.
			switch (component.name)
			{
				//	検索ボタン
				case "SearchButton":
					{
						ClickSearchButton();
						break;
					}

				//	閉じるボタン
				case "CloseButton":
					{
						ClickCloseButton();
						break;
					}

				//	カテゴリリスト
				case "CategorySelectBar":
					{
						ClickCategoryBar(component);
						break;
					}

				//	カテゴリボタン
				case "CategoryListButton":
					{
						ClickCategoryButton();
						break;
					}

				//	名称入力欄
				case "NameInput":
                    {
						// Tapping the name field hides the placeholder while typing; OnChildSubmit
						// decides whether it comes back.
						keyWordMessageLabel.enabled = false;
						isTask = false;
                        break;
                    }

				//	ソートリスト
				case "SortButton":
				//	検索タイプリスト
				case "SearchTypeButton":
					{
						//　カテゴリが開いていたら閉じる
						if (isCategoryOpen)
						{
							// Toggle reverses the tween to close an open category list before
							// another pull-down is used; the category focus is switched off with
							// it.
							categoryTweenScal.Toggle();
							maincategoryFocus.enabled = false;
							isCategoryOpen = false;
						}
						isTask = false;
						break;
					}

				default:
					{
						// Clicks on unnamed parts only drop the category focus and release the
						// lock; the tween is left as it is.
						maincategoryFocus.enabled = false;

						isTask = false;
						break;
					}
			}
			yield break;
		}

		//検索ボタン処理
		private void ClickSearchButton()
		{
			// The keyword is read from the input's label text at the moment of searching, then the
			// filter is reported with true before the menu is destroyed.
			filterData.searchWord = nameInputCom.label.text;
			dst(filterData, true);
			Destroy(this.gameObject);
		}

		//閉じるボタン処理
		private void ClickCloseButton()
		{
			// Closing reports filterData with false, including any category, search-type or sort
			// changes already made in the menu.
			dst(filterData, false);
			Destroy(this.gameObject);
		}

		/// <summary>
		/// カテゴリボタン処理
		/// </summary>
		private void ClickCategoryButton()
		{
			// If the tween is still running, the press is ignored and only the lock is released.
			if (m_ModalCol.enabled)
			{
				isTask = false;
				return;
			}
			// Each press flips the list between open and closed, and the category focus follows
			// the new state.
			categoryTweenScal.Toggle();
			isCategoryOpen = (isCategoryOpen != true);
            maincategoryFocus.enabled = isCategoryOpen;
			// The collider stays on until ScaleAnimationFinish clears it, so no click lands
			// mid-animation even though isTask is released at once.
			m_ModalCol.enabled = true;
			isTask = false;
		}

		/// <summary>
		/// カテゴリバー処理
		/// </summary>
		private void ClickCategoryBar(GameObject obj)
		{
			// Selecting a bar closes the list and stores its category; the modal collider is not
			// enabled on this path.
			categoryTweenScal.Toggle();
			isCategoryOpen = false;

			// CatNo was set from the enum value in CreateCategoryBar, so the cast gives the
			// matching AvatarKind.
			filterData.kind = (AvatarWarehouseManager.AvatarKind)obj.GetComponent<StStallCatBar>().CatNo;
			categoryButtonLabel.text = GetCategoryText(filterData.kind);
			maincategoryFocus.enabled = false;
			isTask = false;
		}

		/// <summary>
		/// バックキー
		/// </summary>
		public override void OnBackKey()
		{
			// Setting isTask before closing keeps repeated back presses from calling dst a second
			// time.
			if (isTask) { return; }

			isTask = true;

			ClickCloseButton();
		}

		//アニメーション終了時
		void ScaleAnimationFinish()
		{
			// Clears the modal collider that ClickCategoryButton set, which lets clicks through
			// again.
			m_ModalCol.enabled = false;
			isTask = false;
		}

		//　フォーカスの設定
		void SetFocus()
		{
			//　フォーカスの生成
			focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
			// Two focus groups are built on this object: the main controls, and the category bars,
			// which are disabled until the list opens.
			maincategoryFocus = UIFocusableComponent.CreateAndSetFocus(GetMainCategoryObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
			maincategoryFocus.enabled = false;
		}

		//　フォーカスの対象リストを設定
		List<GameObject> GetFocusObjList()
		{
			// The six main controls are added in screen order: category, search type, name field,
			// sort, search, close.
			List<GameObject> list = new List<GameObject>();
			//　カテゴリ
			list.Add(categoryButton);
			//　検索タイプ
			list.Add(searchTypeButton);
			//　名称入力欄
			list.Add(nameInputCom.gameObject);
			//　ソート順
			list.Add(sortButton);
			//　検索ボタン
			list.Add(searchButton);
			//　閉じるボタン
			list.Add(closeButton);
			return list;
		}
		//大カテゴリリストオブジェクトを設定
		List<GameObject> GetMainCategoryObjList()
		{
			List<GameObject> list = new List<GameObject>();

			// categoryBarList is assigned by the completion callback passed in CreateCategoryBar,
			// so this relies on that callback having run before SetFocus.
			for (int i = 0; i < categoryBarList.Count; i++)
			{
				list.Add(categoryBarList[i].gameObject);
			}
			return list;
		}
	}
}
