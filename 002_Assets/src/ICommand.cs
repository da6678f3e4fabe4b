/// <summary>
/// ボタンなどから実行するコマンド
/// </summary>
public interface ICommand
{
    void Execute();
}
