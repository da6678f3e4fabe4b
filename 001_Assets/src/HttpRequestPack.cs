/*
 * Base for HTTP requests: a subclass supplies the path and fills a string dictionary of
 * parameters. Each read of Parameters calls serialize again.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public abstract class HttpRequestPack {

    /// <summary>
    /// 请求路径
    /// </summary>
    public abstract string REQUEST { get; }

    public Dictionary<string, string> Parameters
    {
        get
        {
            Dictionary<string, string> param;
            serialize(out param);
            return param;
        }
    }

    protected abstract void serialize(out Dictionary<string, string> dst);
}
