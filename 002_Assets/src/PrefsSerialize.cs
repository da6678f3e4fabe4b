/*
 * Stores any object in PlayerPrefs as Base64-encoded UTF-8 JSON using Newtonsoft.Json, and reads
 * it back the same way.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

public class PrefsSerialize
{
    /// <summary>
    /// Returns false only when PlayerPrefs throws PlayerPrefsException, because serialization
    /// errors are not caught.
    /// </summary>
    public static bool Save<T>(string prefKey, T serializableObject)
    {
        var json = JsonConvert.SerializeObject(serializableObject);
        var s = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
        try
        {
            PlayerPrefs.SetString(prefKey, s);
        }
        catch (PlayerPrefsException)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns default(T) for a missing key or invalid JSON, while a value that is not valid Base64
    /// throws, because decoding happens outside the try.
    /// </summary>
    public static T Load<T>(string prefKey)
    {
        if (PlayerPrefs.HasKey(prefKey))
        {
            var @string = PlayerPrefs.GetString(prefKey);
            var json = Encoding.UTF8.GetString(Convert.FromBase64String(@string));
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (JsonException)
            {
                return default(T);
            }
        }
        return default(T);
    }
}
