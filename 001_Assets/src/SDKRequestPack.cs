using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// 请求包（用于与后台交互的数据）
/// </summary>
public abstract class SDKRequestPack
{
    /// <summary>
    /// get 请求格式
    /// </summary>
    public abstract HttpRequest.RequestType METHOD { get; }

    /// <summary>
    /// 请求路径
    /// </summary>
    public abstract string REQUEST { get; }

    /// <summary>
    /// 请求参数
    /// </summary>
    public virtual Dictionary<string, object> Parameters
    {
        get
        {
            var rs = new Dictionary<string, object>();
            var js = Pack();
            var data = AESCoder.AESEncrypt(js, NorvelinSDK.getInstance().AESKey);
            rs.Add("gameid", NorvelinSDK.getInstance().GameID);
            rs.Add("data", data);
            return rs;
        }
    }

    /// <summary>
    /// 打包成json格式，之后进行AES加密
    /// </summary>
    /// <returns></returns>
    protected abstract string Pack();
}
