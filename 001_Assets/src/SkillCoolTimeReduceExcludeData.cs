/// <summary>
///  スキルクールタイム減少除外スキルリスト保持クラス
/// </summary>
public class SkillCoolTimeReduceExcludeData : Avabel.ICreate
{
	public int element_count;
	public SkillCoolTimeReduceExcludeElement[] elements;

	// 要素を生成バイナリから構築可能化用コンストラクタ
	public SkillCoolTimeReduceExcludeData()
	{
		element_count = 0;
		elements = null;
	}

	public bool Create(byte[] bytes)
	{
		return create(bytes, bytes.Length);
	}

	// 要素を生成バイナリから構築
	public bool create(byte[] bytes, int size)
	{
		ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
		if(bais == null){
			return false;
		}

		bool result = create(bais);
		bais = null;
		return result;
	}

	// 要素を生成バイナリストリームから構築
	public bool create(InputStream ist)
	{
		// 前のデータがあれば解放
		dispose();

		FileDataInputStream dis = new FileDataInputStream(ist);

		short version;
		dis.readHeader(out version);
		
		// A count of zero or less leaves elements null, and IsExcludeSkill then returns false.
		element_count = dis.readInt();
		if(element_count > 0){
			elements = new SkillCoolTimeReduceExcludeElement[element_count];
		}

		for(int loop = 0; loop < element_count; loop++){
			dis.seekElementAt(loop);
			elements[loop].skillItemID = dis.readInt();
		}
		return true;
	}

	/// <summary>
	/// スキルIDが除外スキルかどうかを返す
	/// </summary>
	/// <param name="skillItemId">スキルID.</param>
	/// <returns>除外スキルなら<c>true</c>, 除外スキルじゃ無いなら<c>false</c>.</returns>
	public bool IsExcludeSkill(int skillItemId)
	{
		// Binary search, so elements must be sorted ascending by skillItemID.
		if(element_count <= 0){
			return false;
		}
		int low  = 0;				// 下限
		int high = element_count-1;	// 上限
		int mid  = (high/2);		// 中央
		
		while (low <= high) {
			// low + (high-low)/2 keeps the sum from overflowing. With IDs [3,7,9], searching 8
			// gives mid 1, then low 2, then mid 2, then high 1, and the search returns false.
			mid = low + (high-low)/2;
			if (skillItemId > elements[mid].skillItemID) {
				low = mid +1;
			} else if (skillItemId < elements[mid].skillItemID) {
				high = mid -1;
			} else {
				return true;// 該当したものが見つかった
			}
		}
		return false;
	}

	// データ解放
	public void dispose()
	{
		if(elements != null){
			for(int loop = 0; loop < element_count; loop++){
				// Each ID is zeroed before the array is dropped, and the count is reset with it.
				elements[loop].skillItemID = 0;
			}
			elements = null;
			element_count = 0;
		}
	}
}
