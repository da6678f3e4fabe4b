/*
 * Drives the locally controlled player character each frame. It reads touch, pad and auto-guide
 * input and turns it into pending reservations (step, chained skill, derived skill, counter,
 * ground-targeted skill). A single if/else priority chain then starts at most one action per frame
 * and sends the matching move, jump, roll and emotion packets. Setup is split: Awake does what can
 * run at once, and SequentialAwake and SequentialStart run from the first Update that the scene
 * init state and shader loading allow. Every skill goes through StartSkill, which checks the
 * current chain log, SP cost, camera effects and cool time. Separate paths cover riding an
 * installation weapon (BoardingUpdate replaces the normal frame), portals touched while walking,
 * death and revival, queued celebration effects, skill boost state, and cycling equip or avatar
 * sets through server calls.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using Avabel.AutoGuide;
using Condition;
using InstallationWeapon;
using MiniJSON;
using SkillBoost;
using Unit.States;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UGUI.DungeonController;

public class PlayerController : FieldPlayerController
{
    /// <summary>
    /// Set in SequentialAwake, so it stays null until Update finishes its deferred init. Code such
    /// as TapPanel and CheckPortal reaches the auto guide through this static rather than through
    /// this.
    /// </summary>
    public static PlayerController inst = null;	// ステート互換
    /// <summary>
    /// Added as a component in Awake. While IsRunning, Update and StartSkill take its simulated
    /// skill, target and direction whenever the player gives no input of their own.
    /// </summary>
    public AutoGuidePlayerController autoGuideController { get; private set; }

    private PortalManager portalManager;

    /// <summary>
    /// The step button shows this window through SetCoolTime, and Update allows a roll only once
    /// Time.time is past StepCoolEndTime.
    /// </summary>
    public float StepCoolStartTime{get { return stepCoolStartTime;}}
    public float StepCoolEndTime{get { return stepCoolStartTime + stepCoolTime;}}

    /// <summary>
    /// GetTalkNPC tests a forward segment of this length against a circle of TALK_NPC_RADIUS around
    /// each NPC's ground position.
    /// </summary>
    private const float TALK_NPC_DISTANCE = 10f;
    private const float TALK_NPC_HEIGHT = 2f;
    private const float TALK_NPC_RADIUS = 1.5f;

    /// <summary>
    /// Last position packet sent, used to throttle resends. SequentialStart seeds the time half a
    /// second in the past and the position far below the map, so the first DoIdling comparison
    /// differs and a packet goes out.
    /// </summary>
    private float m_sent_time;
    private Vector3 m_sent_pos;

    /// <summary>
    /// DoWalking sets walkThisFrame and the end of Update clears it. walkLastFrame keeps the
    /// previous frame's value so Update can tell whether walking has just begun.
    /// </summary>
    private bool walkThisFrame;
    private bool walkLastFrame;
    private Vector3 inputDirection;

    /// <summary>
    /// Created lazily by InitSkillBoost. Every boost accessor and the ChangeSkillBoost events
    /// dereference it, so they need SequentialStart to have run first.
    /// </summary>
    private SkillBoost.SkillBoostInfo skillBoostInfo;

    /// <summary>
    /// Pre-input reservations. Update's input phase or the boarding booking sets them, and the
    /// action priority chain consumes them in a later branch or frame. Continuous and chain
    /// reservations are cleared whenever no skill is attacking.
    /// </summary>
    private bool reservedStep;
    private bool reservedContinuous;
    private bool reservedChain;
    private bool reservedTargeting;
    /// <summary>
    /// Charge level and skill instance carried from the frame a chain or ground-target skill was
    /// reserved to the frame it actually starts.
    /// </summary>
    private int reservedChainChargeLv;
    private SkillInstance reservedChainSkill;
    /// <summary>
    /// Always equals skillChainLog.Count. Both are reset together when no skill is attacking, and
    /// code indexes the log with skillChainLogCnt - 1 to read the latest skill.
    /// </summary>
    private int skillChainLogCnt;
    private bool reservedCounterSkill;

    /// <summary>
    /// Time at which the death animation (Kill) or the revival animation (Revival) counts as
    /// finished. updateCommonTask and BoardingUpdateCommonTask then clear deadLogoutWaiting or
    /// isRreviving.
    /// </summary>
    private float deadRemTime;
    private bool deadLogoutWaiting;
    /// <summary>
    /// Selected player target. updateCommonTask clears it when gameplay is disabled, when we are
    /// dead, when it is beyond targetingMaxDist, or when an offline or dummy target has died.
    /// </summary>
    private FieldPlayer selTgtPlayer;

    public PlayerCamera playerCamera;

    /// <summary>
    /// CheckPortal ignores any portal until this many seconds after portalTouchStartTime, so
    /// standing on a portal does not retrigger it every frame.
    /// </summary>
    private const float portalTouchWaitTime = 5f;
    private float portalTouchStartTime;

    public PlayerStatus playerStatus;

    /// <summary>
    /// SendStartEmotion sets this to now plus emotionUpdateWaitTime. Looping emotions, normal or
    /// boarding, are resent once Time.time passes it.
    /// </summary>
    private float emotionIdlingResTime;
    /// <summary>
    /// Set while an equip set or avatar set coroutine is running. Both start paths return early
    /// while it is true, so only one change can run at a time.
    /// </summary>
    private bool waitAvaterSet;

    /// <summary>
    /// Multiplier for eligible skill cool times in StartSkill. It stays 1 unless Awake finds the
    /// CoolTimeAdjustRate constant, which is parsed with the invariant culture so a decimal point
    /// reads the same in every locale.
    /// </summary>
    private float COOLTIME_ADJUST_RATE = 1f;
    /// <summary>
    /// Skill instances started during the current attack chain, oldest first. StartSkill refuses an
    /// instance already in it, and the chain/derived branches restart from its last entry.
    /// </summary>
    private List<SkillInstance> skillChainLog = new List<SkillInstance>();
    /// <summary>
    /// Reach for tapping other players in TapPanel and for keeping selTgtPlayer. It is compared
    /// squared, so 10 becomes 100 against sqrMagnitude.
    /// </summary>
    private float targetingMaxDist = 10f;

    /// <summary>
    /// Per-skill-item adjustments read by GetSkillAdjustStatus. The empty default makes every
    /// lookup return null until something assigns a populated array.
    /// </summary>
    [HideInInspector]
    public SkillAdjustStatus[] skillAdjustStatusS = new SkillAdjustStatus[0];

    private Vector3 sheetChace = default(Vector3);

    //武器搭乗時の振動
    private float timeT = 0.1f;
    /// <summary>
    /// timeT, length and reverceTime are passed unchanged to playerCamera.SetWeaponShake every time
    /// a boarding skill fires.
    /// </summary>
    private float length = 1.5f;
    private float reverceTime = 0.2f;

    /// <summary>
    /// Last weapon rotation sent by SendBoardingNetWork. BoardingUpdate resends when the current
    /// rotation differs from it.
    /// </summary>
    private Vector3 sent_rotate;

    /// <summary>
    /// Reads come from playerStatus while writes go to the base storage, so assigning this property
    /// does not change what this getter returns.
    /// </summary>
    public override int ReincarnationCount
    {
        get
        {
            // ローカルプレイヤーはステータスから取る
            return playerStatus.reincarnationCount;
        }
        set
        {
            base.ReincarnationCount = value;
        }
    }

    //スキルブーストバフ
    [SerializeField] private Color skillBoostColor = new Color(0.9f,0.5f,0.9f);
    /// <summary>
    /// Reads the state from skillBoostInfo, so it needs InitSkillBoost to have run; Update compares
    /// it with NONE before allowing the boost shortcut.
    /// </summary>
    public SKILLBOOST_STATE skillBoostState {get { return skillBoostInfo.state;}}
    /// <summary>
    /// Creates the info object only on first use, then resets it. It hooks entering the boost state
    /// to StartSkillBoost and entering cool time to EndSkillBoost, which add and remove the status
    /// icon.
    /// </summary>
    private void InitSkillBoost()
    {
        if (skillBoostInfo == null)
        {
            skillBoostInfo = new SkillBoost.SkillBoostInfo();
        }

        skillBoostInfo.ResetSkillBoostInfo();
        skillBoostInfo.changeBoostStateAction += StartSkillBoost;
        skillBoostInfo.changeCoolTimeStateAction += EndSkillBoost;
    }

    /// <summary>
    /// These three events forward subscriptions straight to the skillBoostInfo actions. Adding a
    /// handler before InitSkillBoost has created the info would dereference null.
    /// </summary>
    public event Action ChangeSkillBoostBoostState
    {
        add
        {
            skillBoostInfo.changeBoostStateAction += value;
        }

        remove
        {
            skillBoostInfo.changeBoostStateAction -= value;
        }
    }

    public event Action ChangeSkillBoostCoolTimeState
    {
        add
        {
            skillBoostInfo.changeCoolTimeStateAction += value;
        }

        remove
        {
            skillBoostInfo.changeCoolTimeStateAction -= value;
        }
    }

    public event Action ChangeSkillBoostNoneState
    {
        add
        {
            skillBoostInfo.changeNoneStateAction += value;
        }

        remove
        {
            skillBoostInfo.changeNoneStateAction -= value;
        }
    }

    public void SetSkillBoostInfo(SkillBoostInfoResponsePacket info)
    {
        skillBoostInfo.SetSkillBoostInfo(info);
    }

    /// <summary>
    /// Short-circuits to false while no boost is active, so dst is never handed to CheckBuffEnable
    /// outside a boost. StartSkill uses this to fetch the recast reduction buff.
    /// </summary>
    public bool CheckSkillBoostBuff(Action<BuffExElement> dst, int skillNo, BuffExElement.BuffExEffectType checkBuffType)
    {
        return isSkillBoost && skillBoostInfo.CheckBuffEnable(dst, skillNo, checkBuffType);
    }

    public bool CheckSkillBoostBuff(Action<List<BuffExElement>> dst, int skillNo, params BuffExElement.BuffExEffectType[] checkBuffType)
    {
        return isSkillBoost && skillBoostInfo.CheckBuffEnable(dst, skillNo, checkBuffType);
    }

    public bool CheckSkillBoostTargetSkill(int checkSkillID)
    {
        return skillBoostInfo.CheckSkillBoostTarget(checkSkillID);
    }

    public float GetCacheUpdateTime()
    {
        return skillBoostInfo.GetStartTime();
    }

    public float GetBoostStartTime()
    {
        return skillBoostInfo.GetBoostStartTime();
    }

    public float GetCoolStartTime()
    {
        return skillBoostInfo.GetCoolStartTime();
    }

    public float GetBoostLimitTime()
    {
        return skillBoostInfo.GetBoostLimitTime();
    }

    public float GetBoostLimitTimeRatio()
    {
        return skillBoostInfo.GetBoostLimitRatio();
    }

    public float GetCoolLimitTime()
    {
        return skillBoostInfo.GetCoolLimitTime();
    }

    public float GetCoolLimitTimeRatio()
    {
        return skillBoostInfo.GetCoolLimitTimeRatio();
    }

    public float GetCoolEndTime()
    {
        return skillBoostInfo.GetCoolEndTime();
    }

    /// <summary>
    /// Waits for the boost list with a no-op callback. If a boost is already active afterwards, it
    /// tells ShortCutManager so the shortcut limits are set up again.
    /// </summary>
    public IEnumerator LoadSkillBoostList()
    {
        yield return LoadSkillBoost(()=>{});

        if (isSkillBoost)
        {//上限値再設定の為の初期設定
            ShortCutManager.m_inst.InformSkillBoost(true);
        }
    }

    public IEnumerator LoadSkillBoost(System.Action dst)
    {
        // On a WvW world no server request is made and the callback runs at once. Both paths
        // invoke dst, so callers must pass a non-null action.
        if(GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
        {
            dst();
            yield break;
        }

        // The coroutine's response is stored before dst runs, so dst can read the fresh state.
        yield return SkillBoostExec.TransfergetSkillBoostInfoList((res) =>
        {
            skillBoostInfo.SetSkillBoostInfo(res);//スキルブースト情報のセット

        });
        dst();
    }

    /// <summary>
    /// Ends an active boost first so its status icon is removed, then rebuilds the info through
    /// InitSkillBoost.
    /// </summary>
    public void ResetSkillBoostInfo()
    {
        if(isSkillBoost)
        {
            EndSkillBoost();
        }

        InitSkillBoost();
    }

    private void UpdateSkillBoostList()
    {
        skillBoostInfo.update();
    }
    private void StartSkillBoost()
    {
        // The name and id here must match the pair EndSkillBoost deletes, or the boost icon would
        // stay up.
        GameSystem.inst.statusEffectData.Add("boost_start", 999, false);
        BoostDebug();
    }
    private void EndSkillBoost()
    {
        GameSystem.inst.statusEffectData.Delete("boost_start", 999);
    }
    /// <summary>
    /// With the Conditional attribute, calls to BoostDebug are removed in any build where
    /// UNITY_EDITOR is not defined.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    private void BoostDebug()
    {
    }

    public bool isSkillBoost
    {
        get
        {
            return skillBoostInfo.isSkillBoost;
        }
    }

    //---------------------------------------------------
    //パレット操作

    private SkillInstance defAttackSkill;
    private SkillInstance defStepSkill;
    private SkillInstance defJumpSkill;

    public SkillInstance DefaultAttackSkill { get { return defAttackSkill;}}
    public SkillInstance DefaultStepSkill { get { return defStepSkill;}}
    public SkillInstance DefaultJumpSkill { get { return defJumpSkill;}}

    public SkillInstance[] skillButtonSkills;

    public SkillItemElement[] skillButtonSkillItems;

    public void SetSkillItem(int a, int[] b)
    {
        // A negative a keeps the current default attack. For each button slot, indexes beyond b
        // get a null instance and a null item, and entries of b past the slot count are ignored.
        if (a >= 0)
        {
            defAttackSkill = new SkillInstance(gr.skillItemData.find(a));
        }
        for (int i = 0; i < skillButtonSkills.Length; ++i)
        {
            SkillItemElement requestSkillItem = i < b.Length ? gr.skillItemData.find(b[i]) : null;
            skillButtonSkills[i] = i < b.Length ? new SkillInstance(requestSkillItem) : null;
            skillButtonSkillItems[i] = requestSkillItem;
        }
    }

    public void SetSkillItem(SkillItemElement a, SkillItemElement[] b)
    {
        // Unlike the id overload, this always replaces the default attack, and each button takes
        // b[i] as given.
        defAttackSkill = new SkillInstance(a);
        for (int i = 0; i < skillButtonSkills.Length; ++i)
        {
            skillButtonSkills[i] = (i < b.Length) ? new SkillInstance(b[i]) : null;
            skillButtonSkillItems[i] = (i < b.Length) ? b[i] : null;
        }
    }

    public void SetSkillItem(int i, SkillItemElement data)
    {
        // A null data clears the slot's instance and item together.
        skillButtonSkills[i] = (data != null) ? new SkillInstance(data) : null;
        skillButtonSkillItems[i] = data;
    }

    /// <summary>
    /// Uses skill data rather than skill item data and leaves every button's item element null. The
    /// default attack is kept when a is negative.
    /// </summary>
    public void SetSkillElement(int a, int[] b)
    {
        if (a >= 0)
        {
            defAttackSkill = new SkillInstance(gr.skillData.find(a));
        }
        for (int i = 0; i < skillButtonSkills.Length; ++i)
        {
            skillButtonSkills[i] = (i < b.Length) ? new SkillInstance(gr.skillData.find(b[i])) : null;
            skillButtonSkillItems[i] = null;
        }
    }

    public void SetDefaultSkill(int wepCateNo, int dualType, int left_weapon_type)
    {
        // The weapon category row for this dual type supplies the default skill item number. The
        // attack skill is built for the right and left weapon types, and the effects for that
        // combination are preloaded.
        int defSkillNo = gr.weaponCategoryData.find(wepCateNo, dualType).defaultSkillItemNo;
        defAttackSkill = new SkillInstance(gr.skillItemData.find(defSkillNo), wepCateNo, left_weapon_type);
        EffectManager.inst.LoadEffectsByWepCateDefSkill(wepCateNo, dualType, left_weapon_type);
    }

    public SkillInstance LastSkillInstance
    {
        get
        {
            // Returns the first entry of the current chain, or null when the log is empty, which
            // is always the case while no skill is attacking.
            return skillChainLog.Count > 0 ? skillChainLog[0] : null;
        }
    }

    //リアクションを行えるスキル監視キュー
    private List<SkillElement> interupt_skillS = new List<SkillElement>();
    /// <summary>
    /// Holds at most one pending reaction skill: later calls are dropped while one waits. Update's
    /// priority chain starts it and removes it once the player is actionable.
    /// </summary>
    public void addInteruptSkill( SkillElement ele )
    {
        if (interupt_skillS.Count < 1)
        {
            interupt_skillS.Add(ele);
        }
    }

    /// <summary>
    /// Only a skill in its Appears state can counter. derivation_type 3 maps to counter type 1 and
    /// 4 to type 2. A reservation needs that type to equal the hit attribute and a non-empty
    /// derivation_skill_id. Example: using skill with derivation_type 4, hit attribute 2,
    /// derivation id set → returns true and sets reservedCounterSkill.
    /// </summary>
    public bool CheckAndReserveCounterSkill(byte atkColHitAttributeType)
    {
        bool isReservedCounter = false;

        //まずは状態からチェック
        if (IsAppersSkill())
        {
            SkillElement skillElement = UsingSkillElement();
            if(skillElement != null)
            {
                byte counter_type = 0;

                if(skillElement.derivation_type == 3)
                {
                    counter_type = 1;
                }
                else if(skillElement.derivation_type == 4)
                {
                    counter_type = 2;
                }

                if(counter_type > 0)
                {
                    byte now_coutner_type = counter_type;
                    if( now_coutner_type == atkColHitAttributeType )
                    {//反応が可能な種別かどうか
                        if(!string.IsNullOrEmpty(skillElement.derivation_skill_id))
                        {//予約スキルを保有しているかどうか
                         //予約をする
                            isReservedCounter = true;
                        }
                    }
                }
            }
        }

        // The counter does not start here. Update's counter branch later starts
        // derivation_skill_id from the last logged instance and clears the flag.
        if(isReservedCounter)
        {
            //判定開始直後にスキルをキャンセルできるように、ここに予約しておいて後でスキルを使う
            reservedCounterSkill = true;
            return true;
        }

        return false;
    }

    public override bool IsAppersSkill()
    {
        return skillContoroler.CheckSkillState(SkillState.Appears);
    }

    public override SkillElement UsingSkillElement()
    {
        return skillContoroler.UsingSkillElement;
    }

    public bool IsAttacking()
    {
        return skillContoroler.isAttacking();
    }


	public bool getIsJumping(){
		return isJumping;
	}

    public byte GetEquipWeaponCategory()
    {
        return equip_weapon_category;
    }

    public byte GetLeftEquipWeaponCategory()
    {
        return left_weapon_type;
    }

    public byte GetDualWeaponType()
    {
        return dual_weapon_type;
    }

    /// <summary>
    /// 自動調整可能か否か
    /// </summary>
    public bool useAutoAdjust { get { return playerCamera.TargetCameraWork.isEnabled && !m_condition_manager.IsRestrictAction(Condition.ConditionRestrictType.Move); } }

    public TargetCameraWork TargetCameraWork { get { return playerCamera.TargetCameraWork; } }
    //---------------------------------------

    #region ショートカットボタン

    private UGUI.SkillTouchButtonController[] shortcutButtonS { get { return ShortCutManager.m_inst.shortcutControllers; } }

    /// <summary>
    /// Read live from ShortCutManager on every access, so the count follows whatever controllers it
    /// currently holds.
    /// </summary>
    public int ShortcutButtonCount { get { return shortcutButtonS.Length; } }

    public UGUI.SkillTouchButtonController GetShortcutButton(int index)
    {
        return shortcutButtonS[index];
    }

    #endregion

    /// <summary>
    /// Uses &gt;=, so an hp value above maxHp also counts as full.
    /// </summary>
    public bool isHPMax
    {
        get
        {
            return playerStatus.hp >= playerStatus.maxHp;
        }
    }

    public bool isSPMax
    {
        get
        {
            return playerStatus.sp >= playerStatus.maxSp;
        }
    }

    public AvatarDisplay tempAvatarDisplay
    {
        get; set;
    }

    private bool isRreviving = false;

    public bool IsRreviving
    {
        get { return isRreviving;}
    }

    /// <summary>
    /// スキル調整情報の取得
    /// </summary>
    public SkillAdjustStatus? GetSkillAdjustStatus(int skill_item_no)
    {
        // Linear scan where the first matching skill item number wins. The nullable result is null
        // when nothing matches, and callers pass it on or check HasValue.
        for (int i = 0; i < skillAdjustStatusS.Length; ++i)
        {
            if (skillAdjustStatusS[i].skillitem_no == skill_item_no)
            {
                return skillAdjustStatusS[i];
            }
        }
        return null;
    }

    #region ビルドタイム演出系

    /// <summary>
    /// Each value indexes playingEffObj and isEffectStock. EFFECTTYPE_NUMMAX sizes both arrays, so
    /// it must stay the last member.
    /// </summary>
    public enum EffectType
    {
        LvUp,
        Achieve,
        RareDrop,
        DigialCurrency,

        EFFECTTYPE_NUMMAX
    }

    const int EFFECTTYPE_NUMMAX = (int)EffectType.EFFECTTYPE_NUMMAX;

    /// <summary>
    /// Holds the live effect for each type. Once Destroy removes it, the slot compares equal to
    /// null, which lets the next stocked request of that type play.
    /// </summary>
    GameObject[] playingEffObj = new GameObject[EFFECTTYPE_NUMMAX];
    /// <summary>
    /// One pending flag per type; requests arriving while one is pending or playing collapse into
    /// it.
    /// </summary>
    bool[] isEffectStock = new bool[EFFECTTYPE_NUMMAX];
    /// <summary>
    /// While true, the level-up effect stays stocked but is not started.
    /// </summary>
    bool isLvEffectBuildStop = false;

    public bool IsLvEffectBuildStop
    {
        get
        {
            return isLvEffectBuildStop;
        }

        set
        {
            isLvEffectBuildStop = value;
        }

    }

    /// <summary>
    /// Ignores the request when the same type is already playing or already stocked, so several
    /// level-ups in quick succession produce one effect.
    /// </summary>
    public void AddEffectStock(PlayerController.EffectType in_effType)
    {
        if (playingEffObj[(int)in_effType] != null || isEffectStock[(int)in_effType] == true)
        {
            return;
        }

        isEffectStock[(int)in_effType] = true;
    }

    /// <summary>
    /// Runs every frame from Update. Each type with a pending stock and no live effect is started
    /// and its stock cleared. A held level-up keeps its stock, so it plays once the hold is lifted.
    /// </summary>
    private void UpdateBuildEffectTask()
    {
        for (int effNo = 0; effNo < EFFECTTYPE_NUMMAX; effNo++)
        {
            if (effNo == (int)EffectType.LvUp && isLvEffectBuildStop == true)
            {//回復演出停止中はレベルアップ演出を停止
                continue;
            }

            if (isEffectStock[effNo] == true && playingEffObj[effNo] == null)
            {
                switch ((EffectType)effNo)
                {
                    case EffectType.LvUp:
                        StartLvup();

                        //画面演出:メニューアイコン点滅
                        var levelupIconFirstDisplayPlayPrefsKey = "ShowLevelUpIcon_" + fieldPlayer.playerNo;
                        // The key is per player number, so the menu icon is added only the first
                        // time this character levels up on this device.
                        if (!PlayerPrefs.HasKey(levelupIconFirstDisplayPlayPrefsKey))
                        {// 初回演出
                            PlayerPrefs.SetInt(levelupIconFirstDisplayPlayPrefsKey, 1);
                            MenuIconExec.AddIcon(MenuIconDatas.IconKind.LevelUp);
                        }
                        // チュートリアル動画アイコンの点滅消去
                        var tutorialMovieLvConst = GlobalResources.instance.constData.Find("TutorialMovieLv");
                        // int.Parse throws if the constant's first value is not an integer. The
                        // tutorial video icon is removed once the level reaches that value and the
                        // icon is present.
                        if(tutorialMovieLvConst != null
                           && playerStatus.level >= int.Parse( tutorialMovieLvConst.value[0] )
                           && MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.TutorialVideo))
                        {
                            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.TutorialVideo);
                        }

                        //シチュアムービー再生
                        AppMovieSystem.GetInstance().HandleRequest(MovieSystem.Phenomenon.Growth, playerStatus.level);
                        break;
                    case EffectType.Achieve:
                        StartAchieveEff();
                        break;
                    case EffectType.RareDrop:
                        StartRareDropEff();
                        break;
                    case EffectType.DigialCurrency:
                        this.StartDigialCurrencyDropEffect();
                        break;
                }

                // The stock is cleared even when the effect object could not be created, so that
                // request is dropped rather than retried.
                isEffectStock[effNo] = false;
            }
        }
    }

    private void StartLvup()
    {
        StartEffect(EffectType.LvUp, EffectManager.GetLevelupObject(), 4f);
        UISoundManager.PlaySound(UISoundManager.SoundType.LevelUp);
    }
    /// <summary>
    /// Each frame, points the level-up effect's forward opposite the main camera's forward. Update
    /// has already returned if there is no main camera.
    /// </summary>
    private void UpdateLvupEffect()
    {
        if (playingEffObj[(int)EffectType.LvUp] == null)
        {
            return;
        }
        var cameraVector = -UnityEngine.Camera.main.transform.forward;
        playingEffObj[(int)EffectType.LvUp].transform.forward = cameraVector;
    }

    private void StartAchieveEff()
    {
        // The achievement bookmark coroutine starts only when the effect object exists, with a 3.5
        // second delay that falls inside the 4 second effect.
        if (StartEffect(EffectType.Achieve, EffectManager.GetAchieveEffect(), 4f))
        {
            base.StartCoroutine(AchievementManager.m_inst.AchieveBookMarkCreate(3.5f));
        }
    }

    private void StartRareDropEff()
    {
        StartEffect(EffectType.RareDrop, EffectManager.GetRareDrop(), 2f);
        UISoundManager.PlaySound(UISoundManager.SoundType.RareItem);
    }

    private void StartDigialCurrencyDropEffect() {
        StartEffect(EffectType.DigialCurrency, EffectManager.GetDigialCurrencyCoinDrop(), 2f);
        UISoundManager.PlaySound(UISoundManager.SoundType.RareItem);
    }

    /// <summary>
    /// Stores the object first so the slot reflects the attempt, and returns false when no object
    /// was supplied.
    /// </summary>
    private bool StartEffect(EffectType type, GameObject effectObject, float durationTime_s)
    {
        playingEffObj[(int)type] = effectObject;

        if (playingEffObj[(int)type] == null)
        {
            return false;
        }

        // Setting parent keeps the world position, so the prefab's local offset is saved and
        // reapplied: the effect ends up at that offset from the player and then follows the
        // player.
        Vector3 eMP = playingEffObj[(int)type].transform.localPosition;
        playingEffObj[(int)type].transform.parent = gameObject.transform;
        playingEffObj[(int)type].transform.localPosition = eMP;
        // Destroys the object after the given seconds, which frees the slot for the next stocked
        // request. Example: a level-up passes 4, so another level-up effect can start about 4
        // seconds later.
        Destroy(playingEffObj[(int)type], durationTime_s);
        return true;
    }

    #endregion

    #region 移動速度の設定

    public override void SetWalkBaseSpeed(float value)
    {
        base.SetWalkBaseSpeed(value);
    }

    public override void SetRunBaseSpeed(float value)
    {
        base.SetRunBaseSpeed(value);
    }
    #endregion

    protected override void Awake()
    {
        base.Awake();
        // isCancelStart stays true until Update's deferred init clears it just before
        // StartSequential_FPC.
        isCancelStart = true;

        isOwnPC = true;
        // Replaces whatever condition manager the base set up with the player variant that Update
        // uses to adjust stick input and check move restrictions.
        m_condition_manager = new PlayerConditionManager(this);
        var constElement = GlobalResources.instance.constData.Find("CoolTimeAdjustRate");
        if(constElement != null)
        {
            COOLTIME_ADJUST_RATE = float.Parse(constElement.value[0], CultureInfo.InvariantCulture);
        }
        autoGuideController = gameObject.AddComponent<AutoGuidePlayerController>();
    }
    /// <summary>
    /// Runs once from Update's init gate. It publishes inst, creates a fresh PlayerStatus, caches
    /// the camera and makes the sound manager listen from this transform.
    /// </summary>
    private void SequentialAwake()
    {
        inst = this;

        playerStatus = new PlayerStatus();

        playerCamera = GetComponent<PlayerCamera>();

        // SoundManagerの監視基準
        SceneManager.soundManager.audioListenerTransform = transform;
    }

    /// <summary>
    /// Runs right after SequentialAwake. It creates the character controller settings, the
    /// FieldPlayer component, a null avatar, cached scene managers, the default attack, step, jump
    /// and button skills, reset send state, and the skill boost info.
    /// </summary>
    private void SequentialStart()
    {
        charCtrl = GetComponent<CharacterController>();
        // 90 degrees lets the CharacterController walk up any slope short of a wall.
        charCtrl.slopeLimit = 90f;

        fieldPlayer = gameObject.AddComponent<FieldPlayer>();
        fieldPlayer.Init(this);

        ava = new AvatarDisplay();
        SetAvatar(avatargen.GetNullAvatarModel(), ava);

        netManager = SceneManager.netManager;
        fldPlManager = SceneManager.fieldPlayerManager;
        effManager = SceneManager.effectManager;
        portalManager = SceneManager.portalManager;

        var skillItemNo = 1;        //デフォルトスロットに装備しているスキルの初期値
        var skillItemElement = gr.skillItemData.find(skillItemNo); //スキルデータを取得
        defAttackSkill = new SkillInstance();
        defAttackSkill.Init(skillItemElement, 0, 0);

        // Step and jump defaults exist only when skill item data has an entry with that trigger;
        // otherwise DefaultStepSkill and DefaultJumpSkill stay null.
        SkillItemElement step_ele = gr.skillItemData.FindByTriggerType(SkillItemElement.SkillTrigger.STEP);
        if(step_ele != null)
        {
            defStepSkill = new SkillInstance();
            defStepSkill.Init(step_ele, 0, 0);
        }

        SkillItemElement jump_ele = gr.skillItemData.FindByTriggerType(SkillItemElement.SkillTrigger.JUMP);
        if(jump_ele != null)
        {
            defJumpSkill = new SkillInstance();
            defJumpSkill.Init(jump_ele, 0, 0);
        }

        // The length of this array sizes both button arrays, which the SetSkillItem overloads
        // later loop over.
        int[] defaultSkillItemNos = new int[] { 2, 3, 4 };
        int num = defaultSkillItemNos.Length;
        skillButtonSkills = new SkillInstance[num];
        skillButtonSkillItems = new SkillItemElement[num];
        for (int i = 0; i < num; ++i)
        {
            SkillItemElement se = gr.skillItemData.find(defaultSkillItemNos[i]); //スキルデータを取得
            SkillInstance skillInstance = new SkillInstance();
            skillInstance.Init(se, 0, 0);
            skillButtonSkills[i] = skillInstance;
            skillButtonSkillItems[i] = se;
        }

        // Chain log is emptied here; skillChainLogCnt is not reset in this method.
        skillChainLog.Clear();

        m_sent_time = Time.time - 0.5f;
        m_sent_pos = new Vector3(0, -30000, 0);

        // A fresh start is treated as not standing on a portal, so the tutorial portal dialog can
        // open on the first touch.
        isPrePortalHit = false;

        InitSkillBoost();
    }

    private bool b_init = false;

    /// <summary>
    /// Until b_init is set, each frame only checks whether deferred setup may run. Gameplay begins
    /// on the frame after setup.
    /// </summary>
    private void Update()
    {
        if (b_init == false)
        {
            // Waits until the scene's init state allows the local player and shaders are loaded.
            if(!GameSystemBase.isEnableInit(GameSystemBase.sceneInitState.MyPlayer))
            {
                return;
            }

            if (GameSystemBase.shaderLoadFinished == false)
            {
                int _ = avatargen.countGenerated;
                return;
            }

            // SequentialAwake must run before SequentialStart because inst, playerStatus and
            // playerCamera are set there.
            SequentialAwake();
            SequentialStart();

            // Cleared just before StartSequential_FPC so the base start sequence is no longer
            // blocked.
            isCancelStart = false;
            StartSequential_FPC();

            b_init = true;
            // Advances the global scene init state so the next stage of scene setup can proceed.
            GameSystemBase.ProgInitSceneState();

            return;
        }


        // Without a main camera the whole frame is skipped, including effects, common tasks and
        // network sends.
        if (UnityEngine.Camera.main == null)
        {
            return;
        }

        // While jol is set and a weapon is assigned, BoardingUpdate replaces the rest of the
        // frame, including updateCommonTask.
        if (jol == true)
        {
            if (boardingWeapon)
            {
                BoardingUpdate();
                return;
            }
        }

        TouchButtonManager.ButtonRefresh();
        // moveFloor.Update runs here and moveFloor.LateUpdate at the end of updateCommonTask,
        // bracketing this frame's movement.
        moveFloor.Update();

        UpdateSkillBoostList();

        // A dead player skips input and actions but still runs the common tasks at the end of
        // Update.
        if (!isDead)
        {
            if (SceneManager.invalidGamePlay == true)
            {
                //ゲームプレイの無効化中は操作で情報の変更や送信、移動、攻撃スキル操作などを行えないようにする
            }
            else
            {
                // Per-frame input results. The shortcut loop and auto guide fill them, then the
                // action priority chain reads them.
                bool jumpButtonPressed = false;
                bool stepButtonPressed = false;
                SkillInstance touchSkill = null;
                float touchTime = 0f;
                EmotionElement emoTouchEle = null;
                bool reservedTargetingTouch = false;
                float stickH = 0;
                float stickV = 0;
                float stpHourglassAngle = 0;
                int chargeLv = 0;

                // While shortcut registration is open, no input is read: the stick stays zero and
                // no button sets a skill.
                if (!UIManager.inst.isShortcutRegist)
                {
                    // 地面をタップ
                    Vector2 stickVec = m_condition_manager.AdjustInput(TouchButtonManager.GetAnalogData());
                    // The stick has passed through the condition manager before it is used here.
                    stickH = stickVec.x;
                    stickV = stickVec.y;

                    //ショートカットに対する操作
                    for (int i = 0; i < shortcutButtonS.Length; ++i)
                    {
                        // For each shortcut button, Jump and Step act when the button goes On,
                        // Skill and Emotion act on Off, and Attack on a hold or press.
                        // notUseButton blocks all of them.
                        var controller = shortcutButtonS[i];
                        ShortcutKind shortcutKind = controller.kind;
                        bool emention_tap = false;
                        // On button index 3, pad Fire4 with a talkable NPC ahead takes priority: a
                        // running auto guide stops with an error, the player idles and taps the
                        // NPC, and the button's own kind is skipped by continue.
                        if (i == 3 && PadInput.GetButton(PadInput.Axes.Fire4))
                        {
                            if (!isEmotioning && !isSheathMotion && !m_is_taking_screenshot && UGUI.CanvasManager.instance.eventSystem.currentSelectedGameObject == null && !jol)
                            {
                                NPCController otaskNpc = GetTalkNPC();
                                if (otaskNpc != null)
                                {
                                    if (autoGuideController.IsRunning)
                                    {
                                        //NPCをタップしてしまったのでエラー終了
                                        inst.autoGuideController.StopNodeOnError(StringTable.GetStringTable(StringTable.TableData.GAME));
                                    }
                                    DoIdling();
                                    otaskNpc.ExecNPCTap();
                                    emention_tap = true;
                                    continue;
                                }

                            }
                        }
                        switch (shortcutKind)
                        {
                            case ShortcutKind.Jump:
                                if (TouchButtonManager.On(TouchButtonManager.ButtonType.ShortCut1 + i) && controller.notUseButton == false)
                                {
                                    jumpButtonPressed = true;
                                    reservedTargetingTouch = true;
                                }
                                break;
                            // The step button's cool display is refreshed every frame.
                            // reservedStep is set only when a skill is attacking, so the priority
                            // chain can cancel that skill's recovery into a roll.
                            case ShortcutKind.Step:
                                //ステップアイコンの反転表示
                                controller.SetCoolTime(stepCoolStartTime, stepCoolStartTime + stepCoolTime);

                                if (TouchButtonManager.On(TouchButtonManager.ButtonType.ShortCut1 + i) && controller.notUseButton == false)
                                {
                                    stepButtonPressed = true;
                                    reservedStep = skillContoroler.isAttacking();
                                    reservedTargetingTouch = true;
                                }
                                break;
                            case ShortcutKind.SkillBoost:
                                // Usable only from the NONE state. The main UI is hidden until the
                                // use coroutine's callback shows it again.
                                if (skillBoostInfo.state == SKILLBOOST_STATE.NONE && TouchButtonManager.On(TouchButtonManager.ButtonType.ShortCut1 + i) && controller.notUseButton == false)
                                {
                                    UIManager.MainUIVisible = false;
                                    StartCoroutine(SkillBoostExec.UseSkillBoostExec((isok) => { UIManager.MainUIVisible = true; }, null, true));
                                }
                                break;
                            case ShortcutKind.Attack:
                                // Acts when held while not jumping, or just pressed even in the
                                // air. The default attack is chosen only while the controller
                                // reports isPressing and no emotion plays.
                                if ((TouchButtonManager.Press(TouchButtonManager.ButtonType.ShortCut1 + i) && !isJumping)
                                    || TouchButtonManager.On(TouchButtonManager.ButtonType.ShortCut1 + i))
                                {
                                    if (controller.notUseButton == false)
                                    {
                                        if (controller.isPressing && !isEmotioning)
                                        {
                                            touchSkill = defAttackSkill;
                                        }

                                        if(TouchButtonManager.On(TouchButtonManager.ButtonType.ShortCut1 + i))
                                        {
                                            reservedTargetingTouch = true;
                                        }
                                    }
                                }

                                // Releasing attack drops continuous and chain reservations, so
                                // holding attack is what keeps a chain reserved.
                                if (TouchButtonManager.Off(TouchButtonManager.ButtonType.ShortCut1 + i))
                                {
                                    reservedContinuous = false;
                                    reservedChain = false;
                                }
                                break;
                            case ShortcutKind.Skill:
                                if (controller.skillInstance != null)
                                {
                                    // A skill fires on release unless the press was cancelled or
                                    // the skill is unavailable. touchTime is how long it was held,
                                    // which becomes the charge level.
                                    if (TouchButtonManager.Off(TouchButtonManager.ButtonType.ShortCut1 + i) && !controller.pressCancel && !controller.IsUnavailable && controller.notUseButton == false)
                                    {
                                        touchSkill = controller.skillInstance;
                                        touchTime = controller.TouchedTime;
                                        reservedTargetingTouch = true;
                                    }
                                    SkillInstance skillInstance = controller.skillInstance;
                                    // Cool time display is refreshed for every skill button each
                                    // frame, not only the one released.
                                    controller.SetSkillCoolTime(skillInstance.CoolStartTime, skillInstance.CoolEndTime);
                                }
                                break;
                            case ShortcutKind.Emotion:
                                if (TouchButtonManager.Off(TouchButtonManager.ButtonType.ShortCut1 + i) && !controller.pressCancel)
                                {
                                    //スクリーンショットの場合だけは普通の挙動
                                    var screenshot_ele = GlobalResources.instance.constData.Find("ScreenshotEmotionNo");
                                    // int.Parse throws if the ScreenshotEmotionNo constant is not
                                    // an integer. A matching emotion starts a screenshot. Any
                                    // other emotion is queued only when not already emoting;
                                    // during an emotion, the release instead marks
                                    // reservedTargetingTouch, which ends the emotion at the end of
                                    // Update.
                                    if (screenshot_ele != null && controller.emotionElement.emotion_no == int.Parse(screenshot_ele.value[0]))
                                    {
                                        if (!emention_tap)
                                            CommonApi.StartScreenshot(() => { });
                                    }
                                    else if (!isEmotioning)
                                    {
                                            emoTouchEle = controller.emotionElement;
                                    }
                                    else
                                    {
                                        reservedTargetingTouch = true;
                                    }
                                }
                                break;
                        }
                    }

                    // Simulated input applies only when the player chose no skill and no chain is
                    // reserved. Step and jump triggers become button presses; other skills set or
                    // clear the camera target.
                    if (autoGuideController.IsRunning && touchSkill == null && autoGuideController.SimulateInputSkill != null && !reservedChain)
                    {
                        if (autoGuideController.SimulateInputSkill.skillitem.trigger == (byte)SkillItemElement.SkillTrigger.STEP)
                        {
                            stepButtonPressed = true;
                        }
                        else if (autoGuideController.SimulateInputSkill.skillitem.trigger == (byte)SkillItemElement.SkillTrigger.JUMP)
                        {
                            jumpButtonPressed = true;
                        }
                        else
                        {
                            if (autoGuideController.SimulateInputSkillTarget != null && TargetCameraWork.target != autoGuideController.SimulateInputSkillTarget && autoGuideController.SimulateInputSkillTarget.IsMob)
                            {
                                TargetCameraWork.SetTarget(autoGuideController.SimulateInputSkillTarget);
                            }
                            else if (TargetCameraWork.target != null)
                            {
                                TargetCameraWork.TargetInit();
                            }
                            touchSkill = autoGuideController.SimulateInputSkill;
                            // The character is turned only when the skill can take input and
                            // nothing is attacking: toward the simulated direction, else toward
                            // the target, with height ignored.
                            if(touchSkill != null && touchSkill.IsReadyInput && !skillContoroler.isAttacking())
                            {
                                if(autoGuideController.SimulateInputDirection.magnitude > 0)
                                {
                                    Vector3 eMP = transform.position + autoGuideController.SimulateInputDirection;
                                    eMP.y = transform.position.y;
                                    transform.LookAt(eMP);
                                }
                                else if(autoGuideController.SimulateInputSkillTarget != null)
                                {
                                    Vector3 eMP = autoGuideController.SimulateInputSkillTarget.transform.position;
                                    eMP.y = transform.position.y;
                                    transform.LookAt(eMP);
                                }
                            }
                        }
                    }




                    if (touchSkill != null && touchSkill.IsReadyInput)
                    {
                        var skillAdjustStatus = GetSkillAdjustStatus(touchSkill.skillitem.skill_item_no);
                        // Hold time is capped by time since the cool time ended, so holding during
                        // cool time does not charge. Example: held 3 seconds, cool ended 1 second
                        // ago → 1 second counts.
                        float touchTimeAdjust = Math.Min(touchTime, Time.time - touchSkill.CoolEndTime);
                        chargeLv = touchSkill.GetChargeLv(touchTimeAdjust, skillAdjustStatus);

                        // Every accepted press is registered with ShortCutManager before the
                        // attack state decides between reserving and starting.
                        ShortCutManager.m_inst.SkillCoolingAdd(touchSkill);

                        if (skillContoroler.isAttacking())
                        {
                            // Input counts as a reservation only in the Appears or DelayAfterCast
                            // states. The same skill as the last logged one reserves a
                            // continuation only when derivation_type is 1; any other skill is
                            // reserved as the next chain step with its charge level.
                            if (skillContoroler.CheckSkillState(SkillState.Appears) || skillContoroler.CheckSkillState(SkillState.DelayAfterCast))
                            {
                                if(touchSkill == skillChainLog[skillChainLogCnt - 1])
                                {//同じスキルの場合は派生が続く場合のみ予約
                                    if (skillContoroler.UsingSkillElement != null && skillContoroler.UsingSkillElement.derivation_type == 1)
                                    {
                                        reservedContinuous = true;
                                    }
                                }
                                else
                                {//異なるスキルなら無条件で予約
                                    reservedChainSkill = touchSkill;
                                    reservedChain = true;
                                    reservedChainChargeLv = chargeLv;
                                }
                            }
                        }
                        else
                        {
                            // When not attacking, a ground-targeted skill is held in
                            // reservedTargeting. That branch comes before the touch branch in the
                            // priority chain, so the skill waits for a chosen ground point instead
                            // of starting at once.
                            if(touchSkill.GetSkill(chargeLv, actionState) != null && touchSkill.GetSkill(chargeLv, actionState).coordinate_selecting)
                            {//座標指定スキルの場合は使用後にキャンセルを行えるようにしているのでプリインプットスタックから除外
                                reservedChainSkill = touchSkill;
                                reservedTargeting = true;
                                reservedChainChargeLv = chargeLv;
                            }
                        }
                    }

                    // Continuous and chain reservations only mean something during an attack, so
                    // they are dropped as soon as nothing attacks.
                    if (!skillContoroler.isAttacking())
                    {
                        reservedContinuous = false;
                        reservedChain = false;
                    }
                }

                inputDirection = GetInputDirection(stickH, stickV);
                // While the auto guide runs, a real stick push above 0.1 pauses and restarts it;
                // otherwise the guide's simulated direction drives movement.
                if (autoGuideController.IsRunning)
                {
                    if (inputDirection.magnitude > 0.1f)
                    {
                        autoGuideController.PauseAndRestart();
                    }
                    else
                    {
                        inputDirection = autoGuideController.SimulateInputDirection;
                    }
                }

                isGroundedNear = false;

                // 地面の高さを取得
                Vector3 groundPos;
                getGroundPos(out groundPos);
                // When the probed ground point is straight below the player, the height difference
                // is compared with groundNearThreshold directly; otherwise
                // CommonUtilBase.IsGrounded decides.
                if (groundPos.x == transform.position.x && groundPos.z == transform.position.z)
                {
                    if (Mathf.Abs(transform.position.y - groundPos.y) <= groundNearThreshold)
                    {
                        isGroundedNear = true;
                    }
                }
                else
                {
                    isGroundedNear = CommonUtilBase.IsGrounded(transform.position, groundNearThreshold);
                }

                // Actionable means no other action, no emotion unless it may be broken, and not
                // reviving. Standable needs no jump and either real or near ground contact.
                bool isActionable = !isAnyAction() && (!isEmotioning || isEmotionBreakUsable) && !isRreviving;
                bool isStandable = !isJumping && (charCtrl.isGrounded || isGroundedNear);
                bool moreNormally = !isRreviving;

                var useingSkillElement = skillContoroler.UsingSkillElement;
                if (SceneManager.invalidGamePlay == true)
                {


                }
                else
                {//プレイヤーの操作などがnullの場合に掛かるようなアクションブロック
                    // Priority chain: the first matching branch wins, so at most one action starts
                    // per frame. This branch rolls out of a skill's DelayAfterCast once step cool
                    // time has passed, backward when there is no stick. A reserved step that finds
                    // no attack is dropped by the next branch.
                    if (moreNormally && reservedStep && isStandable &&
                        Time.time > stepCoolStartTime + stepCoolTime
                        && skillContoroler.isAttacking() && skillContoroler.CheckSkillState(SkillState.DelayAfterCast))
                    {
                        //使用中のスキルが終了していなくても後隙さえ終了していればステップを行える
                        reservedTargeting = false;
                        reservedStep = false;
                        skillContoroler.StopSkill();
                        StartRolling(inputDirection.magnitude > 0.1 ? inputDirection : GetInputDirection(0, -1));
                        SheatheCancel();
                    }
                    else if (reservedStep && !skillContoroler.isAttacking())
                    {
                        //スキルの使用終了で条件を満たしているかどうかに関わらず予約取消
                        reservedStep = false;
                    }
                    else if(moreNormally && reservedTargeting && !skillContoroler.isAttacking())
                    {
                        //座標指定
                        bool _tgt_pos_selected = false;
                        // The ground-target branch polls each frame until touch input selects a
                        // point. Meanwhile updateCommonTask keeps the player idling.
                        Vector3 _sel_pos = Vector3.zero;

                        TargetingLandByTouch(ref _tgt_pos_selected, ref _sel_pos);

                        if(_tgt_pos_selected)
                        {
                            StartSkill(reservedChainSkill, reservedChainChargeLv, null,
                                _sel_pos, _tgt_pos_selected, Vector3.zero,
                                (pos) => { SendPosToNetwork(pos); });
                            reservedTargeting = false;
                            reservedChainChargeLv = 0;
                        }
                    }
                    else if (moreNormally && reservedCounterSkill)
                    {
                        // A counter restarts from the last logged instance with the derivation id.
                        // A non-null reserved id bypasses StartSkill's duplicate check.
                        StartSkill(skillChainLog[skillChainLogCnt - 1], 0, useingSkillElement.derivation_skill_id);
                        reservedCounterSkill = false;
                        SheatheCancel();
                    }
                    else if (moreNormally && skillContoroler.isAttacking() && skillContoroler.CheckSkillState(SkillState.DelayAfterCast)
                             && useingSkillElement.derivation_type == 2)
                    {
                        // derivation_type 2 chains into the derivation skill automatically once
                        // recovery begins, without any input.
                        StartSkill(skillChainLog[skillChainLogCnt - 1], 0, useingSkillElement.derivation_skill_id);
                        SheatheCancel();
                    }
                    else if (moreNormally && skillContoroler.isAttacking() && skillContoroler.CheckSkillState(SkillState.DelayAfterCast) && reservedContinuous)
                    {
                        // 派生スキル予約
                        StartSkill(skillChainLog[skillChainLogCnt - 1], 0, useingSkillElement.derivation_skill_id);
                        // A continuation reserved by pressing the same skill again fires during
                        // recovery, using the current skill's derivation id.
                        reservedContinuous = false;
                        SheatheCancel();
                    }
                    else if (moreNormally && skillContoroler.isAttacking() && skillContoroler.CheckSkillState(SkillState.DelayAfterCast) && reservedChain)
                    {
                        // 後続スキル予約
                        StartSkill(reservedChainSkill, reservedChainChargeLv, null);
                        // A different skill reserved during the attack starts during recovery with
                        // the charge level captured when it was pressed.
                        reservedChain = false;
                        reservedChainChargeLv = 0;
                        SheatheCancel();
                    }
                    else if (moreNormally && isActionable && interupt_skillS.Count > 0)
                    {
                        //スキル
                        var skill = interupt_skillS[0];
                        // The queued reaction skill is removed before it starts, so it is tried
                        // once even if StartSkill refuses it.
                        interupt_skillS.RemoveAt(0);
                        StartSkill(new SkillInstance(skill), 0, null);
                        SheatheCancel();
                    }
                    else if (moreNormally && isActionable && touchSkill != null && touchSkill.IsReadyInput)
                    {
                        //スキル：同じスキルが使われる場合は反応しない
                        StartSkill(touchSkill, chargeLv, null);
                        // A fresh press when idle. StartSkill refuses an instance already in the
                        // current chain log.
                        SheatheCancel();
                    }
                    else if (moreNormally && isActionable && jumpButtonPressed == true && !isJumping
                             && (isStandable || CommonUtilBase.testFooting(charCtrl.transform.position)))
                    {
                        // Ground jump, also allowed when a footing test under the controller
                        // succeeds though not grounded.
                        StartJump(inputDirection);
                        SheatheCountCancel();
                    }
                    else if(moreNormally && !isAnyActionNotEmotion() && isStandable && emoTouchEle != null)
                    {
                        //アバターセット用
                        var avatar_change_gesture = GlobalResources.instance.constData.Find("AvatarSetIconNumber");
                        // int.Parse throws if the AvatarSetIconNumber constant is not an integer.
                        // The avatar set change starts only when that gesture is used and no set
                        // change is running; the emotion itself still starts.
                        if(avatar_change_gesture != null && emoTouchEle.emotion_no == int.Parse(avatar_change_gesture.value[0]) && waitAvaterSet == false)
                        {
                            StartChangeAvatarSet();
                        }
                        //アクション位置の送信
                        SendMoveObjectPos(emoTouchEle);

                        //エモーションスタート
                        emotion_effect_random_value = UnityEngine.Random.Range(0, int.MaxValue);//エフェクトを表示するかどうか
                        SendStartEmotion(emoTouchEle);
                        SheatheCountCancel();
                    }
                    else if (moreNormally && isActionable && isStandable && stepButtonPressed==true &&
                             Time.time > stepCoolStartTime + stepCoolTime)
                    {
                        // Roll from standing once step cool time has passed.
                        StartRolling(inputDirection);
                        SheatheCancel();
                    }
                    else if (moreNormally && isActionable && isStandable && inputDirection.magnitude > 0.1)
                    {
                        // Stick magnitude above 0.1 walks; DoWalking also checks portals.
                        DoWalking(inputDirection);
                        SheatheCountCancel();
                    }
                    else if (isSheathMotion)
                    {
                        //何もしない
                    }
                    else if (isActionable && isStandable)
                    {
                        // Idles and, when not sheathed, not already counting, not hiding, logged
                        // in and animating, starts the sheathe countdown from now.
                        DoIdling();

                        if (!isSheathe && !isSheatheCount && !isHiding && NetManager.inst.isLogin && charAnimEnable)
                        {
                            SetSheatheCount(Time.time);
                        }
                    }
                    else if (isActionable && isJumping && jumpButtonPressed == true && jumpCount < 1)
                    {
                        // A second jump in the air while jumpCount is below 1.
                        StartJump(inputDirection);
                    }
                    else if (isActionable && isJumping && (stickH != 0 || stickV != 0))
                    {
                        //ジャンプ中の行われた方向入力に対して方向を変更する
                        float sX = transform.position.y;
                        // Turns in the air toward the stick direction while keeping the current
                        // height, so the look does not tilt.
                        var aimPos= transform.position + inputDirection;
                        aimPos.y = sX;
                        transform.LookAt(aimPos);
                    }
                }

                // Any button input during a breakable emotion sends the emotion end.
                if(reservedTargetingTouch == true && isEmotioning == true && emotionEle != null && isEmotionBreakUsable == true)
                {
                    //エモーション中にボタン操作があればエモーション終了処理
                    SendEndEmotion(emotionEle.loopFlag);
                }
            }
        }

        // Looping emotions are resent every emotionUpdateWaitTime seconds, position first.
        if (isEmotioning && emotionEle != null && emotionEle.loopFlag && emotionIdlingResTime < Time.time)
        {
            //一定時間ごとにエモーションはリクエストを送る
            SendPosToNetwork(transform.position);
            SendStartEmotion(emotionEle);
        }

        // Runs for dead and alive players alike: common state upkeep, queued effects, level-up
        // billboard, avatar task, animation enable.
        updateCommonTask();
        UpdateBuildEffectTask();
        UpdateLvupEffect();
        UpdateSetAvatarTask();
        UpdateAnimationEnable();
        // Walking sends a predicted position ahead of the player at most once per
        // moveSendInterval: one input direction ahead, or twice that when walking started this
        // frame. Example: direction (0,0,1) → pos + (0,0,1), or + (0,0,2) on the first walking
        // frame.
        if (walkThisFrame && Time.time - m_sent_time > NetManager.moveSendInterval)
        {
            var stepLength = walkLastFrame ? inputDirection : inputDirection * 2;
            SendPosToNetwork(transform.position + stepLength);
        }

        walkLastFrame = walkThisFrame;
        walkThisFrame = false;
    }

    /// <summary>
    /// Seconds between resends of a looping emotion.
    /// </summary>
    private float emotionUpdateWaitTime = 10f;

    protected override void updateCommonTask()
    {
        base.updateCommonTask();

        // Once no skill is attacking, the chain is over, so the log and its counter reset
        // together.
        if (!skillContoroler.isAttacking())
        {
            skillChainLog.Clear();
            skillChainLogCnt = 0;
        }

        if (SceneManager.invalidGamePlay || IsDead)
        {
            selTgtPlayer = null;
        }
        else if (selTgtPlayer != null)
        {
            // Squared distance against squared reach, avoiding a square root.
            if ((transform.position - selTgtPlayer.transform.position).sqrMagnitude > targetingMaxDist * targetingMaxDist)
            {
                selTgtPlayer = null;
            }
            else if(selTgtPlayer.playerType == GameConstants.PlayerType.OfflinePlayer || selTgtPlayer.playerType == GameConstants.PlayerType.DummyPlayer  )
            {
                // Only offline and dummy targets get this death check here.
                if (selTgtPlayer.FieldPlayerCtrl.IsDead == true)
                {
                    selTgtPlayer = null;
                }
            }
        }

        // The else ties the two timers together: revival finishing is only checked when the dead
        // wait did not just end.
        if (isDead && deadLogoutWaiting && deadRemTime <= Time.time)
        {
            deadLogoutWaiting = false;
        }
        else if (isRreviving && deadRemTime <= Time.time)
        {
            isRreviving = false;
        }
        // While a ground target is being chosen, the player is held idle every frame.
        if (reservedTargeting)
        {
            DoIdling();
        }

        moveFloor.LateUpdate();
    }

    public void TapPanel(Vector2 screenPos)
    {
        // Tapping is ignored while gameplay is disabled, while dead, while attacking, or while jol
        // is set.
        if (!SceneManager.invalidGamePlay && !IsDead && !IsAttacking() && !jol)
        {
            const float CLICK_PRECISION_RAD = 0.3f;
            // Picks a field player near the screen point within targetingMaxDist, using a 0.3
            // precision value and the NPC and event-staff predicates below.
            FieldPlayer fPlayer = fldPlManager.GetFieldPlayerByScreenPosition(screenPos, targetingMaxDist, CLICK_PRECISION_RAD, EnableTouchNPCPredicate, EnableTouchOPCPredicate);
            if (fPlayer != null)
            {
                if(autoGuideController.IsRunning)
                {
                    inst.autoGuideController.StopNodeOnError(StringTable.GetStringTable(StringTable.TableData.GAME));
                }

                if ((!isEmotioning) && !isSheathMotion)
                    DoIdling();
                // NPCs run their tap. Other players act only if they are event staff with an entry
                // shown at the current server time and allowed for the locale. That path disables
                // gameplay unless the staff entry receives damage, hides the main UI, and runs the
                // NPC function task.
                if (fPlayer.playerType == GameConstants.PlayerType.Npc)
                {
                    fPlayer.gameObject.GetComponent<NPCController>().ExecNPCTap();
                }
                else if (fPlayer.playerType == GameConstants.PlayerType.Opc)
                {
                    var npc_ele = SceneManager.fieldPlayerManager.GetEventStaffNPC(fPlayer.playerNo);
                    if (npc_ele != null && npc_ele.CheckDispTime(SceneManager.serverTimeManager.SeverTime) && npc_ele.isPermitLocale)
                    {
                        SceneManager.invalidGamePlay = !npc_ele.receive_damage;
                        UIManager.MainUIVisible = false;
                        CommonUtilBase.StartCoroutine(NPCController.ExecNPCFunctionTask(npc_ele, 0, this));
                    }
                }

                // Tap state is reset only after a player was hit; a miss leaves it for other
                // handlers.
                TapManager.Reset();
            }
        }
    }

    bool EnableTouchNPCPredicate(FieldPlayerController gObj)
    {
        // The cast assumes only NPCController instances reach this predicate; any other type would
        // throw InvalidCastException.
        NPCController controller = (NPCController)gObj;
        return controller.IsForceDisp;
    }

    bool EnableTouchOPCPredicate(FieldPlayerController gObj)
    {
        // Non-staff players are never tappable. Staff need an entry that is displayed at the
        // current server time and permitted for the locale, the same checks TapPanel repeats.
        if (gObj.EventstaffType == GameConstants.PlayerEventStaffType.NONE)
        {//イベントスタッフでない場合は対象外
            return false;
        }

        var npc_ele = SceneManager.fieldPlayerManager.GetEventStaffNPC(gObj.fieldPlayer.playerNo);
        return (npc_ele != null && npc_ele.CheckDispTime(SceneManager.serverTimeManager.SeverTime) && npc_ele.isPermitLocale);
    }

    void TargetingLandByTouch(ref bool tgtPosSelected, ref Vector3 selectedPosition)
    {
        // The reach around the player is the adjustment_length of the reserved skill at its
        // reserved charge level.
        CommonUtil.TargetingLandByTouch(ref tgtPosSelected, ref selectedPosition, transform.position, reservedChainSkill.GetSkill(reservedChainChargeLv, actionState).adjustment_length);
    }

    public override void Kill()
    {
        // The parameterless override always plays the non-downed death.
        Kill(false);
    }

    public void Kill(bool isDowned)
    {
        isDead = true;
        deadLogoutWaiting = true;
        // deadLogoutWaiting stays set until deadAnimTime seconds from now, checked in the common
        // tasks.
        deadRemTime = Time.time + deadAnimTime;

        SysmotionElement sysDead = gr.sysMotionData.findElem((byte)ava.sex_no, equip_weapon_category, dual_weapon_type, "dead");
        string deadName = sysDead != null ? sysDead.motion_name : null;
        SysmotionElement sysDeadDown = gr.sysMotionData.findElem((byte)ava.sex_no, equip_weapon_category, dual_weapon_type, "deaddown");
        string deadDownName = sysDeadDown != null ? sysDeadDown.motion_name : null;

        // Not downed: cross-fades into the dead motion and queues the down-loop after it. Downed:
        // plays the down-loop directly. A motion missing from the animation is skipped.
        if (isDowned == false)
        {
            if (charAnim[deadName] != null)
            {
                AnimCrossFadeWrapper(sysDead, 0.3f);
            }
            if (charAnim[deadDownName] != null)
            {
                charAnim.CrossFadeQueued(deadDownName, 0.3f, QueueMode.CompleteOthers);
            }
        }
        else
        {
            if (charAnim[deadDownName] != null)
            {
                AnimPlayWrapper(sysDeadDown);
            }
        }
        // Movement and jump count are zeroed so nothing carries over into revival, and conditions
        // go back to normal display.
        moveDirection = Vector3.zero;
        jumpCount = 0;
        SheatheCountCancel();
        m_condition_manager.StartNormal(overheadPanel);
    }

    public void SetHpRate(int nowHP, int maxHP)
    {
        // Negative values are clamped to 0. The percentage is truncated: 37 of 120 gives 30.
        nowHP = Mathf.Max(nowHP, 0);
        maxHP = Mathf.Max(maxHP, 0);
        stHpRate = (int)((nowHP / (float)maxHP) * 100);
        overheadPanel.lifebar.UpdateHpRate();
    }

    public void Revival(bool isEffectOn)
    {
        // isRreviving blocks normal actions through moreNormally until deadRemTime, set below to
        // the end of the revival motion.
        isRreviving = true;
        isDead = false;
        deadLogoutWaiting = false;

        skillContoroler.StopSkill();

        SysmotionElement sysRevival = gr.sysMotionData.findElem((byte)ava.sex_no, rightAvatarWeaponType, dualAvatarWeaponType, "revival");
        string revivalName = sysRevival != null ? sysRevival.motion_name : null;
        // Defaults to 1 second when the revival clip is missing. The revival and the queued
        // standby play only when the clip exists.
        float revivalLength = 1.0f;
        AnimationClip clip = charAnim.GetClip(revivalName);
        if (clip != null)
        {
            revivalLength = clip.length;
            AnimCrossFadeWrapper(sysRevival, 0.3f);
            charAnim.CrossFadeQueued(gr.sysMotionData.findMotionID((byte)ava.sex_no, rightAvatarWeaponType, dualAvatarWeaponType, "standby"), 0.3f, QueueMode.CompleteOthers);
        }


        // In defense mode the damage-cancel window is the revival length plus 5 seconds.
        if (DefenseController.instance)
        {
            NetManager.inst.SpecifiedSecondDamageAnnul(revivalLength + 5);
        }
        else
        {
            NetManager.inst.SpecifiedSecondDamageAnnul(revivalLength + TALK_NPC_RADIUS);//ディフェンス以外は従来通りの処理
        }

        // Effect and sound are optional; the effect object is destroyed after 3 seconds.
        if (isEffectOn == true)
        {
            GameObject tmpEffObj = EffectManager.GetRevivalEffectObject();
            if (tmpEffObj != null)
            {
                tmpEffObj.transform.position = transform.position;
                Destroy(tmpEffObj, 3);
            }
            SceneManager.soundManager.AddSound("Sound/023_EFFECT_RECOVERY", transform.position, 0, false);
        }

        deadRemTime = Time.time + revivalLength;
        // Refreshes the overhead HP bar from the current status.
        SetHpRate(playerStatus.hp, playerStatus.maxHp);
    }

    public void Revival()
    {
        // 通常フィールド以外は演出をスキップ
        FieldElement fdEle = GlobalResources.instance.fieldData.find(NetManager.inst.channelFieldNo);
        // In fields whose type is not Mob, revival only stops the current skill. Mob fields, and
        // fields with no data, play the revival motion without the effect.
        if (fdEle != null && fdEle.field_type != FieldType.Mob)
        {
            skillContoroler.StopSkill();
        }
        else
        {
            Revival(false);
        }
    }


    /// <summary>
    /// The static form takes raw axes. The instance form below reads the stick through the
    /// condition manager first, and StartSkill uses it.
    /// </summary>
    private static Vector3 GetInputDirection(float inputH, float inputV)
    {
        return CommonUtilBase.GetInputDirection(inputH, inputV);
    }

    private Vector3 GetInputDirection()
    {
        Vector2 stickVec = m_condition_manager.AdjustInput(TouchButtonManager.GetAnalogData());
        return CommonUtilBase.GetInputDirection(stickVec.x, stickVec.y);
    }

    public static void AddAnimationClip(SkillMotionElement skillMotionElement, Animation charAnim, bool _b_is_pc)
    {
        // Null elements are ignored; otherwise the adjustment, casting and invoke motions are each
        // registered.
        if(skillMotionElement == null)
        {
            return;
        }

        AddAnimationClip(skillMotionElement.adjustment_motion, charAnim, _b_is_pc);
        AddAnimationClip(skillMotionElement.spellcasting_motion, charAnim, _b_is_pc);
        AddAnimationClip(skillMotionElement.invoke_motion, charAnim, _b_is_pc);
    }

    //プレイヤーの場合は_bはresource load
    public static void AddAnimationClip(MotionElement me, Animation charAnim, bool _b_is_resource_sync)
    {
        // Clips are cached by name in motionAnimClip, so a motion loaded once can be added to
        // other Animation components without loading again.
        if (me != null && charAnim != null)
        {
            GlobalResources gr = GlobalResources.instance;
            if (gr.motionAnimClip.ContainsKey(me.mot_anim_name))
            {
                charAnim.AddClip(gr.motionAnimClip[me.mot_anim_name], me.mot_anim_name);
            }
            else
            {
                // On a cache miss the motion bundle is requested. The callback skips objects that
                // are missing or already cached, pulls the clip named after the asset path, adds
                // it to charAnim if still alive, and caches it.
                GameObject tmpliPrefab = null;
                tmpliPrefab = AssetBundleManager.LoadResourceCR(CommonUtilBase.GetMotionAssetBundlePath(me.prefab_path_anim_name), AssetBundleManager.UnloadTiming.FewSecondsLater, (_obj) =>
                 {
                     if (!_obj)
                     {
                         return;
                     }

                     GameObject tmp_obj = _obj as GameObject;

                     if (tmp_obj != null)
                     {
                         if (gr.motionAnimClip.ContainsKey(me.mot_anim_name) == true)
                         {
                             return;
                         }

                         AnimationClip tmpAnimClip = tmp_obj.GetComponent<Animation>().GetClip(CommonUtilBase.GetAnimationClipNameByAssetPath(me.prefab_path_anim_name));

                         if (tmpAnimClip == null)
                         {
                             return;
                         }

                         if (charAnim != null)
                         {
                             charAnim.AddClip(tmpAnimClip, me.mot_anim_name);
                         }

                         gr.motionAnimClip.Add(me.mot_anim_name, tmpAnimClip);
                     }
                 }) as GameObject;
                // When the loader returns the object directly and the caller asked for that path,
                // the clip is added and cached right away instead of waiting for the callback.
                if (tmpliPrefab != null && _b_is_resource_sync == true)
                {
                    //プレイヤーの場合の処理
                    AnimationClip tmpAnimClip = tmpliPrefab.GetComponent<Animation>().GetClip(CommonUtilBase.GetAnimationClipNameByAssetPath(me.prefab_path_anim_name));

                    if (charAnim != null)
                    {
                        charAnim.AddClip(tmpAnimClip, me.mot_anim_name);
                    }

                    gr.motionAnimClip.Add(me.mot_anim_name, tmpAnimClip);
                }

            }
        }
    }

    /// <summary>
    /// Scans every collision group's hit history and keeps the player with the latest hitLastTime.
    /// The first entry is taken unconditionally; the result is null when nothing was hit.
    /// </summary>
    public FieldPlayerController GetLastDamagedTarget()
    {
        FieldPlayerController target = null;
        float hitTime = 0.0f;

        foreach (var atkColGroup in attackCollisionManager.atkColGroupList)
        {
            foreach (AttackCollisionGroupInstance.HitInfo hitInfo in atkColGroup.hitHistry)
            {
                if (target == null || (hitInfo.hitLastTime > hitTime && target) )
                {
                    hitTime = hitInfo.hitLastTime;
                    target = hitInfo.player;
                }
            }
        }

        return target;
    }

    protected override bool AdjustVelocity(ref Vector3 vel)
    {
        // The base player adjustment runs first. The pushes below add to its result, and any push
        // makes the return true.
        bool is_adjust = this.AdjustVelocity_PC(ref vel);
        Vector3 pos = transform.position + vel;
        // The probe point sits at the model's height. The test cylinder is three times the
        // collision height, so height differences rarely hide an overlap.
        pos.y += viewModelTrans.position.y - transform.position.y;
        float height = colisionHeight * 3;
        //WVW時に味方が座っている場合は障害物とみなす
        if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo) == true
            && SceneManager.mobManager != null)
        {
            // In WvW, living same-team units whose WvW info does not allow passing block movement;
            // others are skipped.
            foreach (FieldPlayerController mo in SceneManager.mobManager)
            {
                if (mo.fieldPlayer.teamType != fieldPlayer.teamType || mo.IsDead == true || mo.WvWObjectInfo == null || mo.WvWObjectInfo.passFlg == true)
                {
                    continue;
                }
                foreach (Cylinder damage_arice in mo.damage_areaS)
                {
                    bool isHit = damage_arice.isHit(pos, colisionRadius, height);

                    if (isHit)
                    {
                        // キャラクター同士が移動時に重なる場合接触範囲を離す方向へ移動する
                        Vector3 adjustToCenter = (transform.position - damage_arice.Center);
                        adjustToCenter.y = 0;
                        // Pushes horizontally out of the cylinder by the overlap. Example: radius
                        // 1, own radius 0.5, centre distance 1.2 → moves 0.3 away. pos is
                        // recomputed so later cylinders test the adjusted point.
                        float offset = damage_arice.Radius + colisionRadius - adjustToCenter.magnitude;
                        adjustToCenter = adjustToCenter.normalized * offset;
                        vel += adjustToCenter;
                        pos = transform.position + vel;
                        is_adjust = true;
                    }
                }
            }
        }
        //プレイヤーキャラ
        if (SceneManager.opcManager != null)
        {
            // Short-circuit order matters: UsingSkillElement is only read while attacking. A skill
            // that ignores user collision passes through other players.
            if (!IsAttacking() || !UsingSkillElement().ignore_user_collision)
            {
                foreach (FieldPlayerController opc in SceneManager.opcManager)
                {
                    //自分と同チームは判定しない(WVW用)
                    if (opc.fieldPlayer.teamType == fieldPlayer.teamType || opc.IsDead == true || opc.damage_areaS.Length <= 2)
                    {
                        continue;
                    }

                    // Only players of another team, alive and with more than two damage areas, are
                    // pushed against, using the same overlap push as above.
                    foreach (Cylinder damage_arice in opc.damage_areaS)
                    {
                        bool isHit = damage_arice.isHit(pos, colisionRadius, height);

                        if (isHit)
                        {
                            // キャラクター同士が移動時に重なる場合接触範囲を離す方向へ移動する
                            Vector3 adjustToCenter = (transform.position - damage_arice.Center);
                            adjustToCenter.y = 0;
                            float offset = damage_arice.Radius + colisionRadius - adjustToCenter.magnitude;
                            adjustToCenter = adjustToCenter.normalized * offset;
                            vel += adjustToCenter;
                            pos = transform.position + vel;
                            is_adjust = true;
                        }
                    }
                }
            }
        }
        return is_adjust;
    }

    private void SendPosToNetwork(Vector3 pos)
    {
        // Records what and when was sent. DoIdling, Update's walk prediction and BoardingUpdate
        // throttle against these.
        m_sent_pos = pos;
        m_sent_time = Time.time;
        netManager.SendMove(m_sent_pos, transform.rotation.eulerAngles);
    }

    public bool HasSkillCost(SkillElement tSkill)
    {
        if (tSkill == null)
        {
            return false;
        }

        bool result = false;
        // SP equal to the computed cost is enough; null skills never pass.
        int consume = CalcSkillCost(tSkill.consume_skill_point);

        if(consume <= playerStatus.sp)
        {
            result = true;
        }

        return result;
    }

    public bool UseSkillCost(SkillElement tSkill)
    {
        if (HasSkillCost(tSkill))
        {
            int consume = CalcSkillCost(tSkill.consume_skill_point);
            // Deducts locally only when affordable. StartSkill checks the cost but does not call
            // this.
            playerStatus.sp -= consume;
            return true;
        }

        return false;
    }

    bool StartSkill(SkillInstance inputSkillInst, int chargeLv, string reservedSkillId)
    {
        // No target position; the position update goes out through the given closure once the
        // skill has started.
        return StartSkill(inputSkillInst, chargeLv, reservedSkillId,
                          null, false, Vector3.zero,
                          (pos) => { SendPosToNetwork(pos); }); // Networkへのアクセスはクロージャ経由とする
    }

    bool BoardingStartSkill(SkillInstance inputSkillInst, int chargeLv, string reservedSkillId, Vector3 skillDirection, Vector3 firePos)
    {
        // The muzzle position is passed as an already selected target point, and the closure sends
        // the weapon rotation along with the position.
        return StartSkill(inputSkillInst, chargeLv, reservedSkillId,
            firePos, true, skillDirection,
            (pos) => { SendBoardingNetWork(pos, boardingWeapon.rotate); });
    }

    bool StartSkill(SkillInstance inputSkillInst, int chargeLv, string reservedSkillId,
        System.Nullable<Vector3> targetPos, bool tgtPosSelected, Vector3 skillDirection,
        System.Action<Vector3> sendPosPacket)
    {
        SkillElement tSkill;
        // A reserved id (counter, derivation) looks the skill up for the current weapons.
        // Otherwise the instance chooses by charge level and action state, and a null result
        // refuses the start.
        if (reservedSkillId != null)
        {//予約IDが指定された場合は、そのスキルを使用する
            tSkill = gr.skillData.find(reservedSkillId, equip_weapon_category, left_weapon_type);
        }
        else
        {//予約IDが指定されていない場合は、スキルスロットから選択する
            tSkill = inputSkillInst.GetSkill(chargeLv, actionState);
        }
        if (tSkill == null)
        {
            return false;
        }

        // Within one chain the same instance cannot start twice unless stepping, waiting to land,
        // or continuing through a reserved id. Example: A is logged, so tapping A again returns
        // false while tapping B starts.
        if (!isStepping && !isLandingWaiting && reservedSkillId == null && inputSkillInst != null)
        {//ステップモーション中、着地モーション中、派生スキルの待機予約中など、一時的なスキル待機中でない場合は使用スキル同名の場合は使用しない
            for (int i = 0; i < skillChainLogCnt; ++i)
            {
                if (skillChainLog[i] == inputSkillInst)
                {
                    return false;
                }
            }
        }


        //消費SPが足りていない場合は発動しない
        if (HasSkillCost(tSkill) == false)
        {
            return false;
        }

        // Auto adjust needs the target camera work enabled and movement unrestricted. Outside an
        // attack and without a running guide, the character faces the stick direction, or the
        // camera's forward when the stick is idle, with height ignored.
        if (useAutoAdjust && !skillContoroler.isAttacking() && (autoGuideController.IsRunning == false))
        {
            Vector3 inputDirection = GetInputDirection(); //丸ボタンからの入力
            Vector3 vec = inputDirection.magnitude > 0.1f ? inputDirection : (UnityEngine.Camera.main.transform.rotation * Vector3.forward);

            float lookAtY = transform.position.y;
            Vector3 lookAt = transform.position + vec;
            lookAt.y = lookAtY;
            transform.LookAt(lookAt);
        }

        SkillAdjustStatus? skillAdjustStatus = GetSkillAdjustStatus(inputSkillInst.skillitem.skill_item_no); // スキル調整

        // The server is told how the skill started: PreReserve for reserved ids, ChainType when
        // the log already has entries, TouchType for a fresh start.
        byte executeType;
        if (reservedSkillId != null)
        {
            executeType = (byte)TYPE_GROUP.SkillExecuteType.PreReserve;
        }
        else if (skillChainLogCnt > 0)
        {
            executeType = (byte)TYPE_GROUP.SkillExecuteType.ChainType;
        }
        else
        {
            executeType = (byte)TYPE_GROUP.SkillExecuteType.TouchType;
        }

        skillContoroler.SetUsingSkillItemNo(inputSkillInst.SkillItemNo);

        #region 黒フェードの開始

        // Fade, zoom and shake start before skillContoroler.StartSkill, so they play even if the
        // controller refuses the skill.
        if (tSkill.black_out_time > 0)
        {
            PlayerCamera.inst.CallFade(tSkill.black_out_time);
        }

        #endregion

        #region カメラ演出の開始

        if (tSkill.camera_zoom_id != 0)
        {
            PlayerCamera.inst.CallZoom(GlobalResources.instance.cameraZoomData.find(tSkill.camera_zoom_id));
        }

        if (tSkill.camera_shake_id != 0)
        {
            PlayerCamera.inst.CallShake(GlobalResources.instance.cameraShakeData.find(tSkill.camera_shake_id));
        }

        #endregion

        bool flag = false;
        // The overload with a position is used for ground targets and boarding fire; otherwise the
        // controller decides where the skill goes.
        if (targetPos.HasValue)
        {//座標を与えられた場合は、座標を指定して実行
            flag = skillContoroler.StartSkill(tSkill, executeType, targetPos.Value, skillAdjustStatus, tgtPosSelected, skillDirection);
        }
        else
        {//座標が与えられない場合は実行
            flag = skillContoroler.StartSkill(tSkill, executeType, skillAdjustStatus, skillDirection);
        }

        if (flag)
        {
            // Position goes to the server only after the controller accepted the skill.
            sendPosPacket(transform.position);

            if (inputSkillInst != null)
            {
                // ログに追加
                skillChainLog.Add(inputSkillInst);
                // The counter moves in step with the log, keeping skillChainLogCnt - 1 the latest
                // entry.
                skillChainLogCnt++;

                SkillMotionElement skillMotion = tSkill.get_skill_motion_by_weapon(equip_weapon_category, dual_weapon_type);
                float skillMotionCoolTime = skillMotion != null ? skillMotion.cool_time : 0f; // モーションに対するクールタイム

                // クールタイムが 0 ではない、両手武器以外のスキルは、
                // クールタイム調整の対象
                float coolTime = Mathf.Max(0, tSkill.cool_time + skillMotionCoolTime);
                // Base plus motion cool time, floored at 0, is scaled by COOLTIME_ADJUST_RATE
                // unless it is zero, the weapon is two-handed, or the skill is on the exclusion
                // list.
                if (coolTime != 0 &&
                    !ItemUtil.IsTwoHandWeapon(equip_weapon_category) &&
                    !gr.skillCoolTimeReduceExcludeData.IsExcludeSkill(inputSkillInst.skillitem.skill_item_no))
                {
                    coolTime = coolTime * COOLTIME_ADJUST_RATE;
                }

                // バフによる動作隙短縮
                float debuffSpeed = 0f;
                BuffExElement buffInfo = null;
                // During a boost, a recast-reduction buff subtracts its effect_value seconds; a
                // zero value leaves the reduction at 0.
                if (CheckSkillBoostBuff(buff => buffInfo = buff, inputSkillInst.SkillItemNo, BuffExElement.BuffExEffectType.DECREASE_SKILL_RECAST_TIME))
                {
                    debuffSpeed = (buffInfo.effect_value == 0) ? debuffSpeed : buffInfo.effect_value;
                }

                float calcCoolSpeed = coolSpeed + (skillAdjustStatus.HasValue ? skillAdjustStatus.Value.coolSpeed : 0);
                // Remaining cool time = (cool + cast − buff) / (coolSpeed + adjust coolSpeed),
                // floored at 0. Example: cool 6, cast 1, buff 1, speed 1.2 → 5 seconds.
                float remTime = (coolTime + tSkill.spellcasting_time - debuffSpeed) / calcCoolSpeed;
                remTime = (remTime > 0) ? remTime : 0;

                inputSkillInst.StartCoolTimeCount(remTime);

                // Only skills with the PartsSet trigger go on to cycle the equip set.
                StartChangeEquipSet(inputSkillInst);
            }
        }

        return flag;
    }

    public override void StartJump(Vector3 inputDirection)
    {
        // A running sheathe motion is cancelled before the base jump sets moveDirection.
        if (isSheathMotion)
        {
            SheatheCancel();
        }

        base.StartJump(inputDirection);

        if (netManager != null)
        {
            // The position is sent before the jump packet, which carries the horizontal move
            // direction and the current position.
            SendPosToNetwork(transform.position);
            netManager.SendJump(moveDirection.x, moveDirection.z, 
            transform.position.x, transform.position.y, transform.position.z);
        }

        SceneManager.soundManager.AddSound("Sound/050_SYS_Jump", transform.position, 0, false);
    }
    public override void DoIdling()
    {
        base.DoIdling();

        // On a moving floor the position is resent once per moveSendInterval even without input;
        // elsewhere it is sent when it differs from the last one sent, and also after a longer
        // idle period.
        if (moveFloor.onMoveFloor)
        {
            if (Time.time - m_sent_time > NetManager.moveSendInterval)
            {
                SendPosToNetwork(transform.position);
            }
        }
        else if (m_sent_pos != transform.position || Time.time - m_sent_time > TALK_NPC_DISTANCE)
        {
            SendPosToNetwork(transform.position);
        }
    }
    /// <summary>
    /// Whether the previous CheckPortal found a portal. TutorialPortalTask exits at once when it is
    /// set, so staying on the portal does not reopen the dialog.
    /// </summary>
    bool isPrePortalHit;
    /// <summary>
    /// Runs only from DoWalking while gameplay is enabled. A portal touched within
    /// portalTouchWaitTime of the last touch is ignored.
    /// </summary>
    private void CheckPortal()
    {
        PortalController tmpPortalCtrl = portalManager.GetCollidedPortal(transform.position);

        if (tmpPortalCtrl != null && Time.time > portalTouchStartTime + portalTouchWaitTime)
        {
            // A hunting auto guide with simulated input walks over portals. A running guide
            // without simulated input is stopped with an error.
            if(autoGuideController.IsRunning && autoGuideController.CurrentAutoType == AutoGuidePlayerController.AutoType.Hunt && autoGuideController.HasSimulateInput)
            {
                return;
            }
            if (autoGuideController.IsRunning && !autoGuideController.HasSimulateInput)
            {
                //移動してしまったのでエラー終了
                inst.autoGuideController.StopNodeOnError(StringTable.GetStringTable(StringTable.TableData.GAME));
            }

            if (tmpPortalCtrl.portalType == PortalController.PortalType.NORMAL || tmpPortalCtrl.portalType == PortalController.PortalType.CHALLENGE)
            {
                // During a tutorial every normal portal opens the abort dialog instead of moving.
                if (TutorialManager.inst != null)
                {
                    StartCoroutine(TutorialPortalTask());
                }
                else
                {
                    // Freezes gameplay and idles only when the portal leads to another field.
                    if (tmpPortalCtrl.toFieldNo > 0)
                    {//よわい判定：マップが異なるときのみ
                        SceneManager.invalidGamePlay = true;
                        DoIdling(); //最後の移動情報からマップジャンプ時アニメーションが移動アニメーションだった不具合の修正
                    }

                    // The wait timer restarts here only for same-field portals with no guide
                    // running.
                    if (tmpPortalCtrl.toFieldNo == 0 && !autoGuideController.IsRunning)
                    {//パスワード入力が行われる場合はタッチディレイを挟む必要がないため、負荷低減のために経過時間の適用は１フレームだけ行う
                        portalTouchStartTime = Time.time;
                    }

                    Vector3 ptl_pos = tmpPortalCtrl.transform.position;

                    // Touching the lobby portal from the user raid reception map goes to the
                    // reception map instead.
                    if(UserRaidUtil.isUserRaidReceptionMap() && tmpPortalCtrl.toFieldNo == FieldSpecialInfo.SystemFieldLoby.fieldId )
                    {//ミッション受付中にロビーのポータルにふれた場合ユーザーレイドの受付マップへ飛ぶ。演出の関係。
                        UserRaidUtil.ChangeMapUserRaidReception();
                    }
                    else if (tmpPortalCtrl.sendPosition != null)
                    {
                        Vector3 sendPosition = (Vector3)tmpPortalCtrl.sendPosition;
                        GameCommandApi.RequestCommand("mapchange",
                            tmpPortalCtrl.toFieldNo, sendPosition.x, sendPosition.y, sendPosition.z, 0);
                    }
                    else
                    {
                        /*
                         * 同一ユーザーが使用するパスワード入力済みの限定クエストの場合は、
                         * パスワード入力情報を送信する
                         */
                        int password = 0;
                        // Password and entry id are read from PlayerPrefs keyed by player number
                        // only when leaving the reception field for the lobby; otherwise both stay
                        // 0.
                        int entry_id = 0;
                        if (NetManager.inst.channelFieldNo == FieldSpecialInfo.SystemFieldQueDunReception.fieldId
                        && tmpPortalCtrl.toFieldNo == FieldSpecialInfo.SystemFieldLoby.fieldId)
                        {
                            password = PlayerPrefs.GetInt("QueDunTransfer-" + NetManager.inst.mainPlayer.playerNo);
                            entry_id = PlayerPrefs.GetInt("QueDunTransferEnt-" + NetManager.inst.mainPlayer.playerNo);
                        }
                        this.netManager.SendPacket(new PortalTouchRequestPacket(ptl_pos.x, ptl_pos.y, ptl_pos.z, password,entry_id));
                    }
                }
            }
            else if (tmpPortalCtrl.portalType == PortalController.PortalType.EVOLUTION)
            {
                // Evolution portals use the field entrance row for position and angle when it
                // exists, or just the field number otherwise.
                if (tmpPortalCtrl.toFieldNo > 0)
                {//よわい判定：マップが異なるときのみ
                    SceneManager.invalidGamePlay = true;
                    DoIdling(); //最後の移動情報からマップジャンプ時アニメーションが移動アニメーションだった不具合の修正
                }

                // The wait timer restarts for this portal type on every touch.
                portalTouchStartTime = Time.time; //エリアジャンプ石（中継地点ではない）に乗った場合だけタッチディレイを挟む。

                FieldEntranceElement fieldEntranceData = GlobalResources.instance.fieldEntranceData.find(tmpPortalCtrl.toFieldNo, (byte)tmpPortalCtrl.toEntransNo);

                if (fieldEntranceData != null)
                {
                    //マップ移動時にダンプバックを送信する情報にする場合はtrueにする
                    NetManager.inst.isDumpSubbag = true;

                    GameCommandApi.RequestCommand("mapchange",
                        fieldEntranceData.field_no, fieldEntranceData.position_x, fieldEntranceData.position_y, fieldEntranceData.position_z, fieldEntranceData.angle);
                }
                else
                {
                    GameCommandApi.RequestCommand("mapchange",
                        tmpPortalCtrl.toFieldNo);
                }
                // Gameplay is enabled again right after the map change request is issued.
                SceneManager.invalidGamePlay = false;
            }
            else if (tmpPortalCtrl.portalType == PortalController.PortalType.QUEST_MAP)
            {
                if (tmpPortalCtrl.toFieldNo > 0)
                {//よわい判定：マップが異なるときのみ
                    SceneManager.invalidGamePlay = true;
                    DoIdling(); //最後の移動情報からマップジャンプ時アニメーションが移動アニメーションだった不具合の修正
                }
                portalTouchStartTime = Time.time; //エリアジャンプ石（中継地点ではない）に乗った場合だけタッチディレイを挟む。

                var fieldEleData = GlobalResources.instance.fieldEntranceData.find(tmpPortalCtrl.toFieldNo, (byte)tmpPortalCtrl.toEntransNo);
                if (fieldEleData != null)
                {
                    GameCommandApi.RequestCommand("mapchange",
                        fieldEleData.field_no, 
                        fieldEleData.position_x, fieldEleData.position_y, fieldEleData.position_z, fieldEleData.angle);
                }
                else
                {
                    GameCommandApi.RequestCommand("mapchange",
                        tmpPortalCtrl.toFieldNo);
                }
                SceneManager.invalidGamePlay = false;
            }
            else if(tmpPortalCtrl.portalType == PortalController.PortalType.GRAID_QUEST_NEXT)
            {
                // Freezes only when a next quest is set. A connect dialog stays up until the quest
                // coroutine calls back.
                if (tmpPortalCtrl.NextQuestID > 0)
                {//よわい判定：マップが異なるときのみ
                    SceneManager.invalidGamePlay = true;
                    DoIdling(); //最後の移動情報からマップジャンプ時アニメーションが移動アニメーションだった不具合の修正
                }
                portalTouchStartTime = Time.time; // エリアジャンプ石（中継地点ではない）に乗った場合だけタッチディレイを挟む。

                CommonUtilBase.CreateConnectDialog();
                // 次のクエストポータルは移動クエストAPIへの移動
                StartCoroutine(QuestUtil.GraidNextQuestPortalExec((ret) =>
                {
                    CommonUtilBase.DeleteConnectDialog();
                    SceneManager.invalidGamePlay = false;
                    if (ret == false)
                    {
                        // On failure the timer is set so the portal can be used again 2.5 seconds
                        // later: now − (5 − 2.5).
                        portalTouchStartTime = Time.time - (portalTouchWaitTime - 2.5f);
                    }
                    return;
                }, tmpPortalCtrl.NextQuestID));
            }
            else if (tmpPortalCtrl.portalType == PortalController.PortalType.USER_RAID)
            {
                if(tmpPortalCtrl.UserRaidUID > 0)
                { 
                    SceneManager.invalidGamePlay = true;
                    DoIdling(); //最後の移動情報からマップジャンプ時アニメーションが移動アニメーションだった不具合の修正
                }

                // The reception information is saved before the raid coroutine starts. Its
                // callback re-enables gameplay and restarts the wait timer.
                UserRaidUtil.SaveReceptionBackInfo();
                portalTouchStartTime = Time.time; // エリアジャンプ石（中継地点ではない）に乗った場合だけタッチディレイを挟む。

                StartCoroutine(UserRaidUtil.UserRaidPortalExec((ret) =>
                {
                    CommonUtilBase.DeleteConnectDialog();
                    SceneManager.invalidGamePlay = false;
                    portalTouchStartTime = Time.time;
                    return;
                }, tmpPortalCtrl.UserRaidUID));
            }
            else if (tmpPortalCtrl.portalType == PortalController.PortalType.ETC)
            {
                if (tmpPortalCtrl.toFieldNo > 0)
                {//よわい判定：マップが異なるときのみ
                    SceneManager.invalidGamePlay = true;
                    DoIdling(); //最後の移動情報からマップジャンプ時アニメーションが移動アニメーションだった不具合の修正
                }
                // Same entrance lookup and map change request as the evolution path.
                portalTouchStartTime = Time.time; //エリアジャンプ石（中継地点ではない）に乗った場合だけタッチディレイを挟む。

                var fieldEleData = GlobalResources.instance.fieldEntranceData.find(tmpPortalCtrl.toFieldNo, (byte)tmpPortalCtrl.toEntransNo);
                if (fieldEleData != null)
                {
                    GameCommandApi.RequestCommand("mapchange",
                        fieldEleData.field_no,
                        fieldEleData.position_x, fieldEleData.position_y, fieldEleData.position_z, fieldEleData.angle);
                }
                else
                {
                    GameCommandApi.RequestCommand("mapchange",
                        tmpPortalCtrl.toFieldNo);
                }
                SceneManager.invalidGamePlay = false;
            }
        }
        // Updated on every call, hit or miss, which is what TutorialPortalTask reads.
        isPrePortalHit = tmpPortalCtrl != null;
    }

    public override void DoWalking(Vector3 inputDirection)
    {
        base.DoWalking(inputDirection);

        // Marks the frame as walking so Update sends the predicted position.
        walkThisFrame = true;

        if (SceneManager.invalidGamePlay == false)
        {
            CheckPortal();
        }
    }

    IEnumerator TutorialPortalTask()
    {
        // StartCoroutine runs this body up to the first yield straight away, before CheckPortal
        // updates isPrePortalHit, so only the first frame of a touch opens the dialog.
        if (isPrePortalHit) // ポータルカウント誤り対策
            yield break;

        PortalController tmpPortalCtrl = portalManager.GetCollidedPortal(transform.position);

        UIManager.MainUIVisible = false;

        GameObject tmpwindowObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
        YesNoWindow window = tmpwindowObj.AddComponent<YesNoWindow>();
        window.SetModal();
        window.SetButtonText("中止する", "キャンセル");
        window.SetText("チュートリアル中止", "チュートリアルを中止します。\nよろしいですか？");
        // Waits until the modal window deactivates, then reads its result and destroys it.
        while (tmpwindowObj.activeSelf)
        {
            yield return null;
        }

        bool result = window.m_result;
        DestroyImmediate(tmpwindowObj);

        // On confirmation the portal touch is sent without password data; either way the main UI
        // is shown again.
        if (result)
        {
            if (tmpPortalCtrl.toFieldNo > 0)
            { //よわい判定：マップが異なるときのみ
                SceneManager.invalidGamePlay = true;
                DoIdling(); //最後の移動情報からマップジャンプ時アニメーションが移動アニメーションだった不具合の修正
            }

            portalTouchStartTime = Time.time;
            //ここにエリアジャンプ石情報に対するタッチ応答情報
            Vector3 ptl_pos = tmpPortalCtrl.transform.position;
            netManager.SendPacket(new PortalTouchRequestPacket(ptl_pos.x, ptl_pos.y, ptl_pos.z));
        }
        UIManager.MainUIVisible = true;
    }

    public override void StartRolling(Quaternion rotation)
    {
        base.StartRolling(rotation);

        Vector3 dir = transform.rotation.eulerAngles;
        // The position is sent before the roll packet, which carries the rotation after the base
        // roll and the position.
        SendPosToNetwork(transform.position);
        netManager.SendRolling(dir.x, dir.y, dir.z, 
            transform.position.x, transform.position.y, transform.position.z);
    }

    private void SendStartEmotion(EmotionElement in_emotionEle)
    {
        netManager.SendPacket(new EmotionRequest(in_emotionEle.emotion_no, in_emotionEle.loopFlag,emotion_effect_random_value));
        // Schedules the next resend of a looping emotion.
        emotionIdlingResTime = Time.time + emotionUpdateWaitTime;
    }

    private void SendEndEmotion(bool flag)
    {
        // An end is sent as a request with emotion number 0 and random value 0, carrying the loop
        // flag given.
        netManager.SendPacket(new EmotionRequest(0, flag,0));
    }

    public override void SetEmotionStartFrom(int emotionNo,int emotion_effect_random_value)
    {
        // Server-driven emotions are ignored during any action or while boarding; a running
        // sheathe is cancelled first.
        if (isAnyAction() || IsBoarding)
        {
            return;
        }
        if (isSheathMotion)
        {
            SheatheCancel();
        }

        // The random value is kept so the resend sends the same one.
        this.emotion_effect_random_value = emotion_effect_random_value;
        emotionEle = GlobalResources.instance.emotionData.find(emotionNo);

        if (emotionEle != null)
        {
            StartEmotion(emotionEle);
        }
    }

    public override void SetEmotionEndFrom()
    {
        // While boarding, the boarding emotion must stay, so external end requests are ignored.
        if (IsBoarding)
        {
            return;
        }
        EndEmotion();
    }

    public override void StartHitMotion()
    {
        // Without super armor, an active emotion's end is sent before the base hit motion.
        if (IsSuperArmor == false && emotionEle != null && isEmotioning)
        {//ヒットアニメーションはアクションをキャンセルし待機状態に戻す
         //emotionが終了していなくても、エモーションをキャンセルすればスーパーアーマーが再びかかるので無条件で送る
            SendEndEmotion(emotionEle.loopFlag);
        }
        base.StartHitMotion();

    }

    public override void SetServerStatus_moveSpeed(float value)
    {
        base.SetServerStatus_moveSpeed(value);
        // Each server status setter passes its own fixed target code to BuffIconSet, so the sign
        // of the value controls that stat's icon.
        BuffIconSet(101, value);
    }

    public override void SetServerStatus_attackSpeed(float value)
    {
        base.SetServerStatus_attackSpeed(value);
        BuffIconSet(102, value);
    }

    public override void SetServerStatus_coolSpeed(float value)
    {
        base.SetServerStatus_coolSpeed(value);
        BuffIconSet(103, value);
    }

    public override void SetServerStatus_castSpeed(float value)
    {
        base.SetServerStatus_castSpeed(value);
        BuffIconSet(104, value);
    }

    public override void SetServerStatus_chargeSpeed(float value)
    {
        base.SetServerStatus_chargeSpeed(value);
        BuffIconSet(105, value);
    }

    public override void SetServerStatus_rangeRate(float value)
    {
        base.SetServerStatus_rangeRate(value);
        BuffIconSet(106, value);
    }

    public override void SetServerStatus_collisionRate(float value)
    {
        base.SetServerStatus_collisionRate(value);
        BuffIconSet(107, value);
    }

    //汎用バフアイコン操作メソッド
    public void BuffIconSet(byte target, float value, bool isReset = false)
    {
        // Positive values show the target's up icon, negative values its down icon, and zero
        // removes both. A missing icon row is skipped.
        if (value > 0)
        {
            BuffIconElement iconEle = GlobalResources.instance.buffIconData.find(target, true);
            if (iconEle != null)
            {
                GameSystem.inst.statusEffectData.Add(iconEle.icon_name, iconEle.id, isReset);
            }
        }
        else if (value < 0)
        {
            BuffIconElement iconEle = GlobalResources.instance.buffIconData.find(target, false);
            if (iconEle != null)
            {
                GameSystem.inst.statusEffectData.Add(iconEle.icon_name, iconEle.id, isReset);
            }
        }
        else
        {
            BuffIconElement iconEleA = GlobalResources.instance.buffIconData.find(target, true);
            BuffIconElement iconEleB = GlobalResources.instance.buffIconData.find(target, false);

            if (iconEleA != null)
            {
                GameSystem.inst.statusEffectData.Delete(iconEleA.icon_name, iconEleA.id);
            }
            if (iconEleB != null)
            {
                GameSystem.inst.statusEffectData.Delete(iconEleB.icon_name, iconEleB.id);
            }
        }
    }

    //汎用バフアイコン　ログイン時のみの時限ボーナスを更新する
    public void SetLoginBornusBuf(float dispTime, bool effCreate, BuffIconElement.Target target)
    {
        // Only the up icon is used. It is added with reset and the given display seconds when
        // dispTime is positive, and the effect is made independently of that.
        BuffIconElement iconEle = GlobalResources.instance.buffIconData.find((byte)target, true);
        if (iconEle == null)
        {
            return;
        }

        if (dispTime > 0)
        {
            GameSystem.inst.statusEffectData.Add(iconEle.icon_name, iconEle.id, true, dispTime);
        }

        if (effCreate)
        {
            //エフェクトによる表示
            EffectManager.inst.MakeEffect("BAFF", transform.position, Quaternion.identity);
        }
    }

    //すべての時限ボーナスの情報を取得し、表示する
    public void SetLoginBornusBuf(CharSpecialBonusInfo info)
    {
        // Each bonus with time left gets its icon; this path never creates the effect.
        if (info.dropup_rest_sec > 0)
        {
            SetLoginBornusBuf(info.dropup_rest_sec, false, BuffIconElement.Target.DROP_RATE_PLUS);
        }
        if (info.expup_rest_sec > 0)
        {
            SetLoginBornusBuf(info.expup_rest_sec, false, BuffIconElement.Target.EXP_RATE_PLUS);
        }
        if (info.statusup_rest_sec > 0)
        {
            SetLoginBornusBuf(info.statusup_rest_sec, false, BuffIconElement.Target.NEW_STATUS_RATE_PLUS);
        }
    }

    private void SendMoveObjectPos(EmotionElement ele)
    {
        // Only emotions with an action tag act on a nearby tagged object within 2 units. Chairs
        // use their sit position. The position goes out with the object's rotation, and m_sent_pos
        // is not updated.
        if (ele.action_tag_name != String.Empty)
        {

            GameObject obj = SceneManager.objectManager.GetNearPosObject(transform.position, 2f, ele.action_tag_name);
            if (obj != null)
            {
                Vector3 objPos = obj.transform.position;
                var objType = ObjectManager.GetObjType(ele.action_tag_name);
                if (objType == ObjectManager.ObjType.Chair)
                {
                    objPos = ObjectManager.GetSitInChairPos(obj.transform);
                }

                netManager.SendMove(objPos, obj.transform.rotation.eulerAngles);
            }
        }
    }

    NPCController GetTalkNPC()
    {
        // Looks only on the frame Fire4 goes down and when no UI element has focus.
        if(!UIFocusManager.isFocus && PadInput.GetButtonDown(PadInput.Axes.Fire4))
        {
            NPCController nearestNPC = null;
            float distance = 0f;

            foreach (NPCController npcCtrl in SceneManager.npcManager)
            {
                // NPCs two or more units above or below are ignored, as are NPCs not
                // force-displayed.
                if(Mathf.Abs(transform.position.y - npcCtrl.transform.position.y) >= 2f)
                {
                    continue;
                }

                if(npcCtrl.IsForceDisp == false)
                {
                    continue;
                }

                // 自キャラの向いている地点から TALK_NPC_DISTANCE(10m) 先
                Vector2 charaPoint_0 = new Vector2(transform.position.x, transform.position.z);
                // The test segment runs from the player's ground position TALK_NPC_DISTANCE along
                // the facing direction.
                Vector3 charaPoint_1 = transform.position + transform.forward * TALK_NPC_DISTANCE;
                Vector2 charaPoint1 = new Vector2(charaPoint_1.x, charaPoint_1.z);

                Vector2 npcCirclePoint = new Vector2(npcCtrl.transform.position.x, npcCtrl.transform.position.z);

                if (!LineCircleHitTest(charaPoint_0, charaPoint1, npcCirclePoint, TALK_NPC_RADIUS))
                    continue;

                Vector3 direction = transform.position - npcCtrl.transform.position;
                // Among the NPCs the segment touches, the nearest by full 3D distance wins.
                if (nearestNPC == null)
                {
                    nearestNPC = npcCtrl;
                    distance = direction.magnitude;

                }
                else
                {
                    if (direction.magnitude < distance)
                    {
                        nearestNPC = npcCtrl;
                        distance = direction.magnitude;
                    }
                }
            }

            if (nearestNPC != null)
            {
                return nearestNPC;
            }

        }
        return null;
    }

    /// <summary>
    /// Segment-circle test in squared units. A centre projecting before the start uses its distance
    /// to the start; one projecting past the end uses its distance to the end; otherwise the
    /// perpendicular distance² = |c|² − dot0²/|line|². Example: segment (0,0)-(10,0), centre (4,1),
    /// radius 1.5 → 17 − 16 = 1 ≤ 2.25, a hit.
    /// </summary>
    private bool LineCircleHitTest(Vector2 aV0, Vector2 aV1, Vector2 aCircleCenter, float aCircleRadius)
    {
        float radSquare = aCircleRadius * aCircleRadius;
        Vector2 lineVec = aV1 - aV0;
        Vector2 lineToCenterVec = aCircleCenter - aV0;
        float dot_0 = Vector2.Dot(lineVec, lineToCenterVec);

        if (dot_0 < 0)
        {
            return lineToCenterVec.sqrMagnitude <= radSquare;
        }

        float dot_1 = Vector2.Dot(lineVec, lineVec);

        if (dot_0 > dot_1)
        {
            float length = (aV1 - aCircleCenter).sqrMagnitude;
            return length <= radSquare;
        }
        else
        {
            float dot_2 = Vector2.Dot(lineToCenterVec, lineToCenterVec);
            return dot_2 - (dot_0 / dot_1 * dot_0) <= radSquare;
        }
    }

    /// <summary>
    /// 搭乗
    /// </summary>
    public InstallationWeaponController boardingWeapon { get; protected set; }

    /// <summary>
    /// プレイヤーをボードさせる。通常通りの挙動で操作を受け付けないようにする。
    /// </summary>
    /// <param name="weaponCon"></param>
    public void Boarding(InstallationWeaponController weaponCon)
    {
        // An active emotion is ended first; the boarding emotion for the weapon's id then starts
        // locally and on the server. jol set to true hands Update to BoardingUpdate.
        boardingWeapon = weaponCon;

        if (isEmotioning)
        {
            // エモーション解除
            SendEndEmotion(emotionEle.loopFlag);
            EmotionInit();
        }

        boardingEmotion = GlobalResources.instance.emotionData.findTargetUnRelease(weaponCon.weaponInfo.boardingEmotionID); ;
        StartEmotion(boardingEmotion);
        SendStartEmotion(boardingEmotion);

        jol = true;
        isDeplaningNow = false;
    }

    /// <summary>
    /// 退去命令、変数の都合ここで行う
    /// </summary>
    public void Deplaning()
    {
        // No-op unless boarded. The weapon is cleared before the emotion ends, and the boarding
        // emotion's end is sent to the server.
        if (jol == false)
        {
            return;
        }

        boardingWeapon = null;
        EndEmotion();

        if (boardingEmotion != null)
        {
            SendEndEmotion(boardingEmotion.loopFlag);
        }
        jol = false;
    }


    /// <summary>
    /// Looked up in Boarding; BoardingEmotionExec keeps restarting it and Deplaning sends its end.
    /// </summary>
    private EmotionElement boardingEmotion = null;

    /// <summary>
    /// 退席処理中
    /// </summary>
    private bool isDeplaningNow = false;

    /// <summary>
    /// ボード中のプレイヤーの行動制御更新
    /// </summary>
    void BoardingUpdate()
    {
        // While deplaning plays, nothing else runs. Death resets boarding. Escape starts
        // deplaning.
        if(isDeplaningNow)
        {//演出中は何もしない
            return;
        }
        if (isDead)
        {
            BoardingDead();
            return;
        }

        if (CheckBoardingBackKey())
        {
            StartDeplaning();
            return;
        }

        // Skills fire before the weapon turns, so the muzzle position and rotation are taken from
        // before this frame's stick input.
        BoardingSkillExec();

        // 武器の向き
        Vector2 stickVec = GetBoardingInput();

        // 移動処理
        if (stickVec != Vector2.zero)
        {
            boardingWeapon.SetRotate(stickVec);
        }

        // The player is snapped to the seat and the weapon's rotation each frame, and the camera
        // follows the barrel and muzzle within the weapon's height range.
        transform.localRotation = boardingWeapon.transform.localRotation;
        transform.position = boardingWeapon.seatTrans.position;
        this.playerCamera.SetLookAtAndPos(boardingWeapon.gunBarrelTrans.position, boardingWeapon.muzzleTrans.position, boardingWeapon.gunBarrelTrans, boardingWeapon.weaponInfo.minCameraHegiht, boardingWeapon.weaponInfo.maxCameraHegiht- boardingWeapon.weaponInfo.minCameraHegiht);

        // Position and rotation are sent when either changed or when moveSendInterval has passed.
        if (m_sent_pos != transform.position || sent_rotate != boardingWeapon.rotate || Time.time - m_sent_time > NetManager.moveSendInterval)
        {
            SendBoardingNetWork(transform.position, boardingWeapon.rotate);
        }

        BoardingEmotionExec();
        BoardingUpdateCommonTask();
    }

    /// <summary>
    /// ボーディング時の入力取得。入力がなければサブでの入力を受け付ける
    /// </summary>
    /// <returns></returns>
    Vector2 GetBoardingInput()
    {
        // The main stick wins; when it is idle the sub-move pad is read and then refreshed.
        Vector2 stickVec = m_condition_manager.AdjustInput(TouchButtonManager.GetAnalogData());

        if (stickVec == Vector2.zero)
        {
            stickVec = TouchButtonManager.GetAnalogData(TouchButtonManager.AnalogType.BoardingSubMove);
            TouchButtonManager.AnalogRefresh(TouchButtonManager.AnalogType.BoardingSubMove);
        }

        return stickVec;
    }

    void BoardingDead()
    {
        // Dying while seated resets boarding entirely.
        InstallationWeaponExec.InitBoarding();
    }
    /// <summary>
    /// ボーディング中の共通更新処理
    /// </summary>
    void BoardingUpdateCommonTask()
    {
        // Landing during an attack resets jumpCount for skill_type 2 and stops any other skill.
        // Collisions update only while alive, but the skill controller always updates.
        if (!isDead)
        {
            if (skillContoroler.isAttacking())
            {
                if (isJumping && charCtrl.isGrounded && moveDirection.y <= 0)
                {//空中でなく地上にいるなら
                    if (skillContoroler.UsingSkillElement.skill_type == 2)
                    {
                        jumpCount = 0;
                    }
                    else
                    {
                        skillContoroler.StopSkill();
                    }
                }
            }

            attackCollisionManager.Update();
        }
        skillContoroler.Update();

        // Same chain and timer upkeep as updateCommonTask, since that method does not run while
        // boarding.
        if (!skillContoroler.isAttacking())
        {
            skillChainLog.Clear();
            skillChainLogCnt = 0;
        }

        if (isDead && deadLogoutWaiting && deadRemTime <= Time.time)
        {
            deadLogoutWaiting = false;
        }
        else if (isRreviving && deadRemTime <= Time.time)
        {
            isRreviving = false;
        }
    }

    /// <summary>
    /// ボーディング時の位置・向きの送信
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="rot"></param>
    private void SendBoardingNetWork(Vector3 pos, Vector3 rot)
    {
        // Also records the rotation, which BoardingUpdate compares with to decide resends.
        m_sent_pos = pos;
        sent_rotate = rot;
        m_sent_time = Time.time;
        netManager.SendMove(m_sent_pos, rot);
    }

    /// <summary>
    /// ボーディング用スキル実行
    /// </summary>
    void BoardingSkillExec()
    {
        SkillInstance touchSkill = null;
        float touchTime = 0.0f;
        // The callback receives the chosen button skill and its hold time.
        UpdateBoardingTouchSkill((inst, time) => { touchSkill = inst; touchTime = time; });

        // With no ready skill, reservations are dropped when nothing attacks and no shot is fired.
        if (touchSkill == null || touchSkill.IsReadyInput == false)
        {
            if (!skillContoroler.isAttacking())
            {
                reservedContinuous = false;
                reservedChain = false;
            }
            return;
        }

        //入力時間から詠唱レベルを特定
        int chargeLv = BookingSkill(touchSkill, touchTime);

        // After booking, reservations are dropped again if nothing attacks; then the camera shakes
        // and the skill starts from the muzzle position and rotation.
        if (!skillContoroler.isAttacking())
        {
            reservedContinuous = false;
            reservedChain = false;
        }

        //振動させる
        playerCamera.SetWeaponShake(timeT, length, reverceTime);

        //スキル開始
        BoardingStartSkill(touchSkill, chargeLv, null, boardingWeapon.muzzleTrans.rotation.eulerAngles,boardingWeapon.muzzleTrans.position);

    }


    /// <summary>
    /// ボーデング用スキル情報特定
    /// </summary>
    /// <param name="dst"></param>
    void UpdateBoardingTouchSkill(Action<SkillInstance, float> dst)
    {
        // A null callback is replaced with a no-op so the end of the method can call it.
        if(dst == null)
        {
            dst = (inst, time) => { };
        }

        var touchSkill = default(SkillInstance);
        var touchTime = 0.0f;

        // Only Skill buttons holding an instance count. If several release in one frame, the
        // highest index wins.
        for (int i = 0; i < shortcutButtonS.Length; ++i)
        {
            SkillInstance skillInstance = shortcutButtonS[i].skillInstance;

            if (shortcutButtonS[i].kind != ShortcutKind.Skill || skillInstance == null)
            {
                continue;
            }

            if (TouchButtonManager.Off(TouchButtonManager.ButtonType.ShortCut1 + i) && shortcutButtonS[i].pressCancel == false && shortcutButtonS[i].IsUnavailable == false && shortcutButtonS[i].notUseButton == false)
            {
                // Skill items 94 to 96 start deplaning instead of firing and return before dst is
                // called, so the caller gets no skill.
                if(skillInstance.SkillItemNo >= 94 && skillInstance.SkillItemNo <= 96)
                {//降車スキル
                    StartDeplaning();
                    TouchButtonManager.ButtonRefresh();
                    return;
                }

                touchSkill = skillInstance;
                touchTime = shortcutButtonS[i].TouchedTime;
            }

            // Cool time and charge display are refreshed for every skill button each frame.
            shortcutButtonS[i].SetSkillCoolTime(skillInstance.CoolStartTime, skillInstance.CoolEndTime);
            UpdateSkillCharge(shortcutButtonS[i]);
        }

        dst(touchSkill, touchTime);

        TouchButtonManager.ButtonRefresh();
    }

    private void UpdateSkillCharge(UGUI.SkillTouchButtonController touchButton)
    {
        // Shows the progress toward the next charge level on the button.
        SkillAdjustStatus? skillAdjustStatus = GetSkillAdjustStatus(touchButton.skillInstance.skillitem.skill_item_no); // スキル調整 

        // A button not pressed, or a skill without charge levels, shows no bar.
        if (!touchButton.isPressing || touchButton.skillInstance.maxChargeLv <= 0)
        {
            touchButton.SetChargeTime(0f, 0f);
            return;
        }

        int chargeLv = touchButton.skillInstance.GetChargeLv(touchButton.TouchedTime, skillAdjustStatus);

        // At level 0 the bar runs from the touch start to the first level's time.
        if (chargeLv == 0)
        {
            touchButton.SetChargeTime(touchButton.TouchStartTime, touchButton.skillInstance.GetChargeTime(chargeLv, skillAdjustStatus) + touchButton.TouchStartTime);
            return;
        }

        // At max level the charge effect is created when the button's recorded level is at or
        // below the max, and the bar is cleared.
        if (chargeLv > 0 && chargeLv >= touchButton.skillInstance.maxChargeLv)
        {
            if (touchButton.chargeLv <= touchButton.skillInstance.maxChargeLv)
            {
                touchButton.ChargeEffectCreate(touchButton.skillInstance.maxChargeLv);
            }
            touchButton.SetChargeTime(0f, 0f);
            return;
        }

        float startTime = touchButton.TouchStartTime;
        // For intermediate levels the bar starts after all lower levels' times. Example: times 1
        // and 2 seconds, touch at 10, level 1 → bar from 11 to 13.
        for (int lv = chargeLv - 1; lv >= 0; --lv)
        {
            startTime += touchButton.skillInstance.GetChargeTime(lv, skillAdjustStatus);
        }
        touchButton.SetChargeTime(startTime, touchButton.skillInstance.GetChargeTime(chargeLv, skillAdjustStatus) + startTime);
    }

    //入力時間から使うべきスキルを特定・予約し詠唱レベルを返す
    private int BookingSkill(SkillInstance bookingSkill, float touchTime)
    {
        SkillAdjustStatus? skillAdjustStatus = GetSkillAdjustStatus(bookingSkill.skillitem.skill_item_no); // スキル調整
        // Same hold-time cap as Update: only time held since cool end charges.
        float touchTimeAdjust = Math.Min(touchTime, Time.time - bookingSkill.CoolEndTime);
        int chargeLv = bookingSkill.GetChargeLv(touchTimeAdjust, skillAdjustStatus);

        ShortCutManager.m_inst.SkillCoolingAdd(bookingSkill);

        if (skillContoroler.isAttacking())
        {
            // While attacking, input outside Appears and DelayAfterCast is registered for cooling
            // but reserves nothing and returns level 0.
            if (!skillContoroler.CheckSkillState(SkillState.Appears) && !skillContoroler.CheckSkillState(SkillState.DelayAfterCast))
            {
                return 0;
            }

            // Pressing the same skill again with derivation_type 1 reserves a continuation;
            // anything else is reserved as the next chain step.
            if (bookingSkill == skillChainLog[skillChainLogCnt - 1]
                && skillContoroler.UsingSkillElement != null && skillContoroler.UsingSkillElement.derivation_type == 1)
            {//同じスキルで派生が続く場合は派生を予約
                reservedContinuous = true;

                return 0;
            }
            else
            {//それ以外は後続スキルとして予約
                reservedChainSkill = bookingSkill;
                reservedChain = true;
                reservedChainChargeLv = chargeLv;

                return chargeLv;
            }
        }
        else
        {
            // BOARDINGは座標指定に応じた仕組みを導入してないので飛ばす
            return chargeLv;
        }
    }



    /// <summary>
    /// ボード中のエモーション行為
    /// </summary>
    void BoardingEmotionExec()
    {
        // Restarts the boarding emotion whenever it stops; otherwise resends position and emotion
        // after the resend time, once the boarding emotion exists.
        if (!isEmotioning)
        {//エモーションが実行されていないなら開始する
            StartEmotion(boardingEmotion);
            SendStartEmotion(boardingEmotion);
        }
        else
        {//エモーション実行中は一定時間後に再送処理を行う

            if (emotionIdlingResTime < Time.time && boardingEmotion != null)
            {
                //一定時間ごとにエモーションはリクエストを送る
                SendBoardingNetWork(transform.position, boardingWeapon.rotate);
                SendStartEmotion(boardingEmotion);
            }
        }
    }

    void StartDeplaning()
    {
        // The completion callback clears isDeplaningNow, ending BoardingUpdate's pause.
        isDeplaningNow = true;
        StartCoroutine(InstallationWeaponExec.DeplaningExec(() => { isDeplaningNow = false; }));
    }

    bool CheckBoardingBackKey()
    {
        // Escape counts only on key release while the main UI is visible and no connecting dialog
        // exists.
        if(UIManager.MainUIVisible && ConnectingDialogBase.Inst == null && Input.GetKeyUp(KeyCode.Escape))
        {
            return true;
        }

        return false;
    }

    #region EquipSetControllerLogic

    void StartChangeEquipSet(SkillInstance inputSkillInst)
    {
        // Only PartsSet skills cycle the set; a fixed-avatar PvP team and a running set change
        // also block it.
        if(inputSkillInst.skillitem.trigger != (byte)SkillItemElement.SkillTrigger.PartsSet)
        {//セットトリガーでない場合は発動させない
            return;
        }

        if (PvController.m_inst && PvController.m_inst.IsUseFixedAvatar(fieldPlayer.teamType))
        {// 固定アバター装備中は発動しない
            return;
        }

        if (waitAvaterSet)
        {
            return;
        }

        StartCoroutine(StartChangeEquipSetInternal());
    }

    IEnumerator StartChangeEquipSetInternal()
    {

        // Cycles the stored set number through 1 to the maximum constant, 3 when missing.
        // Short-circuit means the increment runs only for a stored value above 0. Example: stored
        // 3 with max 3 → 1; stored 2 → 3; never stored (-1) → 1.
        int equipSetMaxNo = GlobalResources.instance.constData.GetIntValueTry(GameConstants.EQUIP_SET_DEFAULT_SET_NO_MAX) ?? 3;
        string key = "EquipSetNo" + fieldPlayer.playerNo.ToString();

        int currentEquipSetNo = PlayerPrefs.GetInt(key, -1);

        if (currentEquipSetNo <= 0 || ++currentEquipSetNo > equipSetMaxNo)
        {
            currentEquipSetNo = 1;
        }

        EquipSetEquipResponse equipsetRes = null;
        // The guard is set before the first server call and cleared on every exit path below.
        waitAvaterSet = true;
        yield return CommonApi.EquipSetEquipStart(dst => equipsetRes = dst, currentEquipSetNo, true, false);

        // OTHER_ERROR leads to creating the set and trying once more: set 1 is saved from the
        // current equipment, others as empty lists of 10 equipment and 9 avatar slots.
        if (equipsetRes.result == ServerApiResult.OTHER_ERROR)
        {
            long[] equipList = null;
            long[] avatarList = null;

            if (currentEquipSetNo == 1)
            {
                yield return CommonApi.GetEquipInfoListStart(dst =>
                {
                    equipList = dst.inEquipItemList;
                    avatarList = dst.avatarItemList;
                });
            }
            else
            {
                equipList = new long[10];
                avatarList = new long[9];
            }

            yield return CommonApi.EquipSetSaveStart(dst => { }, currentEquipSetNo, equipList, avatarList);
            yield return CommonApi.EquipSetEquipStart(dst => equipsetRes = dst, currentEquipSetNo, true, false);
        }

        // Any result other than OK abandons the change without storing the set number.
        if (equipsetRes.result != ServerApiResult.GAMEAPIRESULT_OK)
        {
            waitAvaterSet = false;
            yield break;
        }

        PlayerPrefs.SetInt(key, currentEquipSetNo);
        // Skills are blocked for 5 seconds while equipment, inventory and shortcut learning
        // refresh and the avatar is rebuilt.
        ShortCutManager.m_inst.SetForceNotUseSkill(5f); 

        EquipListResponsePacket res = null;
        yield return CommonApi.GetEquipInfoListStart(dst => res = dst);
        InventoryListResponsePacket.Bag[] bag = null;
        yield return CommonApi.GetInventoryItemListStart(_obj =>
        {
            bag = _obj.inBag;
        });
        yield return ShortCutManager.m_inst.ShortcutSkillLearningCheck(bag, res, 60f);
        StartCoroutine(AvatarUtil.SetAvatarTask(this, res, bag));
        waitAvaterSet = false;
    }

    void StartChangeAvatarSet()
    {
        if (PvController.m_inst && PvController.m_inst.IsUseFixedAvatar(fieldPlayer.teamType))
        {// 固定アバター装備中は発動しない
            return;
        }

        if (waitAvaterSet)
        {
            return;
        }

        StartCoroutine(StartChangeAvatarSetInternal());
    }

    IEnumerator StartChangeAvatarSetInternal()
    {
        int equipSetMaxNo = GlobalResources.instance.constData.GetIntValueTry(GameConstants.EQUIP_SET_DEFAULT_SET_NO_MAX) ?? 3;
        // Same cycle as the equip set, but under its own key and with the equip flags reversed; it
        // is reached from the avatar set gesture emotion.
        string key = "AvatarSetNo" + fieldPlayer.playerNo.ToString();

        int currentEquipSetNo = PlayerPrefs.GetInt(key, -1);

        if (currentEquipSetNo <= 0 || ++currentEquipSetNo > equipSetMaxNo)
        {
            currentEquipSetNo = 1;
        }

        EquipSetEquipResponse equipsetRes = null;
        waitAvaterSet = true;
        yield return CommonApi.EquipSetEquipStart(dst => equipsetRes = dst, currentEquipSetNo, false,true);

        if (equipsetRes.result == ServerApiResult.OTHER_ERROR)
        {
            long[] equipList = null;
            long[] avatarList = null;

            if (currentEquipSetNo == 1)
            {
                yield return CommonApi.GetEquipInfoListStart(dst =>
                {
                    equipList = dst.inEquipItemList;
                    avatarList = dst.avatarItemList;
                });
            }
            else
            {
                equipList = new long[10];
                avatarList = new long[9];
            }

            yield return CommonApi.EquipSetSaveStart(dst => { }, currentEquipSetNo, equipList, avatarList);
            yield return CommonApi.EquipSetEquipStart(dst => equipsetRes = dst, currentEquipSetNo, false, true);
        }

        if (equipsetRes.result != ServerApiResult.GAMEAPIRESULT_OK)
        {
            waitAvaterSet = false;
            yield break;
        }

        PlayerPrefs.SetInt(key, currentEquipSetNo);
        ShortCutManager.m_inst.SetForceNotUseSkill(5f);

        EquipListResponsePacket res = null;
        yield return CommonApi.GetEquipInfoListStart(dst => res = dst);
        InventoryListResponsePacket.Bag[] bag = null;
        yield return CommonApi.GetInventoryItemListStart(_obj =>
        {
            bag = _obj.inBag;
        });
        yield return ShortCutManager.m_inst.ShortcutSkillLearningCheck(bag, res, 60f);
        StartCoroutine(AvatarUtil.SetAvatarTask(this, res, bag));
        waitAvaterSet = false;
    }

    #endregion

    public void UpdateMoveFloorController(bool hasMoveFloor)
    {
        // The old controller is released before the new one replaces it. The enabled variant is
        // bound to this transform.
        moveFloor.OnDestroy();
        MoveFloor newMoveFloor;
        if (hasMoveFloor)
        {
            newMoveFloor = new MoveFloorEnable(transform);
        }
        else
        {
            newMoveFloor = new MoveFloorDisable();
        }
        moveFloor = newMoveFloor;
    }

    private bool m_is_camera_man = false;
    public bool is_camera_man
    {
        // Camera-man mode hides the model, shadow and pet; turning it off shows them again.
        set { m_is_camera_man = value;  viewModelTrans.gameObject.SetActive(value == false); shadowObj.SetActive(value == false); if (PetCtrl != null) { PetCtrl.IsVisible = !value; } }
        get { return m_is_camera_man; }
    }

    private bool m_is_taking_screenshot = false;
    public bool is_taking_screenshot
    {
        set { m_is_taking_screenshot = value; }
        get { return m_is_taking_screenshot; }
    }

    public float ? xxxx_recieve_radius = null;

    /// <summary>
    /// Squared for distance comparisons; a null radius falls back to 10000, giving 100000000.
    /// </summary>
    public float sqr_xxxx_recieve_radius
    {
        get
        {
            var t = xxxx_recieve_radius;
            return Mathf.Pow(t != null ? (float)t : 10000.0f, 2);
        }
    }

    /// <summary>
    /// After the base guild update, every other character still alive refreshes its graphics
    /// quality, since the truthiness check skips destroyed ones.
    /// </summary>
    protected override IEnumerator UpdateGuildInfo()
    {
        yield return base.UpdateGuildInfo();

        //キャラクター周囲の表示更新
        foreach ( var opc in SceneManager.opcManager )
        {
            if( opc)
            {
                opc.UpdateGraphicsQualityByOptionSetting();
            }
        }
    }
}
