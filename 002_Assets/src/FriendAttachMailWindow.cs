/*
 * Displays a friend mail that carries an attached item and handles receiving it. AttachCreate
 * builds the window and runs SetInfo, which turns the delete button off and fills the item name,
 * icon, frame and rank display. Button clicks arrive in OnClickTask by object name and run as
 * coroutines. Receiving goes in stages: ReceiptExec asks for confirmation, picking the destination
 * from the item's total weight. ReceiptTask then calls the server, hides the window and shows a
 * result dialog whose callback reports Update and destroys the window. m_isClickUpdate is cleared
 * in dialog callbacks, the profile callback and OnEnable so clicks are accepted again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class FriendAttachMailWindow : FriendMailWindow
{
    [SerializeField]
    private UILabel m_ReceiptButtonLabel;
    [SerializeField]
    private UILabel m_AttachTextLabel;
    [SerializeField]
    private UILabel m_AttachItemNameLabel;
    [SerializeField]
    private UISprite m_AttachItemTexture;
    [SerializeField]
    private UISprite m_AttachFrameTexture;

    [SerializeField]
    private UIGrid m_RankRoot;

    private ItemElement m_Element;
    /// <summary>
    /// Shared rank-icon helper, bound to m_RankRoot in Awake and given the item in AttachItemSet.
    /// </summary>
    protected ItemBarCommonParts CommonParts = new ItemBarCommonParts();

    public static FriendAttachMailWindow AttachCreate(System.Action<MailMenuWindow.Result> res,
        MailInfo info, int protectingCount)
    {
        FriendAttachMailWindow window = CommonApiBase.CreateUi(
                "UI Root (2D)", "ui/MailWindow/FriendAttachMailWindow")
            .GetComponent<FriendAttachMailWindow>();
        window.SetInfo(res, info, FriendMailWindow.MailMode.Friend, protectingCount);
        return window;
    }

    protected override void Awake()
    {
        base.Awake();
        m_ReceiptButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_K_2111);
        m_AttachTextLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_K_2110);

        CommonParts.GetRankIcon(m_RankRoot, null);
    }

    protected override void SetInfo(System.Action<MailMenuWindow.Result> res, MailInfo info,
        FriendMailWindow.MailMode mode, int protectingCount)
    {
        base.SetInfo(res, info, mode, protectingCount);

        // The delete button is switched off after the base window has applied the mail, then the
        // attachment is filled in.
        DeleteButtonOffMode();
        AttachItemSet();
    }

    private void AttachItemSet()
    {
        // If the item number is unknown, the labels are left as they are and m_Element stays null.
        m_Element = GlobalResources.instance.itemData.find(m_MailInfo.appended_item_no);
        if (m_Element == null)
        {
            return;
        }

        // Name and count are joined directly, so an item named Herb with count 3 shows as Herbx3.
        m_AttachItemNameLabel.text = m_Element.jpName + "x" + m_MailInfo.appended_item_count;
        AtlasResources.inst.SetItemSpriteAtlas(m_AttachItemTexture, m_Element.iconPath);

        // The frame uses the icon's atlas so its sprite name is looked up in that same atlas.
        m_AttachFrameTexture.atlas = m_AttachItemTexture.atlas;

        // Weapons and armor get the waku_blue frame; every other kind gets waku.
        if (m_Element.itemKind == (int) ItemElementBase.NewItemKind.WEAPON ||
            m_Element.itemKind == (int) ItemElementBase.NewItemKind.ARMOR)
        {
            m_AttachFrameTexture.spriteName = "waku_blue";
        }
        else
        {
            m_AttachFrameTexture.spriteName = "waku";
        }

        CommonParts.SetInfo(m_Element, false);
    }

    private IEnumerator ReceiptExec()
    {
        // Compares total weight with the player's max weight; weight 5 times count 4 is 20, and
        // with maxWeight 20 the >= sends it here. This branch receives with to_garage true, the
        // other with false. Both clear the click flag whether the answer is yes or no.
        if (m_Element.weight*m_MailInfo.appended_item_count >= PlayerController.inst.playerStatus.maxWeight)
        {
            YesNoExec.Create(delegate(bool res)
                {
                    m_isClickUpdate = false;
                    if (res)
                    {
                        StartCoroutine(ReceiptTask(true));
                    }
                },
                StringTable.GetStringTable(StringTable.TableData.UI_K_2113),
                StringTable.GetStringTable(StringTable.TableData.UI_K_461));
        }
        else
        {
            YesNoExec.Create(delegate(bool res)
                {
                    m_isClickUpdate = false;
                    if (res)
                    {
                        StartCoroutine(ReceiptTask(false));
                    }
                },
                StringTable.GetStringTable(StringTable.TableData.UI_K_2113),
                StringTable.GetStringTable(StringTable.TableData.UI_K_1538));
        }

        // Ends at once; the server call starts later from the dialog callback, so OnClickTask
        // finishes before receiving begins.
        yield break;
    }

    private IEnumerator ReceiptTask(bool to_garage)
    {
        CommonUtilBase.CreateConnectDialog();

        // Defaults to failure, so if the callback never sets it the generic failure dialog is
        // shown.
        ServerApiResult s_res = ServerApiResult.GAMEAPIRESULT_FAIL;
        yield return
            CommonApi.MailGainItemStart(
                delegate(ServerApiResult res) { s_res = res; },
                m_MailInfo.group, m_MailInfo.mail_no, to_garage);

        // ショートカットの更新
        if (s_res == ServerApiResult.GAMEAPIRESULT_OK &&
            m_Element.itemKind == (int) ItemElementBase.NewItemKind.USE &&
            m_Element.isShortCut == 1)
        {
            // Runs only after a successful receipt of a usable item marked for the shortcut.
            yield return ShortCutManager.m_inst.ItemShortCutUpdate(m_Element.itemNo);
        }

        CommonUtilBase.DeleteConnectDialog();
        // The window is hidden before the result dialog; every branch's OK callback reports Update
        // and destroys it.
        CommonUtilBase.SetActiveRecursively(gameObject, false);

        if (s_res == ServerApiResult.GAMEAPIRESULT_OK)
        {
            if (!to_garage)
            {
                // Quest progress is told about the item and count only when it went to the player
                // rather than the garage.
                SceneManager.questProgressManager.SetTargetItemInfo(m_Element.itemNo, m_MailInfo.appended_item_count);
            }

            OkWindowExec.Create(delegate
            {
                m_Result(MailMenuWindow.Result.Update);
                Destroy(gameObject);
            }, StringTable.GetStringTable(StringTable.TableData.UI_K_2114),
                StringTable.GetStringTable(StringTable.TableData.UI_K_2115));
        }

        // 受け取り失敗
        else if (s_res == ServerApiResult.LIMIT_SECURITY_FACILITIES_ITEM_VERYHIGH ||
                 s_res == ServerApiResult.LIMIT_FACILITIES_ITEM_VERYHIGH ||
                 s_res == ServerApiResult.LIMIT_SECURITY_ITEM_HIGH ||
                 s_res == ServerApiResult.LIMIT_FACILITIES_ITEM_HIGH)
        {
            // For limit errors the second text depends on whether the garage was the destination.
            string btnMsg = to_garage ? StringTable.GetStringTable(StringTable.TableData.UI_K_2119) : StringTable.GetStringTable(StringTable.TableData.UI_K_2116);

            OkWindowExec.Create(delegate
            {
                m_Result(MailMenuWindow.Result.Update);
                Destroy(gameObject);
            }, StringTable.GetStringTable(StringTable.TableData.UI_K_2117), btnMsg);
        }
            // 通常失敗
        else
        {
            OkWindowExec.Create(delegate
            {
                m_Result(MailMenuWindow.Result.Update);
                Destroy(gameObject);
            }, StringTable.GetStringTable(StringTable.TableData.UI_K_2117), 
                StringTable.GetStringTable(StringTable.TableData.UI_K_2118));
        }

        yield return null;
    }

    protected IEnumerator ProfileExec()
    {
        // Name and number come from the mail; job and level are filled in by the profile callback.
        BlackListSearchWindow.OPCInfo player = new BlackListSearchWindow.OPCInfo();

        yield return
            CommonApi.GetCharacterProfileStart(delegate(GetCharacterProfileRespons.CharacterProfileInfo prof)
            {
                player.name = m_MailInfo.player_name;
                player.playerNo = m_MailInfo.player_no;
                player.jobNo = prof.job_no;
                player.level = prof.level;
            }, m_MailInfo.player_no);


        // An empty message is replaced by a single space before it is passed to the report.
        string reportMessage = string.IsNullOrEmpty(m_MailInfo.messsage) ? " " : m_MailInfo.messsage;

        BlackListDetailWindow detailWindow = CommonApiBase.CreateUi(
                GameConstants.UI_ROOT_PATH, "ui/BlackList/BlackListDetailWindow")
            .GetComponent<BlackListDetailWindow>();
        detailWindow.Player = player;
        // The first callback opens a report through a new BlackListManager for the sender. The
        // second re-shows this window, clears the click flag and destroys the detail window.
        StartCoroutine(detailWindow.Init(delegate(GameObject window)
        {
            var blackListManager = 
                Instantiate(Resources.Load("ui/BlackList/BlackListManager") as GameObject);
            blackListManager.GetComponent<BlackListManager>().OpenReport(m_MailInfo.player_no, reportMessage, m_MailInfo.player_name, window);
        }, delegate(GameObject window)
        {
            gameObject.SetActive(true);
            m_isClickUpdate = false;
            Destroy(window);
        }));

        // Stays hidden while the detail window is open; the close callback and OnEnable make it
        // clickable again.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Unknown names clear the click flag here; the named handlers clear it themselves, as receipt
    /// does in its dialog callbacks.
    /// </summary>
    protected override IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "AddressButton":
                {
                    yield return ProfileExec();
                }
                break;

            case "ReceiptButton":
                {
                    yield return ReceiptExec();
                }
                break;

            case "ReplyButton":
                {
                    yield return ReplyExec();
                }
                break;

            case "ProtectionButton":
                {
                    yield return ProtectExec();
                }
                break;

            case "DeleteButton":
                {
                    yield return DeleteExec();
                }
                break;

            case "CloseButton":
                {
                    yield return Close();
                }
                break;

            default:
                {
                    m_isClickUpdate = false;
                }
                break;
        }

        yield return null;
    }

    /// <summary>
    /// Any reactivation, such as returning from the profile view, re-allows clicks.
    /// </summary>
    private void OnEnable()
    {
        m_isClickUpdate = false;
    }
    
    /// <summary>
    /// Focus order: address button, receipt button, description items, then reply, protection,
    /// delete and close.
    /// </summary>
    protected override List<GameObject> GetFocusObjList()
    {
        var list = new List<GameObject>();

        list.Add(m_AddressButton);
        list.Add(m_ReceiptButtonLabel.transform.parent.gameObject);
        list.AddRange(m_DescPanel.GetFocusObjList());
        list.Add(m_ReplyButtonObj);
        list.Add(m_ProtectionButtonObj);
        list.Add(m_DeleteButtontObj);
        list.Add(m_CloseButtonLabel.transform.parent.gameObject);

        return list;
    }
}
