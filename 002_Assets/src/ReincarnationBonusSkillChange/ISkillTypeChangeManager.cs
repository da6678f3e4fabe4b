using UnityEngine;

namespace ReincarnationBonusSkillChange
{
    /// <summary>
    /// スキルタイプ変更
    /// </summary>
    public interface ISkillTypeChangeManager
    {
        int src_skill_item_id { get; set; }

        int change_bonus_skill_item_id { set; }

        long use_item_uid { set; }

        Coroutine ChangeSkillTypeStart(System.Action<ServerApiResult, string> dst);
    }
}
