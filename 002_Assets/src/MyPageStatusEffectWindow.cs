/*
 * Builds a my-page window that lists the player's active status effects as a pool of bars and, for
 * the selected bar, shows its individual buff lines with remaining time. Awake creates fixed pools
 * of status bars and buff bars, all hidden; a bar counts as free while its GameObject is inactive,
 * so StatusBar_GetEmptyBar returns the first inactive bar and activating it marks it used. Start
 * claims one bar as the total bar and starts GerBuffInfo. That coroutine fills party and link
 * bonus bars, course bars and other buff bars from server responses, adding course constants into
 * courseParam before SetTotalBonusParameter sums everything into the total bar. Update redraws the
 * selected bar's buff lines every frame, and closing sends WindowResult.Close through the callback
 * given to Create and then destroys the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マイページ　ステータス効果ウィンドウ
/// </summary>
public class MyPageStatusEffectWindow : UiPanelControl
{
    // -----------------------------------------------------------
    // ■内部クラス

    /// <summary>
    /// クラスパラメータ
    /// </summary>
    public class totalCourseParam
    {
        /// <summary>
        /// Each field holds one course bonus read from constData by GetCourseParam; instances are
        /// summed with + so that courseParam ends as the total over every course bar shown.
        /// </summary>
        public int drop;
        public int exp;
        public int jobexp;
        public int bagCapacity;
        public int auctionCapacity;
        public int trade;
        public int mail;
        public int bagStack;
        public int warehouseStack;
        public int shortCutMaxPage;

        /// <summary>
        /// Zeroes every field through Reset, so a fresh instance adds nothing when summed.
        /// </summary>
        public totalCourseParam()
        {
            Reset();
        }

        /// <summary>
        /// Field-by-field constructor used by operator + to build the sum.
        /// </summary>
        public totalCourseParam(int drop, int exp, int jobexp, int bagCapacity, int auctionCapacity, int trade, int mail, int bagStack, int warehouseStack, int shortCutMaxPage)
        {
            this.drop = drop;
            this.exp = exp;
            this.jobexp = jobexp;
            this.bagCapacity = bagCapacity;
            this.auctionCapacity = auctionCapacity;
            this.trade = trade;
            this.mail = mail;
            this.bagStack = bagStack;
            this.warehouseStack = warehouseStack;
            this.shortCutMaxPage = shortCutMaxPage;
        }

        //加算
        public static totalCourseParam operator +(totalCourseParam x, totalCourseParam y)
        {
            // Adds field by field into a new instance and leaves both operands unchanged; for
            // example drop 5 plus drop 10 gives drop 15, and every other field is summed the same
            // way.
            totalCourseParam result = new totalCourseParam(x.drop + y.drop,
                                                          x.exp + y.exp,
                                                          x.jobexp + y.jobexp,
                                                          x.bagCapacity + y.bagCapacity,
                                                          x.auctionCapacity + y.auctionCapacity,
                                                          x.trade + y.trade,
                                                          x.mail + y.mail,
                                                          x.bagStack + y.bagStack,
                                                          x.warehouseStack + y.warehouseStack,
                                                          x.shortCutMaxPage + y.shortCutMaxPage
                                                          );
            return result;
        }

        ///リセット
        public void Reset()
        {
            drop = 0;                   //くじ切符ドロップ率
            exp  = 0;                   //経験値ボーナス
            jobexp =  0;                //職業経験値ボーナス
            bagCapacity = 0;            //バッグ数増量
            auctionCapacity = 0;        //オークション出品数増量
            trade = 0;                  //個人間取引同時トレード数
            mail = 0;                   //メール添付増量
            bagStack = 0;               //バッグアイテム1マス所持数増量
            warehouseStack = 0;         //倉庫アイテム1マス所持数増量
            shortCutMaxPage = 0;        //ショートカットページ追加
        }
    }

    // -----------------------------------------------------------
    // ■定数

    private static readonly float STATUS_BAR_SIZE_Y = 80f;
    private static readonly float BUFF_BAR_SIZE_Y   = 70f;

    /// <summary>
    /// Pool sizes: at most 30 status bars, the total bar included, and at most 11 buff lines for
    /// the selected bar. Entries beyond these are dropped, because StatusBar_GetEmptyBar returns
    /// null or Update stops early.
    /// </summary>
    private static readonly int STATUS_BAR_NUM_MAX = 30;
    private static readonly int BUFF_BAR_NUM_MAX   = 11;

    /// <summary>
    /// The drag panel is enabled when the selected bar has this many effect entries or more
    /// (&gt;=), not only when there are more.
    /// </summary>
    private static readonly int BUFF_BAR_SCROLL_NUM = 6;        //スクロールを有効にする数

    /// <summary>
    /// Name given to every pooled status bar; OnChildClick matches on it to send bar clicks to
    /// EffectBar_Select.
    /// </summary>
    private const string EffectBarName  = "EffectBar";


    // -----------------------------------------------------------
    // ■Inspector参照 

    [SerializeField] UILabel m_ItemEffectTitleLabel;
    [SerializeField] UILabel m_StatusEffectTitleLabel;
    [SerializeField] UILabel m_ButtonCloseLabel;
    [SerializeField] UIGrid m_BarRoot;
    [SerializeField] UIScrollBar m_BarSlider;
    /// <summary>
    /// Scroll container for the buff lines; the code uses its BarRoot, AddBar, draggablePanel and
    /// ScrollReset.
    /// </summary>
    [SerializeField]    ScrollBarPanel_lambda m_BuffScrollBarPanel;
    [SerializeField] GameObject m_helpBookButton;
    /// <summary>
    /// Set in Awake only when this window's content invite entry exists and is enabled; while null,
    /// the help button is hidden and OnClickHelpBook returns at once.
    /// </summary>
    private HelpBookElement helpBookElement;


    // -----------------------------------------------------------
    // ■メンバ変数
    private UIFocusableComponent m_FocusCom;
    /// <summary>
    /// Becomes true on the close button or the back key, whether or not a result callback exists;
    /// read from outside through IsEnd.
    /// </summary>
    private bool m_IsEnd = false;
    private List<MyPageStatusEffectBar> m_StatusBarList;
    private List<MyPageBuffEffectBar>   m_BuffEffectBarList;      //バフ効果
    /// <summary>
    /// Tweeners on this GameObject, played by SetVisible.
    /// </summary>
    private UITweener[] m_Tweens = null;

    /// <summary>
    /// Bar whose buff lines Update draws each frame; null until EffectBar_Select first runs, so no
    /// lines are drawn before then.
    /// </summary>
    private MyPageStatusEffectBar m_SelectStatusEffectBar = null;

    /// <summary>
    /// Bar claimed in Start that shows the summed bonuses; its isTotal flag makes EffectBar_Select
    /// recompute the sums whenever it is selected.
    /// </summary>
    private MyPageStatusEffectBar totalEffectBar;

    /// <summary>
    /// Response from GetPartyBonusBuff; while null, the party and link terms are left out of the
    /// totals.
    /// </summary>
    private PartyGetBonusInfoResponse partyBonusInfo = null;

    /// <summary>
    /// Callback passed to Create and invoked with WindowResult.Close when the window closes.
    /// </summary>
    private System.Action<GameConstants.WindowResult>   result;

    /// <summary>
    /// Sum of the constants for each course bar shown; reset at the start of GerBuffInfo and added
    /// to through SetCourseParam.
    /// </summary>
    private totalCourseParam courseParam;

    /// <summary>
    /// True once all three course buffs are present and the combined-course bar has been shown;
    /// passed to the total bar.
    /// </summary>
    private bool isAllCourse = false;

    // -----------------------------------------------------------
    // ■プロパティ

    /// <summary>
    /// 外部から終了監視を行う
    /// </summary>
    public bool IsEnd
    {
        get{ return this.m_IsEnd; }
    }



    // -----------------------------------------------------------
    // ■メソッド

    

    /// <summary>
    /// インスタンス作成
    /// </summary>
    /// <param name="res"></param>
    /// <returns></returns>
    public static MyPageStatusEffectWindow Create( System.Action<GameConstants.WindowResult> res )
    {
        // The callback is assigned only after the window object exists, and it is read only when
        // the window closes.
        MyPageStatusEffectWindow window = CommonApi.CreateUi(
            GameConstants.UI_ROOT_PATH,
            "ui/MyPage/MyPageStatusEffectWindow").GetComponent<MyPageStatusEffectWindow>();

        window.result = res;

        return window;
    }

    /// <summary>
    /// Awake
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        //ステータスウィンドウプレハブ情報取得
        m_StatusBarList = new List<MyPageStatusEffectBar>();
        // Fills the status bar pool under the grid; each bar starts inactive, which is what marks
        // it as free for StatusBar_GetEmptyBar.
        for( int i = 0; i < STATUS_BAR_NUM_MAX; ++i ){

            GameObject go = CommonApi.CreateUi( this.m_BarRoot.gameObject,
                                                          null,
                                                          "ui/MyPage/MyPageStatusEffectBar",
                                                          true );

            if (go != null)
            {
                // This shared name is what OnChildClick switches on to recognise a status bar.
                go.name = EffectBarName;

                // Links the bar to this panel through an added UiComponentControl, so its clicks
                // can reach OnChildClick.
                var component = go.AddComponent<UiComponentControl>();
                if (component != null)
                {
                    component.panelControll = this;
                }

                var bar = go.GetComponent<MyPageStatusEffectBar>();
                // List order is creation order, and StatusBar_GetEmptyBar scans in this order, so
                // earlier bars are handed out first.
                m_StatusBarList.Add( bar);

                //一度全部非アクティブで初期化しておく
                CommonUtilBase.SetActiveRecursively(go, false);
            }
        }



        //バフ効果ウィンドウプレハブ情報取得
        m_BuffEffectBarList = new List<MyPageBuffEffectBar>();
        // Fills the buff line pool inside the scroll panel, registering each line with the panel.
        for( int i = 0; i < BUFF_BAR_NUM_MAX; ++i ){
            GameObject go = CommonApi.CreateUi( this.m_BuffScrollBarPanel.BarRoot.gameObject,
                                                          null,
                                                          "ui/MyPage/MyPageBuffEffectBar",
                                                          true );
            if( go != null ){
                m_BuffScrollBarPanel.AddBar(go);

                //位置情報調整
                Vector3 work = go.transform.localPosition;
                // Stacks the lines downward by hand, one BUFF_BAR_SIZE_Y step per index, with z
                // pinned to 0.
                work.y = (-BUFF_BAR_SIZE_Y * i);
                work.z = 0f;
                go.transform.localPosition = work;

                MyPageBuffEffectBar bar = go.GetComponent<MyPageBuffEffectBar>();
                m_BuffEffectBarList.Add(bar);

                //一度全部非アクティブで初期化しておく
                CommonUtilBase.SetActiveRecursively(go, false);
            }
        }

        // トゥイーン情報の取得
        m_Tweens = this.gameObject.GetComponents<UITweener>();
        // Plays the show tweens as soon as the window is set up.
        this.SetVisible( true );

        // The help book is looked up only through an enabled invite entry for this window; any
        // other case leaves helpBookElement null.
        ContentInviteElement? elem = GlobalResources.instance.contentInviteData.Find( UiWindowNameEnum.MyPageStatusEffectWindow );
        if(elem.HasValue)
        {
            if(elem.Value.isEnable)
            {
                this.helpBookElement = GlobalResources.instance.helpBookData.find(elem.Value.help_book_id);
            }
        }
        if(this.helpBookElement == null)
        {
            this.m_helpBookButton.SetActive(false);
        }

        // Builds the focus component from every pooled bar now; GerBuffInfo later refreshes its
        // parts once the bars hold data.
        this.SetFocus();

        // courseParam must exist before Start's coroutine calls Reset on it.
        courseParam = new totalCourseParam();
    }

    ///Start
    private void Start()
    {
        // Fills the title and button texts from the string table.
        this.m_ItemEffectTitleLabel.text   = StringTable.GetStringTable( StringTable.TableData.MYPAGE_ITEM_EFFECT );
        this.m_StatusEffectTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.MYPAGE_STATUS_EFFECT );
        this.m_ButtonCloseLabel.text       = StringTable.GetStringTable( StringTable.TableData.MYPAGE_BUTTON_CLOSE );
       
        // The total bar takes the first free bar before any data bar is claimed. When the pool was
        // fully created, that makes it m_StatusBarList[0], which GerBuffInfo later selects.
        totalEffectBar = StatusBar_GetEmptyBar();
        totalEffectBar.TimeHide = true;
        totalEffectBar.isTotal = true;
        totalEffectBar.SetParameter( StringTable.GetStringTable( StringTable.TableData.MYPAGE_TOTAL ), 0 );
        totalEffectBar.gameObject.SetActive(true);

        // Loads party, course and buff data asynchronously after the total bar is ready.
        StartCoroutine(GerBuffInfo());
    }

    //更新
    private void Update()
    {
        // Rewrites the selected bar's buff lines on every frame, so the remaining times shown keep
        // counting down.
        if(this.m_SelectStatusEffectBar != null){
            int barindex = 0;

            //経験値等のバフ情報をセットバーにセット
            if(m_SelectStatusEffectBar.EffectList != null){
                foreach (BuffExElement element in m_SelectStatusEffectBar.EffectList.list)
                {
                    if (barindex >= m_BuffEffectBarList.Count)
                    {
                        break;
                    }

                    MyPageBuffEffectBar bar = m_BuffEffectBarList[barindex];

                    //表示する時間
                    int time = 0;
                    // Absolute-time effects use the bar's TimeAbsEnd minus TimeAbsUse; other
                    // effects use the element's own effect_time minus the bar's TimeUse. For
                    // example, effect_time 3600 with TimeUse 600.4 truncates to 600 and shows
                    // 3000; a negative result is shown as 0.
                    if(element.effect_is_time_abs)
                    {
                        time = m_SelectStatusEffectBar.TimeAbsEnd - (int)m_SelectStatusEffectBar.TimeAbsUse;
                    }
                    else
                    {
                        time = element.effect_time - (int)m_SelectStatusEffectBar.TimeUse;
                    }
                    if(time < 0)
                    {
                        time = 0;
                    }

                    bar.SetParameter( element.GetStringEffect(),
                                      time );

                    // The line hides its timer whenever the selected bar hides its own.
                    bar.TimeHide = m_SelectStatusEffectBar.TimeHide;

                    CommonUtilBase.SetActiveRecursively(bar.gameObject, true);

                    ++barindex;
                }
            }

            //パッチフリーズ、限定アクセサリー等の区切りがないバフ情報をセット
            foreach (string effectText in m_SelectStatusEffectBar.SpecialEffectList){
                if(barindex >= m_BuffEffectBarList.Count){
                    break;
                }

                MyPageBuffEffectBar bar = m_BuffEffectBarList[barindex];

                bar.SetParameter(effectText, 0);
                bar.TimeHide = true;

                CommonUtilBase.SetActiveRecursively(bar.gameObject, true);

                ++barindex;
            }
        }

    }


    /// <summary>
    /// クリックされたイベント
    /// </summary>
    /// <param name="_component"></param>
    public override void OnChildClick( GameObject _component )
    {
        // Routes clicks by the GameObject name of the clicked child.
        switch( _component.name )
        {
        // The window is destroyed only when a result callback exists; m_IsEnd is set either way.
        case "ButtonClose":
            this.m_IsEnd = true;
            if (this.result != null) {
                this.result(GameConstants.WindowResult.Close);
                UnityEngine.Object.Destroy(this.gameObject);
            }
            break;
        case "HelpBookButton":
            this.OnClickHelpBook();
            break;
        // Any pooled status bar carries this name, so clicking one selects it.
        case EffectBarName:
            var bar = _component.GetComponent<MyPageStatusEffectBar>();
            this.EffectBar_Select(bar);
            break;
        }
    }

    private void OnClickHelpBook()
    {
        if(this.helpBookElement == null)
        {
            return;
        }
        // Hides this window while the help content is open; the completion callback shows it again
        // whatever result it gets.
        this.gameObject.SetActive(false);
        HelpContentExec.Create( (bool res) =>
        {
            this.gameObject.SetActive(true);
        }, this.helpBookElement );
    }

    /// <summary>
    /// Back
    /// </summary>
    public override void OnBackKey()
    {
        // Same close path as the close button.
        this.m_IsEnd = true;
        if (this.result != null) {
            this.result(GameConstants.WindowResult.Close);
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// ステータス、バフ効果情報取得
    /// </summary>
    /// <returns></returns>
    private IEnumerator GerBuffInfo()
    {
        // Clears the course sums so they are built only from the course bars claimed during this
        // run.
        courseParam.Reset();

        //パーティセットボーナスバー情報セット
        yield return GetPartyBonusBuff();

        // Lays out the grid again after the party bars are activated.
        m_BarRoot.Reposition();

        //経験値等のバフ情報をセットバーにセット
        yield return GetBuffExList();

        //合計バフ情報のセット
        SetTotalBonusParameter();

        //効果が一つでもあれば選択状態にする
        if(StatusBar_GetUsedCount() > 0){
            EffectBar_Select(m_StatusBarList[0]);
        }

        m_BarRoot.Reposition();

        m_BuffScrollBarPanel.BarRoot.Reposition();


        // フォーカスの設定
        this.m_FocusCom.SetParts(GetFocusObjList(), true);
        yield break;
    }

    /// <summary>
    /// Sums exp, job exp and drop over all active bars with an effect list, adds the party bonus
    /// and course values, and writes the result into the total bar.
    /// </summary>
    private void SetTotalBonusParameter()
    {
        int exp = 0;
        int jobExp = 0;
        int drop = 0;
                
        for( int i = 0 ; i < m_StatusBarList.Count ; i++ ){
            if(!m_StatusBarList[i].gameObject.activeSelf){
                continue;
            }

            if(m_StatusBarList[i].EffectList == null){
                continue;
            }

            List<BuffExElement> effectParams = m_StatusBarList[i].EffectList.list;
            for( int j = 0 ; j < effectParams.Count ; j++ ){

                //残り時間を確認
                int time = 0;
                if(effectParams[j].effect_is_time_abs)
                {
                    time = m_StatusBarList[i].TimeAbsEnd - (int)m_StatusBarList[i].TimeAbsUse;
                }
                else
                {
                    time = effectParams[j].effect_time - (int)m_StatusBarList[i].TimeUse;
                }
                // Expired effects are left out of the sum, while Update still shows them with time
                // 0. For example, effect_time 600 with TimeUse 600 gives 0 and is skipped.
                if(time <= 0){
                    continue;
                }

                // Only the Exp, JobExp and Drop effect types are summed; every other type is
                // ignored here.
                BuffExElement.BuffExEffectType type = (BuffExElement.BuffExEffectType)effectParams[j].effect_type;
                
                if( type == BuffExElement.BuffExEffectType.Exp){        //経験値UP
                    exp += effectParams[j].effect_value;
                }
                else if(type == BuffExElement.BuffExEffectType.JobExp){ //職業経験値UP
                    jobExp += effectParams[j].effect_value ;
                }
                else if(type == BuffExElement.BuffExEffectType.Drop){    //ドロップ率UP
                    drop += effectParams[j].effect_value;
                }
            }
        }

        // Both the full-party bonus and the link bonus are added when the party response exists.
        if(partyBonusInfo != null)
        {
               exp += partyBonusInfo.fullPartyExpPercentage + partyBonusInfo.linkBuffExpPercentage;
               jobExp += partyBonusInfo.fullPartyJobExpPercentage + partyBonusInfo.linkBuffJobExpPercentage;
               drop += partyBonusInfo.fullPartyDropPercentage + partyBonusInfo.linkBuffDropPercentage;
        }

        // Clears the total bar's text-only lines before setting the totals; this method runs again
        // each time the total bar is selected.
        totalEffectBar.SpecialEffectList.Clear();
        // Course values are added to the buff sums for exp, job exp and drop; the remaining fields
        // come only from courses.
        totalEffectBar.SetTotalBonusParameter(
            courseParam.exp + exp,
            courseParam.jobexp + jobExp,
            courseParam.drop + drop,
            courseParam.bagCapacity,
            courseParam.auctionCapacity,
            courseParam.trade,
            courseParam.mail,
            courseParam.bagStack,
            courseParam.warehouseStack,
            courseParam.shortCutMaxPage,
            isAllCourse    
            );
    }

    /// <summary>
    /// 経験値等の効果が載ったバフ取得
    /// </summary>
    /// <returns></returns>
    private IEnumerator GetBuffExList()
    {
        BuffExListResponsePacket _buffExResPacket = null;

        //リクエスト送信
        yield return NetManager.inst.ExchangePacket<BuffExListResponsePacket>(
            ( BuffExListResponsePacket obj ) => { _buffExResPacket = obj; },
            new BuffExListRequestPacket());

        // 所持している課金プランのバフIDをGlobalDataから解析
        var buffIdCourse300 = int.Parse(GlobalResources.instance.constData.Find(GameConstants.BUFFEX_ACCOUNT_COURSE_300).value[0]);
        var buffIdCourse500 = int.Parse(GlobalResources.instance.constData.Find(GameConstants.BUFFEX_ACCOUNT_COURSE_500).value[0]);
        var buffIdCourse700 = int.Parse(GlobalResources.instance.constData.Find(GameConstants.BUFFEX_ACCOUNT_COURSE_700).value[0]);

        // コース表記名をStringTableから取得
        var strCourse300 = StringTable.GetStringTable(StringTable.TableData.MYPAGE_BILLING_COURSE_300);
        var strCourse500 = StringTable.GetStringTable(StringTable.TableData.MYPAGE_BILLING_COURSE_500);
        var strCourse700 = StringTable.GetStringTable(StringTable.TableData.MYPAGE_BILLING_COURSE_700);
        // On Android with Japanese text, other course labels are chosen, depending on the platform
        // flag or on the app name matching the development name.
        if (Application.platform == RuntimePlatform.Android && StringTable.languageType == LanguageType.Japanese)
        {
            if (GameSystem.IsOnesCompanyPlatform || PluginUtil.GetAppliName().Equals(GameConstants.developAppName))
            {
                strCourse300 = StringTable.GetStringTable(StringTable.TableData.MYPAGE_BILLING_COURSE_GACHA_350);
                strCourse500 = StringTable.GetStringTable(StringTable.TableData.MYPAGE_BILLING_COURSE_GACHA_500);
                strCourse700 = StringTable.GetStringTable(StringTable.TableData.MYPAGE_BILLING_COURSE_GACHA_700);
            }
            else
            {
                strCourse300 = StringTable.GetStringTable(StringTable.TableData.MYPAGE_BILLING_COURSE_350);
                strCourse500 = StringTable.GetStringTable(StringTable.TableData.MYPAGE_BILLING_COURSE_500_NEW);
                strCourse700 = StringTable.GetStringTable(StringTable.TableData.MYPAGE_BILLING_COURSE_700_NEW);
            }
        }

        // コース判定用バフ情報を取得
        BuffExInfo Course300 = new BuffExInfo();
        BuffExInfo Course500 = new BuffExInfo();
        BuffExInfo Course700 = new BuffExInfo();
        bool isCourse300 = false;
        bool isCourse500 = false;
        bool isCourse700 = false;
        // Copies each server entry whose ID matches one of the three course IDs.
        for (int i = 0; i < _buffExResPacket.BuffEx.Length; i++)
        {
            var bid = _buffExResPacket.BuffEx[i].id;
            if (bid == buffIdCourse300)
            {
                Course300 = _buffExResPacket.BuffEx[i];
            }
            else if (bid == buffIdCourse500)
            {
                Course500 = _buffExResPacket.BuffEx[i];
            }
            else if (bid == buffIdCourse700)
            {
                Course700 = _buffExResPacket.BuffEx[i];
            }
        }

        //時間をマイページ用、且つ最新の残り時間を反映する為の処理
        if(Application.isEditor == false)
        {
            DateTime nowTime = new DateTime();
            yield return CommonApi.GetServerTime((DateTime arg1) => { nowTime = arg1; });

            MyPageCourseInfo courseInfo = new MyPageCourseInfo();
            yield return GameSystem.inst.StartCoroutine(MyPageCourseInfo.Request(courseInfo, GameSystem.inst));
            if(!courseInfo.IsRequestError)
            {
                if(courseInfo.IsCourseType_Normal300 || courseInfo.IsCourseType_Normal350)
                {
                    Course300.id = buffIdCourse300;
                    if (courseInfo.TimeLimit_Normal300.HasValue)
                    {
                        // Remaining seconds are the course limit minus server time. They replace
                        // the buff's own time only when longer: a limit 7200 s away against a buff
                        // with end 5000 and use 1000 (4000 left) sets end to 7200 and use to 0.
                        int time = (int)(courseInfo.TimeLimit_Normal300.Value - nowTime).TotalSeconds;
                        if (time > Course300.time_abs_end - Course300.time_abs_use)
                        {
                            Course300.time_abs_end = time;
                            Course300.time_abs_use = 0;
                        }
                    }
                    else
                    {
                        // A course with no time limit marks its flag, which hides the timer on its
                        // bar.
                        isCourse300 = true;
                    }
                }
                if(courseInfo.IsCourseType_Normal500)
                {
                    Course500.id = buffIdCourse500;
                    if (courseInfo.TimeLimit_Normal500.HasValue)
                    {
                        int time = (int)(courseInfo.TimeLimit_Normal500.Value - nowTime).TotalSeconds;
                        if (time > Course500.time_abs_end - Course500.time_abs_use)
                        {
                            Course500.time_abs_end = time;
                            Course500.time_abs_use = 0;
                        }
                    }
                    else
                    {
                        isCourse500 = true;
                    }
                }
                if (courseInfo.IsCourseType_Normal700)
                {
                    Course700.id = buffIdCourse700;
                    if (courseInfo.TimeLimit_Normal700.HasValue)
                    {
                        int time = (int)(courseInfo.TimeLimit_Normal700.Value - nowTime).TotalSeconds;
                        if (time > Course700.time_abs_end - Course700.time_abs_use)
                        {
                            Course700.time_abs_end = time;
                            Course700.time_abs_use = 0;
                        }
                    }
                    else
                    {
                        isCourse700 = true;
                    }
                }
            }
        }

        //スポットアプリから戻ってきたデータの読み込み
        if (Course300.id == buffIdCourse300)
        {
            var dataBar = StatusBar_GetEmptyBar();
            if(dataBar != null)
            {
                dataBar.SetShopCourseParameter(MyPageStatusEffectBar.SetShopCourseParameterType.Course300, strCourse300, Course300.time_abs_end, Course300.time_abs_use);
                dataBar.TimeHide = isCourse300;
                CommonUtilBase.SetActiveRecursively(dataBar.gameObject, true);
                SetCourseParam(MyPageStatusEffectBar.SetShopCourseParameterType.Course300);
            }
        }

        //スポット会員プラン Bronze　の購入
        if (Course500.id == buffIdCourse500)
        {
            var dataBar = StatusBar_GetEmptyBar();
            if (dataBar != null)
            {
                dataBar.SetShopCourseParameter(MyPageStatusEffectBar.SetShopCourseParameterType.Course500, strCourse500, Course500.time_abs_end, Course500.time_abs_use);
                dataBar.TimeHide = isCourse500;
                CommonUtilBase.SetActiveRecursively(dataBar.gameObject, true);
                SetCourseParam(MyPageStatusEffectBar.SetShopCourseParameterType.Course500);
            }
        }

        //スポット会員プラン Silver　の購入
        if (Course700.id == buffIdCourse700)
        {
            var dataBar = StatusBar_GetEmptyBar();
            if (dataBar != null)
            {
                dataBar.SetShopCourseParameter(MyPageStatusEffectBar.SetShopCourseParameterType.Course700, strCourse700, Course700.time_abs_end, Course700.time_abs_use);
                dataBar.TimeHide = isCourse700;
                CommonUtilBase.SetActiveRecursively(dataBar.gameObject, true);
                SetCourseParam(MyPageStatusEffectBar.SetShopCourseParameterType.Course700);
            }
        }

        //全コース
        if (Course300.id == buffIdCourse300 && Course500.id == buffIdCourse500 && Course700.id == buffIdCourse700)
        {
            var dataBar = StatusBar_GetEmptyBar();
            if (dataBar != null)
            {
                dataBar.SetShopCourseParameter(MyPageStatusEffectBar.SetShopCourseParameterType.CourseAll, StringTable.GetStringTable(StringTable.TableData.MYPAGE_BILLING_COURSE_ALL), 0, 0);
                dataBar.TimeHide = true;
                CommonUtilBase.SetActiveRecursively(dataBar.gameObject, true);
                SetCourseParam(MyPageStatusEffectBar.SetShopCourseParameterType.CourseAll);
                isAllCourse = true;
            }
        }

        // A bar is fetched before the skip checks; a skipped entry leaves that bar inactive, so
        // the next iteration gets it again. The loop stops once the pool runs out, even if later
        // entries would have been skipped.
        for (int i = 0; i < _buffExResPacket.BuffEx.Length; ++i)
        {
            //使えるバーがなければもう無理
            var bar = StatusBar_GetEmptyBar();
            if(bar == null) {
                break;
            }

            //上記のスポット課金プランは適正なので省く
            if (_buffExResPacket.BuffEx[i].id == buffIdCourse300 || _buffExResPacket.BuffEx[i].id == buffIdCourse500 || _buffExResPacket.BuffEx[i].id == buffIdCourse700)
            {
                continue;
            }

            //課金コースのバフは省く
            var index = _buffExResPacket.BuffEx[i].id;
            BuffExElementList elemList = GlobalResources.instance.buffExData.find(index);
            // Entries whose first effect type is ACCOUNT_COURCE are left out.
            if(elemList != null && elemList.list.Count > 0 && elemList.list[0].effect_type == (int)BuffExElement.BuffExEffectType.ACCOUNT_COURCE)
            {
                continue;
            }

            //セットバーにセット
            bar.SetParameter( i + 1,
                _buffExResPacket.BuffEx[i].id,
                _buffExResPacket.BuffEx[i].time_end,
                _buffExResPacket.BuffEx[i].time_use,
                _buffExResPacket.BuffEx[i].item_no,
                _buffExResPacket.BuffEx[i].time_abs_end,
                _buffExResPacket.BuffEx[i].time_abs_use);

            CommonUtilBase.SetActiveRecursively(bar.gameObject, true);

        }
    }

    /// <summary>
    /// パーティボーナス情報(結束バフ、パーティーボーナス)の取得
    /// </summary>
    /// <returns></returns>
    private IEnumerator GetPartyBonusBuff()
    {
        //パーティ効果情報取得
        yield return CommonApi.PartyGetBonusInfoStart(
            (PartyGetBonusInfoResponse res) => {partyBonusInfo = res;}
            );

        //情報が取れなければ終了
        if(partyBonusInfo == null)
        {
            yield break;
        }

        //パーティビーナス情報セット
        if(partyBonusInfo.fullPartyDropPercentage > 0 || partyBonusInfo.fullPartyExpPercentage > 0 || partyBonusInfo.fullPartyJobExpPercentage > 0)
        {
            var bar = StatusBar_GetEmptyBar();
            if(bar != null){
                bar.SetParameter( StringTable.GetStringTable( StringTable.TableData.MYPAGE_PARTY_BONUS ), 0 );
                bar.SetPartyBonusParameter( partyBonusInfo.fullPartyExpPercentage, partyBonusInfo.fullPartyJobExpPercentage, partyBonusInfo.fullPartyDropPercentage );

                // Activating the bar is what marks it used for StatusBar_GetEmptyBar.
                bar.gameObject.SetActive(true);
            }
        }

        //結束バフ情報セット
        if(partyBonusInfo.linkBuffExpPercentage > 0 || partyBonusInfo.linkBuffJobExpPercentage > 0 || partyBonusInfo.linkBuffDropPercentage > 0)
        {
            var bar = StatusBar_GetEmptyBar();
            if (bar != null) {
                bar.SetParameter(StringTable.GetStringTable(StringTable.TableData.MYPAGE_LINK_BONUS), 0);
                bar.SetPartyBonusParameter(partyBonusInfo.linkBuffExpPercentage, partyBonusInfo.linkBuffJobExpPercentage, partyBonusInfo.linkBuffDropPercentage);

                bar.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 使われていないバーを返す
    /// </summary>
    /// <returns></returns>
    private MyPageStatusEffectBar StatusBar_GetEmptyBar()
    {
        // Returns the first bar, in creation order, whose own active flag is off; it returns null
        // once every pooled bar is in use.
        foreach (MyPageStatusEffectBar bar in m_StatusBarList)
        {
            if (bar.gameObject.activeSelf == true)
            {
                continue;
            }
            return bar;
        }

        return null;
    }

    /// <summary>
    /// 現在使われているバーの数を返す
    /// </summary>
    /// <returns></returns>
    private int StatusBar_GetUsedCount()
    {
        // Counts active bars, the total bar included.
        int count = 0;

        foreach (MyPageStatusEffectBar bar in m_StatusBarList)
        {
            if (bar.gameObject.activeSelf == true)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// 指定したバーに対し、バフ情報を合成してセット
    /// </summary>
    /// <param name="_bar"></param>
    private void EffectBar_Select( MyPageStatusEffectBar _bar )
    {
        // A null bar changes nothing, not even the current selection.
        if (_bar == null){
            return;
        }

        // 選択状態をすべてクリアしてから
        foreach (MyPageStatusEffectBar bar in m_StatusBarList)
        {
            if (bar != null){
                bar.SetSelect( false );
            }
        }

        // 選択状態をセット
        m_SelectStatusEffectBar = _bar;
        m_SelectStatusEffectBar.SetSelect( true );

        //バフ情報を表示する領域をクリア
        foreach (MyPageBuffEffectBar bar in m_BuffEffectBarList){
            CommonUtilBase.SetActiveRecursively(bar.gameObject, false);
        }

        //合計だったら全ごり押しで更新
        if (_bar.isTotal)
        {
            SetTotalBonusParameter();
        }

        // Scrolls the buff list back to the top for the new selection.
        m_BuffScrollBarPanel.ScrollReset();

        //バフ情報が６個未満（＝スクロールバー必要なし）ならスクロールを無効にする
        BuffEffectListScrollSetting();
    }

    /// <summary>
    /// ウインドウの表示/非表示
    /// </summary>
    /// <param name="enable"></param>
    public void SetVisible( bool enable )
    {
        // トゥイーンの再生
        foreach( UITweener tweener in this.m_Tweens )
        {
            if( tweener != null )
                tweener.Play( enable );
        }
    }

    /// <summary>
    /// バフ効果表示域が規定数を超えたらスクロールを有効にする
    /// </summary>
    private void BuffEffectListScrollSetting(){
        // Counts the text-only and timed entries together, without the 11-line cap. For example, 4
        // timed plus 2 text-only entries give 6 and enable dragging, while 5 leave it disabled.
        int count = m_SelectStatusEffectBar.SpecialEffectList.Count;

        if(m_SelectStatusEffectBar.EffectList != null){
            count += m_SelectStatusEffectBar.EffectList.list.Count;
        }

        m_BuffScrollBarPanel.draggablePanel.enabled = (count >= BUFF_BAR_SCROLL_NUM) ? true : false ;
    }


    /// <summary>
    /// フォーカスUIをリストにして返す
    /// </summary>
    /// <returns></returns>
    private List<GameObject> GetFocusObjList()
    {
        // Focus order is all buff lines, then the close button (the parent of its label), then all
        // status bars.
        List<GameObject> list = new List<GameObject>();

        foreach (MyPageBuffEffectBar bar in m_BuffEffectBarList)
        {
            list.Add( bar.gameObject );
        }

        list.Add( this.m_ButtonCloseLabel.transform.parent.gameObject );

        foreach (MyPageStatusEffectBar bar in m_StatusBarList)
        {
            list.Add(bar.gameObject);
        }

        return list;
    }

    /// <summary>
    /// フォーカスを追加
    /// </summary>
    public void SetFocus()
    {
        // Creates the focus component in cursor mode over every pooled object and stores it for
        // the later SetParts call.
        this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
            GetFocusObjList().ToArray(),
            UIFocusableComponent.OperationMode.Cursor, this.gameObject );

    }

    /// <summary>
    /// コースのパラメータをもつ
    /// </summary>
    /// <param name="courseType"></param>
    private void SetCourseParam(MyPageStatusEffectBar.SetShopCourseParameterType courseType)
    {
        // Adds one course's constants to the running sum kept in courseParam.
        totalCourseParam tmp =  GetCourseParam(courseType);
        courseParam += tmp;
    }

    //パラメータの定数をコースごとに取得する
    private totalCourseParam GetCourseParam(MyPageStatusEffectBar.SetShopCourseParameterType courseType)
    {
        // Fields start at zero, so a missing constData entry or an unmatched course type leaves
        // that bonus at zero.
        totalCourseParam ret = new totalCourseParam();

        ConstElement DROP_RATE  = null;
        ConstElement EXP_RATE = null;
        ConstElement BAG_LIMIT_NUM = null;
        ConstElement JOBEXP_RATE = null;
        ConstElement AUCTION_ADD_NUM = null;
        ConstElement TRADE_ADD_NUM = null;
        ConstElement MAIL_APPEND_ADD_NUM = null;
        ConstElement BAG_ITEM_STACK_ADD = null;
        ConstElement WAREHOUSE_ITEM_STACK_ADD = null;
        ConstElement SHORT_CUT = null;

        // Only the combined course looks up the shortcut entry, so shortCutMaxPage is nonzero only
        // through CourseAll.
        switch(courseType)
        {
            case MyPageStatusEffectBar.SetShopCourseParameterType.Course300:

                DROP_RATE = GlobalResources.instance.constData.Find(GameConstants.DROP_RATE_COURSE_300);
                EXP_RATE = GlobalResources.instance.constData.Find(GameConstants.EXP_RATE_COURSE_300);
                BAG_LIMIT_NUM = GlobalResources.instance.constData.Find(GameConstants.BAG_LIMIT_NUM_COURSE_300);
                JOBEXP_RATE = GlobalResources.instance.constData.Find(GameConstants.JOBEXP_RATE_COURSE_300);
                AUCTION_ADD_NUM = GlobalResources.instance.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_300);
                TRADE_ADD_NUM = GlobalResources.instance.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_300);
                MAIL_APPEND_ADD_NUM = GlobalResources.instance.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_300);
                BAG_ITEM_STACK_ADD = GlobalResources.instance.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_300);
                WAREHOUSE_ITEM_STACK_ADD = GlobalResources.instance.constData.Find(GameConstants.WAREHOUSE_ITEM_STACK_ADD_COURSE_300);

                break;
            case MyPageStatusEffectBar.SetShopCourseParameterType.Course500:

                DROP_RATE = GlobalResources.instance.constData.Find(GameConstants.DROP_RATE_COURSE_500);
                EXP_RATE = GlobalResources.instance.constData.Find(GameConstants.EXP_RATE_COURSE_500);
                BAG_LIMIT_NUM = GlobalResources.instance.constData.Find(GameConstants.BAG_LIMIT_NUM_COURSE_500);
                JOBEXP_RATE = GlobalResources.instance.constData.Find(GameConstants.JOBEXP_RATE_COURSE_500);
                AUCTION_ADD_NUM = GlobalResources.instance.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_500);
                TRADE_ADD_NUM = GlobalResources.instance.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_500);
                MAIL_APPEND_ADD_NUM = GlobalResources.instance.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_500);
                BAG_ITEM_STACK_ADD = GlobalResources.instance.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_500);
                WAREHOUSE_ITEM_STACK_ADD = GlobalResources.instance.constData.Find(GameConstants.WAREHOUSE_ITEM_STACK_ADD_COURSE_500);
                break;
            case MyPageStatusEffectBar.SetShopCourseParameterType.Course700:

                DROP_RATE = GlobalResources.instance.constData.Find(GameConstants.DROP_RATE_COURSE_700);
                EXP_RATE = GlobalResources.instance.constData.Find(GameConstants.EXP_RATE_COURSE_700);
                BAG_LIMIT_NUM = GlobalResources.instance.constData.Find(GameConstants.BAG_LIMIT_NUM_COURSE_700);
                JOBEXP_RATE = GlobalResources.instance.constData.Find(GameConstants.JOBEXP_RATE_COURSE_700);
                AUCTION_ADD_NUM = GlobalResources.instance.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_700);
                TRADE_ADD_NUM = GlobalResources.instance.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_700);
                MAIL_APPEND_ADD_NUM = GlobalResources.instance.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_700);
                BAG_ITEM_STACK_ADD = GlobalResources.instance.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_700);
                WAREHOUSE_ITEM_STACK_ADD = GlobalResources.instance.constData.Find(GameConstants.WAREHOUSE_ITEM_STACK_ADD_COURSE_700);
                break;
            case MyPageStatusEffectBar.SetShopCourseParameterType.CourseAll:

                DROP_RATE = GlobalResources.instance.constData.Find(GameConstants.DROP_RATE_COURSE_ALL);
                EXP_RATE = GlobalResources.instance.constData.Find(GameConstants.EXP_RATE_COURSE_ALL);
                BAG_LIMIT_NUM = GlobalResources.instance.constData.Find(GameConstants.BAG_LIMIT_NUM_COURSE_ALL);
                JOBEXP_RATE = GlobalResources.instance.constData.Find(GameConstants.JOBEXP_RATE_COURSE_ALL);
                AUCTION_ADD_NUM = GlobalResources.instance.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_ALL);
                TRADE_ADD_NUM = GlobalResources.instance.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_ALL);
                MAIL_APPEND_ADD_NUM = GlobalResources.instance.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_ALL);
                BAG_ITEM_STACK_ADD = GlobalResources.instance.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_ALL);
                WAREHOUSE_ITEM_STACK_ADD = GlobalResources.instance.constData.Find(GameConstants.WAREHOUSE_ITEM_STACK_ADD_COURSE_ALL);
                SHORT_CUT = GlobalResources.instance.constData.Find("ShortcutPageMax");
                break;
        }

        // Each bonus is parsed from the first value of its constData entry.
        if(DROP_RATE != null){
            ret.drop = int.Parse(DROP_RATE.value[0]);
        }

        if(EXP_RATE != null){
            ret.exp = int.Parse(EXP_RATE.value[0]);
        }

        if(JOBEXP_RATE != null){
            ret.jobexp = int.Parse(JOBEXP_RATE.value[0]);
        }

        if(BAG_LIMIT_NUM != null){
            ret.bagCapacity = int.Parse(BAG_LIMIT_NUM.value[0]);
        }

        if(AUCTION_ADD_NUM != null){
            ret.auctionCapacity = int.Parse(AUCTION_ADD_NUM.value[0]);
        }

        if(TRADE_ADD_NUM != null){
            ret.trade = int.Parse(TRADE_ADD_NUM.value[0]);
        }

        if(MAIL_APPEND_ADD_NUM != null){
            ret.mail = int.Parse(MAIL_APPEND_ADD_NUM.value[0]);
        }

        if (BAG_ITEM_STACK_ADD != null){
            ret.bagStack = int.Parse(BAG_ITEM_STACK_ADD.value[0]);
        }

        if (WAREHOUSE_ITEM_STACK_ADD != null){
            ret.warehouseStack = int.Parse(WAREHOUSE_ITEM_STACK_ADD.value[0]);
        }

        if (SHORT_CUT != null){
            // The extra shortcut pages are the second value minus the first; for example, values 3
            // and 5 give 2.
            ret.shortCutMaxPage = int.Parse(SHORT_CUT.value[1]) - int.Parse(SHORT_CUT.value[0]);
        }

        return ret;
    }
}
