/*
 * Implements the record-block storage API on top of Unity PlayerPrefs. Every key is passed through
 * the inherited GetFullKey before it is stored. PlayerPrefs natively holds only int, float and
 * string, so the other types are mapped onto these. PlayerPrefsService is the root block, and
 * child blocks come from GetRecordBlock.
 */
using System;

namespace Avabel.Service
{
    public class PlayerPrefsRecordBlock : RecordBlock
    {
        public PlayerPrefsRecordBlock()
        {

        }

        /// <summary>
        /// PlayerPrefs.DeleteAll clears every stored key, not only the ones built from this block's
        /// GetFullKey.
        /// </summary>
        public override void DeleteAll()
        {
            UnityEngine.PlayerPrefs.DeleteAll();
        }

        public override void Delete(string key)
        {
            UnityEngine.PlayerPrefs.DeleteKey(GetFullKey(key));
        }

        public override void Save()
        {
            // Writes pending PlayerPrefs changes to disk.
            UnityEngine.PlayerPrefs.Save();
        }

        public override bool HasKey(string key)
        {
            return UnityEngine.PlayerPrefs.HasKey(GetFullKey(key));
        }

        public override bool Get(string key, bool defaultValue)
        {
            // Booleans are stored as text. HasKey is checked first so a missing key gives
            // defaultValue, and Convert.ToBoolean throws if the stored text is not a boolean word.
            return HasKey(key) ? Convert.ToBoolean(UnityEngine.PlayerPrefs.GetString(GetFullKey(key))) : defaultValue;
        }

        public override void Set(string key, bool value)
        {
            // bool.ToString writes "True" or "False", which Convert.ToBoolean reads back.
            var valueString = value.ToString();
            UnityEngine.PlayerPrefs.SetString(GetFullKey(key), valueString);
        }

        public override byte Get(string key, byte defaultValue)
        {
            // Stored as an int and cast down unchecked, so an out-of-range value wraps. For
            // example, 300 reads back as 44.
            return (byte)UnityEngine.PlayerPrefs.GetInt(GetFullKey(key), defaultValue);
        }

        public override void Set(string key, byte value)
        {
            UnityEngine.PlayerPrefs.SetInt(GetFullKey(key), value);
        }

        public override short Get(string key, short defaultValue)
        {
            // Also an unchecked cast from int: 40000 reads back as -25536.
            return (short)UnityEngine.PlayerPrefs.GetInt(GetFullKey(key), defaultValue);
        }

        public override void Set(string key, short value)
        {
            UnityEngine.PlayerPrefs.SetInt(GetFullKey(key), value);
        }

        public override int Get(string key, int defaultValue)
        {
            return UnityEngine.PlayerPrefs.GetInt(GetFullKey(key), defaultValue);
        }

        public override void Set(string key, int value)
        {
            UnityEngine.PlayerPrefs.SetInt(GetFullKey(key), value);
        }

        public override long Get(string key, long defaultValue)
        {
            // A long does not fit in a PlayerPrefs int, so it is kept as decimal text and parsed
            // back. The HasKey check returns the default when the key is missing.
            return HasKey(key) ? Convert.ToInt64(UnityEngine.PlayerPrefs.GetString(GetFullKey(key))) : defaultValue;
        }

        public override void Set(string key, long value)
        {
            UnityEngine.PlayerPrefs.SetString(GetFullKey(key), value.ToString());
        }

        public override float Get(string key, float defaultValue)
        {
            return UnityEngine.PlayerPrefs.GetFloat(GetFullKey(key), defaultValue);
        }

        public override void Set(string key, float value)
        {
            UnityEngine.PlayerPrefs.SetFloat(GetFullKey(key), value);
        }

        public override double Get(string key, double defaultValue)
        {
            return HasKey(key) ? Convert.ToDouble(UnityEngine.PlayerPrefs.GetString(GetFullKey(key))) : defaultValue;
        }

        public override void Set(string key, double value)
        {
            UnityEngine.PlayerPrefs.SetString(GetFullKey(key), value.ToString());
        }

        public override string Get(string key, string defaultValue)
        {
            return UnityEngine.PlayerPrefs.GetString(GetFullKey(key), defaultValue);
        }

        public override void Set(string key, string value)
        {
            UnityEngine.PlayerPrefs.SetString(GetFullKey(key), value);
        }

        public PlayerPrefsRecordBlock GetRecordBlock(string key)
        {
            // Returns a nested block keyed under this one, using the inherited generic helper.
            return GetRecordBlock<PlayerPrefsRecordBlock>(this, key);
        }
    }

    /// <summary>
    /// The top-level storage object. It adds no behavior beyond a factory method.
    /// </summary>
    public class PlayerPrefsService : PlayerPrefsRecordBlock
    {
        public PlayerPrefsService()
        {
        }

        public static PlayerPrefsService Create()
        {
            return new PlayerPrefsService();
        }
    }
}
