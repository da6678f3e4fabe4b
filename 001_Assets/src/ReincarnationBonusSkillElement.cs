/// <summary>
/// Maps one source skill item to its bonus skill item. The searches treat a bonus_skill_group_no of
/// 0 as ungrouped, which is also the default here.
/// </summary>
public class ReincarnationBonusSkillElement
{
	public int src_skillitem_no;		// 元のスキルアイテムNo.
    public int bonus_skillitem_no;      // ボーナスのスキルアイテムNo.
	public int bonus_skill_group_no;	// ボーナスのスキルアイテムグループNo.

	public ReincarnationBonusSkillElement()
	{
		src_skillitem_no	= 0;
        bonus_skillitem_no = 0;
		bonus_skill_group_no = 0;
	}

    /// <summary>
    /// データ確認用文字列取得.
    /// </summary>
	public override string ToString()
	{
		return string.Format("src_skillitem_no:{0} bonus_skillitem_no:{1} bonus_skill_group_no:{2}", src_skillitem_no, bonus_skillitem_no, bonus_skill_group_no);
	}
}
