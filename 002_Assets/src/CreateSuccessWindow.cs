/*
 * Shows the result dialog after an item is produced. Create instantiates the prefab under the UI
 * root and stores the caller's callback. Awake then sets the button captions, hides the element
 * icon, registers cursor focus on the two buttons and builds the item icon. LabelSet fills the
 * texts and icons for the produced item, and WindowReposition can enlarge the layout for a long
 * message. Either button or the back key reports a WindowResult through the stored callback and
 * then destroys the window at once.
 */
using System.Collections.Generic;
using static GameConstants;
using UnityEngine;

public class CreateSuccessWindow : UiPanelControl
{
    private ItemBarCommonParts CommonParts;
    /// <summary>
    /// Set only by Create; each close path in OnChildClick and OnBackKey invokes it once, before
    /// the window is destroyed.
    /// </summary>
    private System.Action<WindowResult> result;
    private ItemIcon itemIcon;

    /// <summary>
    /// Rendered message height, in local units, that fits the default layout; WindowReposition only
    /// acts above this.
    /// </summary>
    private const float TEXT_LIMIT_SIZE_Y = 75.0f;

    [SerializeField]
    private UILabel TitleLabel;
    [SerializeField]
    private UILabel MessageLabel;
    [SerializeField]
    private UILabel ItemNameLabel;
    [SerializeField]
    private UILabel OneMoreButtonLabel;
    [SerializeField]
    private UILabel CategoryButtonLabel;
    [SerializeField]
    private UISprite ItemTexture;
    [SerializeField]
    private UISprite FrameTexture;
    [SerializeField]
    private UISlicedSprite Background;
    [SerializeField]
    private Transform ItemBar;
    [SerializeField]
    private Transform OneMoreButtonTr;
    [SerializeField]
    private Transform CategoryButtonTr;
    [SerializeField]
    private Transform TitleBar;
    [SerializeField]
    private UISprite m_ElementIcon;
    [SerializeField]
    private UIGrid m_RankRoot;
    [SerializeField]
    private UILabel m_SlashLabel;
    [SerializeField]
    private Transform itemIconRoot;


    public string OneMoreButtonLabeltext { set { OneMoreButtonLabel.text = value; } }

    /// <summary>
    /// 生成処理
    /// </summary>
    /// <returns>生成したウィンドウ</returns>
    public static CreateSuccessWindow Create(System.Action<WindowResult> res)
    {
        GameObject WindowCommonMessage = CommonApiBase.CreateUi(UI_ROOT_PATH, "ui/CreateWindow/CreateSuccessWindow");
        CreateSuccessWindow WindowCommonMessageCs = WindowCommonMessage.GetComponent<CreateSuccessWindow>();
        // The callback is assigned after instantiation, so it is still null while Awake runs and
        // Awake must not use it.
        WindowCommonMessageCs.result = res;

        return WindowCommonMessageCs;
    }

