/*
 * Keeps a fixed-size array of shortcut slots, where each slot is null or holds a ShortcutData
 * subtype such as a skill, special, item, emotion or skill-boost entry. Entries are written by
 * slot index or cleared all at once. Every lookup scans the slots in order, filters by runtime
 * type or kind, and matches on a number, a unique ID or a reference. Queries return a bool, the
 * first match, or every matching slot index, because the same skill or item can sit in several
 * slots.
 */
using System.Collections.Generic;

/// <summary>
/// ショートカットの情報
/// </summary>
public class Shortcut
{
	//ショートカットのデータ
	public ShortcutData[] shortcutData;

	//初期化
	public Shortcut()
	{
		// The new array starts with every slot null; the lookups skip nulls because `is` and `as`
		// fail on null.
		shortcutData = new ShortcutData[ShortCutManager.SHORTCUT_MAX_COUNT];
	}

	/// <summary>
	/// ショートカットのデータを保存
	/// </summary>
	public void ShortcutSet<T>(int index, T data) where T : ShortcutData
	{
		// No bounds check is done, so an index outside 0 to SHORTCUT_MAX_COUNT-1 throws
		// IndexOutOfRangeException; any earlier entry in the slot is replaced.
		shortcutData[index] = data;
	}

	/// <summary>
	/// Dataの初期化
	/// </summary>
	public void DataReset()
	{
		// Only the slots are nulled; the array itself is kept and reused.
		for (int i = 0; i < ShortCutManager.SHORTCUT_MAX_COUNT; i++)
		{
			shortcutData[i] = null;
		}
	}

	/// <summary>
	/// スキルを覚えた、またはスキルを忘れた
	/// </summary>
	/// <param name="skillItemNo">対象スキル</param>
	/// <param name="isLearn">習得しているか</param>
	public void LearnSkill(int skillItemNo, bool isLearn)
	{
		for (int i = 0; i < shortcutData.Length; i++)
		{
			if (shortcutData [i] is SkillShortcutData)
			{
				var temp = (SkillShortcutData)shortcutData [i];
				// Matching uses the live skill instance's number, and every matching slot is
				// updated, so a skill placed in three slots is flagged three times.
				if (temp.skill != null && temp.skill.SkillItemNo == skillItemNo)
				{
					temp.skill.isLearned = isLearn;
				}
			}
		}
	}

	/// <summary>
	/// ショートカットにスキルが登録されているか
	/// </summary>
	/// <param name="in_skillItemNo">The skill item no.</param>
	public bool IsShortCut(int in_skillItemNo)
	{		
        // Skill slots match on skillInfo.skillItemNo, while special slots match on
        // ele.skill_item_no; the first hit returns true.
        for (int i = 0; i < shortcutData.Length; i++)
        {
			if (shortcutData [i] is SkillShortcutData)
			{
				var temp = (SkillShortcutData)shortcutData [i];
				if (temp.skillInfo != null && temp.skillInfo.skillItemNo == in_skillItemNo)
				{
					return true;
				}
			}
			else if (shortcutData [i] is SpecialShortcutData)
			{
                var temp = (SpecialShortcutData)shortcutData[i];
                if (temp != null && temp.ele != null && temp.ele.skill_item_no == in_skillItemNo)
                {
                    return true;
                }
            }
        }
        return false;
	}

