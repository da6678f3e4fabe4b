using UnityEngine;
using System.Collections;

/// <summary>
/// 制圧戦タワー討伐報酬管理
/// </summary>
public class OccupiedTowerItemBox : UiPanelControl
{
    //states 状態
    private enum ItemGetStatus
    {
        ItemGet = 0,
        BagOver = 1,
        ItemOver = 2,
        Acquired = 3,
        Error = 4,
        Non = 5,
    }

    //ランクの最大値
    private const int DEFENSE_RANK_MAX = 5;

    // Title label タイトルラベル
    [SerializeField]
    private UILabel m_titleLabel;

    // Message label メッセージラベル
    [SerializeField]
    private UILabel m_messageLabel;

    // State message label 状態メッセージラベル
    [SerializeField]
    private UILabel m_stateMessageLabel;

    // Message label バッグ時メッセージラベル
    [SerializeField]
    private UILabel m_bagMessageLabel;

    // OK buttonAboveLabel ＯＫボタンの上のラベル
    [SerializeField]
    private UILabel m_okButtonLabel;

    // Help book button ヘルプ本ボタン
    [SerializeField]
    private GameObject m_helpBookButton;

    // STATE 状態
    private ItemGetStatus m_state;

    // Item No. 取得したアイテム番号
    private int[] m_itemNoArray;

    // 防衛数
    private int m_defenseRank;

    // ヘルプ本制御用
    private HelpBookElement m_helpBookElement;

    // GameObjectの生成
    private static OccupiedTowerItemBox m_instance;

    /// <summary>
    /// 生成
    /// </summary>
    public static OccupiedTowerItemBox Create(params int[] shopNo)
    {
        m_instance = CommonApiBase.CreateUi("UI Root (2D)", "ui/OccupiedTower/OccupiedTowerItemBoxWindow").GetComponent<OccupiedTowerItemBox>();

        return m_instance;
    }

    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Status
        m_state = ItemGetStatus.Non;

        // Item No.
        m_itemNoArray = new int[0];

        // Number of defenses
        m_defenseRank = 0;

