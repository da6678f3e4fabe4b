/*
 * Builds an in-memory list of skill tree nodes from a binary record file. The file holds a header,
 * an element count, and one record per element, which is read after seeking to its index. Each
 * record gives a job number, a skill id, a cost, an unlock level and four condition skill ids, and
 * every id is resolved to a skill item through the supplied skill item data. Create(byte[]) wraps
 * the bytes in a stream and uses the global skill item data, while the path overload opens the
 * file itself.
 */
using System.Collections.Generic;
using Avabel;

public class SkillTreeNodeElement
{
	public int jobNo;				// 職業
	public SkillItemElement skillItem;	// スキルデータ
	public int costPoint;			// 習得コスト
	public int limitLv;				// 解放レベル
	public List<SkillItemElement> conditionSkillItemS;	// 習得条件（スキルIDでチェック）

	public SkillTreeNodeElement()
	{
	}
}

public class SkillTreeNodeList : List<SkillTreeNodeElement>, ICreate
{
	public SkillTreeNodeList()
	{
	}

	/// <summary>
	/// GlobalResources.instance.skillItemData must already be set, since every skill id in every
	/// record is resolved through it.
	/// </summary>
	public bool Create(byte[] bytes)
	{
		return create(bytes, bytes.Length, GlobalResources.instance.skillItemData);
	}

	public bool create(byte[] bytes, int size, SkillItemData skillItemList)
	{
		ByteArrayInputStream ist = new ByteArrayInputStream(bytes, size);
		if (ist == null) return false;
		bool ret = create(ist, skillItemList);
		ist = null;
		return ret;
	}

	public bool create(InputStream ist, SkillItemData skillItemList)
	{
		// Clearing first makes a repeated load replace the previous nodes rather than append to
		// them.
		base.Clear();

		FileDataInputStream fdis = new FileDataInputStream(ist);
		fdis.readHeader();
		int eCnt = fdis.readInt();
		// Reserving the capacity up front avoids regrowth while adding; a negative count would
		// make this assignment throw.
		base.Capacity = eCnt;
		for (int e = 0; e < eCnt; ++e)
		{
			// Each record is read after seeking to its own index, not continued from where the
			// previous record ended.
			fdis.seekElementAt(e);
			SkillTreeNodeElement element = new SkillTreeNodeElement();
			element.jobNo = fdis.readByte();
			element.skillItem = skillItemList.find(fdis.readInt());
			element.costPoint = fdis.readByte();
			element.limitLv = fdis.readByte();
			element.conditionSkillItemS = new List<SkillItemElement>();

			// There are exactly four condition slots per record; an id of 0 is skipped, and ids
			// the skill data cannot resolve are dropped, so ids 1201, 0, 1305, 0 yield at most two
			// entries.
			for (int i = 0; i < 4; ++i)
			{
				int skillId = fdis.readInt();
				if (skillId != 0)
				{
					var skill_item = skillItemList.find(skillId);
					if (skill_item != null)
						element.conditionSkillItemS.Add(skill_item);
				}
			}

			base.Add(element);
		}
		return true;
	}

	public bool create(string path, SkillItemData skillItemList)
	{
		base.Clear();

		FileDataInputStream fdis = CommonUtilBase.OpenFileDataInputStream(path);
		fdis.readHeader();
		int eCnt = fdis.readInt();
		base.Capacity = eCnt;
		for (int e = 0; e < eCnt; ++e)
		{
			fdis.seekElementAt(e);
			SkillTreeNodeElement element = new SkillTreeNodeElement();
			element.jobNo = fdis.readByte();
			element.skillItem = skillItemList.find(fdis.readInt());
			element.costPoint = fdis.readByte();
			element.limitLv = fdis.readByte();
			element.conditionSkillItemS = new List<SkillItemElement>();

			for (int i = 0; i < 4; ++i)
			{
				// Here every slot, 0 included, is passed to find, and only a null result keeps it
				// out of the list.
				var skill_item = skillItemList.find(fdis.readInt());
				if (skill_item != null)
					element.conditionSkillItemS.Add(skill_item);
			}

			base.Add(element);
		}
		return true;
	}
}
