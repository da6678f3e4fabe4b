/*
 * Shows the rewards of one gacha draw as a scrolling list of bars. The player can open a status
 * window for any bar or close the list. Create instantiates the window, fills the bars from the
 * response (pets first, then items) and sets the texts. CreateBar then highlights the first bar
 * and builds controller focus over the bars plus the OK button. The m_isClickTask flag blocks
 * further bar, OK and back-key input while one action runs; for a bar click it stays set until the
 * status window closes and this window is shown again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>ガシャ結果表示ウィンドウ</summary>
public class EventCollaboGachaResultWindow : UiPanelControl 
{
    [SerializeField]
    private UILabel						m_title_label;				//!< タイトルラベル
    [SerializeField]
    private UILabel						m_message_label;			//!< 補足メッセージラベル
    [SerializeField]
    private UILabel						m_ok_button_label;			//!< OKボタンのラベル
    [SerializeField]
    private	ScrollBarPanel_lambda		m_scroll_bar_panel = null;	//!<  スクロールバーパネル
    [SerializeField]
    private	UIPanel						m_scroll_panel = null;		//!< スクロールパネル(ウィンドウの中の)
    
    private	List<CopperCoinGashaLineupBar>	m_bar_list;				//!< バーリスト
    private CopperCoinGashaLineupBar		m_select_bar;			//!< 最後に選択していたバー
    private UIFocusableComponent 			m_focus;				//!< フォーカスコンポーネント
    private bool							m_isClickTask;			//!< ボタンを押して、何か処理中の時にtrue
        
    /// <summary>結果ウィンドウを生成する</summary>
    /// <param name="res">ガシャの結果データ</param>
    /// <param name="SendMsg">補足メッセージ</param>
    /// <returns>ガシャ結果ウィンドウのインスタンス</returns>
    public static EventCollaboGachaResultWindow	Create(GameGachaDoResponse res, string SendMsg)
    {
        var ret = CommonApiBase.CreateUi ("UI Root (2D)", RESOURCE_PATH).GetComponent<EventCollaboGachaResultWindow>();
        ret.CreateBar (res);
        ret.SetText (SendMsg);
        return	ret;
    }

    protected override void Awake()
    {
        base.Awake ();
        // Attaches a UiComponentControl to the OK button's parent and points it at this window;
        // SetFocus uses that same parent object as the OK focus target.
        this.m_ok_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll	= this;

        // バーのボタンを押したときのリアクション登録
        this.m_scroll_bar_panel.BarClickFunc	= (bar)=>
        {
            // Bar clicks from the scroll panel are passed to ClickBar as the bar's lineup
            // component.
            var lineup_bar	= bar.GetComponent<CopperCoinGashaLineupBar>();
            ClickBar (lineup_bar);
        };
        this.m_isClickTask	= false;
    }

    /// <summary>メッセージの書き換え</summary>
    private void	SetText(string SendMsg)
    {
        this.m_title_label.text		= StringTable.GetStringTable (StringTable.TableData.GachaReward);
        this.m_message_label.text	= SendMsg; 
        this.m_ok_button_label.text	= StringTable.GetStringTable (StringTable.TableData.OK);
    }

    /// <summary>バーを生成する</summary>
    /// <param name="res">ガシャの結果データ</param>
    public	void	CreateBar(GameGachaDoResponse res)
    {
        this.m_scroll_bar_panel.AllBarDestroy ();
        this.m_scroll_bar_panel.CreateAndSetBar<CopperCoinGashaLineupBar>(
            (bar, idx)=>
            {
            },
            (list)=>
            {
                this.m_bar_list	= list;

                // Each LineupBarKind has its own initializer, which fills a bar from an item
                // record.
                var initializer_dict	= new CompactDictionary<CopperCoinGashaWindow.LineupBarKind, CopperCoinGashaLineupBarInitializer>();
                initializer_dict.Add(CopperCoinGashaWindow.LineupBarKind.USE_ITEM,new CopperCoinGashaUseItemBarInitializer());
                initializer_dict.Add(CopperCoinGashaWindow.LineupBarKind.WAPON_ARMOR,new CopperCoinGashaWeaponArmorBarInitializer());
                initializer_dict.Add(CopperCoinGashaWindow.LineupBarKind.AVATER, new CopperCoinGashaAvatarBarInitializer());
                initializer_dict.Add(CopperCoinGashaWindow.LineupBarKind.PET, new CopperCoinGashaPetBarInitializer());

                // index runs across both loops, so the bars are shared in order: with 2 pets and 3
                // items, bars 0 and 1 get the pets and bars 2 to 4 the items, out of the 5 bars
                // requested below.
                int index	= 0;
                for (int idx = 0; idx < res.gain_pet_infoS.Length; ++idx)
                {
                    // Pets are looked up by their symbol item number and always use the PET
                    // initializer.
                    var element	= GlobalResources.instance.itemData.find (res.gain_pet_infoS[idx].pet_symbol_item_no);
                    initializer_dict[CopperCoinGashaWindow.LineupBarKind.PET].InitializeBar (m_bar_list[index], element);
                    // NOTE : APIの仕様変更によるクライアントの対応
                    // ガシャで提供されるペットは99%初期装備を持っているため
                    // 元々あったペットの所持の有無の判定での初期装備のペットの判定をなくし
                    // 客側で初期装備を常時装備する方法を取る事にした。
                    // そのため、致し方なくペットは全てis_new = falseで表示する結果となった。
                    // なので一時的にis_newをここでfalseにすることで判定させない方法で対応
                    m_bar_list[index].is_new	= false;
                    index	+= 1;
                }
                for (int idx = 0; idx < res.gain_item_infoS.Length; ++idx)
                {
                    var element	= GlobalResources.instance.itemData.find (res.gain_item_infoS[idx].item_no);
                    CopperCoinGashaLineupBarInitializer	initializer	= null;
                    // Avatar weapons and armor are checked before ordinary weapons and armor, so
                    // an item flagged as both goes to the AVATER initializer; anything else is
                    // treated as a usable item.
                    if (element.isAvatarWeapon || element.isAvatarArmor)
                    {
                        initializer	= initializer_dict [CopperCoinGashaWindow.LineupBarKind.AVATER];
                    }
                    else if (element.isWeapon || element.isArmor)
                    {
                        initializer	= initializer_dict[CopperCoinGashaWindow.LineupBarKind.WAPON_ARMOR];   
                    }
                    else
                    {
                        initializer	= initializer_dict[CopperCoinGashaWindow.LineupBarKind.USE_ITEM];
                    }
                    initializer.InitializeBar (m_bar_list[index], element);
                    m_bar_list[index].is_new	= false;
                    index	+= 1;
                }
            },
            res.gain_item_infoS.Length + res.gain_pet_infoS.Length,
            CopperCoinGashaLineupBar.BAR_RES_PATH);
        this.m_scroll_panel.clipRange = new Vector4 (0.0f, 0.0f, 450.0f, 450.0f);

        // m_bar_list is assigned inside the list callback above. The first non-null bar is
        // highlighted and becomes the selected bar that ClickBar later un-highlights.
        foreach (var bar in this.m_bar_list) {
            if (bar == null) {
                continue;
            }
            bar.ChangeColor (true);
            this.m_select_bar = bar;
            break;
        }
        this.SetFocus ();
    }

    /// <summary>バーがクリックされた時の処理</summary>
    private	void ClickBar(CopperCoinGashaLineupBar bar)
    {
        if (this.m_isClickTask) {
            return;	
        }
        this.m_isClickTask	= true;

        // Only the previous bar is un-highlighted; clicking the bar that is already selected just
        // highlights it again.
        if (this.m_select_bar != bar) {
            this.m_select_bar.ChangeColor (false);
        }
        this.m_select_bar		= bar;
        this.m_select_bar.ChangeColor (true);

        // The coroutine runs through CommonUtilBase rather than this component. The next line
        // deactivates this object, and Unity stops coroutines run by a component whose object is
        // deactivated.
        CommonUtilBase.StartCoroutine (this.ShowItemStatusWindow ());
        // 外部リソース呼びだし中に画面を戻る場合があるのでActive=falseにしておく
        this.gameObject.SetActive (false);
    }

    /// <summary>コンポーネントがクリックされると呼ばれるイベント</summary>
    /// <param name="component">クリックされたUIコンポーネント</param>
    public	override	void	OnChildClick(GameObject component)
    {
        if (this.m_isClickTask) {
            return;	
        }
        this.m_isClickTask	= true;

        // Only a child named OKButton does anything here; the flag is cleared in the same call
        // because closing happens at once.
        if (component.name == "OKButton") {
            this.ClickOKButton ();
        }
        this.m_isClickTask	= false;
    }

    private	void	ClickOKButton()
    {
        // 削除する時に押せないように
        this.m_scroll_bar_panel.BarClickFunc	= (obj)=>{};
        GameObject.Destroy(this.gameObject);
    }

    public override void OnBackKey()
    {	
        if (this.m_isClickTask) {
            return;	
        }
        this.m_isClickTask	= true;
        // The back key closes the window the same way the OK button does.
        this.ClickOKButton ();
        this.m_isClickTask	= false;
    }

    /// <summary>コントローラのフォーカスを設定する</summary>
    private void	SetFocus()
    {
        var focus_list	= new List<GameObject>();
        foreach (var bar in this.m_bar_list) {
            focus_list.Add (bar.gameObject);
        }
        focus_list.Add (this.m_ok_button_label.transform.parent.gameObject);
        // Any earlier focus object is destroyed before the new one replaces it, so repeated
        // CreateBar calls leave a single focus controller.
        if (this.m_focus != null) {
            GameObject.Destroy (m_focus.gameObject);
        }
        this.m_focus			= UIFocusableComponent.CreateAndSetFocus (focus_list.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
        // キャンセルキーを押された時の動作を設定
        this.m_focus.onCancelKeyAction	= ()=>
        {
            // Cancel only moves the cursor to the OK button; it does not close the window.
            this.m_focus.SelectObject (this.m_ok_button_label.transform.parent.gameObject, false);
        };
        // The window starts with the OK button selected, not the highlighted first bar.
        this.m_focus.SelectObject (this.m_ok_button_label.transform.parent.gameObject, false);
    }

    /// <summary>アイテムのステータスウィンドウ表示</summary>
    /// <returns></returns>
    private	IEnumerator	ShowItemStatusWindow()
    {
        var wnd	= CommonApiBase.CreateUi("UI Root (2D)", STATUS_RESOURCE_PATH).GetComponent<CopperCoinGashaStatusWindow>();
        wnd.Initialize(this.m_select_bar.element.itemNo);
        // ウィンドウが存在している間何もしない
        while (wnd.gameObject.activeSelf) {
            yield return null;
        }
        GameObject.Destroy (wnd.gameObject);
        this.m_isClickTask	= false;
        this.gameObject.SetActive (true);
        yield break;
    }


    private	static	readonly	string	RESOURCE_PATH				= "ui/EventCollaboGacha/EventCollaboGachaResultWindow";	//!< ガシャ結果ウィンドウのリソースパス
    private	static	readonly	string	STATUS_RESOURCE_PATH		= "ui/PetWindow/CopperCoinGashaWindow/CopperCoinGashaStatusWindow";		//!< ステータス表示ウィンドウのリソースパス

}
