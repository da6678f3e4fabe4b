/*
 * Runs the street stall screens as a singleton MonoBehaviour. Create spawns it from a Resources
 * prefab, and Awake loads the labels, the blacklist, the premium ticket item number and the
 * commission table. The Start coroutine then fetches the player's own listings and status from the
 * server before building every window at once, all hidden except the first. The Change methods
 * switch between windows: each deactivates m_NowWindow, activates and initializes the target, and
 * records it as the new m_NowWindow, so CreateWindow must have run before any of them. AllClose
 * destroys every window, shows the main UI again and clears inst, and Start checks inst after each
 * server wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StreetStallManager : MonoBehaviour
{
    /// <summary>
    /// Matched against const_name in CreateCommissionDic; every const element with this name
    /// becomes one row of the commission table.
    /// </summary>
    const string CommissionDataName = "AuctionCommission";

    /// <summary>
    /// Set in Awake and cleared to null by AllClose or by Start when it destroys the manager. Start
    /// tests it after each server wait so that a cancel during the wait stops the coroutine.
    /// </summary>
    public static StreetStallManager inst;

    /// <summary>
    /// The window currently shown. Every Change method deactivates it first, so it must already be
    /// set; CreateWindow sets it to the select window, or to the sell check window when the level
    /// limit applies.
    /// </summary>
    private GameObject m_NowWindow;

    public int m_CompareItem;                   //比較ボタンの表示位置　0である一覧、1が場所に依存しない全ての一覧からの比較


    //購入時に一時的に持つもの
    public SerachSelect m_NowBuySearch;
    public string m_SearchItemName;
    public bool m_isPerfectMatchSearchItemName;
    public ItemElementBase.NewItemKind m_NowSearchCategory;
    public ItemElementBase.NewItemSubKind m_NowSearchSubCategory;
    public bool m_isSelectGarage;

    public SellType m_SellType;                     //出品タイプ 0:通常, 1:特別, 2:指名

    /// <summary>
    /// Set by ChangeMarket to the item whose market listings the buy search window should show.
    /// </summary>
    public int m_CheckMarketItemNo;                         //相場情報を表示したいアイテム情報

    /// <summary>
    /// Computed in Start: true when the base level is below the stall level and the character has
    /// no reincarnations. It decides which window CreateWindow opens first.
    /// </summary>
    bool m_isLevelLimit;                        //出品に必要なレベルに達していないか

    /// <summary>
    /// Null when the premium ticket constant is missing. In that case LoadPremiumTicketCount leaves
    /// the count at 0 and the UID null.
    /// </summary>
    int? m_PremiumTicketItemNo;
    /// <summary>
    /// Sum of itemCount over all unlocked ticket stacks in the bag and the garage, rebuilt from 0
    /// on every LoadPremiumTicketCount call.
    /// </summary>
    int m_PremiumTicketCount;
    /// <summary>
    /// Unique number of the first unlocked ticket stack found, checking the bag before the garage.
    /// </summary>
    long? m_PremiumTicketUID;
    /// <summary>
    /// Last matching ticket stack seen in the bag. LoadPremiumTicketCount does not reset this or
    /// the garage field, so a previous value stays if no stack matches on a later load.
    /// </summary>
    InventoryListResponsePacket.Bag? m_PremiumTicket_Bag;
    InventoryListResponsePacket.Bag? m_PremiumTicket_Garage;

    /// <summary>
    /// Written only by UpdateHaveMoney, so HaveMoney reads 0 until that coroutine has completed
    /// once.
    /// </summary>
    int m_haveMoney = 0;                                          //所持金;

    /// <summary>
    /// Character numbers copied from BlackListManager.BlackList in Awake. Later changes to that
    /// list are not reflected here.
    /// </summary>
    public List<int> m_BlackList;

    public int SearchMinMoney = GameConstants.MONEY_MIN;
    public int SearchMaxMoney = GameConstants.MONEY_MAX;

    //ギルド自動売却メッセージ必要フラグ
    bool m_guild_style_merchant_use;

    //ギルドストリートスタンドパッシブスキル1
    float m_effect_value1;

    //ギルドストリートスタンドパッシブスキル2
    float m_effect_value2;

    /// <summary>
    /// Maps a price ceiling to a commission percent. SortedDictionary keeps the keys ascending,
    /// which lets GetCommissionPer pick the first ceiling at or above a price. A key of -1 holds
    /// the fallback percent.
    /// </summary>
    SortedDictionary<int, int> m_CommissionDic;

    public int HaveMoney
    {
        get { return m_haveMoney; }
    }

    public bool IsUsingGuildStyleMerchant
    {
        get { return m_guild_style_merchant_use; }
        set { m_guild_style_merchant_use = value; }
    }

    public float UseGuildStyleEffect1
    {
        get { return m_effect_value1; }
        set { m_effect_value1 = value; }
    }

    public float UseGuildStyleEffect2
    {
        get { return m_effect_value2; }
        set { m_effect_value2 = value; }
    }

    //装備品検索のときに指定する最小レベル;
    public int CatSearchMinLv { get; set; }

    //装備品検索のときに指定する最大レベル;
    public int CatSearchMaxLv { get; set; }

    //Lvごとのリストのときに必要な変数（現在のページがStreetStallSearchPageWindow.cs側のため）
    public int CatSearchItemRank;

    /// <summary>
    /// Builds a new delegate on every read. Start passes it as the cancel handler of its server
    /// waits, so cancelling removes the connect dialog and tears down the whole screen through
    /// AllClose.
    /// </summary>
    public System.Action ConnectCancelAction
    {
        get { return new System.Action(() => { CommonUtilBase.DeleteConnectDialog(); AllClose(); }); }
    }

    /// <summary>
    /// Forwards to the buy detail window, so it throws a null reference if read before CreateWindow
    /// has run.
    /// </summary>
    public bool IsBuyItemTaskExec
    {
        get { return m_BuyDetailWindow.IsBuyItemTaskExec; }
    }

    public bool IsUpdateSearchTask
    {
        // Forwards to the buy search page window; it is valid only after CreateWindow.
        get { return m_BuySearchWindowCom.IsUpdateTask; }
    }

    public enum SelectCategory
    {
        USE = 0,
        WEAPON,
        CLOTH,
        COLLECTION
    };

    public enum SerachSelect
    {
        NEW = 0,
        CATEGORY,
        ITEM_NAME,
        MARKET,             //アイテム情報の「相場」から来た場合
    }

    public enum SellType
    {
        NORMAL = 0,
        PREMIUM,
        PREMIUM_APPOINT,
    }

    public CompactDictionary<int, string> m_TextDict;

    public enum TEXT_KEY
    {
        SEL_TITLE = 0,
        SEL_SELL,
        SEL_BUY,
        SEL_RCV_TITLE,
        SEL_RCV_MSG_TIME,
        SEL_RCV_MSG_BAG_FULL,
        SEL_RCV_MSG_ALL_FULL,

        SC_TITLE,           //商品一覧
        SC_BAR_MSG,         //今出品中:3/15
        SC_SELL_NOW,        //出品中
        SC_SOLD_OUT,        //売却済
        SC_SELL_COMP_TITLE, //売却完了
        SC_SELL_COMP_MSG,   //売れました！

        SP_TITLE,           //商品選択
        SP_ITEMBAG,         //かばん
        SP_WAERHOUSE,       //整理ボックス

        SB_TITLE,           //アイテム購入
        SB_CATAEGORY,       //カテゴリ選択
        SB_WEIGHT,          //「重量」100%以下
        SB_FRAME_NUM,       //残りフレーム
        SB_CAT_ALL,         //すべての種別
        SB_CAT_USE,         //消耗品
        SB_CAT_EQUIP,       //その他
        SB_CAT_WEAPON,      //武器
        SB_CAT_ARMOR,       //防具
        SB_CAT_COLLECT,     //収集品
        SB_CAT_AVA_WEAPON,  //アヴァター武器
        SB_CAT_AVA_ARMOR,   //アヴァター防具
        SB_ERR_TITLE,
        SB_ERR_MSG,
        SB_NAME_BAG,        //かばんから探す
        SB_NAME_GARAGE,     //整理ボックスから探す
        SB_BAG_BUTTON_NAME,

        SM_TITLE,           //出品するアイテムを選択
        SM_PLEASE_TAP,      //アイテムを選択してください
        SM_OK,              //OK
        SM_COUNT,           //個数
        SM_SET_MONEY,       //希望価格
        SM_PASS_NAME,       //出品者名
        SM_PLEASE_TAP_PASS, //出品者名ボタン下に書いてある文章
        SM_RIGHT_TITLE,     //右のタイトル
        SM_MONEY_INPUT_MSG, //金額を入力してください

        SLC_TITLE,          //出品確認
        SLC_SET_MONEY,      //希望価格
        SLC_MSG_1_A,        //〇〇（があなたが出品)
        SLC_MSG_1_B,        //した〇〇を
        SLC_MSG_2,          //買いたい商人がいます
        SLC_OK,
        SLC_PASS_NAME,
        SCD_TITLE,          //出品中
        SCD_MSG,            //この商品ではありません。
        SCD_FAIL_TITLE,
        SCD_LOW_MONEY,      //通関費が所持金より、高くなります。
        SCD_FAIL_MSG,       //通関費は1印であり、〇〇も売り出しできません（インベントリに空きスペースが足りません）
        SCA_TITLE,          //出品内容変更
        SCA_SET_MONEY,
        SCA_MSG_1,
        SCA_MSG_2,
        SCA_OK,
        SCA_RETURN_TITLE,   //出品取り消し
        SCA_RETURN_SUCCESS,
        SCA_RETURN_WEARHOUOSE,
        SCA_RETURN_FULL_TITLE,
        SCA_RETURN_FULL_MSG,
        SCA_SELL_COMP_TITLE,//出品取り消し
        SCA_SELL_COMP_MSG,  //売却完了
        SCA_PASS_NAME,

        BCS_TITLE,          //相場情報検索
        BCS_NEW,            //新着
        BCS_CAT,            //カテゴリ
        BCS_NAME,           //名前
        BCS_MAIN_CAT,       //メインカテゴリ
        BCS_SUB_CAT,        //サブカテゴリ
        BCS_SEARCH,         //出品者名から探す
        BCS_USE,            //消耗品
        BCS_WEAPON,         //武器
        BCS_ARMOR,          //防具
        BCS_COLLECT,        //収集品
        BCS_HEAD,           //頭
        BCS_TOP,            //上半身
        BCS_BOTTOM,         //下半身
        BCS_ACCESSARY,      //アクセサリ
        BCS_ALL,            //すべて
        BCS_AVA_WEAPON,     //アヴァター武器
        BCS_AVA_ARMOR,      //アヴァター防具

        BL_TITLE_NEW,       //新着商品一覧
        BL_TITLE_CAT,       //カテゴリ商品一覧
        BL_TITLE_NAME,      //商品名検索一覧
        BL_UPDATE,
        BL_SORT,
        BL_NEW,
        BL_P_UP,
        BL_P_DOWN,
        BL_USE,
        BL_WEAPON,
        BL_ARMOR,
        BL_COLLECT,
        BL_AVA_WEAPON,      //アヴァター武器
        BL_AVA_ARMOR,       //アヴァター防具
        BL_HEAD,            //頭
        BL_TOP,             //上半身
        BL_BOTTOM,          //下半身
        BL_ACCE,            //アクセサリ
        BL_ALL,

        BC_TITLE,           //カテゴリ選択
        BC_USE,
        BC_WEAPON,
        BC_ARMOR,
        BC_COLLECT,

        BN_TITLE,           //商品名入力
        BN_MSG,             //アイテム名を入力してください
        BN_PLEASE_TOUCH,
        BN_SEARCH,

        BID_TITLE,          //商品詳細
        BID_SELLER,         //出品者
        BID_SET_MONEY,
        BID_BUY,            //購入する
        BID_DETAIL,         //アイテム説明
        BID_PREVIEW,
        BID_NONEQ,          //装備不可

        BD_TITLE,
        BD_MSG,
        BD_FAIL_TITLE,
        BD_FAIL_LOW_MONEY,
        BD_FAIL_END_SELL,
        BD_FAIL_BAG_FULL,
        BD_FAIL_FULL,

        BPI_TITLE,          //出品者の名前検索
        BPI_MSG,            //出品者の名前
        BPI_PLEASE_TAP,
        BPI_DIALOG_TITLE,   //出品者の名前の入力がありません
        BPI_DIALOG_MSG,
        BAR_ITEM_NONE,

        //共通
        BACK,
        CLOSE,
        CANCEL,
        OK,

        ITD_EQ_CAN_SEX,     //装備可能性別
        ITD_EQ_CAN_LV,      //装備可能レベル
        ITD_EQ_CAN_JOB,     //装備可能職
        ITD_KIND,           //種類
        ITD_WEAPON,         //武器
        ITD_ARMOR,          //防具
        ITD_HEAD,           //頭
        ITD_TOPS,           //胴
        ITD_BOTTOMS,        //足
        ITD_ACCESSARY,      //アクセサリ
        ITD_USE,            //消耗品
        ITD_COLLECT,        //収集品
        ITD_QUEST,          //クエスト
        ITD_AVATAR_WEAPON,
        ITD_AVATAR_ARMOR,   //アバター防具
        ITD_MAN,            //男
        ITD_WOMAN,          //女
        ITD_MAX_STACK,      //最大スタック数
        ITD_WEIGHT,         //重量
        ITD_EXP,            //経験値
        ITD_MAX_LV,         //最大Lv
    };

    /// <summary>
    /// Direct index by the enum's integer value. Every key is present because TextLoad adds one
    /// entry per TEXT_KEY name.
    /// </summary>
    public string GetText(TEXT_KEY key)
    {
        return m_TextDict[(int)key];
    }

    /// <summary>
    /// Instantiates the manager prefab from Resources. For an active prefab, Unity runs Awake
    /// during Instantiate, so inst is already set when this returns; Start and window creation
    /// follow on a later frame.
    /// </summary>
    public static StreetStallManager Create()
    {
        GameObject obj = (GameObject)Instantiate(Resources.Load("ui/StreetStall/StreetStallManager"));
        return obj.GetComponent<StreetStallManager>();
    }

    void TextLoad()
    {
        // Adds one entry per enum name using indices 0 to count-1. This matches the enum values
        // only because TEXT_KEY numbers its members contiguously from 0.
        m_TextDict = new CompactDictionary<int, string>();
        for (int i = 0; i < System.Enum.GetNames(typeof(TEXT_KEY)).Length; i++)
        {
            // Keys that are not overwritten by the assignments below keep this initial text.
            string text = "aa";
            m_TextDict.Add(i, text);
        }
        m_TextDict[(int)TEXT_KEY.SEL_TITLE] = StringTable.GetStringTable(StringTable.TableData.SEL_TITLE);
        m_TextDict[(int)TEXT_KEY.SEL_SELL] = StringTable.GetStringTable(StringTable.TableData.SEL_SELL);
        m_TextDict[(int)TEXT_KEY.SEL_BUY] = StringTable.GetStringTable(StringTable.TableData.SEL_BUY);
        m_TextDict[(int)TEXT_KEY.SEL_RCV_TITLE] = StringTable.GetStringTable(StringTable.TableData.SEL_RCV_TITLE);
        m_TextDict[(int)TEXT_KEY.SEL_RCV_MSG_TIME] = StringTable.GetStringTable(StringTable.TableData.SEL_RCV_MSG_TIME);
        m_TextDict[(int)TEXT_KEY.SEL_RCV_MSG_BAG_FULL] = StringTable.GetStringTable(StringTable.TableData.SEL_RCV_MSG_BAG_FULL);

        m_TextDict[(int)TEXT_KEY.SEL_RCV_MSG_ALL_FULL] = StringTable.GetStringTable(StringTable.TableData.SEL_RCV_MSG_ALL_FULL);
        m_TextDict[(int)TEXT_KEY.SC_TITLE] = StringTable.GetStringTable(StringTable.TableData.SC_TITLE);
        m_TextDict[(int)TEXT_KEY.SC_BAR_MSG] = StringTable.GetStringTable(StringTable.TableData.SC_BAR_MSG);
        m_TextDict[(int)TEXT_KEY.SC_SELL_NOW] = StringTable.GetStringTable(StringTable.TableData.SC_SELL_NOW);
        m_TextDict[(int)TEXT_KEY.SC_SOLD_OUT] = StringTable.GetStringTable(StringTable.TableData.SC_SOLD_OUT);
        m_TextDict[(int)TEXT_KEY.SC_SELL_COMP_TITLE] = StringTable.GetStringTable(StringTable.TableData.SC_SELL_COMP_TITLE);
        m_TextDict[(int)TEXT_KEY.SC_SELL_COMP_MSG] = StringTable.GetStringTable(StringTable.TableData.SC_SELL_COMP_MSG);
        m_TextDict[(int)TEXT_KEY.SP_TITLE] = StringTable.GetStringTable(StringTable.TableData.SP_TITLE);
        m_TextDict[(int)TEXT_KEY.SP_ITEMBAG] = StringTable.GetStringTable(StringTable.TableData.SP_ITEMBAG);
        m_TextDict[(int)TEXT_KEY.SP_WAERHOUSE] = StringTable.GetStringTable(StringTable.TableData.SP_WAERHOUSE);
        m_TextDict[(int)TEXT_KEY.SB_TITLE] = StringTable.GetStringTable(StringTable.TableData.SB_TITLE);
        m_TextDict[(int)TEXT_KEY.SB_CATAEGORY] = StringTable.GetStringTable(StringTable.TableData.SB_CATAEGORY);

        m_TextDict[(int)TEXT_KEY.SB_WEIGHT] = StringTable.GetStringTable(StringTable.TableData.SB_WEIGHT);

        m_TextDict[(int)TEXT_KEY.SB_FRAME_NUM] = StringTable.GetStringTable(StringTable.TableData.SB_FRAME_NUM);
        m_TextDict[(int)TEXT_KEY.SB_CAT_ALL] = StringTable.GetStringTable(StringTable.TableData.SB_CAT_ALL);
        m_TextDict[(int)TEXT_KEY.SB_CAT_USE] = StringTable.GetStringTable(StringTable.TableData.SB_CAT_USE);
        m_TextDict[(int)TEXT_KEY.SB_CAT_EQUIP] = StringTable.GetStringTable(StringTable.TableData.SB_CAT_EQUIP);
        // Some keys read another key's table entry. Here the weapon and armor category labels use
        // the ITD entries, and below SLC_PASS_NAME and SCA_PASS_NAME reuse SM_PASS_NAME.
        m_TextDict[(int)TEXT_KEY.SB_CAT_WEAPON] = StringTable.GetStringTable(StringTable.TableData.ITD_WEAPON);
        m_TextDict[(int)TEXT_KEY.SB_CAT_ARMOR] = StringTable.GetStringTable(StringTable.TableData.ITD_ARMOR);
        m_TextDict[(int)TEXT_KEY.SB_CAT_COLLECT] = StringTable.GetStringTable(StringTable.TableData.SB_CAT_COLLECT);
        m_TextDict[(int)TEXT_KEY.SB_CAT_AVA_WEAPON] = StringTable.GetStringTable(StringTable.TableData.SB_CAT_AVA_WEAPON);
        m_TextDict[(int)TEXT_KEY.SB_CAT_AVA_ARMOR] = StringTable.GetStringTable(StringTable.TableData.SB_CAT_AVA_ARMOR);
        m_TextDict[(int)TEXT_KEY.SB_ERR_TITLE] = StringTable.GetStringTable(StringTable.TableData.SB_ERR_TITLE);
        m_TextDict[(int)TEXT_KEY.SB_ERR_MSG] = StringTable.GetStringTable(StringTable.TableData.SB_ERR_MSG);
        m_TextDict[(int)TEXT_KEY.SB_NAME_BAG] = StringTable.GetStringTable(StringTable.TableData.SB_NAME_BAG);
        m_TextDict[(int)TEXT_KEY.SB_NAME_GARAGE] = StringTable.GetStringTable(StringTable.TableData.SB_NAME_GARAGE);
        m_TextDict[(int)TEXT_KEY.SB_BAG_BUTTON_NAME] = StringTable.GetStringTable(StringTable.TableData.SB_BAG_BUTTON_NAME);

        m_TextDict[(int)TEXT_KEY.SM_TITLE] = StringTable.GetStringTable(StringTable.TableData.SM_TITLE);
        m_TextDict[(int)TEXT_KEY.SM_PLEASE_TAP] = StringTable.GetStringTable(StringTable.TableData.SM_PLEASE_TAP);
        m_TextDict[(int)TEXT_KEY.SM_OK] = StringTable.GetStringTable(StringTable.TableData.SM_OK);
        m_TextDict[(int)TEXT_KEY.SM_COUNT] = StringTable.GetStringTable(StringTable.TableData.SM_COUNT);
        m_TextDict[(int)TEXT_KEY.SM_SET_MONEY] = StringTable.GetStringTable(StringTable.TableData.SM_SET_MONEY);

        m_TextDict[(int)TEXT_KEY.SM_PASS_NAME] = StringTable.GetStringTable(StringTable.TableData.SM_PASS_NAME);
        m_TextDict[(int)TEXT_KEY.SM_PLEASE_TAP_PASS] = StringTable.GetStringTable(StringTable.TableData.SM_PLEASE_TAP_PASS);
        m_TextDict[(int)TEXT_KEY.SM_RIGHT_TITLE] = StringTable.GetStringTable(StringTable.TableData.SM_RIGHT_TITLE);
        m_TextDict[(int)TEXT_KEY.SM_MONEY_INPUT_MSG] = StringTable.GetStringTable(StringTable.TableData.SM_MONEY_INPUT_MSG);
        m_TextDict[(int)TEXT_KEY.SLC_TITLE] = StringTable.GetStringTable(StringTable.TableData.SLC_TITLE);
        m_TextDict[(int)TEXT_KEY.SLC_SET_MONEY] = StringTable.GetStringTable(StringTable.TableData.SLC_SET_MONEY);
        m_TextDict[(int)TEXT_KEY.SLC_MSG_1_A] = StringTable.GetStringTable(StringTable.TableData.SLC_MSG_1_A);

        m_TextDict[(int)TEXT_KEY.SLC_MSG_2] = StringTable.GetStringTable(StringTable.TableData.SLC_MSG_2);
        m_TextDict[(int)TEXT_KEY.SLC_OK] = StringTable.GetStringTable(StringTable.TableData.SLC_OK);
        m_TextDict[(int)TEXT_KEY.SLC_PASS_NAME] = StringTable.GetStringTable(StringTable.TableData.SM_PASS_NAME);
        m_TextDict[(int)TEXT_KEY.SCD_TITLE] = StringTable.GetStringTable(StringTable.TableData.SCD_TITLE);
        m_TextDict[(int)TEXT_KEY.SCD_MSG] = StringTable.GetStringTable(StringTable.TableData.SCD_MSG);
        m_TextDict[(int)TEXT_KEY.SCD_FAIL_TITLE] = StringTable.GetStringTable(StringTable.TableData.SCD_FAIL_TITLE);
        m_TextDict[(int)TEXT_KEY.SCD_LOW_MONEY] = StringTable.GetStringTable(StringTable.TableData.SCD_LOW_MONEY);
        m_TextDict[(int)TEXT_KEY.SCD_FAIL_MSG] = StringTable.GetStringTable(StringTable.TableData.SCD_FAIL_MSG);
        m_TextDict[(int)TEXT_KEY.SCA_TITLE] = StringTable.GetStringTable(StringTable.TableData.SCA_TITLE);
        m_TextDict[(int)TEXT_KEY.SCA_SET_MONEY] = StringTable.GetStringTable(StringTable.TableData.SCA_SET_MONEY);

        m_TextDict[(int)TEXT_KEY.SCA_MSG_1] = StringTable.GetStringTable(StringTable.TableData.SCA_MSG_1);
        m_TextDict[(int)TEXT_KEY.SCA_MSG_2] = StringTable.GetStringTable(StringTable.TableData.SCA_MSG_2);
        m_TextDict[(int)TEXT_KEY.SCA_OK] = StringTable.GetStringTable(StringTable.TableData.SCA_OK);
        m_TextDict[(int)TEXT_KEY.SCA_RETURN_TITLE] = StringTable.GetStringTable(StringTable.TableData.SCA_RETURN_TITLE);
        m_TextDict[(int)TEXT_KEY.SCA_RETURN_SUCCESS] = StringTable.GetStringTable(StringTable.TableData.SCA_RETURN_SUCCESS);
        m_TextDict[(int)TEXT_KEY.SCA_RETURN_WEARHOUOSE] = StringTable.GetStringTable(StringTable.TableData.SCA_RETURN_WEARHOUOSE);
        m_TextDict[(int)TEXT_KEY.SCA_RETURN_FULL_TITLE] = StringTable.GetStringTable(StringTable.TableData.SCA_RETURN_FULL_TITLE);
        m_TextDict[(int)TEXT_KEY.SCA_RETURN_FULL_MSG] = StringTable.GetStringTable(StringTable.TableData.SCA_RETURN_FULL_MSG);
        m_TextDict[(int)TEXT_KEY.SCA_SELL_COMP_TITLE] = StringTable.GetStringTable(StringTable.TableData.SCA_SELL_COMP_TITLE);

        m_TextDict[(int)TEXT_KEY.SCA_SELL_COMP_MSG] = StringTable.GetStringTable(StringTable.TableData.SCA_SELL_COMP_MSG);
        m_TextDict[(int)TEXT_KEY.SCA_PASS_NAME] = StringTable.GetStringTable(StringTable.TableData.SM_PASS_NAME);

        m_TextDict[(int)TEXT_KEY.BCS_TITLE] = StringTable.GetStringTable(StringTable.TableData.BCS_TITLE);
        m_TextDict[(int)TEXT_KEY.BCS_NEW] = StringTable.GetStringTable(StringTable.TableData.BCS_NEW);
        m_TextDict[(int)TEXT_KEY.BCS_CAT] = StringTable.GetStringTable(StringTable.TableData.BCS_CAT);
        m_TextDict[(int)TEXT_KEY.BCS_NAME] = StringTable.GetStringTable(StringTable.TableData.BCS_NAME);

        m_TextDict[(int)TEXT_KEY.BCS_MAIN_CAT] = StringTable.GetStringTable(StringTable.TableData.BCS_MAIN_CAT);
        m_TextDict[(int)TEXT_KEY.BCS_SUB_CAT] = StringTable.GetStringTable(StringTable.TableData.BCS_SUB_CAT);

        m_TextDict[(int)TEXT_KEY.BCS_SEARCH] = StringTable.GetStringTable(StringTable.TableData.BCS_SEARCH);
        m_TextDict[(int)TEXT_KEY.BCS_USE] = StringTable.GetStringTable(StringTable.TableData.BCS_USE);
        m_TextDict[(int)TEXT_KEY.BCS_WEAPON] = StringTable.GetStringTable(StringTable.TableData.BCS_WEAPON);
        m_TextDict[(int)TEXT_KEY.BCS_ARMOR] = StringTable.GetStringTable(StringTable.TableData.BCS_ARMOR);
        m_TextDict[(int)TEXT_KEY.BCS_COLLECT] = StringTable.GetStringTable(StringTable.TableData.BCS_COLLECT);
        m_TextDict[(int)TEXT_KEY.BCS_HEAD] = StringTable.GetStringTable(StringTable.TableData.BCS_HEAD);
        m_TextDict[(int)TEXT_KEY.BCS_TOP] = StringTable.GetStringTable(StringTable.TableData.BCS_TOP);
        m_TextDict[(int)TEXT_KEY.BCS_BOTTOM] = StringTable.GetStringTable(StringTable.TableData.BCS_BOTTOM);
        m_TextDict[(int)TEXT_KEY.BCS_ACCESSARY] = StringTable.GetStringTable(StringTable.TableData.BCS_ACCESSARY);
        m_TextDict[(int)TEXT_KEY.BCS_ALL] = StringTable.GetStringTable(StringTable.TableData.BCS_ALL);
        m_TextDict[(int)TEXT_KEY.BCS_AVA_WEAPON] = StringTable.GetStringTable(StringTable.TableData.BCS_AVA_WEAPON);
        m_TextDict[(int)TEXT_KEY.BCS_AVA_ARMOR] = StringTable.GetStringTable(StringTable.TableData.BCS_AVA_ARMOR);
        m_TextDict[(int)TEXT_KEY.BL_TITLE_NEW] = StringTable.GetStringTable(StringTable.TableData.BL_TITLE_NEW);
        m_TextDict[(int)TEXT_KEY.BL_TITLE_CAT] = StringTable.GetStringTable(StringTable.TableData.BL_TITLE_CAT);
        m_TextDict[(int)TEXT_KEY.BL_TITLE_NAME] = StringTable.GetStringTable(StringTable.TableData.BL_TITLE_NAME);
        m_TextDict[(int)TEXT_KEY.BL_UPDATE] = StringTable.GetStringTable(StringTable.TableData.BL_UPDATE);
        m_TextDict[(int)TEXT_KEY.BL_SORT] = StringTable.GetStringTable(StringTable.TableData.BL_SORT);
        m_TextDict[(int)TEXT_KEY.BL_NEW] = StringTable.GetStringTable(StringTable.TableData.BL_NEW);
        m_TextDict[(int)TEXT_KEY.BL_P_UP] = StringTable.GetStringTable(StringTable.TableData.BL_P_UP);
        m_TextDict[(int)TEXT_KEY.BL_P_DOWN] = StringTable.GetStringTable(StringTable.TableData.BL_P_DOWN);
        m_TextDict[(int)TEXT_KEY.BL_USE] = StringTable.GetStringTable(StringTable.TableData.BL_USE);
        m_TextDict[(int)TEXT_KEY.BL_WEAPON] = StringTable.GetStringTable(StringTable.TableData.BL_WEAPON);
        // Several BL list labels (armor, avatar weapon and armor, head, top, bottom, all) reuse
        // the BCS search labels, so changing one of those table entries changes both screens.
        m_TextDict[(int)TEXT_KEY.BL_ARMOR] = StringTable.GetStringTable(StringTable.TableData.BCS_ARMOR);
        m_TextDict[(int)TEXT_KEY.BL_COLLECT] = StringTable.GetStringTable(StringTable.TableData.BL_COLLECT);
        m_TextDict[(int)TEXT_KEY.BL_AVA_WEAPON] = StringTable.GetStringTable(StringTable.TableData.BCS_AVA_WEAPON);
        m_TextDict[(int)TEXT_KEY.BL_AVA_ARMOR] = StringTable.GetStringTable(StringTable.TableData.BCS_AVA_ARMOR);
        m_TextDict[(int)TEXT_KEY.BL_HEAD] = StringTable.GetStringTable(StringTable.TableData.BCS_HEAD);
        m_TextDict[(int)TEXT_KEY.BL_TOP] = StringTable.GetStringTable(StringTable.TableData.BCS_TOP);
        m_TextDict[(int)TEXT_KEY.BL_BOTTOM] = StringTable.GetStringTable(StringTable.TableData.BCS_BOTTOM);
        m_TextDict[(int)TEXT_KEY.BL_ALL] = StringTable.GetStringTable(StringTable.TableData.BCS_ALL);
        m_TextDict[(int)TEXT_KEY.BC_TITLE] = StringTable.GetStringTable(StringTable.TableData.BC_TITLE);
        m_TextDict[(int)TEXT_KEY.BC_USE] = StringTable.GetStringTable(StringTable.TableData.BC_USE);
        m_TextDict[(int)TEXT_KEY.BC_WEAPON] = StringTable.GetStringTable(StringTable.TableData.BC_WEAPON);
        m_TextDict[(int)TEXT_KEY.BC_ARMOR] = StringTable.GetStringTable(StringTable.TableData.BC_ARMOR);
        m_TextDict[(int)TEXT_KEY.BN_TITLE] = StringTable.GetStringTable(StringTable.TableData.BN_TITLE);
        m_TextDict[(int)TEXT_KEY.BN_MSG] = StringTable.GetStringTable(StringTable.TableData.BN_MSG);
        m_TextDict[(int)TEXT_KEY.BN_PLEASE_TOUCH] = StringTable.GetStringTable(StringTable.TableData.BN_PLEASE_TOUCH);
        m_TextDict[(int)TEXT_KEY.BN_SEARCH] = StringTable.GetStringTable(StringTable.TableData.BN_SEARCH);

        m_TextDict[(int)TEXT_KEY.BID_TITLE] = StringTable.GetStringTable(StringTable.TableData.BID_TITLE);
        m_TextDict[(int)TEXT_KEY.BID_SELLER] = StringTable.GetStringTable(StringTable.TableData.BID_SELLER);
        m_TextDict[(int)TEXT_KEY.BID_SET_MONEY] = StringTable.GetStringTable(StringTable.TableData.BID_SET_MONEY);
        m_TextDict[(int)TEXT_KEY.BID_BUY] = StringTable.GetStringTable(StringTable.TableData.BID_BUY);
        m_TextDict[(int)TEXT_KEY.BID_DETAIL] = StringTable.GetStringTable(StringTable.TableData.BID_DETAIL);

        m_TextDict[(int)TEXT_KEY.BID_PREVIEW] = StringTable.GetStringTable(StringTable.TableData.BID_PREVIEW);
        m_TextDict[(int)TEXT_KEY.BID_NONEQ] = StringTable.GetStringTable(StringTable.TableData.BID_NONEQ);

        m_TextDict[(int)TEXT_KEY.BD_TITLE] = StringTable.GetStringTable(StringTable.TableData.BD_TITLE);
        m_TextDict[(int)TEXT_KEY.BD_MSG] = StringTable.GetStringTable(StringTable.TableData.BD_MSG);
        m_TextDict[(int)TEXT_KEY.BD_FAIL_TITLE] = StringTable.GetStringTable(StringTable.TableData.BD_FAIL_TITLE);
        m_TextDict[(int)TEXT_KEY.BD_FAIL_LOW_MONEY] = StringTable.GetStringTable(StringTable.TableData.BD_FAIL_LOW_MONEY);
        m_TextDict[(int)TEXT_KEY.BD_FAIL_END_SELL] = StringTable.GetStringTable(StringTable.TableData.BD_FAIL_END_SELL);
        m_TextDict[(int)TEXT_KEY.BD_FAIL_BAG_FULL] = StringTable.GetStringTable(StringTable.TableData.BD_FAIL_BAG_FULL);
        m_TextDict[(int)TEXT_KEY.BD_FAIL_FULL] = StringTable.GetStringTable(StringTable.TableData.BD_FAIL_FULL);

        m_TextDict[(int)TEXT_KEY.BPI_TITLE] = StringTable.GetStringTable(StringTable.TableData.BPI_TITLE);
        m_TextDict[(int)TEXT_KEY.BPI_MSG] = StringTable.GetStringTable(StringTable.TableData.BPI_MSG);
        m_TextDict[(int)TEXT_KEY.BPI_PLEASE_TAP] = StringTable.GetStringTable(StringTable.TableData.BPI_PLEASE_TAP);
        m_TextDict[(int)TEXT_KEY.BPI_DIALOG_TITLE] = StringTable.GetStringTable(StringTable.TableData.BPI_DIALOG_TITLE);

        m_TextDict[(int)TEXT_KEY.BPI_DIALOG_MSG] = StringTable.GetStringTable(StringTable.TableData.BPI_DIALOG_MSG);
        m_TextDict[(int)TEXT_KEY.BAR_ITEM_NONE] = StringTable.GetStringTable(StringTable.TableData.BAR_ITEM_NONE);

        m_TextDict[(int)TEXT_KEY.BACK] = StringTable.GetStringTable(StringTable.TableData.BACK);
        m_TextDict[(int)TEXT_KEY.OK] = StringTable.GetStringTable(StringTable.TableData.OK);
        m_TextDict[(int)TEXT_KEY.CANCEL] = StringTable.GetStringTable(StringTable.TableData.CANCEL);
        m_TextDict[(int)TEXT_KEY.CLOSE] = StringTable.GetStringTable(StringTable.TableData.CLOSE);

        m_TextDict[(int)TEXT_KEY.ITD_WEAPON] = StringTable.GetStringTable(StringTable.TableData.ITD_WEAPON);
        m_TextDict[(int)TEXT_KEY.ITD_ARMOR] = StringTable.GetStringTable(StringTable.TableData.ITD_ARMOR);
        m_TextDict[(int)TEXT_KEY.ITD_KIND] = StringTable.GetStringTable(StringTable.TableData.ITD_KIND);
        m_TextDict[(int)TEXT_KEY.ITD_USE] = StringTable.GetStringTable(StringTable.TableData.ITD_USE);
        m_TextDict[(int)TEXT_KEY.ITD_COLLECT] = StringTable.GetStringTable(StringTable.TableData.ITD_COLLECT);
        m_TextDict[(int)TEXT_KEY.ITD_QUEST] = StringTable.GetStringTable(StringTable.TableData.ITD_QUEST);
        m_TextDict[(int)TEXT_KEY.ITD_AVATAR_WEAPON] = StringTable.GetStringTable(StringTable.TableData.ITD_AVATAR_WEAPON);
        m_TextDict[(int)TEXT_KEY.ITD_AVATAR_ARMOR] = StringTable.GetStringTable(StringTable.TableData.ITD_AVATAR_ARMOR);
        m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_JOB] = StringTable.GetStringTable(StringTable.TableData.ITD_EQ_CAN_JOB);
        m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_LV] = StringTable.GetStringTable(StringTable.TableData.ITD_EQ_CAN_LV);
        m_TextDict[(int)TEXT_KEY.ITD_EQ_CAN_SEX] = StringTable.GetStringTable(StringTable.TableData.ITD_EQ_CAN_SEX);
        m_TextDict[(int)TEXT_KEY.ITD_MAN] = StringTable.GetStringTable(StringTable.TableData.ITD_MAN);
        m_TextDict[(int)TEXT_KEY.ITD_WOMAN] = StringTable.GetStringTable(StringTable.TableData.ITD_WOMAN);
        m_TextDict[(int)TEXT_KEY.ITD_WEIGHT] = StringTable.GetStringTable(StringTable.TableData.ITD_WEIGHT);
        m_TextDict[(int)TEXT_KEY.ITD_MAX_STACK] = StringTable.GetStringTable(StringTable.TableData.ITD_MAX_STACK);
        m_TextDict[(int)TEXT_KEY.ITD_HEAD] = StringTable.GetStringTable(StringTable.TableData.ITD_HEAD);
        m_TextDict[(int)TEXT_KEY.ITD_TOPS] = StringTable.GetStringTable(StringTable.TableData.ITD_TOPS);
        m_TextDict[(int)TEXT_KEY.ITD_BOTTOMS] = StringTable.GetStringTable(StringTable.TableData.ITD_BOTTOMS);
        m_TextDict[(int)TEXT_KEY.ITD_ACCESSARY] = StringTable.GetStringTable(StringTable.TableData.ITD_ACCESSARY);
        m_TextDict[(int)TEXT_KEY.ITD_EXP] = StringTable.GetStringTable(StringTable.TableData.ITD_EXP);
        m_TextDict[(int)TEXT_KEY.ITD_MAX_LV] = StringTable.GetStringTable(StringTable.TableData.ITD_MAX_LV);
    }

    public bool IsLevelLimit
    {
        get { return m_isLevelLimit; }
    }

    public int? PremiumTicketItemNo
    {
        get { return m_PremiumTicketItemNo; }
    }

    public int PremiumTicketCount
    {
        get { return m_PremiumTicketCount; }
    }

    public long? PremiumTicketUID
    {
        get { return m_PremiumTicketUID; }
    }

    public InventoryListResponsePacket.Bag? PremiumTicket_Bag
    {
        get { return m_PremiumTicket_Bag; }
    }

    public InventoryListResponsePacket.Bag? PremiumTicket_Garage
    {
        get { return m_PremiumTicket_Garage; }
    }

    public bool IgnoreNeedTicketItem { get; set; }

    public bool IgnoreSettingPassword { get; set; }

    /// <summary>
    /// 初期設定
    /// </summary>
    void Awake()
    {
        // The collections are created before anything fills them. TextLoad runs here so GetText
        // works before any window is built in Start.
        m_BlackList = new List<int>();
        m_CommissionDic = new SortedDictionary<int, int>();
        TextLoad();
        // Hides the main UI while the stall is open; AllClose sets it visible again.
        UIManager.MainUIVisible = false;

        inst = this;

        m_CompareItem = 0;
        m_SearchItemName = "";
        m_CheckMarketItemNo = 0;

        var iter = BlackListManager.BlackList.GetEnumerator();
        while (iter.MoveNext())
        {
            // Each enumerated entry is cast to BlackListElement, and only its character number is
            // kept.
            m_BlackList.Add(((BlackListElement)iter.Current).charactor_no);
        }

        m_PremiumTicketItemNo = null;
        var ele = GlobalResources.instance.constData.Find(GameConstants.PREMIUM_TICKET_ITEM_NO);
        if (ele != null) {
            // The first value of the premium ticket constant is parsed as the ticket's item
            // number. A non-numeric value makes int.Parse throw here and stops Awake.
            m_PremiumTicketItemNo = int.Parse(ele.value[0]);
        }

        // Must run after m_CommissionDic is created above, because it adds rows directly to that
        // dictionary.
        CreateCommissionDic();

        // Starts every session with the ticket requirement enforced. IgnoreSettingPassword is not
        // set here and keeps its default of false.
        IgnoreNeedTicketItem = false;
    }

    /// <summary>
    /// 通関費辞書を作成する
    /// </summary>
    void CreateCommissionDic() {
        // First gathers every const element named for the commission table, then parses them in a
        // second pass.
        var commissionDataList = new List<ConstElement>();

        foreach (var element in GlobalResources.instance.constData.elements) {
            if (element.const_name == CommissionDataName) {
                commissionDataList.Add(element);
            }
        }

        foreach (var element in commissionDataList) {
            // value[1] is the price ceiling and value[2] the percent. Two rows with the same
            // ceiling make Add throw ArgumentException, and non-numeric text makes int.Parse
            // throw.
            var price = int.Parse(element.value[1]);
            var per = int.Parse(element.value[2]);

            m_CommissionDic.Add(price, per);
        }
    }

    IEnumerator Start()
    {
        // A single connect dialog covers both server waits below and is removed once after the
        // second wait.
        CommonUtilBase.CreateConnectDialog();

        AuctionDisplayInfo[] myItem = null;
        // The callback stores the player's own current listings. They are later used only to
        // decide whether a level-limited player may still open the stall.
        yield return CommonApi.AuctionDisplayListByOwnStart_WaitDialog((AuctionDisplayInfo[] obj) =>
        {
            myItem = obj;
        }, ConnectCancelAction);

        // If the cancel action ran during the wait, AllClose has already destroyed everything and
        // cleared inst, so the coroutine stops.
        if (inst == null) yield break;

        m_isLevelLimit = false;

        int limitLv;
        // Reads the minimum stall level from the constants table, falling back to 10 when the
        // constant is missing.
        ConstElement ele = GlobalResources.instance.constData.Find(GameConstants.STALL_ABLE_LEVEL);
        if (ele != null) {
            limitLv = int.Parse(ele.value[0]);
        } else {
            limitLv = 10;
        }
        yield return CommonApi.GetCharaStatusStart_WaitDialog((ChrStatResponsePacket obj) =>
        {
            // Refreshes the shared player status with the same response before the level test.
            PlayerController.inst.playerStatus.UpdateStatus(obj);
            // Example with limitLv 10: base level 8 with 0 reincarnations sets the limit; base
            // level 8 with 1 reincarnation does not; base level 10 does not.
            if (obj.inBaseLv < limitLv && obj.inReincarnationCount <= 0)
            {
                m_isLevelLimit = true;
            }
        }, ConnectCancelAction);

        CommonUtilBase.DeleteConnectDialog();

        if (inst == null) yield break;

        // A level-limited player with no active listings has nothing to do, so the manager is
        // destroyed without building windows. With one or more listings, the player still gets the
        // listing screen so those listings can be checked.
        if (myItem.Length == 0 && m_isLevelLimit)
        {
            inst = null;
            Destroy(gameObject);
            yield break;
        }

        CreateWindow();
        yield break;
    }

    /// <summary>
    /// UI作成
    /// </summary>
    void CreateWindow()
    {
        //各ウインドウをインスタンス
        //メイン選択画面作成
        m_SelectObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/StreetStall/StStallSelectWindow");
        m_SelectCom = m_SelectObj.GetComponent<StStallSelectWindow>();
        if (!m_isLevelLimit)
        {
            m_NowWindow = m_SelectObj;
        }
        else
        {
            // A level-limited player may not use the select menu, so it is hidden and never
            // becomes m_NowWindow here.
            CommonUtilBase.SetActiveRecursively(m_SelectCom.gameObject, false);
        }

        //商品選択画面作成
        m_SellItemCheckObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/StreetStall/StStallSellCheckWindow");
        m_SellItemCheckCom = m_SellItemCheckObj.GetComponent<StStallSellCheckWindow>();

        //出品アイテム選択画面作成 (かばん・倉庫)
        m_SellItemSelectObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/StreetStall/StStallSellSelectWindow");
        m_SellItemSelectCom = m_SellItemSelectObj.GetComponent<StStallSellSelectWindow>();
        m_SellItemSelectObj.gameObject.SetActive(false);

        //出品情報入力
        m_SellInputObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/StreetStall/StStallSellInputWindow");
        m_SellInputCom = m_SellInputObj.GetComponent<StStallInputWindow>();
        m_SellInputObj.gameObject.SetActive(false);

        //出品確認
        m_SellConfirmObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/StreetStall/StStallSellConfirmWindow");
        // The confirm and the cancel windows come from the same prefab. Each one gets a different
        // behaviour added with AddComponent instead of fetched with GetComponent.
        m_SellConfirmCom = m_SellConfirmObj.AddComponent<StStallSellConfirmWindow>();
        m_SellConfirmCom.gameObject.SetActive(false);

        //出品キャンセル確認
        m_SellCancelObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/StreetStall/StStallSellConfirmWindow");
        m_SellCancelCom = m_SellCancelObj.AddComponent<StStallSellCancelWindow>();
        m_SellCancelObj.gameObject.SetActive(false);

        //出品時の出品タイプ選択(通常、高級)
        m_SellTypeSelectObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/StreetStall/StStallSellTypeSelectWindow");
        m_SellTypeSelectCom = m_SellTypeSelectObj.GetComponent<StStallSellTypeSelectWindow>();
        m_SellTypeSelectObj.gameObject.SetActive(false);

        //購入時の種類ごとの検索画面
        m_BuySearchSelectObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/StreetStall/StStallBuySearchSelectWindow");
        // The buy search select, category select and name input windows keep only their
        // GameObjects; no component reference is held for them.
        m_BuySearchSelectObj.gameObject.SetActive(false);

        m_CategorySelectObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/StreetStall/StStallCategorySelectWindow");
        m_CategorySelectObj.gameObject.SetActive(false);

        m_NameInputObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/StreetStall/StStallNameInputWindow");
        m_NameInputObj.gameObject.SetActive(false);

        //購入時の検索後のアイテム情報のウインドウ
        m_BuySearchWindowObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/StreetStall/StStallBuySearchPageWindow");
        m_BuySearchWindowCom = m_BuySearchWindowObj.GetComponent<StStallBuySearchPageWindow>();
        m_BuySearchWindowObj.gameObject.SetActive(false);

        //購入時の選択したアイテムの詳細ウインドウ
        m_BuyDetailWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/StreetStall/StStallBuyDetailWindow").GetComponent<StStallBuyDetailWindow>();
        m_BuyDetailWindow.gameObject.SetActive(false);
        CommonApiBase.AddDeleteUIObject(m_BuyDetailWindow.gameObject);
        // For a level-limited player the sell check list is the starting window and is initialized
        // immediately; otherwise it stays hidden until ChangeSellCheckItem.
        if (m_isLevelLimit)
        {
            m_NowWindow = m_SellItemCheckCom.gameObject;
            StartCoroutine(m_SellItemCheckCom.Init());
        }
        else
        {
            m_SellItemCheckObj.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 全てのウインドウを閉じて終了する
    /// </summary>
    public void AllClose()
    {
        // Tears down in one pass: main UI shown again, every window destroyed, inst cleared, then
        // the manager itself. The detail window is null-checked because its GameObject is reached
        // through the component reference.
        UIManager.MainUIVisible = true;
        Destroy(m_SellInputObj);
        Destroy(m_SellItemSelectObj);
        Destroy(m_SelectObj);
        Destroy(m_SellItemCheckObj);
        Destroy(m_SellConfirmObj);
        Destroy(m_SellCancelObj);
        Destroy(m_SellTypeSelectObj);
        Destroy(m_BuySearchSelectObj);
        Destroy(m_CategorySelectObj);
        Destroy(m_NameInputObj);
        Destroy(m_BuySearchWindowObj);
        if (m_BuyDetailWindow != null)
        {
            Destroy(m_BuyDetailWindow.gameObject);
        }
        inst = null;
        Destroy(gameObject);
    }

    /// <summary>
    /// 商品一覧へ
    /// </summary>
    public void ChangeSellCheckItem()
    {
        // Each Change method follows the same order: hide the current window, show the target,
        // initialize it, then record it. Recording last matters because the hide step reads the
        // previous m_NowWindow.
        m_NowWindow.gameObject.SetActive(false);
        m_SellItemCheckObj.gameObject.SetActive(true);
        // Init runs as a coroutine, so the list may appear before its contents finish loading.
        StartCoroutine(m_SellItemCheckCom.Init());
        m_NowWindow = m_SellItemCheckObj;
    }


    /// <summary>
    /// 出品タイプ選択へ
    /// </summary>
    public void ChangeSellTypeSelect()
    {
        m_NowWindow.gameObject.SetActive(false);
        m_SellTypeSelectObj.gameObject.SetActive(true);
        m_SellTypeSelectCom.Init();
        m_NowWindow = m_SellTypeSelectObj;
    }    

    /// <summary>
    /// 売買選択へ
    /// </summary>
    public void ChangeFirstSelect()
    {
        m_NowWindow.gameObject.SetActive(false);
        m_SelectObj.gameObject.SetActive(true);
        m_NowWindow = m_SelectObj;
    }

    /// <summary>
    /// 商品選択へ
    /// </summary>
    public void ChangeSellSelect(bool isInit)
    {
        m_NowWindow.gameObject.SetActive(false);
        m_SellItemSelectObj.gameObject.SetActive(true);
        // true reruns the full Init coroutine. false keeps the current selection and only
        // refreshes the bar and resets focus, which suits returning from a later sell step.
        if (isInit == true)
        {
            StartCoroutine(m_SellItemSelectCom.Init());
        }
        else
        {
            m_SellItemSelectCom.UpdateBar();
            m_SellItemSelectCom.FocusReset();
        }
        m_NowWindow = m_SellItemSelectObj;
    }

    /// <summary>
    /// 出品入力へ
    /// </summary>
    public void ChangeSellInput(bool isBack, InventoryListResponsePacket.Bag bag)
    {
        m_NowWindow.gameObject.SetActive(false);
        m_SellInputObj.gameObject.SetActive(true);
        // Passes on whether this is a back navigation, together with the chosen stack, so the
        // input window can decide how to fill itself.
        m_SellInputCom.Init(isBack,bag);
        m_NowWindow = m_SellInputObj;
    }

    /// <summary>
    /// マーケット（出品画面からマーケットを見てシーンの飛ばし合いをしないように出来る限りウインドウを残しておく）
    /// </summary>
    public void ChangeMarket(int itemID)
    {
        // Puts the shared search state into market mode for itemID and switches both buy windows
        // to market mode before they are shown and initialized.
        m_NowBuySearch = SerachSelect.MARKET;
        m_CheckMarketItemNo = itemID;
        m_BuySearchWindowCom.ChangeCheckMarketMode();
        m_BuyDetailWindow.ChangeCheckMarketMode();
        m_NowWindow.gameObject.SetActive(false);
        m_BuySearchWindowObj.gameObject.SetActive(true);
        m_BuyDetailWindow.gameObject.SetActive(true);
        // When coming from a window with this name, the list is redrawn without a new fetch; from
        // any other window, Init runs in full.
        if (m_NowWindow.name != "StStallBuyConfirmWindow")
        {
            m_BuySearchWindowCom.Init();
        }
        else
        {
            m_BuySearchWindowCom.NoUpdateListInit();
        }
        m_NowWindow = m_BuySearchWindowObj;

    }

    /// <summary>
    /// 相場（出品画面からマーケットを見てシーンの飛ばし合いをしないように出来る限りウインドウを残しておく）
    /// </summary>
    public void ChangeMarketToSellInput()
    {
        // Shows the sell input again without calling Init, so what the player entered before
        // opening the market is kept. The buy windows then return to normal mode for later buy
        // searches.
        m_NowWindow.gameObject.SetActive(false);
        m_SellInputObj.gameObject.SetActive(true);
        m_NowWindow = m_SellInputObj;
        m_BuySearchWindowCom.ChangeNormalMode();
        m_BuyDetailWindow.ChangeNormalMode();
    }

    /// <summary>
    /// 出品確認へ
    /// </summary>
    public void ChangeSellConfirm(string pass, InventoryListResponsePacket.Bag bag, int price)
    {
        m_NowWindow.gameObject.SetActive(false);
        m_SellConfirmObj.gameObject.SetActive(true);
        // The seller name, the chosen stack and the price travel straight into the confirm window;
        // nothing is stored on the manager.
        m_SellConfirmCom.Init(pass, bag, price);
        m_NowWindow = m_SellConfirmObj;
    }

    /// <summary>
    /// 出品キャンセル確認へ
    /// </summary>
    public void ChangeSellCancel(AuctionDisplayInfo auc_info)
    {
        m_NowWindow.gameObject.SetActive(false);
        m_SellCancelObj.gameObject.SetActive(true);
        // Hands the selected listing to the cancel window, which was built from the same prefab as
        // the confirm window.
        m_SellCancelCom.Init(auc_info);
        m_NowWindow = m_SellCancelObj;
    }

    /// <summary>
    /// 購入する商品を注視にするか、種類から探すか、から探すか
    /// </summary>
    public void ChangeBuySearchSelect()
    {
        m_NowWindow.gameObject.SetActive(false);
        m_BuySearchSelectObj.gameObject.SetActive(true);
        m_NowWindow = m_BuySearchSelectObj;
    }


    /// <summary>
    /// 購入する商品の種類を選ぶ
    /// </summary>
    public void ChangeCategorySelect()
    {
        // Same switch pattern, but the category select window has no component to initialize.
        m_NowWindow.SetActive(false);
        m_CategorySelectObj.SetActive(true);
        m_NowWindow = m_CategorySelectObj;
    }

    /// <summary>
    ///購入する商品の名前を選ぶ
    /// </summary>
    public void ChangeNameInput()
    {
        m_NowWindow.gameObject.SetActive(false);
        m_NameInputObj.gameObject.SetActive(true);
        m_NowWindow = m_NameInputObj;
    }

    /// <summary>
    /// 購入商品一覧へ
    /// </summary>
    public void ChangeBuySearch(bool isUpdateList)
    {
        // The buy search page and the detail window are shown together. As in ChangeMarket,
        // whether the list is fetched again depends on the previous window's name, not on the
        // argument.
        m_NowWindow.gameObject.SetActive(false);
        m_BuySearchWindowObj.gameObject.SetActive(true);
        m_BuyDetailWindow.gameObject.SetActive(true);
        if (m_NowWindow.name != "StStallBuyConfirmWindow")
        {
            m_BuySearchWindowCom.Init();
        }
        else
        {
            m_BuySearchWindowCom.NoUpdateListInit();
        }
        m_NowWindow = m_BuySearchWindowObj;

    }

    /// <summary>
    /// Returns the Coroutine handle so a caller can yield on it and wait until the detail window
    /// has loaded the listing.
    /// </summary>
    public UnityEngine.Coroutine InitBuyDetatil(AuctionDisplayInfo auc_item)
    {
        return StartCoroutine(m_BuyDetailWindow.Init(auc_item));
    }

    public void BuyDetailItemNone()
    {
        m_BuyDetailWindow.ItemNone();
    }

    public void BuyDetailVisible(bool isVisible)
    {
        // Null-checked so the call does nothing once the detail window has been destroyed, because
        // Unity treats destroyed objects as null.
        if (m_BuyDetailWindow != null) {
            m_BuyDetailWindow.gameObject.SetActive(isVisible);
        }
    }
    

    /// <summary>
    /// マーケット、検索画面をですのアクティブフラグ
    /// </summary>
    /// <param name="isVisible"></param>
    public void BuyWindowVisible(bool isVisible)
    {
        // Toggles the search page and the detail panel together; each is null-checked for the same
        // reason as BuyDetailVisible.
        if (m_BuySearchWindowObj != null) {
            m_BuySearchWindowObj.SetActive(isVisible);
        }
        BuyDetailVisible(isVisible);
    }
    public void ChangeBuyBackKeyFlag(bool isFlag)
    {
    }

    public IEnumerator LoadPremiumTicketCount()
    {
        // Count and UID are cleared before the lookups, so a failed or empty inventory leaves 0
        // and null.
        m_PremiumTicketCount = 0;
        m_PremiumTicketUID = null;

        if (PremiumTicketItemNo.HasValue) {
            // Scans the bag first. Example: two unlocked ticket stacks of 3 and 1 in the bag and
            // one of 5 in the garage give a count of 9, with the UID taken from the first bag
            // stack.
            yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket obj) => {
                foreach (var bag in obj.inBag) {
                    // Locked stacks are skipped, so they neither add to the count nor supply a
                    // UID.
                    if (PremiumTicketItemNo.Value == bag.itemNo && !bag.locked) {
                        m_PremiumTicketCount += bag.itemCount;
                        if (!m_PremiumTicketUID.HasValue) {
                            m_PremiumTicketUID = bag.itemUniqueNo;
                        }
                        m_PremiumTicket_Bag = bag;
                    }
                }
            });

            // The garage is scanned only after the bag response, so the UID comes from the garage
            // only when the bag had no usable ticket stack.
            yield return CommonApi.ListupGarageStart((InventoryListResponsePacket.Bag[] arg1, int arg2) => {
                foreach (var bag in arg1) {
                    if (PremiumTicketItemNo.Value == bag.itemNo && !bag.locked) {
                        m_PremiumTicketCount += bag.itemCount;
                        if (!m_PremiumTicketUID.HasValue) {
                            m_PremiumTicketUID = bag.itemUniqueNo;
                        }
                        m_PremiumTicket_Garage = bag;
                    }
                }
            });
        }
    }

    public void ScreenInOutItemBuyMenu( bool isIn )
    {
        // Moves both buy windows 5000 units along local X instead of toggling them, and switches
        // the detail window's preview camera with them. Calls with true and false must stay
        // paired, or the offsets add up.
        if( isIn )
        {
            m_BuySearchWindowCom.transform.AddLocalPosX(5000);
            m_BuyDetailWindow.transform.AddLocalPosX(5000);
            m_BuyDetailWindow.PrevCameraActive = true;
        }
        else
        {
            m_BuySearchWindowCom.transform.AddLocalPosX(-5000);
            m_BuyDetailWindow.transform.AddLocalPosX(-5000);
            m_BuyDetailWindow.PrevCameraActive = false;
        }
    }

    public double GetCommissionPer( int price )
    {
        // -1 marks that no ceiling matched. Because keys ascend, the first key at or above the
        // price is the smallest ceiling that covers it.
        int per = -1;
        foreach (var data in m_CommissionDic) {
            // A -1 key never matches a non-negative price here, so it acts only as the fallback
            // below.
            if (price <= data.Key) {
                per = data.Value;
                break;
            }
        }

        if (per == -1) {
            // Throws KeyNotFoundException if the table has no -1 row and the price exceeds every
            // ceiling.
            per = m_CommissionDic[-1];
        }

        // Example with rows {-1:10, 1000:5, 10000:3}: price 500 gives 5, which becomes 0.05; price
        // 20000 gives the fallback 10, which becomes 0.1. Rounding to 2 places removes the error
        // from the float division, such as 0.0500000007.
        double returnNum = System.Math.Round((double)(per / 100.0f), 2, MidpointRounding.AwayFromZero);

        return returnNum;
    }

    /// <summary>
    /// 持ち金を更新する
    /// </summary>
    /// <returns></returns>
    public IEnumerator UpdateHaveMoney()
    {
        // Shows the connect dialog for the single status request and stores only the money field
        // from the response.
        CommonUtilBase.CreateConnectDialog();

        yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>((ChrStatResponsePacket obj) => {
            m_haveMoney = obj.inHaveMoney;
        }, new ChrStatRequestPacket());

        CommonUtilBase.DeleteConnectDialog();
    }

    public void ReqFocusBuyItemSelectWindow()
    {
        // Forwards a focus request to the buy search page; it is valid only after CreateWindow.
        m_BuySearchWindowCom.ChangeFocus();
    }

    /// <summary>
    /// Component references fetched or added in CreateWindow. They are used to call Init and the
    /// mode switches on each window.
    /// </summary>
    StStallSelectWindow m_SelectCom;
    StStallSellCheckWindow m_SellItemCheckCom;
    StStallSellSelectWindow m_SellItemSelectCom;
    StStallInputWindow m_SellInputCom;
    StStallSellConfirmWindow m_SellConfirmCom;
    StStallSellCancelWindow m_SellCancelCom;
    StStallSellTypeSelectWindow m_SellTypeSelectCom;
    StStallBuySearchPageWindow m_BuySearchWindowCom;

    /// <summary>
    /// Root objects of each window, toggled by the Change methods and destroyed in AllClose.
    /// </summary>
    GameObject m_SelectObj;
    GameObject m_SellItemCheckObj;
    GameObject m_SellItemSelectObj;
    GameObject m_SellInputObj;
    GameObject m_SellConfirmObj;
    GameObject m_SellCancelObj;
    GameObject m_SellTypeSelectObj;
    GameObject m_BuySearchSelectObj;
    GameObject m_NameInputObj;
    GameObject m_CategorySelectObj;
    GameObject m_BuySearchWindowObj;

    /// <summary>
    /// Held only as a component; its GameObject is reached through it, and it is null-checked
    /// before use wherever it may already be gone.
    /// </summary>
    StStallBuyDetailWindow m_BuyDetailWindow;
}
