/*
 * Drives one on-screen shortcut button that can hold a skill, the dash skill, an item, an emotion,
 * or an action kind such as attack, jump, step or skill boost. A ShortCutSet overload picks the
 * kind and plugs in a pair of check delegates, UseCheck and SealedCheck. Update then calls these
 * each frame through SealedButtonCheck and UseButtonCheck, and also advances cooldown, charge and
 * the timed restrictions. A press only records the time and may cancel itself, while the release
 * does the action: an item is queued with ShortCutManager and a type-6 skill goes through
 * CreateSkillCheck. Holding a chargeable skill raises its charge level, spawns an effect and slows
 * the player until ChargeEffectReset restores full speed. RegistEvent must come before any
 * ShortCutSet call, because those methods use the button directly.
 */
using System;
using UnityEngine;

namespace UGUI
{
    /// <summary>
    /// スキルボタンの動作を管理するコントローラ
    /// </summary>
    public class SkillTouchButtonController
    {
        /// <summary>
        /// Set by RegistEvent and cleared by UnRegistEvent; Update does nothing while this is null.
        /// </summary>
        private SkillTouchButton button = null;

        // ====================================================================================================
        // 変数

        /// <summary>
        /// チャージ解放時のプレイヤー動き速度
        /// </summary>
		private const float CHARGE_DOWN_SPEED = 0.75f;

        /// <summary>
        /// クールタイム開始時間
        /// </summary>
        private float m_CoolStartTime;

        /// <summary>
        /// スキルが使用可能となる時間
        /// </summary>
        /// <remarks>
        /// スキル使用までの残り時間は、待機時間と現在時刻から算出可能
        /// </remarks>
        private float m_CoolEndTime;

        /// <summary>
        /// チャージ開始時間
        /// </summary>
        /// <remarks>
        /// チャージ型のボタンで使用
        /// </remarks>
        private float m_ChargeStartTime;

        /// <summary>
        /// チャージ終了時間
        /// </summary>
        private float m_ChargeEndTime;

        /// <summary>
        /// ボタン押下開始タイムスタンプ
        /// </summary>
        private float m_TouchStartTime;

        /// <summary>
        /// ボタンの動作を管理するコントローラの優先順序
        /// </summary>
        public readonly byte priority;

        /// <summary>
        /// 使用不可判定メソッド
        /// </summary>
        private Func<bool> UseCheck;

        /// <summary>
        /// 一時使用不可な状態か否かの判定メソッド
        /// </summary>
        private Func<bool> SealedCheck;

        //　スキルチャージエフェクト
        private GameObject chargeEffect;

        // チャージ効果音
        private GameObject chargeSound;

        /// <summary>
        /// 指定装備箇所・ボタンが押された・サーバへの装備情報リクエスト発行 の時点での装備情報
        /// </summary>
        private EquipListResponsePacket m_eqListPacket = null;
        /// <summary>
        /// Bag list paired with m_eqListPacket. SkillUsedWeaponCheck maps the unique numbers in the
        /// packet's first two equip slots to item numbers through this array.
        /// </summary>
        private InventoryListResponsePacket.Bag[] m_eqListbags = null;
        /// <summary>
        /// Seconds the equip snapshot stays valid. ShortCutUpdate counts it down and clears the
        /// packet and bags when it reaches zero; zero means no snapshot is held.
        /// </summary>
        private float m_eqPacketUseTime = 0f;

        /// <summary>
        /// スキル使用停止
        /// </summary>
        private bool forceNotUseSkill = false;

        /// <summary>
        /// スキル使用停止の残り時間
        /// </summary>
        private float forceNotUseSkillTime = 0f;

        #region --- ショートカット処理 ---
        /// <summary>
        /// 回復アイテム使用不可
        /// </summary>
        private bool isRecoveryInvalid = false;
        #endregion --- ショートカット処理 ---

        // ====================================================================================================
        // メソッド
        protected SkillTouchButtonController(){}

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="priority">優先順序</param>
		public SkillTouchButtonController(byte priority)
        {
            // The priority is also this button's slot index: it is passed to ItemUseArrayAdd and
            // SetCreateExecReservation, cast to TouchButtonManager.ButtonType, and added into the
            // number shown in registration mode.
            this.priority = priority;

            // Both default checks return false, so a new controller reports itself not sealed and
            // not usable until a ShortCutSet overload assigns checks for its kind.
            this.UseCheck = this.UseButtonCheck_None;
            this.SealedCheck = this.SealedCheck_None;
        }

        /// <summary>
        /// TouchButtonイベント連結
        /// </summary>
        public void RegistEvent(SkillTouchButton button)
        {
            this.button = button;
            button.ButtonDownExecEvent += this.ButtonPushExec;
            button.ButtonUpExecEvent += this.ButtonReleaseExec;
            // Pushes the current seal state at once, so the button's display matches before the
            // first Update.
            button.SetSealed(sealedSkill);
        }

        /// <summary>
        /// TouchButtonイベント連結解除
        /// </summary>
        public void UnRegistEvent(SkillTouchButton button)
        {
            // The field is cleared before unsubscribing, so Update stops working on this button
            // from the next frame.
            this.button = null;
            button.ButtonDownExecEvent -= this.ButtonPushExec;
            button.ButtonUpExecEvent -= this.ButtonReleaseExec;
        }

        #region --- ゲッター ---
        /// <summary>
        /// スキルの再使用待機時間を取得
        /// </summary>
        public float CooltimeRemain { get { return this.m_CoolEndTime - Time.time; } }

        /// <summary>
        /// ショートカットが割り当てられている機能種別
        /// </summary>
        /// <remarks>各クラスから設定して使う</remarks>
        public ShortcutKind kind { get; private set; }

        /// <summary>
        /// アイテム 使用中
        /// </summary>
        public bool isItemUsing { get; set; }

        /// <summary>
        /// ボタン押下取り消し
        /// </summary>
        public bool pressCancel { get; set; }
        #endregion --- ゲッター ---

        /// <summary>
        /// ショートカット スキル使用不可
        /// </summary>
        public bool IsUnavailable { get; private set; }

        /// <summary>
        /// 毎フレーム必ず 
        /// ボタン押下を抑制すべきフレーム判定
        /// </summary>
        public bool notUseButton { get; private set; }
        /// <summary>
        /// GM職のスキル
        /// </summary>
        public bool isGmSkill { get; private set; }

        /// <summary>
        /// ボタンが押下中
        /// </summary>
        public bool isPressing { get; private set; }

        /// <summary>
        /// 現在設定しているスキル
        /// </summary>
        public SkillInstance skillInstance { get; private set; }

        /// <summary>
        /// 現在設定しているスキル
        /// </summary>
        public SkillItemElement skillItemElement { get; private set; }

        /// <summary>
        /// 現在設定しているアイテム
        /// </summary>
        public ItemInfo itemInfo { get; private set; }

