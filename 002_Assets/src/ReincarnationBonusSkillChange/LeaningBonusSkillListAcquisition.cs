/*
 * Starts a load of learned skill lists through CommonApi and keeps only the reincarnation bonus
 * skill items that the bonus skill data marks as changeable, wrapping each id as bar metadata.
 * Until the load callback runs, skill_items is an empty array; once the array has been replaced,
 * the caller's callback is invoked.
 */
using System;
using UnityEngine;

namespace ReincarnationBonusSkillChange
{
    public class LeaningBonusSkillListAcquisition : ILeaningSkillListAcquisition
    {
        private SkillBar.BarMetaData[] m_skill_items = new SkillBar.BarMetaData[0];

        public SkillBar.BarMetaData[] skill_items { get { return m_skill_items; } }

        public Coroutine UpdateStart(System.Action dst)
        {
            // The connect counter is raised before the request and lowered as soon as the load
            // callback runs.
            ConnectCounter.GetInstance().PlusCount();
            return CommonApi.LerningSkillLoadListStart((int[] skill_infos, int[] slot_skill_items, int[] reincarnation_skill_items) => 
            {
                ConnectCounter.GetInstance().MinusCount();
                var chaneable_bonus_skill_item_ids = Array.FindAll(reincarnation_skill_items, GlobalResources.instance.reincarnationBonusSkillData.IsChangeable);
                var size = chaneable_bonus_skill_item_ids.Length;
                m_skill_items = new SkillBar.BarMetaData[size];
                for (var i = 0; i < size; i++)
                {
                    m_skill_items[i] = new SkillBar.BarMetaData(chaneable_bonus_skill_item_ids[i]);
                }
                dst();
            }, true, false);
        }
    }
}
