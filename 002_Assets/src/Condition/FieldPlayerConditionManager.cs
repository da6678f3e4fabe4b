/*
 * Owns the list of active conditions for one FieldPlayerController and keeps it in step with the
 * condition data and buff data passed to SetCondition and SetBuf. For each condition type, those
 * calls look up the existing entry. They then start a new one through a Start method, refresh its
 * remaining time, or end and remove it. UpdateCondition ticks every entry and drops those whose
 * time has run out, and the query methods fold all entries into one answer. Virtual Create methods
 * choose which ICondition class each Start method builds, so a derived manager can swap in its own
 * types.
 */
using UnityEngine;
using Neptune.Field;
using System.Collections.Generic;

namespace Condition
{
    public class FieldPlayerConditionManager
    {
        /// <summary>
        /// Height passed as the effect offset for the conditions whose effect sits above the
        /// character.
        /// </summary>
        public const float HeadHeight = 1.7f;
        public static readonly string kStunEffectID = "STUN";
        public static readonly string kPoisonEffectID = "POISON";
        public static readonly string kSleepEffectID = "SLEEP";
        public static readonly string kSickEffectID = "SICK";
        public static readonly string kResistanceEffectID = "RESISTANCE";
		public static readonly string kSealedSkillEffectID = "SEALED_SKILL";
        public static readonly string kBreakWeaponEffectID = "BREAK_WEAPON";
        public static readonly string kBreakArmorEffectID = "BREAK_ARMOR";
		public static readonly string kAntiHealEffectID = string.Empty;
		public static readonly string kFrostbiteEffectID = "FROSTBITE";
		public static readonly string kBleedEffectID = "BLOOD";
		public static readonly string kSilenceEffectID = "SILENT_02";
		public static readonly string kPetrifyEffectID = "STONE";
		public static readonly string kStopEffectID = "MOVEBAN";
		public static readonly string kShockEffectID = "PALSY";
		public static readonly string kBlindEffectID = string.Empty;
		public static readonly string kFlashEffectID = string.Empty;
		public static readonly string kDetainEffectID = "RESTRAINT";
		public static readonly string kConfuseEffectID = "CONFUSION";
		public static readonly string kFearEffectID = "FEAR";
	    public static readonly string kCurseEffectID = "CURSE";

        public static readonly string kStunIconName = "StunIcon";
        public static readonly string kPoisonIconName = "PoisonIcon";
        public static readonly string kSleepIconName = "SleepIcon";
        public static readonly string kSickIconName = "VirusIcon";
        public static readonly string kResistanceIconName = "resist";
        public static readonly string kSealedSkillIconName = "seal";
        public static readonly string kBreakWeaponIconName = "break_wep";
        public static readonly string kBreakArmorIconName = "break_armor";
		public static readonly string kAntiHealIconName = "antiheal";
		public static readonly string kFrostbiteIconName = "FrostbiteIcon";
        public static readonly string kBleedIconName = "blood";
		public static readonly string kSilenceIconName = "silent_02";
		public static readonly string kPetrifyIconName = "stone";
		public static readonly string kStopIconName = "moveban";
		public static readonly string kShockIconName = "palsy";
		public static readonly string kBlindIconName = "blind";
		public static readonly string kFlashIconName = "flash";
		public static readonly string kDetainIconName = "restraint";
		public static readonly string kConfuseIconName = "confusion";
		public static readonly string kFearIconName = "fear";
	    public static readonly string kCurseIconName = "curse";

        /// <summary>
        /// Resource paths handed to CreateScreenEffectCondition by StartFlash and StartBlind.
        /// </summary>
        public static readonly string kFlashScreenEffectPath = "UGUI/Condition/FlashConditionPanel";
        public static readonly string kBlindScreenEffectPath = "UGUI/Condition/BlindConditionPanel";

        protected FieldPlayerController owner;

        /// <summary>
        /// Holds at most one entry per ConditionType when entries come through SetCondition and
        /// SetBuf. Those methods create an entry only when FindCondition finds none, or after
        /// removing the old one.
        /// </summary>
        private List<ICondition> conditions = new List<ICondition>();

