/// <summary>
/// 周囲のオブジェクトを検出するセンサー
/// </summary>
public interface IObjectSensor
{
}
