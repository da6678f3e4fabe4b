/*
 * Groups small helpers into separate namespaces: a recursive directory copy, a Fisher-Yates array
 * shuffle, dictionary snapshot and upsert helpers, and a Vector3-to-Vector2 conversion.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

namespace SystemExtension.IO.Directory
{
    public static class DirectoryExtension
    {
        /// <summary>
        /// Replaces the destination directory with a copy of the source directory. Nested folders
        /// are copied through repeated calls to this method.
        /// </summary>
        public static void CopyDirectory(string sourceDirName, string destDirName, bool overwrite = true)
        {
            var already_exist = System.IO.Directory.Exists(destDirName);

            // With overwrite set to false, an existing destination throws before anything on disk
            // is changed.
            if(!overwrite && already_exist)
            {
                throw new System.Exception("Already exist copy directory.");
            }

            if(already_exist)
            {
                // Deletes the whole existing destination tree first, so files that exist only in
                // the old copy do not remain.
                System.IO.Directory.Delete(destDirName, true);
            }

            CopyDirectoryInternal(sourceDirName, destDirName);
        }
        
        static void CopyDirectoryInternal(string sourceDirName, string destDirName)
        {
            //コピー先のディレクトリがなければ作成する
            System.IO.Directory.CreateDirectory(destDirName);

            // Resolves the source against the current working directory. Path.Combine keeps the
            // source unchanged if it is already a rooted path.
            sourceDirName = Path.Combine(System.IO.Directory.GetCurrentDirectory(), sourceDirName);

            //属性もコピー
            File.SetAttributes(destDirName, File.GetAttributes(sourceDirName));

            //コピー先のディレクトリ名の末尾に区切り文字をつける
            if (destDirName[destDirName.Length - 1] != Path.DirectorySeparatorChar)
                destDirName = destDirName + Path.DirectorySeparatorChar;

            //コピー元のディレクトリにあるファイルをコピー
            string[] files = System.IO.Directory.GetFiles(sourceDirName);
            foreach (string file in files)
            {
                string name = Path.GetFileName(file);
                // Copies each file in the top level of the source, overwriting any file with the
                // same name.
                File.Copy(file, destDirName + name, true);
            }

            //コピー元のディレクトリにあるディレクトリについて、
            //再帰的に呼び出す
            string[] dirs = System.IO.Directory.GetDirectories(sourceDirName);
            foreach (string dir in dirs)
            {
                string name = Path.GetFileName(dir);
                // Each subdirectory goes through CopyDirectory with overwrite left true, so an
                // existing target folder is deleted and copied again.
                CopyDirectory(dir, destDirName + name);
            }
        }
    }
}

namespace SystemExtension.Array
{
    public static class Extension
    {
        /// <summary>
        /// Writes a shuffled copy of src into array and leaves src unchanged. A null src throws
        /// when Clone is called.
        /// </summary>
        public static void Shuffle<T>(out T[] array, T[] src)
        {
            array = (T[])src.Clone();

            if (array.Length <= 1)
            {
                return;
            }

            // Walks backward and swaps each slot with a random slot at or below it. With three
            // elements, index 2 swaps with one of 0 to 2, then index 1 swaps with 0 or 1.
            for (var i = array.Length; i > 1; --i)
            {
                var i2 = i - 1;
                // Unity's integer Random.Range excludes the upper bound, so rand always lies
                // between 0 and i-1.
                var rand = Random.Range(0, i);

                var temp = array[i2];
                array[i2] = array[rand];
                array[rand] = temp;
            }
        }
    }
}

namespace SystemExtension.Collections.Generic.Dictionary {
    public static class Extension
    {
        /// <summary>
        /// Returns a new array of the values in the dictionary's enumeration order, so later
        /// changes to the dictionary do not affect it.
        /// </summary>
        public static ValueT[] GetValues<KeyT, ValueT>(this Dictionary<KeyT, ValueT> instance)
        {
            var valueCont = instance.Values;
            var valueList = new List<ValueT>();
            foreach(var item in valueCont)
            {
                valueList.Add(item);
            }
            return valueList.ToArray();
        }

        /// <summary>
        /// Returns a new array of the keys, in the same way GetValues copies the values.
        /// </summary>
        public static KeyT[] GetKeys<KeyT, ValueT>(this Dictionary<KeyT, ValueT> instance)
        {
            var keyCont = instance.Keys;
            var keyList = new List<KeyT>();
            foreach (var item in keyCont)
            {
                keyList.Add(item);
            }
            return keyList.ToArray();
        }

        /// <summary>
        /// Returns the stored value, or the type's default when the key is absent, without an out
        /// parameter.
        /// </summary>
        public static ValueT TryGetValue<KeyT, ValueT>(this Dictionary<KeyT, ValueT> instance, KeyT key)
        {
            ValueT value = default(ValueT);
            if(!instance.TryGetValue(key, out value))
            {
                return default(ValueT);
            }
            return value;
        }

        /// <summary>
        /// Inserts a newly constructed value if the key is missing, then returns the stored
        /// instance so the caller can change it in place.
        /// </summary>
        public static ValueT TryCreateKey<KeyT, ValueT>(this Dictionary<KeyT, ValueT> instance, KeyT key)
            where ValueT : new()
        {
            if (!instance.ContainsKey(key))
            {
                instance.Add(key, new ValueT());
            }

            return instance[key];
        }

        /// <summary>
        /// Overwrites an existing key or adds a new one, so it never throws on a duplicate key.
        /// </summary>
        public static void TryAddValue<KeyT, ValueT>(this Dictionary<KeyT, ValueT> instance, KeyT key, ValueT add)
        {
            if(instance.ContainsKey(key))
            {
                instance[key] = add;
            }
            else
            {
                instance.Add(key, add);
            }
        }
    }
}

namespace UnityEngineExtension.Vector3
{
    public static class Extension
    {
        /// <summary>
        /// Keeps x and y and drops z.
        /// </summary>
        public static Vector2 ToVector2(this UnityEngine.Vector3 instance)
        {
            return new Vector2(instance.x, instance.y);
        }
    }
}
