/*
 * Builds and runs the WvW rank-up window. A director drives a builder through a fixed sequence
 * that instantiates the RankGetWindow prefab and hands it the four operations held by the
 * factory's Operations object. Each operation's UpdateStart fetches data asynchronously and calls
 * back into the window. The window then refreshes the rank bars, the selected rank's requirements
 * and the crystal balance. Selecting an enabled RankBar shows the registration pane, where
 * UpdateRankInfo compares the player's stats with the rank's table entry to enable the register
 * button and stores the chosen rank id in the register manager. Registering asks for confirmation,
 * reports the server result, then re-runs all three fetches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

#region 会場入口ランクゲットウィンドウ

namespace WvWRank
{
    /// <summary>
    /// Implements the builder steps the director calls. Every Set method reads from
    /// m_factory.operations and writes into m_window, so CreateWindow has to run first or the
    /// setters dereference a null window.
    /// </summary>
    public class RankGetWindowBuilder : IRankGetWindowBuilder
    {
        private UIFactory m_factory;
        private RankGetWindow m_window;

        public RankGetWindowBuilder(UIFactory factory)
        {
            m_factory = factory;
        }

        public void CreateWindow()
        {
            m_window = RankGetWindow.Create();
        }

        public void SetRankRegisterManager()
        {
            m_window.SetRankRegisterManager(m_factory.operations.rank_register_manager);
        }

        public void SetRanks()
        {
            m_window.SetRanks(m_factory.operations.rank_list_acquisition);
        }

        public void SetMyRankInfo()
        {
            m_window.SetMyRankInfo(m_factory.operations.my_rank_info_acquisition);
        }

        public void SetCrystal()
        {
            m_window.SetCrystal(m_factory.operations.crystal_acquisition);
        }

        public void SetCloseButtonCommand()
        {
            // The lambda runs later, on click, so it checks m_window again before destroying it.
            // It requests the window's destruction before calling the factory's finished callback.
            m_window.SetCloseButtonCommand(() =>
                {
                    // 閉じるボタン押したら削除・終了通知
                    if (m_window != null)
                    {
                        m_window.Delete();
                    }
                    // finished is the Action passed to the UIFactory constructor, which
                    // UIClient.Start receives as dst.
                    m_factory.finished();
                }
            );
        }

        public void SetHelpBookElement()
        {
            m_window.SetHelpBookElement(UiWindowNameEnum.RankGetWindow);
        }

        public RankGetWindow GetWindow()
        {
            return m_window;
        }
    }

    //
    // オペレーション
    //
    public class Operations
    {
        public IRankListAcquisition rank_list_acquisition { get; set; }
        public ICrystalAcquisition crystal_acquisition { get; set; }
        public IMyRankInfoAcquisition my_rank_info_acquisition { get; set; }
        public IRankRegisterManager rank_register_manager { get; set; }

        /// <summary>
        /// Fills all four properties from the factory. They stay null until this runs, and the
        /// builder dereferences them without checks.
        /// </summary>
        public void CreateOperations(IOperationFactory factory)
        {
            // ランクリスト入手オペレーション生成
            this.rank_list_acquisition = factory.CreateRankListAcquisition();
            // クリスタル入手オペレーション生成
            this.crystal_acquisition = factory.CreateCrystalAcquisition();
            // 自分のランク情報入手オペレーション生成
            this.my_rank_info_acquisition = factory.CreateMyRankInfoAcquisition();
            // ランク登録オペレーション生成
            this.rank_register_manager = factory.CreateRankRegisterManager();
        }
    }

    public class RankBar : HighlightBarBase
    {
        /// <summary>
        /// Per-bar payload stored in the bar list. id is the rank id looked up in wvwRankData, and
        /// is_next_player_rank marks the rank the player can register next.
        /// </summary>
        public class BarMetaData
        {
            public int id;
            public bool is_next_player_rank;


            public BarMetaData()
            {
            }

            public BarMetaData(int id, bool is_next_player_rank)
            {
                this.id = id;
                this.is_next_player_rank = is_next_player_rank;
            }
        }

        [SerializeField]
        private UILabel m_name_label;

        [SerializeField]
        private Collider m_collider;

        private BarMetaData m_meta_data;


        /// <summary>
        /// Setting the metadata re-renders the bar, and the value must be a BarMetaData or the cast
        /// throws.
        /// </summary>
        public override object MetaData
        {
            get
            {
                return m_meta_data;
            }
            set
            {
                m_meta_data = (BarMetaData)value;

                // If the id has no table entry, the label keeps whatever text it had before, but
                // colour and collider are still updated.
                var element = GlobalResources.instance.wvwRankData.GetOrDefault(m_meta_data.id);
                if (element != null)
                {
                    m_name_label.text = element.Name;
                }
                m_name_label.color = m_meta_data.is_next_player_rank ? Color.white : Color.gray;

                // Only a next-rank bar keeps its collider, so the other bars are drawn gray and
                // cannot be clicked.
                m_collider.enabled = m_meta_data.is_next_player_rank;
            }
        }
    }
    
    //
    // ディレクター
    //
    public class RankGetWindowDirector
    {
        /// <summary>
        /// Order matters here. CreateWindow comes first, and the register manager and rank-info
        /// operation are set before SetCrystal, because the crystal callback can run
        /// UpdateRankInfo, which reads both.
        /// </summary>
        public RankGetWindow Create(IRankGetWindowBuilder builder)
        {
            builder.CreateWindow();
            builder.SetRankRegisterManager();
            builder.SetRanks();
            builder.SetMyRankInfo();
            builder.SetCrystal();
            builder.SetCloseButtonCommand();
            builder.SetHelpBookElement();

            // Returns the instance the builder created. The fetches started above finish later and
            // update it in place.
            return builder.GetWindow();
        }
    }

    //
    // プロダクト
    //
    public class RankGetWindow : UiPanelControl
    {
        // セレクトタイトル
        [SerializeField]
        private UILabel m_select_title_label;

        // ランクリスト
        [SerializeField]
        private BarListManager m_rank_list;

        // 閉じるボタン
        [SerializeField]
        private UITextButton m_close_button;

        // 説明ウィンドウ
        [SerializeField]
        private GameObject m_description_window;

        // 説明タイトルラベル
        [SerializeField]
        private UILabel m_description_title_label;

        // 昇例度合判定ラベル
        [SerializeField]
        private UILabel m_rank_detail_menu_label;
        [SerializeField]
        private UILabel m_rank_detail_description_label;

        // ランクボーナスラベル
        [SerializeField]
        private UILabel m_rank_bonus_menu_label;
        [SerializeField]
        private UILabel m_rank_bonus_description_laebl;

        // その他ラベル
        [SerializeField]
        private UILabel m_other_menu_label;
        [SerializeField]
        private UILabel m_other_description_laebl;

        // 昇例登録ウィンドウ
        [SerializeField]
        private GameObject m_get_window;

        // 登録ウィンドウタイトルラベル
        [SerializeField]
        private UILabel m_get_title_label;

        // 昇例条件ラベル
        [SerializeField]
        private UILabel m_get_conditon_menu_label;

        // コアクラッシュ数
        [SerializeField]
        private UILabel m_core_crushing_name_label;
        [SerializeField]
        private UILabel m_core_crushing_value_label;

        // 滞在時間
        [SerializeField]
        private UILabel m_stay_time_name_label;
        [SerializeField]
        private UILabel m_stay_time_value_label;

        // 必要クリスタル
        [SerializeField]
        private UILabel m_cost_crystal_name_label;
        [SerializeField]
        private UILabel m_cost_crystal_value_label;

        // 所持クリスタル
        [SerializeField]
        private UILabel m_possession_crystal_name_label;
        [SerializeField]
        private UILabel m_possession_crystal_value_label;

        // 昇例登録ボタン
        [SerializeField]
        private UITextButton m_get_button;

        // フォーカス
        private UIFocusableComponent m_focus;

        // ランクリスト入手オペレーション
        private IRankListAcquisition m_rank_list_acquisition;

        // クリスタル入手オペレーション
        private ICrystalAcquisition m_crystal_acquisition;

        // 自分のランク情報入手オペレーション
        private IMyRankInfoAcquisition m_my_rank_info_acquisition;

        // ランク登録マネージャ
        private IRankRegisterManager m_rank_register_manager;

        // 選択済みバー
        private BarBase m_select_bar;

        // メタエフェクトMNG
        private UIEffect m_ui_effect;

        // ヘルプ
        [SerializeField]
        private GameObject m_helpBookButton;
        // ヘルプブックエレメント
        private HelpBookElement m_helpBookElement = null;


        #region コンストラクタ・ファクトリメソッド

        /// <summary>
        /// Re-entry guard for OnChildClick. It is true only while one command executes
        /// synchronously.
        /// </summary>
        private bool m_isProcessing;

        public static RankGetWindow Create()
        {
            // Instantiates the prefab under the UI root. Awake runs during this instantiation, so
            // the button components it adds exist before the builder's setters run.
            var window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/WvW/WvWRank/RankGetWindow");
            return window.GetComponent<RankGetWindow>();
        }

        #endregion

        #region プロパティ

        protected object[] rank_list_meta_datas
        {
            set
            {
                m_rank_list.meta_datas = value;
            }
        }

        protected string select_title_label_text
        {
            set
            {
                m_select_title_label.text = value;
            }
        }

        protected IRankListAcquisition rank_list_acquisition
        {
            get
            {
                return m_rank_list_acquisition;
            }
            set
            {
                m_rank_list_acquisition = value;
            }
        }

        /// <summary>
        /// The explanation pane and the registration pane are shown alternately: Awake starts with
        /// explanation visible, and ClickRankBar swaps to registration.
        /// </summary>
        protected bool description_window_active
        {
            set
            {
                m_description_window.SetActive(value);
            }
        }

        protected bool get_window_active
        {
            set
            {
                m_get_window.SetActive(value);
            }
        }

        #endregion

        #region メソッド

        protected override void Awake()
        {
            // The close button gets an ActionCommandComponent with no action yet, and
            // SetCloseButtonCommand later fetches that same component. Awake ends with the
            // explanation pane active and the registration pane hidden until a rank bar is chosen.
            base.Awake();

            // ボタンのイベント書いたらこれも追加いる
            m_close_button.gameObject.AddComponent<ActionCommandComponent>();
            
            // 昇例ボタンのイベント追加
            m_get_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickGetButton;

            // ランクバークリック時のデリゲート設定
            m_rank_list.SetBarClickAction(ClickRankBar);

            // ボタン自身から親へのパスを繋げる
            m_close_button.SetPanelControl(this);
            // SetPanelControl links each button to this panel so its clicks arrive in
            // OnChildClick.
            m_get_button.SetPanelControl(this);

            // The help button is optional in the prefab, and when absent no help handler is wired.
            if (m_helpBookButton != null)
            {
                m_helpBookButton.AddComponent<ActionCommandComponent>().action = OnClickHelpBook;
                m_helpBookButton.GetComponent<UITextButton>().SetPanelControl(this);
            }

            m_isProcessing = false;


            // テキスト値の決定
            m_select_title_label.text = StringTable.GetStringTable(StringTable.TableData.WVW_RANK_PLEASE_SELECT_RANK_LABEL);

            m_close_button.label_text = StringTable.GetStringTable(StringTable.TableData.OTHER_CLOSE);

            m_description_title_label.text = StringTable.GetStringTable(StringTable.TableData.WVW_RANK_DETAIL_TITLE_MENU);

            m_rank_detail_menu_label.text = StringTable.GetStringTable(StringTable.TableData.WVW_RANK_DETAIL_MENU);
            m_rank_detail_description_label.text = StringTable.GetStringTable(StringTable.TableData.WVW_RANK_DETAIL);

            m_rank_bonus_menu_label.text = StringTable.GetStringTable(StringTable.TableData.WVW_RANK_BONUS_MENU);
            m_rank_bonus_description_laebl.text = StringTable.GetStringTable(StringTable.TableData.WVW_RANK_BONUS);

            m_other_menu_label.text = StringTable.GetStringTable(StringTable.TableData.WVW_RANK_OTHER_MENU);
            m_other_description_laebl.text = StringTable.GetStringTable(StringTable.TableData.WVW_RANK_OTHER);

            m_get_conditon_menu_label.text = StringTable.GetStringTable(StringTable.TableData.WVW_RANK_GET_CONDITION);

            m_core_crushing_name_label.text = StringTable.GetStringTable(StringTable.TableData.WVW_RANK_CORE_CRUSHING_NAME);
            m_stay_time_name_label.text = StringTable.GetStringTable(StringTable.TableData.WVW_RANK_STAY_TIME_NAME);
            m_cost_crystal_name_label.text = StringTable.GetStringTable(StringTable.TableData.WVW_RANK_COST_CRYSTAL_NAME);
            m_possession_crystal_name_label.text = StringTable.GetStringTable(StringTable.TableData.WVW_RANK_POSSESION_CRYSTAL_NAME);

            m_get_button.label_text = StringTable.GetStringTable(StringTable.TableData.WVW_RANK_GET_BUTTRON_LABEL);

            // 説明ウィンドウのアクティブ
            m_description_window.SetActive(true);

            // 選択ウィンドウのアクティブ
            m_get_window.SetActive(false);
        }

        #region ビルダー用メソッド

        public void SetRankRegisterManager(IRankRegisterManager rank_get_manager)
        {
            m_rank_register_manager = rank_get_manager;
        }

        /// <summary>
        /// Stores the operation and starts a rank-list fetch. game_obj is captured so the callback
        /// can test it with Unity's == null, which is true once the window has been destroyed, and
        /// then skip all UI work.
        /// </summary>
        public virtual void SetRanks(IRankListAcquisition rank_list_acquisition)
        {
            m_rank_list_acquisition = rank_list_acquisition;
            var game_obj = this.gameObject;

            m_rank_list_acquisition.UpdateStart(() =>
            {
                if (game_obj == null)
                {
                    return;
                }

                // Whether a bar was selected is read before the list is replaced. With an earlier
                // selection, such as after a successful registration, the first next-rank bar is
                // clicked again. On the first load ClickRankBar(null) leaves nothing selected and
                // the register button disabled.
                var is_bar_select_initialized = m_select_bar != null;

                m_rank_list.meta_datas = m_rank_list_acquisition.ranks;
                
                if (is_bar_select_initialized)
                {
                    FirstEnabledBarClick();
                }
                else
                {
                    ClickRankBar(null);
                }

                // The bars were just rebuilt, so the focus targets are recreated to include the
                // new ones.
                UpdateFocus();
            });
        }

        /// <summary>
        /// Fetches only when a bar is already selected. On the first build nothing is selected, and
        /// the fetch instead starts from ClickRankBar.
        /// </summary>
        public void SetMyRankInfo(IMyRankInfoAcquisition my_rank_info_acquisition)
        {
            m_my_rank_info_acquisition = my_rank_info_acquisition;

            // 選択済みの場合更新
            if (m_select_bar != null)
            {
                var game_obj = this.gameObject;
                m_my_rank_info_acquisition.UpdateStart(() =>
                {
                    if (game_obj == null)
                    {
                        return;
                    }

                    UpdateRankInfo();
                });
            }
        }

        /// <summary>
        /// Always fetches the balance, and the label is rewritten on every response. UpdateRankInfo
        /// then re-evaluates the button and the balance colour, doing nothing while no bar is
        /// selected.
        /// </summary>
        public void SetCrystal(ICrystalAcquisition crystal_acquisition)
        {
            m_crystal_acquisition = crystal_acquisition;

            var game_obj = this.gameObject;
            m_crystal_acquisition.UpdateStart(() =>
            {
                if (game_obj == null)
                {
                    return;
                }

                m_possession_crystal_value_label.text = CommonUtil.GetTextOfMoneyAmount(m_crystal_acquisition.crystal);
                UpdateRankInfo();
            });
        }

        /// <summary>
        /// Relies on the ActionCommandComponent added to the close button in Awake.
        /// </summary>
        public void SetCloseButtonCommand(Action command)
        {
            m_close_button.GetComponent<ActionCommandComponent>().action = command;
        }
        #endregion

        /// <summary>
        /// ヘルプに表示するエレメントを取得し、ボタンのセットを行う
        /// </summary>
        /// <param name="name">ウィンドウ名</param>
        public void SetHelpBookElement(UiWindowNameEnum name)
        {
            // Looks up this window in the content-invite table, and only an enabled entry's
            // help_book_id is resolved to a help book. Without a resolved book the help button is
            // hidden.
            var element = GlobalResources.instance.contentInviteData.Find(name);
            if (element != null)
            {
                if (element.Value.isEnable == true)
                {
                    m_helpBookElement = GlobalResources.instance.helpBookData.find(element.Value.help_book_id);
                }
            }
            if (m_helpBookElement == null)
            {
                //ヘルプブックのボタンを非表示
                m_helpBookButton.SetActive(false);
            }
        }


        public void Delete()
        {
            // Destroying the GameObject makes the game_obj checks in pending fetch callbacks
            // return early.
            Destroy(this.gameObject);
        }

        private void Start()
        {
            // Builds the initial focus. The bar list may still be empty here, and SetRanks
            // rebuilds the focus when the list arrives.
            UpdateFocus();
        }

        /// <summary>
        /// 子階層のUIクリック時
        /// </summary>
        /// <param name="component"></param>
        public override void OnChildClick(GameObject component)
        {
            // Drops a click that arrives while a command is executing. The flag is cleared right
            // after Execute returns, so it guards only against re-entry during that synchronous
            // call.
            if (m_isProcessing)
            {
                return;
            }
            m_isProcessing = true;

            // Clicked objects without a ButtonCommandComponent do nothing.
            var command = component.GetComponent<ButtonCommandComponent>();
            if (command != null)
            {
                command.Execute();
            }

            m_isProcessing = false;
        }

        /// <summary>
        /// UI上で戻るボタンが押されたら通知が来るのでオーバーライドする
        /// </summary>
        public override void OnBackKey()
        {
            // Routed through OnChildClick so the back key acts exactly like the close button and
            // shares the re-entry guard.
            OnChildClick(m_close_button.gameObject);
        } 

        /// <summary>
        /// Destroys the previous focus object first so only one focus controller exists for this
        /// window.
        /// </summary>
        protected void UpdateFocus()
        {
            if (m_focus != null)
            {
                Destroy(m_focus.gameObject);
            }
            
            m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
        }

        protected virtual GameObject[] GetFocusObjects()
        {
            // Focus order is the rank bars first, then the close button, then the register button.
            var list = new List<GameObject>(m_rank_list.GetFocusObjects());
            list.AddRange(new[] { m_close_button.gameObject, m_get_button.gameObject });
            return list.ToArray();
        }

        /// <summary>
        /// 次に獲得できるランクの一番目のバーをクリックさせる
        /// </summary>
        protected void FirstEnabledBarClick()
        {
            // Picks the first rank flagged is_next_player_rank. If there is none, for example with
            // an empty list, no bar is clicked.
            var index = Array.FindIndex(m_rank_list_acquisition.ranks, rank => rank.is_next_player_rank);
            if (index >= 0)
            {
                m_rank_list.BarClick(index);
            }
        }

        /// <summary>
        /// A null bar clears the selection, resets the balance colour and disables the register
        /// button. A real bar starts a fresh rank-info fetch and immediately swaps the explanation
        /// pane for the registration pane, whose values fill in when the fetch returns.
        /// </summary>
        private void ClickRankBar(BarBase bar)
        {
            m_select_bar = bar;
            if (bar == null)
            {
                m_possession_crystal_value_label.color = Color.white;
                m_get_button.is_enabled = false;
                return;
            }

            var game_obj = this.gameObject;

            m_my_rank_info_acquisition.UpdateStart(() =>
            {
                // !game_obj uses Unity's bool conversion, which is false once the window is
                // destroyed.
                if (!game_obj)
                {
                    return;
                }
                UpdateRankInfo();
            });

            m_description_window.SetActive(false);
            m_get_window.SetActive(true);
        }

        /// <summary>
        /// ランク情報の更新
        /// </summary>
        private void UpdateRankInfo()
        {
            // Called from the crystal, rank-info and rank-list callbacks in any order, and without
            // a selection there is nothing to show.
            if (m_select_bar == null)
            {
                return;
            }

            // エレメント取得
            var bar_meta_data = (RankBar.BarMetaData)m_select_bar.MetaData;
            // The table entry for the selected bar's id supplies the name, requirements and cost.
            // The id is also written to the register manager at the end, so ClickGetButton
            // registers the rank last shown.
            var element = GlobalResources.instance.wvwRankData.GetOrDefault(bar_meta_data.id);

            // 自分のランク情報
            var my_rank_info = m_my_rank_info_acquisition.my_rank_info;

            // タイトルラベルの更新
            m_get_title_label.text = element.Name;

            // Core破壊数ラベルの更新
            m_core_crushing_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.WVW_RANK_FORMAT_CONECT_COUNT_VALUE), my_rank_info.destroy_core_count, element.DestroyCoreCount);

            // 必要クリスタル値
            m_cost_crystal_value_label.text = CommonUtil.GetTextOfMoneyAmount(element.CostCrystal);

            // 滞在時間値
            var stay_time_text = string.Format(StringTable.GetStringTable(StringTable.TableData.FORMAT_TIME), (int)my_rank_info.stay_time.TotalHours, my_rank_info.stay_time.Minutes, my_rank_info.stay_time.Seconds);
            // PlayTime is in minutes, so 90 formats as 1 hour, 30 minutes, 0 seconds. The player's
            // time uses TotalHours cast to int, so a stay over a day shows, for example, 25 hours.
            var element_time_text = string.Format(StringTable.GetStringTable(StringTable.TableData.FORMAT_TIME), element.PlayTime / 60, element.PlayTime % 60, 0);
            // The stay-time label reuses the count format with the two time strings, the player's
            // first and the requirement second.
            m_stay_time_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.WVW_RANK_FORMAT_CONECT_COUNT_VALUE), stay_time_text, element_time_text);

            // ステータス更新
            var is_defeat_player_count_completed = my_rank_info.defeat_player_count >= element.DefeatPlayerCount;
            // Each requirement passes at equality or above. Defeat and obelisk counts gate the
            // button even though only core count and time are shown as text.
            var is_destroy_obelisk_count_completed = my_rank_info.destroy_obelisk_count >= element.DestroyObeliskCount;
            var is_destroy_core_count_completed = my_rank_info.destroy_core_count >= element.DestroyCoreCount;
            // Stay time is compared in whole minutes, so 89 min 59 s truncates to 89 and fails a
            // PlayTime of 90.
            var is_stay_time_completed = (int)my_rank_info.stay_time.TotalMinutes >= element.PlayTime;
            var is_crystal_count_completed = m_crystal_acquisition.crystal >= element.CostCrystal;

            // 忍者してない前のランクはだめ
            var is_ninja_completed = my_rank_info.rank_id == element.RankCondition;

            // The rank's RankCondition must equal the player's current rank_id exactly, so any
            // other current rank fails. Only the crystal check colours the balance label: white
            // when enough, red when short.
            m_possession_crystal_value_label.color = is_crystal_count_completed ? Color.white : Color.red;

            // 全てが満たされていたら昇例ボタンを押せるようにする
            m_get_button.is_enabled = is_defeat_player_count_completed &&
                                      is_destroy_obelisk_count_completed &&
                                      is_destroy_core_count_completed &&
                                      is_stay_time_completed &&
                                      is_crystal_count_completed && 
                                      is_ninja_completed;

            // ランクの情報をセット
            m_rank_register_manager.rank = bar_meta_data.id;
        }

        // 登録ボタンがクリックされた場合
        private void ClickGetButton()
        {
            // Falls back to an empty name when the pending rank id has no table entry. The name
            // only fills the confirmation message.
            var next_rank_tuning = string.Empty;

            var element = GlobalResources.instance.wvwRankData.GetOrDefault(m_rank_register_manager.rank);
            if (element != null)
            {
                next_rank_tuning = element.Name;
            }

            // ダイアログ出して成功したら表示を更新
           YesNoWindowWithMultiMessage.Create((bool result) =>
           {
               // Declining leaves everything unchanged, and only Yes proceeds to registration.
               if (!result)
               {
                   return;
               }

               ClickGetDialogYesButton();
           }, StringTable.GetStringTable(StringTable.TableData.WVW_RANK_MESSAGE_HEADER), string.Format(StringTable.GetStringTable(StringTable.TableData.WVW_RANK_GET_RANK_MESSAGE), next_rank_tuning), StringTable.GetStringTable(StringTable.TableData.COMMON_YES), StringTable.GetStringTable(StringTable.TableData.COMMON_NO));
        }

        // ダイアログのYesの場合
        private void ClickGetDialogYesButton()
        {
            // Title and subtitle start as the failure texts and are replaced only on
            // GAMEAPIRESULT_OK, so every other result shows the failure dialog.
            m_rank_register_manager.RegisterRankStart(result =>
                {
                    var title = StringTable.GetStringTable(StringTable.TableData.WVW_RANK_UPDATE_FAIED_TITLE);
                    var subTitle = StringTable.GetStringTable(StringTable.TableData.WVW_RANK_UPDATE_FAIED_SUB_TITLE);

                    // 成功
                    if (result == ServerApiResult.GAMEAPIRESULT_OK)
                    {
                        title = StringTable.GetStringTable(StringTable.TableData.WVW_RANK_UPDATE_TITLE);
                        var next_rank_tuning = string.Empty;
                        var element = GlobalResources.instance.wvwRankData.GetOrDefault(m_rank_register_manager.rank);
                        if (element != null)
                        {
                            next_rank_tuning = element.Name;
                        }
                        subTitle = string.Format(StringTable.GetStringTable(StringTable.TableData.WVW_RANK_UPDATE_SUB_TITLE), next_rank_tuning);

                        // エフェクトの再生
                        m_ui_effect = UIEffect.Create();
                        // The success effect is parented to the window and kept with autoDestroy
                        // false. It is stored in m_ui_effect so returning from help can hide it.
                        m_ui_effect.transform.parent = base.transform;
                        m_ui_effect.AddEffect(effect =>
                        {
                            effect.autoDestroy = false;
                        }, "SUCCESS", 0f, 0f);
                    }

                    // After the result dialog is acknowledged, all three fetches run again.
                    // Because a bar is selected, the rank-info fetch runs and the new rank list
                    // re-clicks the next-rank bar.
                    OKWindowWithMultiMessage.Create(() =>
                    {
                        // 再取得
                        SetMyRankInfo(m_my_rank_info_acquisition);
                        SetRanks(m_rank_list_acquisition);
                        SetCrystal(m_crystal_acquisition);
                    }, title, subTitle);

                });
        }

        /// <summary>
        /// ヘルプブックボタン
        /// </summary>
        private void OnClickHelpBook()
        {
            // Without a resolved help book nothing happens. Otherwise the window is deactivated
            // while help shows, and the help callback reactivates it and hides any success effect.
            if (m_helpBookElement == null)
            {
                return;
            }

            //ウィンドウを非アクティブに
            this.gameObject.SetActive(false);

            // ヘルプコンテンツ
            HelpContentExec.Create((bool res) =>
            {
                //ウィンドウを前面に
                gameObject.SetActive(true);

                //エフェクト消す
                if (m_ui_effect != null)
                {
                    m_ui_effect.gameObject.SetActive(false);
                }

            }, m_helpBookElement);
        }
    }
#endregion

}
#endregion
