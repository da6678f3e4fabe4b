/*
 * Keeps the client's copy of the skill boost state (NONE, VALID or COOL_TIME) and counts down its
 * remaining times locally from the moment server data arrives. SetSkillBoostInfo stores a server
 * snapshot, anchoring the remaining times to Time.time at that call. It also builds a per-skill
 * list of boost buffs that carry DissNum, AbsorbHP or AbsorbMP effects. The update action is
 * swapped per state, and when invoked it moves VALID to COOL_TIME and COOL_TIME to NONE once the
 * countdown runs out, firing the matching change event on each entry. The CheckBuffEnable
 * overloads and CheckSkillBoostTarget answer queries against the stored lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SkillBoost
{
    public class SkillBoostInfo
    {
        /// <summary>
        /// The events are null on a new instance, so these checks install no-op handlers and
        /// SetUpdate can invoke them without null checks. The initial SetUpdate(NONE) makes update
        /// a no-op.
        /// </summary>
        public SkillBoostInfo()
        {
            state = SKILLBOOST_STATE.NONE;
            if(changeBoostStateAction == null)
            {
                changeBoostStateAction = () => { };
            }
            if (changeCoolTimeStateAction == null)
            {
                changeCoolTimeStateAction = () => { };
            }
            if (changeNoneStateAction == null)
            {
                changeNoneStateAction = () => { };
            }
            SetUpdate(state);
        }

        /// <summary>
        /// Within this class, state changes only in the constructor, SetSkillBoostInfo,
        /// ResetSkillBoostInfo and the update ticks, and each change is followed by SetUpdate.
        /// </summary>
        public SKILLBOOST_STATE state { get; protected set; }
        /// <summary>
        /// Full boost and cool durations from the server; they serve only as ratio denominators and
        /// to back-compute start times.
        /// </summary>
        private float boostTime;
        private float coolTime;

        public bool isSkillBoost { get { return state == SKILLBOOST_STATE.VALID; } }
        public bool isCoolTime { get { return state == SKILLBOOST_STATE.COOL_TIME; } }
        public bool isNone { get { return state == SKILLBOOST_STATE.NONE; } }

        public event Action changeBoostStateAction;
        public event Action changeCoolTimeStateAction;
        public event Action changeNoneStateAction;

        /// <summary>
        /// Per-state tick: a no-op in NONE, BoostUpdate in VALID and CoolUpdate in COOL_TIME.
        /// Time-based transitions happen only when a caller invokes it.
        /// </summary>
        public Action update { get; protected set; }
        /// <summary>
        /// startTime is the Time.time the countdowns are measured from. boostLimitTime and
        /// coolLimitTime are the amounts remaining at that moment, in Time.time units, not absolute
        /// end times.
        /// </summary>
        private float startTime = 0.0f;
        private float boostLimitTime = 0.0f;
        private float coolLimitTime = 0.0f;
        /// <summary>
        /// All boosted skill numbers, unfiltered. CheckSkillBoostTarget reads this list, while the
        /// buff queries use the filtered boostSkillBuffList.
        /// </summary>
        private List<int> boostSkillIDList = null;
        //ブーストスキルが持っているバフ
        private class skillBoostBuffList
        {
            public skillBoostBuffList()
            {
            }
            public int skillNo { get; set; }
            public BuffExElementList buffList { get; set; }
        }

        private List<skillBoostBuffList> boostSkillBuffList = new List<skillBoostBuffList>();

        //ゲットバフィング
        List<skillBoostBuffList> GetBuffList(List<int> boostSkillList)
        {
            // For each skill number, looks up the skill's skillboost_buff_id and that buff list,
            // keeping the skill only when CheckBuffEffect finds a relevant effect; skills with
            // only other buffs are absent from the result.
            List<skillBoostBuffList> result = new List<skillBoostBuffList>();
            for (int i = 0; i < boostSkillList.Count; ++i)
            {
                int buffID = GlobalResources.instance.skillItemData.find(boostSkillList[i]).skillboost_buff_id;
                var buffList = GlobalResources.instance.buffExData.find(buffID);
                if(CheckBuffEffect(buffList))
                {
                    var tmp = new skillBoostBuffList();
                    tmp.skillNo = boostSkillList[i];
                    tmp.buffList = buffList;
                    result.Add(tmp);
                }
            }
            return result;
        }

        bool CheckBuffEffect(BuffExElementList buffList)
        {
            // Returns true at the first DissNum, AbsorbHP or AbsorbMP effect; an empty list, or
            // one with only other types, gives false.
            for (int i = 0; i < buffList.list.Count;++i)
            {
                switch((BuffExElement.BuffExEffectType)buffList.list[i].effect_type)
                {
                    case BuffExElement.BuffExEffectType.DissNum:
                    {
                        return true;
                    }
                    case BuffExElement.BuffExEffectType.AbsorbHP:
                    {
                        return true;
                    }
                    case BuffExElement.BuffExEffectType.AbsorbMP:
                    {
                        return true;
                    }
                    default:
                    {
                        break;
                    }
                }
            }
            return false;
        }

        public bool CheckBuffEnable(Action<BuffExElement> dst,int skillNo, BuffExElement.BuffExEffectType checkBuffType)
        {
            if(dst ==null)
            {
                dst = (res)=> { };
            }
            // A skill missing from the filtered list returns false without calling dst.
            var boostData = boostSkillBuffList.Find((check) => { return check.skillNo == skillNo; });
            if (boostData == null)
            {
                return false;
            }
            // Only the first element with the requested type is passed on, and dst receives null
            // when none matches.
            var result = boostData.buffList.list.Find((check) => { return check.effect_type == (byte)checkBuffType; });
            dst(result);
            return result != null;
        }

        public bool CheckBuffEnable(Action<List<BuffExElement>> dst, int skillNo, params BuffExElement.BuffExEffectType[] checkBuffType)
        {
            if (dst == null)
            {
                dst = (res) => { };
            }
            var boostData = boostSkillBuffList.Find((check) => { return check.skillNo == skillNo; });
            if (boostData == null)
            {
                return false;
            }

            // Keeps every element whose type equals any of the requested types; with an empty
            // checkBuffType array nothing matches and false is returned.
            var result = boostData.buffList.list.FindAll((check) => {
                for (int i = 0; i < checkBuffType.Length; ++i)
                {
                    if (check.effect_type == (byte)checkBuffType[i])
                    {
                        return true;
                    }
                }
                return false;
            });
            
            // Once the skill is found, dst always receives the list, which may be empty.
            dst(result);
            return result.Count > 0;
        }
        public void SetSkillBoostInfo(SkillBoostInfoResponsePacket info)
        {
            // Change events fire only on a real state change, and they fire before the new times
            // and skill list below are stored, so a handler sees the previous snapshot's times.
            if (state != info.SkillBoostState)
            {
                state = info.SkillBoostState;
                SetUpdate(info.SkillBoostState);
            }
            // Every snapshot re-anchors the countdowns. With RemainingEnableTime 30 received at
            // Time.time 100, GetBoostLimitTime reads 20 at Time.time 110.
            startTime = Time.time;
            boostLimitTime = info.RemainingEnableTime;
            coolLimitTime = info.RemainingCoolTime;
            boostSkillIDList = info.SkillNoList;
            if(boostSkillBuffList.Count>0)
            {
                boostSkillBuffList.Clear();
            }

            // The buff list is rebuilt from the new skill numbers, replacing the old one.
            boostSkillBuffList = GetBuffList(info.SkillNoList);
            boostTime = info.EnableTime;
            coolTime = info.CoolTime;
        }
        //スキルブーストの情報を消し去る
        public void ResetSkillBoostInfo()
        {
            // Sets state directly and replaces all three events with no-ops, dropping every
            // subscriber before SetUpdate(NONE) runs.
            state = SKILLBOOST_STATE.NONE;
            startTime = 0.0f;
            boostLimitTime = 0.0f;
            coolLimitTime = 0.0f;
            boostSkillIDList = null;

            boostSkillBuffList = new List<skillBoostBuffList>();
            changeBoostStateAction = () => { };
            changeCoolTimeStateAction = () => { };
            changeNoneStateAction = () => { };

            SetUpdate(state);
        }


        //スキルブースト情報の取得メソッドたち
        public float GetStartTime()
        {
            return startTime;
        }
        //スキルブーストが終了するまでの残り時間
        public float GetBoostLimitTime()
        {
            // Goes negative once the boost has run past its end; BoostUpdate uses that overshoot.
            return boostLimitTime - (Time.time - startTime);
        }
        //ブーストの終了時間を比率で取り扱う
        public float GetBoostLimitRatio()
        {
            // Plain float division: with boostTime 60 and 20 left the ratio is about 0.333. A zero
            // boostTime yields Infinity or NaN rather than an exception.
            return GetBoostLimitTime() / boostTime;
        }
        //スキルブーストが効き始めた時間
        public float GetBoostStartTime()
        {
            // Back-computes when the boost began: with boostTime 60 and 30 remaining at startTime
            // 100, the result is 70.
            return startTime - (boostTime - boostLimitTime);
        }
        //スキルブーストのクールタイムが終了するまでの残り時間
        public float GetCoolLimitTime()
        {
            return coolLimitTime - (Time.time - startTime);
        }
        //クールタイムの終了時間を比率で取り扱う
        public float GetCoolLimitTimeRatio()
        {
            return GetCoolLimitTime() / coolTime;
        }

        //スキルブーストのクールタイムが始まった時間
        public float GetCoolStartTime()
        {
            // With coolTime 120 and 90 remaining at startTime 200, the cool time began at 170.
            return startTime - (coolTime - coolLimitTime);
        }
        public float GetCoolEndTime()
        {
            // Absolute Time.time at which cooling ends; for example, startTime 200 plus 90
            // remaining gives 290.
            return startTime + coolLimitTime;
        }

        //スキルブーストのアップデート用メソッド
        void SetUpdate(SKILLBOOST_STATE state)
        {
            // There is no default case, so a state value other than these three leaves update and
            // the events untouched.
            switch (state)
            {
                case SKILLBOOST_STATE.NONE:
                    {
                        update = () => { };
                        changeNoneStateAction();
                        break;
                    }
                case SKILLBOOST_STATE.VALID:
                    {
                        update = BoostUpdate;
                        changeBoostStateAction();
                        break;
                    }
                case SKILLBOOST_STATE.COOL_TIME:
                    {
                        update = CoolUpdate;
                        changeCoolTimeStateAction();
                        break;
                    }
            }
        }

        void BoostUpdate()
        {
            float time = GetBoostLimitTime();
            // With 30 remaining at startTime 100, a tick at Time.time 131 gives time -1. One unit
            // comes off the remaining cool time and the cool countdown restarts from now.
            if (time <= 0)
            {
                state = SKILLBOOST_STATE.COOL_TIME;
                //押し出してしまった分を引く
                coolLimitTime += time;
                //クールタイム生まれた→現時点が開始時間になる
                startTime = Time.time;
                SetUpdate(state);
            }
        }

        void CoolUpdate()
        {
            float time = GetCoolLimitTime();
            // When cooling ends, only state and update change; the stored times are left as they
            // are.
            if (time <= 0)
            {
                state = SKILLBOOST_STATE.NONE;
                SetUpdate(state);
            }
        }

        //スキルがスキルブーストの対象か調べる処理
        public bool CheckSkillBoostTarget(int checkSkillID)
        {
            // Returns false before any snapshot and after a reset, because the list is then null.
            return boostSkillIDList != null && boostSkillIDList.Contains(checkSkillID);
        }
    }

}
