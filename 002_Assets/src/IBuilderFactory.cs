/// <summary>
/// ウィンドウ種別から共通ウィンドウのビルダーを作るファクトリ
/// </summary>
public interface IBuilderFactory
{
    /// <summary>
    /// ビルダーを作って dst に渡す
    /// </summary>
    void CreateBuilder(System.Action<ICommonWindowBuilder> dst, byte window_type);
}
