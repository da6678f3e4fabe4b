/// <summary>
/// 値を受け取るコールバック
/// </summary>
public interface GenericCallBack<T>
{
    void CallBackFunction(T data);
}
