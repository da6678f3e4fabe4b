using UnityEngine;

namespace ReincarnationBonusSkillChange
{
    /// <summary>
    /// 習得済みの変更できる転生ボーナススキルのリスト取得
    /// </summary>
    public interface ILeaningSkillListAcquisition
    {
        SkillBar.BarMetaData[] skill_items { get; }

        Coroutine UpdateStart(System.Action dst);
    }
}
