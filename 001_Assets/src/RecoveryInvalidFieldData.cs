/// <summary>
/// 対象復帰スキルの不可フィールド情報
/// </summary>
public class RecoveryInvalidFieldData : MasterData<RecoveryInvalidFieldElement>
{
	/// <summary>
	/// 配列作成
	/// </summary>
	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		RecoveryInvalidFieldElement[] work = new RecoveryInvalidFieldElement[element_count];
		elements = work;

		for (int i = 0; i < element_count; ++i)
		{
			dis.seekElementAt(i);
			// Each record holds a single int, the field number, which is read right after seeking
			// to index i.
			RecoveryInvalidFieldElement element = work[i] = new RecoveryInvalidFieldElement();

			element.fieldNo = dis.readInt();
		}
	}

	public RecoveryInvalidFieldElement find(int fieldNo)
	{
		// This linear scan returns the first element whose fieldNo matches. It returns null both
		// when elements has not been loaded and when nothing matches, so callers cannot tell those
		// cases apart.
		RecoveryInvalidFieldElement[] found = elements;
		if (found == null) { return null; }

		for (int i = 0, length = found.Length; i < length; i++)
		{
			if (found[i].fieldNo == fieldNo)
			{
				return found[i];
			}
		}
		return null;
	}
}

/// <summary>
/// 対象復帰スキルの不可フィールド
/// </summary>
public class RecoveryInvalidFieldElement
{
	public int fieldNo;
	
	//--------------------------------------------------
	// Constructor
	//--------------------------------------------------
	public RecoveryInvalidFieldElement()
	{
		// Zero stays until Create assigns the value read from the stream.
		fieldNo = 0;
	}

	//--------------------------------------------------
	// Format
	//--------------------------------------------------
	public override string ToString()
	{
		// Produces text such as "fieldNo:12".
		string str = string.Format("fieldNo:{0}"
									, fieldNo
		);
		return str;		
	}
}
