using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using Param;

/// <summary>
/// A single instance is published through m_inst in Awake, and other code reaches the manager
/// through that static.
/// </summary>
public class ShortCutManager : MonoBehaviour
{
    /// <summary>
    /// ショートカット機能は状態性の処理が多い。それらを差分で処理するのに加え、インスタンス可能な状態物として状態モードをインスタンス化した。
    /// </summary>
    public ShortcutMode Mode
	{
		get{
			return m_mode;
		}
		set{
			// The setter only acts on a real change, so assigning the current mode again neither
			// restarts the button refresh coroutine nor raises the icon event.
			if( m_mode != value )
			{
				m_mode = value;
				ShortCutButtonUpdate();
				// The Off kind is passed as the key of the icon to switch, and the second argument
				// is the image to show: Normal shows Off, and any other mode (Emotion or Boarding)
				// shows On.
				GameSystem.inst.menuIconDatas.onIconImageSwitch.Invoke(MenuIconDatas.IconKind.EmotionShortCutOff,
					m_mode == ShortcutMode.Normal ? MenuIconDatas.IconKind.EmotionShortCutOff : MenuIconDatas.IconKind.EmotionShortCutOn);
			}
		}
	}
    #region 定数定義
    public static readonly int GM_JOB_ID = 255;
    /// <summary>
    /// Update ticks this many controllers, and the cool-down code uses it as the page width when it
    /// maps a slot to a visible controller; shortcutControllers is built with six entries.
    /// </summary>
    public static readonly int POKET_ITEM_COUNT = 6;
    //装備リストを取得する間隔
    public static readonly float EQLIST_UPDATE_INTERVAL = 30f;
    #endregion

    /// <summary>
    /// Set in Awake. If more than one instance wakes, the last one to run Awake is the one
    /// published here.
    /// </summary>
    public static ShortCutManager m_inst = null;

    #region パラメーター
    /// <summary>
    /// スキルのクールタイム開始値を保存するリスト
    /// </summary>
    List<SkillInstance> CoolingSkills;
    /// <summary>
    /// Holds up to three pending item-use button numbers, with zero meaning empty. ItemUseArrayAdd
    /// fills it from the left, and ItemUseCheck drains it in the next Update; it stays null until
    /// SequentialAwake runs.
    /// </summary>
    private byte[] ItemUseArray;
    #endregion

    #region プロパティ

    /// <summary>
    /// A 1-based controller number whose crafting check Update starts on its next frame; 0 means
    /// nothing is reserved.
    /// </summary>
    private byte m_CreateExecReservation;
    /// <summary>
    /// The priority of the button whose crafting check coroutine is running. While it is nonzero,
    /// Update re-marks that button every frame and SetCreateExecReservation refuses new
    /// reservations.
    /// </summary>
    private byte m_CreatingButtonNo;
    /// <summary>
    /// These serialized cool-down values are only defaults: Start replaces each one with the
    /// matching constData entry, and keeps the serialized value as the fallback.
    /// </summary>
    [SerializeField]
    float m_ItemUsedCoolTime = 2f;
    [SerializeField]
    float m_PvItemUsedCoolTime = 10f;
    [SerializeField]
    float m_SiegeItemUsedCoolTime = 2f;
    [SerializeField]
    float m_ShortCutEquipCoolTime = 60f;
    /// <summary>
    /// Written directly by ChangeBoardingMode and through Mode elsewhere; it picks the store and
    /// drawing path used by ShortCutButtonUpdateTask.
    /// </summary>
    private ShortcutMode m_mode = ShortcutMode.Normal;
    /// <summary>
    /// The total number of slots across all pages, computed once in Awake as page count times
    /// controller count.
    /// </summary>
    public static int SHORTCUT_MAX_COUNT { get; private set; }
    /// <summary>
    /// The last equipment list fetched by GetEquipList. Refresh calls that are not handed an
    /// explicit list reuse it.
    /// </summary>
    private EquipListResponsePacket m_EqListPacket = null;
    /// <summary>
    /// Counts down in Update and is reset to EQLIST_UPDATE_INTERVAL each time a fetch finishes.
    /// </summary>
    private float m_EqListUpdateInterval = 0;
    /// <summary>
    /// False before the first fetch and during a fetch, so Update never starts a second equipment
    /// fetch while one is pending.
    /// </summary>
    private bool m_EqListUpdate = false;
    /// <summary>
    /// The cached bag array. ShortCutChange redraws with it, and it is replaced whenever a refresh
    /// is given a list or fetches one.
    /// </summary>
    private InventoryListResponsePacket.Bag[] m_ItemList = null;

    /// <summary>
    /// Set by LoadShortCut when the current channel field has an entry in the recovery-invalid
    /// table.
    /// </summary>
    private bool isRecoveryInvalidField = false;
    private int m_NormalShortcutPageMax;
    private int m_EmoShortcutPageMax;
    //ショートカットのタブ情報変更
    public class OnUpdateShortCutEvent : UnityEvent<int> { }
	/// <summary>
	/// Raised at the end of every button refresh with the page index that was drawn.
	/// </summary>
	private OnUpdateShortCutEvent _onUpdateShortCut = new OnUpdateShortCutEvent();
	public OnUpdateShortCutEvent onUpdateShortCut
	{
		get
		{
			return _onUpdateShortCut;
		}
	}
	/// <summary>
	/// One controller per on-screen button, in page order. Slot ShortCutGetIndex()+n is drawn on
	/// element n, and ItemUseCheck and the crafting reservation index this array with a 1-based
	/// number.
	/// </summary>
	public readonly UGUI.SkillTouchButtonController[] shortcutControllers =
	    new UGUI.SkillTouchButtonController[]
		{
        	new UGUI.SkillTouchButtonController((byte)TouchButtonManager.ButtonType.ShortCut1),
			new UGUI.SkillTouchButtonController((byte)TouchButtonManager.ButtonType.ShortCut2),
			new UGUI.SkillTouchButtonController((byte)TouchButtonManager.ButtonType.ShortCut3),
			new UGUI.SkillTouchButtonController((byte)TouchButtonManager.ButtonType.ShortCut4),
			new UGUI.SkillTouchButtonController((byte)TouchButtonManager.ButtonType.ShortCut5),
			new UGUI.SkillTouchButtonController((byte)TouchButtonManager.ButtonType.ShortCut6)
		};
	/// <summary>
	/// Receives the new page index through onPageChanged each time ShortCutIndex is assigned.
	/// </summary>
	public readonly UGUI.ChangeTouchButtonController changeController =
	    new UGUI.ChangeTouchButtonController();


    /// <summary>
    /// 通常ページ数
    /// </summary>
    public int NormalShortCutPageMax
	{
		set
		{
            // The value is stored even when another mode is active, but the page index is only
            // checked against it in Normal mode. For example, with the player on page 2 and the
            // value lowered to 2, the display goes back to page 0.
            m_NormalShortcutPageMax = value;
            if (m_mode == ShortcutMode.Normal && ShortCutIndex >= value)
			{
				ShortCutChange(0);
			}
		}
    }

    /// <summary>
    /// エモートページ数
    /// </summary>
    public int EmoShortCutPageMax
	{
		set
		{
            // Same rule as the normal page count, but it applies only while the emotion page set
            // is active.
            m_EmoShortcutPageMax = value;
            if (m_mode == ShortcutMode.Emotion && ShortCutIndex >= value)
			{
				ShortCutChange(0);
			}
		}
    }

    /// <summary>
    /// ショートカットのページ数
    /// </summary>
    public int ShortcutPageMax
    {
        get
        {
            // In Boarding mode the page count is the number of weapon tables, because
            // CreateWeaponSkillData gives each table one page of six slots; with no table list the
            // count is 0.
            switch (m_mode)
            {
                case ShortcutMode.Normal:
                    return m_NormalShortcutPageMax;
                case ShortcutMode.Emotion:
                    return m_EmoShortcutPageMax;
                case ShortcutMode.Boarding:
                    return skillList?.Count ?? 0;
                default:
                    return m_NormalShortcutPageMax;
            }
        }

        set
        {
            // Only Normal and Emotion store the value. In Boarding or any other mode the
            // assignment is discarded, but the index check below still runs.
            switch (m_mode)
            {
                case ShortcutMode.Normal:
                    m_NormalShortcutPageMax = value;
                    break;
                case ShortcutMode.Emotion:
                    m_EmoShortcutPageMax = value;
                    break;
            }

            // The index is compared with the incoming value rather than the stored field, so the
            // check also runs in modes that store nothing.
            if (ShortCutIndex >= value)
            {
                ShortCutChange(0);
            }
        }
    }

    /// <summary>
    /// 自身のショートカット通常
    /// </summary>
    public Shortcut myCharaShortcut
	{
		get
		{
			return m_CharaShortcut;
		}
        set {
            m_CharaShortcut = value;
        }
	}

	/// <summary>
	/// 自身のショートカットエモート
	/// </summary>
	public EmotionShortcut myEmotionCharaShortcut
	{
		get
		{
			return m_emoCharaShortcut;
		}
        set {
            m_emoCharaShortcut = value;
        }
	}


    /// <summary>
    /// ログインキャラを現在操作しているキャラに設定
    /// </summary>
    public int loginCharaNo
    {
        get { return m_loginCharaNo; }
        // Every assignment, even of the same number, replaces both shortcut stores with empty
        // ones. Because LoadShortCut assigns this on each call, the in-memory slots are always
        // rebuilt from the saved data or the defaults.
        set { m_loginCharaNo = value;
            // キャラが変わったらショートカットの各キャラ情報を切り替える
            m_CharaShortcut = new Shortcut();
            m_emoCharaShortcut = new EmotionShortcut();
        }
    }


	/// <summary>
	/// ショートカットのインデックス番号
	/// </summary>
	/// <value>The index of the short cut.</value>
    public int ShortCutIndex
    {
		get{ return shortCutIndex; }
		set{
		    // There is no clamping here. ShortCutChange clamps after assigning, so onPageChanged
		    // can fire once with an out-of-range value and again with 0.
		    shortCutIndex = value;
		    changeController.onPageChanged.Invoke( value );
		}
    }

 	/// <summary>
 	/// PVP観戦専用「被弾・回復アニメなし」フラグ
 	/// </summary>
 	public bool IsPvpWatching {
		get {
			return isPvpWatching;
		}
		set {
			isPvpWatching = value;
			// Keeps NetManager's damage-annul flag in step with the watching flag on every
			// assignment.
			NetManager.inst.isDamageAnnul = value; // ダメージチェックの無効化
		}
	}
	public bool DebugSkillFlag {
		get { return m_DebugSkillFlag; }
		set { m_DebugSkillFlag = value; }
	}
    /// <summary>
    /// アイテムショートカット使用不可設定
    /// </summary>
    public bool ShortcutItemUnavailable
    {
        get { return m_ShortcutItemUnavailable; }
        set { m_ShortcutItemUnavailable = value; }
    }
    private bool isPvRule
    {
        get
        {
            // Looks up the current channel field on each read. The property is true for the seven
            // versus rules listed, and ItemUse passes it to pick the PvP cool-down multiplier.
            FieldElement @field = GlobalResources.instance.fieldData.find(NetManager.inst.channelFieldNo);
            return @field.field_rule == FieldVsRule.VS || @field.field_rule == FieldVsRule.DVD_VS ||
                @field.field_rule == FieldVsRule.CAP_VS || @field.field_rule == FieldVsRule.FLAG_VS ||
                @field.field_rule == FieldVsRule.CAP_DVD_VS || @field.field_rule == FieldVsRule.SLG_VS ||
                @field.field_rule == FieldVsRule.WVW;
        }
    }

    /// <summary>
    /// 回復アイテム使用不可フィールドかどうか
    /// </summary>
    public bool IsRecoveryInvalidField
    {
        get { return isRecoveryInvalidField; }
    }
    #endregion

    #region プライベート変数
    Shortcut m_CharaShortcut = null;
    EmotionShortcut m_emoCharaShortcut = null;
    int m_loginCharaNo = 0;
    int shortCutIndex = 0;
    private bool isPvpWatching = false;
	private bool m_DebugSkillFlag = false;
	private bool m_ShortcutItemUnavailable = false;
    #endregion

    private bool b_init = false;
    private List<WvWWeaponSkillTableElement> skillList;
    private Shortcut weaponSkill;

    private void SequentialAwake()
    {
        // Runs from Update once the scene init state allows this stage. Until then ItemUseArray
        // and CoolingSkills are null, so the methods that use them must not run earlier.
        ItemUseArray = new byte[3];

        CoolingSkills = new List<SkillInstance>();
        m_EqListUpdateInterval = 0;
    }

    private void Awake()
    {
        // Publishing the instance here makes it reachable from other objects' Start methods before
        // any shortcut data exists.
        m_inst = this;

        // どの変更画面からでもアクセスするため、変数もクラス上で作る。
        ConstElement pageMaxElement = GlobalResources.instance.constData.Find("ShortcutPageMax");
        // The page count comes from the second value of the "ShortcutPageMax" constant row and
        // falls back to 3 when the row is missing; for example 3 pages × 6 controllers gives 18
        // slots. A non-numeric value makes int.Parse throw.
        SHORTCUT_MAX_COUNT = (pageMaxElement != null ? int.Parse(pageMaxElement.value[1]) : 3) * shortcutControllers.Length;
    }

    private void Start()
    {
        // Each GetValue call receives the current serialized value as its fallback, so a missing
        // constant keeps the inspector default.
        m_ItemUsedCoolTime = GlobalResources.instance.constData.GetValue(GameConstants.ITEM_USED_COOL_TIME, m_ItemUsedCoolTime);
        m_PvItemUsedCoolTime = GlobalResources.instance.constData.GetValue(GameConstants.PV_ITEM_USED_COOL_TIME, m_PvItemUsedCoolTime);
        m_SiegeItemUsedCoolTime = GlobalResources.instance.constData.GetValue(GameConstants.SIEGE_ITEM_USED_COOL_TIME, m_SiegeItemUsedCoolTime);
        m_ShortCutEquipCoolTime = GlobalResources.instance.constData.GetValue(GameConstants.SHORTCUT_EQUIP_COOL_TIME, m_ShortCutEquipCoolTime);
        // Initial page counts per mode come from the control config; later changes go through the
        // page-count setters.
        m_NormalShortcutPageMax = SceneManager.inst.controlConfig.skillShortcutPage;
        m_EmoShortcutPageMax = SceneManager.inst.controlConfig.emotionShortcutPage;
    }

