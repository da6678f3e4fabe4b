/*
 * Shows one of three rankings (PvP, GvG or League) with pulldowns for search type, job, period and
 * ranking type, plus a paged bar list and the player's own bar. The caller must call
 * SetRankingListAcquisition first and InitPullDown before the Set methods. The Set methods push
 * each choice into the acquisition objects and sync the pulldown text through the label
 * dictionaries InitPullDown fills. Each pulldown selection calls its Set method and then
 * UpdateRankingList. That refreshes the title, starts the active acquisition's coroutine, and on
 * completion fills the bars and rebuilds cursor focus.
 */
namespace PvPRanking
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class RankingWindow : UiPanelControl
    {
        [SerializeField]
        private UILabel m_left_title_label;
        [SerializeField]
        private UILabel m_search_type_label;
        [SerializeField]
        private PullDownListButton m_search_type_button;
        [SerializeField]
        private PullDownListButton m_job_type_button;
        [SerializeField]
        private PullDownListButton m_period_type_button;
        [SerializeField]
        private PullDownListButton m_ranking_type_button;
        [SerializeField]
        private UITextButton m_back_button;
        [SerializeField]
        private UILabel m_right_title_label;
        [SerializeField]
        private BarListManager m_ranking_list;
        [SerializeField]
        private BarPageControl m_page_control;
        [SerializeField]
        private RankingBar m_my_ranking_bar;
        private UIFocusableComponent m_focus;
        /// <summary>
        /// This is the active source, one of the three below, chosen by SetRankingType. It stays
        /// null until SetRankingType has run, which UpdateRankingList needs.
        /// </summary>
        private IRankingListAcquisition m_ranking_list_acquisition;
        private IPvPRankingAcquisition m_pvp_ranking_acquisition;
        private IGvGRankingAcquisition m_gvg_ranking_acquisition;
        private ILeagueRankingAcquisition m_league_ranking_acquisition;
        private SearchType m_default_search_type;
        private PeriodType m_default_period_type;
        private RankingType m_default_ranking_type;
        /// <summary>
        /// These map each option to its pulldown label. The Set methods use them to select the
        /// matching bar when a value is set from code.
        /// </summary>
        private CompactDictionary<SearchType, string> m_search_types = new CompactDictionary<SearchType, string>();
        private CompactDictionary<int, string> m_job_types = new CompactDictionary<int, string>();
        private CompactDictionary<PeriodType, string> m_period_types = new CompactDictionary<PeriodType, string>();
        private CompactDictionary<RankingType, string> m_ranking_types = new CompactDictionary<RankingType, string>();
        /// <summary>
        /// If no first-job elements exist, the default stays the novice feature id.
        /// </summary>
        private int m_default_job_type = GameConstants.FEATURE_ID_NOVICE;

        public static RankingWindow Create()
        {
            Transform uIRoot = GameSystemBase.UIRoot.transform;
            return CommonApiBase.CreateUi(uIRoot.gameObject, GameConstants.UI_ROOT_PATH, "ui/PvPRanking/RankingWindow", true).GetComponent<RankingWindow>();
        }

        public void DisableRankingTypePullDownButton()
        {
            this.m_ranking_type_button.gameObject.SetActive(false);
        }

        public void ClickRankingBar(BarBase bar)
        {
            RankingBar.BarMetaData data = (RankingBar.BarMetaData) bar.MetaData;
            // For PvP and League bars, id is a player number. Tapping your own bar does nothing.
            // Any other bar opens that player's profile and hides this window until the profile's
            // callback shows it again.
            if ((data.ranking_type == (int)RankingType.PvP) || (data.ranking_type == (int)RankingType.League))
            {
                int characterNo = data.id;
                if (characterNo != PlayerController.inst.fieldPlayer.playerNo)
                {
                    FriendProfileExec.Create(delegate (FriendManager.Result result) {
                        base.gameObject.SetActive(true);
                    }, characterNo);
                    base.gameObject.SetActive(false);
                }
            }
            else if (data.ranking_type == 1)
            {
                TeamMemberWindowDirector director = new TeamMemberWindowDirector();
                director.Create(new GvGTeamMemberWindowBuilder(data.id, () => base.gameObject.SetActive(true)));
                base.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Cursor order is the four pulldowns, back button, ranking bars, then page control. The
        /// ranking bars change on each refresh, so the list is rebuilt by UpdateFocus.
        /// </summary>
        protected virtual GameObject[] GetFocusObjects()
        {
            List<GameObject> range = new List<GameObject>(this.m_search_type_button.GetFocusObjList().ToArray());
            range.AddRange(this.m_job_type_button.GetFocusObjList().ToArray());
            range.AddRange(this.m_period_type_button.GetFocusObjList().ToArray());
            range.AddRange(this.m_ranking_type_button.GetFocusObjList().ToArray());
            range.Add(this.m_back_button.gameObject);
            range.AddRange(this.m_ranking_list.GetFocusObjects());
            range.AddRange(this.m_page_control.GetFocusObjList().ToArray());
            return range.ToArray();
        }

        public RankingWindow()
        {
        }
        /// <summary>
        /// Each pulldown takes its default from its first entry, so the list order decides the
        /// defaults: All, the first job, this week and PvP. The search list order also matters to
        /// SetRankingType, which treats index 1 as Feature.
        /// </summary>
        public void InitPullDown()
        {
            UiListlItemParam[] paramArray;
            UiListlItemParam[] paramArray2 = new UiListlItemParam[] { new UiListlItemParam(StringTable.GetStringTable((StringTable.TableData)0x474), SearchType.All), new UiListlItemParam(StringTable.GetStringTable((StringTable.TableData)0x475), SearchType.Feature) };
            foreach (UiListlItemParam param in paramArray2)
            {
                this.m_search_types[(SearchType) param.metaData] = param.labelText;
            }
            this.m_search_type_button.Init(paramArray2, new Action<string>(this.OnSelectSearchType));
            this.m_default_search_type = (SearchType) paramArray2[0].metaData;
            // Job labels use the same format entry that the acquisitions use for their titles,
            // keyed by feature id.
            FeaturesElement[] firstJobElements = GlobalResources.instance.featuresData.GetFirstJobElements(false);
            int length = firstJobElements.Length;
            paramArray2 = new UiListlItemParam[length];
            for (int i = 0; i < length; i++)
            {
                FeaturesElement element = firstJobElements[i];
                string str = string.Format(StringTable.GetStringTable((StringTable.TableData)0x476), element.name);
                paramArray2[i] = new UiListlItemParam(str, element.id);
                this.m_job_types[element.id] = str;
            }
            this.m_job_type_button.Init(paramArray2, new Action<string>(this.OnSelectJobType));
            if (length >= 1)
            {
                this.m_default_job_type = (int) paramArray2[0].metaData;
            }
            else
            {
                this.m_default_job_type = GameConstants.FEATURE_ID_NOVICE;
            }
            paramArray2 = new UiListlItemParam[] { new UiListlItemParam(StringTable.GetStringTable((StringTable.TableData)0x479), PeriodType.ThisWeek), new UiListlItemParam(StringTable.GetStringTable((StringTable.TableData)0x47b), PeriodType.LastWeek) };
            foreach (UiListlItemParam param2 in paramArray2)
            {
                this.m_period_types[(PeriodType) param2.metaData] = param2.labelText;
            }
            this.m_period_type_button.Init(paramArray2, new Action<string>(this.OnSelectPeriodType));
            this.m_default_period_type = (PeriodType) paramArray2[0].metaData;
            paramArray = new UiListlItemParam[] { new UiListlItemParam(StringTable.GetStringTable((StringTable.TableData)0x47d), RankingType.PvP), new UiListlItemParam(StringTable.GetStringTable((StringTable.TableData)0x47e), RankingType.GvG), new UiListlItemParam(StringTable.GetStringTable((StringTable.TableData)0x47f), RankingType.League) };
            foreach (UiListlItemParam param3 in paramArray)
            {
                this.m_ranking_types[(RankingType) param3.metaData] = param3.labelText;
            }
            this.m_ranking_type_button.Init(paramArray, new Action<string>(this.OnSelectRankingType));
            this.m_default_ranking_type = (RankingType) paramArray[0].metaData;
        }

        /// <summary>
        /// The back button gets an ActionCommandComponent here so SetBackButtonCommand can assign
        /// its action later. The search label starts with the same text as the All search option.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            this.m_back_button.gameObject.AddComponent<ActionCommandComponent>();
            this.m_back_button.SetPanelControl(this);
            this.m_search_type_label.text = StringTable.GetStringTable((StringTable.TableData)0x474);
            this.m_left_title_label.text = StringTable.GetStringTable((StringTable.TableData)0x7fd);
            this.m_back_button.label_text = StringTable.GetStringTable((StringTable.TableData)1);
            this.m_ranking_list.SetBarClickAction(new Action<BarBase>(this.ClickRankingBar));
        }

        public override void OnBackKey()
        {
            // The back key goes through OnChildClick, so it obeys the same command and
            // enabled-collider checks as a tap.
            this.OnChildClick(this.m_back_button.gameObject);
        }

        public override void OnChildClick(GameObject component)
        {
            ButtonCommandComponent component2 = component.GetComponent<ButtonCommandComponent>();
            Collider component3 = component.GetComponent<Collider>();
            // A command runs only when the object has a ButtonCommandComponent and an enabled
            // Collider. Disabling the collider blocks both taps and the back key.
            if (((component2 != null) && (component3 != null)) && component3.enabled)
            {
                component2.Execute();
            }
        }

        private void OnSelectJobType(string select_text)
        {
            this.SetJobType(this.m_job_type_button.GetSelectedBarData<int>());
            this.UpdateRankingList();
        }

        private void OnSelectPeriodType(string select_text)
        {
            this.SetPeriodType(this.m_period_type_button.GetSelectedBarData<PeriodType>());
            this.UpdateRankingList();
        }

        private void OnSelectRankingType(string select_text)
        {
            this.SetRankingType(this.m_ranking_type_button.GetSelectedBarData<RankingType>());
            this.UpdateRankingList();
        }

        private void OnSelectSearchType(string select_text)
        {
            this.SetSearchType(this.m_search_type_button.GetSelectedBarData<SearchType>());
            this.UpdateRankingList();
        }
        public void SetBackButtonCommand(Action command)
        {
            ActionCommandComponent component = this.m_back_button.GetComponent<ActionCommandComponent>();
            component.action = command;
        }

        /// <summary>
        /// The job applies to PvP and League only; GvG has no job filter. SelectBar is called only
        /// when the label differs from the current selection, and an unknown job id leaves the
        /// pulldown as is.
        /// </summary>
        public void SetJobType(int job_id)
        {
            this.m_pvp_ranking_acquisition.job_id = job_id;
            this.m_league_ranking_acquisition.job_id = job_id;
            string ranking_type = string.Empty;
            if (m_job_types.TryGetValue(job_id, out ranking_type) && (ranking_type != this.m_job_type_button.GetSelection()))
            {
                m_job_type_button.SelectBar(ranking_type);
            }
        }

        /// <summary>
        /// The period goes to all three sources, so switching ranking type later keeps the chosen
        /// week.
        /// </summary>
        public void SetPeriodType(PeriodType period_type)
        {
            this.m_pvp_ranking_acquisition.period_type = period_type;
            this.m_gvg_ranking_acquisition.period_type = period_type;
            this.m_league_ranking_acquisition.period_type = period_type;
            string ranking_type = string.Empty;
            if (this.m_period_types.TryGetValue(period_type, out ranking_type) && (ranking_type != this.m_period_type_button.GetSelection()))
            {
                this.m_period_type_button.SelectBar(ranking_type);
            }
        }

        public void SetRankingListAcquisition(IPvPRankingAcquisition pvp_ranking_acquisition, IGvGRankingAcquisition gvg_ranking_acquisition, ILeagueRankingAcquisition league_ranking_acquisition)
        {
            this.m_pvp_ranking_acquisition = pvp_ranking_acquisition;
            this.m_gvg_ranking_acquisition = gvg_ranking_acquisition;
            this.m_league_ranking_acquisition = league_ranking_acquisition;
        }

        /// <summary>
        /// An unknown value leaves the active source unchanged. PvP and League show the search
        /// pulldown and hide the static label. GvG does the reverse. Example: League with search
        /// index 1 (Feature) also shows the job pulldown, while GvG hides it whatever is selected.
        /// </summary>
        public void SetRankingType(RankingType ranking_type)
        {
            if (ranking_type == RankingType.PvP)
            {
                this.m_ranking_list_acquisition = this.m_pvp_ranking_acquisition;
            }
            else if (ranking_type == RankingType.GvG)
            {
                this.m_ranking_list_acquisition = this.m_gvg_ranking_acquisition;
            }
            else if (ranking_type == RankingType.League)
            {
                this.m_ranking_list_acquisition = this.m_league_ranking_acquisition;
            }
            bool flag = (ranking_type == RankingType.PvP) || (ranking_type == RankingType.League);
            this.m_search_type_button.gameObject.SetActive(flag);
            this.m_search_type_label.gameObject.SetActive(!flag);
            this.m_job_type_button.gameObject.SetActive(flag && (this.m_search_type_button.now_select_idx == 1));
            string selection = string.Empty;
            if (this.m_ranking_types.TryGetValue(ranking_type, out selection) && (selection != this.m_ranking_type_button.GetSelection()))
            {
                this.m_ranking_type_button.SelectBar(selection);
            }
        }

        /// <summary>
        /// Only PvP and League take the search type. The job pulldown is shown for Feature even
        /// while GvG is active, until SetRankingType hides it.
        /// </summary>
        public void SetSearchType(SearchType search_type)
        {
            this.m_pvp_ranking_acquisition.search_type = search_type;
            this.m_league_ranking_acquisition.search_type = search_type;
            this.m_job_type_button.gameObject.SetActive(search_type == SearchType.Feature);
            string selection = string.Empty;
            if (this.m_search_types.TryGetValue(search_type, out selection) && (selection != this.m_search_type_button.GetSelection()))
            {
                this.m_search_type_button.SelectBar(selection);
            }
        }

        private void Start()
        {
            this.UpdateFocus();
        }

        /// <summary>
        /// The old focus object is destroyed before a new one is made, so only one cursor exists
        /// for the window.
        /// </summary>
        private void UpdateFocus()
        {
            if (this.m_focus != null)
            {
                UnityEngine.Object.Destroy(this.m_focus.gameObject);
            }
            this.m_focus = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjects(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
        }

        /// <summary>
        /// The title is set at once, while the bars and own entry change only when the request
        /// completes. A destroyed window compares equal to null in Unity, so the captured root
        /// stops the callback from touching deleted UI.
        /// </summary>
        public Coroutine UpdateRankingList()
        {
            GameObject root = base.gameObject;
            this.m_right_title_label.text = this.m_ranking_list_acquisition.GetDisplayName();
            return this.m_ranking_list_acquisition.UpdateRankingListStart(delegate {
                if (root != null)
                {
                    this.m_ranking_list.meta_datas = this.m_ranking_list_acquisition.ranking_list;
                    this.m_my_ranking_bar.MetaData = this.m_ranking_list_acquisition.my_ranking;
                    this.m_ranking_list.ScrollReset();
                    this.UpdateFocus();
                }
            });
        }
        public SearchType default_search_type
        {
            get
            {
                return this.m_default_search_type;
            }
        }

        public int default_job_type
        {
            get
            {
                return this.m_default_job_type;
            }
        }

        public PeriodType default_period_type
        {
            get
            {
                return this.m_default_period_type;
            }
        }

        public RankingType default_ranking_type
        {
            get
            {
                return this.m_default_ranking_type;
            }
        }
        public void Delete()
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }
}
