/*
 * Shows a product item's details and lets the player switch between a text detail view and a 3D
 * avatar preview. Create instantiates the prefab, stores the callback and calls SetInfo. SetInfo
 * fills the name, icon, effect and status text, decides whether preview is allowed, then calls
 * DispUpdate to show the current mode. Start fits the preview camera's viewport over the
 * PreviewBack panel and hides the preview objects. The Detail and Preview buttons change dispMode
 * and call DispUpdate again, and closing the window reports Back while OnDestroy ends the preview.
 */
using UnityEngine;

public class ProductItemDetailWindow : UiPanelControl
{
    public static ProductItemDetailWindow Create(System.Action<GameConstants.WindowResult> res, ItemElement productItem)
    {
        var productItemDetailWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/CreateWindow/ProductItemDetailWindow").GetComponent<ProductItemDetailWindow>();
        productItemDetailWindow.result = res;
        productItemDetailWindow.SetInfo(productItem);
        return productItemDetailWindow;
    }

    protected override void Awake()
    {
        base.Awake();
        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.Str2323);
        BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Str1);
        DetailButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Str1734);
        PreviewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Str1735);
        CommonParts.GetRankIcon(RankRoot);
    }

    private void Start()
    {
        // Reparenting puts the preview under PreviewModeObj, so switching that object's active
        // state also shows or hides the preview.
        PreviewControl.transform.parent = PreviewModeObj.transform;
        PreviewControl.ResetRootPos();
        PreviewControl.ResetModelTransform();
        PreviewControl.ResetPreviewCamera();
        // Converts the panel's left edge from centre-origin UI units into a 0–1 viewport x, with a
        // 5-unit inset; e.g. root width 960, window x 0, back x 100 and width 300 give
        // (0+100−150+5+480)/960 ≈ 0.453.
        var num = (transform.localPosition.x + PreviewBack.transform.localPosition.x -
                   PreviewBack.transform.localScale.x / 2f + 5f + GameSystemBase.UIRootWidth / 2f) /
                  GameSystemBase.UIRootWidth;
        // Width is 10 units narrower than the panel, one 5-unit inset per side; e.g. (300−10)/960
        // ≈ 0.302.
        var width = (PreviewBack.transform.localScale.x - 10f) / GameSystemBase.UIRootWidth;
        // Only PreviewBack's own local y and height feed y and height; e.g. back y 0, height 400,
        // root height 640 give y = −232/640+0.5 ≈ 0.1375 and height = 200/640+0.44 ≈ 0.7525.
        var y = (PreviewBack.transform.localPosition.y - PreviewBack.transform.localScale.y * 0.58f) / GameSystemBase.UIRootHeight + 0.5f + PreviewBack.transform.localPosition.y / GameSystemBase.UIRootHeight;
        var height = PreviewBack.transform.localScale.y * 0.5f / GameSystemBase.UIRootHeight + 0.44f + PreviewBack.transform.localPosition.y / GameSystemBase.UIRootHeight;
        PreviewCam.rect = new Rect(num, y, width, height);
        // The preview stays hidden until Preview mode is chosen.
        CommonUtilBase.SetActiveRecursively(PreviewModeObj, false);
    }

    public void SetInfo(ItemElement ele)
    {
        selectEle = ele;
        ItemNameLabel.text = ele.jpName;
        AtlasResources.inst.SetItemSpriteAtlas(ItemTexture, ele.iconPath);
        FrameTexture.atlas = ItemTexture.atlas;
        // Avatar weapons and armor get the blue frame, and every other kind gets the plain one.
        if (ele.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_WEAPON || ele.itemKind == (byte)ItemElementBase.NewItemKind.AVATAR_ARMOR)
        {
            FrameTexture.spriteName = "waku_blue";
        }
        else
        {
            FrameTexture.spriteName = "waku";
        }
        ItemEffectLabel.text = string.Empty;
        ItemEffectLabel.text += ItemBagUIManager.ItemEffectGet(ele);
        var jpDescription = ele.jpDescription;
        // When the description is empty, the status text is appended to whatever the label already
        // held.
        if (jpDescription != string.Empty)
        {
            ItemDetailLabel.text = jpDescription + "\n";
        }
        // An ItemInfo built from the item number, with 0 as its first argument, feeds the status
        // text.
        var itemInfo = new ItemInfo(0L, ele.itemNo, 1);
        ItemDetailLabel.text = ItemDetailLabel.text + "\n" + ItemBagUIManager.ItemStatusText(ele, itemInfo, default(ItemBagUIManager.EquipStatus), CreateWindowManager.m_inst.GetEquipElementData(), null, 0);
        // Same overflow rule as the material window: the collider is enabled only when the text is
        // taller than the window minus 10.
        if (ItemDetailLabel.relativeSize.y * ItemDetailLabel.transform.localScale.y <= DetailWindow.transform.localScale.y - 10f)
        {
            DetailWindow.GetComponent<Collider>().enabled = false;
        }
        else
        {
            DetailWindow.GetComponent<Collider>().enabled = true;
        }
        CommonParts.SetInfo(ele, false);
        // These kinds, and armor of sub-kinds 4 or 42, cannot be previewed, so detail mode is
        // forced and the preview button is disabled and greyed.
        if (ele.itemKind == (byte)ItemElementBase.NewItemKind.USE || ele.itemKind == (byte)ItemElementBase.NewItemKind.COLLECTION || ele.itemKind == (byte)ItemElementBase.NewItemKind.QUEST || ele.itemKind == (byte)ItemElementBase.NewItemKind.ASTERISK || (ele.itemKind == (byte)ItemElementBase.NewItemKind.ARMOR && (ele.itemsubKind == 4 || ele.itemsubKind == 42)))
        {
            dispMode = Mode.Detail;
            PreviewButtonObj.GetComponent<Collider>().enabled = false;
            PreviewButtonBack.color = OFF_BUTTON_COLOR;
            PreviewButtonLabel.color = OFF_BUTTON_COLOR;
        }
        else
        {
            // dispMode is left as it is here, and since it starts as Detail, the window opens in
            // detail view.
            PreviewButtonObj.GetComponent<Collider>().enabled = true;
            PreviewButtonBack.color = Color.white;
            PreviewButtonLabel.color = Color.white;
        }
        DispUpdate();
    }

    private void DispUpdate()
    {
        // The selected tab gets SELECT_COLOR and the white frame sprite, and the other tab gets
        // white with the black frame; in detail mode this also resets the greyed preview button
        // back to white, though its label stays grey.
        if (dispMode == Mode.Detail)
        {
            DetailButtonBack.color = SELECT_COLOR;
            DetailButtonBack.spriteName = SELECT_SPRITE;
            PreviewButtonBack.color = Color.white;
            PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
            CommonUtilBase.SetActiveRecursively(DetailModeObj, true);
            CommonUtilBase.SetActiveRecursively(PreviewModeObj, false);
            return;
        }
        DetailButtonBack.color = Color.white;
        DetailButtonBack.spriteName = NON_SELECT_SPRITE;
        PreviewButtonBack.color = SELECT_COLOR;
        PreviewButtonBack.spriteName = SELECT_SPRITE;
        CommonUtilBase.SetActiveRecursively(DetailModeObj, false);
        CommonUtilBase.SetActiveRecursively(PreviewModeObj, true);
        // The preview restarts every time Preview is chosen.
        PreviewControl.PreviewStart(selectEle);
    }

    private void OnDestroy()
    {
        // Ends the preview whenever the window is destroyed, whichever mode was showing.
        PreviewControl.PreviewEnd();
    }

    public override void OnChildClick(GameObject component)
    {
        // Clicks are dispatched by GameObject name; Detail and Preview only switch the mode and
        // redraw.
        switch (component.name)
        {
            case "DetailButton":
                dispMode = Mode.Detail;
                DispUpdate();
                break;
            case "PreviewButton":
                dispMode = Mode.Preview;
                DispUpdate();
                break;
            case "BackButton":
                result(GameConstants.WindowResult.Back);
                Destroy(gameObject);
                break;
        }
    }

    public override void OnBackKey()
    {
        result(GameConstants.WindowResult.Back);
        // Uses DestroyImmediate, whereas the Back button path uses Destroy.
        DestroyImmediate(this.gameObject);
    }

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
    private GameObject DetailWindow;

    [SerializeField]
    private UILabel ItemNameLabel;

    [SerializeField]
    private UILabel ItemEffectLabel;

    [SerializeField]
    private UISprite ItemTexture;

    [SerializeField]
    private UISprite FrameTexture;

    [SerializeField]
    private UILabel ItemDetailLabel;

    [SerializeField]
    private UIGrid RankRoot;

    [SerializeField]
    private GameObject PreviewModeObj;

    [SerializeField]
    private AvatarPreview PreviewControl;

    [SerializeField]
    private Camera PreviewCam;

    [SerializeField]
    private UISlicedSprite PreviewBack;

    private ItemElement selectEle;

    private System.Action<GameConstants.WindowResult> result;

    protected ItemBarCommonParts CommonParts;

    /// <summary>
    /// Defaults to Detail, the first enum value.
    /// </summary>
    private ProductItemDetailWindow.Mode dispMode;

    private readonly string NON_SELECT_SPRITE = "windowFrameBlack";

    private readonly string SELECT_SPRITE = "windowFrameWhite";

    /// <summary>
    /// Semi-transparent green used to highlight the selected tab.
    /// </summary>
    private readonly Color32 SELECT_COLOR = new Color32(84, byte.MaxValue, 0, 80);

    /// <summary>
    /// Grey used for the disabled preview button and its label.
    /// </summary>
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, byte.MaxValue);

    private enum Mode
    {
        Detail,
        Preview
    }
}