    private void Update()
    {
		// This is the init gate. Until the shared init sequence allows the ShortCut stage, each
		// frame returns here without touching the controllers.
		if (!b_init)
		{
			if (GameSystemBase.isEnableInit(GameSystemBase.sceneInitState.ShortCut))
			{
				SequentialAwake();
				b_init = true;
				// After marking itself initialised, the manager advances the shared init state so
				// the next stage can start; the return skips the rest of this frame.
				GameSystemBase.ProgInitSceneState();
			}
			return;
		}

        // Every frame each on-screen controller gets its own update, whatever the current mode.
        for (int index = 0; index < POKET_ITEM_COUNT; index++)
        {
            this.shortcutControllers[index].Update();
        }

        // アイテムを使う必要がある時のみ動く。普段は不要
        if (ItemUseArray[0] > 0)
        {
            // Runs only when a button has queued an item use since the last frame; ItemUseCheck
            // also clears the queue.
            ItemUseCheck();
        }

        if (m_CreateExecReservation > 0)
        {
            // The reservation is 1-based: a value of 3 starts the check for
            // shortcutControllers[2]. Clearing it right after starting the coroutine makes the
            // check start only once.
            CreateMaterialCheckTask(shortcutControllers[m_CreateExecReservation - 1]);
            m_CreateExecReservation = 0;
        }

        if (m_CreatingButtonNo > 0)
        {
            // While a crafting check is running, this button is marked as the current touch button
            // again every frame.
            TouchButtonManager.SetNow((TouchButtonManager.ButtonType)m_CreatingButtonNo);
        }

        // Periodic equipment refresh runs only while logged in, and the countdown only runs after
        // a fetch has finished.
        if (NetManager.inst.isLogin)
        {
            if (m_EqListUpdate) {
                m_EqListUpdateInterval -= Time.deltaTime;
                if (m_EqListUpdateInterval <= 0) {
                    // GetEquipList clears m_EqListUpdate as soon as it starts, so the countdown
                    // stops and no second fetch starts on the next frame.
                    StartCoroutine(GetEquipList());
                }
            }

        }
    }

	#region ショートカット共通
	/// <summary>
	/// スキルのクールタイムを判定
	/// </summary>
	/// <returns>SkillInstance.</returns>
	public SkillInstance SkillCoolingCheck( SkillInstance in_skill )
	{
		// Walks the cache and drops entries whose cool-down has ended as it goes. It returns the
		// cached instance with the same normal skill number, so a rebuilt shortcut keeps a running
		// cool-down; with no live match the argument is returned as is.
		for ( int index=0; index < CoolingSkills.Count; index++ )
		{
			if( Time.time > CoolingSkills[index].CoolEndTime )
			{
				// Removing shifts the next entry into this position, and the decrement makes the
				// loop examine it instead of skipping it.
				CoolingSkills.Remove( CoolingSkills[index] );
				index--;
				continue;
			}
			if( CoolingSkills[index].normalSkill.skill_no == in_skill.normalSkill.skill_no )
			{
				return CoolingSkills[index];
			}
		}
		return in_skill;
	}
		
	/// <summary>
	/// スキルのクールタイムをリストにセット
	/// </summary>
	/// <returns></returns>
	public void SkillCoolingAdd( SkillInstance in_skill )
	{
		// Removes any entry for the same normal skill number and any expired entry before
		// appending. As long as entries are only added here, the list holds at most one live entry
		// per skill number.
		for ( int index=0; index < CoolingSkills.Count; index++ )
		{
			if ( CoolingSkills[index].normalSkill.skill_no == in_skill.normalSkill.skill_no ||
			     Time.time > CoolingSkills[index].CoolEndTime )
			{
				CoolingSkills.RemoveAt( index );
				index--;
				continue;
			}
		}

		CoolingSkills.Add( in_skill );
	}
    #endregion

    #region ショートカットの登録(共通処理)

    /// <summary>
    /// ショートカットをリセット
    /// </summary>
    /// <param name="in_shortCutIndex">リセットするショートカットの位置</param>
    public void ShortcutReset(int in_shortCutIndex)
    {
        // Saves kind Non with an empty value for the current login character; LoadShortCut reads
        // that back as an empty slot without counting an error.
        ShortcutData data = new ShortcutData();
        ShortcutSave(data, ShortcutKind.Non, in_shortCutIndex, string.Empty, m_loginCharaNo);
    }

    /// <summary>
    /// ショートカットを登録
    /// </summary>
    /// <param name="data">ショートカットデータ</param>
    /// <param name="kind">ショートカットの種類</param>
    /// <param name="in_shortCutIndex">登録するショートカットの位置</param>
    /// <param name="value">スキルやエモートなどの値</param>
    /// <param name="coolStartTime">クールタイムが開始しているタイム</param>
    /// <param name="coolEndTime">クールタイムが終了しているタイム</param>
    public void ShortcutSave<T>( T data, ShortcutKind kind, int in_shortCutIndex, string value, float coolStartTime, float coolEndTime ) where T : ShortcutData
    {
        // The cool-down times passed here are only saved when the kind is Item and both times are
        // positive (see ShortcutSaveImpl).
        ShortcutSaveImpl(data, kind, in_shortCutIndex, value, m_loginCharaNo, coolStartTime, coolEndTime);
    }

    /// <summary>
    /// ショートカットを登録(クールタイムなし)
    /// </summary>
    /// <param name="data">ショートカットデータ</param>
    /// <param name="kind">ショートカットの種類</param>
    /// <param name="in_shortCutIndex">登録するショートカットの位置</param>
    /// <param name="value">スキルやエモートなどの値</param>
    public void ShortcutSave<T>( T data, ShortcutKind kind, int in_shortCutIndex, string value ) where T : ShortcutData
    {
        // Passing 0 for both times means no cool-down or wall-clock stamp is written, so keys left
        // by earlier saves remain.
        ShortcutSaveImpl(data, kind, in_shortCutIndex, value, m_loginCharaNo, 0, 0);
    }

    public void ShortCutSave(ShortcutKind kind, int index, long id, InventoryListResponsePacket itemList, ref List<SkillInstance> saveSkillList)
    {
        // Builds the slot data that fits the kind and saves it with the id as text, except Attack,
        // Jump and Step, which save the special element's skill item number.
        switch (kind)
        {
            case ShortcutKind.Skill:
                var ele = GlobalResources.instance.skillItemData.find((int)id);           
                // Slots that name the same skill item share one SkillInstance from the caller's
                // list, so a cool-down started from one slot shows on the others.
                var skillInstance = saveSkillList.Find(check => check.SkillItemNo == ele.skill_item_no);
                if (skillInstance == null)
                {
                    // New instances go through the cool-down cache, so a skill that is still
                    // cooling keeps its timing after the slot is rebuilt; effects are preloaded
                    // once per new instance.
                    skillInstance = ShortCutManager.m_inst.SkillCoolingCheck(new SkillInstance(ele));    // キャッシュされているクールタイムを見る
                    saveSkillList.Add(skillInstance);
                    EffectManager.inst.LoadEffectsBySkillItem(ele);
                }
                var skillShortcutData = new SkillShortcutData(skillInstance);
                SkillInfoCreate((int)id, ref skillShortcutData); 

                ShortcutSave(skillShortcutData, kind, index, id.ToString());
                break;
            case ShortcutKind.Item:
                ItemShortcutData data = new ItemShortcutData(id);
                if (ItemInfoCreate(itemList, id, ref data))
                {
                    ShortcutSave(data, kind, index, id.ToString());
                }
                else
                {
                    // When the item is not in the inventory, or is equipment, the slot gets empty
                    // data but is still saved as kind Item with the id, so the saved value is
                    // kept.
                    ShortcutSave(new ShortcutData(), kind, index, id.ToString());
                }
                break;
            case ShortcutKind.Emotion:
                ShortcutSave(new EmotionShortcutData((int)id), kind, index, id.ToString());
                break;
            case ShortcutKind.Attack:
                SpecialShortcutData attackData = new SpecialShortcutData(SkillItemElement.SkillTrigger.ATTACK);
                // For Attack the saved value is the special element's number, not the id passed
                // in.
                ShortcutSave(attackData, kind, index, attackData.ele.skill_item_no.ToString());
                break;
            case ShortcutKind.Jump:
                SpecialShortcutData jumpData = new SpecialShortcutData(SkillItemElement.SkillTrigger.JUMP);
                ShortcutSave(jumpData, kind, index, jumpData.ele.skill_item_no.ToString());
                break;
            case ShortcutKind.Step:
                SpecialShortcutData stepData = new SpecialShortcutData(SkillItemElement.SkillTrigger.STEP);
                ShortcutSave(stepData, kind, index, stepData.ele.skill_item_no.ToString());
                break;
            case ShortcutKind.SkillBoost:
                SpecialShortcutData boostData = new SpecialShortcutData(SkillItemElement.SkillTrigger.SKILL_BOOST);
                // Skill boost saves the caller's id, unlike the other special kinds.
                ShortcutSave(boostData, kind, index, id.ToString());
                break;
            case ShortcutKind.Non:
            default:
                ShortcutSave(new ShortcutData(), kind, index, id.ToString());
                break;
        }
    }

    /// <summary>
    /// ショートカットを登録
    /// </summary>
    /// <param name="data">ショートカットデータ</param>
    /// <param name="kind">ショートカットの種類</param>
    /// <param name="in_shortCutIndex">登録するショートカットの位置</param>
    /// <param name="value">スキルやエモートなどの値</param>
	/// <param name="charaNo"></param>
    public void ShortcutSave<T>( T data, ShortcutKind kind, int in_shortCutIndex, string value, int charaNo ) where T : ShortcutData
    {
        // Lets callers save for a character other than the current login character; the cool-down
        // times are zero.
        ShortcutSaveImpl(data, kind, in_shortCutIndex, value, charaNo, 0, 0);
    }

    private void ShortcutSaveImpl<T>(T data, ShortcutKind kind, int in_shortCutIndex, string value, int charaNo, float coolStartTime, float coolEndTime) where T : ShortcutData
    {
        // Without a shortcut store nothing is set or saved, and the call returns without any
        // signal.
        if (myCharaShortcut == null)
			return;
        myCharaShortcut.ShortcutSet( in_shortCutIndex, data );
        // Key format is character number, tag, slot index: character 12, slot 4 gives "12s_Kind4"
        // and "12ShortCut4". The in-memory slot is written before the keys.
        PlayerPrefs.SetInt( "" + charaNo + "s_Kind"+ in_shortCutIndex, (int)kind );
        PlayerPrefs.SetString( "" + charaNo + "ShortCut" + in_shortCutIndex, value );

        // アイテムの場合のみ、クールタイムとローカルタイムを登録
        if (kind == ShortcutKind.Item && coolStartTime > 0 && coolEndTime > 0)
        {
            // Both cool-down keys hold Time.time values, which are only meaningful within one run.
            PlayerPrefs.SetFloat("" + charaNo + "CoolSt" + in_shortCutIndex, coolStartTime);
            PlayerPrefs.SetFloat("" + charaNo + "CoolEd" + in_shortCutIndex, coolEndTime);
            // The wall-clock tick stamp lets LoadShortCut work out how much real time has passed
            // since the cool-down began.
            PlayerPrefs.SetString("" + charaNo + "EquipSt" + in_shortCutIndex , DateTime.Now.Ticks.ToString());
        }
    }
    #endregion

