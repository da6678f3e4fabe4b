/*
 * Shows a menu where the player chooses between the crystal case and the element case. Two factory
 * methods build it: both record an NPC number, and the main-menu one also stores a callback.
 * Choosing a case hides this menu's children and keeps a reference to the spawned case menu.
 * Update then destroys this menu once that case menu's object is gone. Destroying this menu also
 * destroys any case menu still open and runs the stored callback, so the caller learns when the
 * whole flow has ended.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CaseSelectMenu : UiPanelControl
{
    [SerializeField]
	private UILabel m_titleLabel;

    [SerializeField]
	private UILabel m_crystaCaseButtonLabel;

    [SerializeField]
	private UILabel m_elementCaseButtonLabel;

    [SerializeField]
    private UILabel m_closeButtonLabel;

    [SerializeField]
    private GameObject m_helpBookButton;

	/// <summary>
	/// Set on the first handled click so that further presses are ignored. It stays set after a
	/// case is opened, which is what lets Update watch for that case menu closing.
	/// </summary>
	private bool m_isClick = false;						//多重押下防止

	/// <summary>
	/// Zero selects the main-menu variants of the case menus, and any value above zero selects the
	/// NPC variants.
	/// </summary>
	private int m_npcNo = 0;							//NPC番号
	private GameObject m_caseMenuObj = null;			//Npc-クリスタケースメニュー生成オブジェクト
	/// <summary>
	/// Only CreateMainMenu sets this, and OnDestroy invokes it.
	/// </summary>
	private Action m_result = null;						//本体側の結果

    HelpBookElement helpBookElement = null;


    /// <summary>
    /// Cleared once a case menu is opened, so the back key cannot close this menu while it sits
    /// underneath that case menu.
    /// </summary>
    private bool m_backKeyEnable = true;

    public CaseSelectMenu() : base(){

	}
	
	/// <summary>
	/// NPC側クリスタケースメニュー生成
	/// </summary>
	/// <returns>エレメントケースメニュー</returns>
	public static CaseSelectMenu CreateNPC(int npcNo){
        var obj = CommonApiBase.CreateUi(
            GameConstants.UI_ROOT_PATH,
            "ui/ElementCase/CaseSelectMenu"
        );
      
        CaseSelectMenu manager = obj.GetComponent<CaseSelectMenu>();
		manager.m_npcNo = npcNo;
		
		return manager;
	}
	
	/// <summary>
	/// メインメニュー側クリスタケースメニュー生成
	/// </summary>
	/// <returns>クリスタケース</returns>
	public static CaseSelectMenu CreateMainMenu(Action dst){
        var obj = CommonApiBase.CreateUi(
            GameConstants.UI_ROOT_PATH,
            "ui/ElementCase/CaseSelectMenu"
        );
      
        CaseSelectMenu manager = obj.GetComponent<CaseSelectMenu>();
		manager.m_npcNo = 0;
		manager.m_result = dst;
		
		return manager;
	}



	protected override void Awake(){
		base.Awake();
		
		//ダイアログ
		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_TEXT_CRYSTAL_CASE_MENU_TITLE);	//メニュー画面
		//ボタン
		m_crystaCaseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GALLERY_CRYSTAL_OPEN_SITE_TITLE);	//クリスタケース
		m_elementCaseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_TEXT_CRYSTAL_CASE_MENU_ELEMENT_CASE);			//エレメントケース
		m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COM_TEXT_BACK);
        //ヘルプボタンの表示

        var inviteElement = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.CaseSelectMenu);
        if ( inviteElement != null){
            var element = inviteElement.Value;
            if (element.isEnable ){
                helpBookElement = GlobalResources.instance.helpBookData.find( element.help_book_id);

            }
        } 
        // The help button stays visible only when the invite entry exists, is enabled, and its
        // help book id resolves to help data.
        if ( helpBookElement == null){
            m_helpBookButton.SetActive( false);
        }



		m_isClick = false;
		m_caseMenuObj = null;
        SetFocus();

    }

    /// <summary>
    /// ボタン押下時
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        if (m_isClick)
        {
            return;
        }
        m_isClick = true;

        switch (component.name)
        {
            case "CrystaCaseButton":
                ClickCrystaCase();
                break;
            case "ElementCaseButton":
                ClickElementCase();
                break;
            case "CloseButton":
                ClickClose();
                break;
            case "HelpBookButton":
                // The help button clears the guard again, so the menu still takes clicks after the
                // help screen closes.
                m_isClick = false;
                OnClickHelpBook();
                break;
                

        }
    }

    private void OnClickHelpBook()
    {
        if (helpBookElement == null)
        {
            return;
        }
        // ヘルプボタン押下時のダイアログに表示させないため非アクティブに
        this.gameObject.SetActive(false);
        // The callback reactivates this object. Update does not run while the object is inactive.
        var helpObj = HelpContentExec.Create((res) =>
        {
            // ヘルプ画面終了(閉じる)後アクティブに
            this.gameObject.SetActive(true);
        }, helpBookElement);
    }


    void Update()
    {

        if (m_isClick)
        {
            // Unity's null check turns true once the opened case menu's GameObject is destroyed,
            // and this menu then closes itself too.
            if (m_caseMenuObj == null)
            {
                ClickClose();
            }
        }
    }

	void OnDestroy() {
		// Removes a case menu that is still open when this menu is destroyed, before the callback
		// runs.
		if(m_caseMenuObj != null) {
			Destroy(m_caseMenuObj);
		}
		if (m_result != null) {
			m_result();
		}
	}

    public override void OnBackKey()
    {
        if (m_backKeyEnable)
        {
            ClickClose();
        }
    }

    void ClickCrystaCase() {
        // Only the children are hidden. This object stays active, so Update keeps running and can
        // see when the case menu closes.
        CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
        m_backKeyEnable = false;
		// For example, a menu built by CreateMainMenu has m_npcNo 0 and so opens
		// CrystalCaseManager.CreateMainMenu.
		if(m_npcNo > 0) {
            var crystalCaseManager = CrystalCaseManager.CreateNPC(m_npcNo);
			m_caseMenuObj = crystalCaseManager.gameObject;
		}
		else {
            var crystalCaseManager = CrystalCaseManager.CreateMainMenu();
			m_caseMenuObj = crystalCaseManager.gameObject;
		}
	}

	void ClickElementCase() {
        CommonUtilBase.SetChildActiveRecursively(this.gameObject, false);
        m_backKeyEnable = false;
        if ( m_npcNo > 0) {
            var elementCaseManager = ElementCaseManager.CreateNPC(m_npcNo);
			m_caseMenuObj = elementCaseManager.gameObject;
		}
		else {
            var elementCaseManager = ElementCaseManager.CreateMainMenu();
			m_caseMenuObj = elementCaseManager.gameObject;
		}
	}

	void ClickClose() {
		Destroy(this.gameObject);
	}


    /// <summary>
    /// 主にコントローラーに対応するためのフォーカス設定.
    /// </summary>
    private void SetFocus()
    {

        // ダイアログに使われているObject一覧.
        UIFocusableComponent selecter = UIFocusableComponent.CreateAndSetFocus(
            GetFocusObjList().ToArray(),                    // ダイアログで使用されているObject.
            UIFocusableComponent.OperationMode.Cursor,
            gameObject
            );
    }

    /// <summary>
    /// フォーカスするGameObjectの一覧を返却
    /// </summary>
    private List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();
        // Each label's parent is taken as its button, and the help button is not in the focus
        // list.
        objList.Add(m_crystaCaseButtonLabel.transform.parent.gameObject); 
        objList.Add(m_elementCaseButtonLabel.transform.parent.gameObject); 
        objList.Add(m_closeButtonLabel.transform.parent.gameObject); 

        return objList;
    }
}
