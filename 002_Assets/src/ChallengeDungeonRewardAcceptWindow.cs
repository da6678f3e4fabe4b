/*
 * Shows one challenge dungeon reward, lets the player pick how many of it to take, and sends the
 * claim to the server, either to the inventory or to the warehouse. Create instantiates the
 * prefab, and Init stores the result callback and floor number, then SetInfo fills the labels and
 * starts the count at the full reward amount. The count stays between 1 and the reward's
 * item_amount. It changes by single clicks (OnClickTask), by holding a button (OnPressTask sets
 * flags that Update and CountPress act on each frame), or by typed text (CountCheck). AcceptTask
 * runs the request as a coroutine and shows an OK dialog for the outcome; only when that dialog
 * closes does it clear isExecuting, report to m_Result and destroy the window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChallengeDungeonRewardAcceptWindow : UiPanelControl
{
	/// <summary>
	/// Set while a claim is in flight and until its result dialog is dismissed; AcceptTask and
	/// OnBackKey return early while it is true.
	/// </summary>
	protected bool isExecuting{get;set;}
	[SerializeField]
	private UILabel	m_TitleLabel = null;
	[SerializeField]
	private UILabel	m_AcceptButtonLabel = null;
	[SerializeField]
	private UILabel	m_WarehouseButtonLabel = null;
	[SerializeField]
	private UILabel	m_CancelButtonLabel = null;
	[SerializeField]
    private UILabel m_NumberTextLabel = null;
	[SerializeField]
	private UILabel m_ItemNameLabel = null;
	[SerializeField]
    private UILabel m_ItemDetailLabel = null;
	[SerializeField]
	private UILabel m_ItemEffectLabel = null;
	[SerializeField]
	private UIGrid m_RankRoot = null;
	[SerializeField]
    private UILabel m_SlashLabel = null;
    [SerializeField]
    private InputCheck m_CountInput = null;
    [SerializeField]
    private GameObject m_UpButton = null;
    [SerializeField]
    private GameObject m_DownButton = null;
	[SerializeField]
	private GameObject m_BarWindow = null;
	[SerializeField]
	private Transform m_itemIconRoot = null;

    /// <summary>
    /// Seconds since the last repeat step while a button is held; it restarts from zero after each
    /// step.
    /// </summary>
    private float m_CountTime = 0.0f;
    /// <summary>
    /// Seconds since the hold began; it decides when the faster repeat interval takes over.
    /// </summary>
    float m_SpeadUpTime = 0.0f;
    float m_IntervalTime = 0.0f;
    /// <summary>
    /// True only between a press and its release on the up or down button; Update repeats steps
    /// only while it is set.
    /// </summary>
    private bool m_PressFlag = false;
    /// <summary>
    /// Direction for NumberChange and CountPress: true steps up, false steps down.
    /// </summary>
    private bool m_UpDownFlag = false;
    /// <summary>
    /// Count sent with the claim, kept within 1 to m_RewardItem.item_amount by NumberChange and
    /// CountCheck.
    /// </summary>
    private int m_NowCount = 0;

    /// <summary>
    /// Read-only views of the reward, the current count and the callback for derived classes, since
    /// AcceptTask is virtual and can be overridden.
    /// </summary>
    protected CatalogItemInfo rewardd_item
	{
		get{ return m_RewardItem;}
    }
    protected int now_count
	{
		get{ return m_NowCount;}
    }

    protected System.Action<GameConstants.WindowResult> window_result
    {
        get{ return m_Result;}
    }
    /// <summary>
    /// Hold-repeat timing in seconds: one step every 0.25 s at first, then one step every 0.05 s
    /// once the button has been held for 1.5 s.
    /// </summary>
    readonly float COUNT_INTERVAL_TIME_NORMAL = 0.25f;
    readonly float COUNT_INTERVAL_TIME_FAST = 0.05f;
    readonly float COUNT_INTERVAL_CHANGE_TIME = 1.5f;

    /// <summary>
    /// Instantiates the window prefab under the 2D UI root and configures it. Awake runs as the
    /// prefab is instantiated, so the labels, the item icon and the focus are ready before Init
    /// calls SetInfo.
    /// </summary>
    public static ChallengeDungeonRewardAcceptWindow Create(System.Action<GameConstants.WindowResult> in_result, CatalogItemInfo in_item, int in_floor_no)
	{
		ChallengeDungeonRewardAcceptWindow window = CommonApiBase.CreateUi("UI Root (2D)", "ui/ChallengeDungeon/ChallengeDungeonRewardAcceptWindow").GetComponent<ChallengeDungeonRewardAcceptWindow>();
		window.Init(in_result, in_item, in_floor_no);

		return window;
	}
    
    protected void Init(System.Action<GameConstants.WindowResult> in_result, CatalogItemInfo in_item, int in_floor_no)
	{
		m_Result = in_result;
		m_ToFloorNo = in_floor_no;
		Vector3 pos = transform.localPosition;
        // Places the window horizontally at half the UI root width minus 265, keeping its y and
        // setting z to 0; for example, a root 1280 wide puts it at x = 375.
        transform.localPosition = new Vector3(GameSystemBase.UIRootWidth * 0.5f - 265, pos.y, 0);

		/* 引数に入ったのをセットしておく */
		SetInfo(in_item);
	}

    protected override void Awake()
	{
		base.Awake();

		/* テキストの文字をセット */
		m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.WINDOW_CHALLENGE_REWARD_ACCEPT_TITLE );
		m_AcceptButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.WINDOW_CHALLENGE_REWARD_ADD_ITEMBOX );
		m_WarehouseButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.WINDOW_CHALLENGE_REWARD_DROP );
		m_CancelButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.OTHER_YAMERU );
		m_NumberTextLabel.text = StringTable.GetStringTable( StringTable.TableData.WINDOW_COASTING_NUMBER );

		// The icon is created only here, and SetInfo only updates it, so SetInfo must not run
		// before Awake.
		m_itemIcon = ItemIcon.Create( m_itemIconRoot );

		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);

		/* カーソル位置の処理 */
		SetFocus();
	}

    /// <summary>
    /// Resets the whole display for a reward, including the count and the hold timers, so calling
    /// it again shows a different item from scratch. The catalog element, looked up by item number,
    /// supplies the name, the description and the pet flag.
    /// </summary>
    public void SetInfo(CatalogItemInfo in_item)
	{
		m_RewardItem = in_item;
		m_Element = GlobalResources.instance.itemData.find(m_RewardItem.item_no);

		m_ItemNameLabel.text = m_Element.jpName;
		m_ItemEffectLabel.text = string.Empty;
		this.m_itemIcon.SetItemInfo(this.m_Element);

		// A one-piece ItemInfo built from the element, used only to produce the status text
		// appended for non-pet items.
		ItemInfo item = new ItemInfo(0, this.m_Element.itemNo, 1);
		m_ItemDetailLabel.text = m_Element.jpDescription + '\n';
		if (!m_Element.isPet) 
		{
			m_ItemDetailLabel.text += "\n" + ItemBagUIManager.ItemStatusText(m_Element, item, null, null, null);
		}

		CommonParts.SetInfoEx(in_item.ToFullItem());

		// 情報テキストが説明文+1行の高さを超えていたら枠切りを行う
		if (m_ItemDetailLabel.relativeSize.y * m_ItemDetailLabel.transform.localScale.y <= m_BarWindow.transform.localScale.y - 10)
		{
			// The collider is enabled only when the text's scaled height exceeds the bar's scaled
			// height minus 10. With a bar 200 high, text 185 high leaves it disabled, while text
			// 195 high enables it.
			m_BarWindow.GetComponent<Collider>().enabled = false;
        }
        else
		{
			m_BarWindow.GetComponent<Collider>().enabled = true;
        }
        
        // The count starts at the full amount, so the up button is hidden. The down button appears
        // only if the amount is above 1; for example, an amount of 3 shows it and an amount of 1
        // hides both buttons.
        m_NowCount = m_RewardItem.item_amount;
        m_CountInput.text = m_NowCount.ToString();
        CommonUtilBase.SetActiveRecursively(m_UpButton, false);
        if(m_NowCount > 1)
        {
            CommonUtilBase.SetActiveRecursively(m_DownButton, true);
        }
        else
        {
            CommonUtilBase.SetActiveRecursively(m_DownButton, false);
        }
        
        // Clears the hold timers left over from any earlier item.
        m_CountTime = 0.0f;
        m_SpeadUpTime = 0.0f;
        
        // Pets get a different layout, and ChangePetDisp hides the warehouse button, leaving
        // AcceptButton (inventory) as the only way to claim a pet.
        if(m_Element.isPet)
        {
            ChangePetDisp();
        }
        else
        {
            ChangeItemDisp();
        }
    }

    // アイテム獲得用の処理を選んでいるときの情報に切り替える
    private void ChangeItemDisp()
    {
        //ボタン文字列修正
        m_AcceptButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.WINDOW_CHALLENGE_REWARD_ADD_ITEMBOX );

        // ボタン位置の再調整
        m_acceptButton.transform.localPosition = new Vector3(-140f, -265f, 0f);
        m_warehouseButton.transform.localPosition = new Vector3(140f, -265f, 0f);
        m_cancelButton.transform.localPosition = new Vector3(0f, -345f, 0f);
    }

    // ペット獲得用の処理を選んでいるときの情報に切り替える
    private void ChangePetDisp()
    {
        // ボタン文字列修正
        m_AcceptButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.PET_ACCEPT);

        // ボタン位置の再調整
        m_acceptButton.transform.localPosition = new Vector3(-140f, -345f, 0f);
        m_cancelButton.transform.localPosition = new Vector3(140f, -345f, 0f);
        // ChangeItemDisp moves the warehouse button but does not reactivate it.
        m_warehouseButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Steps the count by one toward the chosen bound and keeps the buttons in step. Stepping up
    /// always shows the down button and hides the up button on reaching item_amount. Stepping down
    /// always shows the up button and hides the down button on reaching 1. At a bound the count is
    /// unchanged and only that side's button is hidden. Example: with amount 3 and count 2,
    /// stepping up gives 3 and hides the up button.
    /// </summary>
    public void NumberChange(bool in_UpDownFlag)
    {
        if(in_UpDownFlag)
        {
            if(!m_DownButton.activeInHierarchy)
            {
                CommonUtilBase.SetActiveRecursively(m_DownButton, true);
            }

            if(m_NowCount < m_RewardItem.item_amount)
            {
                m_NowCount++;
                m_CountInput.text = m_NowCount.ToString();
                if(m_NowCount == m_RewardItem.item_amount)
                {
                    CommonUtilBase.SetActiveRecursively(m_UpButton, false);

                }
            }
            else
            {
                if(m_UpButton.activeInHierarchy)
                {
                    CommonUtilBase.SetActiveRecursively(m_UpButton, false);
                }
            }
        }
        else
        {
            if(!m_UpButton.activeInHierarchy)
            {
                CommonUtilBase.SetActiveRecursively(m_UpButton, true);
            }

            if(m_NowCount > 1)
            {
                m_NowCount--;
                m_CountInput.text = m_NowCount.ToString();
                if(m_NowCount == 1)
                {
                    CommonUtilBase.SetActiveRecursively(m_DownButton, false);
                }
            }
            else
            {
                if(m_DownButton.activeInHierarchy)
                {
                    CommonUtilBase.SetActiveRecursively(m_DownButton, false);
                }
            }
        }
        
    }

    /// <summary>
    /// Parses the typed count, clamps it into 1..item_amount and rewrites the field, so it always
    /// shows the value actually used. With item_amount 5, typing "9" gives 5 (up hidden, down
    /// shown), "0" or "-2" gives 1 (down hidden), and "3" keeps both buttons. Text that is not an
    /// integer resets the count to 1.
    /// </summary>
    public void CountCheck()
    {
        var count_flag = false;
        int result_count;

        count_flag = int.TryParse(m_CountInput.text, out result_count);

        if(count_flag == true)
        {
            if(result_count < m_RewardItem.item_amount && result_count > 1)
            {
                if(!m_UpButton.activeInHierarchy)
                {
                    CommonUtilBase.SetActiveRecursively(m_UpButton, true);
                }
                if(!m_DownButton.activeInHierarchy)
                {
                    CommonUtilBase.SetActiveRecursively(m_DownButton, true);
                }
            }
            else
            {
                // Values at or above the maximum clamp to it; the down button comes back only if
                // the maximum is above 1.
                if(result_count >= m_RewardItem.item_amount)
                {
                    result_count = m_RewardItem.item_amount;
                    if(m_UpButton.activeInHierarchy)
                    {
                        CommonUtilBase.SetActiveRecursively(m_UpButton,false);
                    }
                    if(!m_DownButton.activeInHierarchy && result_count > 1)
                    {
                        CommonUtilBase.SetActiveRecursively(m_DownButton, true);
                    }
                }
                // Checked after the upper clamp. With item_amount 1, a typed 5 first becomes 1
                // above, then also lands here, which hides the down button.
                if(result_count <= 1)
                {
                    result_count = 1;
                    if(m_DownButton.activeInHierarchy)
                    {
                        CommonUtilBase.SetActiveRecursively(m_DownButton,false);
                    }
                    if(!m_UpButton.activeInHierarchy && result_count < m_RewardItem.item_amount)
                    {
                        CommonUtilBase.SetActiveRecursively(m_UpButton, true);
                    }
                }
            }
            m_NowCount = result_count;
            m_CountInput.text = m_NowCount.ToString();
        }
        else
        {
            m_NowCount = 1;
            m_CountInput.text = m_NowCount.ToString();
            if(m_DownButton.activeInHierarchy)
            {
                CommonUtilBase.SetActiveRecursively(m_DownButton,false);
            }
            if(!m_UpButton.activeInHierarchy)
            {
                CommonUtilBase.SetActiveRecursively(m_UpButton, true);
            }
        }
    }
    /// <summary>
    /// Claims the reward with the chosen count, sending it to the warehouse when to_garage is true.
    /// The connect dialog is removed once the result dialog has been created. isExecuting stays set
    /// until the player closes that result dialog, so another accept or a back key in between does
    /// nothing.
    /// </summary>
    protected virtual IEnumerator AcceptTask(bool to_garage)
	{
		if (this.isExecuting)
			yield break;

		this.isExecuting = true;
		CommonUtilBase.CreateConnectDialog();
        // Stays Connect if the callback never sets it, which falls through to the default failure
        // branch.
        ServerApiResult result = ServerApiResult.Connect;
		// The count is narrowed to short for the request.
		yield return CommonApi.ChallengeItemGainStart(
			(arg1) =>
			{
				result = arg1;
			},
			m_ToFloorNo,
			to_garage,
			m_RewardItem,
			(short) m_NowCount);
		switch (result)
		{
		// Both codes show a no-space message for the chosen destination. Like every failure
		// branch, this one reports Disp rather than OK to the caller.
		case ServerApiResult.SaleOut:
		case ServerApiResult.OutOfSale:
			{
				string message_text = to_garage ? StringTable.GetStringTable( StringTable.TableData.WINDOW_CHALLENGE_REWARD_ERROR_NO_EMPTY_WAREHOUSE) : StringTable.GetStringTable( StringTable.TableData.WINDOW_CHALLENGE_REWARD_ERROR_NO_EMPTY_INVENTORY);
				OkWindowExec.Create( (res) => 
				{
					this.isExecuting = false;
					m_Result.Invoke(GameConstants.WindowResult.Disp);
					Destroy(this.gameObject);
				}, StringTable.GetStringTable( StringTable.TableData.OTHER_FAILED), message_text);
			}
			break;

		case ServerApiResult.AlreadyTaken:
		case ServerApiResult.AlreadyFinish:
			// 受け取り済み 多重に受け取っていたはず
			{
				string message_text = to_garage ? StringTable.GetStringTable( StringTable.TableData.WINDOW_CHALLENGE_REWARD_ERROR_NO_EMPTY_WAREHOUSE) : StringTable.GetStringTable( StringTable.TableData.WINDOW_CHALLENGE_REWARD_ADDED_ERROR_ITEM_TAKEN);
				OkWindowExec.Create((res) =>
				{
					this.isExecuting = false;
					m_Result.Invoke(GameConstants.WindowResult.Disp);
					Destroy(this.gameObject);
				}, StringTable.GetStringTable( StringTable.TableData.OTHER_FAILED ), message_text);
			}
			break;

		case ServerApiResult.GAMEAPIRESULT_OK:
            {

                // For items, the success text carries the name and the count; for pets, it carries
                // only the name. The item number and count are then passed to the quest progress
                // manager.
                string text = string.Format(StringTable.GetStringTable( StringTable.TableData.WINDOW_CHALLENGE_REWARD_ADDED_ITEM ), m_Element.jpName, m_NowCount );

                if(m_Element.isPet)
                {
                    text =  string.Format(StringTable.GetStringTable( StringTable.TableData.PET_REWARD_ADDED_ITEM ), m_Element.jpName );
                }

				SceneManager.questProgressManager.SetTargetItemInfo(m_Element.itemNo,m_NowCount);
                OkWindowExec.Create((res) =>
				{
					this.isExecuting = false;
					// Only the success branch reports OK to the caller.
					m_Result.Invoke(GameConstants.WindowResult.OK);
					Destroy(this.gameObject);
				}, StringTable.GetStringTable( StringTable.TableData.WINDOW_CHALLENGE_REWARD_ACCEPT_TITLE ), text );
			}
			break;

		// Catches every other result code, including the initial Connect.
		default:
			//通信失敗
			OkWindowExec.Create((res) =>
			{
				this.isExecuting = false;
				m_Result.Invoke(GameConstants.WindowResult.Disp);
				Destroy(this.gameObject);
			}, StringTable.GetStringTable( StringTable.TableData.OTHER_FAILED ), StringTable.GetStringTable( StringTable.TableData.ERROR_MOVE_SCREEN));
			break;
		}
		CommonUtilBase.DeleteConnectDialog();
	}

    override public void OnChildClick(GameObject component)
	{
		// Runs the click as a coroutine so AcceptTask can wait for the server.
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		// Dispatches on the clicked child's GameObject name, so the prefab objects must keep these
		// names.
		switch (component.name)
		{
		// 受け取る
		case "AcceptButton":
				yield return AcceptTask(false);
			break;

		// "倉庫"に送る
		case "WarehouseButton":
				yield return AcceptTask(true);
			break;

		// 戻る
		case "CancelButton":
			// Cancel reports CANCEL and closes the window immediately.
			m_Result.Invoke(GameConstants.WindowResult.CANCEL);
			Destroy(this.gameObject);
			break;

		case "UpButton":

            // A click on up or down ends any hold repeat, resets the timers to the normal interval
            // and steps once.
            m_PressFlag = false;
            m_UpDownFlag = true;
            m_CountTime = 0f;
            m_SpeadUpTime = 0f;    
            m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
                
            NumberChange(m_UpDownFlag);
			break;

		case "DownButton":

            m_PressFlag = false;
            m_UpDownFlag = false;
            m_CountTime = 0f;
            m_SpeadUpTime = 0f;    
            m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;

            NumberChange(m_UpDownFlag);
			break;

		default:
			break;
		}
	}

	override public void OnBackKey()
	{
		// The back key acts like Cancel but is ignored while a claim is running.
		if (isExecuting)
			return;

		m_Result.Invoke(GameConstants.WindowResult.CANCEL);
        Destroy(this.gameObject);
    }

    // プレスされている間の処理
    void Update()
    {
        // Update does work only while a button is held.
        if(m_PressFlag)
        {
            CountPress(m_UpDownFlag);
        }
    }
    
    // 数の増減繰り返し
    override public void OnChildPress(GameObject component,bool isPressed)
	{
		OnPressTask(component,isPressed);
	}
    
    private void OnPressTask(GameObject component,bool isPressed)
    {
		// A press starts the hold repeat at the normal interval in the pressed direction; a
		// release stops it. Presses on other children are ignored.
		switch (component.name)
		{
            case "UpButton":
                if(isPressed)
			    {
                    m_PressFlag = true;
                    m_UpDownFlag = true; 
                    m_CountTime = 0f;
                    m_SpeadUpTime = 0f;          
                    m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
                }
                else
                {
                    m_PressFlag = false;
                }
                break;
            case "DownButton":
			    if(isPressed)
			    {
                    m_PressFlag = true;
                    m_UpDownFlag = false; 
                    m_CountTime = 0f;
                    m_SpeadUpTime = 0f;          
                    m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
                }
                else
                {
                    m_PressFlag = false;
                }
            
                break;

            default:
                break;
		}

    }

    private void CountPress(bool in_UpDownFlag)
    {
        // Advances both timers by the frame time and steps at most once per frame, restarting the
        // interval from zero after each step. Over the first 1.5 s of a hold it steps about every
        // 0.25 s, roughly six times. After that the interval is 0.05 s, so at 60 frames per second
        // a step lands about every third or fourth frame. The fast rate lasts until the next press
        // or click resets it.
        m_CountTime += Time.deltaTime;
        m_SpeadUpTime += Time.deltaTime;
        if(m_CountTime >= m_IntervalTime)
        {            
            NumberChange(in_UpDownFlag); 
            m_CountTime = 0f;
        }

        if(m_SpeadUpTime >= COUNT_INTERVAL_CHANGE_TIME)
        {
            m_IntervalTime = COUNT_INTERVAL_TIME_FAST;
        }
        
    }

	private void SetFocus()
	{
		// Called from Awake, so focus is built from the inspector references before Init runs.
		UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		// Cursor order: info window, up button, count input, down button, then the accept,
		// warehouse and cancel buttons, each found as the parent of its label. The warehouse entry
		// stays in the list even when the pet layout hides that button.
		List<GameObject> focusObjList = new List<GameObject>();
		focusObjList.Add(this.transform.Find("Disp/InfoWindow").gameObject);
		focusObjList.Add(m_UpButton);
        focusObjList.Add(m_CountInput.gameObject);
        focusObjList.Add(m_DownButton);
		focusObjList.Add(m_AcceptButtonLabel.transform.parent.gameObject);
		focusObjList.Add(m_WarehouseButtonLabel.transform.parent.gameObject);
		focusObjList.Add(m_CancelButtonLabel.transform.parent.gameObject);
		return focusObjList;
    }

    #region 変数
	/// <summary>
	/// Button roots that ChangeItemDisp and ChangePetDisp reposition.
	/// </summary>
	[SerializeField]
	private GameObject m_acceptButton = null;
	[SerializeField]
	private GameObject m_warehouseButton = null;
	[SerializeField]
	private GameObject m_cancelButton = null;

	private CatalogItemInfo	m_RewardItem;
	/// <summary>
	/// Catalog data for m_RewardItem.item_no, set by SetInfo along with m_RewardItem.
	/// </summary>
	private ItemElement		m_Element;

	private ItemIcon	m_itemIcon;
	/// <summary>
	/// Floor number passed with the claim request.
	/// </summary>
	private int			m_ToFloorNo;
    /// <summary>
    /// Shared item bar parts: Awake fills the rank display through it, and SetInfo passes it the
    /// full item.
    /// </summary>
    protected ItemBarCommonParts CommonParts;
    /// <summary>
    /// Receives OK, Disp or CANCEL just before the window destroys itself.
    /// </summary>
    private System.Action<GameConstants.WindowResult> m_Result;
    #endregion
}