    public IEnumerator LoadShortCut(Action dst, int in_charaNo)
    {
        // The previous character is captured before the setter, which also replaces both shortcut
        // stores with empty ones.
        int oldChara = loginCharaNo;
        loginCharaNo = in_charaNo;
        m_CreatingButtonNo = 0;

        // 回復アイテム使用不可フィールドかどうかを判定
        RecoveryInvalidFieldElement recoveryInvalidFieldElem = GlobalResources.instance.recoveryInvalidFieldData.find(NetManager.inst.channelFieldNo);
        // Any table entry for the current channel field marks recovery items as unusable.
        isRecoveryInvalidField = !(recoveryInvalidFieldElem == null);

        // エモートボタンを表示状態に戻す
        MenuIconExec.AddIcon(MenuIconDatas.IconKind.EmotionShortCutOff);
        GameSystem.inst.menuIconDatas.onIconImageSwitch.Invoke(MenuIconDatas.IconKind.EmotionShortCutOff, 
            m_mode == ShortcutMode.Normal ? MenuIconDatas.IconKind.EmotionShortCutOff : MenuIconDatas.IconKind.EmotionShortCutOn);
        if (oldChara != in_charaNo)
        {
            // A character switch goes through Mode, which starts a redraw and updates the icon
            // only if the mode was not already Normal.
            Mode = ShortcutMode.Normal;
        }
        InventoryListResponsePacket inventoryListResPacket = null;
        yield return NetManager.inst.ExchangePacket<InventoryListResponsePacket>(
			(obj) => inventoryListResPacket = obj,
			new InventoryListRequestPacket());

        // When the inventory request fails, the callback still runs and the stores stay as empty
        // as the setter left them.
        if (inventoryListResPacket == null)
        {
            dst();
            yield break;
        }
        // A fixed-layout field takes priority: its slots are filled without saving, and neither
        // saved data nor the emotion store is loaded in that case.
        if (SetFixedShortcutData(inventoryListResPacket.inBag))
        {
        }
        else if (myCharaShortcut == null)
        {
            // A new store gets every slot reset in PlayerPrefs and then the default layout, so old
            // keys cannot leak into the new layout.
            myCharaShortcut = new Shortcut();
            for (int index = 0; index < SHORTCUT_MAX_COUNT; index++)
            {
                ShortcutReset(index);
            }
            // Both the default character layout and the default emotion layout are applied and
            // saved here.
            SetDefaultShortcutData(inventoryListResPacket.inBag);
        }
        else
        {
            // Slots that name the same skill item during this load share one SkillInstance, so
            // their cool-downs move together.
            List<SkillInstance> skillInstanceList = new List<SkillInstance>();  // キャッシュされているクールタイムを見る処理
            int errorShortCut = 0;
            for (int index = 0; index < SHORTCUT_MAX_COUNT; index++)
            {
                // A missing kind key reads as -1, and the byte cast turns that into 255. A kind
                // that matches no case falls to default, where anything other than Non counts as
                // an error.
                var SavedShortCut_Kind = (byte)PlayerPrefs.GetInt("" + in_charaNo + "s_Kind" + index, -1);
                var SavedShortCut_Value = PlayerPrefs.GetString("" + in_charaNo + "ShortCut" + index);
                switch ((ShortcutKind)SavedShortCut_Kind)
                {
                    case ShortcutKind.Skill:
                        int key = 0;
                        // An unparsable value becomes key 0 and is then looked up. If the lookup
                        // fails, the slot is counted as an error and reset.
                        if (!Int32.TryParse(SavedShortCut_Value, out key))
                        {
                            key = 0;
                        }
                        var ele = GlobalResources.instance.skillItemData.find(key);
                        if (ele != null)
                        {
                            var skillInstance = skillInstanceList.Find(check => check.SkillItemNo == ele.skill_item_no);
                            if (skillInstance == null)
                            {
                                skillInstance = new SkillInstance(ele);
                                skillInstanceList.Add(skillInstance);
                            }
                            var skillShortcutData = new SkillShortcutData(skillInstance);
                            SkillInfoCreate(key, ref skillShortcutData);
                            myCharaShortcut.ShortcutSet(index, skillShortcutData);
                            EffectManager.inst.LoadEffectsBySkillItem(ele);
                        }
                        else
                        {
                            // errorShortCut counts slots that could not be resolved; each one is
                            // also reset in PlayerPrefs, so the same failure is not repeated on
                            // the next load.
                            errorShortCut++;
                            ShortcutReset(index);
                        }
                        break;
                    case ShortcutKind.Item:
                        long key2;
                        ItemShortcutData itemShortcutData = null;
                        // If the value does not parse, itemShortcutData stays null and key2 is 0.
                        // ItemInfoCreate then returns false before it reads the data, and the slot
                        // is reset.
                        if (long.TryParse(SavedShortCut_Value, out key2))
                        {
                            itemShortcutData = new ItemShortcutData(key2);
                        }
                        else
                        {
                            key2 = 0;
                        }
                        // This succeeds only for an item that is still in the bag and is not
                        // equipment; the shown item count comes from this inventory response.
                        if (ItemInfoCreate(inventoryListResPacket, key2, ref itemShortcutData))
                        {
                            // 前回切り替えた時間と指定の時間を比較し、必要量経過していれば経過時間のみを保持したものをショートカットにセットする。
                            string timeStr = PlayerPrefs.GetString(in_charaNo.ToString() + "EquipSt" + index, string.Empty);
                            // The saved cool-down is restored only when a wall-clock stamp exists
                            // and parses.
                            long equipLongticksTime = 0;

                            // 装備切り替え時間が保存されていれば、クールタイムのチェックをする
                            if (timeStr != string.Empty && long.TryParse(timeStr, out equipLongticksTime))
                            {
                                // Missing cool-down keys read as 0, which fails the positive
                                // checks below and leaves the slot without a cool-down.
                                float CoolSt = PlayerPrefs.GetFloat(in_charaNo.ToString() + "CoolSt" + index, 0);
                                float CoolEd = PlayerPrefs.GetFloat(in_charaNo.ToString() + "CoolEd" + index, 0);

                                DateTime equipTime = new DateTime(equipLongticksTime);
                                // Example: CoolSt 100 and CoolEd 160 give a 60-second span. The
                                // cool-down is restored only if stamp plus 60 s is still in the
                                // future and the current Time.time lies between 100 and 160.
                                DateTime equipCoolEndTime = equipTime.AddSeconds(CoolEd - CoolSt);

                                // 装備変更クール中で、保存されているクールタイムが現在有効なものならば
                                if (equipCoolEndTime > DateTime.Now && CoolSt > 0 && CoolEd > 0 && Time.time >= CoolSt && Time.time <= CoolEd)
                                {
                                    itemShortcutData.coolStartTime = CoolSt;
                                    itemShortcutData.coolEndTime = CoolEd;
                                }
                            }

                            // The item slot is set whether or not a cool-down was restored.
                            myCharaShortcut.ShortcutSet(index, itemShortcutData);
                        }
                        else
                        {
                            errorShortCut++;
                            ShortcutReset(index);
                        }
                        break;
                    case ShortcutKind.Emotion:
                        int key3;
                        if (!Int32.TryParse(SavedShortCut_Value, out key3))
                        {
                            key3 = 0;
                        }
                        var ele2 = GlobalResources.instance.emotionData.find(key3, false);
                        if (ele2 != null)
                        {
                            var shortcutData = new EmotionShortcutData(ele2);
                            myCharaShortcut.ShortcutSet(index, shortcutData);
                        }
                        else
                        {
                            errorShortCut++;
                            ShortcutReset(index);
                        }
                        break;
                    case ShortcutKind.Attack:   // 通常攻撃
                    case ShortcutKind.Jump:     // 空中攻撃
                    case ShortcutKind.Step:     // ステップ攻撃
                    case ShortcutKind.SkillBoost: // スキルブースト
                        byte key4;
                        // Special kinds save a skill item number, which must fit in a byte: a
                        // value such as 300 fails to parse, becomes 0 and is looked up as 0.
                        if (!byte.TryParse(SavedShortCut_Value, out key4))
                        {
                            key4 = 0;
                        }
                        SkillItemElement specialEle = GlobalResources.instance.skillItemData.find(key4);
                        if (specialEle != null)
                        {
                            var shortcutData = new SpecialShortcutData(specialEle);
                            myCharaShortcut.ShortcutSet(index, shortcutData);
                        }
                        else
                        {
                            errorShortCut++;
                            ShortcutReset(index);
                        }
                        break;
                    case ShortcutKind.Non:
                    default:
                        ShortcutData data = new ShortcutData();
                        myCharaShortcut.ShortcutSet(index, data);
                        // A slot saved as Non is empty but not an error; any other unknown kind
                        // counts.
                        if (SavedShortCut_Kind != (byte)ShortcutKind.Non)
                        {
                            errorShortCut++;
                        }
                        break;
                }
            }
            // The emotion store reads its own keys for this character.
            myEmotionCharaShortcut.LoadData( in_charaNo );
            // Learned flags are set on the loaded skill slots before the default-layout check
            // below.
            yield return ShortcutSkillLearningCheck(inventoryListResPacket.inBag);

            // ショートカットにデータが登録されていない場合は、デフォルト設定を登録しておく
            if (inventoryListResPacket != null && errorShortCut == SHORTCUT_MAX_COUNT)
            {
                // Defaults replace the saved layout only when every slot failed; for example, all
                // 18 slots unresolvable. A layout that is entirely Non gets no defaults.
                SetDefaultShortcutData(inventoryListResPacket.inBag);
            }
        }
        // The redraw starts as a coroutine and is not awaited, so dst may run before the buttons
        // change.
        ShortCutButtonUpdate();
        dst();
    }

    /// <summary>
    /// Deletes all five per-slot keys for the given character. The kind and value pair is deleted
    /// only when both keys exist, and each cool-down key is checked on its own.
    /// </summary>
    public void DeleteShortCutData(int in_charaNo)
	{
		for ( int index = 0; index < ShortCutManager.SHORTCUT_MAX_COUNT; index++ )
		{
            // 指定キャラのショートカットデータをPlayerPrefsから削除
            if (PlayerPrefs.HasKey(in_charaNo.ToString() + "s_Kind" +index) && PlayerPrefs.HasKey(in_charaNo.ToString() + "ShortCut" + index.ToString()))
            {
                // index and index.ToString() build the same key text, so each key is checked and
                // deleted under one name.
                PlayerPrefs.DeleteKey(in_charaNo.ToString() + "s_Kind" + index.ToString());
                PlayerPrefs.DeleteKey(in_charaNo.ToString() + "ShortCut" + index.ToString());
            }
            if (PlayerPrefs.HasKey(in_charaNo.ToString() + "CoolSt" + index))
                PlayerPrefs.DeleteKey(in_charaNo.ToString() + "CoolSt" + index.ToString());
            if (PlayerPrefs.HasKey(in_charaNo.ToString() + "CoolEd" + index.ToString()))
                PlayerPrefs.DeleteKey(in_charaNo.ToString() + "CoolEd" + index.ToString());
            if (PlayerPrefs.HasKey(in_charaNo.ToString() + "EquipSt" + index.ToString()))
                PlayerPrefs.DeleteKey(in_charaNo.ToString() + "EquipSt" + index.ToString());
        }
    }

    /// <summary>
    /// 固定ショートカットのフィールドであれば、固定のショートカットを登録します
    /// </summary>
    /// <param name="_bag"></param>
    public bool SetFixedShortcutData(InventoryListResponsePacket.Bag[] _bag)
    {
        // Returns true when a fixed layout was applied, which tells LoadShortCut to skip saved
        // data. The method returns false when there is no current field or no table is found.
        if (SceneManager.currentField == null)
        {
            return false;
        }

        // A field-specific settings row takes precedence and uses the shared fixedMapShortcut
        // table.
        var fixedSettingFieldElement = GlobalResources.instance.fixedShortcutSettingsData.find(SceneManager.currentField.field_no);
        if (fixedSettingFieldElement.HasValue)
        {
            FixedShortcutElement[] ele = GlobalResources.instance.fixedShortcutData.fixedMapShortcut;

            if (ele == null)
            {
                return false;
            }

            SetShortcutDataWithoutSave(ele, _bag);

            return true;
        }
        else
        {
            // Without a settings row, the field must be flagged as fixed, and its fixedShortcutNo
            // picks the table.
            if (!SceneManager.isFixedShortcutField)
            {
                return false;
            }

            // A null table means the field flag is set but no table exists, so the normal load
            // path is used.
            FixedShortcutElement[] ele = GlobalResources.instance.fixedShortcutData.Find(SceneManager.currentField.fixedShortcutNo);

            if (ele == null)
            {
                return false;
            }

            SetShortcutDataWithoutSave(ele, _bag);

            return true;
        }
    }
    /// <summary>
    /// Builds the fixed layout in memory only. Nothing is written to PlayerPrefs, so the
    /// character's saved layout survives for normal fields.
    /// </summary>
    public void SetShortcutDataWithoutSave(FixedShortcutElement[] elements, InventoryListResponsePacket.Bag[] _bag)
    {
        SkillItemElement WeaponAttack_ele = null;
        SkillItemElement Jump_ele = null;
        SkillItemElement Step_ele = null;

        List<SkillInstance> skillList = new List<SkillInstance>();

        // A single empty ShortcutData instance is placed in every slot first, so slots that the
        // table does not fill end up empty.
        ShortcutData sData = new ShortcutData();
        for (int index = 0; index < SHORTCUT_MAX_COUNT; index++)
        {
            myCharaShortcut.ShortcutSet(index, sData);
        }

        // Only the first SHORTCUT_MAX_COUNT elements are read. Each element is placed at its own
        // index field, not at its position in the array.
        for (int index = 0; index < SHORTCUT_MAX_COUNT && index < elements.Length; index++)
        {
            switch ((ShortcutKind)elements[index].kind)
            {
                case ShortcutKind.Item:        // アイテム
                    if (_bag == null)
                        break;
                    // The element id is matched against item numbers in the bag. An item that is
                    // not held leaves the slot empty.
                    ItemShortcutData itemShortcutData = SetItemShortcutData(_bag, elements[index].id);
                    if (itemShortcutData != null)
                        myCharaShortcut.ShortcutSet(elements[index].index, itemShortcutData);
                    break;
                case ShortcutKind.Skill:       // スキル
                    var ele = GlobalResources.instance.skillItemData.find(elements[index].id);
                    if (ele != null)
                    {
                        // Duplicate skill entries in the table share one instance, as in
                        // LoadShortCut.
                        var skillInstance = skillList.Find(check => check.SkillItemNo == ele.skill_item_no);
                        if (skillInstance == null)
                        {
                            skillInstance = new SkillInstance(ele);
                            skillList.Add(skillInstance);
                        }
                        var skillShortcutData = new SkillShortcutData(skillInstance);
                        SkillInfoCreate(ele.skill_item_no, ref skillShortcutData);
                        myCharaShortcut.ShortcutSet(elements[index].index, skillShortcutData);
                    }
                    break;
                case ShortcutKind.Emotion:    // エモート
                    var emoEle = GlobalResources.instance.emotionData.find(elements[index].id, false);
                    if (emoEle != null)
                    {
                        EmotionShortcutData emoData = new EmotionShortcutData(emoEle);
                        myCharaShortcut.ShortcutSet(elements[index].index, emoData);
                    }
                    break;
                case ShortcutKind.Attack:      // 通常攻撃
                    // The ref locals cache each trigger's lookup, so FindSkill runs at most once
                    // per trigger in this call.
                    SpecialShortcutData attackData = SetDefaultAttackShortcutData(SkillItemElement.SkillTrigger.ATTACK, ref WeaponAttack_ele);
                    myCharaShortcut.ShortcutSet(elements[index].index, attackData);
                    break;
                case ShortcutKind.Jump:        // 空中攻撃
                    SpecialShortcutData jumpData = SetDefaultAttackShortcutData(SkillItemElement.SkillTrigger.JUMP, ref Jump_ele);
                    myCharaShortcut.ShortcutSet(elements[index].index, jumpData);
                    break;
                case ShortcutKind.Step:       // ステップ攻撃
                    SpecialShortcutData stepData = SetDefaultAttackShortcutData(SkillItemElement.SkillTrigger.STEP, ref Step_ele);
                    myCharaShortcut.ShortcutSet(elements[index].index, stepData);
                    break;
                default:
                    break;
            }
        }
        // The redraw starts once, after all slots are set.
        ShortCutButtonUpdate();
    }

