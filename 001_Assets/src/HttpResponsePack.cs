using Newtonsoft.Json;

public abstract class HttpResponsePack {

    public int errcode = 502;

    public string ToJson()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static T FromJson<T>(string json)
    {
        T pack = JsonConvert.DeserializeObject<T>(json);
        return pack;
    }

}
