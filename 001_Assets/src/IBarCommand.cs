/// <summary>
/// バーインターフェース生成する
/// </summary>
public interface IBarCommand 
{
    void Execute(BarBase bar);
}
