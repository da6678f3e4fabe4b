/*
 * Shows the player's bag or garage contents as a paged, category-filtered list of items that can
 * be offered for guild points, and passes the chosen entry to a GuildPointGetDetail panel. Init
 * first fetches the equip list and then the bag or garage list. It drops equipped, locked and
 * zero-payment entries, sorts the rest into per-category lists, and waits for weapon and armor
 * detail fetches before CreateExec builds one page of bars. Page buttons, the page input field and
 * the category popup all rebuild the page through CreateExec, which selects the page's first item
 * when nothing is selected. SetFocus in Awake creates the focus components that CategoryBarCreate
 * and Init later fill, and closing the window reports GuildManager.Result.Back through the
 * callback given to Create.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ギルドポイント贈り品用所持品一覧クラス
/// </summary>
public class GuildPointGetBag : UiPanelControl {
	/* フィールド*/
	//---UIオブジェクト参照変数---//
	// タイトル
	[SerializeField] UILabel m_TitleLabel = null;
	// カテゴリー選択ボタン
	[SerializeField] UILabel m_CategoryButtonLabel = null;
	// 閉じるボタン
	[SerializeField] UILabel m_CloseButtonLabel = null;
	// 重量
	[SerializeField] UILabel m_WeightLabel = null;
	// カテゴリー文字
	[SerializeField] UILabel m_CategoryTextLabel = null;
	// ページ文字
	[SerializeField] UILabel m_PageLabel = null;
	// 所持品表示名文字
	[SerializeField] UILabel m_BagNameLabel = null;
	// 所持品切り替えボタン文字
	[SerializeField] UILabel m_BagButtonLabel;
	// ページ直接入力
	[SerializeField] InputCheck m_PageInput = null;
	[SerializeField] UIGrid m_BarGrid = null;										// アイテムのBarを入れるグリッド
	[SerializeField] UIDraggablePanel m_DraggablePanel = null;				// UIドラッグパネル
	//----------------//
	// バーの内容リスト
	List<ItemInfoBar> m_BarList;
	// バーのプレハブ
	GameObject m_BarPrefab;
	/// <summary>
	/// 所持品のリスト
	/// </summary>
	List<List<InventoryListResponsePacket.Bag>> m_ItemInfoList;
	// カテゴリーグリッド
	[SerializeField] UIGrid m_CategoryGrid = null;
	// カテゴリー表示のTween
	[SerializeField] TweenScale m_TweenScale = null;
	// 全体クリック用コライダー
	[SerializeField] BoxCollider m_FullCollider = null;
	// 現在表示しているカテゴリー
	ItemBagUIManager.ItemCategory m_CategoryIndex = ItemBagUIManager.ItemCategory.All;
	// カテゴリーバーのゲームオブジェクトリスト
	CategoryBar[] m_CategoryBarArray;
	// 位置調整用
	SpringPosition m_SpringPos;
	// 選択アイテム
	InventoryListResponsePacket.Bag? m_SelectBag = null;
	/// <summary>
	/// 武器のユニーク情報リスト
	/// </summary>
	CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos> m_WeaponUniqueInfoList;
	/// <summary>
	/// 防具のユニーク情報リスト
	/// </summary>
	CompactDictionary<long, CommonUtilBase.ClothUniqueInfos> m_ClothUniqueInfoList;
	/// <summary>
	/// 装備品リスト
	/// </summary>
	EquipListResponsePacket	m_EQListPacket = null;
	// 結果通知用
	Action<GuildManager.Result>	m_Result = null;
	// 各ページ数変数
	int m_PageMax = 1;
	/// <summary>
	/// Current page, counted from 1. CreateExec lowers it to m_PageMax when the list shrinks, and
	/// PageUpdate wraps it around at both ends.
	/// </summary>
	int m_NumPage = 1;
	// カテゴリーパックリスト
	string[] m_CategoryNames = new string[] {
		StringTable.GetStringTable(StringTable.TableData.ItemName00),
		StringTable.GetStringTable(StringTable.TableData.ItemName01),
		StringTable.GetStringTable(StringTable.TableData.ItemName02),
		StringTable.GetStringTable(StringTable.TableData.ItemName03),
		StringTable.GetStringTable(StringTable.TableData.ItemName04),
		StringTable.GetStringTable(StringTable.TableData.ItemName05),
		StringTable.GetStringTable(StringTable.TableData.ItemName06),
	};
	/// <summary>
	/// Created once in Awake and reused by every rebuild. The close paths destroy it explicitly
	/// along with this window.
	/// </summary>
	GuildPointGetDetail	m_GuildPointGetDetail = null;
	// 所持品の種類
	InventoryType m_InventoryType;
	// フォーカス用
	UIFocusableComponent m_MainFocus = null;
	/// <summary>
	/// Focus group for the category popup. It stays disabled except while the popup is open or the
	/// category button is submitted by key.
	/// </summary>
	UIFocusableComponent m_CatFocus = null;
	/// <summary>
	/// フォーカスコンポーネントの取得
	/// </summary>
	public UIFocusableComponent FocusCom {
		get { return m_MainFocus; }
	}

	// 呼ばれる関数名
	readonly string SELECT_METHOD_NAME = "SelectExec";
	/// <summary>
	/// Together with SELECT_METHOD_NAME, these are method names that bars and category bars call by
	/// string, so renaming SelectExec or CategorySort breaks them without a compile error.
	/// </summary>
	readonly string EVENT_METHOD_NAME = "CategorySort";

	/// <summary>
	/// Scroll panel position and clip rectangle restored by DraggablePanelReset whenever the list
	/// is rebuilt for a new page, category or inventory.
	/// </summary>
	readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15f, 0f,-1f);
	readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0f, 500f, 400f);
	/// <summary>
	/// Bars shown per page. CreateExec derives m_PageMax from it by ceiling division.
	/// </summary>
	readonly int MAX_BAR_COUNT = 10;

	// アイテム種別
	const int ITEM_KIND_ITEM = 1;
	/// <summary>
	/// Item kind codes compared with ItemElement.itemKind. A kind other than these six matches no
	/// case in Init's switch and so appears only under All.
	/// </summary>
	const int ITEM_KIND_WEAPON = 2;
	const int ITEM_KIND_ARMOR = 3;
	const int ITEM_KIND_VITAL = 4;
	const int ITEM_KIND_AVATAR_HEAD = 6;
	const int ITEM_KIND_AVATAR_WEAR = 7;

	/// <summary>
	/// ボックスのモード確認
	/// </summary>
	public bool isBagInventory {
		get { return (m_InventoryType == InventoryType.BAG); }
	}

	/// <summary>
	/// ガレージのモード確認
	/// </summary>
	public bool isGarageInventory {
		get { return (m_InventoryType == InventoryType.GARAGE); }
	}

	/// <summary>
	/// 武器情報の取得
	/// </summary>
	/// <param name="id">Identifier.</param>
	public CommonUtilBase.WeaponUniqueInfos GetWeaponUniqueInfo(long id) {
		// Keys are unique item numbers that Init fills asynchronously, so these lookups belong
		// after Init has finished waiting for them.
		return m_WeaponUniqueInfoList[id];
	}

	/// <summary>
	/// 防具情報の取得
	/// </summary>
	/// <param name="id">Identifier.</param>
	public CommonUtilBase.ClothUniqueInfos GetClothUniqueInfo(long id) {
		return m_ClothUniqueInfoList[id];
	}

	/// <summary>
	/// 装備武器情報の取得
	/// </summary>
	public InventoryListResponsePacket.Bag? GetEquipWeaponInfo() {
		// Scans only the weapon category list and returns the first entry whose unique number
		// appears in any equip slot, or null if none matches.
		foreach (InventoryListResponsePacket.Bag bag in m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.WEAPON]) {
			if (IsWeaponEquip( bag.itemUniqueNo )) {
				return bag;
			}
		}
		return null;
	}

	/// <summary>
	/// 装備防具情報を得る
	/// </summary>
	public InventoryListResponsePacket.Bag? GetEquipArmorInfo(EquipSite site)
	{
		foreach (InventoryListResponsePacket.Bag bag in m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.ARMOR])
		{
			// Unlike the weapon lookup, this compares only the one equip slot indexed by site.
			if (m_EQListPacket.inEquipItemList[(int)site] == bag.itemUniqueNo)
			{
				return bag;
			}
		}
		return null;
	}

	/// <summary>
	/// アイテムが今装備武器かどうか
	/// </summary>
	/// <param name="uid">Uid.</param>
	public bool IsWeaponEquip(long uid) {
		// True if uid appears in any slot of the equip list, whatever the item kind. It needs
		// m_EQListPacket, which Init fetches.
		return (Array.FindIndex( m_EQListPacket.inEquipItemList , (id) => {
			return uid == id;
		}) >= 0);
	}
	
	/// <summary>
	/// 生成時イベント
	/// </summary>
	public static GuildPointGetBag Create(Action<GuildManager.Result> res)
	{
		GuildPointGetBag obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/GuildWindow/GuildPointGetBagWindow").GetComponent<GuildPointGetBag>();
		// Stored callback, invoked with Back when the window is closed by button or back key.
		obj.m_Result = res;

		return obj;
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_BarList = new List<ItemInfoBar>();
		m_BarPrefab = Resources.Load("ui/GuildWindow/GuildItemBar") as GameObject;
		
		// One bag list per category name, indexed by casting ItemBagUIManager.ItemCategory to int,
		// so every category value used must be below m_CategoryNames.Length.
		m_ItemInfoList = new List<List<InventoryListResponsePacket.Bag>>();
		for (int n = 0; n < m_CategoryNames.Length; n++) {
			m_ItemInfoList.Add( new List<InventoryListResponsePacket.Bag>() );
		}
		
		// Slots stay null until CategoryBarCreate runs in Start. GetCatFocusObjList skips the
		// nulls when SetFocus runs below.
		m_CategoryBarArray = new CategoryBar[m_CategoryNames.Length];
		m_WeaponUniqueInfoList = new CompactDictionary<long, CommonUtilBase.WeaponUniqueInfos>();
		m_ClothUniqueInfoList = new CompactDictionary<long, CommonUtilBase.ClothUniqueInfos>();
		
		// Sized to the whole UI root and enabled only while the category popup is open, so it can
		// catch clicks over the full screen during that time.
		m_FullCollider.size = new Vector3( GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 0 );
		m_FullCollider.enabled = false;
		
		m_GuildPointGetDetail = GuildPointGetDetail.Create( this );
		
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildPointGiftSendPanel);
		m_CategoryButtonLabel.text = m_CategoryNames[0];
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.TitleClose);
		m_CategoryTextLabel.text = StringTable.GetStringTable( StringTable.TableData.CategoryLabel );
		m_BagNameLabel.text = StringTable.GetStringTable( StringTable.TableData.TableIndex1675 );
		m_BagButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.TableIndex1673 );
		m_InventoryType = 	InventoryType.BAG;
		
		// Builds both focus groups before any item bars or category bars exist. Init and
		// CategoryBarCreate later replace their parts.
		SetFocus();
		UIFocusManager.RequestFocus( m_MainFocus );
	}
	
	/// <summary>
	/// 開始時呼ばれる関数
	/// </summary>
	IEnumerator Start()
	{
		// Needs m_CatFocus, which SetFocus created in Awake, and fills it with the new category
		// bars.
		CategoryBarCreate();
		
		// Starts the category popup closed: the tween is reset, the full-screen collider is off
		// and, after Init, the popup object is hidden.
		m_TweenScale.enabled = false;
		m_TweenScale.Reset( false );
		m_FullCollider.enabled = false;
		
		yield return Init();
		CommonUtilBase.SetActiveRecursively(m_TweenScale.gameObject , false );
		
		yield break;
	}
	
	/// <summary>
	/// すべてのリストをクリア
	/// </summary>
	void AllListClear()
	{
		for (int n = 0; n < m_CategoryNames.Length; n++) {
			m_ItemInfoList[n].Clear();
		}
		
		m_WeaponUniqueInfoList.Clear();
		m_ClothUniqueInfoList.Clear();
	}

	/// <summary>
	/// 所持品を読み込んで一覧を作り直す
	/// </summary>
	public IEnumerator Init()
	{
		int weight = 0;
		// Clearing the selection makes CreateExec select the first item of the rebuilt page.
		m_SelectBag = null;
		
		AllListClear();
		DraggablePanelReset();
		
		// HttpConnect接続ダイヤログ生成
		CommonUtilBase.CreateConnectDialog();
		//装備リストを得る
		//UI側の所持品が装備状態フラグを持ってないので個別に
		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>(
			(obj)=>{m_EQListPacket = obj;}
			,new EquipListRequestPacket()
		);
		
		// The mode toggled by BagButton decides which list is fetched. Both lists land in All, and
		// the toggle button's label is switched to match.
		if (m_InventoryType == InventoryType.BAG) {
			m_BagButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.TableIndex1673 );
			yield return CommonApi.GetInventoryItemListStart( (obj) => { m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.All].AddRange(obj.inBag); } );
		}
		else {
			m_BagButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.TableIndex1674 );
			yield return CommonApi.ListupGarageStart( (_arg1 , _arg2) => { m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.All].AddRange(_arg1); } );
		}
		// Filters All in place. Each removal is followed by n-- so that the entry shifted into
		// slot n is checked next, and only surviving entries are copied into their kind's category
		// list.
		for (int n = 0; n < m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.All].Count; n++) {
			ItemElement item = GlobalResources.instance.itemData.find(m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.All][n].itemNo);
			// Weight sums over every fetched entry, including ones dropped below. For example,
			// weight 3 with count 4 adds 12.
			weight += item.weight * m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.All][n].itemCount;

			//装備品
			if (item.itemKind == ITEM_KIND_WEAPON || item.itemKind == ITEM_KIND_ARMOR) {
				// Equipped weapons and armor are removed by matching their unique number against
				// every equip slot.
				if (Array.FindIndex( m_EQListPacket.inEquipItemList , (id) => { return m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.All][n].itemUniqueNo == id; }) >= 0) {
					m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.All].Remove( m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.All][n] );
					n--;
					continue;
				}
			//着せ替えアイテム
			}
			else if (item.itemKind == ITEM_KIND_AVATAR_HEAD || item.itemKind == ITEM_KIND_AVATAR_WEAR) {
				// Worn avatar items are removed the same way, using the avatar list instead.
				if (Array.FindIndex(m_EQListPacket.avatarItemList , (id) => { return m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.All][n].itemUniqueNo == id; }) >= 0) {
					m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.All].Remove( m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.All][n] );
					n--;
					continue;
				}
			}
			
			//ロックされているかギフトに送れないアイテムの場合
			if ( m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.All][n].locked || item.paymentValue <= 0 ) {
				m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.All].Remove( m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.All][n] );
				n--;
				continue;
			}

			//ギフトに送るアイテムを毎カテゴリーに分ける
			switch (item.itemKind) {
			//武器
			case ITEM_KIND_WEAPON:
				m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.WEAPON].Add( m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.All][n] );
				// Detail fetches run as separate coroutines and add to the dictionaries keyed by
				// unique number. The wait loop below counts these entries.
				StartCoroutine( CommonUtil.GetWeaponUniqueInfo( m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.All][n], (weapon) => {m_WeaponUniqueInfoList.Add(weapon.wepPacket.inUniqueNo, weapon);}) );
				break;
			//防具
			case ITEM_KIND_ARMOR:
				m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.ARMOR].Add( m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.All][n] );
				StartCoroutine( CommonUtil.GetClothUniqueInfo( m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.All][n], (cloth) => {m_ClothUniqueInfoList.Add(cloth.clothPacket.inUniqueNo, cloth);})  );
				break;
			//アイテム
			case ITEM_KIND_ITEM:
				m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.USE].Add( m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.All][n] );
				break;
			//バイタル
			case ITEM_KIND_VITAL:
				m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.Collect].Add( m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.All][n] );
				break;
			//着せ替え頭
			case ITEM_KIND_AVATAR_HEAD:
				m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.AVATAR_WEAPON].Add( m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.All][n] );
				break;
			//着せ替え胴
			case ITEM_KIND_AVATAR_WEAR:
				m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.AVATAR_ARMOR].Add( m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.All][n] );
				break;

			default:
				break;
			}
		}
		
		//重量更新
		m_WeightLabel.GetComponent<UILabel>().text = weight.ToString() + "/" + PlayerController.inst.playerStatus.maxWeight;
		
		// Waits until one detail entry exists per weapon and armor entry, because CreateExec reads
		// them when building bars. For example, 2 weapons and 3 armors need 5 entries across both
		// dictionaries.
		int waitAllNum = m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.WEAPON].Count
			           + m_ItemInfoList[(int)ItemBagUIManager.ItemCategory.ARMOR].Count;
		while ( waitAllNum != m_WeaponUniqueInfoList.Count + m_ClothUniqueInfoList.Count ) {
			yield return null;
		}
		// Every reload returns to the All category. m_NumPage is left as it is and then clamped by
		// CreateExec.
		m_CategoryIndex = ItemBagUIManager.ItemCategory.All;
		m_CategoryButtonLabel.text = m_CategoryNames[0];
		
		CreateExec( m_ItemInfoList[(int)m_CategoryIndex] );
		
		// 消すHttpConnect接続ダイヤログ
		CommonUtilBase.DeleteConnectDialog();
		m_MainFocus.SetParts( GetFocusObjList() , true );
		UIFocusManager.RequestFocus( m_MainFocus );
		
		yield break;
	}
	
	/// <summary>
	/// バー作成処理
	/// </summary>
	void CreateExec(List<InventoryListResponsePacket.Bag> items) {
		DeleteBar();
		
		//ページ数設定
		m_PageMax = ( items.Count / MAX_BAR_COUNT);
		// Ceiling division: 23 items give 2 full pages plus a remainder of 3, so m_PageMax becomes
		// 3.
		if (items.Count % MAX_BAR_COUNT > 0) {
			m_PageMax++;
		}

		// An empty list still counts as one page, so the label reads 1/1.
		if (m_PageMax == 0) {
			m_PageMax++;
		}
		
		if (m_NumPage > m_PageMax) {
			m_NumPage = m_PageMax;
		}
		PageLabelUpdate();
		
		// With nothing to show, one placeholder bar in off mode is added and the detail panel is
		// hidden.
		if (items.Count <= 0) {
			GameObject obj = CommonApiBase.CreatePreUI( m_BarPrefab, m_BarGrid.transform );
			ItemInfoBar bar = obj.GetComponent<ItemInfoBar>();
			bar.SetOffMode();
			m_BarList.Add( bar );
			
			m_BarGrid.Reposition();
			
			m_GuildPointGetDetail.gameObject.SetActive( false );
			return;
		}
		else if (!m_GuildPointGetDetail.gameObject.activeInHierarchy) {
			m_GuildPointGetDetail.gameObject.SetActive( true );
		}

		//バー作成処理
		int itemIndex = (m_NumPage - 1) * MAX_BAR_COUNT;
		// Page 3 of 23 items starts at index 20 and creates 3 bars, while a full page creates
		// MAX_BAR_COUNT bars.
		int createNum = items.Count - itemIndex;
		if (createNum > MAX_BAR_COUNT) {
			createNum = MAX_BAR_COUNT;
		}
		for (int n = itemIndex; n < itemIndex + createNum; n++) {
			GameObject obj = CommonApiBase.CreatePreUI( m_BarPrefab, m_BarGrid.transform );
			if (obj != null) {
				// Lets dragging a bar scroll the shared draggable panel.
				UIDragPanelContents drag = obj.AddComponent<UIDragPanelContents>();
				drag.draggablePanel = m_DraggablePanel;
				
				ItemInfoBar bar = obj.GetComponent<ItemInfoBar>();
				ItemElement item = GlobalResources.instance.itemData.find( items[n].itemNo );
				
				bar.WindowHalfSize = 200f;
				bar.SetBag( items[n] );
				bar.SetEventReceiver( gameObject , SELECT_METHOD_NAME );
				
				//----------------------------------------//
				//		ラベルにチェック入れる処理		  //
				//----------------------------------------//
				//装備品
				if (item.itemKind == ITEM_KIND_WEAPON || item.itemKind == ITEM_KIND_ARMOR) {
					bool equip = ( Array.FindIndex( m_EQListPacket.inEquipItemList , (id) => { return items[n].itemUniqueNo == id; }) >= 0 );
					bar.SetEquipMark( equip , "E" , new Color32(255, 0, 0, 255) , new Color32(0, 0, 0, 255) );
					
					if (item.itemKind == ITEM_KIND_WEAPON){
						// These lookups rely on Init's wait loop having filled the entry for this
						// unique number.
						bar.SetWeaponInfo( m_WeaponUniqueInfoList[items[n].itemUniqueNo] );
					}
					else{
						bar.SetArmorInfo( m_ClothUniqueInfoList[items[n].itemUniqueNo] );
					}
				}
				//着せ替え
				else if (item.itemKind == ITEM_KIND_AVATAR_HEAD || item.itemKind == ITEM_KIND_AVATAR_WEAR) {
					bar.SetLabel( item.JpNameWithColor , String.Empty );
					
					bool equip = ( Array.FindIndex( m_EQListPacket.avatarItemList , (id) => { return items[n].itemUniqueNo == id; }) >= 0 );
					bar.SetEquipMark( equip , "E" , new Color32(255, 0, 0, 255) , new Color32(0, 0, 0, 255) );
				}
				//ショートカットアイテム
				else if (item.itemKind == ITEM_KIND_ITEM && item.isShortCut > 0) {
					// Only use items whose isShortCut is above zero are checked against the
					// character's shortcut list and marked S.
					bool isShortCat = ShortCutManager.m_inst.myCharaShortcut.IsShortCut( items[n].itemUniqueNo );
					bar.SetLabel( item.JpNameWithColor , String.Empty );
					bar.SetEquipMark( isShortCat , "S" , new Color32(0, 200, 255, 255) , new Color32(0, 0, 255, 255) );
				}
				else {
					bar.SetLabel( item.JpNameWithColor , String.Empty );
					bar.SetEquipMark( false , String.Empty , Color.white , Color.white );
				}
				
				m_BarList.Add( bar );
				// When nothing is selected, the first bar created on the page becomes the
				// selection and feeds the detail panel.
				if (m_SelectBag == null) {
					SelectExec( items[n] );
				}
			}
		}
		
		m_BarGrid.Reposition();
		m_MainFocus.SetParts( GetFocusObjList() , false );
	}
	
	/// <summary>
	/// バー削除
	/// </summary>
	void DeleteBar() {
		if (m_BarList != null) {
			for (int n = 0; n < m_BarList.Count; n++) {
				// DestroyImmediate removes old bars at once, so they are gone before the grid is
				// repositioned with the new ones.
				DestroyImmediate( m_BarList[n].gameObject );
			}
			m_BarList.Clear();
		}
	}
	
	/// <summary>
	/// バー選択時イベント
	/// </summary>
	void SelectExec(InventoryListResponsePacket.Bag bag) {
		// Stores the selection, shows it in the detail panel and has each current bar update its
		// background against the chosen unique number.
		m_SelectBag = bag;
		
		m_GuildPointGetDetail.SetInfo( bag );
		
		// 背景色を変更
		foreach (ItemInfoBar bar in m_BarList) {
			bar.BackColorCheck( bag.itemUniqueNo );
		}
	}
	
	/// <summary>
	/// ページ更新
	/// </summary>
	void PageUpdate(int in_page) {
		//ページ数が最大ページより少ない場合は戻る
		if (m_PageMax <= 1) {
			// With a single page, the paging buttons and the page input do nothing.
			return;
		}
		//自動で位置補正されるの邪魔なのでオフる
		if (m_SpringPos == null) {
			m_SpringPos = m_DraggablePanel.GetComponent<SpringPosition>();
		}
		if (m_SpringPos != null) {
			m_SpringPos.enabled = false;
		}

		int page = in_page;
		// Wraps around. From page 1, left asks for 0 and lands on m_PageMax, and a page past the
		// last returns to 1.
		if (page < 1) {
			page = m_PageMax;
		}
		else if(page > m_PageMax) {
			page = 1;
		}
		m_NumPage = page;

		//位置修正
		DraggablePanelReset();
		
		// Clearing the selection makes the first item of the new page selected.
		m_SelectBag = null;
		CreateExec( m_ItemInfoList[(int)m_CategoryIndex] );
	}
	
	/// <summary>
	/// ページ総数表示
	/// </summary>
	void PageLabelUpdate() {
		m_PageLabel.text = StringTable.GetStringTable(StringTable.TableData.IVPageLabel) + m_NumPage + "/" + m_PageMax;
		m_PageInput.text = m_NumPage.ToString();
	}
	
	/// <summary>
	/// パネル位置リセット
	/// </summary>
	public void DraggablePanelReset() {
		m_DraggablePanel.transform.localPosition = DEFAULT_PANEL_POS;
		m_DraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
	}
	
	/// <summary>
	/// カテゴリーバー作成処理
	/// </summary>
	public void CategoryBarCreate() {
		// Creates one category bar per category name and numbers each by its index, so that
		// CategorySort can cast CategoryNo back to ItemBagUIManager.ItemCategory.
		GameObject obj1 = Resources.Load("ui/ItemBag/CategoryBar") as GameObject;
		
		for (int n = 0; n < m_CategoryBarArray.Length; n++) {
			m_CategoryBarArray[n] = CommonApiBase.CreatePreUI( obj1 , m_CategoryGrid.transform ).GetComponent<CategoryBar>();
			m_CategoryBarArray[n].CategoryNo = n;
			m_CategoryBarArray[n].CategoryName = m_CategoryNames[n];
			
			m_CategoryBarArray[n].transform.parent = m_CategoryGrid.transform;
			m_CategoryBarArray[n].transform.localPosition = Vector3.zero;
			m_CategoryBarArray[n].transform.localScale = Vector3.one;
			m_CategoryBarArray[n].eventReceiver = this.gameObject;
			m_CategoryBarArray[n].callWhenSelected = EVENT_METHOD_NAME;
		}
		m_CategoryGrid.Reposition();
		m_CatFocus.SetParts( GetCatFocusObjList() , true );
	}
	
	/// <summary>
	/// カテゴリーボタンを押したときのイベント
	/// </summary>
	void CategorySort(CategoryBar bar) {
		m_CategoryButtonLabel.text = bar.CategoryName;
		// The cast relies on the enum's values matching the order of m_CategoryNames.
		m_CategoryIndex = (ItemBagUIManager.ItemCategory)bar.CategoryNo;
		CategoryOpen();
		
		//自動で位置補正されるの邪魔なのでオフる
		if (m_SpringPos == null) {
			m_SpringPos = m_DraggablePanel.GetComponent<SpringPosition>();
		}
		if (m_SpringPos != null) {
			m_SpringPos.enabled = false;
		}

		DraggablePanelReset();
		
		m_SelectBag = null;
		// A new category always starts on page 1 with no selection.
		m_NumPage = 1;
		CreateExec( m_ItemInfoList[(int)m_CategoryIndex] );
	}
	
	/// <summary>
	/// カテゴリー表示切替
	/// </summary>
	public void CategoryOpen() {
		// The full-screen collider's enabled flag doubles as the popup's open state. Each call
		// flips it and enables or removes the category focus group to match.
		CommonUtilBase.SetActiveRecursively( m_TweenScale.gameObject , true );
		m_TweenScale.Toggle();
		
		if (m_FullCollider.enabled == false) {
			m_FullCollider.enabled = true;
		}
		else {
			m_FullCollider.enabled = false;
		}
		
		m_CatFocus.enabled = m_FullCollider.enabled;
		if (m_CatFocus.enabled) {
			UIFocusManager.RequestFocus( m_CatFocus );
		}
		else {
			UIFocusManager.RemoveFocus( m_CatFocus );
		}
	}
	
	/// <summary>
	/// カテゴリーの表示消す(Tween終了時に呼ばれる)
	/// </summary>
	public void CategotyTweenEnd() {
		// Hides the category bars only once the popup has been closed, that is, when the collider
		// is off.
		if (m_FullCollider.enabled == false) {
			for (int n = 0; n < m_CategoryBarArray.Length; n++) {
				CommonUtilBase.SetActiveRecursively( m_CategoryBarArray[n].gameObject , false );
			}
		}
	}
	
	/// <summary>
	/// 子供のボタンが押された場合のコールバック
	/// </summary>
	public override void OnChildClick(GameObject component) {
		// Dispatches on the clicked child's GameObject name, so renaming those objects in the
		// prefab disconnects their actions.
		switch (component.name) {
		case "CloseButton":
			// 一つ前のウィンドウに戻る
			m_Result( GuildManager.Result.Back );
			// The detail panel is destroyed explicitly alongside this window after the caller is
			// told to go back.
			DestroyImmediate( m_GuildPointGetDetail.gameObject );
			DestroyImmediate( this.gameObject );
			break;
		case "CategoryButton":
			CategoryOpen();
			break;
		case "LeftPageButton":
			PageUpdate( m_NumPage - 1 );
			break;
		case "RightPageButton":
			PageUpdate( m_NumPage + 1 );
			break;
		case "Collider":
			CategoryOpen();
			break;
		case "BagButton":
			// Flips between bag and garage, closes the category popup without its tween, and
			// reloads through Init.
			m_InventoryType = (m_InventoryType == InventoryType.BAG) ? InventoryType.GARAGE : InventoryType.BAG;
			m_TweenScale.enabled = false;
			m_TweenScale.Reset( false );
			m_FullCollider.enabled = false;
			CommonUtilBase.SetActiveRecursively( m_TweenScale.gameObject , false );
			StartCoroutine(Init());
			
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// 子供の入力ボタンが押された場合のコールバック
	/// </summary>
	public override void OnChildSubmit(GameObject component) {
		if (component.name == "PageInput" ) {
			// Turns the typed text into a page number using 1 and m_PageMax as limits, writes it
			// back into the field, and rebuilds that page.
			m_NumPage = CommonUtilBase.StringToInt( 1 , m_PageMax , m_PageInput.text );
			m_PageInput.text = m_NumPage.ToString();
			PageUpdate( m_NumPage );
		}
	}
	
	/// <summary>
	/// バックキー時に呼ばれる関数
	/// </summary>
	public override void OnBackKey() {
		// 一つ前のウィンドウに戻る
		m_Result( GuildManager.Result.Back );
		DestroyImmediate( m_GuildPointGetDetail.gameObject );
		DestroyImmediate( this.gameObject );
	}
	
	/// <summary>
	/// フォーカスコンポーネント作成
	/// </summary>
	void SetFocus() {
		// Main focus order comes from GetFocusObjList. On submit, the category button hands focus
		// to the category group, and an item bar, matched by its clone name, hands focus to the
		// detail panel.
		m_MainFocus = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray() ,
															UIFocusableComponent.OperationMode.Default ,
															gameObject );
		m_MainFocus.onSubmitKeyAction = (obj)=>{
			if (obj != null) {
				switch (obj.name) {
				case "CategoryButton":
					m_CatFocus.enabled = true;
					UIFocusManager.RequestFocus( m_CatFocus );
					break;
				case "GuildItemBar(Clone)":
					UIFocusManager.RequestFocus( m_GuildPointGetDetail.FocusCom );
					m_GuildPointGetDetail.FocusCom.SelectReset();
					break;
				default:
					break;
				}
			}
		};
		
		m_CatFocus = UIFocusableComponent.CreateAndSetFocus( GetCatFocusObjList().ToArray() ,
															  UIFocusableComponent.OperationMode.Default ,
															  gameObject );
		// Any submit in the category group gives up focus and disables the group.
		m_CatFocus.onSubmitKeyAction = (obj)=>{
			UIFocusManager.RemoveFocus( m_CatFocus );
			m_CatFocus.enabled = false;
		};
		m_CatFocus.enabled = false;
	}
	
	/// <summary>
	/// フォーカスするオブジェクトのリストを返す(メイン)
	/// </summary>
	List<GameObject> GetFocusObjList() {
		List<GameObject> list = new List<GameObject>();
		
		// Buttons are taken as the parents of their labels. Focus order runs bag button, category
		// button, item bars, left page, page input, right page, close.
		list.Add( m_BagButtonLabel.transform.parent.gameObject );
		list.Add( m_CategoryButtonLabel.transform.parent.gameObject );
		
		foreach (ItemInfoBar bar in m_BarList) {
			list.Add( bar.gameObject );
		}
		
		list.Add( transform.Find( "LeftPageButton" ).gameObject );
		list.Add( m_PageInput.gameObject );
		list.Add( transform.Find( "RightPageButton" ).gameObject );
		
		list.Add( m_CloseButtonLabel.transform.parent.gameObject );
		
		return list;
	}
	
	/// <summary>
	/// フォーカスするオブジェクトのリストを返す(カテゴリー)
	/// </summary>
	List<GameObject> GetCatFocusObjList() {
		List<GameObject> list = new List<GameObject>();
		
		foreach (CategoryBar catBar in m_CategoryBarArray) {
			// The null check covers the call from SetFocus in Awake, which happens before
			// CategoryBarCreate has filled the array.
			if (catBar != null) {
				list.Add( catBar.gameObject );
			}
		}
		
		return list;
	}
}
