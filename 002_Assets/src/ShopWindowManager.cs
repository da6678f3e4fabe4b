/*
 * Runs a shop screen as a per-frame state machine over buy, sell and bulk sale. Awake loads the
 * texts and creates the child windows hidden. SetShopNo, SetGuildPointGet or SetGuildPointBulkGet
 * then picks the starting state. Update boots and ends the child windows and moves on when a
 * window reports IsEnd and a SelectKind. The LoadPacket coroutine refreshes money, bag, garage,
 * equipment and per-item details, and pauses the state machine while it runs. Bulk sale filters
 * the bag through IsUpgradeItemCheck and IsRareItemCheck into m_SellItemInfoList, which
 * GetSellItemList splits into bundles.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ショップ処理管理
/// </summary>
public partial class ShopWindowManager : MonoBehaviour {
	/// <summary>所持アイテムリスト</summary>
	public List<InventoryListResponsePacket.Bag> m_MyItemList;

	/// <summary>倉庫アイテムリスト</summary>
	public List<InventoryListResponsePacket.Bag> m_GarageItemList;

	/// <summary>カテゴリーで分けたアイテムリスト</summary>
	public CompactDictionary<ShopCategoryInfo, List<int>> m_CategoryItemDic;

	/// <summary>全部のアイテムリスト</summary>
	public List<int> m_AllBuyItemList;

	/// <summary>現在選択中のカテゴリーNo</summary>
	public ShopCategoryInfo m_NowSelectCategory;

	/// <summary>カテゴリー選択中の名前</summary>
	public string m_SelectCategoryName;

	/// <summary>
	/// Keyed by item unique number and rebuilt on every LoadPacket from both bag and garage;
	/// IsUpgradeItemCheck and IsRareItemCheck read it by indexer, so they need a completed load
	/// first.
	/// </summary>
	public CompactDictionary<long, ItemInfoWeaponResponsePacket> m_WeaponIndividualInfo;
	/// <summary>
	/// Armor counterpart of m_WeaponIndividualInfo, rebuilt at the same point in LoadPacket.
	/// </summary>
	public CompactDictionary<long, ItemInfoClothingResponsePacket> m_ArmorIndividualInfo;

	/// <summary>
	/// お店の売るアイテムの種類
	/// </summary>
	public struct ShopCategoryInfo {
		/// <summary>
		/// Used as a dictionary key; with default struct equality, two items with the same main
		/// kind and sub kind land in the same category entry.
		/// </summary>
		public ItemElementBase.NewItemKind mainKind;
		public ItemElementBase.NewItemSubKind subKind;
	}

	/// <summary>
	/// CreateWindow creates the first five of these; the bulk sell confirm window is created in
	/// BulkSale_GetList and destroyed in the BulkSale state.
	/// </summary>
	GameObject	m_shopMainBuyWindowObj;
	GameObject	m_buyCountInputWindow;
	GameObject	m_shopCategrorySelectWindow;
	GameObject	m_shopBuySellSelectWindow;
	GameObject	m_shopSellSelectWindow;
	GameObject	m_bulkSellConfirmWindow;

	/// <summary>
	/// Components taken from the matching GameObjects above; Update drives them through Boot, End,
	/// IsEnd and SelectKind.
	/// </summary>
	ShopMainBuyWindow			m_shopMainBuyCom;
	ShopBuyCountInputWindow		m_buyCountInputCom;
	ShopCategorySelectWindow	m_shopCategorySelectCom;
	ShopBuySellSelectWindow		m_shopBuySellSelectCom;
	ShopSellSelectWindow		m_shopSellSelectCom;
	ShopSellConfirmWindow		m_bulkSellConfirmCom;

	/// <summary>ステート</summary>
	private eState	m_State;

	/// <summary>ネットから取ったお店のナンバー</summary>
	private int		m_ShopNo;

	/// <summary>所持アイテム通信処理中かフラグ</summary>
	bool			m_IsLoadPacket;

	/// <summary>所持アイテム通信が終わったフラグ</summary>
	private bool	m_IsEndLoadPacket;

	/// <summary>持っているお金</summary>
	private int		m_MyMoney;

	/// <summary>持っているGP</summary>
	private long	m_MyGP;
	/// <summary>
	/// True from SetPlanBuyItem until the count input window's Init calls back, which blocks a
	/// second purchase setup in the meantime.
	/// </summary>
	public bool isLoadingBuyItemInfo { get { return m_isLoadingBuyItemInfo; } }

	/// <summary>バックの最大フレーム数</summary>
	private int		m_BagFrameMax;

	/// <summary>バックの使用フレーム数</summary>
	private int		m_BagFrameUse;

	/// <summary>バックの重さ</summary>
	private int		m_BagWeight;

	/// <summary>バックの重さの最大値</summary>
	private int		m_BagWeightMax;

	/// <summary>装備中のアイテムListParacket</summary>
	private EquipListResponsePacket	m_EquipListPacket;

	/// <summary>装備中のアイテムのNo</summary>
	private int[]	m_EquipItemNoAry;

	/// <summary>売却時の透過チェック</summary>
	public bool IsNoDetailCheck { get { return m_IsNoDetailCheck; } set { m_IsNoDetailCheck = value; } }
	private bool	m_IsNoDetailCheck = false;

	/// <summary>売却時の個数チェック</summary>
	public bool IsCntCheck { get { return m_IsCntCheck; } set { m_IsCntCheck = value; } }
	private bool	m_IsCntCheck = false;

	/// <summary>売却時の非覚醒のアバタアイテムチェック</summary>
	public bool IsNoUpgradeItemCheck { get { return m_IsNoUpgradeItemCheck; } set { m_IsNoUpgradeItemCheck = value; } }
	private bool	m_IsNoUpgradeItemCheck = false;

	/// <summary>売却時のレアアイテムチェック</summary>
	public bool IsNoRareItemCheck { get { return m_IsNoRareItemCheck; } set { m_IsNoRareItemCheck = value; } }
	private bool	m_IsNoRareItemCheck = false;

	/// <summary>
	/// One bag entry chosen for bulk sale; isReleaseLv is true when the bag entry's
	/// released_character_no is nonzero.
	/// </summary>
	public class SellItemInfo
	{
		public int itemNo;
		public long itemUniqueNo;
		public int count;
		public bool isReleaseLv;
		public SellItemInfo(int _itemNo, long _itemUniqueNo, int _count, bool _isReleaseLv)
		{
			itemNo			= _itemNo;
			itemUniqueNo	= _itemUniqueNo;
			count			= _count;
			isReleaseLv		= _isReleaseLv;
		}
	}
	/// <summary>
	/// Replaced as a whole by BulkSale_GetList rather than appended to; GetSellItemList reads from
	/// it.
	/// </summary>
	private List<SellItemInfo>	m_SellItemInfoList = new List<SellItemInfo>();
	public List<SellItemInfo> SellItemInfoList { get {return m_SellItemInfoList;} }

	/// <summary>
	/// These three flags derive only from m_NpcType, so NpcType must be set before SetShopNo reads
	/// IsUseItemShop.
	/// </summary>
	public bool IsUseItemShop { get { return m_NpcType == NPCType.Shop; } }
	public bool IsWeaponItemShop { get { return m_NpcType == NPCType.WeaponShop; } }
	public bool IsClothItemShop { get { return m_NpcType == NPCType.ArmorShop; } }

	public readonly int SHOP_NO_USE = 1004;		//アイテムNPCの消耗品No
	public readonly int SHOP_NO_WEAPON = 1001;	//アイテムNPCの武器No
	public readonly int SHOP_NO_CLOTH = 1002;	//アイテムNPCの防具No

	public int MyMoney {get { return m_MyMoney;}}
	public int BagFrameMax { get { return m_BagFrameMax; } }
	public int BagFrameUse { get { return m_BagFrameUse; } }
	public int BagWeight { get { return m_BagWeight; } }
	public int BagWeightMax { get { return m_BagWeightMax; } }

	/// <summary>
	/// Delegates to the count input window; returns false if that window is not there.
	/// </summary>
	public bool IsBuyWait () {
		if (m_buyCountInputCom != null) {
			return m_buyCountInputCom.IsBuyWait();
		}

		return false;
	}

	/// <summary>
	/// Set this before SetShopNo, which decides from IsUseItemShop whether to build the category
	/// lists.
	/// </summary>
	public NPCType NpcType {
		set { m_NpcType = value; }
		get { return m_NpcType; }
	}

	public EquipListResponsePacket EquipListPacket { get { return m_EquipListPacket; } }
	public ShopMainBuyWindow MainBuyMenu { get { return m_shopMainBuyCom; } }
	public ShopBuyCountInputWindow BuyDetailMenu { get { return m_buyCountInputCom; } }
	/// <summary>
	/// These three values come from the guild style check at the end of LoadPacket.
	/// </summary>
	public bool IsUsingGuildStyleMerchant { get { return m_guild_style_merchant_use; } }
	public float UseGuildStyleEffect1 { get { return m_effect_value1; } }
	public float UseGuildStyleEffect2 { get { return m_effect_value2; } }
	public bool IsGuildPointGet { get { return m_GuildPointGet; } }
	public bool IsLoadComplete { get { return m_IsEndLoadPacket; } }
	public long MyGP { get { return m_MyGP; } }

	public bool IsUseNewFilterSort { get { return m_useNewFilterSort; } }

	/// <summary>
	/// テキストの共有キー
	/// </summary>
	public enum TEXT_KEY {
		CATEGORY_SELECT_TITLE,
		MAIN_LEFT_TITLE,
		MAIN_RIGHT_TITLE,
		BUY_TITLE,
		SELL_TITLE,
		HEAD,
		TOPS,
		BOTTOMS,
		ACCESSARY,
		DECIDE,
		CLOSE,
		BACK,
		SELL,
		BUY,
		CANCEL,
		OK,
		MY_MONEY,
		CATEGORY,
		WEIGHT,
		FRAME_NUM,
		ALL,
		USE,
		EQUIP,
		COLLECT,
		USE_COLLECT,
		AVATAR,
		WEAPON_AVATAR,
		ARMOR_AVATAR,
		KIND,
		WEAPON,
		ARMOR,
		TOTAL_COST,
		SELL_FAIL_MSG,
		SELL_SUCCESS_MSG,
		SELL_DIALOG_TITLE,
		SELL_SEL_DIALOG_EQERR,
		BUY_DIALOG_TITLE,
		BUY_SEL_DIALOG_MSG,
		BUY_DIALOG_SUCCESS_MSG,
		BUY_DIALOG_FAIL_MSG,
		BUY_DIALOG_BAG_OVER_MSG,
		BUY_DIALOG_LOW_MONEY,	//お金が足りない
		BUY_DIALOG_STACK_OVER,
		BAR_ITEM_NONE,
		ITD_EQ_CAN_SEX,
		ITD_EQ_CAN_LV,
		ITD_EQ_CAN_JOB,
		ITD_KIND,
		ITD_WEAPON,
		ITD_ARMOR,
		ITD_HEAD,
		ITD_TOPS,
		ITD_BOTTOMS,
		ITD_ACCESSARY,
		ITD_USE,
		ITD_COLLECT,
		ITD_QUEST,
		ITD_AVATAR_WEAPON,
		ITD_AVATAR_ARMOR,
		ITD_MAN,
		ITD_WOMAN,
		ITD_MAX_STACK,
		ITD_WEIGHT,
		ITD_EXP,
		ITD_MAX_LV,
		SELL_LIST,
		SELL_OPTION,
		SELL_CONFIRM,
		BAG_OR_WAREHOUSE,
		BULK_SALE,
		DETAIL,
		PREVIEW,
		NUMBER,
		BAG,
		GARAGE,
		SEL_CHK_NON_DET,
		SEL_CHK_CNT,
		SEL_CHK_EQ_ITEM,
		SEL_CHK_RARE_ITEM_DESC,
		SEL_CHK_RARE_ITEM,
		NO_EQUIP,
		GP_SELECT,
		GP_SELECT_LIST,
		GP_SELECT_CONFIRM,
		GP_SELECT_MY_GP,
		GP_SELECT_TOTAL,
		GP_SELECT_TRADE_TITLE,
		GP_SELECT_TRADE,
		GP_SELECT_DETAIL_TITLE,
		CNT_TITLE,
		CNT_COUNT,
		CNT_TITLE2,
	};

	/// <summary>
	/// ステート
	/// </summary>
	private enum eState {
		Invalid,					//無効
		SelectBuySell_Init,			//買う売る選択の初期化
		SelectBuySell,				//買う売る選択
		SelectBuyCategory_Init,		//購入するカテゴリー選択の初期化
		SelectBuyCategory,			//購入するカテゴリー選択
		Buy_Init,					//購入 初期化
		Buy_LoadWait,				//購入 ロード中
		Buy,						//購入 選択中
		Sell_Init,					//売却 初期化
		Sell_LoadWait,				//売却 ロード中
		Sell,						//売却 選択中
		BulkSale_Init,				//一括売却 初期化
		BulkSale_GetList,			//一括売却 アイテムリストを確認
		BulkSale_Wait,				//一括売却 一括売却確認ウィンドウ表示待機
		BulkSale,					//一括売却
		Close,						//閉じる
	};

	/// <summary>
	/// Every key first gets a placeholder so that indexing any TEXT_KEY finds an entry. The
	/// assignments then overwrite them; keys never assigned below, such as KIND, keep the
	/// placeholder. SELL_DIALOG_TITLE is assigned twice, and the later line wins.
	/// </summary>
	void LoadText() {
		m_TextDict = new CompactDictionary<int,string>();
		for (int i = 0 ; i < System.Enum.GetNames(typeof(TEXT_KEY)).Length ; i++){
			string str = "aa";
			m_TextDict.Add(i, str);
		}
		m_TextDict[(int)TEXT_KEY.CATEGORY_SELECT_TITLE] = StringTable.GetStringTable(StringTable.TableData.STRING_1715);
		m_TextDict[(int)TEXT_KEY.DECIDE] = StringTable.GetStringTable(StringTable.TableData.STRING_1716);
		m_TextDict[(int)TEXT_KEY.CLOSE] = StringTable.GetStringTable(StringTable.TableData.STRING_1717);
		m_TextDict[(int)TEXT_KEY.HEAD] = StringTable.GetStringTable(StringTable.TableData.STRING_1718);
		m_TextDict[(int)TEXT_KEY.TOPS] = StringTable.GetStringTable(StringTable.TableData.STRING_1719);
		m_TextDict[(int)TEXT_KEY.BOTTOMS] = StringTable.GetStringTable(StringTable.TableData.STRING_1720);
		m_TextDict[(int)TEXT_KEY.ACCESSARY] = StringTable.GetStringTable(StringTable.TableData.STRING_1721);
		m_TextDict[(int)TEXT_KEY.MAIN_LEFT_TITLE] = StringTable.GetStringTable(StringTable.TableData.STRING_1729);
		m_TextDict[(int)TEXT_KEY.MY_MONEY] = StringTable.GetStringTable(StringTable.TableData.STRING_1730);
		m_TextDict[(int)TEXT_KEY.BACK] = StringTable.GetStringTable(StringTable.TableData.STRING_1731);
		m_TextDict[(int)TEXT_KEY.BUY_DIALOG_TITLE] = StringTable.GetStringTable(StringTable.TableData.STRING_1732);
		m_TextDict[(int)TEXT_KEY.BUY_SEL_DIALOG_MSG] = StringTable.GetStringTable(StringTable.TableData.STRING_1733);
		m_TextDict[(int)TEXT_KEY.OK] = StringTable.GetStringTable(StringTable.TableData.STRING_11);
		m_TextDict[(int)TEXT_KEY.MAIN_RIGHT_TITLE] = StringTable.GetStringTable(StringTable.TableData.STRING_1737);
		m_TextDict[(int)TEXT_KEY.CATEGORY] = StringTable.GetStringTable(StringTable.TableData.STRING_1738);
		m_TextDict[(int)TEXT_KEY.WEIGHT] = StringTable.GetStringTable(StringTable.TableData.STRING_1739);
		m_TextDict[(int)TEXT_KEY.FRAME_NUM] = StringTable.GetStringTable(StringTable.TableData.STRING_1740);
		m_TextDict[(int)TEXT_KEY.ALL] = StringTable.GetStringTable(StringTable.TableData.STRING_1741);
		m_TextDict[(int)TEXT_KEY.USE] = StringTable.GetStringTable(StringTable.TableData.STRING_1742);
		m_TextDict[(int)TEXT_KEY.EQUIP] = StringTable.GetStringTable(StringTable.TableData.STRING_1743);
		m_TextDict[(int)TEXT_KEY.COLLECT] = StringTable.GetStringTable(StringTable.TableData.STRING_1744);
		m_TextDict[(int)TEXT_KEY.USE_COLLECT] = StringTable.GetStringTable(StringTable.TableData.STRING_1722);
		m_TextDict[(int)TEXT_KEY.AVATAR] = StringTable.GetStringTable(StringTable.TableData.STRING_58);
		m_TextDict[(int)TEXT_KEY.WEAPON_AVATAR] = StringTable.GetStringTable(StringTable.TableData.STRING_1723);
		m_TextDict[(int)TEXT_KEY.ARMOR_AVATAR] = StringTable.GetStringTable(StringTable.TableData.STRING_1724);
		m_TextDict[(int)TEXT_KEY.WEAPON] = StringTable.GetStringTable(StringTable.TableData.STRING_238);
		m_TextDict[(int)TEXT_KEY.ARMOR] = StringTable.GetStringTable(StringTable.TableData.STRING_239);
		m_TextDict[(int)TEXT_KEY.SELL_DIALOG_TITLE] = StringTable.GetStringTable(StringTable.TableData.STRING_1745);
		m_TextDict[(int)TEXT_KEY.SELL_SEL_DIALOG_EQERR] = StringTable.GetStringTable(StringTable.TableData.STRING_1746);
		m_TextDict[(int)TEXT_KEY.BUY_TITLE] = StringTable.GetStringTable(StringTable.TableData.STRING_1758);
		m_TextDict[(int)TEXT_KEY.TOTAL_COST] = StringTable.GetStringTable(StringTable.TableData.STRING_1759);
		m_TextDict[(int)TEXT_KEY.BUY] = StringTable.GetStringTable(StringTable.TableData.STRING_1760);
		m_TextDict[(int)TEXT_KEY.CANCEL] = StringTable.GetStringTable(StringTable.TableData.STRING_1761);
		m_TextDict[(int)TEXT_KEY.BUY_DIALOG_FAIL_MSG] = StringTable.GetStringTable(StringTable.TableData.STRING_1765);
		m_TextDict[(int)TEXT_KEY.BUY_DIALOG_LOW_MONEY] = StringTable.GetStringTable(StringTable.TableData.STRING_1766);
		m_TextDict[(int)TEXT_KEY.BUY_DIALOG_STACK_OVER] = StringTable.GetStringTable(StringTable.TableData.STRING_1767);
		m_TextDict[(int)TEXT_KEY.BUY_DIALOG_BAG_OVER_MSG] = StringTable.GetStringTable(StringTable.TableData.STRING_1764);
		m_TextDict[(int)TEXT_KEY.BUY_DIALOG_SUCCESS_MSG] = StringTable.GetStringTable(StringTable.TableData.STRING_1763);
		m_TextDict[(int)TEXT_KEY.SELL_TITLE] = StringTable.GetStringTable(StringTable.TableData.STRING_1769);
		m_TextDict[(int)TEXT_KEY.SELL] = StringTable.GetStringTable(StringTable.TableData.STRING_1776);
		m_TextDict[(int)TEXT_KEY.SELL_DIALOG_TITLE] = StringTable.GetStringTable(StringTable.TableData.STRING_1773);
		m_TextDict[(int)TEXT_KEY.SELL_SUCCESS_MSG] = StringTable.GetStringTable(StringTable.TableData.STRING_1774);
		m_TextDict[(int)TEXT_KEY.SELL_FAIL_MSG] = StringTable.GetStringTable(StringTable.TableData.STRING_1775);
		m_TextDict[(int)TEXT_KEY.ITD_WEAPON] = StringTable.GetStringTable(StringTable.TableData.STRING_238);
		m_TextDict[(int)TEXT_KEY.ITD_ARMOR] = StringTable.GetStringTable(StringTable.TableData.STRING_239);
		m_TextDict[(int)TEXT_KEY.ITD_KIND] = StringTable.GetStringTable(StringTable.TableData.STRING_237);
		m_TextDict[(int)TEXT_KEY.ITD_USE] = StringTable.GetStringTable(StringTable.TableData.STRING_242);
		m_TextDict[(int)TEXT_KEY.ITD_COLLECT] = StringTable.GetStringTable(StringTable.TableData.STRING_243);
		m_TextDict[(int)TEXT_KEY.ITD_QUEST] = StringTable.GetStringTable(StringTable.TableData.STRING_244);
		m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_JOB] = StringTable.GetStringTable(StringTable.TableData.STRING_249);
		m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_LV] = StringTable.GetStringTable(StringTable.TableData.STRING_250);
		m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_SEX] = StringTable.GetStringTable(StringTable.TableData.STRING_251);
		m_TextDict[(int)TEXT_KEY.ITD_MAN] = StringTable.GetStringTable(StringTable.TableData.STRING_252);
		m_TextDict[(int)TEXT_KEY.ITD_WOMAN] = StringTable.GetStringTable(StringTable.TableData.STRING_253);
		m_TextDict[(int)TEXT_KEY.ITD_WEIGHT] = StringTable.GetStringTable(StringTable.TableData.STRING_254);
		m_TextDict[(int)TEXT_KEY.ITD_MAX_STACK] = StringTable.GetStringTable(StringTable.TableData.STRING_255);
		m_TextDict[(int)TEXT_KEY.ITD_HEAD] = StringTable.GetStringTable(StringTable.TableData.STRING_245);
		m_TextDict[(int)TEXT_KEY.ITD_TOPS] = StringTable.GetStringTable(StringTable.TableData.STRING_247);
		m_TextDict[(int)TEXT_KEY.ITD_BOTTOMS] = StringTable.GetStringTable(StringTable.TableData.STRING_246);
		m_TextDict[(int)TEXT_KEY.ITD_ACCESSARY] = StringTable.GetStringTable(StringTable.TableData.STRING_248);
		m_TextDict[(int)TEXT_KEY.ITD_AVATAR_WEAPON] = StringTable.GetStringTable(StringTable.TableData.STRING_240);
		m_TextDict[(int)TEXT_KEY.ITD_AVATAR_ARMOR] = StringTable.GetStringTable(StringTable.TableData.STRING_241);
		m_TextDict[(int)TEXT_KEY.ITD_EXP] = StringTable.GetStringTable(StringTable.TableData.STRING_1682);
		m_TextDict[(int)TEXT_KEY.ITD_MAX_LV] = StringTable.GetStringTable(StringTable.TableData.STRING_1683);
		m_TextDict[(int)TEXT_KEY.BAR_ITEM_NONE] = StringTable.GetStringTable(StringTable.TableData.STRING_1747);
		m_TextDict[(int)TEXT_KEY.SELL_LIST] = StringTable.GetStringTable(StringTable.TableData.STRING_1778);
		m_TextDict[(int)TEXT_KEY.SELL_OPTION] = StringTable.GetStringTable(StringTable.TableData.STRING_1779);
		m_TextDict[(int)TEXT_KEY.SELL_CONFIRM] = StringTable.GetStringTable(StringTable.TableData.STRING_1786);
		m_TextDict[(int)TEXT_KEY.BAG_OR_WAREHOUSE] = StringTable.GetStringTable(StringTable.TableData.STRING_1675);
		m_TextDict[(int)TEXT_KEY.BULK_SALE] = StringTable.GetStringTable(StringTable.TableData.STRING_1728);
		m_TextDict[(int)TEXT_KEY.DETAIL] = StringTable.GetStringTable(StringTable.TableData.STRING_1734);
		m_TextDict[(int)TEXT_KEY.PREVIEW] = StringTable.GetStringTable(StringTable.TableData.STRING_1735);
		m_TextDict[(int)TEXT_KEY.NUMBER] = StringTable.GetStringTable(StringTable.TableData.STRING_1679);
		m_TextDict[(int)TEXT_KEY.BAG] = StringTable.GetStringTable(StringTable.TableData.STRING_1673);
		m_TextDict[(int)TEXT_KEY.GARAGE] = StringTable.GetStringTable(StringTable.TableData.STRING_1674);
		m_TextDict[(int)TEXT_KEY.SEL_CHK_NON_DET] = StringTable.GetStringTable(StringTable.TableData.STRING_1780);
		m_TextDict[(int)TEXT_KEY.SEL_CHK_CNT] = StringTable.GetStringTable(StringTable.TableData.STRING_1781);
		m_TextDict[(int)TEXT_KEY.SEL_CHK_EQ_ITEM] = StringTable.GetStringTable(StringTable.TableData.STRING_1782);
		m_TextDict[(int)TEXT_KEY.SEL_CHK_RARE_ITEM_DESC] = StringTable.GetStringTable(StringTable.TableData.STRING_1783);
		m_TextDict[(int)TEXT_KEY.SEL_CHK_RARE_ITEM] = StringTable.GetStringTable(StringTable.TableData.STRING_1787);
		m_TextDict[(int)TEXT_KEY.NO_EQUIP] = StringTable.GetStringTable(StringTable.TableData.STRING_1736);
		m_TextDict[(int)(TEXT_KEY.GP_SELECT)] = StringTable.GetStringTable(StringTable.TableData.STRING_4344);
		m_TextDict[(int)(TEXT_KEY.GP_SELECT_LIST)] = StringTable.GetStringTable(StringTable.TableData.STRING_847);
		m_TextDict[(int)(TEXT_KEY.GP_SELECT_CONFIRM)] = StringTable.GetStringTable(StringTable.TableData.STRING_845);
		m_TextDict[(int)(TEXT_KEY.GP_SELECT_MY_GP)] = StringTable.GetStringTable(StringTable.TableData.STRING_842);
		m_TextDict[(int)(TEXT_KEY.GP_SELECT_TOTAL)] = StringTable.GetStringTable(StringTable.TableData.STRING_832);
		m_TextDict[(int)(TEXT_KEY.GP_SELECT_TRADE_TITLE)] = StringTable.GetStringTable(StringTable.TableData.STRING_834);
		m_TextDict[(int)(TEXT_KEY.GP_SELECT_TRADE)] = StringTable.GetStringTable(StringTable.TableData.STRING_841);
		m_TextDict[(int)(TEXT_KEY.GP_SELECT_DETAIL_TITLE)] = StringTable.GetStringTable(StringTable.TableData.STRING_848);
		m_TextDict[(int)TEXT_KEY.CNT_TITLE] = StringTable.GetStringTable(StringTable.TableData.SELECT_CNT_TITLE);
		m_TextDict[(int)TEXT_KEY.CNT_COUNT] = StringTable.GetStringTable(StringTable.TableData.SELECT_CNT_COUNT);
		m_TextDict[(int)TEXT_KEY.CNT_TITLE2] = StringTable.GetStringTable(StringTable.TableData.STRING_834);
	}
	/// <summary>
	/// LoadText runs before CreateWindow so that m_TextDict exists before the windows are given
	/// this manager.
	/// </summary>
	void Awake(){
		LoadText();

		m_NowSelectCategory.mainKind = ItemElementBase.NewItemKind.WEAPON;
		m_NowSelectCategory.subKind = ItemElementBase.NewItemSubKind.SWORD;

		//メインUI非表示
		UIManager.MainUIVisible = false;

		//アイテムの種類を全部マージしたリストを作成
		m_MyItemList = new List<InventoryListResponsePacket.Bag>();
		m_GarageItemList = new List<InventoryListResponsePacket.Bag>();

		//カテゴリーでアイテムリストを作成
		m_CategoryItemDic = new CompactDictionary<ShopCategoryInfo, List<int>>();

		m_AllBuyItemList = new List<int>();

		m_WeaponIndividualInfo = new CompactDictionary<long, ItemInfoWeaponResponsePacket>();
		m_ArmorIndividualInfo = new CompactDictionary<long, ItemInfoClothingResponsePacket>();

		//カテゴリー表示用
		m_SelectCategoryName = String.Empty;

		CreateWindow();

		// Decides whether LoadPacket also stamps index and itemElement onto bag and garage
		// entries.
		m_useNewFilterSort = SortFilterUtil.IsEnableUseNewFilterSort(GameConstants.USE_NEW_SORT_FILTER_SHOP_SELL);
	}

	/// <summary>
	/// 毎フレームの更新処理
	/// </summary>
	void Update(){
		// Each frame places the count input window to the right of the main buy window. Its x is
		// the main window's x plus half the x scale of its Back child, and its y and z stay. For
		// example, main x -200 and Back scale 400 give 0. This runs even while a load is in
		// progress.
		if(m_buyCountInputCom != null && m_shopMainBuyWindowObj != null){
			float _shopMainBuyWindowX = m_shopMainBuyWindowObj.transform.localPosition.x;
			float _shopMainBuyWindowSideX = 0f;
			float _buyCountInputSideX = m_buyCountInputWindow.transform.Find("Back").localScale.x * 0.5f;
			float _buyCountInpitLocalX = _shopMainBuyWindowX + _shopMainBuyWindowSideX + _buyCountInputSideX;
			Vector3 _buyCountInpitLocalPos = new Vector3(_buyCountInpitLocalX, m_buyCountInputWindow.transform.localPosition.y, m_buyCountInputWindow.transform.localPosition.z);

			m_buyCountInputCom.SetPos(_buyCountInpitLocalPos);
		}
		// Pauses the state machine during loads, so a _LoadWait state is only evaluated once the
		// data is complete.
		if(m_IsLoadPacket == true) {
			return;
		}

		//ステート分け
		switch (m_State) {
			// On a WvW server the use-item shop skips the buy/sell menu and goes straight to
			// buying. Otherwise every other window is ended before the selector boots, so only one
			// menu shows.
			case eState.SelectBuySell_Init:
			{
				//使用アイテムショップで全部買える状態のときは購入から始める
				if (IsUseItemShop && GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo)) {
					m_State	= eState.Buy_Init;
					break;
				}

				m_shopCategorySelectCom.End();
				m_shopMainBuyCom.End();
				m_buyCountInputCom.End();
				m_shopSellSelectCom.End();
				m_shopBuySellSelectCom.Boot();
				m_State	= eState.SelectBuySell;
				break;
			}
			// Waits until the selector reports IsEnd, then branches on its SelectKind.
			case eState.SelectBuySell:
			{
				if (m_shopBuySellSelectCom.IsEnd == false) {
					break;
				}

				ShopBuySellSelectWindow.eSelect	_sel	= m_shopBuySellSelectCom.SelectKind;
				switch (_sel) {
					case ShopBuySellSelectWindow.eSelect.Buy: {
						//真ん中のカテゴリー選択ショップは非表示に修正
						m_State = IsUseItemShop ? eState.Buy_Init : eState.SelectBuyCategory_Init;
						break;
					}
					case ShopBuySellSelectWindow.eSelect.Sell: {
						m_State	= eState.Sell_Init;
						break;
					}
					case ShopBuySellSelectWindow.eSelect.BulkSale:
						m_State	= eState.BulkSale_Init;
						break;
					case ShopBuySellSelectWindow.eSelect.Close: {
						m_State	= eState.Close;
						break;
					}
				}
				break;
			}
			// Ends the other windows and shows only the category selector.
			case eState.SelectBuyCategory_Init:
			{
				m_shopBuySellSelectCom.End();
				m_shopMainBuyCom.End();
				m_buyCountInputCom.End();
				m_shopSellSelectCom.End();
				m_shopCategorySelectCom.Boot();
				m_State	= eState.SelectBuyCategory;
				break;
			}
			case eState.SelectBuyCategory:
			{
				if (m_shopCategorySelectCom.IsEnd == false) {
					break;
				}

				ShopCategorySelectWindow.eSelect _sel	= m_shopCategorySelectCom.SelectKind;
				switch (_sel) {
					case ShopCategorySelectWindow.eSelect.Ok: {
						m_State = eState.Buy_Init;
						break;
					}
					case ShopCategorySelectWindow.eSelect.Cancel: {
						m_State = eState.SelectBuySell_Init;
						break;
					}

				}
				break;
			}
			// The load starts here, and the next frame is paused by m_IsLoadPacket until it ends.
			case eState.Buy_Init:
			{
				RequestLoadPacket();
				m_shopBuySellSelectCom.End();
				m_shopCategorySelectCom.End();
				m_State	= eState.Buy_LoadWait;
				break;
			}
			// Reset comes before Boot so the count input window does not keep the previous item;
			// the main window gets the shop number.
			case eState.Buy_LoadWait:
			{
				if (IsLoadComplete == false) {
					break;
				}
				m_buyCountInputCom.Reset();
				m_buyCountInputCom.Boot();
				m_shopMainBuyCom.Boot(m_ShopNo);
				m_State	= eState.Buy;
				break;
			}
			// Only Close changes state; while the main window stays ended with another selection,
			// this case does nothing each frame.
			case eState.Buy:
			{
				if (m_shopMainBuyCom.IsEnd == false) {
					break;
				}

				ShopMainBuyWindow.eSelect	_sel	= m_shopMainBuyCom.SelectKind;
				switch (_sel) {
					case ShopMainBuyWindow.eSelect.Close: {
						//使用アイテムショップで全部買える状態の時は閉じる動作へ移る
						if (IsUseItemShop && GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo)) {
							m_State = eState.Close;
						} else {
							m_State = IsUseItemShop ? eState.SelectBuySell_Init : eState.SelectBuyCategory_Init;
						}
						break;
					}
				}
				break;
			}
			// Same as Buy_Init; the sell window boots only after the fresh inventory arrives.
			case eState.Sell_Init:
			{
				RequestLoadPacket();
				m_shopBuySellSelectCom.End();
				m_shopCategorySelectCom.End();
				m_State	= eState.Sell_LoadWait;
				break;
			}
			case eState.Sell_LoadWait:
			{
				if (IsLoadComplete == false) {
					break;
				}
				m_shopSellSelectCom.Boot();
				m_State	= eState.Sell;
				break;
			}
			case eState.Sell:
			{
				if (m_shopSellSelectCom.IsEnd == false) {
					break;
				}

				ShopSellSelectWindow.eSelect	_sel	= m_shopSellSelectCom.SelectKind;
				switch (_sel) {
					case ShopSellSelectWindow.eSelect.Cancel: {
						//購入物取得交換所から通常のショップに移したことによって仕様を変更
						if(m_GuildPointGet) {
							m_State = eState.Close;
						} else {
							m_State = eState.SelectBuySell_Init;
						}
						break;
					}
				}

				break;
			}
			// Shows the confirm dialog and starts the load in the same frame. LoadPacket sets
			// m_IsLoadPacket before its first yield, so if the dialog is clicked during the load,
			// BulkSale_GetList still runs only after fresh data is in.
			case eState.BulkSale_Init: {
				m_shopBuySellSelectCom.End();

				// 一括売却確認
				OKWindowWithFrame _okWindow = OKWindowWithFrame.Create();
				_okWindow.SetModal();
				// The dialog texts differ between GP mode and money mode.
				if(m_GuildPointGet == true) {
					_okWindow.SetMsg(StringTable.GetStringTable(StringTable.TableData.STRING_752), StringTable.GetStringTable(StringTable.TableData.STRING_754), StringTable.GetStringTable(StringTable.TableData.STRING_755));
				} else {
					_okWindow.SetMsg(StringTable.GetStringTable(StringTable.TableData.STRING_1788), StringTable.GetStringTable(StringTable.TableData.STRING_1789), StringTable.GetStringTable(StringTable.TableData.STRING_1790));
				}
				_okWindow.ClickAction += () => {

					m_State = eState.BulkSale_GetList;
				};

				RequestLoadPacket();
				m_State = eState.BulkSale_Wait;
				break;
			}
			// Waits for a dialog callback to set the next state.
			case eState.BulkSale_Wait: {
				// do nothing
				break;
			}
			// Scans the bag, totals the sale and picks the next state: a cap warning, a
			// nothing-to-sell notice, or the confirm window.
			case eState.BulkSale_GetList: {
				// 売却合計金額を算出
				int _totalSaleMoney = 0;
				// Unique numbers of equipped avatar and gear items, used to skip them.
				List<long> equipUniqueNo = new List<long>();
				equipUniqueNo.AddRange(m_EquipListPacket.avatarItemList);
				equipUniqueNo.AddRange(m_EquipListPacket.inEquipItemList);

				List<SellItemInfo> _sellItemInfoList = new List<SellItemInfo>();
				for (int i = 0 ; i < m_MyItemList.Count ; i++) {
					ItemElement _itemElement = GlobalResources.instance.itemData.find(m_MyItemList[i].itemNo);

					if(_itemElement == null) {
						continue;
					}

					// 装備していたら、売却不可なら、ロックされていたら売却しない
					if ((_itemElement.itemKind != (byte)ItemElementBase.NewItemKind.WEAPON && _itemElement.itemKind != (byte)ItemElementBase.NewItemKind.ARMOR) ||
						equipUniqueNo.Contains(m_MyItemList[i].itemUniqueNo) == true || _itemElement.isSale == 0 || m_MyItemList[i].locked == true) {
						continue;
					}

					// 強化に影響するアイテムチェックにチェックがあれば除外
					if(IsUpgradeItemCheck(m_MyItemList[i], _itemElement)) continue;

					// レアアイテムチェックにチェックがあれば除外
					if(IsRareItemCheck(m_MyItemList[i], _itemElement)) continue;

					// Adds each entry's sellPrice once, whatever its itemCount; the count goes to
					// SellItemInfo separately.
					_totalSaleMoney += _itemElement.sellPrice;
					_sellItemInfoList.Add(new SellItemInfo(m_MyItemList[i].itemNo, m_MyItemList[i].itemUniqueNo, m_MyItemList[i].itemCount, m_MyItemList[i].released_character_no != 0));
				}

				// In GP mode the total goes onto guild points against the
				// GuildPointSavingsCapacity constant, otherwise onto money against MoneyMax. The
				// constant's first value is parsed with long.Parse.
				long nowMoney = 0;
				long maxMoney = 0;
				if(m_GuildPointGet == true) {
					nowMoney = m_MyGP + _totalSaleMoney;
					maxMoney = long.Parse(GlobalResources.instance.constData.Find("GuildPointSavingsCapacity").value[0]);
				} else {
					nowMoney = m_MyMoney + _totalSaleMoney;
					maxMoney = long.Parse(GlobalResources.instance.constData.Find("MoneyMax").value[0]);
				}
				// Money 900, sale 350 and cap 1000 give 1250, which is over the cap, so this
				// dialog shows and nothing is sold. The cap is checked before the empty-list case,
				// so with nothing to sell this still fires if the balance is already above the
				// cap.
				if (maxMoney < nowMoney) {

					// 所持上限確認
					OKWindowWithFrame _okWindow = OKWindowWithFrame.Create(true);
					_okWindow.SetModal();
					if(m_GuildPointGet == false) {
						_okWindow.SetMsg(StringTable.GetStringTable(StringTable.TableData.STRING_1788), StringTable.GetStringTable(StringTable.TableData.STRING_1753), StringTable.GetStringTable(StringTable.TableData.STRING_1754) + string.Format("\n{0:#,0}G", maxMoney));
					} else {
						_okWindow.SetMsg(StringTable.GetStringTable(StringTable.TableData.STRING_4354), StringTable.GetStringTable(StringTable.TableData.STRING_849), StringTable.GetStringTable(StringTable.TableData.STRING_1757) + string.Format("\n{0:#,0}GP", maxMoney));
					}
					_okWindow.ClickAction += () => {

						// After the cap warning, the flow returns to the buy/sell menu even in GP
						// mode.
						m_State = eState.SelectBuySell_Init;
					};

					// Holds here until the dialog callback above changes the state.
					m_State = eState.BulkSale_Wait;

				// 売却する物がない
				} else if (_sellItemInfoList.Count <= 0) {

					// 売却用アイテムがない確認
					if(m_GuildPointGet == false) {
						OkWindowExec.Create(
							(bool res) => {
								m_State = eState.SelectBuySell_Init;
							},
							StringTable.GetStringTable(StringTable.TableData.STRING_1788),
							StringTable.GetStringTable(StringTable.TableData.STRING_1791)
							);
					} else {
						OkWindowExec.Create(
							(bool res) => {
								m_State = eState.Close;
							},
							StringTable.GetStringTable(StringTable.TableData.STRING_1788),
							StringTable.GetStringTable(StringTable.TableData.STRING_753)

							);
					}
					m_State = eState.BulkSale_Wait;
				} else {
					// Hides this object's own children before the confirm window opens, then hands
					// the window the chosen list through SellItemInfoList.
					CommonUtilBase.SetChildActiveRecursively(base.gameObject, false);

					m_SellItemInfoList = _sellItemInfoList;

					m_bulkSellConfirmWindow			= CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ShopWindow/ShopSellConfirmWindow");
					m_bulkSellConfirmCom			= m_bulkSellConfirmWindow.GetComponent<ShopSellConfirmWindow>();
					m_bulkSellConfirmCom.SetManager(this);
					m_bulkSellConfirmCom.Boot();

					m_State	= eState.BulkSale;
				}

				break;
			}
			// The confirm window is destroyed either way. GP mode closes the shop; money mode
			// boots the selector and goes back through SelectBuySell_Init, which boots it again.
			case eState.BulkSale: {
				if(m_bulkSellConfirmCom.IsEnd == false) {
					break;
				}

				if(m_GuildPointGet) {
					m_bulkSellConfirmCom.End();
					Destroy(m_bulkSellConfirmWindow);
					Destroy(m_bulkSellConfirmCom);
					m_State = eState.Close;
				} else {
					m_bulkSellConfirmCom.End();
					Destroy(m_bulkSellConfirmWindow);
					Destroy(m_bulkSellConfirmCom);
					m_shopBuySellSelectCom.Boot();
					m_State = eState.SelectBuySell_Init;
				}
				break;
			}
			// CloseAll destroys this object, which ends Update.
			case eState.Close:
			{
				CloseAll();
				break;
			}
		}
	}

	/// <summary>
	/// Every window is created and then ended, so all start hidden until a state boots one; only
	/// the count input window passes the extra true to CreateUi.
	/// </summary>
	private void CreateWindow () {
		{
			m_shopMainBuyWindowObj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ShopWindow/ShopMainBuyWindow");
			m_shopMainBuyCom = m_shopMainBuyWindowObj.GetComponent<ShopMainBuyWindow>();
			m_shopMainBuyCom.SetManager(this);
			m_shopMainBuyCom.End();

			m_buyCountInputWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ShopWindow/ShopCountInputBuyWindow", true);
			m_buyCountInputCom = m_buyCountInputWindow.GetComponent<ShopBuyCountInputWindow>();
			m_buyCountInputCom.SetManeger(this);
			m_buyCountInputCom.End();

			m_shopCategrorySelectWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ShopWindow/ShopCategorySelectWindow");
			m_shopCategorySelectCom = m_shopCategrorySelectWindow.GetComponent<ShopCategorySelectWindow>();
			m_shopCategorySelectCom.SetManager(this);
			m_shopCategorySelectCom.End();

			m_shopBuySellSelectWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ShopWindow/ShopBuySellSelectWindow");
			m_shopBuySellSelectCom = m_shopBuySellSelectWindow.GetComponent<ShopBuySellSelectWindow>();
			m_shopBuySellSelectCom.SetManager(this);
			m_shopBuySellSelectCom.End();

			m_shopSellSelectWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ShopWindow/ShopSellSelectWindow");
			m_shopSellSelectCom = m_shopSellSelectWindow.GetComponent<ShopSellSelectWindow>();
			m_shopSellSelectCom.SetManager(this);
			m_shopSellSelectCom.End();
		}
	}

	/// <summary>
	/// デフォルトのショップ番号を登録
	/// </summary>
	public void SetShopNo (int in_ShopNo) {
		m_ShopNo = in_ShopNo;

		m_GuildPointGet = false;

		m_State = eState.SelectBuySell_Init;

		//カテゴリー抜いたリストを作成
		m_AllBuyItemList = GlobalResources.instance.shopItemData.find(m_ShopNo);

		if (!IsUseItemShop) {
			//カテゴリーリスト作成
			for(int i = 0; i < m_AllBuyItemList.Count; ++ i)
			{
				ItemElement itemRow = GlobalResources.instance.itemData.find(m_AllBuyItemList[i]);
				ShopCategoryInfo categoryData  = new ShopCategoryInfo();
				categoryData.mainKind = (ItemElementBase.NewItemKind)(itemRow.itemKind);
				categoryData.subKind = (ItemElementBase.NewItemSubKind)(itemRow.itemsubKind);

				bool existCategoryData = m_CategoryItemDic.ContainsKey(categoryData);

				if (existCategoryData == false) {
					m_CategoryItemDic.Add(categoryData, new List<int>());
				}
				m_CategoryItemDic[categoryData].Add(itemRow.itemNo);
			}
		}
	}

	/// <summary>
	/// GP交換ショップからショップを開く
	/// </summary>
	public void SetGuildPointGet() {
		m_NpcType = NPCType.NPC_GP_Changer;
		m_ShopNo = 0;
		m_State = eState.Sell_Init;
		m_GuildPointGet = true;
	}

	/// <summary>
	/// GP交換ショップから一括売却を開く
	/// </summary>
	public void SetGuildPointBulkGet() {
		m_NpcType = NPCType.NPC_GP_Changer;
		m_ShopNo = 0;
		m_State = eState.BulkSale_Init;
		m_GuildPointGet = true;
	}

	/// <summary>
	/// プロセス終了
	/// </summary>
	public void CloseAll () {
		// Restores the main UI first. Only the first two windows are null-checked, using Unity's
		// object truth test, before each window and finally this object are destroyed.
		UIManager.MainUIVisible = true;

		if (m_buyCountInputWindow) {
			Destroy(m_buyCountInputWindow);
		}
		if (m_shopMainBuyWindowObj) {
			Destroy(m_shopMainBuyWindowObj);
		}
		Destroy(m_shopCategrorySelectWindow);
		m_shopSellSelectCom = null;
		Destroy(m_shopSellSelectWindow);
		m_shopBuySellSelectCom = null;
		Destroy(m_shopBuySellSelectWindow);
		Destroy(this.gameObject);
	}

	/// <summary>
	/// 購入するアイテム情報を登録して購入数入力画面に行く
	/// </summary>
	public void SetPlanBuyItem (ShopItemBar.SHOP_ITEM in_Item,string effetc_text) {
		// The callback given to Init clears the flag; until it runs, further item selections are
		// ignored.
		if(m_isLoadingBuyItemInfo == true) return;
		m_isLoadingBuyItemInfo = true;
		StartCoroutine(m_buyCountInputCom.Init(in_Item,effetc_text,()=>{
			m_isLoadingBuyItemInfo = false;
		}));
	}

	/// <summary>
	/// 装備中のアイテムの値を返す
	/// </summary>
	public int GetNowEQItemNo (int idx) {
		return m_EquipItemNoAry[idx];
	}

	/// <summary>
	/// メインメニューに戻る
	/// </summary>
	public void ChangeToMain (bool isOK,bool _isBuySelect) {
		// After a successful action, reloads money and inventory; on the sell side it also
		// re-boots the sell window.
		if(isOK)
		{
			RequestLoadPacket();
		}
		if(!_isBuySelect){
			m_shopSellSelectCom.Boot();
		}
	}

	/// <summary>
	/// ショップウィンドウ上部よりすべてのボタンをオフにする
	/// </summary>
	public void AllButtonOnOff (bool in_Flag) {
		// m_isOthertDisplay is set to the opposite of the button state.
		m_shopMainBuyCom.m_isOthertDisplay = !in_Flag;
		m_shopMainBuyCom.ButtonOnOff(in_Flag);
	}

	/// <summary>
	/// 所持アイテムのロード
	/// </summary>
	public void RequestLoadPacket () {

		// Calls made during a load are dropped rather than queued, so overlapping requests yield
		// one load.
		if (m_IsLoadPacket) {
			return;
		}

		StartCoroutine(LoadPacket());
	}

	/// <summary>
	/// Requests run one after another, each yield waiting for its response. The equipment list
	/// comes after the bag because slot 0 is matched against bag entries, and the per-item details
	/// come after the garage because they cover both lists. The two flags are set in reverse at the
	/// end.
	/// </summary>
	private IEnumerator LoadPacket () {
		//ロード開始処理
		m_IsLoadPacket = true;
		m_IsEndLoadPacket = false;

		CommonUtilBase.CreateConnectDialog();

		//プレイヤーステータス取得
		ChrStatResponsePacket _chrResPacket = null;
		yield return NetManager.inst.ExchangePacket((ChrStatResponsePacket obj) => {
			_chrResPacket = obj;
		}, new ChrStatRequestPacket());

		// Runs after the yield, by which point the callback has stored the response.
		m_MyMoney = _chrResPacket.inHaveMoney;
		m_buyCountInputCom.SetMoneyLabel(m_MyMoney);

		//アイテムリスト取得
		InventoryListResponsePacket _resPacket = null;
		yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket obj) => {
			_resPacket = obj;
		});

		m_MyItemList.Clear();
		// Copies only the first inBagItemCount entries of inBag.
		for (int i = 0 ; i < _resPacket.inBagItemCount ; i++) {
			m_MyItemList.Add(_resPacket.inBag[i]);
		}
		m_BagFrameMax = _resPacket.inBagFrameCount;
		m_BagFrameUse = _resPacket.inBagItemCount;
		m_BagWeightMax = _chrResPacket.inMaxWeight;
		m_BagWeight = 0;
		for (int i = 0 ; i < _resPacket.inBagItemCount ; i++) {
			ItemElement _itemTable = GlobalResources.instance.itemData.find(_resPacket.inBag[i].itemNo);
			m_BagWeight += _itemTable.weight * _resPacket.inBag[i].itemCount;
		}
		if (m_useNewFilterSort) {
			// Indexes start at 1 in list order.
			int _i = 1;
			for (int i = 0; i < m_MyItemList.Count; i++) {
				var item = m_MyItemList[i];
				item.index = _i;
				item.itemElement = GlobalResources.instance.itemData.find(m_MyItemList[i].itemNo);
				// Writing the entry back keeps the change even if Bag is a value type, where item
				// would be a copy.
				m_MyItemList[i] = item;
				_i++;
			}
		}

		//装備しているものをチェックのために取ってくる
		yield return NetManager.inst.ExchangePacket((EquipListResponsePacket obj) => {
			m_EquipListPacket = obj;
		}, new EquipListRequestPacket());

		// Allocated once and reused, zeroed on every load.
		if (m_EquipItemNoAry == null) {
			m_EquipItemNoAry = new int[10];
		}
		for (int i = 0 ; i < m_EquipItemNoAry.Length ; i++) {
			m_EquipItemNoAry[i] = 0;
		}
		//武器
		for (int i = 0 ; i < _resPacket.inBagItemCount ; i++) {
			if(m_EquipListPacket.inEquipItemList[0] == _resPacket.inBag[i].itemUniqueNo) {
				m_EquipItemNoAry[0] = _resPacket.inBag[i].itemNo;
			}
		}

		//倉庫アイテムリスト取得
		GarageListResponsePacket _garageResPacket = null;
		yield return CommonApi.ListupGarageStart((GarageListResponsePacket res) => { _garageResPacket = res; });

		m_GarageItemList.Clear();
		for (int i = 0; i < _garageResPacket.dataS.Length; ++i)
		{
			m_GarageItemList.Add(_garageResPacket.dataS[i]);
		}

		//倉庫のソート用にIndex値とItemElementをセットしておく
		if (m_useNewFilterSort) {
			int _i = 1;
			for (int i = 0; i < m_GarageItemList.Count; i++) {
				var item = m_GarageItemList[i];
				item.index = _i;
				item.itemElement = GlobalResources.instance.itemData.find(m_GarageItemList[i].itemNo);
				m_GarageItemList[i] = item;
				_i++;
			}
		}

		// バッグ内・倉庫内に存在する装備に関する個別情報集める
		m_WeaponIndividualInfo.Clear();
		m_ArmorIndividualInfo.Clear();

		foreach (var _bag in m_MyItemList) {
			ItemElement _itemElement = GlobalResources.instance.itemData.find(_bag.itemNo);
			if(_itemElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON) {
				ItemInfoWeaponResponsePacket _weaponReponse = CommonUtil.GetDisguiseWeaponUniquePacket(_bag);
				m_WeaponIndividualInfo.Add(_bag.itemUniqueNo, _weaponReponse);
			} else if(_itemElement.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR ) {
				ItemInfoClothingResponsePacket _armorReponse = CommonUtil.GetDisguiseClothUniquePacket(_bag);
				m_ArmorIndividualInfo.Add(_bag.itemUniqueNo, _armorReponse);
			}
		}
		foreach (var _bag in m_GarageItemList) {
			ItemElement _itemElement = GlobalResources.instance.itemData.find(_bag.itemNo);
			if(_itemElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON) {
				ItemInfoWeaponResponsePacket _weaponReponse = CommonUtil.GetDisguiseWeaponUniquePacket(_bag);
				m_WeaponIndividualInfo.Add(_bag.itemUniqueNo, _weaponReponse);
			}else if(_itemElement.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR ) {
				ItemInfoClothingResponsePacket _armorReponse = CommonUtil.GetDisguiseClothUniquePacket(_bag);
				m_ArmorIndividualInfo.Add(_bag.itemUniqueNo, _armorReponse);
			}
		}

		yield return CommonApi.GuildStyleUseCheckStart((_result, _style_no, _effect_value1, _effect_value2) => {
			// Sets the merchant flag only when the reported result equals 16; the two effect
			// values are stored whatever the result.
			m_guild_style_merchant_use = (_result == 16);
			m_effect_value1 = _effect_value1;
			m_effect_value2 = _effect_value2;
		}, 2);

		//GPのみショップ使っている場合のみ、GPの情報を取得
		if (m_GuildPointGet == true) {
			yield return CommonApi.GetGuildInfoStart((GuildInfo _info, GuildMemberInfo[] _menbers) => {
				m_MyGP = _info.deliveryPoint;
			});
		}

		//ロード終了処理
		m_IsLoadPacket = false;
		m_IsEndLoadPacket = true;

		CommonUtilBase.DeleteConnectDialog();
	}
	/// <summary>
	/// Sends the info request, then listens for a weapon info response with the same unique number
	/// and polls each frame until one arrives. It then unsubscribes and adds the result to
	/// m_WeaponIndividualInfo.
	/// </summary>
	private IEnumerator WeaponIndividualInfo_Add(long _uniqueNo) {
		ItemInfoWeaponResponsePacket _weaponRes = null;
		NetManager.inst.SendPacket(new ItemInfoRequestPacket(_uniqueNo));
		PacketRecieveHandler _handler = (PacketType packetType, ResponsePacket packet) => {
			if(packet is ItemInfoWeaponResponsePacket)
			{
			ItemInfoWeaponResponsePacket WeaponInfoPacket = (ItemInfoWeaponResponsePacket)packet;
			if(WeaponInfoPacket.inUniqueNo == _uniqueNo)
			{
				_weaponRes = WeaponInfoPacket;
			}
			}
		};
		NetManager.inst.packetRecieveEvent += _handler;
		while(_weaponRes == null){
			yield return null;
		}
		NetManager.inst.packetRecieveEvent -= _handler;

		m_WeaponIndividualInfo.Add(_uniqueNo, _weaponRes);
	}

	/// <summary>
	/// Armor version of WeaponIndividualInfo_Add: same request, matching on clothing responses.
	/// </summary>
	private IEnumerator ArmorIndividualInfo_Add(long _uniqueNo) {
		ItemInfoClothingResponsePacket _clothRes = null;
		NetManager.inst.SendPacket(new ItemInfoRequestPacket(_uniqueNo));
		PacketRecieveHandler _handler = (PacketType packetType, ResponsePacket packet) => {
			if(packet is ItemInfoClothingResponsePacket)
			{
			ItemInfoClothingResponsePacket ClothInfoPacket = (ItemInfoClothingResponsePacket)packet;
			if(ClothInfoPacket.inUniqueNo == _uniqueNo)
			{
				_clothRes = ClothInfoPacket;
			}
			}
		};
		NetManager.inst.packetRecieveEvent += _handler;
		while(_clothRes == null){
			yield return null;
		}
		NetManager.inst.packetRecieveEvent -= _handler;

		m_ArmorIndividualInfo.Add(_uniqueNo, _clothRes);
	}

	/// <summary>
	/// 売却するItemUidAndAmountListを取得
	/// </summary>
	public List<List<ItemUidAndAmount> > GetSellItemList (int bundleCount = 10) {
		List<List<ItemUidAndAmount> > _sellListArray = new List<List<ItemUidAndAmount> >();
		List<ItemUidAndAmount> _sellItemList = new List<ItemUidAndAmount>();
		foreach (var _sellItemInfo in m_SellItemInfoList) {
			_sellItemList.Add(new ItemUidAndAmount(_sellItemInfo.itemUniqueNo, _sellItemInfo.count));
		}

		int i = 0;
		while (true) {
			// The last bundle takes whatever remains when fewer than bundleCount are left.
			int _size = (i + bundleCount) >= m_SellItemInfoList.Count ? m_SellItemInfoList.Count - i : bundleCount;
			_sellListArray.Add(_sellItemList.GetRange(i, _size));
			i += _size;
			if (i >= m_SellItemInfoList.Count) {
				break;
			}
		}

		return _sellListArray;
	}

	/// <summary>
	/// 売ろうとしているものが強化履歴をもっていればTrueを返す
	/// </summary>
	public bool IsUpgradeItemCheck(InventoryListResponsePacket.Bag item, ItemElement itemElement)
	{
		// 武器
		if(itemElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON) {
			ItemInfoWeaponResponsePacket _weaponReponse = m_WeaponIndividualInfo[item.itemUniqueNo];
			if (_weaponReponse.Exp > 0 && _weaponReponse.inUpgradeCount == 1 || _weaponReponse.inUpgradeCount > 1) {
				return true;
			}
		// 防具
		} else if(itemElement.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR) {
			ItemInfoClothingResponsePacket _armorReponse = m_ArmorIndividualInfo[item.itemUniqueNo];
			if (_armorReponse.Exp > 0 && _armorReponse.inUpgradeCount == 1 || _armorReponse.inUpgradeCount > 1) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 売ろうとしているものがレアアイテムであればTrueを返す
	/// </summary>
	public bool IsRareItemCheck(InventoryListResponsePacket.Bag item, ItemElement itemElement)
	{
		// アイテムレアリティが3以上で国家交易所ではない
		if ((itemElement.rare >= 3 && !((m_GuildPointGet == true) ? itemElement.isGpExcahngeItem : itemElement.isSellItem)))
		{
			return true;
		}

		// 天族化・モンスター化している
		if((item.arousal_count.HasValue == true && item.arousal_count.Value > 0) || item.monster_type > 0)
		{
			return true;
		}

		// 武器
		if(itemElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON) {
			// For weapons, any uneven_reduce other than 1 counts as rare.
			if(item.uneven_reduce != 1) return true;

			ItemInfoWeaponResponsePacket _weaponReponse = m_WeaponIndividualInfo[item.itemUniqueNo];

			// An element above 0, or any slot above 0, counts as rare; the armor branch applies
			// the same element and slot tests.
			if(_weaponReponse.element_no > 0) return true;
			bool IsSlot = false;
			for(int i = 0 ; i < _weaponReponse.slot_item_no.Length ; i++ ){
				if(_weaponReponse.slot_item_no[i] > 0){
					IsSlot = true;
					break;
				}
			}
			if(IsSlot) return true;

		// 防具
		} else if(itemElement.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR) {
			ItemInfoClothingResponsePacket _armorReponse = m_ArmorIndividualInfo[item.itemUniqueNo];

			if(_armorReponse.element_no > 0) return true;
			bool IsSlot = false;
			for(int i = 0 ; i < _armorReponse.slot_item_no.Length ; i++ ){
				if(_armorReponse.slot_item_no[i] > 0){
					IsSlot = true;
					break;
				}
			}
			if(IsSlot) return true;
		}

		return false;
	}

	/// <summary>
	/// Keyed by (int)TEXT_KEY; filled by LoadText.
	/// </summary>
	public CompactDictionary<int, string>	m_TextDict;
	private bool	m_guild_style_merchant_use;
	private float	m_effect_value1;
	private float	m_effect_value2;
	/// <summary>
	/// Backs NpcType and the three shop-type flags; the GP entry points set it to NPC_GP_Changer.
	/// </summary>
	private NPCType	m_NpcType;
	/// <summary>
	/// Picks GP or money for the bulk sale total, cap and dialogs, and picks closing over returning
	/// to the menu on several exits.
	/// </summary>
	private bool	m_GuildPointGet;
	//Sort&Fiilter
	private bool m_useNewFilterSort;
	/// <summary>
	/// Guards SetPlanBuyItem against a second call while the count window is still loading.
	/// </summary>
	private bool m_isLoadingBuyItemInfo = false;
}
