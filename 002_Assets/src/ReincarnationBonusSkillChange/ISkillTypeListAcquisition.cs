namespace ReincarnationBonusSkillChange
{
    /// <summary>
    /// 変更先のスキルタイプのリスト取得
    /// </summary>
    public interface ISkillTypeListAcquisition
    {
        int skill_item_id { set; }

        SkillBar.BarMetaData[] skill_items { get; }

        void Update();
    }
}
