/*
 * Keeps the player's fixed chat messages, each a text paired with a stamp id. LoadAllSettings
 * reads them from a binary file in the temporary cache path, falling back to defaults, and pads
 * the list to FixedChatMax. SaveAllSettings writes them back and sets a PlayerPrefs flag; a load
 * uses the file only when both the flag and the file exist. TrimData clears stamp ids missing from
 * an unlock list. Saving and trimming both raise onEdited.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using UnityEngine.Events;

public class FixedChatMessageList
{
    public class EditEvent : UnityEvent<FixedMessagePair[]>
    {
    }

    /// <summary>
    /// Limits deserialization to the table type, the pair struct and its array. Any other type
    /// named in the stream throws SerializationException, which LoadFixedStrings catches and treats
    /// as an empty result.
    /// </summary>
    private sealed class FixedChatDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == typeof(FixedStringTableData) || type == typeof(FixedMessagePair) || type == typeof(FixedMessagePair[]))
            {
                return type;
            }
            throw new SerializationException("Unexpected type: " + typeName);
        }
    }

    private EditEvent _onEdited = new EditEvent();
    public virtual EditEvent onEdited
    {
        get { return _onEdited; }
    }


    /// <summary>
    /// Stays null until LoadAllSettings or SaveAllSettings runs, and TrimData reads it directly, so
    /// one of those must run first.
    /// </summary>
    public FixedMessagePair[] datas { get; private set; }

    public void SaveAllSettings(FixedMessagePair[] messages)
    {
        bool ret = SaveFixedStrings(messages, Application.temporaryCachePath + "/FixedChatData.bin");
        // datas and onEdited are updated even when the write failed; only the PlayerPrefs flag
        // depends on success.
        datas = messages;

        if (ret)
        {
            PlayerPrefs.SetInt("FixedStringData", 1);
        }

        onEdited.Invoke(messages);
    }

    private bool SaveFixedStrings(FixedMessagePair[] datas, string path)
    {
        var ret = true;
        FixedStringTableData fixeddata = new FixedStringTableData();
        fixeddata.messages = datas;

        // FileMode.Create replaces any existing file, so a failed serialize may leave an
        // incomplete file. Only serialize errors are caught here, not errors from opening the
        // file.
        using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Create))
        {
            BinaryFormatter bf = new BinaryFormatter();
            try
            {
                bf.Serialize(fs, fixeddata);
            }
            catch (Exception)
            {
                ret = false;
            }
        }
        return ret;
    }

    public void LoadAllSettings()
    {
        List<FixedMessagePair> data = new List<FixedMessagePair>();
        data.AddRange(LoadFixedStrings(Application.temporaryCachePath + "/FixedChatData.bin"));
        // Defaults are used only when the file gave nothing; a stored list of even one entry is
        // kept and padded below.
        if (data.Count == 0)
        {
            data.AddRange(GetDefaultFixedStrings());
        }
        // Pads with empty pairs that have stamp id 0, and never cuts a longer list. Example: 12
        // stored entries get 18 empty ones to reach 30.
        while (data.Count < FixedChatManager.FixedChatMax)
        {
            data.Add(new FixedMessagePair(string.Empty, 0));
        }

        datas = data.ToArray();

    }

    private FixedMessagePair[] LoadFixedStrings(string path)
    {
        // Without the flag or the file, the flag is cleared and an empty array is returned.
        if (PlayerPrefs.HasKey("FixedStringData") && File.Exists(path))
        {
            FixedStringTableData data;
            using (Stream stream = File.OpenRead(path))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new FixedChatDataBinder();
                try
                {
                    data = (FixedStringTableData)bf.Deserialize(stream);
                }
                catch (Exception)
                {
                    // A corrupt file or a disallowed type clears the flag, so later loads skip the
                    // file until the next successful save.
                    PlayerPrefs.DeleteKey("FixedStringData");
                    return new FixedMessagePair[0];
                }
            }
            return data.messages;
        }
        else
        {
            PlayerPrefs.DeleteKey("FixedStringData");
            return new FixedMessagePair[0];
        }

    }

    /// <summary>
    /// Fifteen localized messages with stamp ids 1 to 15, then fifteen empty entries, giving 30
    /// entries, which matches FixedChatMax.
    /// </summary>
    public FixedMessagePair[] GetDefaultFixedStrings()
    {
        return new FixedMessagePair[]
        {
            new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.GENERAL_STAMP_WRITE_NAME1), 1)
            ,new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.GENERAL_STAMP_WRITE_NAME2), 2)
            ,new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.GENERAL_STAMP_WRITE_NAME3), 3)
            ,new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.GENERAL_STAMP_WRITE_NAME4), 4)
            ,new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.GENERAL_STAMP_WRITE_NAME5), 5)
            ,new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.GENERAL_STAMP_WRITE_NAME6), 6)
            ,new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.GENERAL_STAMP_WRITE_NAME7), 7)
            ,new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.GENERAL_STAMP_WRITE_NAME8), 8)
            ,new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.GENERAL_STAMP_WRITE_NAME9), 9)
            ,new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.GENERAL_STAMP_WRITE_NAME10), 10)
            ,new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.GENERAL_STAMP_WRITE_NAME11), 11)
            ,new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.GENERAL_STAMP_WRITE_NAME12), 12)
            ,new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.GENERAL_STAMP_WRITE_NAME13), 13)
            ,new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.GENERAL_STAMP_WRITE_NAME14), 14)
            ,new FixedMessagePair(StringTable.GetStringTable(StringTable.TableData.GENERAL_STAMP_WRITE_NAME15), 15)
            ,new FixedMessagePair(string.Empty, 0)
            ,new FixedMessagePair(string.Empty, 0)
            ,new FixedMessagePair(string.Empty, 0)
            ,new FixedMessagePair(string.Empty, 0)
            ,new FixedMessagePair(string.Empty, 0)
            ,new FixedMessagePair(string.Empty, 0)
            ,new FixedMessagePair(string.Empty, 0)
            ,new FixedMessagePair(string.Empty, 0)
            ,new FixedMessagePair(string.Empty, 0)
            ,new FixedMessagePair(string.Empty, 0)
            ,new FixedMessagePair(string.Empty, 0)
            ,new FixedMessagePair(string.Empty, 0)
            ,new FixedMessagePair(string.Empty, 0)
            ,new FixedMessagePair(string.Empty, 0)
            ,new FixedMessagePair(string.Empty, 0)
        };
    }

    public void TrimData(int[] unlockStampIds)
    {
        // Sorts the caller's array in place, because Array.BinarySearch needs sorted input.
        Array.Sort(unlockStampIds);
        bool editedFlag = false;
        for (int i = 0; i < datas.Length; ++i)
        {
            // Entries with stamp id 0 are skipped, and a negative search result means the id is
            // not unlocked. Example: the list {3,1} sorts to {1,3}, so an entry with stamp 2
            // becomes stamp 0 and keeps its message.
            if (datas[i].stampId > 0 && Array.BinarySearch(unlockStampIds, datas[i].stampId) < 0)
            {
                editedFlag = true;
                // The pair's fields are readonly, so the whole entry is replaced rather than
                // edited.
                datas[i] = new FixedMessagePair(
                    datas[i].message,
                    0
                );
            }
        }
        // The event fires only when an entry changed, and the change goes into datas only, not
        // into the file.
        if (editedFlag)
        {
            onEdited.Invoke(datas);
        }
    }

}
