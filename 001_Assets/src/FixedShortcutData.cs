/*
 * Reads fixed shortcut rows from a master data stream and groups them into lists keyed by a
 * shortcut key, so callers can fetch one group as an array. Create runs on each load and replaces
 * the whole dictionary. fixedMapShortcut and Find only read that dictionary and return new array
 * copies of the stored lists.
 */
using Avabel;
using System.Collections.Generic;

public class FixedShortcutData : MasterDataDictionary<int, List<FixedShortcutElement>>
{
    /// <summary>
    /// Key given to every row read from data older than version 1, and the key that
    /// fixedMapShortcut looks up.
    /// </summary>
    const int fixedMapShortcutKey = 1;

    public FixedShortcutData()
    {
    }

    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        var resultDic = new CompactDictionary<int, List<FixedShortcutElement>>();
        List<FixedShortcutElement> fixedShortcutElementList = null;
        for(int i=0; i<element_count; i++) {
            dis.seekElementAt(i);

            FixedShortcutElement element = new FixedShortcutElement();
            element.index   = dis.readByte();
            element.kind    = dis.readByte();
            element.id      = dis.readInt();
            int fixedShortcutKey;
            // Version 0 rows carry no key field, so all of them go into group 1. For example,
            // three v0 rows give one list of three elements.
            if(version >= 1) {
                fixedShortcutKey = dis.readInt();
            } else {
                fixedShortcutKey = fixedMapShortcutKey;
            }
            // A list made for a key on an earlier row is reused, so rows keep their file order
            // within each group.
            if(!resultDic.TryGetValue(fixedShortcutKey, out fixedShortcutElementList)) {
                fixedShortcutElementList = new List<FixedShortcutElement>();
                resultDic[fixedShortcutKey] = fixedShortcutElementList;
            }
            fixedShortcutElementList.Add(element);
        }
        this.elements = resultDic;
    }

    public FixedShortcutElement[] fixedMapShortcut
    {
        get {
            if(this.elements == null || !this.elements.ContainsKey(fixedMapShortcutKey)) {
                return null;
            }
            return this.elements[fixedMapShortcutKey].ToArray();
        }
    }

    public FixedShortcutElement[] Find(int fixedShortcutId) {
        List<FixedShortcutElement> list = this.FindInternal(fixedShortcutId);
        if(list == null) {
            return null;
        } else {
            return list.ToArray();
        }
    }
}
