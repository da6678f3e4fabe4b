/// <summary>
/// ON / OFF を切り替えられるもの（ExclusionSelectGroup で排他選択する）
/// </summary>
public interface ISwitch
{
	bool is_on { get; set; }
}
