/// <summary>
/// 習得済みボーナススキルレスポンスパケットクラス
/// </summary>
public class ReinCarnationLearningBonusSkillResponsePacket : ResponsePacket
{
	public ServerApiResult result;
	public int[] learningSkillItemNoS;

	/// <summary>
	/// 構築と初期化
	/// </summary>
	public ReinCarnationLearningBonusSkillResponsePacket()
	{
	}

	/// <summary>
	/// パケットの中身を読み込む
	/// </summary>
	public override bool ReadResponse(BinaryInputStream response)
	{
		// Read first; the skill list follows regardless of its value.
		result = (ServerApiResult)response.ReadInt();
		// スキルリストの取得
		// スキルリスト数の取得
		int learningSkillNum = response.ReadInt();
		// Sized from a full-int count; each following int is one learned bonus skill item number,
		// and a count of 0 leaves an empty array.
		learningSkillItemNoS = new int[learningSkillNum];
		for(int roopSkillNum = 0; roopSkillNum < learningSkillNum; roopSkillNum++)
		{
			learningSkillItemNoS[roopSkillNum] = response.ReadInt();
		}
		return true;
	}
}
