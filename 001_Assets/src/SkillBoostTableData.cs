/// <summary>
/// スキルブースト発動チェック成功テーブル(ローカル)
/// </summary>
public class SkillBoostTableData : MasterData<SkillBoostTableElement>
{
	// 要素を生成バイナリストリームから構築
	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		// Assigns the base-class array and a local alias, so the loop fills the stored table
		// directly.
		SkillBoostTableElement[] elements = this.elements = new SkillBoostTableElement[element_count];

		// The reader is chosen once for the header version and then applied to every record.
		ReadExec readExec = this.GetVersionReadExec(version);
		for (int loop = 0; loop < element_count; ++loop)
		{
			dis.seekElementAt(loop);

			SkillBoostTableElement _element = elements[loop] = new SkillBoostTableElement();
			readExec(_element, dis);
		}
	}

	protected override ReadExec GetVersionReadExec(short version)
	{
		switch (version)
		{
			case 0:
				return ReadExecVer0;
		}

		// Any unknown version falls back to the version 0 layout.
		return ReadExecVer0;
	}

	/// <summary>
	/// Reads one byte ID and then three ints, in the record's order.
	/// </summary>
	private void ReadExecVer0(SkillBoostTableElement element, FileDataInputStream dis)
	{
		element.skillboostTableID = dis.readByte();
		element.effectTime = dis.readInt();
		element.coolTime = dis.readInt();
		element.needJobExp = dis.readInt();
	}

	// タイムテーブルインデックスを検索
	public SkillBoostTableElement FindIdx(int findId)
	{
		SkillBoostTableElement hitElement = null;
		// The match callback stores the hit; when there is no match, hitElement stays null and
		// null is returned.
		Find((hit) => { hitElement = hit; }, (check) => check.skillboostTableID == findId);
		return hitElement;
	}

	// タイムテーブルデータ設定数取得
	public int GetSkillBoostTableNum()
	{
		// Counts the array built by Create.
		return elements.Length;
	}
}

/// <summary>
/// スキルブースト発動チェック成功テーブルクラス
/// </summary>
public class SkillBoostTableElement
{
	public SkillBoostTableElement()
	{
	}

	public byte skillboostTableID = 0;
	public int effectTime = 0;
	public int coolTime = 0;
	public int needJobExp = 0;
};
