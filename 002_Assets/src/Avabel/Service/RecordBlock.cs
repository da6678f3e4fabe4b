/*
 * A key-value record store whose blocks nest into slash-separated key paths. In this base class
 * every primitive Get returns its default and every Set, Delete, DeleteAll and Save does nothing,
 * so a subclass supplies real storage by overriding HasKey and those members. The typed getters
 * call the primitive Get overloads with a zero, false or empty default. The enum and serializer
 * helpers turn values into an int or a string before passing them on. Child blocks come from
 * GetRecordBlock, which links each child to its parent and key, and disposing a block calls Save.
 */
using System;
using Avabel;
using UnityEngine;

namespace Avabel.Service
{
    public class RecordBlock : System.IDisposable
    {
        /// <summary>
        /// The constructor is protected, but GetRecordBlock's new() constraint needs a public
        /// parameterless constructor, so subclasses made through it must declare one.
        /// </summary>
        protected RecordBlock()
        {

        }

        public RecordBlock parentBlock
        {
            get;
            protected set;
        }

        public string currentKey
        {
            get;
            protected set;
        }

        private string _currentFullKey;
        /// <summary>
        /// The full key is cached at the first read that yields a non-empty value. Later changes to
        /// parentBlock or currentKey do not update it.
        /// </summary>
        public string currentFullKey
        {
            get
            {
                if (!string.IsNullOrEmpty(_currentFullKey))
                {
                    return _currentFullKey;
                }

                var prefixString = parentBlock != null ? parentBlock.currentFullKey : currentKey;

                // For example, a parent full key of "save" and currentKey "slot1" give
                // "save/slot1". An empty parent full key gives just "slot1".
                _currentFullKey =
                    string.IsNullOrEmpty(prefixString) ? 
                    currentKey : 
                string.Format("{0}/{1}", prefixString, currentKey);

                return _currentFullKey;
            }
        }

        /// <summary>
        /// Joins key under this block's path, so a full key of "save/slot1" and key "hp" give
        /// "save/slot1/hp". An empty path returns key unchanged.
        /// </summary>
        public string GetFullKey(string key)
        {
            return
            string.IsNullOrEmpty(currentFullKey) ? 
                key : 
                string.Format("{0}/{1}", currentFullKey, key);
        }

        public virtual void DeleteAll()
        {

        }

        public virtual void Delete(string key)
        {

        }

        public virtual void Save()
        {

        }

        public virtual bool HasKey(string key)
        {
            return false;
        }

        /// <summary>
        /// These getters pass false, 0 or string.Empty as the default. They only read stored data
        /// through whatever Get override a subclass provides.
        /// </summary>
        public virtual bool GetBool(string key)
        {
            return Get(key, false);
        }

        public virtual byte GetByte(string key)
        {
            return Get(key, (byte)0);
        }

        public virtual short GetShort(string key)
        {
            return Get(key, (short)0);
        }

        public virtual int GetInt(string key)
        {
            return Get(key, 0);
        }

        public virtual long GetLong(string key)
        {
            return Get(key, 0L);
        }

        public virtual float GetFloat(string key)
        {
            return Get(key, 0f);
        }

        public virtual double GetDouble(string key)
        {
            return Get(key, 0d);
        }

        public virtual string GetString(string key)
        {
            return Get(key, string.Empty);
        }

        /// <summary>
        /// Yields default(T) when HasKey reports the key missing, which the base HasKey always
        /// does.
        /// </summary>
        public virtual T GetValue<T>(string key, Func<string, T> deserializer)
        {
            return Get<T>(key, deserializer, default(T));
        }

        public virtual T GetValue<T>(string key, Func<int, T> deserializer)
        {
            return Get<T>(key, deserializer, default(T));
        }

        public virtual bool Get(string key, bool defaultValue)
        {
            return defaultValue;
        }

        public virtual void Set(string key, bool value)
        {
        }

        public virtual byte Get(string key, byte defaultValue)
        {
            return defaultValue;
        }

        public virtual void Set(string key, byte value)
        {
        }

        public virtual short Get(string key, short defaultValue)
        {
            return defaultValue;
        }

        public virtual void Set(string key, short value)
        {
        }

        public virtual int Get(string key, int defaultValue)
        {
            return defaultValue;
        }

        public virtual void Set(string key, int value)
        {
        }

        public virtual long Get(string key, long defaultValue)
        {
            return defaultValue;
        }

        public virtual void Set(string key, long value)
        {
        }

        public virtual float Get(string key, float defaultValue)
        {
            return defaultValue;
        }

        public virtual void Set(string key, float value)
        {
        }

        public virtual double Get(string key, double defaultValue)
        {
            return defaultValue;
        }

        public virtual void Set(string key, double value)
        {
        }

        public virtual string Get(string key, string defaultValue)
        {
            return defaultValue;
        }

        public virtual void Set(string key, string value)
        {
        }

        /// <summary>
        /// Converts the enum default to int and reads the stored int only if HasKey is true. Either
        /// way, Enum.ToObject turns the int back into T.
        /// </summary>
        public virtual T Get<T>(string key, Enum defaultValue)
        {
            return (T)Enum.ToObject(typeof(T), HasKey(key) ? Get(key, (int)System.Convert.ChangeType(defaultValue, typeof(int))) : (int)System.Convert.ChangeType(defaultValue, typeof(int)));
        }

        public virtual void Set(string key, Enum value)
        {
            Set(key, (int)System.Convert.ChangeType(value, typeof(int)));
        }

        /// <summary>
        /// The deserializer runs only for keys that HasKey reports as present. A missing key
        /// returns defaultValue without calling it.
        /// </summary>
        public virtual T Get<T>(string key, Func<string, T> deserializer, T defaultValue)
        {
            return HasKey(key) ? deserializer(Get(key, string.Empty)) : defaultValue;
        }

        /// <summary>
        /// The serializer's string is stored through the string Set overload. The int variant below
        /// works the same way through the int overloads.
        /// </summary>
        public virtual void Set<T>(string key, T value, Func<T, string> serializer)
        {
            Set(key, serializer(value));
        }

        public virtual T Get<T>(string key, Func<int, T> deserializer, T defaultValue)
        {
            return HasKey(key) ? deserializer(Get(key, 0)) : defaultValue;
        }

        public virtual void Set<T>(string key, T value, Func<T, int> serializer)
        {
            Set(key, serializer(value));
        }

        protected virtual T GetRecordBlock<T>(string key)
            where T : RecordBlock, new()
        {
            return GetRecordBlock<T>(this, key);
        }

        /// <summary>
        /// Each call builds a new T and returns it without registering or reusing it. The child's
        /// currentFullKey then nests under parentBlock's path.
        /// </summary>
        protected virtual T GetRecordBlock<T>(RecordBlock parentBlock, string key)
            where T : RecordBlock, new()
        {
            T newRecord = new T();

            newRecord.parentBlock = parentBlock;
            newRecord.currentKey = key;

            return newRecord;
        }

        /// <summary>
        /// Disposal persists changes, so wrapping a block in a using statement saves it at the end
        /// of the scope.
        /// </summary>
        public virtual void Dispose()
        {
            Save();
        }
    }
}
