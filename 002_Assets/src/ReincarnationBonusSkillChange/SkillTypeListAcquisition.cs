/*
 * Lists the other skills a reincarnation bonus skill can change into: Update looks up the group of
 * the skill set through skill_item_id, drops that skill and wraps the rest as bar data.
 */
using System.Collections.Generic;
using System.Linq;
namespace ReincarnationBonusSkillChange
{
	/// <summary>
	/// スキルタイププールリスト取得[実装]
	/// </summary>
	public class SkillTypeListAcquisition : ISkillTypeListAcquisition
	{
		private int m_skill_item_id; public int skill_item_id { set { m_skill_item_id = value; } }
		/// <summary>
		/// Starts empty, so reading before Update gives no items.
		/// </summary>
		private SkillBar.BarMetaData[] m_skill_items = new SkillBar.BarMetaData[0]; public SkillBar.BarMetaData[] skill_items { get { return m_skill_items; } }

		/// <summary>
		/// 情報更新
		/// </summary>
		public void Update() {
			//覚醒ボーナスのスキルリストから変更前のスキルを除外したものを返す
			var list = new List<ReincarnationBonusSkillElement>(GlobalResources.instance.reincarnationBonusSkillData.findSameGroupFromBonusSkillItemNo(m_skill_item_id));
			// Removes every matching entry, duplicates included.
			list.RemoveAll(skill_item => skill_item.bonus_skillitem_no == m_skill_item_id);
			// For example, group 5, 6, 7 with current 6 gives bars for 5 and 7.
			m_skill_items = list.ConvertAll((item) => new SkillBar.BarMetaData(item.bonus_skillitem_no)).ToArray();
		}
	}
}
