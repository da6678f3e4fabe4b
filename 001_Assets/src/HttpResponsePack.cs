/*
 * Base for JSON response objects: errcode defaults to 502, and Json.NET handles conversion.
 */
using Newtonsoft.Json;

public abstract class HttpResponsePack {

    public int errcode = 502;

    public string ToJson()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static T FromJson<T>(string json)
    {
        return JsonConvert.DeserializeObject<T>(json);
    }

}