        // OK button label
        m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OK);

        m_titleLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.FORT_ITEM_BOX_TITLE_700), GetRnakString(0));
        m_stateMessageLabel.text = string.Empty;
        m_bagMessageLabel.text = string.Empty;

        // Set help book element
        SetHelpBookElement();

        // Set focus
        SetFocus();
    }

    /// <summary>
    /// Set HelpBook element
    /// </summary>
    private void SetHelpBookElement()
    {
        // Check control information
        ContentInviteElement? data = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.OccupiedTowerItemBox);
        if (data.HasValue)
        {
            // Valid or invalid
            if (data.Value.isEnable == true)
            {
                // HelpBookElement
                m_helpBookElement = GlobalResources.instance.helpBookData.find(data.Value.help_book_id);
            }
        }

        // If it has no information, it will not be displayed.
        if (m_helpBookElement == null)
        {
            m_helpBookButton.SetActive(false);
        }
    }

    /// <summary>
    /// Start
    /// </summary>
    private IEnumerator Start()
    {
        // Proscenium generation
        CommonUtilBase.CreateConnectDialog();

        // Get Defense Rank
        yield return GetDefenseRank();

        // Item acquisition (if you can not break box) or bag (can break box)
        if (m_state != ItemGetStatus.Acquired && m_state != ItemGetStatus.Error)
        {
            // Acquire items (without box)
            yield return GetItemTask(m_defenseRank, true);

            // Acquire items (with boxes)
            if (m_state == ItemGetStatus.BagOver)
                yield return GetItemTask(m_defenseRank, false);
        }

        // Update label
        UpdateLabel();

        // Proscenium deletion
        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// Button type child OnClick
    /// </summary>
    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            // OK button
            case "OKButton":
                ExitTask();
                break;
            // Help book button
            case "HelpBookButton":
                OnClickHelpBook();
                break;
        }
    }

    /// <summary>
    /// OnBackKey
    /// </summary>
    public override void OnBackKey()
    {
        // OK button
        ExitTask();
    }

    /// <summary>
    /// Item acquisition call processing task
    /// </summary>
    private IEnumerator GetItemTask(int defenseRank, bool isBag)
    {
        // Rank verification
        if (defenseRank <= 0 || defenseRank > DEFENSE_RANK_MAX)
        {
            yield break;
        }

        // API implementation (reward acquisition API)
        ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
        int[] item_amounts = null;
        yield return CommonApi.FortGainItemStart((ServerApiResult res, MinimumItemInfo[] info) =>
        {
            // Retention processing of argument value（item.no/アイテム番号）
            // 引数値の保持処理（item.no）
            m_itemNoArray = new int[info.Length];
            item_amounts = new int[info.Length];
            for (int i = 0; i < m_itemNoArray.Length; ++i)
            {
                MinimumItemInfo item = info[i];
                m_itemNoArray[i] = item.item_no;
                item_amounts[i] = item.item_amount;
            }

            // result
            result = res;

        }, to_garage: !isBag);

        // Processing after receiving API
        if (result == ServerApiResult.INVENTORY_CLOSED)
        {
            // bag_over
            m_state = isBag ? ItemGetStatus.BagOver : ItemGetStatus.ItemOver;
        }
        else if (result == ServerApiResult.INVENTORY_NO_DATA_CLOSED)
        {
            // bag_over
            m_state = isBag ? ItemGetStatus.BagOver : ItemGetStatus.ItemOver;
        }
        else if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            // bag over or item acquisition
            m_state = isBag ? ItemGetStatus.ItemGet : ItemGetStatus.BagOver;

            // Process when bag can be acquired
            if (m_state == ItemGetStatus.ItemGet)
            {
                // Set target item information
                for (int i = 0; i < m_itemNoArray.Length; ++i)
                {
                    SceneManager.questProgressManager.SetTargetItemInfo(m_itemNoArray[i], item_amounts[i]);
                }
            }
        }
        else
        {
            // error
            m_state = ItemGetStatus.Error;
        }

        yield break;
    }

    /// <summary>
    /// Acquired by getting the defense rank
    /// </summary>
    private IEnumerator GetDefenseRank()
    {
        yield return CommonApi.FortInfoDetailStart((SiegeFortDetailInfo? siegeInfo) =>
        {

            if (siegeInfo != null)
            {
                SiegeFortDetailInfo info = siegeInfo.Value;

                // Getting the defense rank
                m_defenseRank = info.continiou_deffence_count;
                if (m_defenseRank > DEFENSE_RANK_MAX)
                    m_defenseRank = DEFENSE_RANK_MAX;

                // Was it acquired?
                bool is_exit_treasure_box = info.exist_item;

                if (is_exit_treasure_box == false)
                {
                    // This place has been acquired
                    // この支配地は取得済みです
                    m_state = ItemGetStatus.Acquired;
                }
            }
            else
            {           
                // Error
                m_state = ItemGetStatus.Error;
            }
        });
    }

    /// <summary>
    /// Update label
    /// </summary>
    private void UpdateLabel()
    {
        // OK button
        m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.OK);
        // Title label（The name of the rank of the rank is inserted into the ranking (large 1/2/3/4/kana “****”)）
        m_titleLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.FORT_ITEM_BOX_TITLE_700), GetRnakString(m_defenseRank));
        // message label
        m_messageLabel.text = StringTable.GetStringTable(StringTable.TableData.FORT_ITEM_BOX_MESSAGE_701);
        // Message label
        m_bagMessageLabel.text = string.Empty;

        // Display according to reward acquisition state
        switch (m_state)
        {

            // You got it
            case ItemGetStatus.ItemGet:
                {
                    string str = string.Empty;
                    foreach (int itemNo in m_itemNoArray)
                        str += string.Format(StringTable.GetStringTable(StringTable.TableData.FORT_ITEM_BOX_TEXT_720) + "\n", GetItemName(itemNo));

                    m_stateMessageLabel.text = str;
                }
                break;

            // Bag was full
            case ItemGetStatus.BagOver:
                {
                    string str = string.Empty;
                    foreach (int itemNo in m_itemNoArray)
                        str += string.Format(StringTable.GetStringTable(StringTable.TableData.FORT_ITEM_BOX_TEXT_720) + "\n", GetItemName(itemNo));

                    m_stateMessageLabel.text = str;
                    m_bagMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.FORT_ITEM_BOX_MESSAGE_702);
                }
                break;

            // This place has been acquired
            case ItemGetStatus.Acquired:
                m_stateMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.FORT_ITEM_BOX_MESSAGE_703);
                break;

            // No treasure box
            case ItemGetStatus.ItemOver:
                m_stateMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.FORT_ITEM_BOX_MESSAGE_721);
                m_bagMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.FORT_ITEM_BOX_MESSAGE_708);
                break;

            // error
            case ItemGetStatus.Error:
                m_stateMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.FORT_ITEM_BOX_MESSAGE_721);
                break;
        }
    }

    /// <summary>
    /// Exit processing
    /// </summary>
    private void ExitTask()
    {
        // Dialog destruction
        DestroyImmediate(gameObject);
        m_instance = null;
    }

    /// <summary>
    /// Help book button event
    /// </summary>
    private void OnClickHelpBook()
    {
        if (m_helpBookElement == null)
        {
            return;
        }

        // Temporarily hide own window
        gameObject.SetActive(false);      

        // Begin displaying the page
        var exec = HelpContentExec.Create((bool res) =>
        {
            // Show own window again
            gameObject.SetActive(true);

        }, ele: m_helpBookElement);
    }

    /// <summary>
    /// Rank of defense rank from number to number character
    /// </summary>
    private string GetRnakString(int rank)
    {
        if (rank < DEFENSE_RANK_MAX)
        {
            return rank.ToString();
        }

        // Last rank
        return StringTable.GetStringTable(StringTable.TableData.FORT_ITEM_BOX_TITLE_LABEL_FINAL_RANK);
    }

    /// <summary>
    /// Get the item name using the item number
    /// </summary>
    private string GetItemName(int itemNo)
    {
        if (itemNo == 0)
            return string.Empty;

        // With item number as argument
        ItemElement item = GlobalResources.instance.itemData.find(itemNo);
        if (item == null || string.IsNullOrEmpty(item.jpName))
            return string.Empty;

        return item.jpName;
    }

    /// <summary>
    /// Set the focus
    /// </summary>
    private void SetFocus()
    {
        UIFocusableComponent.CreateAndSetFocus(
            new GameObject[] { m_okButtonLabel.transform.parent.gameObject },
            UIFocusableComponent.OperationMode.Cursor, this.gameObject);
    }
}
