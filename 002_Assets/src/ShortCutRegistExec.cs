/*
 * Drives a window for placing one item, skill, emotion or special action into a shortcut slot.
 * Create instantiates the prefab. Awake runs before Init: it loads the bar prefab, sets fixed
 * labels, subscribes PageUpdate to the shortcut manager's update event and builds the focus
 * component. Init stores the pending entry through SetLabel, swaps the manager's mode and builds
 * the current page's bars. A bar tap, or its shortcut button polled in Update, sends the chosen
 * slot and pending data to ShortCutChangeExec. OnDestroy detaches the listener and restores the
 * saved mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///  ショートカット登録ウィンドウ制御
/// </summary>
public class ShortCutRegistExec : UiPanelControl
{
    /// <summary>
    /// Set in Init from the mode; modes other than Normal and Emotion keep the prefab's text.
    /// </summary>
    [SerializeField] private UILabel TitleLabel;
	[SerializeField]
	private UILabel CancelButtonLabel=null;
	[SerializeField]
    private UILabel PageLabel;                     // ページ表示
	[SerializeField]
    private UILabel PageNumLabel;                     // ページ表示
	[SerializeField]
    private GameObject m_LeftPageObj;              // 左ボタン
    [SerializeField]
    private GameObject m_RightPageObj;             // 右ボタン

    // 選択中の情報格納
    [SerializeField]
    private UILabel ShortCutNameLabel;              // アイテム名
    [SerializeField]
    private UILabel SkillLevelTextLabel;              // スキルレベル表示のテキスト（"Lv"）
    [SerializeField]
    private UILabel SkillLevelLabel;              // スキルレベル
    [SerializeField]
    private UILabel SkillUseSpLabel;              // スキル消費SP
    [SerializeField]
    private UISprite ItemTexture;                // アイテムテクスチャ

	[SerializeField]
	private UILabel pageDiscLabel = null;

	[SerializeField]
	private UIDraggablePanel parentDraggablePanel = null;

    [SerializeField]
    private UIGrid m_Grid = null;

    /// <summary>
    /// Bars for the non-empty slots of the current page, in slot order. CreateExec refills it and
    /// init_focus_items_link reads its first and last entries.
    /// </summary>
    private List<ShortCutBar> barList;

    private GameObject m_barPrefab;

    /// <summary>
    /// Zero-based page index, wrapped into 0..ShortcutPageMax-1 by PageUpdate.
    /// </summary>
    private int numPage;                             // 現在表示しているページ

    /// <summary>
    /// Pending entry built by whichever SetLabel overload Init called; SelectExec compares it with
    /// the chosen slot.
    /// </summary>
    public object shortcutData;

    /// <summary>
    /// Kind of the pending entry. OnChildClick and OnBackKey close the window only for the kinds
    /// they list.
    /// </summary>
    private ShortcutKind m_shortCutKind = ShortcutKind.Non;

    /// <summary>
    /// Called with true after a completed change, and with false on cancel or back key.
    /// </summary>
    private System.Action<bool> result;

	// ショートカットモード
	private ShortcutMode m_mode;

	// シングルトン
	public static ShortCutRegistExec m_inst;

	/// <summary>
	/// Created in SetFocus during Awake; CreateExec replaces its parts on every rebuild.
	/// </summary>
	private UIFocusableComponent m_FocusCom = null;
	private List<GameObject> focusList = null;
	/// <summary>
	/// Handed to each bar with this object as target, naming the method to run on selection.
	/// Renaming SelectExec needs this string changed too.
	/// </summary>
	private readonly string SELECT_METHOD_NAME = "SelectExec";
	private readonly string SHORTCUT_PRESS_METHOD_NAME = "ShortcutPressExec";
	/// <summary>
	/// Position and clip range restored on each page change, so a new page starts unscrolled.
	/// </summary>
	private readonly Vector3 DEFAULT_PANEL_POS = new Vector3(-15.0f, 0.0f, -1.0f);
	private readonly Vector4 DEFAULT_PANEL_CLIPRANGE = new Vector4(0.0f, 0.0f, 520.0f, 360.0f);

	/// <summary>
	/// Stays -1 until the first bar link setup. From then on, the ignore condition in SetFocus uses
	/// it as the index where non-bar focus targets begin.
	/// </summary>
	private int barlist_count = -1;

	/// <summary>
	/// ショートカット登録ウィンドウ作成
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="res"></param>
	/// <param name="info"></param>
	/// <param name="kind"></param>
	/// <param name="mode"></param>
	/// <returns></returns>
	public static ShortCutRegistExec Create<T>(System.Action<bool> res, T info, ShortcutKind kind, ShortcutMode mode = ShortcutMode.Normal)
    {
        ShortCutRegistExec script = CommonApiBase.CreateUi("UI Root (2D)", "ui/ItemBag/ShortCutRegistWindow").GetComponent<ShortCutRegistExec>();
        // Init needs m_FocusCom and barList, which Awake has already created.
        script.Init(res, info, kind, mode);
        return script;
    }

    /// <summary>
    /// ショートカット登録ウィンドウ初期化
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="res"></param>
    /// <param name="info"></param>
    /// <param name="kind"></param>
    /// <param name="mode"></param>
    private void Init<T>(System.Action<bool> res, T info, ShortcutKind kind, ShortcutMode mode)
    {
        result = res;
		// The previous mode is kept so OnDestroy can restore it. Switching the manager's mode also
		// makes CreateExec read the matching shortcut set.
		m_mode = ShortCutManager.m_inst.Mode;
		ShortCutManager.m_inst.Mode = mode;

		// The kind chooses the cast target, and any kind except Item, Skill and Emotion is read as
		// SkillItemElement. If info fails the cast, the labels, shortcutData and m_shortCutKind
		// stay unset.
		if(kind == ShortcutKind.Item)
        {
            ItemInfo item = info as ItemInfo;
            if (item != null) SetLabel(item);
        }
        else if(kind == ShortcutKind.Skill)
        { 
            SkillInfo skill = info as SkillInfo;
            if (skill != null) SetLabel(skill);
        }
		else if (kind == ShortcutKind.Emotion)
		{
			EmotionElement emotion = info as EmotionElement;
			if (emotion != null) SetLabel(emotion);
		}
		else
		{
			SkillItemElement specialSkill = info as SkillItemElement;
			if (specialSkill != null) SetLabel(specialSkill);
		}


        HelpBookManager.m_inst.HelpUpdateMessage(6);

		switch (mode)
		{
			case ShortcutMode.Normal:
				TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.FOOTER_TITLE_SHORTCUT);
				break;
			case ShortcutMode.Emotion:
				TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.FOOTER_TITLE_EMOTION_SHORTCUT);
				break;
		}
		// リストを作成
		CreateExec();
    }

    protected override void Awake()
    {
        base.Awake();
        m_inst = this;
        // Loaded once here and reused by every CreateBar call.
        m_barPrefab = (GameObject)Resources.Load("ui/ItemBag/ShortCutBar");

        // barリスト初期化
        barList = new List<ShortCutBar>();

        // 初期化
        // 選択中のものは外部から代入するのでココでは初期化しない
        // 各文字列の設定
		CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.FOOTER_SHORTCUT_CANCEL);
        pageDiscLabel.text = StringTable.GetStringTable(StringTable.TableData.MENU_PAGE_DESC);

		Vector3 pos = this.transform.localPosition;
		// Pins the window near the left edge. For example, a root width of 1280 gives x = -640 +
		// 310 = -330.
		this.transform.localPosition = new Vector3(-GameSystemBase.UIRootWidth * 0.5f + 310, pos.y, pos.z);

		// Removed in OnDestroy, so later page changes don't reach a destroyed window.
		ShortCutManager.m_inst.onUpdateShortCut.AddListener(PageUpdate);
		// No bars exist yet, so the first focus list holds only the page buttons and cancel.
		SetFocus();
	}

    /// <summary>
    /// Runs after Init. A connection dialog covers the wait for the page maximum, then page, touch
    /// flags and buttons are refreshed.
    /// </summary>
    IEnumerator Start()
    {
        CommonUtilBase.CreateConnectDialog();
    	// The callback is empty; the yield only waits for the page maximum to arrive.
    	yield return CommonApi.UpdateShortcutPageMax((dst) => { }, this);

    	// ページ数反映
        ShortCutManager.m_inst.ShortCutChange(numPage);

        // スキルタップアクセス許可
        UIManager.skillActive = true;

        // Gates the key handling in Update, and tells OnDestroy to clear both flags.
        UIManager.inst.isShortcutRegist = true;

        // ショートカッと更新
        ShortCutManager.m_inst.ShortCutButtonUpdate();
        CommonUtilBase.DeleteConnectDialog();
	}

    private void Update()
    {
        for (int i = 0; i < ShortCutManager.POKET_ITEM_COUNT; i++)
        {
            // Button types start at 1 for slot 0, so loop index 0 checks type 1. ShortcutPressExec
            // subtracts 1 again.
            TouchButtonManager.ButtonType type = (TouchButtonManager.ButtonType)(1 + i);
            // ウィンドウが開いてるときのボタン処理
            if (TouchButtonManager.On(type) && UIManager.inst.isShortcutRegist == true)
            {
                ShortcutPressExec(type);
            }
        }
    }

    /// <summary>
    /// ショートカット登録リストを作成
    /// </summary>
    private void CreateExec()
    {
        // Old bars are destroyed first so the grid and focus list hold only this page.
        DeleteBar();

        // 指定したページのショートカットを取得
        int index = numPage * ShortCutManager.POKET_ITEM_COUNT;

        ShortcutData[] shortcuts = null;

		// Only Normal and Emotion pick a shortcut set.
		switch (ShortCutManager.m_inst.Mode)
		{
			case ShortcutMode.Normal:
				shortcuts = ShortCutManager.m_inst.myCharaShortcut.shortcutData;
				break;
			case ShortcutMode.Emotion:
				shortcuts = ShortCutManager.m_inst.myEmotionCharaShortcut.shortcutData;
				break;
		}

		for (int i = index; i < index + ShortCutManager.POKET_ITEM_COUNT; ++i)
        {
            // An empty slot gets no bar, so barList can be shorter than a page.
            if (shortcuts[i] != null)
            {
                var shortcut = shortcuts[i];
                //ダウンキャストしつつ、作成関数に投げる
                switch (shortcut.kind)
                {
                    case ShortcutKind.Skill:
                        var skillShortCut = shortcuts[i] as SkillShortcutData;
                        // Bars get a 1-based absolute slot number, for example 17 for array slot
                        // 16.
                        CreateBar(skillShortCut, i + 1);
                        break;
                    case ShortcutKind.Item:
                        var itemShortCut = shortcuts[i] as ItemShortcutData;
                        CreateBar(itemShortCut, i + 1);
                        break;
					case ShortcutKind.Emotion:
						var emotShortCut = shortcuts[i] as EmotionShortcutData;
						CreateBar(emotShortCut, i + 1);
						break;
                    case ShortcutKind.Attack:
                    case ShortcutKind.Jump:
                    case ShortcutKind.Step:
					case ShortcutKind.SkillBoost:
						var specialShortCut = shortcuts[i] as SpecialShortcutData;
						CreateBar(specialShortCut, i + 1);
						break;
                    default:
                        // Any other kind is passed as the base ShortcutData.
                        CreateBar(shortcut, i + 1);
                        break;
                }
                
            }
        }

        // Lays out the grid after all bars are added.
        m_Grid.Reposition();

        LabelUpdate();

        // フォーカスリストの初期化
        focusList = GetFocusObjList();
        m_FocusCom.SetParts(focusList, false);

        // Reads barList[0], so the page needs at least one bar here.
        init_focus_items_link();
    }

    private void CreateBar<T>(T data, int index) where T : ShortcutData
    {
        GameObject barObj = CommonApiBase.CreatePreUI(m_barPrefab, m_Grid.transform);

        if (barObj != null)
        {
            // Lets a drag that starts on a bar scroll the parent panel.
            UIDragPanelContents contents = barObj.AddComponent<UIDragPanelContents>();
            contents.draggablePanel = this.parentDraggablePanel;
            ShortCutBar bar = barObj.GetComponent<ShortCutBar>();
            bar.SetInfo(gameObject, SELECT_METHOD_NAME, data, index);
            barList.Add(bar);
        }
    }

    private void DeleteBar()
    {
        if(barList != null)
        {
            for (int i = 0; i < barList.Count; ++i)
            {
                // Immediate destruction keeps the removed bars out of the Reposition and focus
                // list that follow in the same call.
                GameObject.DestroyImmediate(barList[i].gameObject);
            }
            barList.Clear();
        }
    }

    public void SetLabel(ItemInfo in_itemInfo)
    {
        m_shortCutKind = ShortcutKind.Item;

        ItemShortcutData data = new ItemShortcutData(in_itemInfo);
        shortcutData = data;

        ShortCutNameLabel.text              = in_itemInfo.m_itemName;

        // The level fields are reused for an item count, for example "x" and "3".
        SkillLevelTextLabel.text            = "x";

        SkillLevelLabel.text                = in_itemInfo.m_itemNum.ToString();

        SkillUseSpLabel.enabled             = false;

        AtlasResources.inst.SetItemSpriteAtlas(ItemTexture, in_itemInfo.m_itemTexture);
    }

    public void SetLabel(SkillInfo in_skillInfo)
    {
        m_shortCutKind = ShortcutKind.Skill;

		// Reuses the instance already registered for this skill, if there is one, so the cooling
		// check sees its current state. Otherwise a fresh instance is made from the skill element.
		var skillElement = GlobalResources.instance.skillItemData.find(in_skillInfo.skillItemNo);
		var instance     = ShortCutManager.m_inst.GetRegistSkillInstance(skillElement.skill_item_no);
		if( instance == null )
		{
			instance = new SkillInstance(skillElement);
		}


        SkillShortcutData data = new SkillShortcutData(ShortCutManager.m_inst.SkillCoolingCheck(instance), in_skillInfo);
        shortcutData = data;

        ShortCutNameLabel.text              = in_skillInfo.skillName;

        SkillLevelTextLabel.text            = "Lv";
        // Unique skills hide both level labels.
        SkillLevelTextLabel.enabled = !skillElement.unique_flg;
        SkillLevelLabel.text                = in_skillInfo.skillLevel.ToString();
        SkillLevelLabel.enabled = !skillElement.unique_flg;

        SkillUseSpLabel.enabled             = true;
        SkillUseSpLabel.text                = string.Format(StringTable.GetStringTable(StringTable.TableData.ITEM_SKILL_USE_SP), in_skillInfo.skillUseSp);
        
        AtlasResources.inst.SetSkillSpriteAtlas(ItemTexture, in_skillInfo.textureName);

		
	}

	public void SetLabel(EmotionElement in_emotionEle)
	{
		m_shortCutKind = ShortcutKind.Emotion;

		EmotionShortcutData data = new EmotionShortcutData(in_emotionEle);
		shortcutData = data;

		ShortCutNameLabel.text = in_emotionEle.emotion_name;

		// Emotions show only a name and an icon, which comes straight from the emotion atlas.
		SkillLevelTextLabel.enabled = false;
		SkillLevelLabel.enabled = false;
		SkillUseSpLabel.enabled = false;

		ItemTexture.atlas = AtlasResources.inst.emotion_atlas1;
		ItemTexture.spriteName = in_emotionEle.iconPath;
	}

	public void SetLabel(SkillItemElement in_skillItemEle)
	{
		// Each of the four triggers sets its own kind. Any other trigger leaves m_shortCutKind as
		// it was, initially Non.
		if(in_skillItemEle.trigger == (byte)SkillItemElement.SkillTrigger.ATTACK)
		{
			m_shortCutKind = ShortcutKind.Attack;
		}
		else if (in_skillItemEle.trigger == (byte)SkillItemElement.SkillTrigger.JUMP)
		{
			m_shortCutKind = ShortcutKind.Jump;
		}
		else if (in_skillItemEle.trigger == (byte)SkillItemElement.SkillTrigger.STEP)
		{
			m_shortCutKind = ShortcutKind.Step;
		}
		else if(in_skillItemEle.trigger == (byte)SkillItemElement.SkillTrigger.SKILL_BOOST)
		{
			m_shortCutKind = ShortcutKind.SkillBoost;
		}

		SpecialShortcutData data = new SpecialShortcutData(in_skillItemEle);
		shortcutData = data;

		ShortCutNameLabel.text = in_skillItemEle.japanese_name;

		SkillLevelTextLabel.enabled = false;
		SkillLevelLabel.enabled = false;
		SkillUseSpLabel.enabled = false;

		AtlasResources.inst.SetSkillSpriteAtlas(ItemTexture, in_skillItemEle.icon_texture_name);
	}

    /// <summary>
    /// 選択されたバーのショートカット情報を取得し、ショートカット変更へ送信
    /// </summary>
    /// <param name="bar"></param>
    private void SelectExec(ShortCutBar bar)
    {
        // Defaults to the pending entry, meaning the slot is to be overwritten.
        object data = shortcutData;

        ShortcutKind kind = ShortcutKind.Non;
        object selectData = null;
        int index = 0;
        string beforeName = string.Empty;

        // The locals are read right after this call, so the code relies on the callback running
        // before GetShortcutData returns.
        bar.GetShortcutData((k, d, i, n) =>
        {
            kind= k;
            selectData= d;
            index = i;
            beforeName = n;
        });

        // If the chosen slot already holds the same entry, data becomes an empty ShortcutData, so
        // the change clears the slot instead. For example, registering skill 12 onto a bar holding
        // skill 12 clears that bar.
        if(m_shortCutKind == ShortcutKind.Skill && kind == ShortcutKind.Skill )
        {
            SkillShortcutData myData = shortcutData as SkillShortcutData;
            SkillShortcutData selData = selectData as SkillShortcutData;
            if (myData != null && myData.skillInfo != null
                && selData != null && selData.skillInfo != null
                && myData.skillInfo.skillNo == selData.skillInfo.skillNo)
            {
                data = new ShortcutData();
            }
        }
        else if (m_shortCutKind == ShortcutKind.Item && kind == ShortcutKind.Item)
        {
            ItemShortcutData myData = shortcutData as ItemShortcutData;
            ItemShortcutData selData = selectData as ItemShortcutData;
            // A unique ID of zero or less never counts as a match.
            if (myData != null && myData.itemUniqueID > 0 && selData != null && selData.itemUniqueID > 0
                && myData.itemUniqueID == selData.itemUniqueID)
            {
                data = new ShortcutData();
            }
        }
		else if (m_shortCutKind == ShortcutKind.Emotion && kind == ShortcutKind.Emotion)
		{
			EmotionShortcutData myData = shortcutData as EmotionShortcutData;
			EmotionShortcutData selData = selectData as EmotionShortcutData;
			if (myData != null && myData.emotionEle != null
				&& selData != null && selData.emotionEle != null
				&& myData.emotionEle.emotion_no == selData.emotionEle.emotion_no)
			{
				data = new ShortcutData();
			}
		}
		else if ((m_shortCutKind == ShortcutKind.Attack && kind == ShortcutKind.Attack)
					|| (m_shortCutKind == ShortcutKind.Jump && kind == ShortcutKind.Jump)
					|| (m_shortCutKind == ShortcutKind.Step && kind == ShortcutKind.Step)
					|| (m_shortCutKind == ShortcutKind.SkillBoost && kind == ShortcutKind.SkillBoost))
		{
			SpecialShortcutData myData = shortcutData as SpecialShortcutData;
			SpecialShortcutData selData = selectData as SpecialShortcutData;
			if (myData != null && myData.ele != null
				&& selData != null && selData.ele != null
				&& myData.ele.skill_item_no == selData.ele.skill_item_no)
			{
				data = new ShortcutData();
			}
		}

        // ショートカットチェンジへ
        UIManager.skillActive = false;
        // The window is hidden and skill taps are blocked while the change dialog is open.
        CommonUtilBase.SetActiveRecursively(gameObject, false);
        ShortCutChangeExec.Create(
            res =>
            {
                // On success the caller gets true and this window is destroyed. Otherwise the
                // window is shown again and skill taps resume.
                if(res == true)
                {
                    result(true);
                    GameObject.DestroyImmediate(gameObject);
                }
                else
                {
                    CommonUtilBase.SetActiveRecursively(gameObject, true);
                    UIManager.skillActive = true;
                }
            },
            selectData, data, index, beforeName
        );
    }

	/// <summary>
	/// ショートカットボタンが押された場合の動作
	/// </summary>
	/// <param name="type">押されたボタン</param>
	private void ShortcutPressExec(TouchButtonManager.ButtonType type)
	{
        // The page-change button reloads the manager's current page; PageUpdate ignores it if that
        // page is already shown.
        if(type == TouchButtonManager.ButtonType.ShortCutChange) {
            PageUpdate(ShortCutManager.m_inst.ShortCutIndex);
        }
        else {
		    // Type 1 selects barList[0], the first bar shown on the page.
		    int index = (int)type - 1;
		    SelectExec(barList[index]);
        }
	}

    /// <summary>
    /// ページ切り替わり時の動作（UIから呼び出されるわけではない）
    /// </summary>
    /// <param name="in_page"></param>
    public void PageUpdate(int in_page)
    {
        // Skips the rebuild when the page is unchanged. At startup numPage is 0, so a call with 0
        // does nothing.
        if (numPage == in_page) return;

        // Page buttons stay disabled until the rebuild below finishes.
        m_LeftPageObj.GetComponent<Collider>().enabled = false;
        m_RightPageObj.GetComponent<Collider>().enabled = false;

        numPage = in_page;

        // 0より小さくなったとき用
        // ShortcutPageMaxを増やした際に書き換えないといけない
        if (numPage < 0)
        {
            numPage = ShortCutManager.m_inst.ShortcutPageMax - 1;
        }
        else if (numPage >= ShortCutManager.m_inst.ShortcutPageMax)
        {
            numPage = 0;
        }

        this.parentDraggablePanel.transform.localPosition = this.DEFAULT_PANEL_POS;
        this.parentDraggablePanel.panel.clipRange = this.DEFAULT_PANEL_CLIPRANGE;

        // 中にあるリストを切り替える
        CreateExec();

        m_LeftPageObj.GetComponent<Collider>().enabled = true;
        m_RightPageObj.GetComponent<Collider>().enabled = true;
    }

    private void LabelUpdate()
    {
        // Page 0 of 5 shows the table prefix followed by "1/5".
        PageLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_PAGE)
            + (numPage + 1) + "/" + ShortCutManager.m_inst.ShortcutPageMax;
        PageNumLabel.text = (numPage + 1).ToString();
    }

    /// <summary>
    /// 子がクリックされた場合の動作
    /// </summary>
    /// <param name="component"></param>
    public override void OnChildClick(GameObject component)
    {
        // Stays equal to numPage for every button except the two page buttons.
        int nextPage = numPage;

        switch (component.name)
        {
            case ("CancelButton"):
                // Every listed kind reports false and destroys the window.
                switch (m_shortCutKind)
                {
                    case ShortcutKind.Skill:
                    case ShortcutKind.Attack:
                    case ShortcutKind.Jump:
                    case ShortcutKind.Step:
                    case ShortcutKind.SkillBoost:
                        result(false);
                        GameObject.DestroyImmediate(gameObject);
                        break;
                    case ShortcutKind.Item:
                        result(false);
                        GameObject.DestroyImmediate(gameObject);
                        break;
					case ShortcutKind.Emotion:
						result(false);
						GameObject.DestroyImmediate(gameObject);
						break;
				}
                break;
            case ("LeftPageButton"):
                --nextPage;
                break;
            case ("RightPageButton"):
                ++nextPage;
                break;
            default:
                break;
        }

        // Wraps with the same rule as PageUpdate. Only the manager is asked to change page; the
        // list is rebuilt in PageUpdate, its registered listener.
        if (nextPage != numPage)
        {
            if (nextPage < 0)
            {
                nextPage = ShortCutManager.m_inst.ShortcutPageMax - 1;
            }
            else if (nextPage >= ShortCutManager.m_inst.ShortcutPageMax)
            {
                nextPage = 0;
            }

            ShortCutManager.m_inst.ShortCutChange(nextPage);
        }
    }

    /// <summary>
    /// バックキー入力に対する処理
    /// </summary>
    public override void OnBackKey()
    {
		// Same closing rule as the cancel button.
		switch (m_shortCutKind)
		{
			case ShortcutKind.Skill:
			case ShortcutKind.Attack:
			case ShortcutKind.Jump:
			case ShortcutKind.Step:
			case ShortcutKind.SkillBoost:
				result(false);
				GameObject.DestroyImmediate(gameObject);
				break;
            case ShortcutKind.Item:
                result(false);
				GameObject.DestroyImmediate(gameObject);
				break;
			case ShortcutKind.Emotion:
				result(false);
				GameObject.DestroyImmediate(gameObject);
				break;
        }
    }

	private void OnDestroy()
    {
		// Both flags are cleared only if Start got far enough to set isShortcutRegist.
		if (UIManager.inst.isShortcutRegist == true)
		{
			UIManager.skillActive = false;
			UIManager.inst.isShortcutRegist = false;
		}

		// Unity's object truth test fails when the manager is already destroyed, skipping the
		// restore.
		if (ShortCutManager.m_inst)
		{
            ShortCutManager.m_inst.onUpdateShortCut.RemoveListener(PageUpdate);
            ShortCutManager.m_inst.Mode = m_mode;
			ShortCutManager.m_inst.ShortCutButtonUpdate();
		}
    }

	private void SetFocus()
	{
		focusList = GetFocusObjList();

		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(focusList.ToArray(),
			UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		// Stops default left/right movement between focus targets; the links from
		// init_focus_items_link define those moves instead.
		m_FocusCom.disableDefaultLRMove = true;
		m_FocusCom.SetCancelButtonChange(CancelButtonLabel.transform.parent.gameObject);
		// Skips list positions at or past the bar count. These hold the page buttons and cancel.
		// With 3 bars, indices 3, 4 and 5 are skipped, so those targets are reached only through
		// their explicit links.
		m_FocusCom.defaultMoveIgnoreCond = (_selobj) =>
		{
			if (barlist_count > 0 && barlist_count <= focusList.IndexOf(_selobj))
				return true;

			return false;
		};
	}

	private void init_focus_items_link()
	{
		// Ends of the bar list, which connect to the buttons below.
		GameObject first_bar = barList[0].gameObject;
		GameObject end_bar = barList[barList.Count-1].gameObject;
		// Updates the bar count used by the ignore condition in SetFocus.
		barlist_count = barList.Count;

		m_FocusCom.ResetItemLinkElem();

		// Links the first bar to cancel, the last bar to the left page button, both page buttons
		// to the last bar, cancel and each other, and cancel back to the left page button and the
		// first bar.
		m_FocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem(first_bar, CancelButtonLabel.transform.parent.gameObject, null, null, null));
		
		m_FocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem(end_bar, null, m_LeftPageObj, null, null));
		
		m_FocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem(m_LeftPageObj, end_bar, CancelButtonLabel.transform.parent.gameObject, m_RightPageObj, null));

		m_FocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem(m_RightPageObj, end_bar, CancelButtonLabel.transform.parent.gameObject, null, m_LeftPageObj));
		
		m_FocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem(CancelButtonLabel.transform.parent.gameObject, m_LeftPageObj, first_bar, null, null));
	}

	private List<GameObject> GetFocusObjList()
	{
		// The order is bars, then left, right and cancel. The index test in SetFocus depends on
		// it.
		List<GameObject> objectList = new List<GameObject>();

		foreach (ShortCutBar bar in barList)
		{
			objectList.Add(bar.gameObject);
		}

		objectList.Add(m_LeftPageObj);
		objectList.Add(m_RightPageObj);
		objectList.Add(CancelButtonLabel.transform.parent.gameObject);

		return objectList;
	}
}
