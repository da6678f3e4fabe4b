/*
 * Confirmation window that claims a bought item from the shop mailbox. Init fills the title, text,
 * item name with stack count, icon and frame, and stores the result callback. The enter button and
 * the back key both start ClickEnterButtonTask. That task loads shop mail, finds the first mail
 * carrying the item, claims one, reports YES and destroys the window. If no such mail exists, an
 * error window is shown and Alredy is reported once it is dismissed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SecondJobChangeUnlockItemBuyEnterWindow : UiPanelControl
{

    private const string RESOURCE_PATH = "ui/SecondJobChangeMenu/SecondJobChangeUnlockItemBuyEnterWindow";

    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_EnterButtonLabel;
    [SerializeField]
    private UILabel m_TextLabel;
    [SerializeField]
    private UILabel m_BuyItemNameLabel;
    [SerializeField]
    private UISprite m_BuyItemIconTexture;
    [SerializeField]
    private UISprite m_BuyItemFrameTexture;

    protected ItemElement m_Element;

    protected int m_ProductId;
    /// <summary>
    /// Set while the claim task runs; only OnBackKey checks it.
    /// </summary>
    private bool m_IsItemBuy;
    private bool m_isDestroy;


    protected System.Action<GameConstants.WindowResult> m_Result;
    private ACShopProductData m_ItemProductData;

    public static SecondJobChangeUnlockItemBuyEnterWindow Create(System.Action<GameConstants.WindowResult> res, int product_id, int product_item_id, ACShopProductData productData)
    {
        var p = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, RESOURCE_PATH).GetComponent<SecondJobChangeUnlockItemBuyEnterWindow>();
        p.Init(res, product_id, product_item_id, productData);
        return p;
    }

    protected override void Awake()
    {
        base.Awake();
        SetFocus();
    }

    private void Init(System.Action<GameConstants.WindowResult> res, int product_id, int product_item_id, ACShopProductData productData)
    {
        m_Result = res;
        m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.FRENDS_SHOWROOM_08);
        m_EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OK);
        

        m_Element = GlobalResources.instance.itemData.find(product_item_id);

        // The world-chat megaphone item gets its own text; every other item gets the
        // second-job-change text.
        if (m_Element.itemNo == GlobalResources.instance.constData.GetValue<int>(GameConstants.WORLD_REGION_CHAT_MEGAPHONE_ITEM_ID))
        {
            m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.WORLD_CHAT);
        }
        else
        {
            m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.SECOND_JOB_CHANGE_NO_ITEM);
        }
        // Shows the item name followed by the product's stack count, formatted with the mail-count
        // string.
        m_BuyItemNameLabel.text = m_Element.jpName + " " + string.Format(StringTable.GetStringTable(StringTable.TableData.ITEM_MAIL_COUNT), productData.stack);
        AtlasResources.inst.SetItemSpriteAtlas(m_BuyItemIconTexture, m_Element.iconPath);
        m_BuyItemFrameTexture.atlas = m_BuyItemIconTexture.atlas;
        // Avatar weapons and armor get the blue frame; all other kinds get the plain one.
        if (m_Element.itemKind == (int)ItemElementBase.NewItemKind.AVATAR_WEAPON ||  m_Element.itemKind == (int)ItemElementBase.NewItemKind.AVATAR_ARMOR)
        {
            m_BuyItemFrameTexture.spriteName = "waku_blue";
        }
        else
        {
            m_BuyItemFrameTexture.spriteName = "waku";
        }        
        transform.localPosition = new Vector3(0, 0, -5);
        m_ProductId = product_id;
        m_ItemProductData = productData;
    }

    IEnumerator ClickEnterButtonTask()
    {
        m_IsItemBuy = true;
        CommonUtilBase.CreateConnectDialog();
        // Nullable, so a mail that was not found can be told apart from a found one.
        MailInfo? selectedMail = null;
        yield return CommonApi.MailLoadListStart((dst) =>
        {
            foreach (var mail in dst)
            {
                // Only mails that carry items and whose item number matches are taken; the loop
                // stops at the first match.
                if (mail.appended_item_count > 0)
                {
                    if (mail.appended_item_no == m_Element.itemNo)
                    {
                        selectedMail = mail;
                        break;
                    }
                }
            }
        }, MailGroup.Shop);

        if (selectedMail == null)
        {
            CommonUtilBase.DeleteConnectDialog();
            // The callback and the destroy wait until the error window is dismissed, so this
            // window stays until then.
            OkWindowExec.Create(res =>{
                m_Result(GameConstants.WindowResult.Alredy);
                m_isDestroy = true;
                m_IsItemBuy = false;
                Destroy(gameObject);
            }, StringTable.GetStringTable(StringTable.TableData.ERROR),
            StringTable.GetStringTable(StringTable.TableData.SECOND_JOB_CHANGE_ERROR_MESSAGE), true, false);
           yield break;
        }
        

        yield return CommonApi.MailGainItemStart((res) =>
        {
        }, MailGroup.Shop, selectedMail.Value.mail_no, 1);

        CommonUtilBase.DeleteConnectDialog();
        m_isDestroy = true;


        m_Result(GameConstants.WindowResult.YES);
        m_IsItemBuy = false;
        Destroy(gameObject);
        yield break;
    }
    public override void OnChildClick(GameObject component)
    {
        // Only the child named EnterButton is handled; other names are ignored.
        switch (component.name)
        {
            case "EnterButton":
                StartCoroutine(ClickEnterButtonTask());
                break;
        }
    }

    public override void OnBackKey()
    {
        if (m_IsItemBuy)
        {
            return;
        }
        else
        {
            // The back key does not cancel here: it starts the same claim as the enter button,
            // unless a claim is already running.
            StartCoroutine(ClickEnterButtonTask());
        }
    }

    private void SetFocus()
    {
        // Focus covers only the EnterButton child.
        UIFocusableComponent.CreateAndSetFocus(
            new GameObject[] {transform.Find("EnterButton").gameObject }
            , UIFocusableComponent.OperationMode.Cursor
            , gameObject);
    }
}
