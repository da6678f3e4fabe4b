/*
 * Drives the detail panel for one guild decoration style, reachable through a static instance.
 * InfoUpdate takes the selected GuildStyleBar and shows one of two views. The use-request view
 * lets the player pick a number of days with arrow buttons, by tap or hold, and shows the cost.
 * The cancel view shows the days left. Update refreshes the active view every frame and steps the
 * day count while a button is held. The OK and Cancel buttons confirm through a yes/no window,
 * call the server, show the result, then re-initialise GuildStyleMenuExec.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// ギルドスタイル詳細制御.
/// </summary>
public class GuildStyleDetailExec: UiPanelControl
{
    //滞在時間倍率(1日)
    private int m_day = 1;
    //使用コスト(1日)
    private int m_useCost = 9000;

    /// <summary>
    /// Set in Awake; if more than one instance wakes, the last one to wake is the one returned.
    /// </summary>
    private static GuildStyleDetailExec s_instance = null;
    
    /// <summary>
    /// インスタンスを取得する.
    /// </summary>
    public static GuildStyleDetailExec instance
    {
        get
        {
            return s_instance;
        }
    }

    #region SERIALIZE
    //ウィンドウタイトル.
    [SerializeField] private UILabel m_TitleLabel;

    //使用申請
    [SerializeField] private UILabel m_useTimeTitleLabel;
    [SerializeField] private UILabel m_useCostTitleLabel;
    [SerializeField] private UILabel m_useButtonLabel;

	//使用申請取り消し
	[SerializeField] private UILabel m_restTimeTitleLabel;
    [SerializeField] private UILabel m_cancelButtonLabel;

    /// <summary>
    /// Its scroll position is reset at the end of every InfoUpdate, so each newly selected style's
    /// description starts at the top.
    /// </summary>
    [SerializeField] private UIDraggablePanel m_styleDetailPanel;

    [SerializeField] private UILabel m_styleDetailLabel;

    //使用申請
    [SerializeField] private UILabel m_useTimeLabel;
    [SerializeField] private UILabel m_useCostLabel;
    [SerializeField] private GameObject m_useBtnObj;
    [SerializeField] private UISlicedSprite m_useBtnBack;
    [SerializeField] private UILabel m_useBtnLabel;

    //使用申請取消し
    [SerializeField] private UILabel m_restTimeLabel;
    [SerializeField] private GameObject m_cancelBtnObj;
    [SerializeField] private UISlicedSprite m_cancelBtnBack;
    [SerializeField] private UILabel m_cancelBtnLabel;

    //スタイルレベル(使用申請)
    [SerializeField] private UILabel m_styleLevelLabel;
    [SerializeField] private UILabel m_styleExpLabel;
    #endregion SERIALIZE

    //使用申請中の装飾表示の親
    [SerializeField] private GameObject m_UseObjectParent;
    //使用申請取り消し中の装飾表示の親
    [SerializeField] private GameObject m_CancelObjectParent;

    /// <summary>
    /// 連続動作処理の間隔.
    /// </summary>
    private readonly float PRESS_INTERVAL_TIME = 0.25f;

    /// <summary>
    /// 押しっぱ状態のオン・オフ.
    /// </summary>
    private bool m_isPress = false;
    /// <summary>
    /// 連続動作処理時間.
    /// </summary>
    private float m_PressTime;
    /// <summary>
    /// 連時タイム加算減算した日数.
    /// </summary>
    private int m_dayCount = 0;

    /// <summary>
    /// 選択中装飾スタイル.
    /// </summary>
    private GuildStyleBar m_selectBar = null;

    /// <summary>
    /// 使用申請表示中.
    /// </summary>
    private bool m_useDisp = true;
    /// <summary>
    /// 使用申請取り消し表示中.
    /// </summary>
    private bool m_cancelDisp = false;

    /// <summary>
    /// Grey tint applied to both a button's background and its label when that button's collider is
    /// disabled.
    /// </summary>
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(141, 141, 141, 255);
    private readonly Color32 ON_BUTTON_COLOR = new Color32(255, 255, 255, 255);

    /// <summary>
    /// These defaults apply only when Awake finds no matching const entry.
    /// </summary>
    private float m_secondChoiceRate = 1.2f;
    private float m_thirdChoiceRate = 1.4f;

    /// <summary>
    /// 初期化.
    /// </summary>
    protected override void Awake()
    {
        // The static instance is set before base.Awake, so it is available by the time the base
        // setup runs.
        s_instance = this;
        base.Awake();

        AddRedirectComponentToChild(m_UseObjectParent);
        AddRedirectComponentToChild(m_CancelObjectParent);

        m_useTimeTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.GUILD_STYLE_LABEL5 );
        m_useCostTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_STYLE_LABEL6);
        m_useButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_STYLE_LABEL7);

        m_restTimeTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_STYLE_LABEL5);
        m_cancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_STYLE_BUTTON2);

		// 倍率変更
		ConstElement gilld_style_const = GlobalResources.instance.constData.Find(GameConstants.GUILD_STYLE_SECOND_CHOICE_RATE);
		if (gilld_style_const != null) {
			// Only the first value of the const entry is read. The invariant culture makes a value
			// such as "1.5" parse the same whatever the device's regional decimal separator.
			m_secondChoiceRate = float.Parse(gilld_style_const.value[0], CultureInfo.InvariantCulture);
		}

		gilld_style_const = GlobalResources.instance.constData.Find(GameConstants.GUILD_STYLE_THIRD_CHOICE_RATE);
		if (gilld_style_const != null) {
			m_thirdChoiceRate = float.Parse(gilld_style_const.value[0], CultureInfo.InvariantCulture);
		}
    }

    /// <summary>
    /// 表示情報更新.
    /// </summary>
    void Update()
    {
        //使用申請
        if(m_useDisp)
		{
            // min_day and max_day come from StyleElement, so the day controls and labels do
            // nothing without one.
            if (m_selectBar != null && m_selectBar.StyleElement != null) {
                //連続動作
                if (m_isPress) {
                    // Hold-repeat timer. SetPressStatus sets it to 0, so the first step happens on
                    // the next frame and then every 0.25 seconds. For example, holding up from day
                    // 1 with max_day 5 gives 2 at once, then 3, 4 and 5 at 0.25-second intervals,
                    // and stays at 5.
                    m_PressTime -= Time.deltaTime;
                    if (m_PressTime < 0) {
                        m_PressTime = PRESS_INTERVAL_TIME;
                        // m_dayCount is +1 or -1 from the arrow pressed. The clamp keeps the day
                        // inside the style's own range, and the cost is recomputed on each step.
                        m_day = Mathf.Clamp(m_day + m_dayCount, m_selectBar.StyleElement.min_day, m_selectBar.StyleElement.max_day);
						m_useCost = CalcCost(m_day);
                    }
                }

				// Labels are rewritten every frame, not only when the day changes, so a tap
				// through ClickUp or ClickDown shows up without the hold path.
				m_useTimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_LABEL37), m_day);
                m_useCostLabel.text = m_useCost.ToString();
            }
        }
        //使用申請取り消し
        else if(m_cancelDisp)
		{
            if(m_selectBar != null) {
                if(m_selectBar.StyleEnableInfo != null) {
                    // RestDay is read every frame from the nullable StyleEnableInfo, so the label
                    // counts down live.
                    int restDay = m_selectBar.StyleEnableInfo.Value.RestDay;

                    m_restTimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_LABEL38), restDay);

                    // 残り時間が切れたら残り時間を再表示
                    if(restDay <= 0) {
                        // When the remaining days reach 0, InfoUpdate runs again. Because RestDay
                        // is no longer above 0, it switches the panel back to the use-request
                        // view.
                        InfoUpdate(m_selectBar);
                    }
                }
            }
        }
    }

	/// <summary>
	/// 情報の受け取り.
	/// </summary>
	/// <param name="_select_bar">_select_bar.</param>
	public void InfoUpdate(GuildStyleBar _select_bar) {
        //情報リセット
        ResetInfo();

        m_selectBar = _select_bar;
        // A bar with no element or no status info is treated as style 0 with 0 exp for the level
        // lookup.
        int style_no = (m_selectBar.StyleElement != null) ? m_selectBar.StyleElement.style_no : 0;
        int exp = m_selectBar.StyleStatusInfo != null ? m_selectBar.StyleStatusInfo.Value.exp : 0;
        int style_lv;
        int now_exp;
        int next_exp;
        CalcStyleLevelInfo(style_no, exp, out style_lv, out now_exp, out next_exp);
        //スタイルレベル・経験値
        if (m_styleLevelLabel != null) {
            m_styleLevelLabel.text = "Lv" + style_lv.ToString();
        }
        if (m_styleExpLabel != null) {
            // A negative exp value from the lookup is shown as dashes instead of a number.
            m_styleExpLabel.text = string.Format("{0}/{1}", now_exp >= 0 ? now_exp.ToString() : "-------", next_exp >= 0 ? next_exp.ToString() : "-------");
        }

        // ResetInfo has just set m_day back to 1, so the cost computed here is the one-day cost.
        // Without an element, m_useCost keeps the 9000 value set by ResetInfo.
        if (m_selectBar.StyleElement != null) {
            //装飾スタイル詳細
            m_styleDetailLabel.text = GuildUtil.CreateGuildStyleDescription(m_selectBar.StyleElement, m_selectBar.StyleStatusInfo);
            //タイトル名
            m_TitleLabel.text = m_selectBar.StyleElement.style_name;

            //使用料再計算
            m_useCost = CalcCost(m_day);
        }

        // A positive RestDay means the style is already in use, so the cancel view is shown in
        // place of the use-request view.
        if(m_selectBar.StyleEnableInfo != null && m_selectBar.StyleEnableInfo.Value.RestDay > 0) {
            //使用料申請中（取り消し申請オブジェクト表示）
            //使用料申請オブジェクト非表示
            m_useDisp = false;
            m_cancelDisp = true;

            // The cancel button's collider and colour follow isCancel, so it can only be clicked
            // when that flag is true.
            if(!m_selectBar.StyleEnableInfo.Value.isCancel) {
                m_cancelBtnObj.GetComponent<Collider>().enabled = false;
                m_cancelBtnBack.color = OFF_BUTTON_COLOR;
                m_cancelBtnLabel.color = OFF_BUTTON_COLOR;
            }
            else {
                m_cancelBtnObj.GetComponent<Collider>().enabled = true;
                m_cancelBtnBack.color = ON_BUTTON_COLOR;
                m_cancelBtnLabel.color = ON_BUTTON_COLOR;
            }

            //タイトル
            m_TitleLabel.text = m_selectBar.StyleElement.style_name + StringTable.GetStringTable(StringTable.TableData.GUILD_LABEL39);
        }
        else {
            //使用料申請無し（使用申請オブジェクト表示）
            //取り消し申請オブジェクトを非表示
            m_useDisp = true;
            m_cancelDisp = false;

            // The use button is enabled only when the guild still has a free style slot for its
            // level.
            if(isStyleUseEnable()) {
                m_useBtnObj.GetComponent<Collider>().enabled = true;
                m_useBtnBack.color = ON_BUTTON_COLOR;
                m_useBtnLabel.color = ON_BUTTON_COLOR;
            }
            else {
                m_useBtnObj.GetComponent<Collider>().enabled = false;
                m_useBtnBack.color = OFF_BUTTON_COLOR;
                m_useBtnLabel.color = OFF_BUTTON_COLOR;
            }
            
        }

        // Both view parents are switched every call, so exactly one of them is active afterwards.
        CommonUtilBase.SetActiveRecursively(m_UseObjectParent, m_useDisp);
        CommonUtilBase.SetActiveRecursively(m_CancelObjectParent, m_cancelDisp);

        //スタイルのスクロールエリア位置リセット
        m_styleDetailPanel.ResetPosition();
	}

    /// <summary>
    /// 情報リセット.
    /// </summary>
    public void ResetInfo() {
        // These values match the field initialisers. Clearing m_isPress also stops any hold-repeat
        // still running from the previous selection.
        m_day = 1;
        m_isPress = false;
        m_PressTime = 0f;
        m_dayCount = 0;
        m_useCost = 9000;
        m_selectBar = null;
    }

    /// <summary>
    /// 装飾が使用可能かどうか.
    /// </summary>
    /// <returns></returns>
    private bool isStyleUseEnable() {
        // Concurrent style limit by guild level: none at level 1 or below, 1 at level 2, 2 at
        // level 3, and 3 above level 3. For example, level 3 with one style in use returns true,
        // and with two in use returns false.
        if (GuildStyleMenuExec.instance.GuildLevel <= 1) {
            return false;
        }
        else if (GuildStyleMenuExec.instance.GuildLevel == 2 && GuildStyleMenuExec.instance.StyleUseCnt >= 1) {
            return false;
        }
        else if (GuildStyleMenuExec.instance.GuildLevel == 3 && GuildStyleMenuExec.instance.StyleUseCnt >= 2) {
            return false;
        }
        else if (GuildStyleMenuExec.instance.GuildLevel > 3 && GuildStyleMenuExec.instance.StyleUseCnt >= 3) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// スタイルレベルを計算.
    /// </summary>
    /// <param name="_currentExp"></param>
    /// <returns></returns>
    private void CalcStyleLevelInfo(int _styleNo, int _currentExp,out int _styleLv,out int _nowExp,out int _nextExp) {
        // The lookup also fills the exp within the current level and the exp needed for the next
        // level; when it finds no level entry, the level falls back to 1.
        var styleLvElem = GlobalResources.instance.guildStyleLevelData.find(_styleNo, _currentExp, out _nowExp, out _nextExp);
        _styleLv = styleLvElem != null ? styleLvElem.style_lv : 1;
    }

    /// <summary>
    /// 使用料を計算.
    /// </summary>
    /// <param name="_day"></param>
    /// <returns></returns>
    private int CalcCost(int _day) {
        // Used when the bar has no element, but the in-use surcharge below is still applied to it.
        int retCost = 9000;
        if (m_selectBar.StyleElement != null) {
            if(_day == 1) {
                retCost = m_selectBar.StyleElement.base_cost;
            }
            else {
                // For more than one day, the cost is base times days, minus the floor of that
                // total times days/70. For example, base 100 for 7 days gives 700 - floor(700 ×
                // 0.1) = 630.
                int costCalcResult = m_selectBar.StyleElement.base_cost * _day;
                int calcedCost = Mathf.FloorToInt(costCalcResult * (_day / 70f));
                retCost = costCalcResult - calcedCost;
            }
        }
        // Surcharge by number of styles already in use: none for 0, the second rate (1.2 by
        // default) for 1, and the third rate (1.4 by default) for 2 or more. For example, 630 with
        // one style in use becomes floor(630 × 1.2) = 756.
        if(GuildStyleMenuExec.instance.StyleUseCnt == 1) {
            retCost = Mathf.FloorToInt(retCost * m_secondChoiceRate);
        } else if(GuildStyleMenuExec.instance.StyleUseCnt >= 2) {
            retCost = Mathf.FloorToInt(retCost * m_thirdChoiceRate);
        } 
        return retCost;
    }

    /// <summary>
    /// OK、キャンセルボタン押した時処理.
    /// </summary>
    /// <param name="component">Component.</param>
    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// Clicks the task.
    /// </summary>
    /// <returns>The task.</returns>
    /// <param name="component">Component.</param>
    private IEnumerator OnClickTask(GameObject component)
    {
        // Stays false unless the player answers yes, so the server call is skipped and InitInfo
        // receives true.
        bool yesno = false;

        switch (component.name)
        {
            case "OKButton":
                // A bar with no element ignores the OK button entirely.
                if( m_selectBar.StyleElement == null ){
                    break;
                }

                //利用できる数を超えていたら何もしない(ここまでこれないはずたが・・・)
                if (!isStyleUseEnable()) {
                    break;
                }

                //YESNO窓表示
                CommonUtilBase.SetChildActiveRecursively(gameObject, false);

                // This panel and the style menu are hidden while the yes/no window is open; the
                // InitInfo call at the end brings the menu back.
                GuildStyleMenuExec.instance.WindowOFF();

                yield return GuildManager.CreateYesNoWindowTask(
                    (bool _flag) =>
                    {
                        yesno = _flag;
                    }
                   , StringTable.GetStringTable(StringTable.TableData.GUILD_STYLE_LABEL12)
                   , string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_STYLE_LABEL13), m_selectBar.StyleElement.style_name));

                if (yesno)
                {
                    //「はい」なら処理
                    //通信中のアイコンは表示して、操作できないように
                    CommonUtilBase.CreateConnectDialog();

                    //使用申請
                    ServerApiResult api_result = ServerApiResult.NG;
                    // Sends the style number and the currently chosen day count. api_result stays
                    // NG if the callback does not run, which leads to the failure message.
                    yield return CommonApi.GuildStyleUseStart((GuildStyleUseResponse _obj) => 
                        {
                            api_result = _obj.result;
                        }, 
                        m_selectBar.StyleElement.style_no, 
                        m_day);

                    //通信中のアイコンは削除
                    CommonUtilBase.DeleteConnectDialog();

                    //OKウィンドウ表示
                    string okTitle = string.Empty;
                    string okMsg = string.Empty;
                    if (api_result == ServerApiResult.GAMEAPIRESULT_OK) {
                        okTitle = StringTable.GetStringTable(StringTable.TableData.GUILD_STYLE_LABEL14);
                        okMsg = string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_STYLE_LABEL15), m_selectBar.StyleElement.style_name);
                    } else {
                        okTitle = StringTable.GetStringTable(StringTable.TableData.GUILD_STYLE_LABEL16);
                        okMsg = StringTable.GetStringTable(StringTable.TableData.GUILD_STYLE_LABEL17);
                    }

                    yield return GuildManager.CreateOkWindowTask(okTitle, okMsg);
                }

                //各情報更新
                yield return GuildStyleMenuExec.instance.InitInfo(!yesno);
                break;

            case "CancelButton":

                //YESNO窓表示
                CommonUtilBase.SetChildActiveRecursively(gameObject, false);

                GuildStyleMenuExec.instance.WindowOFF();

                yield return GuildManager.CreateYesNoWindowTask(
                    (bool _flag) =>
                    {
                        yesno = _flag;
                    }
                   , StringTable.GetStringTable(StringTable.TableData.GUILD_STYLE_LABEL18)
                   , string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_STYLE_LABEL19),m_selectBar.StyleElement.style_name));

                if (yesno)
                {
                    CommonUtilBase.CreateConnectDialog();

                    ServerApiResult api_result = ServerApiResult.NG;
                    // This request reports its result as an int, which is cast to ServerApiResult
                    // for the same success check as the use request.
                    yield return CommonApi.GuildStyleCancelStart((int _arg0) => {
                            api_result = (ServerApiResult)_arg0;
                        }, 
                        m_selectBar.StyleElement.style_no);

                    //通信中のアイコンは削除
                    CommonUtilBase.DeleteConnectDialog();


                    string okTitle = string.Empty;
                    string okMsg = string.Empty;
                    if (api_result == ServerApiResult.GAMEAPIRESULT_OK) {
                        okTitle = StringTable.GetStringTable(StringTable.TableData.GUILD_STYLE_LABEL20);
                        okMsg = string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_STYLE_LABEL21),m_selectBar.StyleElement.style_name);
                    } else {
                        okTitle = StringTable.GetStringTable(StringTable.TableData.GUILD_STYLE_LABEL18);
                        // On failure, the title repeats the confirmation title and the message is
                        // a generic system text.
                        okMsg = StringTable.SystemUI1;
                    }

                    yield return GuildManager.CreateOkWindowTask(okTitle, okMsg);
                }

                //各情報更新
                yield return GuildStyleMenuExec.instance.InitInfo(!yesno);
                break;
            
            default:
                break;
        }
        yield return null;
    }

    public override void OnChildPress(GameObject component, bool isPressed)
    {
        StartCoroutine(OnPressTask(component, isPressed));
    }

    private IEnumerator OnPressTask(GameObject component, bool isPressed)
    {
        // Up presses add one day per step and down presses subtract one; releasing either ends the
        // hold-repeat in Update.
        switch (component.name)
        {
            case "ArrowUpButton":
                SetPressStatus(isPressed, 1);
                break;

            case "ArrowDownButton":
                SetPressStatus(isPressed, -1);
                break;

            default:
                break;
        }
        yield return null;
    }

    /// <summary>
    /// 押下状態から設定.
    /// </summary>
    /// <param name="_isPressed"></param>
    /// <param name="_countDelta"></param>
    private void SetPressStatus(bool _isPressed,int _countDelta) {
        // A new press sets the timer to 0 so Update steps on its next frame. A release only clears
        // m_isPress, leaving m_dayCount as it was until the next press.
        if (_isPressed)
        {
            m_isPress = true;
            m_PressTime = 0;
            m_dayCount = _countDelta;

        }
        else
        {
            m_isPress = false;
        }
    }

    /// <summary>
    /// フォーカスが当たるオブジェクトのリストを返す.
    /// </summary>
    /// <returns></returns>
    public List<GameObject> GetFocusObjList() {
        List<GameObject> focusObjList = new List<GameObject>();
        // The first three entries are found by path relative to this transform, so renaming those
        // children breaks the lookup.
        focusObjList.Add(transform.Find("Disp/StyleDetailFrame").gameObject);
        focusObjList.Add(transform.Find("UseDisp/ArrowUpButton").gameObject);
        focusObjList.Add(transform.Find("UseDisp/ArrowDownButton").gameObject);
        focusObjList.Add(m_cancelBtnObj);
        focusObjList.Add(m_useBtnObj);
        return focusObjList;
    }

    /// <summary>
    /// 日数を1日増やす.
    /// </summary>
    public void ClickUp() {
        // Steps the day by one at once and updates the labels. Setting the timer to the full
        // interval makes any running hold-repeat wait a full 0.25 seconds before its next step.
        if (m_useDisp) {
            if (m_selectBar != null && m_selectBar.StyleElement != null) {
                m_PressTime = PRESS_INTERVAL_TIME;
                m_day = Mathf.Clamp(m_day + 1, m_selectBar.StyleElement.min_day, m_selectBar.StyleElement.max_day);
                m_useCost = CalcCost(m_day);

                m_useTimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_LABEL37), m_day);
                m_useCostLabel.text = m_useCost.ToString();
            }
        }
    }

    /// <summary>
    /// 日数を1日減らす.
    /// </summary>
    public void ClickDown() {
        // Mirror of ClickUp; the clamp stops the day at min_day.
        if (m_useDisp) {
            if (m_selectBar != null && m_selectBar.StyleElement != null) {
                m_PressTime = PRESS_INTERVAL_TIME;
                m_day = Mathf.Clamp(m_day - 1, m_selectBar.StyleElement.min_day, m_selectBar.StyleElement.max_day);
                m_useCost = CalcCost(m_day);

                m_useTimeLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GUILD_LABEL37), m_day);
                m_useCostLabel.text = m_useCost.ToString();
            }
        }
    }
}
