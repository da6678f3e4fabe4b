/*
 * Shows the reward screen after a user raid. Create instantiates the prefab under the UI root and
 * stores the raid id and a result callback, Awake fills the fixed labels, and Start runs InitInfo.
 * InitInfo keeps the children hidden while it asks the server for rewards. It then either shows
 * the rank, the reward text and the scroll panel, or shows an error dialog chosen by the result
 * code. The OK button, the back key and the error dialog all close through WindowClose, which
 * hands the last server result to the callback and destroys the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UserRaidRewardWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_titleLabel;
    [SerializeField]
    private UILabel m_rankInfoLabel;
    [SerializeField]
    private UILabel m_rankLabel;
    [SerializeField]
    private UILabel m_okButtonLabel;
    [SerializeField]
    private UILabel m_rewardLabel;
    [SerializeField]
    private UIDraggablePanel m_rewardPanel;
    [SerializeField]
    private GameObject m_helpBookButton;

    private System.Action<ServerApiResult> m_Result;
    private ServerApiResult m_comm_result = ServerApiResult.GAMEAPIRESULT_FAIL;
    private int m_raid_uid;
    private bool m_backEventSkip = false;
    private HelpBookElement m_helpBookElement;

#region APIRequestWindow
    //================================================================================
    //　関数名  ：Create
    //　機能概要：リザルト画面表示処理
    //　引数    ：結果通知, レイドUID
    //　戻り値  ：UserRaidRewardWindow
    //　備考    ：なし
    //================================================================================
    public static UserRaidRewardWindow Create(System.Action<ServerApiResult> in_result, int raid_uid)
    {
        // The callback and raid id are stored right after instantiation. Start runs later, so
        // m_raid_uid is set before InitInfo sends it.
        UserRaidRewardWindow scroll = CommonApiBase.CreateUi(
            GameConstants.UI_ROOT_PATH, "ui/UserRaid/UserRaidRewardWindow").GetComponent<UserRaidRewardWindow>();
        scroll.m_Result = in_result;
        scroll.m_raid_uid = raid_uid;
        return scroll;
    }

    //================================================================================
    //　関数名  ：Awake
    //　機能概要：初期化
    //　引数    ：なし
    //　戻り値  ：なし
    //　備考    ：なし
    //================================================================================
    protected override void Awake()
    {
        base.Awake();
        m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.Raid_UI_010);
        m_rankInfoLabel.text = StringTable.GetStringTable(StringTable.TableData.Raid_UI_011);
        m_rankLabel.text = string.Empty;
        m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.System_UI_11);
        // Hides the help button when no enabled help entry exists. InitInfo hides it again after
        // reactivating all children.
        SetHelpBookElement();
        SetFocus();
    }

    //================================================================================
    //　関数名  ：SetHelpBookElement
    //　機能概要：ヘルプのエレメントを入れる
    //　引数    ：なし
    //　戻り値  ：なし
    //　備考    ：なし
    //================================================================================
    private void SetHelpBookElement()
    {
        // A missing or disabled entry leaves m_helpBookElement null.
        ContentInviteElement? getElement = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.UserRaidRewardWindow);
        if (getElement != null)
        {
            if (getElement.Value.isEnable == true)
            {
                m_helpBookElement = GlobalResources.instance.helpBookData.find(getElement.Value.help_book_id);
            }
        }

        if (m_helpBookElement == null)
        {
            m_helpBookButton.SetActive(false);
        }
    }

    //================================================================================
    //　関数名  ：Start
    //　機能概要：Start
    //　引数    ：なし
    //　戻り値  ：なし
    //　備考    ：なし
    //================================================================================
    void Start()
    {
        StartCoroutine(InitInfo());
    }

    //================================================================================
    //　関数名  ：InitInfo
    //　機能概要：報酬の取得と表示
    //　引数    ：なし
    //　戻り値  ：なし
    //　備考    ：なし
    //================================================================================
    private IEnumerator InitInfo()
    {
        // Hides every child so nothing shows before the server reply. They come back only on
        // success.
        CommonUtilBase.SetChildActiveRecursively(gameObject, false);

        CommonUtilBase.CreateConnectDialog();

        m_comm_result = ServerApiResult.GAMEAPIRESULT_FAIL;
        UserRaidRewardInfo reward_info = new UserRaidRewardInfo();

        // The callback replaces both the result and the reward info. Until it runs, the result
        // stays at failure.
        yield return CommonApi.UserRaidRewardStart(
                (arg1) =>
                {
                    m_comm_result = arg1.result;
                    reward_info = arg1.reward_info;
                },m_raid_uid);

        if(m_comm_result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            // Only items with a positive unique id go to the shortcut update, and the call is
            // skipped when there are none.
            List<long> _uniqueList = new List<long>();
            foreach (var item_info in reward_info.item_infoS)
            {
                if (item_info.unique_id > 0)
                {
                    _uniqueList.Add(item_info.unique_id);
                }
            }
            if (_uniqueList.Count > 0)
            {
                yield return ShortCutManager.m_inst.ItemShortCutUpdate(_uniqueList.ToArray());
            }
        }

        // Set before the success check, so the rank label is filled on failure too.
        m_rankLabel.text = ConvertRewardRankString(reward_info.reward_rank);

        CommonUtilBase.DeleteConnectDialog();

        if (m_comm_result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            for( int i=0; i<reward_info.item_infoS.Length; i++ )
            {
                // Reports each received item id and count to quest progress.
                SceneManager.questProgressManager.SetTargetItemInfo(
                    reward_info.item_infoS[i].id, reward_info.item_infoS[i].num);
            }

            m_backEventSkip = false;

            m_rewardLabel.text = ConvertRewardString(reward_info);

            // Reactivating every child also re-enables the help button, hence the check that
            // follows.
            CommonUtilBase.SetChildActiveRecursively(gameObject, true);

            if (m_helpBookElement == null)
            {
                m_helpBookButton.SetActive(false);
            }

            // Scrolls the reward text back to its top.
            m_rewardPanel.ResetPosition();
 
        }
        else
        {
            string caption = StringTable.GetStringTable(StringTable.TableData.Raid_UI_010);
            string message = string.Empty;

            bool label_scroll = false;
            // Bag-full and reward-get errors list the item names in a scrollable dialog. A weight
            // error appends the total reward weight. The two raid result codes have their own
            // messages, and any other code gets the generic text.
            switch (m_comm_result)
            {
                case ServerApiResult.BAG_RACK_OVER:
                case ServerApiResult.QUEST_REWARD_PJ_GET_ERR:
                    {
                        //鞄がいっぱいです。　不足分を保管しますか？鞄の空き： 3/6種類
                        label_scroll = true;
                        string item_str = string.Empty;
                        for (int i = 0; i < reward_info.item_infoS.Length; i++)
                        {
                            item_str += GetItemName(reward_info.item_infoS[i]) + ((i < reward_info.item_infoS.Length && reward_info.item_infoS[i].id != 0) ? "\n" : string.Empty);
                        }
                        message = StringTable.GetStringTable(StringTable.TableData.Everytime_UI_2906) + item_str;
                    }
                    break;
                case ServerApiResult.QUEST_REWARD_PJ_WEIGHT_ERR:
                    {
                        //重量オーバーエラー
                        message = StringTable.GetStringTable(StringTable.TableData.Everytime_UI_2907) + "\n\n" +
                            StringTable.GetStringTable(StringTable.TableData.Everytime_UI_2920) + CalcRewardItemWeight(reward_info.item_infoS);
                    }
                    break;
                case ServerApiResult.RAID_RESULT_WAIT:
                    /* クリア処理中 */
                    message = StringTable.GetStringTable(StringTable.TableData.Raid_UI_012);
                    break;
                case ServerApiResult.RAID_RESULT_END:
                    /* クリア処理済 */
                    message = StringTable.GetStringTable(StringTable.TableData.Raid_UI_013);
                    break;
                default:
                    message = StringTable.SystemUI1;
                    break;
            }
            // While the error dialog is open the back key does nothing. The dialog's callback
            // closes this window instead.
            m_backEventSkip = true;
            if (label_scroll == true)
            {
                OkWindowExec.CreateLabelScrollMenu(
                (bool _ret) =>
                {
                    WindowClose();
                },
                caption, message);
            }
            else
            {
                OkWindowExec.Create(
                (bool _ret) =>
                {
                    WindowClose();
                },
                caption, message);
            }
        }
    }
