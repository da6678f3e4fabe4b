/// <summary>
/// Plain holder for two account strings, an id and a token, both null until assigned.
/// </summary>
public class AvabelEditorSpecialSetting {
	public string forceAccountId;			// nullはそのまま
	public string forceAccountToken;		// nullはそのまま
}
