/*
 * A popup window that lets the player choose item-kind filters and either a sort order or a name
 * search, then reports the choice through a callback. A static factory instantiates one of two
 * prefabs and stores the callback, initial settings and save key; some factories also destroy
 * filter buttons that variant does not show. Awake labels the controls and routes child clicks
 * here, and Start runs InitInfo to copy the initial settings into the controls and build cursor
 * focus links. Closing, by button or back key, collects the control states into a new
 * SortFilterSettings, saves it through SortFilterUtil, invokes the callback and destroys the
 * window. The serialized isNameSerchMode flag switches the window between a sort pulldown and a
 * search-type pulldown with a name input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemSortFilterWindow : UiPanelControl
{

	// ソートフィルターのリザルトクラス
	public class SortFilterSettings
	{
		/// <summary>
		/// Only None, Alphabet_Asc and Alphabet_Desc get labels in m_sortKindDic, so only those
		/// three can be picked in the pulldown.
		/// </summary>
		public enum SortKind
		{
			None = 0,
			Alphabet_Asc,
			Alphabet_Desc,
			Category,
			Older,
			FixElement_Asc,
		}

		/// <summary>
		/// Example: with word "Sword", KeyWord accepts "Iron Sword", while Match accepts only a
		/// name that is exactly "Sword".
		/// </summary>
		public enum SearchType
		{
			KeyWord,
			Match
		}

		/// <summary>
		/// A new instance has every kind flag on, no sort, KeyWord search (the enum default) and a
		/// null search word, so isEnableItemKindFilter passes every item.
		/// </summary>
		public SortFilterSettings()
		{
			SetFilterAllON();
			SortMode = SortKind.None;
		}

		/// <summary>
		/// Each flag covers one item kind and is read by isEnableItemKindFilter.
		/// </summary>
		public bool WeaponFilterFlg { get; set; }
		public bool AvaWeaponFilterFlg { get; set; }
		public bool ClothFilterFlg { get; set; }
		public bool AvaClothFilterFlg { get; set; }
		public bool UseFilterFlg { get; set; }
		public bool CollectFilterFlg { get; set; }
		public SortKind SortMode { get; set; }
		public SearchType searchType { get; set; }

		public string searchWord { get; set; }

		/// <summary>
		/// Checks only the six kind flags; the sort mode and search word do not affect it.
		/// </summary>
		public bool FilterAllON
		{
			get
			{
				return WeaponFilterFlg &&
					AvaWeaponFilterFlg &&
					ClothFilterFlg &&
					AvaClothFilterFlg &&
					UseFilterFlg &&
					CollectFilterFlg;
			}
		}

		public void SetFilterAllON()
		{
			WeaponFilterFlg = true;
			AvaWeaponFilterFlg = true;
			ClothFilterFlg = true;
			AvaClothFilterFlg = true;
			UseFilterFlg = true;
			CollectFilterFlg = true;
		}

		/// <summary>
		/// Unlike SetFilterAllON, this also clears the search word and resets the search type to
		/// KeyWord.
		/// </summary>
		public void SetFilterAllOFF()
		{
			WeaponFilterFlg = false;
			AvaWeaponFilterFlg = false;
			ClothFilterFlg = false;
			AvaClothFilterFlg = false;
			UseFilterFlg = false;
			CollectFilterFlg = false;
			searchWord = string.Empty;
			searchType = SearchType.KeyWord;
		}

		/// <summary>
		/// The first kind check that is true picks the flag, so an item reporting more than one
		/// kind is judged by the earliest one. A failed search word always hides the item;
		/// otherwise that kind's flag decides.
		/// </summary>
		public bool isEnableItemKindFilter(ItemElement ele)
		{
			if (ele.isWeapon)
			{
				return CheckKeyWord(ele) ? WeaponFilterFlg : false;
			}
			else if (ele.isArmor)
			{
				return CheckKeyWord(ele) ? ClothFilterFlg : false;
			}
			else if (ele.isAvatarWeapon)
			{
				return CheckKeyWord(ele) ? AvaWeaponFilterFlg : false;
			}
			else if (ele.isAvatarArmor)
			{
				return CheckKeyWord(ele) ? AvaClothFilterFlg : false;
			}
			else if (ele.isUseItem)
			{
				return CheckKeyWord(ele) ? UseFilterFlg : false;
			}
			else if (ele.isCollectItem)
			{
				return CheckKeyWord(ele) ? CollectFilterFlg : false;
			}

			// Items of none of the six kinds have no flag, so only the search word can hide them.
			return CheckKeyWord(ele);
		}

		/// <summary>
		/// An overload rather than an override of object.Equals. It compares the six flags and the
		/// sort mode only, so two settings that differ only in search type or word compare equal.
		/// </summary>
		public bool Equals(SortFilterSettings p)
		{
			if(p == null)
			{
				return false;
			}

			return (WeaponFilterFlg == p.WeaponFilterFlg) &&
					(AvaWeaponFilterFlg == p.AvaWeaponFilterFlg) &&
					(ClothFilterFlg == p.ClothFilterFlg) &&
					(AvaClothFilterFlg == p.AvaClothFilterFlg) &&
					(UseFilterFlg == p.UseFilterFlg) &&
					(CollectFilterFlg == p.CollectFilterFlg) &&
					SortMode == p.SortMode;
		}

		//string変換
		public override string ToString()
		{
			// Each field is followed by a space, so the text ends with one. Search type and word
			// are not included.
			string result = string.Empty;
			result += $"Wep:{WeaponFilterFlg} ";
			result += $"AvaWep:{AvaWeaponFilterFlg} ";
			result += $"Clth:{ClothFilterFlg} ";
			result += $"AvaClth:{AvaClothFilterFlg} ";
			result += $"Use:{UseFilterFlg} ";
			result += $"Col:{CollectFilterFlg} ";
			result += $"SortMode:{SortMode} ";

			return result;
		}

		/// <summary>
		/// キーワードをチェック
		/// </summary>
		/// <param name="ele"></param>
		/// <returns></returns>
		private bool CheckKeyWord(ItemElement ele)
		{
			//検索ワードないなら見つかった扱いで返す
			if (string.IsNullOrEmpty(searchWord) == true)
			{
				// A null or empty word matches every item, leaving the decision to the kind flags.
				return true;
			}

			//含むかどうか
			if (searchType == SearchType.KeyWord)
			{
				// string.Contains compares ordinally, so case and exact characters must match.
				return ele.jpName.Contains(searchWord);
			}

			//漢字、かな完全一致かどうか
			return (searchWord == ele.jpName);
		}
	}

	/// <summary>
	/// Serialized references are assigned in the prefab.
	/// </summary>
	[SerializeField]
	private UILabel m_titleLabel;
	[SerializeField]
	private UILabel m_filterTitleLabel;
	[SerializeField]
	private UILabel m_sortTitleLabel;

	[SerializeField]
	private UILabel m_closeButtonLabel;

	[SerializeField]
	private UILabel m_searchTitleLable;
	[SerializeField]
	private UILabel m_searchTypeLabel;

	/// <summary>
	/// The factory variants may destroy and null some of these buttons, which is why every later
	/// use checks them for null.
	/// </summary>
	[SerializeField]
	private FilterButton m_weaponFilterButton;
	[SerializeField]
	private FilterButton m_avaWeaponFilterButton;
	[SerializeField]
	private FilterButton m_clothFilterButton;
	[SerializeField]
	private FilterButton m_avaClothFilterButton;
	[SerializeField]
	private FilterButton m_useFilterButton;
	[SerializeField]
	private FilterButton m_collectFilterButton;

	[SerializeField]
	private PullDownListButton m_sortPullDownButton;

	/// <summary>
	/// This pulldown, nameInputCom and keyWordMessageLabel serve name-search mode; the sort
	/// pulldown serves the other mode.
	/// </summary>
	[SerializeField]
	private PullDownListButton searchTypePullDownButton;

	[SerializeField]
	private UIInput nameInputCom;

	[SerializeField]
	private UILabel keyWordMessageLabel;

	/// <summary>
	/// While true, OnBackKey ignores the back key; InitInfo sets it for the duration of loading the
	/// controls.
	/// </summary>
	private bool m_backEventSkip = false;
	/// <summary>
	/// Set by a factory and read once by Start; null is allowed and means default settings.
	/// </summary>
	private SortFilterSettings m_initSettings = null;
	private UIFocusableComponent m_focusCom = null;
	/// <summary>
	/// Maps each selectable sort kind to its localized label. The pulldown only deals in label
	/// strings, so converting a choice back means searching the values.
	/// </summary>
	private CompactDictionary<SortFilterSettings.SortKind, string> m_sortKindDic = null;
	/// <summary>
	/// Passed to SaveItemSortFilterSettings so the result is saved under this key.
	/// </summary>
	private SortFilterUtil.ItemSortFilterUI m_save_ui = SortFilterUtil.ItemSortFilterUI.None;
	/// <summary>
	/// Updated by the sort pulldown callback and read by WindowClose.
	/// </summary>
	private SortFilterSettings.SortKind m_selectSortKind = SortFilterSettings.SortKind.None;
	/// <summary>
	/// Invoked with the final settings when the window closes.
	/// </summary>
	private Action<SortFilterSettings> m_Result = null;
	/// <summary>
	/// Updated by the search-type pulldown callback and read by WindowClose in name-search mode.
	/// </summary>
	private SortFilterSettings.SearchType m_searchType = SortFilterSettings.SearchType.KeyWord;
	/// <summary>
	/// Set per prefab, not by the factories; the name-search prefab is the one that provides the
	/// input and search-type controls.
	/// </summary>
	[SerializeField]
	private bool isNameSerchMode = false;

	/// <summary>
	/// Uses the standard prefab and keeps every filter button it has.
	/// </summary>
	public static ItemSortFilterWindow Create(Action<SortFilterSettings> in_result, SortFilterSettings in_initSettings, SortFilterUtil.ItemSortFilterUI in_save_ui)
	{
		var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/SortFilter/ItemSortFilterWindow").GetComponent<ItemSortFilterWindow>();
		window.m_Result = in_result;
		window.m_initSettings = in_initSettings;
		window.m_save_ui = in_save_ui;

		return window;
	}
	/// <summary>
	/// Same prefab as Create, but leaves only the weapon and cloth filter buttons.
	/// </summary>
	public static ItemSortFilterWindow CreateCrystalCase(Action<SortFilterSettings> in_result, SortFilterSettings in_initSettings, SortFilterUtil.ItemSortFilterUI in_save_ui)
	{
		var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/SortFilter/ItemSortFilterWindow").GetComponent<ItemSortFilterWindow>();
		window.m_Result = in_result;
		window.m_initSettings = in_initSettings;
		window.m_save_ui = in_save_ui;
		window.SetCrystalCaseUI();

		return window;
	}

	/// <summary>
	/// Uses the name-search prefab with all of its filter buttons.
	/// </summary>
	public static ItemSortFilterWindow CreateNameSearch(Action<SortFilterSettings> in_result, SortFilterSettings in_initSettings, SortFilterUtil.ItemSortFilterUI in_save_ui)
	{
		var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/SortFilter/ItemNameSearchFilterWindow").GetComponent<ItemSortFilterWindow>();
		window.m_Result = in_result;
		window.m_initSettings = in_initSettings;
		window.m_save_ui = in_save_ui;

		return window;
	}
	/// <summary>
	/// Name-search prefab without the use and collect buttons.
	/// </summary>
	public static ItemSortFilterWindow CreateWvWPrepareItemSelect(Action<SortFilterSettings> in_result, SortFilterSettings in_initSettings, SortFilterUtil.ItemSortFilterUI in_save_ui)
	{
		var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/SortFilter/ItemNameSearchFilterWindow").GetComponent<ItemSortFilterWindow>();
		window.m_Result = in_result;
		window.m_initSettings = in_initSettings;
		window.m_save_ui = in_save_ui;
		window.SetWvWPrepareItemSelectUI();
		return window;
	}

	/// <summary>
	/// Uses only serialized references, never the fields the factories set.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// The close target is the label's parent object; OnClickTask recognises it by the name
		// "CloseButton", and the focus lists use the same parent.
		m_closeButtonLabel.gameObject.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		// UiComponentControl with panelControll set is what routes each child's click to
		// OnChildClick here.
		m_weaponFilterButton.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_avaWeaponFilterButton.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_clothFilterButton.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_avaClothFilterButton.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_useFilterButton.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_collectFilterButton.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		if(isNameSerchMode == true)
		{
			nameInputCom.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		}

		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.SORT_FILTER);
		m_filterTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.FILTER);
		m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CLOSE);

		m_weaponFilterButton.LabelText = StringTable.GetStringTable(StringTable.TableData.WEAPON_NAME);
		m_avaWeaponFilterButton.LabelText = StringTable.GetStringTable(StringTable.TableData.AVA_WEAPON_NAME);
		m_clothFilterButton.LabelText = StringTable.GetStringTable(StringTable.TableData.CLOTH_NAME);
		m_avaClothFilterButton.LabelText = StringTable.GetStringTable(StringTable.TableData.AVA_CLOTH_NAME);
		m_useFilterButton.LabelText = StringTable.GetStringTable(StringTable.TableData.USE_ITEM_NAME);
		m_collectFilterButton.LabelText = StringTable.GetStringTable(StringTable.TableData.COLLECT_ITEM_NAME);

		m_sortKindDic = new CompactDictionary<SortFilterSettings.SortKind, string>();
		m_sortKindDic.Add(SortFilterSettings.SortKind.None, StringTable.GetStringTable(StringTable.TableData.SORT_DEFAULT));
		m_sortKindDic.Add(SortFilterSettings.SortKind.Alphabet_Asc, StringTable.GetStringTable(StringTable.TableData.SORT_ALPHABET_ORDER));
		m_sortKindDic.Add(SortFilterSettings.SortKind.Alphabet_Desc, StringTable.GetStringTable(StringTable.TableData.SORT_ALPHABET_REVERSE_ORDER));

		// When this condition fails, the else branch fills in the search labels instead.
		if (isNameSerchMode == false && m_sortTitleLabel != null)
		{
			m_sortTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SORT);
		}
		else
		{
			m_searchTitleLable.text = StringTable.GetStringTable(StringTable.TableData.SERCH);
			m_searchTypeLabel.text = StringTable.GetStringTable(StringTable.TableData.SERCH_TYPE);
			keyWordMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.SERCH_PROMPTING_MESSAGE);
		}
	}

	/// <summary>
	/// Start runs after the factory has returned, so m_initSettings and any destroyed buttons are
	/// already in place.
	/// </summary>
	IEnumerator Start()
	{
		yield return InitInfo(m_initSettings);
	}

	void Update()
	{
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so the fields are nulled at once to let later
	/// code treat these buttons as absent.
	/// </summary>
	private void SetCrystalCaseUI()
	{
		Destroy(m_avaWeaponFilterButton.gameObject);
		m_avaWeaponFilterButton = null;
		Destroy(m_avaClothFilterButton.gameObject);
		m_avaClothFilterButton = null;
		Destroy(m_useFilterButton.gameObject);
		m_useFilterButton = null;
		Destroy(m_collectFilterButton.gameObject);
		m_collectFilterButton = null;
	}

	private void SetWvWPrepareItemSelectUI()
	{
		Destroy(m_useFilterButton.gameObject);
		m_useFilterButton = null;
		Destroy(m_collectFilterButton.gameObject);
		m_collectFilterButton = null;
	}

	/// <summary>
	/// Fills the active pulldown, selects the stored choice, sets each remaining filter button, and
	/// finally builds focus links.
	/// </summary>
	public IEnumerator InitInfo(SortFilterSettings initSettings)
	{
		if (initSettings == null)
		{
			initSettings = new SortFilterSettings();
		}

		m_backEventSkip = true;

		if (isNameSerchMode == false)
		{
			List<string> sortKindList = new List<string>();
			foreach (var kind in m_sortKindDic.GetEnumerable())
			{
				sortKindList.Add(kind.Value);
			}
			// The callback gets a label; a linear search finds its kind, and an unmatched label
			// falls back to None.
			m_sortPullDownButton.Init(sortKindList, delegate (string str)
			{
				SortFilterSettings.SortKind set = SortFilterSettings.SortKind.None;
				foreach (var kind in m_sortKindDic.GetEnumerable())
				{
					if (kind.Value == str)
					{
						set = kind.Key;
						break;
					}
				}

				m_selectSortKind = set;
			});


			m_sortPullDownButton.disableDefaultLR = true;
			m_selectSortKind = initSettings.SortMode;
			// The bar shows the label of the stored sort kind.
			m_sortPullDownButton.SelectBar(m_sortKindDic[m_selectSortKind]);
		}
		else
		{
			List<string> sortKindList = new List<string>();
			sortKindList.Add(StringTable.GetStringTable(StringTable.TableData.SERCH_KEY_WORD));
			sortKindList.Add(StringTable.GetStringTable(StringTable.TableData.SERCH_MATCH));
			searchTypePullDownButton.Init(sortKindList, delegate (string str)
			{
				// Any label other than the keyword label maps to Match.
				m_searchType = (str == StringTable.GetStringTable(StringTable.TableData.SERCH_KEY_WORD)) ? SortFilterSettings.SearchType.KeyWord : SortFilterSettings.SearchType.Match;

			});
			m_searchType = initSettings.searchType;
			searchTypePullDownButton.SelectBar(StringTable.GetStringTable(m_searchType == SortFilterSettings.SearchType.KeyWord ? StringTable.TableData.SERCH_KEY_WORD : StringTable.TableData.SERCH_MATCH));
			nameInputCom.text = initSettings.searchWord;
			// The prompt shows only when no word is stored.
			keyWordMessageLabel.enabled = string.IsNullOrEmpty(initSettings.searchWord);
		}

		if (m_weaponFilterButton != null)
			m_weaponFilterButton.FilterFlg = initSettings.WeaponFilterFlg;
		if (m_avaWeaponFilterButton != null)
			m_avaWeaponFilterButton.FilterFlg = initSettings.AvaWeaponFilterFlg;
		if (m_clothFilterButton != null)
			m_clothFilterButton.FilterFlg = initSettings.ClothFilterFlg;
		if (m_avaClothFilterButton != null)
			m_avaClothFilterButton.FilterFlg = initSettings.AvaClothFilterFlg;
		if (m_useFilterButton != null)
			m_useFilterButton.FilterFlg = initSettings.UseFilterFlg;
		if (m_collectFilterButton != null)
			m_collectFilterButton.FilterFlg = initSettings.CollectFilterFlg;

		m_backEventSkip = false;
		// Focus is built only after the buttons have their states.
		SetFocus();

		yield break;
	}

	/// <summary>
	/// A button that no longer exists reports true, so its kind is never filtered out. For example,
	/// a crystal case window returns AvaWeapon, AvaCloth, Use and Collect flags as true. Outside
	/// name-search mode, searchType stays KeyWord and searchWord stays null. Saving happens before
	/// the callback runs, and the callback before destruction.
	/// </summary>
	private void WindowClose()
	{
		SortFilterSettings settings = new SortFilterSettings();

		settings.WeaponFilterFlg = m_weaponFilterButton != null ? m_weaponFilterButton.FilterFlg : true;
		settings.AvaWeaponFilterFlg = m_avaWeaponFilterButton != null ? m_avaWeaponFilterButton.FilterFlg : true;
		settings.ClothFilterFlg = m_clothFilterButton != null ? m_clothFilterButton.FilterFlg : true;
		settings.AvaClothFilterFlg = m_avaClothFilterButton != null ? m_avaClothFilterButton.FilterFlg : true;
		settings.UseFilterFlg = m_useFilterButton != null ? m_useFilterButton.FilterFlg : true;
		settings.CollectFilterFlg = m_collectFilterButton != null ? m_collectFilterButton.FilterFlg : true;
		settings.SortMode = m_selectSortKind;
		if (isNameSerchMode == true)
		{
			settings.searchType = m_searchType;
			settings.searchWord = nameInputCom.text;
			// In name-search mode, any sort choice is discarded.
			settings.SortMode = SortFilterSettings.SortKind.None;
		}
		SortFilterUtil.SaveItemSortFilterSettings(settings, m_save_ui);

		m_Result(settings);
		Destroy(this.gameObject);
	}

	public override void OnChildClick(GameObject component)
	{
		// OnClickTask has no yield before its end, so all of its work runs inside this call.
		StartCoroutine(OnClickTask(component));
	}

	IEnumerator OnClickTask(GameObject component)
	{
		// 先に同期処理
		switch (component.name)
		{
			case "CloseButton":
				WindowClose();
				break;
			case "NameInput":
				// Clicking the input hides the prompt.
				keyWordMessageLabel.enabled = false;
				break;
			default:
				break;
		}

		// Any clicked object with a FilterButton toggles, whatever its name.
		FilterButton ctrl = component.GetComponent<FilterButton>();
		if (ctrl != null)
		{
			ctrl.FilterFlg = !ctrl.FilterFlg;
		}

		yield break;
	}

	public override void OnBackKey()
	{
		if (m_backEventSkip)
		{
			return;
		}
		// The back key closes the window the same way the close button does, so the callback still
		// receives settings.
		WindowClose();
	}

	/// <summary>
	/// The order is filter buttons in a fixed order, then the active pulldown's focus objects, the
	/// name input, and the close button.
	/// </summary>
	public GameObject[] GetFocusObjList()
	{
		List<GameObject> result = new List<GameObject>();

		if (m_weaponFilterButton != null)
		{
			result.Add(m_weaponFilterButton.gameObject);
		}
		if (m_avaWeaponFilterButton != null)
		{
			result.Add(m_avaWeaponFilterButton.gameObject);
		}
		if (m_clothFilterButton != null)
		{
			result.Add(m_clothFilterButton.gameObject);
		}
		if (m_avaClothFilterButton != null)
		{
			result.Add(m_avaClothFilterButton.gameObject);
		}
		if (m_useFilterButton != null)
		{
			result.Add(m_useFilterButton.gameObject);
		}
		if (m_collectFilterButton != null)
		{
			result.Add(m_collectFilterButton.gameObject);
		}
		if (isNameSerchMode == false)
		{
			result.AddRange(m_sortPullDownButton.GetFocusObjList());
		}
		else
		{
			result.AddRange(searchTypePullDownButton.GetFocusObjList());
		}

		if(nameInputCom != null)
		{
			result.Add(nameInputCom.gameObject);
		}

		result.Add(m_closeButtonLabel.gameObject.transform.parent.gameObject);

		return result.ToArray();
	}

	private void SetFocus()
	{
		// 初期選択されるものを指定(リストの先頭はデフォルトでこれ)
		UIFocusableComponent.OperationMode mode = UIFocusableComponent.OperationMode.Cursor;

		// 新規にコンポーネントを作成しこのオブジェクトにアタッチ、そしてオブジェクトリストをセットし、実行モードを指定
		UIFocusableComponent componentScript = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList(), mode, gameObject);
		m_focusCom = componentScript;

		// Missing buttons become null, so the links below simply skip them.
		GameObject weaponObj = (m_weaponFilterButton != null) ? m_weaponFilterButton.gameObject : null;
		GameObject avaWeaponObj = (m_avaWeaponFilterButton != null) ? m_avaWeaponFilterButton.gameObject : null;
		GameObject clothObj = (m_clothFilterButton != null) ? m_clothFilterButton.gameObject : null;
		GameObject avaClothObj = (m_avaClothFilterButton != null) ? m_avaClothFilterButton.gameObject : null;
		GameObject useObj = (m_useFilterButton != null) ? m_useFilterButton.gameObject : null;
		GameObject collectObj = (m_collectFilterButton != null) ? m_collectFilterButton.gameObject : null;
		GameObject closeObj = m_closeButtonLabel.gameObject.transform.parent.gameObject;
		List<GameObject> sortListObjs = (isNameSerchMode == false) ? m_sortPullDownButton.GetFocusObjList() : searchTypePullDownButton.GetFocusObjList();
		// Null when the pulldown offers no focus objects.
		GameObject sortBarObj = sortListObjs.Count > 0 ? sortListObjs[0] : null;

		// リンク要素の指定で、リンクを指定
		if (weaponObj != null)
		{
			// The links form a two-column grid: weapon beside avatar weapon, cloth beside avatar
			// cloth, and use beside collect. The close button sits above the top row and the first
			// pulldown entry below the bottom row.
			m_focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(weaponObj, closeObj, clothObj, avaWeaponObj, null));
		}
		if (avaWeaponObj != null)
		{
			m_focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(avaWeaponObj, closeObj, avaClothObj, null, weaponObj));
		}
		if (clothObj != null)
		{
			m_focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(clothObj, weaponObj, useObj, avaClothObj, null));
		}
		if (avaClothObj != null)
		{
			m_focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(avaClothObj, avaWeaponObj, collectObj, null, clothObj));
		}
		if (useObj != null)
		{
			m_focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(useObj, clothObj, sortBarObj, collectObj, null));
		}
		if (collectObj != null)
		{
			m_focusCom.AddItemLinkElem(new UIFocusableItemLinkElem(collectObj, avaClothObj, sortBarObj, null, useObj));
		}
	}

	public override void OnChildSubmit(GameObject component)
	{
		// Strips half-width and full-width spaces from the input. Example: "a b" becomes "ab", and
		// input of only spaces becomes empty, which shows the prompt again.
		nameInputCom.text = nameInputCom.text.Replace(" ",string.Empty);
		nameInputCom.text = nameInputCom.text.Replace("　",string.Empty);
		if (nameInputCom.text.Length != 0) keyWordMessageLabel.enabled = false;
		else
		{
			nameInputCom.text = string.Empty;
			keyWordMessageLabel.enabled = true;
		}
	}

}
