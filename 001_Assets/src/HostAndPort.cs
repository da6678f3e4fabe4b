/// <summary>
/// ホスト名とポート指定
/// </summary>
public struct HostAndPort
{
    public HostAndPort(string host, int port)
    {
        this.host = host;
        this.port = port;
    }

    public string host;

    public int port;

    /// <summary>
    /// Host "a" with port 80 gives "a:80".
    /// </summary>
    public override string ToString()
    { // 文字列化
        return this.host + ":" + this.port;
    }
}
