/*
 * Shows one traded item's details in a window with two tabs, a text detail view and a 3D model
 * preview. Create builds the window from a prefab, stores the result callback and starts
 * SetInfoCoroutine. That coroutine looks up the item's static data, asks the server for weapon
 * data when the item is a weapon, fills the description and item bar, and decides whether the
 * preview tab may be used. DispUpdate applies the current mode to the tab sprites and panels, and
 * tab clicks change the mode and call it again. Back, by button or by key, reports NO through the
 * callback and destroys the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//トレードの贈り物の詳細情報を表示するウィンドウ
public class TradeItemDetailWindow : UiPanelControl
{

#region constant decleration

    /// <summary>
    /// Which tab is shown; DispUpdate reads it to swap the tab sprites and show the matching panel.
    /// </summary>
    private enum Mode
    {
        Detail,
        Preview,
    }

    /// <summary>
    /// Sprite names swapped onto the tab backgrounds: the white frame marks the selected tab and
    /// the black frame the other one.
    /// </summary>
    private readonly string NON_SELECT_SPRITE = "windowFrameBlack";
    private readonly string SELECT_SPRITE = "windowFrameWhite";
    private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);
    private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15f, -85f, 0);
    private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0f, 0, 450f, 380f);

#endregion


#region member property

    [SerializeField]
    private UILabel TitleLabel;
    [SerializeField]
    private UILabel DetailButtonLabel;
    [SerializeField]
    private UILabel PreviewButtonLabel;
    [SerializeField]
    private UILabel BackButtonLabel;

    [SerializeField]
    private UISlicedSprite DetailButtonBack;
    [SerializeField]
    private UISlicedSprite PreviewButtonBack;
    [SerializeField]
    private GameObject PreviewButtonObj;
    [SerializeField]
    private GameObject DetailModeObj;
    [SerializeField]
    private DispItemBarBase m_DispItemBar; // 基本アイテム情報部
    [SerializeField]
    private ItemDescPanel m_ItemDescPanel;

    [SerializeField]
    private GameObject PreviewModeObj;
    [SerializeField]
    private AvatarPreview PreviewControl;
    [SerializeField]
    private Camera PreviewCam;
    [SerializeField]
    private UISlicedSprite PreviewBack;

    /// <summary>
    /// Inventory entry on display; for weapons SetInfoCoroutine overwrites its uneven_reduce with
    /// the weapon_type sent by the server.
    /// </summary>
    private InventoryListResponsePacket.Bag m_Bag;
    /// <summary>
    /// Static item data found by the bag's itemNo; its kind decides the server fetch and whether
    /// preview is allowed, and it is handed to the preview model.
    /// </summary>
    private ItemElement selectElement;

    private UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Invoked with NO by both close paths without a null check, so Create must set it.
    /// </summary>
    private Action<GameConstants.WindowResult> result;

    private Mode dispMode;
#endregion


#region delegate method

    public static TradeItemDetailWindow Create(Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag bag)
    {
        TradeItemDetailWindow obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/TradeWindow/TradeItemDetailWindow").
            GetComponent<TradeItemDetailWindow>();

        obj.result = res;
        obj.SetInfo(bag);

        return obj;
    }

    protected override void Awake()
    {
        base.Awake();

        this.TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_TRADE_ITEM_DETAIL_TITLE);
        this.DetailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMUNITY_WEAPON_DETAIL_PANEL);
        this.PreviewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMUNITY_WEAPON_PREVIEW_PANEL);
        this.BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMON_BTN_BACK);

        // Starts in Detail with the preview tab disabled and greyed; SetInfoCoroutine enables it
        // again only for item kinds outside its no-preview list.
        dispMode = Mode.Detail;

        PreviewButtonObj.GetComponent<Collider>().enabled = false;
        PreviewButtonBack.color = (Color)OFF_BUTTON_COLOR;
        PreviewButtonLabel.color = (Color)OFF_BUTTON_COLOR;

        // Registers the tabs, the description parts and the back button for cursor navigation in
        // the order GetFocusObjList returns.
        SetFocus();
    }

    void Start()
    {
        // Moves the preview model under the preview panel so it is shown and hidden with that
        // panel, then resets its root, model and camera.
        this.PreviewControl.transform.parent  = this.PreviewModeObj.transform;
        this.PreviewControl.ResetRootPos();
        this.PreviewControl.ResetModelTransform();
        this.PreviewControl.ResetPreviewCamera();
        
        // Maps the PreviewBack frame to a normalized viewport rect so the 3D camera draws only
        // inside it, treating localScale as the frame's size. The frame's left edge in UI units is
        // shifted by half the root width and divided by the width. Example: root width 960, window
        // x 0, frame x -100 and frame width 300 give (0 - 100 - 150 + 480) / 960 ≈ 0.24 for x and
        // 300 / 960 ≈ 0.31 for width; y and height follow the same way.
        float cam_rect_x = (this.transform.localPosition.x + this.PreviewBack.transform.localPosition.x - 
                       this.PreviewBack.transform.localScale.x/2 + 
                       GameSystemBase.UIRootWidth/2)/
                       GameSystemBase.UIRootWidth;
        float cam_rect_width = (this.PreviewBack.transform.localScale.x/GameSystemBase.UIRootWidth);
        float cam_rect_y = (this.transform.localPosition.y + this.PreviewBack.transform.localPosition.y - 
                         this.PreviewBack.transform.localScale.y/2 +
                         GameSystemBase.UIRootHeight/2)/
                         GameSystemBase.UIRootHeight;   
        float cam_rect_height = (this.PreviewBack.transform.localScale.y/GameSystemBase.UIRootHeight);   
        
	    this.PreviewCam.rect = new Rect(cam_rect_x, cam_rect_y, cam_rect_width, cam_rect_height);

        // Hides the preview panel after setup; only DispUpdate in Preview mode shows it again.
        CommonUtilBase.SetActiveRecursively(this.PreviewModeObj, false);
    }

    #endregion

    //情報のセット
    public void SetInfo(InventoryListResponsePacket.Bag bag)
    {
        // Loading runs as a coroutine, so the labels and tab state are filled some frames after
        // this returns.
        StartCoroutine(SetInfoCoroutine(bag));
    }

    private IEnumerator SetInfoCoroutine(InventoryListResponsePacket.Bag bag)
    {
        m_Bag = bag;
        selectElement = GlobalResources.instance.itemData.find(m_Bag.itemNo);

        // The connect dialog stays up until the description callback below closes it.
        CommonUtilBase.CreateConnectDialog();
        if(selectElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON){
            bool isFinish = false;
            // For weapons, asks the server for this unique item's details. The handler ignores
            // packets of other types or other unique numbers. The loop yields one frame at a time
            // until the matching reply has arrived, then unsubscribes the handler.
            NetManager.inst.SendPacket(new AuctionItemDetailRequest(m_Bag.itemUniqueNo), true);
            PacketRecieveHandler recvHandler = delegate(PacketType packetType, ResponsePacket packet) {
                if(packet is ItemInfoWeaponResponsePacket &&
                   ((ItemInfoWeaponResponsePacket)packet).inUniqueNo == m_Bag.itemUniqueNo){
                    ItemInfoWeaponResponsePacket item_weapon_response = (ItemInfoWeaponResponsePacket)packet;
                    // Stores the server's weapon_type in the bag so that the description built
                    // below uses it.
                    m_Bag.uneven_reduce = item_weapon_response.weapon_type;    
                    isFinish = true;     
                }         
            };
            NetManager.inst.packetRecieveEvent += recvHandler;
            while(!isFinish){
                yield return null;
            }
            NetManager.inst.packetRecieveEvent -= recvHandler;
            
        }
        // Builds the description from the bag and fills the description panel and item bar in the
        // callback; accessories get an empty parameter label.
        yield return ItemDescription.SetDescription(m_Bag, 0, delegate(ItemDescription.ItemDescInfo info){
            m_ItemDescPanel.DescText = info.desc;

            m_DispItemBar.NameLabel.text = info.name;
            if (selectElement.isAccessory){
				m_DispItemBar.ParamLabel.text = string.Empty;
			}else{
                m_DispItemBar.ParamLabel.text = info.param;
            }
            AtlasResources.inst.SetItemSpriteAtlas(m_DispItemBar.IconSprite, info.iconPath);
			// The frame sprite must share the icon's atlas, so it is copied after
			// SetItemSpriteAtlas has assigned one.
			m_DispItemBar.IconWaku.atlas = m_DispItemBar.IconSprite.atlas;
			m_DispItemBar.IconWaku.spriteName = info.iconwakuName;
			m_DispItemBar.ElementIconPath = info.attIconName;
            m_DispItemBar.CommonParts.SetDescription(info);

            CommonUtilBase.DeleteConnectDialog();
        }, true);
        // Items of these kinds, and equipment that is a small or large frame, get no preview: the
        // mode is pinned to Detail and the preview tab stays disabled and grey. Every other kind
        // enables the tab.
        if(this.selectElement.itemKind == (byte)ItemElementBase.NewItemKind.USE ||         // アイテム
           this.selectElement.itemKind == (byte)ItemElementBase.NewItemKind.SKILLSCROLL ||  //スキルの書
           this.selectElement.itemKind == (byte)ItemElementBase.NewItemKind.ITEMSCROLL ||   // スクロール
           this.selectElement.itemKind == (byte)ItemElementBase.NewItemKind.ACCESSORY ||    //アクセサリ
           (this.selectElement.itemKind == (byte)ItemElementBase.NewItemKind.EQUIPMENT_000 &&        //箱枠・影
             (this.selectElement.itemsubKind == (byte)ItemElementBase.NewItemSubKind.FRAME_SMALL ||
              this.selectElement.itemsubKind == (byte)ItemElementBase.NewItemSubKind.FRAME_LARGE))){
            
            //モードを詳細のみに固定する
            dispMode = Mode.Detail;
            
            this.PreviewButtonObj.GetComponent<Collider>().enabled = false;
            this.PreviewButtonBack.color = (Color)OFF_BUTTON_COLOR;
            this.PreviewButtonLabel.color = (Color)OFF_BUTTON_COLOR;

        }else{
            this.PreviewButtonObj.GetComponent<Collider>().enabled = true;
            this.PreviewButtonBack.color = Color.white;
            this.PreviewButtonLabel.color = Color.white;
		}

        // Applies the mode once loading is done; in Detail this also keeps the preview panel
        // hidden.
        DispUpdate();

        yield break;
    }

    //表示内容のアップデート
    private void DispUpdate()
    {

        // Highlights the active tab with SELECT_COLOR and the white frame, resets the other tab to
        // white with the black frame, and shows only the matching panel. Entering Preview starts
        // the model preview of the selected item again each time.
        if ( this.dispMode == Mode.Detail )
        {
            this.DetailButtonBack.color = (Color)SELECT_COLOR;
            this.DetailButtonBack.spriteName = SELECT_SPRITE;

            this.PreviewButtonBack.color = Color.white;
            this.PreviewButtonBack.spriteName = NON_SELECT_SPRITE;

            CommonUtilBase.SetActiveRecursively(this.DetailModeObj, true);
            CommonUtilBase.SetActiveRecursively(this.PreviewModeObj, false);
        }
        else
        {
            this.DetailButtonBack.color = Color.white;
            this.DetailButtonBack.spriteName = NON_SELECT_SPRITE;

            this.PreviewButtonBack.color = (Color)SELECT_COLOR;
            this.PreviewButtonBack.spriteName = SELECT_SPRITE;

            CommonUtilBase.SetActiveRecursively(this.DetailModeObj, false);
            CommonUtilBase.SetActiveRecursively(this.PreviewModeObj, true);
            this.PreviewControl.PreviewStart(this.selectElement);
        }
    }


#region child component event

    public override void OnChildClick(GameObject component)
    {
        // Dispatches on the clicked child's GameObject name, so a button renamed in the prefab is
        // no longer handled.
        switch(component.name)
        {
        case "DetailButton":
            this.dispMode = Mode.Detail;
            this.DispUpdate();
            break;

        case "PreviewButton":
            this.dispMode = Mode.Preview;
            this.DispUpdate();
            break;

        case "BackButton":
            // Reports NO before destroying so that the caller learns of the close.
            this.result(GameConstants.WindowResult.NO);
            GameObject.Destroy(gameObject);
            break;
        }
    }

#endregion


#region other event

    public override void OnBackKey()
    {
        // Does nothing while an overlay panel exists.
        if(OverlayUiPanelControl.isExist)
            return;

        this.result(GameConstants.WindowResult.NO);
        GameObject.Destroy(gameObject);
    }

#endregion

#region FocusComponent

    private void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }

    public List<GameObject> GetFocusObjList()
    {
        List<GameObject> objList = new List<GameObject>();
        // Focus order is the detail tab, the preview tab, the description panel's own parts, then
        // back; each button is taken as the parent of its label.
        objList.Add(DetailButtonLabel.transform.parent.gameObject);
        objList.Add(PreviewButtonLabel.transform.parent.gameObject);
        objList.AddRange(m_ItemDescPanel.GetFocusObjList());
        objList.Add(BackButtonLabel.transform.parent.gameObject);
        return objList;
    }

#endregion
}