	/// <summary>
	/// ショートカットにアイテムが登録されているか
	/// </summary>
	public bool IsShortCut(long in_uniqueID)
	{
		for (int i = 0; i < shortcutData.Length; i++)
		{
			if (! (shortcutData [i] is ItemShortcutData))
			{
				continue;
			}

			var temp = (ItemShortcutData)shortcutData [i];
			// A slot counts only when its itemInfo is set as well as its unique ID matching.
			if (temp.itemInfo != null && temp.itemUniqueID == in_uniqueID)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// ショートカットにエモートが登録されているか
	/// </summary>
	public bool IsShortCut(EmotionElement in_emotion)
	{
		// A null emotion returns false before any slot is read.
		if (in_emotion == null)
		{
			return false;
		}
		for (int i = 0; i < shortcutData.Length; i++)
		{
			if (!(shortcutData[i] is EmotionShortcutData))
			{
				continue;
			}

			EmotionShortcutData temp = (EmotionShortcutData)shortcutData[i];
			if (temp.emotionEle != null && temp.emotionEle.emotion_no == in_emotion.emotion_no)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 指定したスキルのスキルアイテム番号
	/// </summary>
	public int FindSkillItemNo(SkillInstance in_skillInstance)
	{
        for (int i = 0; i < shortcutData.Length; i++)
        {
			if (! (shortcutData [i] is SkillShortcutData))
			{
				continue;
			}

			var temp = (SkillShortcutData)shortcutData [i];
			// This compares references, so only that exact instance matches; the number comes from
			// the first matching slot's skillInfo, and -1 means none was found.
			if (temp.skill != null && temp.skill == in_skillInstance)
			{
				return temp.skillInfo.skillItemNo;
			}
		}
		return -1;
	}

	/// <summary>
	/// アイテムがセットされている位置を取得
	/// </summary>
	/// <returns>The index.</returns>
	public int[] GetItemIndexs(long in_uniqueID)
	{
		var ret = new List<int> ();
		// IDs below 1 return an empty array without scanning; for example, 0 gives [].
		if (in_uniqueID < 1)
		{
			return ret.ToArray();
		}
		for (int i = 0; i < shortcutData.Length; i++)
		{
			if (! (shortcutData [i] is ItemShortcutData))
			{
				continue;
			}

			var temp = (ItemShortcutData)shortcutData [i];
			// Unlike IsShortCut(long), this does not require itemInfo to be set.
			if (temp.itemUniqueID == in_uniqueID)
			{
				ret.Add (i);
			}
		}
		return ret.ToArray();
	}

	/// <summary>
	/// ショートカットにセットされているアイテムのindexを返却する
	/// </summary>
	/// <returns>The item indexs.</returns>
	/// <param name="in_itemNo">アイテム３ケタNo</param>
	public List<int> GetItemIndexs(int in_itemNo)
	{
		var ret = new List<int> ();

		for (int i = 0; i < shortcutData.Length; i++)
		{
			var temp = shortcutData [i] as ItemShortcutData;
			if (temp == null || temp.itemInfo == null)
			{
				continue;
			}
			// Matching is by item number, so different unique items sharing a number in slots 2
			// and 5 give [2, 5].
			if (temp.itemInfo.m_itemNo == in_itemNo)
			{
				ret.Add (i);
			}
		}
		return ret;
	}

	/// <summary>
	/// ショートカットにスキルがセットされている位置を取得
	/// </summary>
	/// <returns>The skill indexs.</returns>
	public int[] GetSkillIndexs(int in_skillItemNo)
	{
		//複数のショートカットに同じスキルをセットできるので複数情報を返す
		var ret = new List<int> ();
		for (int i = 0; i < shortcutData.Length; i++)
		{
			if (! (shortcutData [i] is SkillShortcutData))
			{
				continue;
			}

			var temp = (SkillShortcutData)shortcutData [i];
			if (temp.skillInfo != null && temp.skillInfo.skillItemNo == in_skillItemNo)
			{
				ret.Add (i);
			}
		}
		return ret.ToArray();
	}

	/// <summary>
	/// 指定したスキルリストのスキルがセットされている位置を取得
	/// </summary>
	public List<int> GetSkillIndexs(List<SkillItemElement> nodeSkillList)
	{
		var ret = new List<int> ();
		for (int i = 0; i < shortcutData.Length; i++)
		{
			var sData = shortcutData [i] as SkillShortcutData;
			if (sData == null || sData.skillInfo == null)
			{
				continue;
			}
			// Each skill slot does a linear search of the list and is added if any element has the
			// same skill item number.
			int index = nodeSkillList.FindIndex (item => item.skill_item_no == sData.skillInfo.skillItemNo);
			if (index >= 0)
			{
				ret.Add (i);
			}
		}
		return ret;
	}

	/// <summary>
	/// 設定されているスキルブーストのShortcutデータのインデックス取得
	/// </summary>
	/// <returns></returns>
	public List<int> GetSkillBoostList()
	{
		var ret = new List<int>();
		for (int i = 0; i < shortcutData.Length; i++)
		{
			// Selection uses the kind field, not the runtime type.
			if (shortcutData[i] == null || shortcutData[i].kind != ShortcutKind.SkillBoost)
			{
				continue;
			}
			ret.Add(i);
		}
		return ret;
	}
}
