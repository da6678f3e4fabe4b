/// <summary>
/// ウィンドウ種別（各画面の番号）からウィンドウを生成するファクトリ
/// </summary>
public interface IWindowFactory
{
    void CreateWindow(int window_type);
}
