/*
 * Loads guide line entries that describe where a guide points, its line color and marker, and the
 * conditions that enable it. Create reads each row, parses packed id strings into arrays and
 * applies localized mission text. GetElementToQueue sorts the stored array in place by priority
 * and pushes it into a caller's queue. ContainsTargetQuest scans the entries that have quest-based
 * conditions.
 */
using Avabel;
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuideLineData : MasterData<GuideLineElement>
{
    public GuideLineData()
    {
        
    }

    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {  
        GuideLineElement[] array = this.elements = new GuideLineElement[element_count];
        for(int i=0; i<element_count; i++)
        {
            dis.seekElementAt(i);
            GuideLineElement ele = array[i] = new GuideLineElement();
            ele.guideID = dis.readInt();
            // The show-field list is pipe separated, and parts that do not parse become 0, so
            // 3|x|5 yields 3, 0, 5.
            string[] fieldArray = dis.readUtf8Len1().Split('|');
            int[] showFieldsNo = new int[fieldArray.Length];
            int parseResult;
            for (int j = 0; j < fieldArray.Length; j++)
            {
                if (!int.TryParse(fieldArray[j], out parseResult))
                {
                    parseResult = 0;
                }
                showFieldsNo[j] = parseResult;
            }
            ele.showFieldsNo = showFieldsNo;
            ele.targetInfo.type = (GuideLineElement.TargetType)dis.readByte();
            ele.targetInfo.id = dis.readInt();
            ele.targetInfo.npcType = dis.readByte();
            ele.targetInfo.pos = new Vector3(dis.readFloat(), dis.readFloat(), dis.readFloat());
            ele.lineColor = new Color32(dis.readByte(), dis.readByte(), dis.readByte(), 255);
            ele.conditionType = (GuideLineElement.ConditionType)dis.readByte();
            // The condition ids start as the decimal text of an int. When more bytes follow, an
            // extra string is appended to that text before it is split.
            string idStr = dis.readInt().ToString();
            ele.makerEffectName = dis.readUtf8Len1();
            ele.missionDescText = dis.readUtf8Len1();
            ele.skipTriggerId = dis.readInt();
            ele.via_transport = dis.readBool();

            // The fields after this point are read only when the row still has bytes left.
            if (dis.available() > 0)
            {
                idStr += dis.readUtf8Len1();
            }

            // Pipes separate alternative groups and ampersands separate ids within a group, so
            // 12|34&56 becomes [[12],[34,56]]. Blank text gives an empty array, while a
            // non-numeric part makes int.Parse throw.
            string[] splits = idStr.Trim().Length == 0 ? new string[0] : idStr.Split('|');

            int[][] idList = new int[splits.Length][];
            for (int j = 0; j < splits.Length; j++)
            {
                string[] splits2 = splits[j].Split('&');
                idList[j] = new int[splits2.Length];
                for (int k = 0; k < splits2.Length; k++)
                {
                    idList[j][k] = int.Parse(splits2[k]);
                }
            }
            ele.conditionIdList = idList;

            // When the row ends here, priority and the level bounds are left untouched.
            if (dis.available() > 0)
            {
                ele.priority = dis.readInt();
                ele.conditionMinLv = dis.readInt();
                ele.conditionMaxLv = dis.readInt();
            }

            string stringTableText;
            if(StringTable.languageType != LanguageType.Japanese &&
                StringTable.XlsDataDictionary.TryGetValue("GuideLine" + ele.guideID + "_1", out stringTableText)) {
                ele.missionDescText = stringTableText;
            }
        }
    }

    public void GetElementToQueue(ref Queue<GuideLineElement> queue)
    {
        GuideLineElement[] guideElements = this.elements;
        if (guideElements == null)
        {
            return;
        }
        // Sorts by priority ascending, with ties broken by guideID ascending. This reorders
        // this.elements itself, not a copy.
        Array.Sort<GuideLineElement>(guideElements, delegate (GuideLineElement item1, GuideLineElement item2)
        {
            int diff = item1.priority - item2.priority;
            return (diff != 0) ? diff : (item1.guideID - item2.guideID);
        });
        for (int i = 0, size = guideElements.Length; i < size; i++)
        {
            queue.Enqueue(guideElements[i]);
        }
    }

    /// <summary>
    /// Only QUEST_ACCEPT, QUEST_CLEAR and QUEST_PROGRESS_HUNDRED entries are checked, and the id
    /// test is left to ContainsConditionId. Returns true on the first hit.
    /// </summary>
    public bool ContainsTargetQuest(int questId)
    {
        for (int i = 0; i < this.elements.Length; i++)
        {
            GuideLineElement element = this.elements[i];
            if(element.conditionType == GuideLineElement.ConditionType.QUEST_ACCEPT ||
                element.conditionType == GuideLineElement.ConditionType.QUEST_CLEAR ||
                element.conditionType == GuideLineElement.ConditionType.QUEST_PROGRESS_HUNDRED)
            {
                if (element.ContainsConditionId(questId))
                {
                    return true;
                }
            }
        }
        return false;
    }
}
