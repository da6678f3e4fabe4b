/*
 * Builds the recipe category list for the create window and opens the matching sub-window when the
 * player confirms a choice. Start loads learned skills when the create type is SKILL, then runs
 * Init. Init rebuilds everything in order: server time, then the recipe numbers the player can
 * open, then grouping by category name (CategoryAdd), then one bar per category plus any special
 * bars (CreateBar), and finally the first selection. Bars report clicks back through the
 * "CategorySelect" method name. selectCategoryIndex holds either a position in categoryNames or
 * one of three sentinel numbers, and OnClickTask branches on it. Sub-window callbacks call
 * PanelInit and then Init again to rebuild the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class CreateCategoryWindow : UiPanelControl
{
    // カスタムの場合のカテゴリNo
    private const int CUSTOM_CAT_NO = 9999999;

    // セレクト時に飛ばすメソッド名
    private const string SELECT_METHOD_NAME = "CategorySelect";

    // ICONに表示する画像
    private const string ICON_NAME = "cr_skill5";

    // 初期座標の半分
    private const float WINDOW_HALF_SIZE = 200f;

    // 追加武器ﾊﾞﾚﾙ開始用のイベント番号
    private const int ADD_WEAPON_CUSTOM_EVENT_NO = 1;

    [SerializeField]
    UILabel TitleLabel;

    [SerializeField]
    UILabel EnterLabel;

    [SerializeField]
    UILabel CloseLabel;

    [SerializeField]
    UIGrid Grid;

    [SerializeField]
    private UIDraggablePanel parentDraggablePanel;

    /// <summary>
    /// Reset values that PanelInit restores on the category scroll panel; the clip range is also
    /// reused for the recipe list panel.
    /// </summary>
    readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15, 15, 0);

    readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0, 0, 410, 400);

    readonly Vector3 DEFAULT_RECIPE_PANEL_POS = new Vector3(-15, -40, 0);

    /// <summary>
    /// Grey applied to the Enter label and its background when there is nothing to select.
    /// </summary>
    readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

    /// <summary>
    /// Sentinel bar indexes for the two avatar recycle bars. Like CUSTOM_CAT_NO, they are far above
    /// any real position in categoryNames, so CategorySelect and OnClickTask can tell the special
    /// bars apart from category bars.
    /// </summary>
    readonly int AVA_RECYCLE_CAT_NO = 19999999;

    readonly int AVA_RECYCLE2_CAT_NO = 29999999;

    /// <summary>
    /// Recipes grouped by category_name; each key also appears once in categoryNames.
    /// </summary>
    CompactDictionary<string, List<ClientRecipesElement>> CategoryLists;

    /// <summary>
    /// Every bar created by CreateBar, including the placeholder and special bars, kept so
    /// DeleteBar and the focus list can reach them.
    /// </summary>
    List<CreateItemBar> barList;

    GameObject barPrefab;

    [SerializeField]
    GameObject RecipeListWindow;

    [SerializeField]
    UILabel RecipeCategoryName;

    [SerializeField]
    UILabel RecipeTitleLabel;

    [SerializeField]
    UILabel RecipeListLabel;

    [SerializeField]
    UIPanel RecipeParentPanel;

    [SerializeField]
    GameObject DetailWindow;

    [SerializeField]
    GameObject EnterButton;

    [SerializeField]
    private UISlicedSprite EnterButtonBack;

    [SerializeField]
    GameObject helpBookButton;

    HelpBookElement helpBookElement;

    /// <summary>
    /// Filled only in Start, and only for the SKILL create type; IsLearnSkill reads it.
    /// </summary>
    List<int> LearnSkills;

    /// <summary>
    /// Order of category names after sorting; a bar's index is its position in this list.
    /// </summary>
    List<string> categoryNames = new List<string>();

    string selectCategoryName = string.Empty;

    /// <summary>
    /// Either an index into categoryNames or one of the sentinel numbers; starts at 0 and PanelInit
    /// sets it back to 0.
    /// </summary>
    int selectCategoryIndex = 0;

    /// <summary>
    /// Server time in locale, read by GetNumRecipesOpenInfo for each recipe's period check.
    /// </summary>
    DateTime m_ServerTime;

    UIFocusableComponent m_FocusCom;

    /// <summary>
    /// Empty while a special bar is selected and after PanelInit.
    /// </summary>
    public string GetSelectCategoryName()
    {
        return selectCategoryName;
    }

    /// <summary>
    /// Returns true when some learned skill passes CompareSkill_Node against skillId and its
    /// skill_level is at least the required skill's level. For example, a required level of 3 with
    /// a matching learned entry at level 4 gives true. Returns false when LearnSkills is empty.
    /// </summary>
    bool IsLearnSkill(int skillId)
    {
        SkillItemElement skillEle = GlobalResources.instance.skillItemData.find(skillId);

        for (int i = 0; i < LearnSkills.Count; i++)
        {
            bool flag = GlobalResources.instance.skillItemData.CompareSkill_Node(skillId, LearnSkills[i]);
            if (flag == true)
            {
                SkillItemElement compare1 = GlobalResources.instance.skillItemData.find(LearnSkills[i]);
                if (compare1.skill_level >= skillEle.skill_level)
                {
                    return true;
                }
            }
        }

        return false;
    }


    /// <summary>
    /// Fills the static labels, loads the bar prefab, creates the collections and sets up help and
    /// focus. Unity runs Awake before Start, so m_FocusCom exists before Init reaches CreateBar,
    /// which uses it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        this.TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)2292);
        this.RecipeTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)2293);
        this.EnterLabel.text = StringTable.GetStringTable((StringTable.TableData)2294);
        this.CloseLabel.text = StringTable.GetStringTable((StringTable.TableData)2295);

        this.barPrefab = (GameObject)Resources.Load("ui/CreateWindow/CreateItemBar");

        this.CategoryLists = new CompactDictionary<string, List<ClientRecipesElement>>();
        this.barList = new List<CreateItemBar>();
        LearnSkills = new List<int>();

        this.SetHelpBookElement();

        SetFocus();
    }

    /// <summary>
    /// The connect dialog opened here is closed at the end of Init. Learned skills are loaded only
    /// here, so later Init runs do not add them to LearnSkills a second time.
    /// </summary>
    IEnumerator Start()
    {
        CommonUtilBase.CreateConnectDialog();

        if (CreateWindowManager.m_inst.createType == CreateWindowManager.CreateType.SKILL)
        {
            // Regular and reincarnation bonus skills both count as learned; slot skills are
            // ignored.
            yield return CommonApi.LerningSkillLoadListStart((int[] skillitem_noS, int[] slot_skillitem_noS, int[] reincarnation_bonus_skillitem_noS) =>
            {
                LearnSkills.AddRange(skillitem_noS);
                LearnSkills.AddRange(reincarnation_bonus_skillitem_noS);
            }, false, false);
        }

        yield return Init();
    }

    /// <summary>
    /// Tears down the old bars and category data and then rebuilds them. On a later run the index
    /// must already be 0 (PanelInit does this) before the final lookup, because a sentinel value
    /// would index far past the end of categoryNames.
    /// </summary>
    IEnumerator Init()
    {
        TitleLabel.text = StringTable.GetStringTable((StringTable.TableData)2292);

        this.DeleteBar();
        this.categoryNames.Clear();

        // リストのClear
        foreach (string name in this.categoryNames)
        {
            this.CategoryLists[name].Clear();
        }
        this.CategoryLists.Clear();

        // The server time has to be set before GetNumRecipesOpenInfo runs, because that method
        // uses it for the period check.
        yield return CommonApi.GetServerTimeOnLocale((t) => { m_ServerTime = t; });

        int[] openRecipes = new int[] { };

        yield return GetNumRecipesOpenInfo((array) => openRecipes = array);

        this.CategoryAdd(openRecipes);

        this.CreateBar();

        // With at least one category, the stored index (0 after PanelInit) is selected. With none,
        // the recipe window is hidden and the Enter button's collider is turned off, so a click
        // cannot reach the category lookup in OnClickTask.
        if (this.categoryNames.Count > 0 && this.CategoryLists[categoryNames[selectCategoryIndex]] != null)
        {
            this.CategorySelect(selectCategoryIndex);
        }
        else
        {
            CommonUtilBase.SetActiveRecursively(this.RecipeListWindow, false);
            this.EnterButton.GetComponent<Collider>().enabled = false;

            this.EnterLabel.color = OFF_BUTTON_COLOR;
            this.EnterButtonBack.color = OFF_BUTTON_COLOR;
        }

        CommonUtilBase.DeleteConnectDialog();
    }

    /// <summary>
    /// Waits until CreateWindowManager reports LoadEndFlag. It then passes the sorted, distinct
    /// recipe numbers that are open to the player to the callback.
    /// </summary>
    IEnumerator GetNumRecipesOpenInfo(Action<int[]> opens)
    {
        List<int> noList = new List<int>();

        while (!CreateWindowManager.m_inst.LoadEndFlag)
        {
            yield return null;
        }

        ClientRecipesElement[] eles = GlobalResources.instance.clientRecipesData.elements;

        // A recipe is kept only if every test below passes: the locale is permitted, hide is
        // greater than 1, the number has not been seen yet, a non-skill recipe has a positive
        // shop_no equal to the current Shop_no, the player level is within [releas_level_min,
        // releas_level_max], and the recipe is within its period.
        foreach (ClientRecipesElement element in eles)
        {
            if (!element.isPermitLocale)
                continue;
            if (element.hide <= 1)
                continue;
            if (noList.Contains(element.recipe_no))
                continue;
            if (element.recipeType != ClientRecipesElement.RecipeType.Skill &&
               (element.shop_no <= 0 || element.shop_no != CreateWindowManager.Shop_no))
                continue;
            if (element.releas_level_min > PlayerController.inst.playerStatus.level)
                continue;
            if (element.releas_level_max < PlayerController.inst.playerStatus.level)
                continue;
            if (element.isPeriod(this.m_ServerTime) == false)
                continue;

            ClientRecipesElement.CreateMaterialInfo info = element.key_material_info;

            // 鍵素材が無い場合はOK
            if (info.item_no <= 0 || info.need_count <= 0)
            {
                noList.Add(element.recipe_no);
            }
            else
            {
                InventoryListResponsePacket.Bag[] baggs = CreateWindowManager.m_inst.GetMaterialItemsAll(info.item_no, info.item_level, true);

                int haveCount = 0;
                bool addflag = false;
                // Adds up item counts across matching bags and stops as soon as the total covers
                // need_count. For example, with need_count 5 and bags of 2, 2 and 3, the total
                // reaches 7 at the third bag and the recipe is kept.
                foreach (InventoryListResponsePacket.Bag bagg in baggs)
                {
                    haveCount += bagg.itemCount;
                    if (info.need_count <= haveCount)
                    {
                        addflag = true;
                        break;
                    }
                }

                if (addflag)
                {
                    noList.Add(element.recipe_no);
                }
            }
        }

        // Ascending recipe number order.
        noList.Sort((obj1, obj2) => obj1 - obj2);

        int[] array = noList.ToArray();

        opens(array);
    }

    /// <summary>
    /// Resets the selection and scrolls the category panel back to its default place. Callbacks
    /// call this before re-running Init.
    /// </summary>
    public void PanelInit()
    {
        this.selectCategoryIndex = 0;
        this.selectCategoryName = string.Empty;

        this.parentDraggablePanel.gameObject.transform.localPosition = DEFAULT_PANEL_POS;
        this.parentDraggablePanel.panel.clipRange = DEFAULT_PANEL_CLIPRANGE;
    }

    /// <summary>
    /// Adds one bar per category, with its index as the bar's index. When there are no categories,
    /// it adds a single placeholder bar with index -1. It then appends the special bars allowed by
    /// the current create type and event number, lays out the grid, and hands the new bars to the
    /// focus component.
    /// </summary>
    void CreateBar()
    {
        if (this.categoryNames.Count > 0)
        {
            for (int i = 0; i < this.categoryNames.Count; i++)
            {
                GameObject barObj = CommonApiBase.CreatePreUI(this.barPrefab, this.Grid.transform);

                if (barObj != null)
                {
                    // Each bar gets a drag helper pointing at the parent panel so the list can be
                    // scrolled by dragging a bar.
                    barObj.AddComponent<UIDragPanelContents>().draggablePanel = this.parentDraggablePanel;

                    CreateItemBar bar = barObj.GetComponent<CreateItemBar>();

                    bar.SetInfo(this.gameObject, SELECT_METHOD_NAME, this.categoryNames[i], i, WINDOW_HALF_SIZE);
                    bar.IconSet(AtlasResources.inst.creater_atlas1, ICON_NAME);
                    bar.NewLabelEnable(false);

                    this.barList.Add(bar);
                }
            }
        }
        else
        {
            // 結果が何もなければこれを表示
            GameObject empty = CommonApiBase.CreatePreUI(this.barPrefab, this.Grid.transform);

            if (empty != null)
            {
                empty.AddComponent<UIDragPanelContents>().draggablePanel = this.parentDraggablePanel;

                CreateItemBar bar = empty.GetComponent<CreateItemBar>();

                bar.SetInfo(this.gameObject, SELECT_METHOD_NAME, StringTable.GetStringTable((StringTable.TableData)2322), -1, WINDOW_HALF_SIZE);
                bar.IconSet(AtlasResources.inst.creater_atlas1, ICON_NAME);
                bar.NewLabelEnable(false);

                this.barList.Add(bar);
            }
        }

        // カスタムウェポン専用のﾊﾞﾚﾙを出現させる
        if (CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL && isWeaponCustomBar() && CreateWindowManager.EventNo == ADD_WEAPON_CUSTOM_EVENT_NO)
        {
            GameObject custom = CommonApiBase.CreatePreUI(this.barPrefab, this.Grid.transform);

            if (custom != null)
            {
                custom.AddComponent<UIDragPanelContents>().draggablePanel = this.parentDraggablePanel;

                CreateItemBar bar = custom.GetComponent<CreateItemBar>();

                bar.SetInfo(this.gameObject, SELECT_METHOD_NAME, StringTable.GetStringTable((StringTable.TableData)2329), CUSTOM_CAT_NO, WINDOW_HALF_SIZE);
                bar.IconSet(AtlasResources.inst.creater_atlas1, ICON_NAME);
                bar.NewLabelEnable(false);

                this.barList.Add(bar);
            }
        }

        // アバター再生成用のﾊﾞﾚﾙを出現させる
        if (CreateWindowManager.m_inst.createType == CreateWindowManager.CreateType.NPC && CreateWindowManager.EventNo == ADD_WEAPON_CUSTOM_EVENT_NO)
        {
            GameObject ava_recycle = CommonApiBase.CreatePreUI(this.barPrefab, this.Grid.transform);

            if (ava_recycle != null)
            {
                ava_recycle.AddComponent<UIDragPanelContents>().draggablePanel = this.parentDraggablePanel;

                CreateItemBar bar = ava_recycle.GetComponent<CreateItemBar>();

                bar.SetInfo(this.gameObject, SELECT_METHOD_NAME, StringTable.GetStringTable((StringTable.TableData)2338), AVA_RECYCLE_CAT_NO, WINDOW_HALF_SIZE);
                bar.IconSet(AtlasResources.inst.creater_atlas1, ICON_NAME);
                bar.NewLabelEnable(false);

                this.barList.Add(bar);
            }

            ConstElement cEle = GlobalResources.instance.constData.Find("AvatarRecycle2AddFlag");
            if (cEle != null && cEle.value[0] == "1")
            {
                ava_recycle = CommonApiBase.CreatePreUI(this.barPrefab, this.Grid.transform);

                if (ava_recycle != null)
                {
                    ava_recycle.AddComponent<UIDragPanelContents>().draggablePanel = this.parentDraggablePanel;

                    CreateItemBar bar = ava_recycle.GetComponent<CreateItemBar>();

                    bar.SetInfo(this.gameObject, SELECT_METHOD_NAME, StringTable.GetStringTable((StringTable.TableData)2340), AVA_RECYCLE2_CAT_NO, WINDOW_HALF_SIZE);
                    bar.IconSet(AtlasResources.inst.creater_atlas1, ICON_NAME);
                    bar.NewLabelEnable(false);

                    this.barList.Add(bar);
                }
            }
        }

        // Reposition runs once, after all bars, special ones included, are in the grid.
        this.Grid.Reposition();

        // ﾌｫｰｶｽの設定
        this.m_FocusCom.SetParts(GetFocusObjList(), true);
    }

    /// <summary>
    /// DestroyImmediate removes the bar objects at once, instead of at the end of the frame.
    /// </summary>
    void DeleteBar()
    {
        if (this.barList != null)
        {
            for (int i = 0; i < this.barList.Count; i++)
            {
                GameObject.DestroyImmediate(this.barList[i].gameObject);
            }

            this.barList.Clear();
        }
    }

    /// <summary>
    /// Runs when a bar is clicked, with that bar's index. Sentinel indexes show a fixed
    /// description. Any other index is treated as a position in categoryNames, and that category's
    /// recipe names are listed. Every bar then gets the index so it can update its background.
    /// </summary>
    void CategorySelect(int index)
    {
        if (index == CUSTOM_CAT_NO)
        {
            // 武器カスタムのﾊﾞﾚﾙが選ばれたのでその処理
            this.selectCategoryIndex = index;
            this.SelectCustomBar();
        }
        else if (index == AVA_RECYCLE_CAT_NO)
        {
            // アバター再生成のﾊﾞﾚﾙが選ばれたのでその処理
            this.selectCategoryIndex = index;
            this.SelectRecycleBar();
        }
        else if (index == AVA_RECYCLE2_CAT_NO)
        {
            // ２マスまで付けられるアバター再生成のﾊﾞﾚﾙが選ばれたのでその処理
            this.selectCategoryIndex = index;
            this.SelectRecycle2Bar();
        }
        else
        {
            // 通常のﾊﾞﾚﾙが選ばれた時の処理
            this.selectCategoryIndex = index;
            this.selectCategoryName = this.categoryNames[selectCategoryIndex];
            this.RecipeSetInfo(this.CategoryLists[selectCategoryName]);
        }

        foreach (CreateItemBar bar in barList)
        {
            bar.BackColorCheck(index);
        }
    }

    /// <summary>
    /// Clears the category name and shows the avatar recycle description in the recipe area, from
    /// the top.
    /// </summary>
    void SelectRecycleBar()
    {
        this.selectCategoryName = string.Empty;
        this.RecipeCategoryName.text = this.selectCategoryName;
        this.RecipeListLabel.text = string.Empty;

        this.RecipeParentPanel.gameObject.transform.localPosition = DEFAULT_RECIPE_PANEL_POS;
        this.RecipeParentPanel.clipRange = DEFAULT_PANEL_CLIPRANGE;

        this.RecipeListLabel.text = StringTable.GetStringTable((StringTable.TableData)2339);

        //説明文字が下に達していない場合スクロールする
        if (this.RecipeListLabel.relativeSize.y * this.RecipeListLabel.gameObject.transform.localScale.y <= (this.DetailWindow.transform.localScale.y - 10))
        {
            this.DetailWindow.GetComponent<Collider>().enabled = false;
        }
        else
        {
            this.DetailWindow.GetComponent<Collider>().enabled = true;
        }
    }


    /// <summary>
    /// Same as SelectRecycleBar, but with the description for the second recycle bar.
    /// </summary>
    void SelectRecycle2Bar()
    {
        this.selectCategoryName = string.Empty;
        this.RecipeCategoryName.text = this.selectCategoryName;
        this.RecipeListLabel.text = string.Empty;

        this.RecipeParentPanel.gameObject.transform.localPosition = DEFAULT_RECIPE_PANEL_POS;
        this.RecipeParentPanel.clipRange = DEFAULT_PANEL_CLIPRANGE;

        this.RecipeListLabel.text = StringTable.GetStringTable((StringTable.TableData)2341);

        //説明文字が下に達していない場合スクロールする
        if (this.RecipeListLabel.relativeSize.y * this.RecipeListLabel.gameObject.transform.localScale.y <= (this.DetailWindow.transform.localScale.y - 10))
        {
            this.DetailWindow.GetComponent<Collider>().enabled = false;
        }
        else
        {
            this.DetailWindow.GetComponent<Collider>().enabled = true;
        }
    }

    /// <summary>
    /// Same steps as the recycle bars, but with the weapon custom description.
    /// </summary>
    void SelectCustomBar()
    {
        this.selectCategoryName = string.Empty;
        this.RecipeCategoryName.text = this.selectCategoryName;
        this.RecipeListLabel.text = string.Empty;

        this.RecipeParentPanel.gameObject.transform.localPosition = DEFAULT_RECIPE_PANEL_POS;
        this.RecipeParentPanel.clipRange = DEFAULT_PANEL_CLIPRANGE;

        this.RecipeListLabel.text = StringTable.GetStringTable((StringTable.TableData)2333);

        //説明文字が下に達していない場合スクロールする
        if (this.RecipeListLabel.relativeSize.y * this.RecipeListLabel.gameObject.transform.localScale.y <= (this.DetailWindow.transform.localScale.y - 10))
        {
            this.DetailWindow.GetComponent<Collider>().enabled = false;
        }
        else
        {
            this.DetailWindow.GetComponent<Collider>().enabled = true;
        }
    }

    /// <summary>
    /// Looks up each open recipe number and drops lookups that are null or have an empty category
    /// name. It applies the create-type filter and groups the rest by category_name, in order of
    /// first appearance. Categories are then sorted by a master order list.
    /// </summary>
    void CategoryAdd(int[] openRecipes)
    {
        ClientRecipesElement[] eles = new ClientRecipesElement[openRecipes.Length];

        for (int i = 0; i < openRecipes.Length; i++)
        {
            eles[i] = GlobalResources.instance.clientRecipesData.find(openRecipes[i]);
        }

        foreach (ClientRecipesElement ele in eles)
        {
            if (ele == null || ele.category_name == string.Empty)
            {
                continue;
            }

            // NPC keeps Npc recipes with usable_skill not above 0. SKILL keeps Skill recipes whose
            // non-zero usable_skill is learned, or all of them when DebugSkillFlag is set.
            // Evolution keeps nothing. Any other type keeps every recipe.
            if (CreateWindowManager.m_inst.createType == CreateWindowManager.CreateType.NPC)
            {
                // クリエイト(武)の場合条件に当てはまらないレシピは無視する
                if (ele.recipeType != ClientRecipesElement.RecipeType.Npc || ele.usable_skill > 0)
                    continue;
            }
            else if (CreateWindowManager.m_inst.createType == CreateWindowManager.CreateType.SKILL)
            {
                // クリエイト(ス)の場合条件に当てはまらないレシピは無視する
                if (ele.recipeType != ClientRecipesElement.RecipeType.Skill || ele.usable_skill == 0 || (!IsLearnSkill(ele.usable_skill) && !ShortCutManager.m_inst.DebugSkillFlag)) //デバッグボタンでスキルが開く場合は素材が達成されていなくてもスキルクリエイト出来るようにする。
                    continue;
            }
            //　進化メニューの場合は問答無用
            else if ( CreateWindowManager.m_inst.createType == CreateWindowManager.CreateType.Evolution )
            {
                continue;
            }

            if (!this.categoryNames.Contains(ele.category_name))
            {
                // カテゴリ名一覧に無い場合それを追加して、
                this.categoryNames.Add(ele.category_name);

                // クリエイトカテゴリーの追加
                this.CategoryLists.Add(ele.category_name, new List<ClientRecipesElement>());
            }

            // 該当のカテゴリーにクリエイトレシピの追加
            this.CategoryLists[ele.category_name].Add(ele);
        }

        List<string> skillOrderList;

        // The sort runs only when there are two or more names. The NPC order list is used for
        // every type except SKILL.
        if (this.categoryNames.Count >= 2)
        {
            if (CreateWindowManager.m_inst.createType != CreateWindowManager.CreateType.SKILL)
            {
                skillOrderList = GlobalResources.instance.clientRecipesData.npc_category_name_list;
            }
            else
            {
                skillOrderList = GlobalResources.instance.clientRecipesData.skill_category_name_list;
            }

            //スキル分類順にソートしていく
            this.categoryNames.Sort((obj1, obj2) =>
                skillOrderList.FindIndex(a => a == obj1) - skillOrderList.FindIndex(b => b == obj2)
            );
        }

    }

    /// <summary>
    /// Resets the recipe panel, lists the given recipes under the selected category name, and then
    /// sets the scroll collider from the resulting text height.
    /// </summary>
    void RecipeSetInfo(List<ClientRecipesElement> list)
    {
        // カテゴリー名表示
        this.RecipeCategoryName.text = selectCategoryName;
        this.RecipeListLabel.text = string.Empty;

        // 表示位置の初期化
        this.RecipeParentPanel.gameObject.transform.localPosition = DEFAULT_RECIPE_PANEL_POS;
        this.RecipeParentPanel.clipRange = DEFAULT_PANEL_CLIPRANGE;

        // リストの表示
        this.RecipeListSetting(list);

        //説明文字が下に達していない場合スクロールする
        if (this.RecipeListLabel.relativeSize.y * this.RecipeListLabel.gameObject.transform.localScale.y <= (this.DetailWindow.transform.localScale.y - 10))
        {
            this.DetailWindow.GetComponent<Collider>().enabled = false;
        }
        else
        {
            this.DetailWindow.GetComponent<Collider>().enabled = true;
        }
    }


    /// <summary>
    /// One line per recipe, each starting with "・"; an empty list leaves the label empty.
    /// </summary>
    void RecipeListSetting(List<ClientRecipesElement> list)
    {
        StringBuilder sb = new StringBuilder();

        for (int i = 0; i < list.Count; i++)
        {
            sb.Append("・").AppendLine(list[i].recipe_name);
        }

        this.RecipeListLabel.text = sb.ToString();
    }

    /// <summary>
    /// The help book is loaded only when an invite entry exists for this window and is enabled.
    /// Without a help book element the help button is hidden.
    /// </summary>
    void SetHelpBookElement()
    {
        ContentInviteElement? ele = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.CreateCategoryWindow);

        if (ele != null)
        {
            if (ele.Value.isEnable)
                helpBookElement = GlobalResources.instance.helpBookData.find(ele.Value.help_book_id);
        }

        if (helpBookElement == null)
        {
            helpBookButton.SetActive(false);
        }
    }

    public override void OnChildClick(GameObject component)
    {
        this.StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// Branches on the clicked object's name. There is no yield before the final yield break, so
    /// the work happens synchronously inside StartCoroutine.
    /// </summary>
    IEnumerator OnClickTask(GameObject component)
    {
        switch (component.name)
        {
            case "EnterButton":

                // The weapon type manager's callback resets and rebuilds this list whatever result
                // it reports.
                if (this.selectCategoryIndex == CUSTOM_CAT_NO)
                {
                    // カスタムフォルダが選ばれた
                    GameObject wepTypeObj = (GameObject)Instantiate(Resources.Load("ui/CreateWindow/CreateWepTypeManager"));
                    CreateWepTypeManager wepTypeManager = wepTypeObj.GetComponent<CreateWepTypeManager>();

                    wepTypeManager.Init(gameObject, (GameConstants.WindowResult arg1) =>
                    {
                        this.PanelInit();
                        StartCoroutine(this.Init());
                    });
                }
                else if (this.selectCategoryIndex == AVA_RECYCLE_CAT_NO)
                {
                    // デュエル相性の高い武器防具をリサイクルする材料に再生成する窓へ
                    ClickAvatarRecycleBar();
                }
                else if (this.selectCategoryIndex == AVA_RECYCLE2_CAT_NO)
                {
                    // デュエル相性の高い武器、２箇所の防具をリサイクルする材料に再生成する窓へ
                    ClickAvatarRecycle2Bar();
                }
                else
                {
                    // 通常のカプセル生産ｳｨﾝﾄﾞｳを表示し、同時にこのｳｨﾝﾄﾞｳの表示を切る
                    this.gameObject.SetActive(false);

                    // BackWin shows this window again. OKYES shows it and rebuilds the list. Any
                    // other result closes the whole create window through the manager. The chosen
                    // category's recipes and name are passed in.
                    CreateItemSelectWindow.Create(
                            (GameConstants.WindowResult res) =>
                            {
                                if (res == GameConstants.WindowResult.BackWin)
                                {
                                    this.gameObject.SetActive(true);
                                }
                                else if (res == GameConstants.WindowResult.OKYES)
                                {
                                    //再生成を行った場合、使用済みのメニューを消し去る
                                    this.gameObject.SetActive(true);
                                    this.PanelInit();
                                    StartCoroutine(Init());
                                }
                                else
                                {
                                    // エラーが起きた場合は二窓とも消す
                                    CreateWindowManager.m_inst.Delete();
                                }
                            }, this.CategoryLists[this.categoryNames[this.selectCategoryIndex]], this.selectCategoryName);
                }
                break;
            case "CloseButton":
                CreateWindowManager.m_inst.Delete();
                break;
	        case "HelpBookButton":
		        OnClickHelpBook();
		        break;
        }
        yield break;
    }

    /// <summary>
    /// Hides this window while the avatar recycle window is open. Its result is handled the same
    /// way as the normal item select window.
    /// </summary>
    void ClickAvatarRecycleBar()
    {
        this.gameObject.SetActive(false);

        AvatarRecycleTopWindow window = AvatarRecycleTopWindow.Create();

        window.WindowAction= (GameConstants.WindowResult res) =>
         {
             if (res == GameConstants.WindowResult.BackWin)
             {
                 this.gameObject.SetActive(true);
             }
             else if (res == GameConstants.WindowResult.OKYES)
             {
                 this.gameObject.SetActive(true);
                 this.PanelInit();
                 StartCoroutine(Init());
             }
             else
             {
                 // エラーが起きた場合は二窓とも消す
                 CreateWindowManager.m_inst.Delete();
             }
         };
    }

    /// <summary>
    /// The result is not checked: whatever comes back, this window is shown again and the list
    /// rebuilt.
    /// </summary>
    void ClickAvatarRecycle2Bar()
    {
        this.gameObject.SetActive(false);

        WindowManager.Create((GameConstants.WindowResult res) =>
        {
            this.gameObject.SetActive(true);
            this.PanelInit();
            StartCoroutine(Init());
        },
        "ui/AvatarRecycle2/AvatarRecycle2Manager");
    }

    /// <summary>
    /// Hides this window while the help content is shown and shows it again on return, whatever the
    /// bool result.
    /// </summary>
    void OnClickHelpBook()
    {
        if (this.helpBookElement == null)
        {
            return;
        }

        this.gameObject.SetActive(false);

        HelpContentExec exec = HelpContentExec.Create(
            (bool res) =>
            {
                this.gameObject.SetActive(true);
            },
            this.helpBookElement);
    }

    /// <summary>
    /// The back key closes the whole create window instead of only this panel.
    /// </summary>
    public override void OnBackKey()
    {
        CreateWindowManager.m_inst.Delete();
    }

    // 追加武器ﾊﾞﾚﾙを出現させるかどうかのﾁｪｯｸ
    bool isWeaponCustomBar()
    {
        // 倉庫に武器が入っているか
        InventoryListResponsePacket.Bag[] warehouseItems = CreateWindowManager.m_inst.GetWarehouseItems();

        foreach (InventoryListResponsePacket.Bag bag in warehouseItems)
        {
            // 検査するアイテム
            ItemElement ckItemElement = GlobalResources.instance.itemData.find(bag.itemNo);

            if (bag.locked == false && ckItemElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
            {
                return true;
            }
        }

        // 持ち物に武器が入っているか
        InventoryListResponsePacket.Bag[] bagItems = CreateWindowManager.m_inst.GetBagItems();

        foreach (InventoryListResponsePacket.Bag bag in bagItems)
        {
            // 検査するアイテム
            ItemElement ckItemElement = GlobalResources.instance.itemData.find(bag.itemNo);

            if (bag.locked == false && ckItemElement.itemKind == (byte)ItemElementBase.NewItemKind.WEAPON)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds the focus component from the current list; in Awake, barList is still empty. Submit
    /// on a category bar moves focus to the Enter button. Cancel moves focus to the Close button,
    /// which is the parent of CloseLabel.
    /// </summary>
    void SetFocus()
    {
        m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);

        m_FocusCom.onSubmitKeyAction = (obj) =>
        {
            if (obj != null)
            {
                switch (obj.name)
                {
                    case "CreateItemBar(Clone)":
                        m_FocusCom.SelectObject(this.EnterButton, false);
                        break;

                    default:
                        break;
                }

            }
        };

        m_FocusCom.onCancelKeyAction = () => m_FocusCom.SelectObject(this.CloseLabel.transform.parent.gameObject, false);
    }

    /// <summary>
    /// Order matters for cursor movement: all bars first, then the Enter button, the Close button,
    /// and the recipe BarWindow. The child path "RecipeWindow/Disp/BarWindow" must exist, since
    /// transform.Find returns null otherwise and .gameObject would throw.
    /// </summary>
    List<GameObject> GetFocusObjList()
    {
        List<GameObject> focusObjList = new List<GameObject>();

        foreach (var bar in barList)
        {
            focusObjList.Add(bar.gameObject);
        }

        focusObjList.Add(EnterLabel.transform.parent.gameObject);
        focusObjList.Add(CloseLabel.transform.parent.gameObject);
        focusObjList.Add(transform.Find("RecipeWindow/Disp/BarWindow").gameObject);

        return focusObjList;
    }
}