        /// <summary>
        /// 現在設定しているエモーション
        /// </summary>
        public EmotionElement emotionElement { get; private set; }

        /// <summary>
        /// チャージレベル
        /// </summary>
        /// <remarks>
        /// 未チャージ: -1
        /// </remarks>
        public int chargeLv { get; private set; }

        /// <summary>
        /// 現在設定しているアイテムマスター情報
        /// </summary>
        public ItemElement itemElement { get; private set; }

        /// <summary>
        /// ボタン押下開始タイムスタンプのゲッター
        /// </summary>
        public float TouchStartTime { get { return this.m_TouchStartTime; } }

        /// <summary>
        /// スキルブースト中
        /// </summary>
        public bool isBoost { get; private set; }

        /// <summary>
        /// スキル・ダッシュ使用不可状態
        /// </summary>
        public bool sealedSkill { get; private set; }

        #region --- ショートカット処理 ---

        /// <summary>
        /// ロビーでスキル使用できない
        /// </summary>
        private bool is_not_exec_lobby
        {
            get
            {
                // True only when a skill element is set, a field is loaded, that field is the
                // lobby, and the element is flagged as not usable there. With no current field the
                // result is false.
                if (this.skillItemElement != null &&
                    SceneManager.currentField != null &&
                    SceneManager.currentField.field_type == FieldType.Lobby &&
                    this.skillItemElement.is_not_exec_lobby)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion --- ショートカット処理 ---

        /// <summary>
        /// 毎フレーム更新
        /// </summary>
        public void Update()
        {
            // Skips the whole frame when the shortcut manager, the player controller or the bound
            // button is missing, because every step below dereferences them.
            if (!ShortCutManager.m_inst ||
                !PlayerController.inst ||
                !this.button)
            {
                return;
            }

            // Runs before the death check, so a live charge effect is still cleaned up on the
            // frame the player dies.
            CheckRemoveChargeEffect();

            // While dead, ShortCutUpdate is skipped entirely. The equip-snapshot and forced-stop
            // countdowns pause, and the cooldown overlay freezes until the player is alive again;
            // the cooldown end itself is an absolute time, so it catches up afterwards.
            if (!IsDeadCheck())
            {
                ShortCutUpdate();
            }
        }
        /// <summary>
        /// チャージエフェクト解除
        /// </summary>
		public void CheckRemoveChargeEffect()
		{
			// No effect means no charge is running, so there is nothing to slow or clean up.
			if (!this.chargeEffect)
			{
				return; 
			}
			
            // The 0.75 speed multiplier is reapplied on every frame the effect exists. For
            // example, a walk speed of 4 with no status bonus becomes 3.
            PlayerSpeedChange(CHARGE_DOWN_SPEED);

            // Logging out or dying ends the charge, and ChargeEffectReset restores the speed
            // multiplier to 1.
            if (!NetManager.inst.isLogin || PlayerController.inst.IsDead)
            {
                ChargeEffectReset();
            }
		}
        /// <summary>
        /// プレイヤー死亡判定
        /// </summary>
	    public bool IsDeadCheck()
	    {
	        // Setting pressCancel makes the later release a no-op, so a press held through death
	        // fires nothing.
	        if (PlayerController.inst.IsDead)
	        {
                this.isPressing = false;
	            this.pressCancel = true;
	            return true;
	        }
	        return false;
	    }

        #region --- ショートカット処理 ---
        /// <summary>
        /// 更新
        /// </summary>
        public void ShortCutUpdate()
        {
            // Seal is refreshed first, because every UseButtonCheck_* delegate reads sealedSkill,
            // so usability reflects this frame's seal.
            SealedButtonCheck();
            UseButtonCheck();
            // Skill buttons tick cooldown and charge only when a skill instance is set. Item and
            // step buttons tick cooldown only, and skill boost also updates its gauge. Attack,
            // jump, emotion and the empty kind have no per-frame timer work.
            switch (this.kind)
            {
                case ShortcutKind.Skill:
                    if (skillInstance != null)
                    {
                        CoolTimeUpdate();
                        ChargeTimeUpdate();
                    }
                    break;

                case ShortcutKind.Item:
                case ShortcutKind.Step:
                    CoolTimeUpdate();
                    break;

                case ShortcutKind.SkillBoost:
                    UpdateSkillBoostFrameExec();
                    CoolTimeUpdate();
                    break;
            }

            // 指定装備箇所情報の有効時間が過ぎたらリセット
            if (this.m_eqPacketUseTime > 0f)
            {
                // Counts down by frame time. For example, a value of 3 at 60 frames per second
                // reaches zero after about 180 frames, and the snapshot is then dropped.
                this.m_eqPacketUseTime -= Time.deltaTime;
                if (this.m_eqPacketUseTime <= 0f)
                {
                    this.ResetUsedWeaponCheckEqlistInfo();
                }
            }

            if (this.forceNotUseSkillTime > 0f)
            {
                // Forced-stop countdown, handled the same way; when it runs out,
                // ResetForceNotUseSkill lifts the block.
                this.forceNotUseSkillTime -= Time.deltaTime;
                if (this.forceNotUseSkillTime <= 0f)
                {
                    this.ResetForceNotUseSkill();
                }
            }

            // Catches charges that end without a skill release, such as a cancel, so the effect
            // and the slowdown do not outlive the press.
            if (!this.isPressing && this.chargeEffect != null)
            {
                ChargeEffectReset();
            }
        }
        #endregion --- ショートカット処理 ---

        #region --- 動作 ---

        /// <summary>
        /// ボタン押下による使用
        /// </summary>
        private void ButtonPushExec()
        {
            // Clears any earlier cancel and marks the start of the press; TouchedTime and the
            // charge window both measure from this timestamp.
            this.pressCancel = false;
            this.isPressing = true;
            this.m_TouchStartTime = Time.time;

            // Read once, so the same value drives both the refusal and the message below.
            var isElap = is_not_exec_lobby;
            // ショートカット登録時または
            // cdtime or 他ボタン除外 or ラウンジ or 死亡中 使用不可
            if ( UIManager.inst.isShortcutRegist
                || Time.time <= this.m_CoolEndTime
                || ShortCutManager.m_inst.SameButtonPressCheck( this )
                || isElap
                || PlayerController.inst.IsDead)
            {
                // A refused press is marked cancelled, so ButtonReleaseExec ignores the matching
                // release. The refusal covers registration mode, a running cooldown (checked with
                // <= here, < on release), another button already pressed, a lobby block, or death.
                this.isPressing = false;
                this.pressCancel = true;
                // The message is shown only for the lobby block, and not while shortcuts are being
                // registered.
                if (isElap && !UIManager.inst.isShortcutRegist)
                {
                    InformTextWindow.ShowText(StringTable.GetStringTable((StringTable.TableData)5912), true);
                }
            }
        }

        /// <summary>
        /// ボタン開放による使用
        /// </summary>
        private void ButtonReleaseExec()
        {
            // Releasing always ends the press, even when the release is ignored below.
            this.isPressing = false;
            // ボタン押下キャンセル or cdtime 未経過 or 死亡中 使用不可
            if ( this.pressCancel
                || UnityEngine.Time.time < this.m_CoolEndTime
                || PlayerController.inst.IsDead)
            {
                return;
            }

            // Only the item and skill kinds act on release; the other kinds do nothing here.
            switch (this.kind)
            {
                case ShortcutKind.Item:
                    // An item is used only when no item use is already running, the button is
                    // usable and an item is assigned.
                    if (!isItemUsing && !notUseButton
                    && itemInfo != null)
                    {
                        // If the recovery-item check with its popup fails, for example when HP and
                        // SP are full, nothing is queued.
                        if (!ItemUtil.UseCheckRecoveryItemWithPopUp(
                            this.itemElement
                            , PlayerController.inst.isHPMax
                            , PlayerController.inst.isSPMax))
                        {
                            break;
                        }
                        // Marks all item buttons as in use and queues this slot's priority with
                        // ShortCutManager, which does the item use itself.
                        ShortCutManager.m_inst.AllItemUseFlag(true);
                        ShortCutManager.m_inst.ItemUseArrayAdd(priority);
                    }
                    break;

                case ShortcutKind.Skill:
                    if (this.skillInstance != null)
                    {
                        // Only skills whose skill_type is 6 are sent to CreateSkillCheck from
                        // here.
                        if (this.skillInstance.normalSkill.skill_type == 6)
                        {
                            // スキル生成
                            CreateSkillCheck();
                        }
                    }
                    // Runs for every skill release, whatever the type: it ends any charge,
                    // restores speed and sets the level back to -1.
                    ChargeEffectReset();
                    break;
            }
        }

        /// <summary>
        /// 常時
        /// クールタイム
        /// </summary>
        private void CoolTimeUpdate()
        {
            // An end time of 0 means no cooldown is running.
            if (this.m_CoolEndTime > 0)
            {
                if (UnityEngine.Time.time < this.m_CoolEndTime)
                {
                    // Fraction of the cooldown already passed. For example, start 10, end 20 and
                    // current time 15 give 0.5.
                    this.button.SetCoolTime(
                        (UnityEngine.Time.time - this.m_CoolStartTime) / (this.m_CoolEndTime - this.m_CoolStartTime) );
                }
                else
                {
                    // On expiry the end time is zeroed so this branch stops running. The overlay
                    // is hidden, the done effect plays, and the usable look is restored from
                    // notUseButton, which UseButtonCheck may have held back during the cooldown.
                    this.m_CoolEndTime = 0;
                    this.button.SetCoolTimeEnable(false);
                    this.button.StartCoolTimeDoneEffect();
                    button.SetUse(!this.notUseButton);
                }
            }
        }

        /// <summary>
        /// 常時
        /// チャージタイム
        /// </summary>
        private void ChargeTimeUpdate()
        {
            // No charging during a cooldown.
            if (m_CoolEndTime > 0)
            {
                return;
            }
            // The adjust status for this skill is passed to every charge-time and charge-level
            // lookup below.
            var skillAdjReq = PlayerController.inst.GetSkillAdjustStatus(skillInstance.skillitem.skill_item_no);
            // The current level's window is recomputed every frame while the button is held, the
            // skill can charge, and the maximum level has not been reached.
            if (isPressing && skillInstance.maxChargeLv>0 && skillInstance.maxChargeLv != chargeLv)
            {
                // At level -1 or 0, the window starts at the press. For example, a press at 5.0
                // with a level-0 charge time of 1.0 gives a window from 5.0 to 6.0.
                if (chargeLv <= 0)
                {
                    //ゲージOK, チャージ開始待ち
                    SetChargeTime(TouchStartTime, skillInstance.GetChargeTime(0, skillAdjReq) + TouchStartTime);
                }
                else
                {
                    // For higher levels, the window start is the press time plus the charge times
                    // of all lower levels. For example, at level 2 with times 1.0 and 1.5 and a
                    // press at 5.0, the start is 7.5 and the end is 7.5 plus the level-2 time.
                    var start = TouchStartTime;
                    for (var index = chargeLv - 1; index >= 0; index--)
                    {
                        start += skillInstance.GetChargeTime(index, skillAdjReq);
                    }
                    SetChargeTime(start, skillInstance.GetChargeTime(chargeLv, skillAdjReq) + start);
                }
            }

            // A nonzero start means a charge window is set; SetChargeTime(0, 0) elsewhere clears
            // it.
            if (this.m_ChargeStartTime > 0)
            {
                // チャージ期間中
                if (isPressing)
                {
                    // 最大チャージ未到達
                    if (chargeLv != skillInstance.maxChargeLv)
                    {
                        // チャージ開始前
                        if (chargeLv < 0)
                        {
                            // The first charging frame moves the level from -1 to 0, spawns the
                            // level-0 effect and shows the gauge.
                            ChargeEffectCreate(0);
                            chargeLv = 0;
                            button.SetChargeEnable(true);
                        }
                        else if (chargeLv < 3)
                        {
                            // 押下開始からの経過時間チェック
                            var next = skillInstance.GetChargeLv(Time.time - this.m_TouchStartTime, skillAdjReq);
                            // チャージLv変化判定
                            if (next != chargeLv)
                            {
                                ChargeEffectCreate(next);
                                chargeLv = next;
                            }
                        }

                        // チャージゲージ
                        var value = (UnityEngine.Time.time - this.m_ChargeStartTime) / (this.m_ChargeEndTime - this.m_ChargeStartTime);
                        // The gauge fills within the current level's window, from 0 at its start
                        // to 1 at its end.
                        this.button.SetChargeTime(this.chargeLv, value);
                    }
                    else
                    {
                        // At the maximum level the gauge is hidden, while the level and the effect
                        // stay.
                        this.button.SetChargeEnable(false);
                    }
                }
                else
                {
                    // OFF
                    this.button.SetChargeEnable(false);
                    // A release during charging clears the window and sets the level back to
                    // uncharged (-1).
                    this.m_ChargeStartTime = 0f;
                    chargeLv = -1;
                }
            }
        }

        /// <summary>
        /// 使用可能かどうかのチェック
        /// </summary>
        private void UseButtonCheck()
        {
            // While the button is unusable, any press is cancelled on every frame, not only when
            // the state changes.
            var newNotUse = !UseCheck();
            if (newNotUse)
            {
                this.isPressing = false;
                this.pressCancel = true;
            }
            // Button visuals change only on a transition. Becoming unusable also tears down any
            // charge.
            if (newNotUse != this.notUseButton)
            {
                if (newNotUse)
                {
                    Reset();
                }
                // During a cooldown the usable look is left alone; CoolTimeUpdate applies it from
                // notUseButton when the cooldown ends.
                if (Time.time > this.m_CoolEndTime)
                {
                    button.SetUse(!newNotUse);
                }
                this.notUseButton = newNotUse;
            }
        }

        /// <summary>
        /// A skill is usable only if all of these hold: not a GM skill, not force-stopped, not
        /// sealed, not watching PvP, enough SP, a matching weapon, not lobby-blocked, and learned
        /// unless the debug flag is set.
        /// </summary>
        private bool UseButtonCheck_Skill()
        {
            return !this.isGmSkill &&
                !this.forceNotUseSkill &&
                !this.sealedSkill &&
                !ShortCutManager.m_inst.IsPvpWatching &&
                this.SkillUseCostCheck() &&
                this.SkillUsedWeaponCheck() &&
                !is_not_exec_lobby &&
                (this.skillInstance.isLearned || ShortCutManager.m_inst.DebugSkillFlag);
        }

        /// <summary>
        /// Uses the same conditions as UseButtonCheck_Skill, kept as its own delegate so that it
        /// pairs with SealedCheck_Dash.
        /// </summary>
        private bool UseButtonCheck_Dash()
        {
            return !this.isGmSkill &&
                !this.forceNotUseSkill &&
                !this.sealedSkill &&
                !ShortCutManager.m_inst.IsPvpWatching &&
                this.SkillUseCostCheck() &&
                this.SkillUsedWeaponCheck() &&
                !is_not_exec_lobby &&
                (this.skillInstance.isLearned || ShortCutManager.m_inst.DebugSkillFlag);
        }

        /// <summary>
        /// Attack needs neither SP nor a skill instance; only PvP watching and the seal block it.
        /// </summary>
        private bool UseButtonCheck_Attack()
        {
            return !ShortCutManager.m_inst.IsPvpWatching && !this.sealedSkill;
        }

        /// <summary>
        /// Reads itemInfo without a null test. ShortCutSet for items assigns this delegate only
        /// after a non-null item with a positive count is set. A count that drops to 0 makes the
        /// button unusable.
        /// </summary>
        private bool UseButtonCheck_Item()
        {
            return !this.sealedSkill &&
            !ShortCutManager.m_inst.ShortcutItemUnavailable &&
            !isRecoveryInvalid &&
            itemInfo.m_itemNum > 0;
        }

        /// <summary>
        /// Jump, step, skill boost and emotion are blocked only by the seal.
        /// </summary>
        private bool UseButtonCheck_Jump()
        {
            return !this.sealedSkill;
        }

        private bool UseButtonCheck_Step()
        {
            return !this.sealedSkill;
        }

        private bool UseButtonCheck_SkillBoost()
        {
            return !this.sealedSkill;
        }

        private bool UseButtonCheck_Emotion()
        {
            return !this.sealedSkill;
        }

        /// <summary>
        /// Used for empty buttons and unsupported kinds, which are therefore never usable.
        /// </summary>
        private bool UseButtonCheck_None()
        {
            return false;
        }

        /// <summary>
        /// スキル使用不可を再チェック
        /// </summary>
        private void SealedButtonCheck()
        {
            // The button is told only when the sealed state actually changes.
            var inUse = this.sealedSkill;
            this.sealedSkill = this.SealedCheck();
            if (inUse != this.sealedSkill)
            {
                this.button.SetSealed(this.sealedSkill);
            }
        }

        /// <summary>
        /// スキル使用不可
        /// Condition
        /// </summary>
        /// <returns></returns>
        private bool SealedCheck_Skill()
        {
            // Sealed when a condition restricts the action type or this skill item is restricted.
            // Every check except those for item and emotion reads skillItemElement; for attack,
            // jump, step and skill boost this comes from ShortCutSet(kind, ele).
            return PlayerController.inst.IsRestrictActionCondition(Condition.ConditionRestrictType.Skill)
                || PlayerController.inst.IsRestrictSkill(this.skillItemElement.skill_item_no);
        }

        private bool SealedCheck_Dash()
        {
            return PlayerController.inst.IsRestrictActionCondition(Condition.ConditionRestrictType.Dash)
                || PlayerController.inst.IsRestrictSkill(this.skillItemElement.skill_item_no);
        }

        private bool SealedCheck_Attack()
        {
            return PlayerController.inst.IsRestrictActionCondition(Condition.ConditionRestrictType.Attack)
                || PlayerController.inst.IsRestrictSkill(this.skillItemElement.skill_item_no);
        }

        /// <summary>
        /// The item and emotion checks use only condition restrictions, because those kinds carry
        /// no skill element.
        /// </summary>
        private bool SealedCheck_Item()
        {
            return PlayerController.inst.IsRestrictActionCondition(Condition.ConditionRestrictType.Item);
        }

        private bool SealedCheck_Jump()
        {
            return PlayerController.inst.IsRestrictActionCondition(Condition.ConditionRestrictType.Jump)
                || PlayerController.inst.IsRestrictSkill(this.skillItemElement.skill_item_no);
        }

        private bool SealedCheck_Step()
        {
            return PlayerController.inst.IsRestrictActionCondition(Condition.ConditionRestrictType.Step)
                || PlayerController.inst.IsRestrictSkill(this.skillItemElement.skill_item_no);
        }

        private bool SealedCheck_SkillBoost()
        {
            return PlayerController.inst.IsRestrictActionCondition(Condition.ConditionRestrictType.SkillBoost)
                || PlayerController.inst.IsRestrictSkill(this.skillItemElement.skill_item_no);
        }

        private bool SealedCheck_Emotion()
        {
            return PlayerController.inst.IsRestrictActionCondition(Condition.ConditionRestrictType.Emotion);
        }

        private bool SealedCheck_None()
        {
            return false;
        }

        /// <summary>
        /// エフェクト再生
        /// </summary>
        /// <param name="in_effectLv">チャージLv</param>
		public void ChargeEffectCreate(int in_effectLv)
		{
            // Lv3以上は何もしない
            if (in_effectLv >= 3)
            {
                // Levels 3 and above keep the existing effect and sound unchanged.
                return;
            }

            // Destroys the previous sound and effect first, so at most one of each exists per
            // button.
            if (this.chargeSound!=null)
            {
                UnityEngine.Object.Destroy(this.chargeSound);
            }

			if (this.chargeEffect != null)
			{
                UnityEngine.Object.Destroy(this.chargeEffect);
			}
            var tmpPlayerTrans = PlayerController.inst.transform;
			// The effect is attached under the player's transform. If none is returned, the method
			// stops with chargeEffect null and no sound, so the speed handling in
			// CheckRemoveChargeEffect stays off.
			this.chargeEffect = EffectManager.SetChargeObject(tmpPlayerTrans, in_effectLv);

			if (this.chargeEffect == null)
			{
				return;
			}

            // エフェクトを見やすくする
            this.chargeEffect.transform.localPosition = new Vector3(0, 1.1f, 0);
            // Level 1 gets 0.2 as the third argument to AddSound; every other level gets 0.
            var level = in_effectLv == 1 ? 0.2f : 0;
            // The sound is created at the effect's world position, after the effect has been
            // raised 1.1 units above the player.
            this.chargeSound = SceneManager.soundManager.AddSound("Sound/024_EFFECT_CHANT01", this.chargeEffect.transform.position, level, true);
		}

        /// <summary>
        /// エフェクト破棄と状態リセット
        /// </summary>
        public void ChargeEffectReset()
        {
            // Speed goes back to normal only when an effect existed, which matches the only time
            // the 0.75 multiplier is applied.
            if (this.chargeEffect != null)
            {
                UnityEngine.Object.Destroy(this.chargeEffect);
                this.chargeEffect = null;
                PlayerSpeedChange(1);
            }

            // 押下時間が0.2秒未満なら効果音も破棄
            if (this.chargeSound != null && TouchedTime < 0.2f)
            {
                // The sound is destroyed only when the hold lasted under 0.2 seconds. Otherwise it
                // plays on, and the kept reference lets the next ChargeEffectCreate destroy it.
                UnityEngine.Object.Destroy(this.chargeSound);
                this.chargeSound = null;
            }
            // Level -1 and a cleared window put ChargeTimeUpdate back in its waiting state for the
            // next press.
            this.chargeLv = -1;
            this.SetChargeTime(0, 0);
            this.button.SetChargeEnable(false);
        }

        /// <summary>
        /// 使用するスキルSPのチェック
        /// </summary>
        /// <returns></returns>
        private bool SkillUseCostCheck()
        {
            // With no skill set, the SP check fails and the button stays unusable.
            if (skillInstance == null)
            {
                return false;
            }            
            var playerStatus = PlayerController.inst.playerStatus;
            var element = this.skillInstance.normalSkill;
            // The base SP cost goes through CalcSkillCost before the comparison.
            var spCost = PlayerController.inst.CalcSkillCost(element.consume_skill_point);
            // A strict comparison: SP exactly equal to the cost still passes.
            if (playerStatus.sp < spCost)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 装備箇所・装備種別 のチェック
        /// </summary>
        /// <returns>true: 使用可能</returns>
        private bool SkillUsedWeaponCheck()
        {
            // With no skill element, the weapon check fails.
            if (this.skillItemElement == null)
            {
                return false;
            }

            // By default the check uses the weapons equipped right now.
            var mainWeaponCategory = PlayerController.inst.GetEquipWeaponCategory();
            var subWeaponCategory = PlayerController.inst.GetLeftEquipWeaponCategory();
            var dualWeaponType = PlayerController.inst.GetDualWeaponType();

            // 指定装備箇所の判定
            if (this.m_eqListPacket != null && this.m_eqListbags != null)
            {
                long currUId = 0;
                int findNum = -1;
                int mainWeaponId = 0;
                int subWeaponId = 0;

                currUId = this.m_eqListPacket.inEquipItemList[0];
                findNum = Array.FindIndex( this.m_eqListbags, delegate (InventoryListResponsePacket.Bag obj) { return currUId == obj.itemUniqueNo; });
                if (findNum >= 0) { mainWeaponId = this.m_eqListbags[findNum].itemNo; }

                currUId = this.m_eqListPacket.inEquipItemList[1];
                findNum = Array.FindIndex( this.m_eqListbags, delegate (InventoryListResponsePacket.Bag obj) { return currUId == obj.itemUniqueNo; });
                if (findNum >= 0) { subWeaponId = this.m_eqListbags[findNum].itemNo; }

                mainWeaponCategory = ItemUtil.GetWeaponCategory(mainWeaponId);
                // The sub-weapon category is replaced only when a sub weapon was found; otherwise
                // the live left-hand category stays, while the dual type is computed with sub id
                // 0.
                if (subWeaponId > 0)
                {
                    subWeaponCategory = ItemUtil.GetWeaponCategory(subWeaponId);
                }
                dualWeaponType = ItemUtil.GetDualType(mainWeaponId, subWeaponId);
            }

            // The debug flag lets any weapon pass.
            return this.skillItemElement.IsUsedSkill(mainWeaponCategory, dualWeaponType, subWeaponCategory) || ShortCutManager.m_inst.DebugSkillFlag;
        }

        /// <summary>
        /// リセット
        /// </summary>
        public void Reset()
        {
            // Reset only tears down the charge; the assignment and cooldown stay.
            ChargeEffectReset();
        }
        /// <summary>
        /// 押下キャンセル
        /// </summary>
        public void ButtonCancel()
        {
            // Has no effect unless a press is in progress. Zeroing the timestamp makes TouchedTime
            // equal the current game time, so a kept charge sound will not be destroyed by the
            // reset below.
            if (this.isPressing)
            {
                this.pressCancel = true;
                this.isPressing = false;
                this.m_TouchStartTime = 0;

                this.SetChargeTime(0, 0);
                this.ChargeEffectReset();
            }

        }
        /// <summary>
        /// ボタン初期化
        /// </summary>
        public void ButtonReset()
        {
            // Clearing the button is the same as assigning nothing.
            ShortCutSet();
        }
        /// <summary>
        /// 設定をリセット
        /// </summary>
        public virtual void ShortCutSet()
        {
            // Clears everything back to the empty kind with checks that always return false.
            this.kind = ShortcutKind.Non;
            this.UseCheck = this.UseButtonCheck_None;
            this.SealedCheck = this.SealedCheck_None;
            this.itemInfo = null;
            this.skillInstance = null;
            this.skillItemElement = null;
            this.emotionElement = null;
            this.itemElement = null;
            this.IsUnavailable = false;
            this.isGmSkill = false;
            this.isRecoveryInvalid = false;

            this.m_CoolStartTime = 0;
            this.m_CoolEndTime = 0;
            // Restarting the press time keeps TouchedTime small right after a reassignment.
            this.m_TouchStartTime = Time.time;
            // Drops any equip snapshot and forced stop, so a reassigned button does not inherit
            // them.
            this.ResetUsedWeaponCheckEqlistInfo();
            this.ResetForceNotUseSkill();
            DispNumberSet(String.Empty);
            this.SetSkillBoostEnable(false);

            // Clears the shared item-in-use flag on ShortCutManager.
            ShortCutManager.m_inst.AllItemUseFlag(false);

            // Called without a null test, so RegistEvent must already have bound a button.
            this.button.SetNone();

            // With the None checks, the seal becomes false and usability false. If the button was
            // usable before, this transition runs Reset and shows it unusable, since the cooldown
            // is now 0.
            SealedButtonCheck();
            UseButtonCheck();
        }
        /// <summary>
        /// アイテムのショートカット設定
        /// </summary>
        /// <param name="in_info"></param>
        /// <param name="sTime"></param>
        /// <param name="eTime"></param>
        public virtual void ShortCutSet(ItemInfo in_info, float sTime, float eTime)
        {
            // A null item, a count of 0 or less, or no master data for the item number each fall
            // back to an empty button.
            this.itemElement = in_info != null ? GlobalResources.instance.itemData.find(in_info.m_itemNo) : null;
            if (in_info == null || in_info.m_itemNum <= 0 || this.itemElement == null)
            {
                this.ShortCutSet();
                return;
            }

            // 対象初期化
            this.kind = ShortcutKind.Item;
            this.UseCheck = this.UseButtonCheck_Item;
            this.SealedCheck = this.SealedCheck_Item;

            this.itemInfo = in_info;
            this.skillInstance = null;
            this.skillItemElement = null;
            this.emotionElement = null;
            this.m_TouchStartTime = Time.time;

            this.button.SetItem(this.itemInfo);

            // Forced, so the given times apply even when the start matches the previous
            // assignment. The immediate CoolTimeUpdate draws the overlay now, and if the cooldown
            // has already ended it plays the done effect.
            this.SetCoolTime(sTime, eTime, true);
            this.CoolTimeUpdate();

            this.IsUnavailable = false;
            this.isGmSkill = false;
            // notUseButton is set to false before the checks, so an unusable item produces a
            // transition that runs Reset and shows the button unusable.
            this.notUseButton = false;

            // Items show their count; every other assignment passes an empty string.
            DispNumberSet(this.itemInfo.m_itemNum.ToString());

            // 回復アイテム使用不可フィールド
            isRecoveryInvalid = ShortCutManager.m_inst.IsRecoveryInvalidField &&
                                this.itemElement.ItemSubKindId == 13;

            // 回復アイテム使用可否
            isRecoveryInvalid |= !(SceneManager.currentField != null
                && SceneManager.currentField.heal_item_use) ;

            // isBoost can only become true for the skill-boost kind, so this just clears the boost
            // display.
            this.SetSkillBoostEnable(false);

            ShortCutManager.m_inst.AllItemUseFlag(false);

            // isRecoveryInvalid now also blocks the item: a sub-kind 13 item in a recovery-invalid
            // field, or any item when no field is loaded or the field disallows heal items.
            SealedButtonCheck();
            UseButtonCheck();
        }
        /// <summary>
        /// スキルのショートカット設定
        /// </summary>
        /// <param name="in_skill"></param>
        /// <param name="in_textureName"></param>
        /// <param name="sTime"></param>
        /// <param name="eTime"></param>
        public virtual void ShortCutSet(SkillInstance in_skill, string in_textureName, float sTime, float eTime, EquipListResponsePacket EqListPacket, InventoryListResponsePacket.Bag[] bags, float eqPacketUseTime, float forceNotUseSkillTime)
        {
            // A null skill falls back to an empty button.
            if (in_skill == null)
            {
                this.ShortCutSet();
                return;
            }

            // 対象初期化
            this.kind = ShortcutKind.Skill;
            // The dash skill item gets its own pair of checks, which test the Dash condition
            // restriction instead of the Skill one.
            if (in_skill.SkillItemNo == GameConstants.DASH_SKILLITEM_NO)
            {
                this.UseCheck = this.UseButtonCheck_Dash;
                this.SealedCheck = this.SealedCheck_Dash;
            }
            else
            {
                this.UseCheck = this.UseButtonCheck_Skill;
                this.SealedCheck = this.SealedCheck_Skill;
            }

            this.itemInfo = null;
            this.skillInstance = in_skill;
            // The element comes from the instance, so the seal, weapon and lobby checks all read
            // the instance's skill item.
            this.skillItemElement = this.skillInstance.skillitem;
            this.emotionElement = null;
            this.itemElement = null;
            this.button.SetSkill( this.skillInstance );

            // Forced, so a reassigned skill always takes the given cooldown, even when its start
            // matches the previous one.
            this.SetCoolTime(sTime, eTime, true);
            this.CoolTimeUpdate();
            this.m_TouchStartTime = Time.time;

            this.IsUnavailable = false;
            this.isGmSkill = false;
            this.isRecoveryInvalid = false;
            this.notUseButton = false;

            // Stored only when the duration is positive; otherwise any snapshot already held is
            // kept.
            this.SetUsedWeaponCheckEqlistInfo(EqListPacket, bags, eqPacketUseTime);
            // Applied only when the time is positive; otherwise any running forced stop is kept.
            this.SetForceNotUseSkill(forceNotUseSkillTime);
            DispNumberSet(String.Empty);
            this.SetSkillBoostEnable(false);

            ShortCutManager.m_inst.AllItemUseFlag(false);

            // These checks run before isGmSkill is decided below, so a GM skill's unusable state
            // first shows on the next frame's UseButtonCheck.
            SealedButtonCheck();
            UseButtonCheck();

            // Because IS_ON_GMSK is false, the condition below holds on every server, so the GM
            // lookup always runs.
            bool IS_ON_GMSK = false;
            // GM職のスキルは使用不可扱い
            if (!GameSystemBase.isDevelopServer || !IS_ON_GMSK)
            {
                // Finds the skill-tree node with the same skill item number. If it belongs to the
                // GM job, the skill is blocked in UseButtonCheck_Skill and in CreateSkillCheck.
                var gm = GlobalResources.instance.skillTreeNodeList.Find(obj =>
                    skillItemElement.skill_item_no == obj.skillItem.skill_item_no);

                if (gm != null && gm.jobNo == ShortCutManager.GM_JOB_ID)
                {
                    this.isGmSkill = true;
                }
            }
        }
        /// <summary>
        /// エモーション
        /// </summary>
        /// <param name="in_emotionEle"></param>
        public virtual void ShortCutSet(EmotionElement in_emotionEle)
        {
            // A null emotion falls back to an empty button.
            if (in_emotionEle == null)
            {
                this.ShortCutSet();
                return;
            }
            this.kind = ShortcutKind.Emotion;
            this.UseCheck = this.UseButtonCheck_Emotion;
            this.SealedCheck = this.SealedCheck_Emotion;
            this.itemInfo = null;
            this.skillInstance = null;
            this.skillItemElement = null;
            this.emotionElement = in_emotionEle;
            this.itemElement = null;
            this.button.SetEmotion(this.emotionElement);

            this.IsUnavailable = false;
            this.isGmSkill = false;
            this.isRecoveryInvalid = false;
            this.notUseButton = false;

            // Emotions never have a cooldown, and ShortCutUpdate does no timer work for them.
            this.SetCoolTime(0, 0, true);
            m_TouchStartTime = Time.time;
            DispNumberSet(String.Empty);
            SetSkillBoostEnable(false);

            ShortCutManager.m_inst.AllItemUseFlag(false);

            SealedButtonCheck();
            UseButtonCheck();
        }
        /// <summary>
        /// 攻撃・スキルブースト等の初期化
        /// </summary>
        /// <param name="kind"></param>
        /// <param name="ele"></param>
        public virtual void ShortCutSet(ShortcutKind kind, SkillItemElement ele)
        {
            // Any kind other than attack, jump, step or skill boost gets the None checks, so it is
            // never usable.
            this.kind = kind;
            switch (kind)
            {
                case ShortcutKind.Attack:
                    this.UseCheck = this.UseButtonCheck_Attack;
                    this.SealedCheck = this.SealedCheck_Attack;
                    break;

                case ShortcutKind.Jump:
                    this.UseCheck = this.UseButtonCheck_Jump;
                    this.SealedCheck = this.SealedCheck_Jump;
                    break;

                case ShortcutKind.Step:
                    this.UseCheck = this.UseButtonCheck_Step;
                    this.SealedCheck = this.SealedCheck_Step;
                    break;

                case ShortcutKind.SkillBoost:
                    this.UseCheck = this.UseButtonCheck_SkillBoost;
                    this.SealedCheck = this.SealedCheck_SkillBoost;
                    break;

                default:
                    this.UseCheck = this.UseButtonCheck_None;
                    this.SealedCheck = this.SealedCheck_None;
                    break;
            }

            this.itemInfo = null;
            this.skillInstance = null;
            this.skillItemElement = ele;
            this.emotionElement = null;
            this.itemElement = null;
            this.m_TouchStartTime = Time.time;
            // Shown from the bare element, because these kinds have no skill instance at this
            // point.
            this.button.SetSkill(this.skillItemElement);

            // The cooldown is cleared first; the skill-boost and step cases may then replace it
            // with the player's own times.
            this.SetCoolTime(0, 0, true);

            this.IsUnavailable = false;
            this.isGmSkill = false;
            this.isRecoveryInvalid = false;
            this.notUseButton = false;

            DispNumberSet(String.Empty);

            var ctrl = PlayerController.inst;
            switch (kind)
            {
                // The boost display follows the player's boost state, and during the boost
                // cool-time state the button takes the player's cooldown times.
                case ShortcutKind.SkillBoost:
                    this.SetSkillBoostEnable(ctrl.isSkillBoost);
                    if(ctrl.skillBoostState == SKILLBOOST_STATE.COOL_TIME)
                    {
                        var currPos = ctrl.GetCacheUpdateTime();
                        SetCoolTime(ctrl.GetCoolStartTime(), ctrl.GetCoolEndTime(), true);
                    }
                    break;

                case ShortcutKind.Step:
                    this.SetSkillBoostEnable(false);
                    // Step uses the player's own step cooldown.
                    SetCoolTime(ctrl.StepCoolStartTime, ctrl.StepCoolEndTime, true);
                    // The instance built from the element is what lets step cooldowns pass the
                    // non-null test in SetSkillCoolTime.
                    this.skillInstance = new SkillInstance(ele);
                    this.CoolTimeUpdate(); // StepCoolTimeDoneEffectの判定のための先行呼び出し
                    break;

                default:
                    this.SetSkillBoostEnable(false);
                    break;
            }

            ShortCutManager.m_inst.AllItemUseFlag(false);

            SealedButtonCheck();
            UseButtonCheck();
        }

        /// <summary>
        /// スキルのみショートカット用
        /// </summary>
        public void ShortCutSet(SkillInstance skillInstance, SkillItemElement skillElement)
        {
            // Both arguments are required; either one null clears the button.
            if (skillInstance == null || skillElement == null)
            {
                ShortCutSet();
                return;
            }

            kind = ShortcutKind.Skill;

            // The same dash test as the other skill overload, but keyed on the element passed in.
            if (skillElement.skill_item_no == GameConstants.DASH_SKILLITEM_NO)
            {
                this.UseCheck = this.UseButtonCheck_Dash;
                this.SealedCheck = this.SealedCheck_Dash;
            }
            else
            {
                this.UseCheck = this.UseButtonCheck_Skill;
                this.SealedCheck = this.SealedCheck_Skill;
            }
            this.skillInstance = skillInstance;
            this.skillItemElement = skillElement;
            this.itemInfo = null;
            this.emotionElement = null;
            this.itemElement = null;
            this.m_TouchStartTime = Time.time;
            this.button.SetSkill(this.skillInstance);

            // The cooldown is taken from the instance itself. This overload leaves any equip
            // snapshot and forced stop already held in place.
            this.SetCoolTime(this.skillInstance.CoolStartTime, this.skillInstance.CoolEndTime, true);
            DispNumberSet(String.Empty);

            this.IsUnavailable = false;
            this.isGmSkill = false;
            this.isRecoveryInvalid = false;
            this.notUseButton = false;

            this.SetSkillBoostEnable(false);

            ShortCutManager.m_inst.AllItemUseFlag(false);

            SealedButtonCheck();
            UseButtonCheck();
        }
        /// <summary>
        /// スキル指定装備箇所用処理
        /// </summary>
        /// <param name="EqListPacket"></param>
        /// <param name="bags"></param>
        /// <param name="eqPacketUseTime"></param>
        public void SetUsedWeaponCheckEqlistInfo(EquipListResponsePacket EqListPacket, InventoryListResponsePacket.Bag[] bags, float eqPacketUseTime)
        {
            // A duration of zero or less is ignored, so it never clears a snapshot already held;
            // ResetUsedWeaponCheckEqlistInfo does that.
            if (eqPacketUseTime > 0f)
            {
                this.m_eqListPacket = EqListPacket;
                this.m_eqListbags = bags;
                this.m_eqPacketUseTime = eqPacketUseTime;
            }
        }

        /// <summary>
        /// スキル指定装備箇所用処理
        /// </summary>
        public void ResetUsedWeaponCheckEqlistInfo()
        {
            // Called directly or when the countdown in ShortCutUpdate expires. Afterwards the
            // weapon check uses the live equipment.
            this.m_eqListPacket = null;
            this.m_eqListbags = null;
            this.m_eqPacketUseTime = 0f;
        }

        /// <summary>
        /// スキル使用停止セット
        /// </summary>
        /// <param name="use_time"></param>
        public void SetForceNotUseSkill(float use_time)
        {
            // Zero or negative times are ignored; the block is lifted only by
            // ResetForceNotUseSkill.
            if (use_time > 0f)
            {
                this.forceNotUseSkill = true;
                this.forceNotUseSkillTime = use_time;
            }
        }

        /// <summary>
        /// スキル使用停止リセット
        /// </summary>
        public void ResetForceNotUseSkill()
        {
            // Lifts the block; UseButtonCheck_Skill and UseButtonCheck_Dash allow use again from
            // the next check.
            this.forceNotUseSkill = false;
            this.forceNotUseSkillTime = 0f;
        }

        /// <summary>
        /// アイテム数の設定
        /// </summary>
        /// <param name="itemNum"></param>
        private void DispNumberSet(string itemNum)
        {
            // The text shown takes priority in this order: the slot number during registration,
            // then the equip-set number for the CHANGESET skill, then the given count text.
            if (UIManager.inst.isShortcutRegist)
            {
                // The slot number is the page index times POKET_ITEM_COUNT plus priority. For
                // example, page 2, a count of 8 and priority 3 would show 19.
                this.button.SetButtonIndex( (ShortCutManager.m_inst.ShortCutIndex * ShortCutManager.POKET_ITEM_COUNT + this.priority).ToString() );
            }
            else if( this.skillItemElement != null && this.skillItemElement.charge0_normal_skill_id == "CHANGESET" )
            {
                // Shows the equip-set number saved under "EquipSetNo" plus the player number, or 1
                // when nothing is saved.
                this.button.SetChangeSetIndex(
                    PlayerPrefs.GetInt( "EquipSetNo" + PlayerController.inst.fieldPlayer.playerNo, 1 ).ToString()
                   );
            }
            else {
                this.button.SetItemCount(itemNum);
            }
        }

        /// <summary>
        /// クールタイム設定
        /// </summary>
        public void SetCoolTime( float stime, float etime, bool forceSet = false )
        {
            // Without forceSet, a call with the same start time as the current one is ignored, so
            // repeated updates for the same cooldown do nothing.
            if ( forceSet
                || this.m_CoolStartTime != stime)
            {
                // An end time that has already passed turns the overlay off and stores 0, meaning
                // no cooldown. For example, time 30 with an end of 25 stores 0.
                var nextCtOn = UnityEngine.Time.time < etime;
                this.button.SetCoolTimeEnable(nextCtOn);
                this.m_CoolStartTime = stime;
                this.m_CoolEndTime = nextCtOn ? etime : 0;
            }
        }

        /// <summary>
        /// スキルボタンのみのクールタイム設定
        /// </summary>
        /// <param name="stime"></param>
        /// <param name="etime"></param>
        public void SetSkillCoolTime( float stime, float etime )
        {
            // Ignored for buttons without a skill instance and for a start equal to the current
            // one, which also keeps the manager notification below from being sent twice.
            if (this.skillInstance == null
                || this.m_CoolStartTime == stime)
            {
                return;
            }

            this.SetCoolTime(stime, etime, false);
            // Hands the new times to ShortCutManager together with the skill number.
            ShortCutManager.m_inst.SkillCoolTimeSet(skillInstance, skillInstance.normalSkill.skill_no, stime, etime);
        }

        /// <summary>
        /// チャージ設定
        /// </summary>
        /// <param name="stime"></param>
        /// <param name="etime"></param>
        public void SetChargeTime(float stime, float etime)
        {
            // No validation is done here; (0, 0) is how callers clear the window, because
            // ChargeTimeUpdate treats a start of 0 as no charge.
            this.m_ChargeStartTime = stime;
            this.m_ChargeEndTime = etime;
        }

        /// <summary>
        /// スキル発動
        /// </summary>
        private void CreateSkillCheck()
        {
            // Never fires from an unusable button, a GM skill or an empty slot.
            if (notUseButton
                || isGmSkill
                || skillInstance == null)
            {
                return;
            }

            // スクリプトが設定されていない場合は、スキル予約処理をスキップする
            if (string.IsNullOrEmpty(this.skillInstance.normalSkill.script))
            {
                // A skill without a script opens the skill creation window instead of being
                // reserved.
                CreateWindowManager.CreateWindowManagerCreate(CreateWindowManager.CreateType.SKILL);
            }
            else
            {
                // ショートカットのスキル予約時に使われる処理
                bool isPossibleReservation = ShortCutManager.m_inst.SetCreateExecReservation(priority);
                // An accepted reservation marks this slot as the current touch button; a refused
                // one cancels the press.
                if (isPossibleReservation)
                {
                    TouchButtonManager.SetNow((TouchButtonManager.ButtonType)priority);
                }
                else
                {
                    pressCancel = true;
                }
            }
        }

        /// <summary>
        /// 移動速度設定
        /// </summary>
        /// <param name="value"></param>
        private void PlayerSpeedChange(float value)
        {
            // The speed is the base speed times (1 + the move-speed status) times the multiplier.
            // For example, walk 4 with a bonus of 0.25 and a multiplier of 0.75 gives 3.75.
            var ctrl = PlayerController.inst;
            var statusChangeRate = 1f + ctrl.finalStatusMoveSpeed;
            ctrl.walkSpeed = ctrl.ConstantData.walkSpeed * statusChangeRate * value;
            ctrl.SetRunSpeed(ctrl.ConstantData.runSpeed * statusChangeRate * value);
        }

        /// <summary>
        /// ボタン押下から経過した時間取得
        /// </summary>
        public float TouchedTime
        {
            // Seconds since the last recorded press, or since the last assignment, which also
            // resets the timestamp.
            get { return UnityEngine.Time.time - this.m_TouchStartTime; }
        }

        /// <summary>
        /// 指定スキルが設定されているか
        /// </summary>
        public bool IsInSkillItem(int skill_item_no)
        {
            // An empty button, or one holding an item or emotion, matches no skill item number.
            if (this.skillItemElement == null)
            {
                return false;
            }

            return this.skillItemElement.skill_item_no == skill_item_no;
        }

        #endregion --- 動作 ---

        /// <summary>
        /// スキルブースト中の毎フレーム更新
        /// </summary>
        private void UpdateSkillBoostFrameExec()
        {
            // Only does work while boosting, and the gauge ratio is clamped to the range 0 to 1.
            if (isBoost)
            {
                var percent = PlayerController.inst.GetBoostLimitTimeRatio();
                button.SetSkillBoost(Mathf.Clamp01(percent));
                // When the player's boost ends, the display is turned off and the player's
                // cooldown is picked up without forcing, so it applies only when its start differs
                // from the current one.
                if (!PlayerController.inst.isSkillBoost)
                {
                    SetSkillBoostEnable(false);
                    SetCoolTime(PlayerController.inst.GetCoolStartTime(),
                        PlayerController.inst.GetCoolEndTime());
                    isBoost = false;
                }
            }
        }

        /// <summary>
        /// isBoost can be true only on the skill-boost kind. Enabling paints the gauge at once
        /// through UpdateSkillBoostFrameExec; disabling hides it and sets it to 0.
        /// </summary>
        public void SetSkillBoostEnable(bool boost)
        {
            this.isBoost = boost && this.kind == ShortcutKind.SkillBoost;
            if (this.isBoost)
            {
                button.SetSkillBoostEnable(true);
                UpdateSkillBoostFrameExec();
            }
            else
            {
                this.button.SetSkillBoostEnable(false);
                this.button.SetSkillBoost(0.0f);
            }

        }
    }
}
