/// <summary>
/// ICommonWindowBuilder が組み立てる共通ウィンドウ
/// </summary>
public interface ICommonWindow
{
}