    /// <summary>
    /// The saving version of the layout build: each element's slot is written both to the store and
    /// to PlayerPrefs for the current login character.
    /// </summary>
    public void SetShortcutData(InventoryListResponsePacket.Bag[] _bag, IShortcutElement[] elements)
    {
        // 先にショートカットを一度リセットしないと、設定されてないショートカットが前回の値のまま残ります

        ShortcutData data = new ShortcutData();
        // Every slot is reset in PlayerPrefs first; this also clears old cool-down keys' meaning
        // because those keys are only read for Item slots.
        for (int index = 0; index < SHORTCUT_MAX_COUNT; index++)
        {
            ShortcutSave(data, ShortcutKind.Non, index, String.Empty, m_loginCharaNo);
        }

        // With no elements the hard-coded old layout is written instead.
        if (elements != null && elements.Length > 0)
        {
            SkillItemElement WeaponAttack_ele = null;
            SkillItemElement Jump_ele = null;
            SkillItemElement Step_ele = null;

			List<SkillInstance> skillList = new List<SkillInstance>();

			// As in the fixed path, the element's index field chooses the slot and only the first
			// SHORTCUT_MAX_COUNT elements are read.
			for (int index = 0; index < SHORTCUT_MAX_COUNT && index < elements.Length; index++)
            {
                switch ((ShortcutKind)elements[index].kind)
                {
                    case ShortcutKind.Item:        // アイテム
                        if (_bag == null)
                            break;
                        // The saved value is the held item's unique id, not the item number from
                        // the element, so the slot points at that specific bag entry.
                        ItemShortcutData itemShortcutData = SetItemShortcutData(_bag, elements[index].id);
                        if (itemShortcutData != null)
                            ShortcutSave(itemShortcutData, ShortcutKind.Item, elements[index].index, itemShortcutData.itemUniqueID.ToString());
                        break;
                    case ShortcutKind.Skill:       // スキル
                        var ele = GlobalResources.instance.skillItemData.find(elements[index].id);
                        if (ele != null)
                        {
							// Repeated skill entries share one SkillInstance within this call.
							var skillInstance = skillList.Find(check=>check.SkillItemNo == ele.skill_item_no);
							if (skillInstance == null)
							{
								skillInstance = new SkillInstance(ele);
								skillList.Add(skillInstance);
							}
							var skillShortcutData = new SkillShortcutData(skillInstance);
							SkillInfoCreate(ele.skill_item_no, ref skillShortcutData);
							ShortcutSave(skillShortcutData, ShortcutKind.Skill, elements[index].index, ele.skill_item_no.ToString());
                        }
                        break;
                    case ShortcutKind.Emotion:    // エモート
                        var emoEle = GlobalResources.instance.emotionData.find(elements[index].id, false);
                        if (emoEle != null)
                        {
                            EmotionShortcutData emoData = new EmotionShortcutData(emoEle);
                            ShortcutSave(emoData, ShortcutKind.Emotion, elements[index].index, emoEle.emotion_no.ToString());
                        }
                        break;
                    case ShortcutKind.Attack:      // 通常攻撃
                        SpecialShortcutData attackData = SetDefaultAttackShortcutData(SkillItemElement.SkillTrigger.ATTACK, ref WeaponAttack_ele);
                        // The kind saved comes from the special data object rather than the
                        // element.
                        ShortcutSave(attackData, attackData.kind, elements[index].index, attackData.ele.skill_item_no.ToString());
                        break;
                    case ShortcutKind.Jump:        // 空中攻撃
                        SpecialShortcutData jumpData = SetDefaultAttackShortcutData(SkillItemElement.SkillTrigger.JUMP, ref Jump_ele);
                        ShortcutSave(jumpData, jumpData.kind, elements[index].index, jumpData.ele.skill_item_no.ToString());
                        break;
                    case ShortcutKind.Step:       // ステップ攻撃
                        SpecialShortcutData stepData = SetDefaultAttackShortcutData(SkillItemElement.SkillTrigger.STEP, ref Step_ele);
                        ShortcutSave(stepData, stepData.kind, elements[index].index, stepData.ele.skill_item_no.ToString());
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {// 旧処理と同じことをして辻褄合わせ
            // Falls back to fixed hard-coded slots when the master layout is empty.
            this.SetDefaultShortcutData_OldSetting();
        }
    }
    
    /// <summary>
    /// Writes the emote layout through the emotion store; an element whose emote id is unknown
    /// resets that slot instead of leaving its old value.
    /// </summary>
    public void SetEmotionShortcutData(IEmotionShortcutElement[] elements)
    {
        if (elements != null && elements.Length > 0)
        {
            // Only the first SHORTCUT_MAX_COUNT elements are read, and each element's index field
            // chooses the emote slot.
            for (int no = 0; no < SHORTCUT_MAX_COUNT && no < elements.Length; no++)
            {
                EmotionElement emoEle = GlobalResources.instance.emotionData.find(elements[no].emoId, false);
                if (emoEle != null)
                {
                    EmotionShortcutData emoData = new EmotionShortcutData(emoEle);
                    myEmotionCharaShortcut.ShortcutSave(emoData, ShortcutKind.Emotion, elements[no].index, emoEle.emotion_no.ToString(), m_loginCharaNo);
                }
                else
                {
                    myEmotionCharaShortcut.ShortcutReset(elements[no].index, m_loginCharaNo);
                }
            }
        }
        else
        {// 旧処理と同じことをして辻褄合わせ
            // With no elements every emote slot is reset.
            SetDefaultEmotionShortcutData_OldSetting();
        }
    }

    /// <summary>
    /// Old fixed layout: emote 1 goes in slot 0, and attack, jump and step fill the 4th, 5th and
    /// 6th buttons of five consecutive six-slot pages (slots 3+6k, 4+6k, 5+6k for k = 0..4).
    /// </summary>
    private void SetDefaultShortcutData_OldSetting()
    {
        // 通常ページ
        EmotionElement emoEle = GlobalResources.instance.emotionData.find(1, false);
        // A single data object per kind is shared by all the slots that receive it.
        EmotionShortcutData emoData = new EmotionShortcutData(emoEle);
        ShortcutSave(emoData, ShortcutKind.Emotion, 0, emoEle.emotion_no.ToString());

        SkillItemElement attackEle = GlobalResources.instance.skillItemData.FindSkill(SkillItemElement.SkillTrigger.ATTACK);
        SpecialShortcutData attackData = new SpecialShortcutData(attackEle);
        // Slot 3 is the fourth button of page 0, and each later slot adds one page of six.
        ShortcutSave(attackData, ShortcutKind.Attack, 3, attackEle.skill_item_no.ToString());
        ShortcutSave(attackData, ShortcutKind.Attack, 9, attackEle.skill_item_no.ToString());
        ShortcutSave(attackData, ShortcutKind.Attack, 15, attackEle.skill_item_no.ToString());
        ShortcutSave(attackData, ShortcutKind.Attack, 21, attackEle.skill_item_no.ToString());
        ShortcutSave(attackData, ShortcutKind.Attack, 27, attackEle.skill_item_no.ToString());

        SkillItemElement jumpEle = GlobalResources.instance.skillItemData.FindSkill(SkillItemElement.SkillTrigger.JUMP);
        SpecialShortcutData jumpData = new SpecialShortcutData(jumpEle);
        ShortcutSave(jumpData, ShortcutKind.Jump, 4, jumpEle.skill_item_no.ToString());
        ShortcutSave(jumpData, ShortcutKind.Jump, 10, jumpEle.skill_item_no.ToString());
        ShortcutSave(jumpData, ShortcutKind.Jump, 16, jumpEle.skill_item_no.ToString());
        ShortcutSave(jumpData, ShortcutKind.Jump, 22, jumpEle.skill_item_no.ToString());
        ShortcutSave(jumpData, ShortcutKind.Jump, 28, jumpEle.skill_item_no.ToString());

        SkillItemElement stepEle = GlobalResources.instance.skillItemData.FindSkill(SkillItemElement.SkillTrigger.STEP);
        SpecialShortcutData stepData = new SpecialShortcutData(stepEle);
        ShortcutSave(stepData, ShortcutKind.Step, 5, stepEle.skill_item_no.ToString());
        ShortcutSave(stepData, ShortcutKind.Step, 11, stepEle.skill_item_no.ToString());
        ShortcutSave(stepData, ShortcutKind.Step, 17, stepEle.skill_item_no.ToString());
        ShortcutSave(stepData, ShortcutKind.Step, 23, stepEle.skill_item_no.ToString());
        ShortcutSave(stepData, ShortcutKind.Step, 29, stepEle.skill_item_no.ToString());
    }

    /// <summary>
    /// Only clears the emote store; no default emotes are placed.
    /// </summary>
    private void SetDefaultEmotionShortcutData_OldSetting()
    {
        // 通常ページ
        for (int index = 0; index < SHORTCUT_MAX_COUNT; index++)
        {
            // Each reset also goes through the emotion store's own saving path for the current
            // login character.
            myEmotionCharaShortcut.ShortcutReset(index, m_loginCharaNo);
        }
    }

    /// <summary>
    /// Applies the master default layout to both stores and saves it.
    /// </summary>
    public void SetDefaultShortcutData(InventoryListResponsePacket.Bag[] _bag)
    {
        // The same master array feeds both SetShortcutData and SetEmotionShortcutData, so it has
        // to satisfy both element interfaces.
        var eleArray = GlobalResources.instance.defaultShortcutData.elements;

        // マスタの情報でデフォルト化する
        SetShortcutData(_bag, eleArray);
        // After both saves, ShortcutSkillLearningCheck starts as a separate coroutine and is not
        // awaited, so learned flags are filled in after this method returns.
        SetEmotionShortcutData(eleArray);

        // 各スキルが習得済みかどうかの判定を行う
        StartCoroutine(ShortcutSkillLearningCheck());
    }

    /// <summary>
    /// Finds the first bag entry whose item number matches, so the id here is an item number. The
    /// method returns null when the item is not held, and, unlike ItemInfoCreate, does not reject
    /// equipment.
    /// </summary>
    ItemShortcutData SetItemShortcutData(InventoryListResponsePacket.Bag[] _bag, int _itemNo)
    {
        for (int bag_no = 0; bag_no < _bag.Length; bag_no++)
        {
            // Only the first matching entry is used, so with several stacks of the same item the
            // slot binds to whichever appears first in the bag.
            if (_bag[bag_no].itemNo == _itemNo)
            {
                ItemInfo itemInfo = new ItemInfo(_bag[bag_no].itemUniqueNo, _bag[bag_no].itemNo, _bag[bag_no].itemCount);
                ItemElement itemEle = GlobalResources.instance.itemData.find(itemInfo.m_itemNo);
                itemInfo.m_itemTexture = itemEle.iconPath;
                itemInfo.m_itemName = itemEle.jpName;
                return new ItemShortcutData(_bag[bag_no].itemUniqueNo) { itemInfo = itemInfo };
            }
        }
        return null;
    }

    /// <summary>
    /// The lookup is lazy and stored through ref, so the caller's local caches the element across
    /// loop iterations.
    /// </summary>
    SpecialShortcutData SetDefaultAttackShortcutData(SkillItemElement.SkillTrigger _trigger, ref SkillItemElement _ele)
    {
        if (_ele == null)
        {
            _ele = GlobalResources.instance.skillItemData.FindSkill(_trigger);
        }
        return new SpecialShortcutData(_ele);
    }

    /// <summary>
    /// Searches the first inBagItemCount entries for the unique id and fills the caller's data with
    /// count, icon and name. It returns false for a null packet, an id of 0 or below, a missing
    /// item or equipment.
    /// </summary>
    public bool ItemInfoCreate( InventoryListResponsePacket in_resPacket, long in_itemUniqueID, ref ItemShortcutData itemShortcutData )
    {
        // Checking the id first means callers may pass a null data reference together with id 0,
        // and the data is never read.
        if ( in_resPacket == null || in_itemUniqueID <= 0 )
            return false;
        for ( int key = 0; key < in_resPacket.inBagItemCount; key++ )
        {
            if ( in_resPacket.inBag[key].itemUniqueNo == in_itemUniqueID )
            {
                ItemInfo itemInfo = new ItemInfo(in_resPacket.inBag[key].itemUniqueNo, in_resPacket.inBag[key].itemNo, in_resPacket.inBag[key].itemCount);
                ItemElement itemEle = GlobalResources.instance.itemData.find(itemInfo.m_itemNo);
                // Equipment is rejected even when found, and the caller then resets the slot.
                if ( itemEle.isEquipItem ) return false; // 装備品はアイテムショートカットに設定しない
                itemInfo.m_itemTexture = itemEle.iconPath;
                itemInfo.m_itemName = itemEle.jpName;
                itemShortcutData.itemInfo = itemInfo;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Saves straight into the given slot; there is no equipment check, and nothing happens when
    /// the unique id is not found.
    /// </summary>
    public void ItemInfoCreate(InventoryListResponsePacket in_resPacket, long in_itemUniqueID, int in_shortcutIndex)
    {
        for (int key = 0; key < in_resPacket.inBagItemCount; key++)
        {
            if (in_resPacket.inBag[key].itemUniqueNo == in_itemUniqueID)
            {
                ItemInfo itemInfo = new ItemInfo(in_resPacket.inBag[key].itemUniqueNo, in_resPacket.inBag[key].itemNo, in_resPacket.inBag[key].itemCount);
                ItemElement itemEle = GlobalResources.instance.itemData.find(itemInfo.m_itemNo);
                itemInfo.m_itemTexture = itemEle.iconPath;
                itemInfo.m_itemName = itemEle.jpName;
                ItemShortcutData data = new ItemShortcutData(in_itemUniqueID);
                data.itemInfo = itemInfo;
                ShortcutSave(data, ShortcutKind.Item, in_shortcutIndex, in_itemUniqueID.ToString());
                return;
            }
        }
    }

    /// <summary>
    /// Builds display info for a skill slot from its skill item and the skill it points to through
    /// charge0_normal_skill_id.
    /// </summary>
    private void SkillInfoCreate(int in_skillItemNo, ref SkillShortcutData skillShortcutData)
    {
        var skillItemEle = GlobalResources.instance.skillItemData.find(in_skillItemNo);
        // Point cost and skillNo come from the normal skill, not from the skill item.
        var skillEle = GlobalResources.instance.skillData.find(skillItemEle.charge0_normal_skill_id);
        SkillInfo skillInfo = new SkillInfo(skillItemEle.japanese_name, skillItemEle.skill_level, skillEle.consume_skill_point, skillItemEle.icon_texture_name);
        // skillNo is what SkillCoolTimeSet matches against when it hands a slot a new
        // SkillInstance.
        skillInfo.skillNo = skillEle.skill_no; // 表示上の数値として記録
        skillInfo.skillItemNo = skillItemEle.skill_item_no;// 実行時に使用するので記録
        skillShortcutData.skillInfo = skillInfo;
    }

    /// <summary>
    /// Refreshes the slots for one item number after an inventory change, with fresh inventory and
    /// equipment lists before the redraw.
    /// </summary>
    public IEnumerator ItemShortCutUpdate(int in_itemNo)
    {
        InventoryListResponsePacket.Bag[] bags = null;
        // If the request fails, bags stays null and the loop below throws.
        yield return NetManager.inst.ExchangePacket<InventoryListResponsePacket>(
            (obj) => bags = obj.inBag,
            new InventoryListRequestPacket());
        yield return GetEquipList();

        // Only the first bag entry with this item number is considered, and only slots bound to
        // that entry's unique id are refreshed.
        for (int bag_no = 0; bag_no < bags.Length; bag_no++)
        {
            if (bags[bag_no].itemNo != in_itemNo) continue;

            // GetItemIndexs is called with a long unique id here, which returns an array.
            int[] sIndexs = myCharaShortcut.GetItemIndexs(bags[bag_no].itemUniqueNo);
            if (sIndexs.Length > 0)
            {
                ItemInfo itemInfo = new ItemInfo(bags[bag_no].itemUniqueNo, bags[bag_no].itemNo, bags[bag_no].itemCount);
                ItemElement itemEle = GlobalResources.instance.itemData.find(itemInfo.m_itemNo);
                itemInfo.m_itemTexture = itemEle.iconPath;
                itemInfo.m_itemName = itemEle.jpName;
                for (int i = 0; i < sIndexs.Length; i++)
                {
                    var data = (ItemShortcutData)myCharaShortcut.shortcutData[sIndexs[i]];
                    data.itemInfo = itemInfo;
                    myCharaShortcut.ShortcutSet(sIndexs[i], data);
                }

                ShortCutButtonUpdate(m_EqListPacket, bags);
            }

            // Once the item number is found in the bag the coroutine ends, whether or not any slot
            // pointed at it.
            yield break;
        }
        // When the item number is no longer in the bag, the int overload looks up slots by item
        // number and each one is reset in PlayerPrefs.
        List<int> sIndexs2 = myCharaShortcut.GetItemIndexs(in_itemNo);
        if (sIndexs2.Count > 0)
        {
            for (int i = 0; i < sIndexs2.Count; i++)
            {
                ShortcutReset(sIndexs2[i]);
            }
            ShortCutButtonUpdate(m_EqListPacket, bags);
        }
    }

    /// <summary>
    /// Starts the array overload and returns its Coroutine so callers can wait for it.
    /// </summary>
    public Coroutine itemShortCutUpdate(int[] in_itemNo)
    {
        return StartCoroutine(ItemShortCutUpdate(in_itemNo));
    }

    /// <summary>
    /// Multi-item version for item numbers. For each number, the first bag entry with it refreshes
    /// its slots. Numbers that are no longer held leave their slots untouched.
    /// </summary>
    public IEnumerator ItemShortCutUpdate(int[] in_itemNo)
    {
        InventoryListResponsePacket.Bag[] bags = null;
        yield return NetManager.inst.ExchangePacket<InventoryListResponsePacket>(
            (obj) => bags = obj.inBag,
            new InventoryListRequestPacket());
        yield return GetEquipList();

        // A redraw starts for every item that updated at least one slot.
        for (int i2 = 0; i2 < in_itemNo.Length; i2++)
        {
            for (int bag_no = 0; bag_no < bags.Length; bag_no++)
            {
                if (bags[bag_no].itemNo != in_itemNo[i2])
                    continue;
                int[] sIndexs = myCharaShortcut.GetItemIndexs(bags[bag_no].itemUniqueNo);
                if (sIndexs.Length > 0)
                {
                    ItemInfo itemInfo = new ItemInfo(bags[bag_no].itemUniqueNo, bags[bag_no].itemNo, bags[bag_no].itemCount);
                    ItemElement itemEle = GlobalResources.instance.itemData.find(itemInfo.m_itemNo);
                    itemInfo.m_itemTexture = itemEle.iconPath;
                    itemInfo.m_itemName = itemEle.jpName;
                    for (int i = 0; i < sIndexs.Length; i++)
                    {
                        var data = (ItemShortcutData)myCharaShortcut.shortcutData[sIndexs[i]];
                        data.itemInfo = itemInfo;
                        myCharaShortcut.ShortcutSet(sIndexs[i], data);
                    }

                    ShortCutButtonUpdate(m_EqListPacket, bags);
                }

                // Only the first bag entry per item number is used before moving to the next
                // number.
                break;
            }
        }

    }

    /// <summary>
    /// Refreshes the slots bound to one unique id, or resets them if that bag entry is gone.
    /// </summary>
    public IEnumerator ItemShortCutUpdate(long in_uniqueID)
    {
        InventoryListResponsePacket.Bag[] bags = null;
        yield return NetManager.inst.ExchangePacket<InventoryListResponsePacket>(
            (obj) => bags = obj.inBag,
            new InventoryListRequestPacket());
        yield return GetEquipList();

        for (int bag_no = 0; bag_no < bags.Length; bag_no++)
        {
            if (bags[bag_no].itemUniqueNo == in_uniqueID)
            {
                int[] sIndexs = myCharaShortcut.GetItemIndexs(in_uniqueID);
                if (sIndexs.Length > 0)
                {
                    ItemInfo itemInfo = new ItemInfo(bags[bag_no].itemUniqueNo, bags[bag_no].itemNo, bags[bag_no].itemCount);
                    ItemElement itemEle = GlobalResources.instance.itemData.find(itemInfo.m_itemNo);
                    itemInfo.m_itemTexture = itemEle.iconPath;
                    itemInfo.m_itemName = itemEle.jpName;
                    for (int i = 0; i < sIndexs.Length; i++)
                    {
                        var data = (ItemShortcutData)myCharaShortcut.shortcutData[sIndexs[i]];
                        data.itemInfo = itemInfo;
                        myCharaShortcut.ShortcutSet(sIndexs[i], data);
                    }

                    ShortCutButtonUpdate(m_EqListPacket, bags);
                }

                yield break;
            }
        }
        // Reached only when the unique id was not found in the bag.
        int[] sIndexs2 = myCharaShortcut.GetItemIndexs(in_uniqueID);
        if (sIndexs2.Length > 0)
        {
            foreach (int index in sIndexs2)
            {
                ShortcutReset(index);
            }
            ShortCutButtonUpdate(m_EqListPacket, bags);
        }
    }

    /// <summary>
    /// For each unique id, the slots are refreshed if the entry is still held and reset otherwise.
    /// One redraw follows after all ids are handled.
    /// </summary>
    public IEnumerator ItemShortCutUpdate(long[] in_uniqueID)
    {
        InventoryListResponsePacket.Bag[] bags = null;
        yield return NetManager.inst.ExchangePacket<InventoryListResponsePacket>(
            (obj) => bags = obj.inBag,
            new InventoryListRequestPacket());
        yield return GetEquipList();

        // isFind separates a held entry (refresh) from a missing one (reset) for each id.
        for (int i = 0; i < in_uniqueID.Length; i++)
        {
            bool isFind = false;
            for (int bag_no = 0; bag_no < bags.Length; bag_no++)
            {
                if (bags[bag_no].itemUniqueNo == in_uniqueID[i])
                {
                    int[] sIndexs = myCharaShortcut.GetItemIndexs(in_uniqueID[i]);
                    if (sIndexs.Length > 0)
                    {
                        ItemInfo itemInfo = new ItemInfo(bags[bag_no].itemUniqueNo, bags[bag_no].itemNo, bags[bag_no].itemCount);
                        ItemElement itemEle = GlobalResources.instance.itemData.find(itemInfo.m_itemNo);
                        itemInfo.m_itemTexture = itemEle.iconPath;
                        itemInfo.m_itemName = itemEle.jpName;
                        for (int j = 0; j < sIndexs.Length; j++)
                        {
                            var data = (ItemShortcutData)myCharaShortcut.shortcutData[sIndexs[j]];
                            data.itemInfo = itemInfo;
                            myCharaShortcut.ShortcutSet(sIndexs[j], data);
                        }
                    }
                    isFind = true;
                    break;
                }
            }
            // Held ids skip the reset step.
            if (isFind)
                continue;
            int[] sIndexs2 = myCharaShortcut.GetItemIndexs(in_uniqueID[i]);
            if (sIndexs2.Length > 0)
            {
                foreach (int index in sIndexs2)
                {
                    ShortcutReset(index);
                }
            }
        }

        // The redraw runs even when nothing changed.
        ShortCutButtonUpdate(m_EqListPacket, bags);
    }

    /// <summary>
    /// Refetches the inventory and equipment lists, then re-checks every item slot against them.
    /// </summary>
    public IEnumerator AllItemShortCutUpdate()
    {
        InventoryListResponsePacket.Bag[] bags = null;
        yield return NetManager.inst.ExchangePacket<InventoryListResponsePacket>(
            (obj) => bags = obj.inBag,
            new InventoryListRequestPacket());
        yield return GetEquipList();

        AllItemUpdate(bags, m_EqListPacket);
    }

    /// <summary>
    /// Each item slot is matched to the bag by unique id. A held entry refreshes count, icon and
    /// name, and a missing entry resets the slot in memory and in PlayerPrefs.
    /// </summary>
    public void AllItemUpdate(InventoryListResponsePacket.Bag[] bags, EquipListResponsePacket equipInfo)
    {
        for (int index = 0; index < myCharaShortcut.shortcutData.Length; index++)
        {
            var iData = myCharaShortcut.shortcutData[index] as ItemShortcutData;
            if (iData == null)
            {
                continue;
            }
            // ショートカット登録アイテムのUpdate
            var bagArr = Array.FindIndex(bags, (obj) => iData.itemUniqueID == obj.itemUniqueNo);
            // FindIndex returns -1 when no bag entry has the slot's unique id.
            if (bagArr >= 0)
            {
                ItemInfo itemInfo = new ItemInfo(bags[bagArr].itemUniqueNo, bags[bagArr].itemNo, bags[bagArr].itemCount);
                ItemElement itemEle = GlobalResources.instance.itemData.find(itemInfo.m_itemNo);
                itemInfo.m_itemTexture = itemEle.iconPath;
                itemInfo.m_itemName = itemEle.jpName;
                iData.itemInfo = itemInfo;
                myCharaShortcut.ShortcutSet(index, iData);
            }
            else
            {   // 持ち物リストに無ければショートカットリセット
                // The reset also rewrites the saved kind, so the slot stays empty on the next
                // load.
                ShortcutReset(index);
            }
        }
        ShortCutButtonUpdate(equipInfo, bags);
    }

    /// <summary>
    /// Same as the array overload, but the bag is given as a list and converted to an array for the
    /// redraw.
    /// </summary>
    public void AllItemUpdate(List<InventoryListResponsePacket.Bag> bagList, EquipListResponsePacket equipInfo)
    {
        for (int index = 0; index < myCharaShortcut.shortcutData.Length; index++)
        {
            var iData = myCharaShortcut.shortcutData[index] as ItemShortcutData;
            if (iData == null)
            {
                continue;
            }
            // ショートカット登録アイテムのUpdate
            var bagArr = bagList.FindIndex(bag => bag.itemUniqueNo == iData.itemUniqueID);
            if (bagArr >= 0)
            {
                ItemInfo itemInfo = new ItemInfo(bagList[bagArr].itemUniqueNo, bagList[bagArr].itemNo, bagList[bagArr].itemCount);
                ItemElement itemEle = GlobalResources.instance.itemData.find(itemInfo.m_itemNo);
                itemInfo.m_itemTexture = itemEle.iconPath;
                itemInfo.m_itemName = itemEle.jpName;
                iData.itemInfo = itemInfo;
                myCharaShortcut.ShortcutSet(index, iData);
            }
            else
            {   // 持ち物リストに無ければショートカットリセット
                ShortcutReset(index);
            }
        }
        // The converted array becomes the cached m_ItemList inside the redraw task.
        ShortCutButtonUpdate(equipInfo, bagList.ToArray());
    }

    /// <summary>
    /// Moves to the next page and wraps: with 3 pages, index 2 becomes 3 and then 0.
    /// </summary>
    public void ShortCutChange()
    {
        ShortCutIndex += 1;
        // ShortcutPageMax is mode-specific, so in Boarding mode the wrap point is the number of
        // weapon tables.
        if (ShortCutIndex >= ShortcutPageMax)
        {
            ShortCutIndex = 0;
        }
        ShortCutButtonUpdate(m_EqListPacket, m_ItemList);
    }

    /// <summary>
    /// Jumps to a page; a value at or above the page count, or below 0, falls back to page 0.
    /// </summary>
    public void ShortCutChange(int index)
    {
        ShortCutIndex = index;
        // With a page count of 0, every index is out of range, so the index lands on 0.
        if (ShortCutIndex >= ShortcutPageMax || ShortCutIndex < 0)
        {
            ShortCutIndex = 0;
        }
        
        // The cached lists are passed; a null one is fetched inside the redraw task in Normal
        // mode.
        ShortCutButtonUpdate(m_EqListPacket, m_ItemList);

    }

    /// <summary>
    /// ショートカットに登録されているアイテムのアイコン取得
    /// </summary>
    public void ShortCutButtonUpdate()
    {
        // Both lists are null, so in Normal mode the task fetches equipment and inventory before
        // drawing.
        StartCoroutine(ShortCutButtonUpdateTask(null, null));
    }

    /// <summary>
    /// ショートカットに登録されているアイテムのアイコン取得
    /// </summary>
    /// <param name="EqListPacket"> 装備リストパケット </param>
    /// <param name="ItemList"> アイテムリストパケット</param>
    public void ShortCutButtonUpdate(EquipListResponsePacket EqListPacket, InventoryListResponsePacket.Bag[] ItemList)
    {
        // A caller-supplied bag array is also cached for later page changes.
        StartCoroutine(ShortCutButtonUpdateTask(EqListPacket, ItemList));
    }

    /// <summary>
    /// Draws the current page. Controller n shows slot ShortCutGetIndex()+n; for example, page 1
    /// shows slots 6 to 11. The source store depends on mode, and onUpdateShortCut fires at the end
    /// in every mode.
    /// </summary>
    private IEnumerator ShortCutButtonUpdateTask(EquipListResponsePacket EqListPacket, InventoryListResponsePacket.Bag[] ItemList)
    {
		// The start index is taken first and taken again after each wait, because the page can
		// change while the fetches are pending.
		int index = ShortCutGetIndex();
        switch (m_mode)
		{
			case ShortcutMode.Normal: // 通常
				// Only Normal mode fetches lists; Emotion and Boarding draw without them.
				if(EqListPacket == null)
				{
					yield return GetEquipList();
					EqListPacket = m_EqListPacket;
					index = ShortCutGetIndex();
				}
				if(ItemList == null)
				{
					yield return GetInventoryItemList();
					ItemList = m_ItemList;
					index = ShortCutGetIndex();
				}
				else
				{
					// A caller-supplied bag list replaces the cache, so later page changes redraw
					// with it.
					m_ItemList = ItemList;
				}
   
				// index starts at the page's first slot and goes up by one per controller.
				for (int buttonNo = 0; buttonNo < this.shortcutControllers.Length; buttonNo++)
				{
					// The slot's class type picks the drawing call. If the cast or its payload
					// check fails, the button is reset.
					if (myCharaShortcut.shortcutData[index].shortCutClassType == ShortCutDataType.SKILL)
					{// スキルの場合
						var data = myCharaShortcut.shortcutData[index] as SkillShortcutData;
						// スキル検索
						// スキル所持してなかったら画像つけない
						if (data != null && data.skill != null)
						{
							// Skill slots with no SkillInstance are drawn empty. When drawn, they
							// carry the equipment snapshot and forced-no-use time stored on the
							// slot data.
							this.shortcutControllers[buttonNo].ShortCutSet(
								data.skill, data.skillInfo.textureName,
								data.skill.CoolStartTime, data.skill.CoolEndTime,
								data.eqListPacket, data.eqListbags, data.eqPacketUseTime, data.forceNotUseSkillTime);
						}
						else
						{
							this.shortcutControllers[buttonNo].ButtonReset();
						}
					}
					else if (myCharaShortcut.shortcutData[index].shortCutClassType == ShortCutDataType.ITEM)
					{// アイテムの場合
						var data = myCharaShortcut.shortcutData[index] as ItemShortcutData;
						if (data != null && data.itemInfo != null)
						{
							this.shortcutControllers[buttonNo].ShortCutSet(data.itemInfo, data.coolStartTime, data.coolEndTime);
						}
						else
						{
							this.shortcutControllers[buttonNo].ButtonReset();
						}
					}
					else if (myCharaShortcut.shortcutData[index].shortCutClassType == ShortCutDataType.EMOTION)
					{// エモートの場合
						var data = myCharaShortcut.shortcutData[index] as EmotionShortcutData;
						if (data != null && data.emotionEle != null)
						{
							this.shortcutControllers[buttonNo].ShortCutSet(data.emotionEle);
						}
						else
						{
							this.shortcutControllers[buttonNo].ButtonReset();
						}
					}
                    else if (myCharaShortcut.shortcutData[index].shortCutClassType == ShortCutDataType.SPECIAL)
                    {// 通常・空中・ステップ攻撃
                        var data = myCharaShortcut.shortcutData[index] as SpecialShortcutData;
                        if (data != null && data.ele != null)
                        {
                            this.shortcutControllers[buttonNo].ShortCutSet(data.kind, data.ele);
                        }
                        else
                        {
                            this.shortcutControllers[buttonNo].ButtonReset();
                        }
                    }
					else
					{// 何も登録してない場合
						this.shortcutControllers[buttonNo].ButtonReset();
					}
					// This advances to the next slot for the next controller.
					index++;
				}
				break;
			// Emotion mode reads the emotion store with the same page-times-six start index.
			case ShortcutMode.Emotion: // エモーション
				for (int buttonNo = 0; buttonNo < this.shortcutControllers.Length; buttonNo++)
				{
					// A slot that is null or not emote data resets its button.
					EmotionShortcutData data = myEmotionCharaShortcut.shortcutData[index] as EmotionShortcutData;
					if (data != null && data.emotionEle != null)
					{
						shortcutControllers[buttonNo].ShortCutSet(data.emotionEle);
					}
					else
					{
						shortcutControllers[buttonNo].ButtonReset();
					}
					index++;
				}
				break;
			case ShortcutMode.Boarding: // 搭乗時
                // Boarding mode draws from the weapon store, starting at the same page offset.
                UpdateBoardingShortCut(index);
                break;
			default:
				break;
		}
        // The event reports the page index at the end of drawing, which may differ from the one in
        // use when the task started.
        onUpdateShortCut.Invoke(ShortCutIndex);
        yield break;
    }

	/// <summary>
	/// ショートカットの表示を初期化する。
	/// </summary>
	public void ResetShortcutButton()
	{
		// Clears all six buttons without touching any stored slot data.
		for (int index = 0; index < shortcutControllers.Length; index++)
		{
			this.shortcutControllers[index].ButtonReset();
		}
	}

    /// <summary>
    /// Returns the first slot of the current page: page 2 × 6 controllers = slot 12.
    /// </summary>
    private int ShortCutGetIndex()
    {
        return (ShortCutIndex * shortcutControllers.Length);
    }

    // クールタイム設定
    private void ItemAllSetCoolTime(float sTime, bool isPvRule, bool isEquip, ItemElement equipItem )
    {
        // Starts a shared cool-down at sTime on every item slot whose previous cool-down has
        // ended; slots still cooling past sTime are skipped. Visible item buttons are updated, and
        // equipment-swap cool-downs are also saved.
        int index = ShortCutGetIndex();
        for (int i = 0; i < SHORTCUT_MAX_COUNT; i++)
		{
			// Walks all slots on every page, not only the visible page.
			if (myCharaShortcut.shortcutData[i] != null && myCharaShortcut.shortcutData[i] is ItemShortcutData)
			{
				ItemShortcutData data = (ItemShortcutData)myCharaShortcut.shortcutData[i];
				if (data.itemInfo == null)
                    continue;
				// A slot is skipped when its cool-down ends after sTime.
				if (data.coolEndTime > sTime)
                    continue;
               
				// The master element is looked up by the slot's item number to read its cool-down.
				ItemElement itemEle = GlobalResources.instance.itemData.find(data.itemInfo.m_itemNo);
				float cooltime = 0;
                // PvP multiplies the item's own cool-down: an item value of 3 with a PvP setting
                // of 10 gives 30 seconds.
                if (isPvRule) 
                {
                    // PVPの場合はクールタイムに倍率を掛ける
                    cooltime = itemEle.cooltime * this.m_PvItemUsedCoolTime;
                }
                else if (TowerAttackController.m_inst != null)
                {//攻城戦は短いクールタイム
                    // When a siege controller exists, a fixed siege cool-down is used regardless
                    // of the item.
                    cooltime = m_SiegeItemUsedCoolTime;
                }
				else
				{
					// Otherwise the item's own cool-down is used, and a value of 0 or below falls
					// back to the default (2 seconds unless constData changes it).
					cooltime = itemEle.cooltime <= 0 ? this.m_ItemUsedCoolTime : itemEle.cooltime;
				}

				// equipItem is only read when isEquip is true. Same-category equipment (weapon, or
				// armor in the same head, top, bottom, accessory or shield slot) gets the
				// equipment-swap cool-down, which replaces the one chosen above.
				bool isEquipFlag = false;
                if (isEquip && ( ( equipItem.isWeapon && itemEle.isWeapon ) ||
                    ( equipItem.isArmor && equipItem.isHead && itemEle.isArmor && itemEle.isHead ) ||
                    ( equipItem.isArmor && equipItem.isTop && itemEle.isArmor && itemEle.isTop ) ||
                    ( equipItem.isArmor && equipItem.isBottom && itemEle.isArmor && itemEle.isBottom ) ||
                    ( equipItem.isArmor && equipItem.isAccessory && itemEle.isArmor && itemEle.isAccessory ) ||
                    ( equipItem.isArmor && equipItem.isShield && itemEle.isArmor && itemEle.isShield ) ) )
				{
					cooltime = this.m_ShortCutEquipCoolTime;
					isEquipFlag = true;
				}
				// Start and end are written onto the slot data itself; ShortcutSet then stores it
				// back.
				data.coolStartTime = sTime;
				data.coolEndTime = sTime + cooltime;

                // cooltimeのみ変更
                myCharaShortcut.ShortcutSet(i, data);
                // Maps a slot on the visible page to its controller. With page 1, slot 8 maps to
                // controller 2, and slot 14 is off-page and skipped.
                if (i >= index && i < index + POKET_ITEM_COUNT)
                {
                    // Subtracting POKET_ITEM_COUNT × page gives the same offset as subtracting
                    // ShortCutGetIndex, because both use six per page.
                    int no = i - POKET_ITEM_COUNT * ShortCutIndex;
                    if(shortcutControllers[no].kind == ShortcutKind.Item )
                    {
                        shortcutControllers[no].SetCoolTime(sTime, data.coolEndTime);
                    }
                }
                //現在のショートカットに映っていなかった場合でも、保存する
                if (isEquipFlag)
                    ShortcutSave(data, data.kind, i, data.itemUniqueID.ToString(), data.coolStartTime, data.coolEndTime);

                
            }
		}
    }

    /// <summary>
    /// スキルのクールタイムを設定
    /// </summary>
    /// <param name="inSkillNo">設定するスキルナンバー　<= 0の場合は何もしない</param>
    /// <param name="sTime">ローカルでのクールタイム開始した時間</param>
    /// <param name="eTime">ローカルでのクールタイム終了時間</param>
    public void SkillCoolTimeSet( SkillInstance sInst, int inSkillNo, float sTime, float eTime )
    {
        // リストの長さ分だけスキルナンバーが同じ場合にクールタイムの設定を行う

        if ( inSkillNo <= 0 )
        {
            return;
        }

        // Gives every skill slot whose skillNo matches the new SkillInstance, so all of them show
        // the same timing. Numbers 0 and below are ignored. In Boarding mode the weapon store is
        // updated instead of the character store.
        int index = ShortCutGetIndex();

		Shortcut shortcut = null;
		// In Boarding mode the weapon store receives the update, so boarding buttons show the
		// cool-down.
		if (m_mode == ShortcutMode.Boarding)
		{// 搭乗時は武器ショートカットを記録する
			shortcut = weaponSkill;
		}
		else
		{
			shortcut = myCharaShortcut;
        }

        // Walks every slot index up to SHORTCUT_MAX_COUNT on the chosen store.
        for (int i = 0; i < SHORTCUT_MAX_COUNT; i++)
        {
			if (shortcut.shortcutData[i] != null && shortcut.shortcutData[i].kind == ShortcutKind.Skill)
            {
                SkillShortcutData data = (SkillShortcutData)shortcut.shortcutData[i];
                // The match uses the normal skill number stored by SkillInfoCreate, not the skill
                // item number.
                if (data.skillInfo != null && data.skillInfo.skillNo == inSkillNo)
                {
                    // スキルの参照切替
                    data.skill = sInst;
					// cooltimeのみ変更
					shortcut.ShortcutSet(i, data);


                    // Only controllers on the visible page whose current kind is Skill get the new
                    // times right away; the rest pick them up on the next redraw.
                    if (i >= index && i < index + POKET_ITEM_COUNT)
                    {
                        // Same page-to-controller mapping as in ItemAllSetCoolTime.
                        int no = i - POKET_ITEM_COUNT * ShortCutIndex;
                        if (shortcutControllers[no].kind == ShortcutKind.Skill)
                        {
                            shortcutControllers[no].SetCoolTime(data.skill.CoolStartTime, data.skill.CoolEndTime);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Cancels any in-progress press on each of the six buttons.
    /// </summary>
    public void AllButtonCancel()
    {
        for (int i = 0; i < shortcutControllers.Length; i++)
        {
            shortcutControllers[i].ButtonCancel();
        }
    }

    /// <summary>
    /// Sets or clears the item-in-use flag on every button. itemUse clears it when the request
    /// ends, including on a failed request.
    /// </summary>
    public void AllItemUseFlag(bool in_useFlag)
    {
        for (int i = 0; i < shortcutControllers.Length; i++)
        {
            shortcutControllers[i].isItemUsing = in_useFlag;
        }
    }

    //同じスキルを2つ同時にならないようにする為のチェック
    public bool SameButtonPressCheck(UGUI.SkillTouchButtonController in_button)
    {
        // Only a skill button with a SkillInstance can conflict; anything else returns false.
        if (in_button.kind != ShortcutKind.Skill || in_button.skillInstance == null) return false;

        // Returns true when another skill button is currently pressed with the same normal skill
        // number.
        for (int i = 0; i < shortcutControllers.Length; i++)
        {
            if (shortcutControllers[i].kind != ShortcutKind.Skill)
            {//スキルでなければスルー
                continue;
            }

            if (in_button != shortcutControllers[i])
            {//自分自身でなければチェック
                // The button's own entry is skipped by reference comparison.
                if (shortcutControllers[i].isPressing &&
                    in_button.skillInstance.normalSkill.skill_no == shortcutControllers[i].skillInstance.normalSkill.skill_no)
                {
                    // ボタンが押されているかつ同じスキルならtrueを返します
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the queued button with the lowest priority and drops the rest of this frame's queue.
    /// </summary>
    void ItemUseCheck()
    {
        // Queue values are 1-based controller numbers, and the first queued entry is the starting
        // candidate.
        UGUI.SkillTouchButtonController target = shortcutControllers[ItemUseArray[0] - 1];
        // The loop stops at the first empty entry, because the queue is filled from the left.
        for (int i = 0; i < ItemUseArray.Length; i++)
        {
            if (ItemUseArray[i] <= 0)
                break;
            // If the current target's priority is higher than a queued number, the controller at
            // that number becomes the target. With a queue of 4, 2 this ends at
            // shortcutControllers[1] when the priorities follow the button numbers.
            if (target.priority > ItemUseArray[i])
            {
                target = shortcutControllers[ItemUseArray[i] - 1];
            }
        }
        if (target != null && target.itemInfo != null)
        {
            ItemUse(target);
        }

        // The queue is cleared whether or not an item was used, so requests that lose the
        // comparison are not retried.
        ItemUseArrayReset();
    }

    /// <summary>
    /// Adds a button number to the first empty queue entry; once all three entries are taken,
    /// further adds in the same frame are dropped.
    /// </summary>
    public void ItemUseArrayAdd(byte in_priority)
    {
        // A nonzero last entry means the queue is full.
        if (ItemUseArray[ItemUseArray.Length - 1] != 0)
            return;
        for (int i = 0; i < ItemUseArray.Length; i++)
        {
            if (ItemUseArray[i] == 0)
            {
                ItemUseArray[i] = in_priority;
                return;
            }
        }
    }

    /// <summary>
    /// Clears entries from the left and stops at the first zero, since nothing is stored after it.
    /// </summary>
    private void ItemUseArrayReset()
    {
        for (int i = 0; i < ItemUseArray.Length; i++)
        {
            if (ItemUseArray[i] == 0)
                return;
            else
                ItemUseArray[i] = 0;
        }
    }

    /// <summary>
    /// Starts the item-use request and returns its Coroutine.
    /// </summary>
    public Coroutine ItemUse(UGUI.SkillTouchButtonController in_shortcutButton)
    {
        return StartCoroutine(itemUse(in_shortcutButton));
    }

    /// <summary>
    /// Sends a use request for the button's item by unique id. On OK it lowers the local count,
    /// redraws the slots for that item number, updates quest progress and starts the shared item
    /// cool-down. The item-in-use flag on all buttons is cleared when the request ends.
    /// </summary>
    IEnumerator itemUse(UGUI.SkillTouchButtonController in_shortcutButton)
    {
        ItemInfo itemInfo = in_shortcutButton.itemInfo;
        //--------------------------------
        //API問い合わせとエラーハンドリング
        //--------------------------------
        InventoryUseResponsePacket m_inventoryUseResPacket = null;
        // A null response means the request failed; the flags are cleared and nothing else
        // changes.
        yield return NetManager.inst.ExchangePacket<InventoryUseResponsePacket>(
            (obj) => m_inventoryUseResPacket = obj, new InventoryUseRequestPacket(itemInfo.m_itemUniqueID));
        if (m_inventoryUseResPacket == null)
        {
            AllItemUseFlag(false);
            yield break;
        }
        // Each result posts its own system chat message from the string table.
        switch (m_inventoryUseResPacket.inResult)
        {
            case InventoryUseResponsePacket.Result.OK:
                Chat.AddSystemMessage(StringTable.GetStringTable((StringTable.TableData)1182));
                // The ItemInfo object is changed in place, so the button holding it and every slot
                // that receives it show the new count.
                itemInfo.m_itemNum--;
                // The int overload finds slots by item number, so every stack of the same item
                // shown in the shortcuts gets this ItemInfo.
                var sIndexs = myCharaShortcut.GetItemIndexs(itemInfo.m_itemNo);
                if (sIndexs.Count > 0)
                {
                    // The visible-page start is used to pick which updated slots are redrawn right
                    // away.
                    int index = ShortCutGetIndex();
                    foreach (var id in sIndexs)
                    {
                        ItemShortcutData iData = null;
                        if (myCharaShortcut.shortcutData[id] is ItemShortcutData)
                        {
                            iData = (ItemShortcutData)myCharaShortcut.shortcutData[id];
                            iData.itemInfo = itemInfo;
                            myCharaShortcut.ShortcutSet(id, iData);
                        }
                        // A slot on the visible page is redrawn; one that is not item data resets
                        // its button.
                        if (id >= index && id < index + POKET_ITEM_COUNT)
                        {
                            if (iData != null)
                                shortcutControllers[id - index].ShortCutSet(iData.itemInfo, iData.coolStartTime, iData.coolEndTime);
                            else
                                shortcutControllers[id - index].ButtonReset();
                        }
                    }
                }
                // -1 is passed to the quest progress manager with the used item number.
                SceneManager.questProgressManager.SetTargetItemInfo(itemInfo.m_itemNo, -1);
                // Time.time is the shared start. The cool-down rule is chosen from the current
                // field, and the swap case does not apply.
                ItemAllSetCoolTime(Time.time, isPvRule, false, null);
                break;
            case InventoryUseResponsePacket.Result.NG:
                Chat.AddSystemMessage(StringTable.GetStringTable((StringTable.TableData)1183));
                break;
            case InventoryUseResponsePacket.Result.NG_NON:
                Chat.AddSystemMessage(StringTable.GetStringTable((StringTable.TableData)1184));
                break;
        }

        // Reached after every non-null response, whatever the result.
        AllItemUseFlag(false);
    }

    /// <summary>
    /// Stores the equipment snapshot and its time on every skill slot and on all six buttons, so
    /// the weapon check works on the visible buttons and after page changes.
    /// </summary>
    private void SetUsedWeaponCheckEqlistInfo(EquipListResponsePacket EqListPacket, InventoryListResponsePacket.Bag[] bags, float eqPacketUseTime)
    {
        for (int index = 0; index < SHORTCUT_MAX_COUNT; index++)
        {
            var iData = myCharaShortcut.shortcutData[index] as SkillShortcutData;
            if (iData == null)
            {
                continue;
            }

            iData.UsedWeaponCheckEqlistInfo(EqListPacket, bags, eqPacketUseTime);
        }
        //  ボタンにも保存
        if (this.shortcutControllers != null)
        {
            for (int index = 0; index < this.shortcutControllers.Length; index++)
            {
                this.shortcutControllers[index].SetUsedWeaponCheckEqlistInfo(EqListPacket, bags, eqPacketUseTime);
            }
        }
    }

    /// <summary>
    /// Clears the equipment snapshot from every skill slot and every button.
    /// </summary>
    private void ResetUsedWeaponCheckEqlistInfo()
    {
        for (int index = 0; index < SHORTCUT_MAX_COUNT; index++)
        {
            var iData = myCharaShortcut.shortcutData[index] as SkillShortcutData;
            if (iData == null)
            {
                continue;
            }

            iData.ResetUsedWeaponCheckEqlistInfo();
        }
        //  ボタンにも保存
        if (this.shortcutControllers != null)
        {
            for (int index = 0; index < this.shortcutControllers.Length; index++)
            {
                this.shortcutControllers[index].ResetUsedWeaponCheckEqlistInfo();
            }
        }
    }

    // 一定時間スキルを使わないようにする処理
    public void SetForceNotUseSkill(float forceNotUseSkillTime)
    {
        // Sets the no-use time on every skill slot. Buttons receive it only when the visible slot
        // behind them holds skill data.
        for (int index = 0; index < SHORTCUT_MAX_COUNT; index++)
        {
            var iData = myCharaShortcut.shortcutData[index] as SkillShortcutData;
            if (iData == null) continue;

            iData.ForceNotUseSkill(forceNotUseSkillTime);
        }
        //  ボタンにも保存
        if (this.shortcutControllers != null)
        {
            for (int index = 0; index < this.shortcutControllers.Length; index++)
            {
                // The button's slot is found from the current page start.
                var iData = myCharaShortcut.shortcutData[ShortCutGetIndex() + index] as SkillShortcutData;
                if (iData != null)
                    this.shortcutControllers[index].SetForceNotUseSkill(forceNotUseSkillTime);
            }
        }
    }

    /// <summary>
    /// Clears the no-use time from every skill slot and every button; ShortcutSkillLearningCheck
    /// calls this before redrawing.
    /// </summary>
    private void ResetForceNotUseSkill()
    {
        for (int index = 0; index < SHORTCUT_MAX_COUNT; index++)
        {
            var iData = myCharaShortcut.shortcutData[index] as SkillShortcutData;
            if (iData == null)
            {
                continue;
            }

            iData.ResetForceNotUseSkill();
        }
        //  ボタンにも保存
        if (this.shortcutControllers != null)
        {
            for (int index = 0; index < this.shortcutControllers.Length; index++)
            {
                this.shortcutControllers[index].ResetForceNotUseSkill();
            }
        }
    }

    /// <summary>
    /// Fetches the equipment list into m_EqListPacket and restarts the 30-second refresh countdown
    /// afterwards.
    /// </summary>
    private IEnumerator GetEquipList()
    {
        // The flag is cleared first, so Update does not start another fetch while this one waits.
        m_EqListUpdate = false;
        yield return CommonUtil.GetEquipList((list) => m_EqListPacket = list);
        // The countdown restarts only after the fetch completes.
        m_EqListUpdateInterval = EQLIST_UPDATE_INTERVAL;
        m_EqListUpdate = true;
    }

    /// <summary>
    /// Fetches the bag into m_ItemList.
    /// </summary>
    private IEnumerator GetInventoryItemList()
    {
        yield return CommonApi.GetInventoryItemListStart((list) => m_ItemList = list.inBag);
    }

    /// <summary>
    /// Reserves a crafting check for a 1-based button number; returns false while another check is
    /// running or pending.
    /// </summary>
    public bool SetCreateExecReservation(byte value)
    {
        // Both fields must be 0, so only one reservation or run exists at a time.
        if (m_CreatingButtonNo <= 0 && m_CreateExecReservation <= 0)
        {
            m_CreateExecReservation = value;
            return true;
        }
        return false;
    }

    public Coroutine CreateMaterialCheckTask(UGUI.SkillTouchButtonController in_shortcutButton)
    {
        return StartCoroutine(createMaterialCheckTask(in_shortcutButton));
    }

    /// <summary>
    /// Runs the material check for the button's normal skill and acts on the result;
    /// m_CreatingButtonNo holds the button for the whole run and is cleared at the end.
    /// </summary>
    IEnumerator createMaterialCheckTask(UGUI.SkillTouchButtonController in_shortcutButton)
    {
        // Setting this makes Update mark the button every frame and blocks new reservations.
        m_CreatingButtonNo = in_shortcutButton.priority;
        CreateSkillResult result = CreateSkillResult.Failed;
        int create_count = 0;
        int recipe_no = 0;
        long[] material_uid = null;
        yield return CreateMaterialCheck((res, count, r_no, uids) => {
            result = res;
            create_count = count;
            recipe_no = r_no;
            material_uid = uids;
        }, in_shortcutButton.skillInstance.normalSkill);

        // On OK the charge effect is reset on the button.
        if (result == CreateSkillResult.OK)
        {
            in_shortcutButton.ChargeEffectReset();
            // For a count above 1, count-1 extra creation requests are sent with the same recipe
            // and material ids, without waiting for their responses.
            if (create_count > 1 && material_uid != null)
            {
                for (int ii = 0; ii < create_count - 1; ii++)
                {
                    // Each extra request uses an empty callback, so its result is ignored here.
                    CommonApi.CreationStart((res) => { }, false, recipe_no, material_uid);
                }
            }
        }
        else if (result == CreateSkillResult.Not_Possess)
        {
            // Failure results cancel the press and show the matching message from the string
            // table.
            in_shortcutButton.pressCancel = true;
            UGUI.InformTextWindow.ShowText(StringTable.GetStringTable((StringTable.TableData)1174), true);
        }
        else if (result == CreateSkillResult.Stack_Over)
        {
            in_shortcutButton.pressCancel = true;
            UGUI.InformTextWindow.ShowText(StringTable.GetStringTable((StringTable.TableData)1177), true);
        }
        else if (result == CreateSkillResult.Inventory_Over)
        {
            in_shortcutButton.pressCancel = true;
            UGUI.InformTextWindow.ShowText(StringTable.GetStringTable((StringTable.TableData)282), true);
        }
        else if (result == CreateSkillResult.Material_Lock)
        {
            in_shortcutButton.pressCancel = true;
            UGUI.InformTextWindow.ShowText(StringTable.GetStringTable((StringTable.TableData)1179), true);
        }
        else
        {
            // Results with no message of their own, including Failed, only cancel the press.
            in_shortcutButton.pressCancel = true;
        }
        // Clearing the button number lets the next reservation be accepted.
        m_CreatingButtonNo = 0;        
    }

    /// <summary>
    /// Results reported by CreateMaterialCheck and handled in createMaterialCheckTask.
    /// </summary>
    public enum CreateSkillResult
    {
        OK = 0,
        Not_Possess = 1,
        Stack_Over = 2,
        Inventory_Over = 3,
        Material_Lock = 4,
        Processing = 5,
        Failed = 6
    }

    /// <summary>
    /// Checks whether the recipe named in the skill's script can be crafted now, and reports the
    /// result, the craft count, the recipe number and the material unique ids through res. The
    /// checks run in order: materials, a count window, weight, then stack and bag space.
    /// </summary>
    public IEnumerator CreateMaterialCheck(Action<CreateSkillResult, int, int, long[]> res, SkillElement ele)
    {
        // 素材確認
        if (ele == null || ele.script == string.Empty)
        {// 作成スキルではない場合
            res(CreateSkillResult.Failed, 0, 0, null);
            yield break;
        }
        // The text after the first space is read as the recipe number; for example "abc 42" gives
        // 42. With no space, IndexOf returns -1 and the whole string is parsed.
        var index = ele.script.IndexOf(' ');
        var text = ele.script.Substring(index + 1);
        // Text that is not numeric makes int.Parse throw.
        var recipe_no = int.Parse(text);
        if (recipe_no <= 0)
        {
            res(CreateSkillResult.Failed, 0, 0, null);
            yield break;
        }
        // The recipe's material and product lists drive all of the checks below.
        var recipe = GlobalResources.instance.clientRecipesData.find(recipe_no);

        //--------------------------------
        //API問い合わせとエラーハンドリング
        //--------------------------------
        InventoryListResponsePacket m_inventoryListResPacket = null;
        yield return NetManager.inst.ExchangePacket<InventoryListResponsePacket>(
            (obj) => m_inventoryListResPacket = obj, new InventoryListRequestPacket());
        // The count starts at 10 and is lowered to the smallest count the materials allow.
        int maxCreateCount = 10; // とりあえず最大10をセットしておく
        List<long> materialUidList = new List<long>();
        // The material list ends at the first entry with item number 0 or below.
        foreach (var mInfo in recipe.createMaterialInfos)
        {
            // Entries after that marker are ignored.
            if (mInfo.item_no <= 0)
            {
                break;
            }
            bool noPossess = true;
            // Only the first bag entry with the material's item number is checked, and its unique
            // id is collected for the creation request.
            foreach (var bag in m_inventoryListResPacket.inBag)
            {
                if (mInfo.item_no == bag.itemNo)
                {
                    materialUidList.Add(bag.itemUniqueNo);
                    noPossess = false;
                    if (mInfo.need_count > bag.itemCount)
                    {// 素材の数が足りてない場合
                        res(CreateSkillResult.Not_Possess, 0, 0, null);
                        yield break;
                    }
                    else if (bag.locked == true)
                    {// ロックされている
                        res(CreateSkillResult.Material_Lock, 0, 0, null);
                        yield break;
                    }
                    // Integer division gives the number of crafts this material allows: 10 held
                    // with 3 needed gives 3. Because a shortfall has already returned, the result
                    // is at least 1.
                    var creatCount = bag.itemCount / mInfo.need_count;
                    if (creatCount < maxCreateCount)
                    {// 現在のカウントより生成可能数が少なかったら代入する
                        maxCreateCount = creatCount;
                    }
                    break;
                }
            }
            // A material that is not in the bag at all also reports Not_Possess.
            if (noPossess == true)
            {// 素材が無かった場合
                res(CreateSkillResult.Not_Possess, 0, 0, null);
                yield break;
            }
        }
        // For more than one possible craft, a window lets the player choose a count up to the
        // maximum, and the coroutine waits until the window object is destroyed.
        if (maxCreateCount > 1)
        {
            bool isExec = false;
            // The callback replaces maxCreateCount with the chosen count and records whether the
            // player confirmed.
            GameObject OpenObj = ContinuouslyCreateWindow.Create((_isExec,selectCount) =>
            {
                maxCreateCount = selectCount;
                isExec = _isExec;
            }, maxCreateCount).gameObject;
            // A destroyed Unity object compares equal to null, which ends this wait.
            while (OpenObj != null)
            {
                yield return null;
            }

            // キャンセルしてたらここで終了
            if (isExec == false)
            {
                res(CreateSkillResult.Failed, 0, 0, null);
                yield break;
            }
        }
        // 必要数分のアイテムをバッグ内が所持可能か判定
        int maxWeight = 0;
        // possessionWeight sums weight × count over the whole bag.
        int possessionWeight = 0;
        // maxWeight keeps the heaviest single product at the chosen count, not the sum of all
        // products. A product of weight 5 made 4 times gives 20.
        foreach (var pInfo in recipe.createProductInfos)
        {
            if (pInfo.item_no <= 0)
            {
                break;
            }
            // MAX数で作成された時の最大重量取得
            var item = GlobalResources.instance.itemData.find(pInfo.item_no);
            // Products missing from the item table are skipped.
            if (item != null && (item.weight * maxCreateCount) > maxWeight)
            {
                maxWeight = item.weight * maxCreateCount;
            }
        }
        // バッグ内アイテムの重量
        foreach (var bag in m_inventoryListResPacket.inBag)
        {
            // Bag entries missing from the item table add no weight.
            var item = GlobalResources.instance.itemData.find(bag.itemNo);
            if (item != null)
            {
                possessionWeight += item.weight * bag.itemCount;
            }
        }
        // クリエイト所持可能 > 持っていた重量＋作る重量の場合エラー
        if (maxWeight + possessionWeight > PlayerController.inst.playerStatus.maxWeight)
        {
            // Example: products 20 plus bag 80 is 100, which exceeds a limit of 95 and reports
            // Inventory_Over.
            res(CreateSkillResult.Inventory_Over, 0, 0, null);
            yield break;
        }

        // バッグ一杯、スタックMAXの判定
        foreach (var pInfo in recipe.createProductInfos)
        {
            // The product list also ends at its first empty item number.
            if (pInfo.item_no <= 0)
            {
                break;
            }
            // isItemFind records whether a stack of the product is already held.
            bool isItemFind = false;
            foreach (var bag in m_inventoryListResPacket.inBag)
            {
                if (pInfo.item_no == bag.itemNo )
                {
                    isItemFind = true;
                    // Only the first stack of the product is checked, and the product's max_num is
                    // added without the craft count.
                    int maxStack = GlobalResources.instance.itemData.find(bag.itemNo).maxStack;
                    // For example, 95 held plus 10 made exceeds a stack limit of 99.
                    if ((bag.itemCount + pInfo.max_num) > maxStack)
                    {// 生成するアイテムがスタックMAXを超える場合
                        res(CreateSkillResult.Stack_Over, 0, 0, null);
                        yield break;
                    }
                    break;
                }
            }
            // 持ち物に無いアイテムの生成の場合、持ち物フレームの判定をする
            if (isItemFind == false &&
                m_inventoryListResPacket.inBagItemCount >= m_inventoryListResPacket.inBagFrameCount)
            {// 新しくアイテムを持ち物に格納する際、
             // カウントのアイテム数（バッグ所持数）がフレーム数（バッグの容量）を超えた場合
                res(CreateSkillResult.Inventory_Over, 0, 0, null);
                yield break;
            }
        }
        // 各判定終了当為結果を返す
        res(CreateSkillResult.OK, maxCreateCount, recipe_no, materialUidList.ToArray());
    }

	/// <summary>
	/// Sets the learned flag on each skill slot from the server's learned, slot and
	/// reinforcement-bonus lists, then clears forced no-use and redraws. Equipment and inventory
	/// are refetched unless passed in.
	/// </summary>
	public IEnumerator ShortcutSkillLearningCheck(InventoryListResponsePacket.Bag[] bags = null, EquipListResponsePacket equipResponse = null, float use_eqlist_time_skillbtn = 0f, bool _jobchange = false)
	{
		int[] learnSkill = new int[0];
		int[] slotSkill = new int[0];
        int[] reinBonusSkill = new int[0];
        JobStrageRespons.JobStrageInfo[] jobStrageInfos = null;
		// The three lists are replaced only if the callback runs; otherwise they stay empty.
		yield return CommonApi.LerningSkillLoadListStart(
			(infos, slotInfos, reinBonusInfoS) =>
			{
				learnSkill = infos;
				slotSkill = slotInfos;
                reinBonusSkill = reinBonusInfoS;
            }, false, false);

		// The job storage list is fetched only at title login or on job change; otherwise it stays
		// null, which makes any skill found in the learned list count as learned.
		if (NetManager.inst.isTitleLogin || _jobchange)     // ジョブ習得済みのスキルの確認処理（タイトル以外はジョブチェンジ時のみ）
        {
			yield return CommonApi.GetJobStrageList((arg1) => {
				jobStrageInfos = arg1;
			});
		}

		// A supplied equipment list replaces the cache without a fetch.
		if (equipResponse == null)
		{
			yield return GetEquipList();
		}
		else
		{
			m_EqListPacket = equipResponse;
		}

		// A supplied bag list replaces the cache; otherwise the inventory is fetched.
		if (bags == null)
		{
			yield return GetInventoryItemList();
		}
		else
		{
			m_ItemList = bags;
		}

		// The job rank for the storage rule comes from the player's current feature entry.
		FeaturesElement jobInfo = GlobalResources.instance.featuresData.FindByJobID(PlayerController.inst.playerStatus.featureNo);
		// Only slots holding skill data with display info are checked.
		for (int i = 0; i < ShortCutManager.SHORTCUT_MAX_COUNT; i++)
		{// スキルが習得済みならばフラグを立てる
			SkillShortcutData data = myCharaShortcut.shortcutData[i] as SkillShortcutData;
			if (data == null || data.skillInfo == null)
				continue;
			// A slot found in none of the three lists ends up not learned.
			bool isLearning = false;
            // 基礎スキルの判定
            foreach (var id in learnSkill)
            {
                if (id == data.skillInfo.skillItemNo)
                {
					// Without job storage data, being in the learned list is enough.
					if (jobStrageInfos == null)
					{
						isLearning = true;
						break;
					}
                    // A learned id with no skill item entry stops the search and leaves the slot
                    // not learned.
                    var ele = GlobalResources.instance.skillItemData.find(id);

                    if (ele == null)
                    {
                        break;
                    }

                    // A skill item whose isMasterRegist is not 2 counts as learned, unless some
                    // job storage entry names it and the job rank is below C3.
                    if (ele.isMasterRegist != 2)
                    {
                        isLearning = true;
                        // ジョブストレージに登録されているスキルはジョブランクで判定する
                        foreach (var strage in jobStrageInfos)
                        {
                            if ((strage.master_skillitem_no == id) && (jobInfo.jobRank < FeatureDetailRank.C3))
                            {
                                isLearning = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // A value of 2 counts as learned regardless of job storage.
                        isLearning = true;
                    }
                    break;
                }
            }

            // ジョブ習得済みの判定
            if (!isLearning && slotSkill != null)
            {
                // Job slot skills are checked only when the learned-list check failed.
                foreach (var id in slotSkill)
                {
                    if (id == data.skillInfo.skillItemNo)
                    {
                        isLearning = true;
                        break;
                    }
                }
            }

			// 装備レベル上昇の判定
			if (!isLearning && reinBonusSkill != null)
			{
				// Reinforcement-bonus skills are the last source checked.
				foreach (var id in reinBonusSkill)
				{
					if (id == data.skillInfo.skillItemNo)
					{
						isLearning = true;
						break;
					}
				}
			}

            // The flag is written on the shared SkillInstance, so every slot sharing that instance
            // gets the same value.
            data.skill.isLearned = isLearning;
        }

        // The equipment snapshot is stored only when a bag list was passed in and a positive time
        // was given.
        if (bags != null && use_eqlist_time_skillbtn > 0f)
        {
            SetUsedWeaponCheckEqlistInfo(m_EqListPacket, bags, use_eqlist_time_skillbtn);
        }
        // Forced no-use is cleared on every check, before the redraw.
        ResetForceNotUseSkill();
        // The redraw receives the bags argument, which may be null; in Normal mode the inventory
        // is then fetched again.
        ShortCutButtonUpdate(m_EqListPacket, bags);
    }

	/// <summary>
	/// Returns to Normal mode through Mode, so the redraw and icon update happen only on an actual
	/// change.
	/// </summary>
	public void SetNormalMode()
    {
		// The equality check avoids the setter when Normal is already active.
		if (Mode != ShortcutMode.Normal)
		{
			Mode = ShortcutMode.Normal;
		}
    }

	/// <summary>
	/// Turns skill-boost display on or off for boost slots on the visible page only.
	/// </summary>
	public void InformSkillBoost( bool isBoost )
	{
		// Indexes of boost slots come from the character store.
		List<int> indexList = myCharaShortcut.GetSkillBoostList();
		if(indexList.Count <= 0)
		{
			return;
		}
		// The page start is computed the same way as in ShortCutGetIndex.
		int index = ShortCutIndex * shortcutControllers.Length;
		for (int i=0; i<indexList.Count; i++ )
		{
			// Converts a slot to a button offset. With page 1, slot 8 maps to button 2, and slot
			// 14 falls outside 0..5 and is skipped.
			int nowIndex = indexList[i] - index;
			if (nowIndex >= shortcutControllers.Length || nowIndex < 0)
			{
				continue;
			}
			shortcutControllers[indexList[i] - index].SetSkillBoostEnable(isBoost);
		}
	}

    /// <summary>
    /// ショートカットに登録しているスキルを変更する。
    /// </summary>
    /// <param name="target_skill"></param>
    /// <param name="new_skill"></param>
    public void ChangeSkill( int target_skill, int new_skill )
	{
		// 一致するショートカットを新しいスキルで上書きする
		int[] infos = myCharaShortcut.GetSkillIndexs(target_skill); 
		// One new data object is built from the new skill number and shared by every replaced
		// slot; it is not passed through SkillInfoCreate.
		SkillShortcutData data = new SkillShortcutData( new_skill );
		// Every slot that held the target skill is saved with the new number for the current login
		// character.
		foreach( int index in infos )
		{
			ShortcutSave( data, ShortcutKind.Skill, index, new_skill.ToString() );
		}

		// その上でアップデートを呼ぶだけにする
		ShortCutButtonUpdate();
	}

    /// <summary>
    /// 搭乗モードへ変更する。
    /// </summary>
	public void ChangeBoardingMode(List<WvWWeaponSkillTableElement> skillList)
    {
        // The mode field is set directly, bypassing Mode, so no icon event fires here; the emote
        // icon is removed below instead.
        m_mode = ShortcutMode.Boarding;
        this.skillList = skillList;
        // The emote icon is removed while boarding. ChangeDeplaning and LoadShortCut add it back.
        DispBoardingShortcutChangeButton();
        // A fresh weapon store is created for each boarding; CreateWeaponSkillData and
        // SkillCoolTimeSet need it.
        weaponSkill = new Shortcut();
        // The table list must already be stored on the field, because the builder reads it.
        CreateWeaponSkillData();
		// Boarding starts on the first table's page.
		ShortCutIndex = 0;
        ShortCutButtonUpdate();
    }

    /// <summary>
    /// 搭乗時用のショートカット変更ボタン表示制御
    /// </summary>
	public void DispBoardingShortcutChangeButton()
    {
        // エモートボタンを不表示へ
        MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.EmotionShortCutOff);
    }

    /// <summary>
    /// 搭乗モードの解除
    /// </summary>
    public void ChangeDeplaning()
    {
        // Does nothing unless boarding, so calling it while in Normal or Emotion mode keeps the
        // current state.
        if (Mode != ShortcutMode.Boarding)
        {
            return;
        }
        // The table list and weapon store are dropped, so ShortcutPageMax for Boarding would read
        // 0.
        skillList = null;
        weaponSkill = null;
        // エモートボタン表示
        MenuIconExec.AddIcon(MenuIconDatas.IconKind.EmotionShortCutOff);
        // Switching through Mode triggers a redraw from the character store and an icon update.
        SetNormalMode();
        // Returning to page 0 starts a second redraw.
        ShortCutChange(0);
    }

	/// <summary>
	/// 搭乗時のスキル情報を作成する
	/// </summary>
	void CreateWeaponSkillData()
    {
        // Fills the weapon store with one page per table: skill n of table t goes to slot n + t ×
        // 6, so the third skill of table 2 lands in slot 14.
        List<SkillInstance> skillInstList = new List<SkillInstance>();
        // Tables are read in list order, which sets page order.
        for (int index = 0; index < skillList.Count; index++)
        {
            List<int> skillIDList = skillList[index].skillIDList;
            for (int subIndex = 0; subIndex < skillIDList.Count; subIndex++)
            {
                var skillEle = GlobalResources.instance.skillItemData.find(skillIDList[subIndex]);
                if (skillEle == null)
                {
                    continue;
                }
				// 既に登録されているかどうかの判定処理
				var skillInstance = skillInstList.Find(check => check.SkillItemNo == skillEle.skill_item_no);
				// Ids that appear more than once share one SkillInstance, so their cool-downs stay
				// in step.
				if (skillInstance == null)
				{
					skillInstance = new SkillInstance(skillEle);
					skillInstList.Add(skillInstance);
				}
				// 搭乗スキルデータの生成
				var skillShortcutData = new SkillShortcutData(skillInstance);
				SkillInfoCreate(skillIDList[subIndex], ref skillShortcutData);
				// An id missing from the item table leaves its slot empty but does not shift later
				// skills.
				weaponSkill.ShortcutSet(subIndex + (index * POKET_ITEM_COUNT), skillShortcutData);
            }
        }
    }

	void UpdateBoardingShortCut(int shortCutIdx)
    {
        // Draws six consecutive weapon slots starting at the given page start.
        for (int j = 0; j < shortcutControllers.Length; j++)
        {
			// Slots holding skill data are drawn from their SkillInstance's skill item.
			if ( weaponSkill.shortcutData[shortCutIdx] is SkillShortcutData )
            {
				var data = weaponSkill.shortcutData[shortCutIdx] as SkillShortcutData;
                shortcutControllers[j].ShortCutSet(data.skill, data.skill.skillitem);
            }
            else
            {
                // Any other slot uses the controller's Reset rather than ButtonReset.
                shortcutControllers[j].Reset();
            }
            shortCutIdx++;
        }
    }

	/// <summary>
	/// Returns the SkillInstance of the first character slot whose skill item number matches the
	/// argument, or null when none does.
	/// </summary>
	public SkillInstance GetRegistSkillInstance(int skillNo)
	{
		for (int index = 0; index < myCharaShortcut.shortcutData.Length; index++)
		{
			// Only slots typed as skills are compared.
			if (myCharaShortcut.shortcutData[index].shortCutClassType != ShortCutDataType.SKILL)
				continue;
			var data = (SkillShortcutData)myCharaShortcut.shortcutData[index];
			// The comparison uses SkillItemNo, not the normal skill number.
			if(data.skill.SkillItemNo != skillNo)
				continue;
			return data.skill;
		}
		return null;
	}
}