    // 開始
    protected override void Awake()
    {
        base.Awake();

        OneMoreButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SUCCESS_ONECE_AGAIN);
        CategoryButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SUCCESS_END);
        CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
        m_ElementIcon.enabled = false;

        SetFocus();

        itemIcon = ItemIcon.Create(itemIconRoot);
    }

    //ラベルとテキストにアイテム情報をセット
    public void LabelSet(string title, string message, ItemElement productItem, int productNum)
    {
        TitleLabel.text = title;
        // The message is used as a format string whose {0} receives the item name wrapped in 「」;
        // e.g. "Made {0}" with Sword gives "Made 「Sword」".
        MessageLabel.text = string.Format(message, "「" + productItem.jpName + "」");
        // Shows name and quantity, e.g. "Sword x 3".
        ItemNameLabel.text = productItem.jpName + " x " + productNum;
        
        itemIcon.SetItemInfo(productItem);
        
        ItemElementFixEquipElement elementFixEquipElement = productItem.GetElementFixEquipElement();
        // The icon is set both ways, so a reused window never keeps an element icon from a
        // previous item.
        if (elementFixEquipElement != null)
        {
            m_ElementIcon.enabled = true;
            m_ElementIcon.spriteName = elementFixEquipElement.GetElementIconPath();
        }
        else
        {
            m_ElementIcon.enabled = false;
        }

        CommonParts.SetInfo(productItem, false);
    }

    public void WindowReposition()
    {
        // Rendered height is relative size times scale; e.g. relativeSize.y 5 at scale 20 gives
        // 100, which exceeds 75 by 25.
        float maxHeight = MessageLabel.relativeSize.y * MessageLabel.transform.localScale.y;
        if (maxHeight <= TEXT_LIMIT_SIZE_Y)
            return;
        float moveHeight = maxHeight - TEXT_LIMIT_SIZE_Y;

        // The background grows by the whole excess (25 in the example), and the halved value
        // (12.5) moves the top elements up and the bottom elements down.
        Vector3 backgroundScale = Background.transform.localScale;
        Background.transform.localScale = new Vector3(backgroundScale.x, backgroundScale.y + moveHeight, backgroundScale.z);
        moveHeight *= 0.5f;
        Vector3 titleBarPos = TitleBar.localPosition;
        TitleBar.localPosition = new Vector3(titleBarPos.x, titleBarPos.y + moveHeight, titleBarPos.z);
        // The title label is placed at the title bar's new position, taking the bar's x and z
        // rather than its own.
        TitleLabel.transform.localPosition = new Vector3(titleBarPos.x, titleBarPos.y + moveHeight, titleBarPos.z);

        // Positions are read from the current transforms, so each call adds the offset again.
        Vector3 itemBarPos = ItemBar.localPosition;
        ItemBar.localPosition = new Vector3(itemBarPos.x, itemBarPos.y - moveHeight, itemBarPos.z);
        Vector3 oneMoreButtonPos = OneMoreButtonTr.localPosition;
        OneMoreButtonTr.localPosition = new Vector3(oneMoreButtonPos.x, oneMoreButtonPos.y - moveHeight, oneMoreButtonPos.z);
        Vector3 catergoryButtonPos = CategoryButtonTr.localPosition;
        CategoryButtonTr.localPosition = new Vector3(catergoryButtonPos.x, catergoryButtonPos.y - moveHeight, catergoryButtonPos.z);

        Vector3 messagePos = MessageLabel.transform.localPosition;
        MessageLabel.transform.localPosition = new Vector3(messagePos.x, messagePos.y + moveHeight, messagePos.z);
    }

    //カテゴリボタンのオフ
    public void CategoryButtonOff()
    {
        this.CategoryButtonTr.gameObject.SetActive(false);
        // With the category button hidden, the remaining button is centred at x = 0, keeping its y
        // and z.
        this.OneMoreButtonTr.localPosition = new Vector3(0.0f, this.OneMoreButtonTr.localPosition.y, this.OneMoreButtonTr.localPosition.z);
    }

    //もう一回ボタンのオフ
    public void OneMoreButtonOff()
    {
        this.OneMoreButtonTr.gameObject.SetActive(false);
        // Mirror of CategoryButtonOff: the category button is centred once the other button is
        // hidden.
        this.CategoryButtonTr.localPosition = new Vector3(0.0f, this.CategoryButtonTr.localPosition.y, this.CategoryButtonTr.localPosition.z);
    }

    public override void OnChildClick(GameObject component)
    {
        // Buttons are told apart by GameObject name; clicks on any other child are ignored.
        switch (component.name)
        {
            case "OneMoreButton":
                //続けて加工処理
                result(WindowResult.SELECTITEM_SUCCESS);
                // The callback runs while the window still exists, then the window is destroyed in
                // the same frame.
                DestroyImmediate(gameObject);
                break;
            case "CategoryButton":
                result(WindowResult.UI_BUTTON_CLICK);
                DestroyImmediate(gameObject);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 「戻る」キーが押された時の処理
    /// </summary>
    public override void OnBackKey()
    {
        // The back key reports the same result as the category button.
        result(WindowResult.UI_BUTTON_CLICK);
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// フォーカス用の登録
    /// </summary>
    private void SetFocus()
    {
        List<GameObject> objList = new List<GameObject>();
        // Focus targets are the parents of the labels, i.e. the button objects themselves.
        objList.Add(OneMoreButtonLabel.transform.parent.gameObject);
        objList.Add(CategoryButtonLabel.transform.parent.gameObject);
        UIFocusableComponent.CreateAndSetFocus(objList.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }
}