#endregion


#region private_function
    //================================================================================
    //　関数名  ：CalcRewardItemWeight
    //　機能概要：報酬の重量を計算
    //　引数    ：報酬アイテムのインフォ
    //　戻り値  ：重量
    //　備考    ：なし
    //================================================================================
    private short CalcRewardItemWeight(UserRaidItemInfo[] itemInfos)
    {
        // Adds the table weight of every reward with a positive id into a short; item weights 3
        // and 5 give 8.
        short weight = 0;
        for (int ct = 0; ct < itemInfos.Length; ct++)
        {
            if (itemInfos[ct].id > 0)
            {
                weight += GlobalResources.instance.itemData.find(itemInfos[ct].id).weight;
            }
        }
        return weight;
    }

    //================================================================================
    //　関数名  ：GetItemName
    //　機能概要：アイテム名の取得
    //　引数    ：アイテムのインフォ
    //　戻り値  ：アイテム名と個数
    //　備考    ：なし
    //================================================================================
    private string GetItemName(UserRaidItemInfo item)
    {
        // Returns the item name followed by × and the count. It returns empty when the id is 0 or
        // the item has no name.
        if (item.id == 0)
        {
            return string.Empty;
        }
        ItemElement element = GlobalResources.instance.itemData.find(item.id);
        if (element == null || string.IsNullOrEmpty(element.jpName))
        {
            return string.Empty;
        }
        return element.jpName + "×" + item.num;
    }

    //================================================================================
    //　関数名  ：ConvertRewardString
    //　機能概要：報酬処理
    //　引数    ：報酬のインフォ
    //　戻り値  ：報酬の文字列
    //　備考    ：なし
    //================================================================================
    string ConvertRewardString(UserRaidRewardInfo reward_info)
    {
        string reward_string = string.Empty;
        reward_string = "\n";

        if (reward_info.add_exp > 0)
        {
            reward_string += reward_info.add_exp +"EXP\n";
        }
        if (reward_info.add_jexp > 0)
        {
            reward_string += reward_info.add_jexp +"JEXP\n";
        }
        if (reward_info.add_money > 0)
        {
            reward_string += reward_info.add_money +"G\n";
        }

        string bagetxt = string.Empty;
        bool only_flag = true;
        foreach (var item_info in reward_info.item_infoS)
        {
            ItemElement table = GlobalResources.instance.itemData.find(item_info.id);
            if( table != null )
            {
                reward_string += string.Format("{0}x{1}\n", table.jpName, item_info.num);
                if(item_info.send_bag == false)
                {
                    // only_flag puts a newline before each entry except the first.
                    bagetxt += (only_flag ? string.Empty : "\n") + string.Format(" {0}x{1}", table.jpName, item_info.num);
                    only_flag = false;
                }
            }
        }
        if (bagetxt != string.Empty )
        {
            reward_string += "\n" + StringTable.GetStringTable(StringTable.TableData.Raid_UI_016) + "\n" + bagetxt;
        }

        return reward_string;
    }
    //================================================================================
    //　関数名  ：ConvertRewardRankString
    //　機能概要：報酬ランク処理
    //　引数    ：報酬ランク
    //　戻り値  ：ランクの文字列
    //　備考    ：なし
    //================================================================================
    string ConvertRewardRankString(int reward_rank)
    {
        // The enum gives S = 1, A = 2 and B = 3. Every other value, including unknown 0 and C = 4,
        // shows as C.
        switch (reward_rank)
        {
            case (int)UserRaidRewardRank.RAID_RANK_S:
                return "S";
            case (int)UserRaidRewardRank.RAID_RANK_A:
                return "A";
            case (int)UserRaidRewardRank.RAID_RANK_B:
                return "B";
            default:
                return "C";
        }
    }

    /// <summary>
    /// Hides the children without destroying the window or calling the callback.
    /// </summary>
    public void WindowOFF()
    {
        CommonUtilBase.SetChildActiveRecursively(gameObject, false);
    }
    /// <summary>
    /// Passes the current server result to the creator's callback, then destroys the window.
    /// </summary>
    void WindowClose()
    {
        m_Result(m_comm_result);
        Destroy(gameObject);
    }

    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }
    /// <summary>
    /// While an error dialog is open this is skipped. Otherwise back closes the window like OK.
    /// </summary>
    public override void OnBackKey()
    {
        if( m_backEventSkip == true )
        {
            return;
        }
        
        WindowClose();
    }

    /// <summary>
    /// 報酬ランクのENUM
    /// </summary>
    private enum UserRaidRewardRank
    {
        RAID_RANK_UNKNOWN = 0,
        RAID_RANK_S,
        RAID_RANK_A,
        RAID_RANK_B,
        RAID_RANK_C,
    }

    /// <summary>
    /// Dispatches by GameObject name, so the buttons must be named OKButton and HelpBookButton.
    /// Other names do nothing.
    /// </summary>
    private IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "OKButton":
                WindowClose();
                break;

            case "HelpBookButton":
                {
                    OnClickHelpBook();
                }
                break;
        }
        yield return null;
    }

    /// <summary>
    /// Deactivates the whole window while help is open and reactivates it in the help's close
    /// callback.
    /// </summary>
    void OnClickHelpBook()
    {
        if (m_helpBookElement == null)
        {
            return;
        }

        gameObject.SetActive(false);
        HelpContentExec helpExec = HelpContentExec.Create((bool res) =>
        {
            gameObject.SetActive(true);
        }, m_helpBookElement);
    }

    /// <summary>
    /// Focus covers the RewardPanel child, found by name, and the OK button, taken as the parent of
    /// its label.
    /// </summary>
    void SetFocus()
    {
        List<GameObject> objList = new List<GameObject>();
        objList.Add(transform.Find("RewardPanel").gameObject);
        objList.Add(m_okButtonLabel.transform.parent.gameObject);
        
        UIFocusableComponent.CreateAndSetFocus(objList.ToArray(), UIFocusableComponent.OperationMode.Default, gameObject);
    }
#endregion
}