        public FieldPlayerConditionManager(FieldPlayerController owner)
        {
            this.owner = owner;
        }

        public virtual void UpdateCondition(float delta_time)
        {
            // Walks backwards so RemoveAt does not shift an unvisited entry into the current
            // index.
            for(int i = conditions.Count - 1; i >= 0; i--)
            {
                conditions[i].UpdateCondition(delta_time);

                if(!conditions[i].IsAnyCondition())
                {
                    // EndCondition runs before removal so the entry's effect and icon are cleared.
                    conditions[i].EndCondition();
                    conditions.RemoveAt(i);
                }
            }
        }
        
        public bool IsAnyCondition()
        {
            // True while any entry is listed. An entry whose time reached zero stays listed until
            // the next UpdateCondition removes it.
            return conditions.Count > 0;
        }

        public bool IsRestrictAction(ConditionRestrictType type)
        {
            for (int i = 0; i < conditions.Count; i++)
            {
                if (conditions[i].IsRestrictAction(type))
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsRestrictSkill(int skillItemNo)
        {
            for (int i = 0; i < conditions.Count; i++)
            {
                if ( conditions[i].IsRestrictSkill( skillItemNo ) )
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsAnimationEnable()
        {
            // Returns false if any single entry disables animation, as a PetrifyCondition does
            // while active. An empty list gives true.
            for (int i = 0; i < conditions.Count; i++)
            {
                if ( !conditions[i].IsAnimationEnable() )
                {
                    return false;
                }
            }

            return true;
        }

        public Vector2 AdjustInput(Vector2 input)
        {
            // Each entry's output feeds the next. With EffectIconCondition entries, one Move
            // restriction is enough to zero the result.
            for (int i = 0; i < conditions.Count; i++)
            {
                input = conditions[i].AdjustInput(input); 
            }
            return input;
        }

        /// <summary>
        /// Virtual factory used by most Start methods; overriding it changes the ICondition class
        /// they build. This version returns a plain EffectIconCondition.
        /// </summary>
        protected virtual ICondition CreateEffectIconCondition()
        {
            return new EffectIconCondition();
        }

		protected virtual ICondition CreateSealedSkillCondition( FieldPlayerControllerInfo.ConditionInfo.RestrictSkillInfo[] sealedSkills )
        {
            return new EffectIconCondition();
        }

        protected virtual ICondition CreateConfuseCondition()
        {
            return new EffectIconCondition();
        }

        /// <summary>
        /// Receives the screen panel path from StartFlash or StartBlind. The base version returns a
        /// plain EffectIconCondition.
        /// </summary>
        protected virtual ICondition CreateScreenEffectCondition(string screenEffectPath)
        {
            return new EffectIconCondition();
        }

        protected virtual ICondition CreatePetrifyCondition()
        {
			// The only one of these base factories that returns a subclass. This makes petrify
			// stop skills and disable animation.
			return new PetrifyCondition();
        }

		protected virtual ICondition CreateFearCondition(float time)
		{
			return new EffectIconCondition();
		}
		
		protected void AddCondition(ICondition condition)
		{
			conditions.Add(condition);
		}

		private ICondition FindCondition(ConditionType type)
		{
            // Returns the first entry of the given type, or null when none matches. The Count
            // check only short-cuts the empty case.
            return conditions.Count > 0 ? conditions.Find(cond => cond.conditionType == type) : null;
		}

		/// <summary>
		/// Applies every condition type from one ConditionInfo, each through the private
		/// SetCondition with its own rest time and Start method. Types are handled independently,
		/// so one call can start some entries, refresh others and end the rest.
		/// </summary>
		public void SetCondition( FieldPlayerControllerInfo.ConditionInfo info, FieldPlayerController target_controller, OverheadPanel.OverheadPanelFPC life_bar_panel )
		{
			//スタンの設定
			this.SetCondition( ConditionType.Stun, info.stun_restTime, info, StartStun );

			//睡眠の設定
			this.SetCondition( ConditionType.Sleep, info.sleep_restTime, info, StartSleep );

			//スキル封印の設定
            this.SetCondition(ConditionType.SealedSkill, info.longest_restrict_skill_rest_time, info, StartSealedSkill, true);

            //毒の設定
            this.SetCondition(ConditionType.Poison, info.poison_restTime, info, StartPoison);

            //凍傷の設定
            this.SetCondition(ConditionType.Frostbite, info.frostbite_restTime, info, StartFrostbite);

            //病の設定
            this.SetCondition(ConditionType.Sick, info.sick_restTime, info, StartSick);

            //アンチヒールの設定
			this.SetCondition( ConditionType.AntiHeal, info.antiHeal_restTime, info, StartAntiHeal );

			//状態異常無効の設定
			this.SetCondition( ConditionType.ResistCondition, info.resistcond_restTime, info, StartResistance );

            //出血の設定
            this.SetCondition(ConditionType.Bleed, info.bleed_restTime, info, StartBleed);

            //沈黙の設定
            this.SetCondition(ConditionType.Silence, info.silence_restTime, info, StartSilence);

            //石化の設定
            this.SetCondition(ConditionType.Petrify, info.petrify_restTime, info, StartPetrify);

            //静止の設定
            this.SetCondition(ConditionType.Stop, info.stop_restTime, info, StartStop);

            //衝撃の設定
            this.SetCondition(ConditionType.Shock, info.shock_restTime, info, StartShock);

            //閃光の設定
            this.SetCondition(ConditionType.Flash, info.flash_restTime, info, StartFlash);

            //盲目の設定
            this.SetCondition(ConditionType.Blind, info.blind_restTime, info, StartBlind);

            //拘束の設定
            this.SetCondition(ConditionType.Detain, info.detain_restTime, info, StartDetain);

            //混乱の設定
            this.SetCondition(ConditionType.Confuse, info.confuse_restTime, info, StartConfuse);

			//恐怖の設定
			this.SetCondition( ConditionType.Fear, info.fear_restTime, info, StartFear );

            //呪いの設定
            this.SetCondition(ConditionType.Curse, info.curse_restTime, info, StartCurse);
		}

        /// <summary>
        /// Decides per type. A positive restTime starts or refreshes the entry; zero or less ends
        /// and removes it. Example: stun at 3 with a stun entry already listed calls
        /// UpdateRestTime(3) on that entry. Stun at 0 ends it. Stun at 3 with none listed calls
        /// createFunc, which starts and adds a new entry.
        /// </summary>
        private void SetCondition( ConditionType type, float restTime, FieldPlayerControllerInfo.ConditionInfo param, System.Action<FieldPlayerControllerInfo.ConditionInfo> createFunc, bool forceReset = false)
        {
            ICondition condition = this.FindCondition(type);

            if (restTime > 0)
            {
                // forceReset always ends the old entry and builds a new one, so the factory sees
                // the current info. SealedSkill uses this so that CreateSealedSkillCondition
                // receives the latest restrictSkills, not just a new time.
                if (forceReset)
                {
                    if (condition != null)
                    {
                        condition.EndCondition();

                        this.conditions.Remove(condition);
                    }

                    createFunc(param);
                }
                else
                {
                    if (condition == null)
                    {
                        createFunc(param);
                    }
                    else
                    {
                        condition.UpdateRestTime(restTime);
                    }
                }
            }
            else
            {
                if (condition != null)
                {
                    condition.EndCondition();

                    this.conditions.Remove(condition);
                }
            }
        }

		/// <summary>
		/// Handles the weapon and armor break debuffs from buff data, in the same way SetCondition
		/// handles conditions.
		/// </summary>
		public void SetBuf( FieldPlayerController.IncompleteBufInfo buf, FieldPlayerController target_controller, OverheadPanel.OverheadPanelFPC life_bar_panel )
		{
			//武器破壊の設定
			this.SetBuf( ConditionType.BreakWeapon, buf.weaponRate_restTime, buf.weaponRate_val, buf, StartBreakWeapon );

			//防具破壊の設定
			this.SetBuf( ConditionType.BreakArmor, buf.armorRate_restTime, buf.armorRate_val, buf, StartBreakArmor );
		}

		private void SetBuf( ConditionType type, float restTime, float val, FieldPlayerController.IncompleteBufInfo param, System.Action<FieldPlayerController.IncompleteBufInfo> createFunc )
		{
			ICondition condition = this.FindCondition( type );

			// Only a negative rate with time left counts as a break. For example, weaponRate_val
			// -10 with 5 seconds starts or refreshes BreakWeapon. A rate of 0 or above ends it
			// even if time remains.
			if ( val < 0 && restTime > 0 )
			{
				if ( condition == null )
				{
					createFunc( param );
				}
				else
				{
					condition.UpdateRestTime( restTime );
				}
			}
			else
			{
				if ( condition != null )
				{
					condition.EndCondition();

					this.conditions.Remove( condition );
				}
			}
		}

        /// <summary>
        /// Ends every entry first so each one removes its effect and icon, then empties the list.
        /// </summary>
        public virtual void StartNormal( OverheadPanel.OverheadPanelFPC life_bar_panel )
        {
			//状態異常リストをクリア
			for ( int i = 0; i < this.conditions.Count; ++i )
			{
				this.conditions[i].EndCondition();
			}
			
			this.conditions.Clear();
        }

		/// <summary>
		/// Each Start method follows the same pattern. It builds an entry through a factory, starts
		/// it with the rest time, effect, icon, type and restriction flags, then adds it to the
		/// list. The seven-argument overload binds the effect to the owner's GameObject with
		/// rotation following.
		/// </summary>
		protected void StartStun( FieldPlayerControllerInfo.ConditionInfo info )
		{
			//スタンを開始
			ICondition condition = this.CreateEffectIconCondition();

            condition.StartCondition(
				info.stun_restTime,
				owner,
				kStunEffectID,
				kStunIconName,
				ConditionType.Stun,
				ConditionRestrictType.All,
				HeadHeight);

            this.AddCondition(condition);
		}
		
		protected void StartPoison(FieldPlayerControllerInfo.ConditionInfo info)
        {
            //毒を開始
            ICondition condition = this.CreateEffectIconCondition();

            // Poison restricts nothing, so it only shows its visuals and counts down.
            condition.StartCondition(
                info.poison_restTime,
                owner,
                kPoisonEffectID,
                kPoisonIconName,
                ConditionType.Poison,
				ConditionRestrictType.None,
                HeadHeight);

            this.AddCondition(condition);
        }

		protected void StartSleep(FieldPlayerControllerInfo.ConditionInfo info)
        {
            //睡眠を開始
            ICondition condition = this.CreateEffectIconCondition();

            condition.StartCondition(
                info.sleep_restTime,
                owner,
                kSleepEffectID,
                kSleepIconName,
                ConditionType.Sleep,
                ConditionRestrictType.All,
				HeadHeight);

            this.AddCondition(condition);
        }

		protected void StartSick(FieldPlayerControllerInfo.ConditionInfo info)
        {
            //病を開始
            ICondition condition = this.CreateEffectIconCondition();

            condition.StartCondition(
                info.sick_restTime,
                owner,
                kSickEffectID,
                kSickIconName,
                ConditionType.Sick,
				ConditionRestrictType.None,
				HeadHeight);

            this.AddCondition(condition);
        }

		protected void StartSilence( FieldPlayerControllerInfo.ConditionInfo info )
        {
            //沈黙を開始
            ICondition condition = this.CreateEffectIconCondition();

            // Silence restricts only the Skill flag and places its effect at the character's
            // origin height.
            condition.StartCondition(info.silence_restTime, owner, kSilenceEffectID, kSilenceIconName, ConditionType.Silence, ConditionRestrictType.Skill, 0);

            this.AddCondition(condition);
        }

		protected void StartResistance( FieldPlayerControllerInfo.ConditionInfo info )
		{
			//状態異常無効状態を開始
			ICondition condition = this.CreateEffectIconCondition();

			// Uses the long overload to derive the height from the character's tall value. For
			// example, tall 1.8 gives an offset of -0.5.
			condition.StartCondition(
				info.resistcond_restTime,
				owner,
				kResistanceEffectID,
				kResistanceIconName,
				ConditionType.ResistCondition,
                ConditionRestrictType.None,
				owner.gameObject,
				/* アイコンと被らないように、キャラクターの高さを利用して調整 */
				owner.fieldPlayer.tall - 2.3f,
				true );

			this.AddCondition( condition );
		}

		protected void StartSealedSkill( FieldPlayerControllerInfo.ConditionInfo info )
		{
			//スキル封印を開始
			ICondition condition = this.CreateSealedSkillCondition( info.restrictSkills );

			// Its flags are None, so IsRestrictAction never blocks for it. Any per-skill blocking
			// has to come from IsRestrictSkill on the entry the factory built.
			condition.StartCondition(
				info.longest_restrict_skill_rest_time,
				owner,
                kSealedSkillEffectID,
                kSealedSkillIconName,
				ConditionType.SealedSkill,
                ConditionRestrictType.None,
				0 );

			this.AddCondition( condition );
		}

		protected void StartBreakWeapon( FieldPlayerController.IncompleteBufInfo buf )
		{
			// The effect follows the right weapon when its transform exists, and falls back to the
			// character itself otherwise.
			GameObject obj = owner.gameObject;

			if ( owner.right_weapon_transform != null )
			{
				obj = owner.right_weapon_transform.gameObject;
			}
			
			ICondition condition = this.CreateEffectIconCondition();
			
			// Uses height -1 and no rotation binding, unlike the head effects.
			condition.StartCondition(
				buf.weaponRate_restTime,
				owner,
				kBreakWeaponEffectID,
				kBreakWeaponIconName,
				ConditionType.BreakWeapon,
				ConditionRestrictType.None,
				obj,
				-1,
				false );
			
			this.AddCondition( condition );
		}

		protected void StartBreakArmor( FieldPlayerController.IncompleteBufInfo buf )
		{
			// Looks up the Spine1 bone for the effect, falling back to the character's GameObject
			// when getBone returns null.
			Transform plate = owner.getBone( "Spine1" );
			GameObject obj = owner.gameObject;

			if ( plate != null )
			{
				obj = plate.gameObject;
			}
			
			ICondition condition = this.CreateEffectIconCondition();
			
			condition.StartCondition(
				buf.armorRate_restTime,
				owner,
				kBreakArmorEffectID,
				kBreakArmorIconName,
				ConditionType.BreakArmor,
				ConditionRestrictType.None,
				obj,
				-1,
				false );
			
			this.AddCondition( condition );
		}

		protected void StartAntiHeal( FieldPlayerControllerInfo.ConditionInfo info )
		{
			//アンチヒールを開始
			ICondition condition = this.CreateEffectIconCondition();
			
			condition.StartCondition(
				info.antiHeal_restTime,
				owner,
				kAntiHealEffectID,
				kAntiHealIconName,
				ConditionType.AntiHeal,
                ConditionRestrictType.None,
				HeadHeight);
			
			this.AddCondition( condition );
		}

        protected void StartFrostbite(FieldPlayerControllerInfo.ConditionInfo info)
        {
            //凍傷を開始
            ICondition condition = this.CreateEffectIconCondition();

            condition.StartCondition(
                info.frostbite_restTime,
                owner,
                kFrostbiteEffectID,
                kFrostbiteIconName,
                ConditionType.Frostbite,
				ConditionRestrictType.None,
				HeadHeight);

            this.AddCondition(condition);
        }

        protected virtual void StartConfuse(FieldPlayerControllerInfo.ConditionInfo info)
        {
            //混乱を開始
            ICondition condition = this.CreateConfuseCondition();

            condition.StartCondition(
                info.confuse_restTime,
                owner,
                kConfuseEffectID,
                kConfuseIconName,
                ConditionType.Confuse,
                ConditionRestrictType.None,
                0);

            this.AddCondition(condition);
        }

        protected void StartStop( FieldPlayerControllerInfo.ConditionInfo info )
        {
            //静止を開始
            ICondition condition = this.CreateEffectIconCondition();

            // Stop blocks Jump, Step, Dash and Move but leaves Skill and Emotion free. StartDetain
            // adds those two flags.
            condition.StartCondition(
                info.stop_restTime,
                owner,
                kStopEffectID,
                kStopIconName,
                ConditionType.Stop,
				ConditionRestrictType.Jump | ConditionRestrictType.Step | ConditionRestrictType.Dash | ConditionRestrictType.Move,
				0 );

            this.AddCondition(condition);
        }

        protected void StartFlash(FieldPlayerControllerInfo.ConditionInfo info)
        {
            //閃光を開始
            ICondition condition = this.CreateScreenEffectCondition(kFlashScreenEffectPath);

            condition.StartCondition(
                info.flash_restTime,
                owner,
                kFlashEffectID,
                kFlashIconName,
                ConditionType.Flash,
                ConditionRestrictType.None,
                0 );

            this.AddCondition(condition);
        }

        protected void StartBlind(FieldPlayerControllerInfo.ConditionInfo info)
        {
            //盲目を開始
            ICondition condition = this.CreateScreenEffectCondition(kBlindScreenEffectPath);

            condition.StartCondition(
                info.blind_restTime,
				owner,
				kBlindEffectID,
                kBlindIconName,
                ConditionType.Blind,
				ConditionRestrictType.None,
				0 );

            this.AddCondition(condition);
        }

        protected void StartBleed(FieldPlayerControllerInfo.ConditionInfo info)
        {
            //出血の設定
            ICondition condition = this.CreateEffectIconCondition();

            condition.StartCondition(
                info.bleed_restTime,
                owner,
                kBleedEffectID,
                kBleedIconName,
                ConditionType.Bleed,
                ConditionRestrictType.None,
                0);

            this.AddCondition(condition);
        }
		
		protected void StartPetrify( FieldPlayerControllerInfo.ConditionInfo info )
        {
			// PetrifyCondition also stops the current skill when it starts.
			ICondition condition = this.CreatePetrifyCondition();

			condition.StartCondition(
				info.petrify_restTime,
				owner,
				kPetrifyEffectID,
				kPetrifyIconName,
				ConditionType.Petrify,
                ConditionRestrictType.All,
				0);

			this.AddCondition( condition );
        }

		protected void StartShock(FieldPlayerControllerInfo.ConditionInfo info)
		{
			//衝撃の設定
			ICondition condition = this.CreateEffectIconCondition();

			condition.StartCondition(
				info.shock_restTime,
				owner,
				kShockEffectID,
				kShockIconName,
				ConditionType.Shock,
                ConditionRestrictType.None,
				0);

			this.AddCondition( condition );
		}
	
		protected void StartDetain(FieldPlayerControllerInfo.ConditionInfo info)
		{
			//拘束を開始
			ICondition condition = this.CreateEffectIconCondition();
			
			condition.StartCondition(
				info.detain_restTime,
				owner,
				kDetainEffectID,
				kDetainIconName,
				ConditionType.Detain,
				ConditionRestrictType.Skill | ConditionRestrictType.Emotion | ConditionRestrictType.Jump | ConditionRestrictType.Step | ConditionRestrictType.Dash | ConditionRestrictType.Move,
				0 );
			
			this.AddCondition( condition );
		}

		protected void StartFear( FieldPlayerControllerInfo.ConditionInfo info )
		{
			// Fear is the only case whose factory receives the rest time.
			ICondition condition = this.CreateFearCondition( info.fear_restTime );

			condition.StartCondition(
				info.fear_restTime,
				owner,
				kFearEffectID,
				kFearIconName,
				ConditionType.Fear,
				ConditionRestrictType.None,
				0);
			
			this.AddCondition( condition );
		}
	
		protected void StartCurse( FieldPlayerControllerInfo.ConditionInfo info )
		{
			//呪いを開始
			ICondition condition = this.CreateEffectIconCondition();

			condition.StartCondition(
				info.curse_restTime,
				owner,
				kCurseEffectID,
				kCurseIconName,
				ConditionType.Curse,
				ConditionRestrictType.None,
				0
			);

			this.AddCondition( condition );
		}
	}
}
