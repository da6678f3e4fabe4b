/*
 * Loads reincarnation bonus skill mappings from a binary master file and searches them by source
 * item, bonus item or group. Each row pairs a source skill item with a bonus skill item, and from
 * version 1 it also carries a group number, which stays 0 in older data. Group lookups first
 * resolve an item to its row and then gather every row that shares its group. IsChangeable reports
 * whether that group has another member. Single-row searches are linear scans that return the
 * first match or null.
 */
using System;

public class ReincarnationBonusSkillData : MasterData<ReincarnationBonusSkillElement>
{
	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		var elements = this.elements = new ReincarnationBonusSkillElement[element_count];

		for(int i=0; i<element_count; i++)
		{
			dis.seekElementAt(i);

			var ele = elements[i] = new ReincarnationBonusSkillElement();
			ele.src_skillitem_no			= dis.readInt();
            ele.bonus_skillitem_no          = dis.readInt();
			if (version >= 1)
			{
				ele.bonus_skill_group_no		= dis.readInt();
			}
		}
	}

    /// <summary>
    /// 転生ボーナスデータ検索.
    /// </summary>
	public ReincarnationBonusSkillElement find(int src_skillitem_no)
    {
        var elements = this.elements;
        for (int i = 0, num = elements.Length; i < num; ++i)
        {
            if (elements[i].src_skillitem_no == src_skillitem_no)
                return elements[i];
        }

        return null;
    }

    /// <summary>
    /// ボーナススキルアイテムからデータ検索.
    /// </summary>
    public ReincarnationBonusSkillElement findFromBonusSkillItemNo(int bonus_skillitem_no)
    {
        var elements = this.elements;
        for (int i = 0, num = elements.Length; i < num; ++i)
        {
            if (elements[i].bonus_skillitem_no == bonus_skillitem_no)
                return elements[i];
        }

        return null;
    }

    /// <summary>
    /// 同じグループのデータを検索する
    /// </summary>
    public ReincarnationBonusSkillElement[] findSameGroup(int bonus_skill_group_no)
    {
        // A group of 0 or below means no group, so the method returns null rather than an empty
        // array.
        if (bonus_skill_group_no <= 0)
            return null;

        // The result includes the row that was used to pick the group, and a group with no rows
        // gives an empty array.
        return Array.FindAll(elements, (item) => { return item.bonus_skill_group_no == bonus_skill_group_no;});
    }

    /// <summary>
    /// 同じグループのデータを検索する
    /// </summary>
    public ReincarnationBonusSkillElement[] findSameGroupFromBonusSkillItemNo(int bonus_skillitem_no)
    {
        var elements = this.elements;

        // アイテム番号からスキルグループを特定
        ReincarnationBonusSkillElement find = findFromBonusSkillItemNo(bonus_skillitem_no);
        if (find != null)
        {
            return findSameGroup(find.bonus_skill_group_no);
        }

        return null;
    }

    /// <summary>
    /// 交換可能な転生ボーナススキルアイテムかどうか
    /// </summary>
    public bool IsChangeable(int bonus_skillitem_no)
    {
        // If two rows share group 3, each of their bonus items is changeable; a row alone in group
        // 3 is not, and neither is a row in group 0. Only 0 is rejected here, unlike the
        // non-positive test in findSameGroup.
        var src = findFromBonusSkillItemNo(bonus_skillitem_no);
        if (src == null)
            return false;

        if (src.bonus_skill_group_no == 0)
            return false;

        foreach(var element in elements)
        {
            if(element == src)
                continue;

            if (element.bonus_skill_group_no == src.bonus_skill_group_no)
                return true;
        }

        return false;
    }
}
