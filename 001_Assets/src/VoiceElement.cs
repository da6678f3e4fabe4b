/// <summary>
/// One voice entry as read by VoiceData, holding its id, type, path, selection weight, filters and
/// resident flag.
/// </summary>
public class VoiceElement
{
	/// <summary>
	/// 性別タイプとして男性を定義する
	/// </summary>
	public const byte SEX_MALE = 0;

	/// <summary>
	/// 性別タイプとして女性を定義する
	/// </summary>
	public const byte SEX_FEMALE = 1;

	public int voiceId;
	public string voiceType;
	public string path;
	public int probability;
	public byte featureType;
	public byte sexType;
	public bool resident;
}
