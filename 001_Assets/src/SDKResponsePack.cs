/*
 * Response with result and data strings, converted to and from JSON with Json.NET. FromJson calls
 * Unpack after deserializing, so subclasses can fill in their own fields.
 */
using Newtonsoft.Json;

public abstract class SDKResponsePack {

    public string result = string.Empty;
    public string data = string.Empty;
    
    public string ToJson()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static T FromJson<T>(string json) where T:SDKResponsePack
    {
        T pack = JsonConvert.DeserializeObject<T>(json);
        // If the JSON is the literal null, pack is null and this line throws.
        pack.Unpack();
        return pack;
    }

    protected abstract void Unpack();
}
