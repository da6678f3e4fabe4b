/*
 * Parses a binary table of random monster spawn rules into this list of RandomFieldMonster
 * records. Create wraps the bytes in a stream, and CreateList reads a header, a count and then
 * each record, appending it. Entries are never cleared first, so a second Create adds to the ones
 * already present.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// データコンテナ
/// </summary>
public class RandomFieldMonsterData : List<RandomFieldMonster>, Avabel.ICreate
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public RandomFieldMonsterData()
    {
    }

    /// <summary>
    /// 作成
    /// </summary>
    /// <param name="bytes">バイト配列</param>
    /// <returns>結果</returns>
    public bool Create(byte[] bytes)
    {
        ByteArrayInputStream ist = new ByteArrayInputStream(bytes, bytes.Length);
        return CreateList(ist);
    }

    /// <summary>
    /// 作成リスト
    /// </summary>
    /// <param name="ist">入力ストリーム</param>
    /// <returns>結果</returns>
    bool CreateList(InputStream ist)
    {
        FileDataInputStream fdis = new FileDataInputStream(ist);
        short version;
        fdis.readHeader(out version);
        int element_count = fdis.readInt();
        this.Capacity = element_count;

        for (int i = 0; i < element_count; i++)
        {
            fdis.seekElementAt(i);
            RandomFieldMonster ele = new RandomFieldMonster();
            ele.field_no_start = fdis.readInt();  // フィールドNo
            ele.field_no_last = fdis.readInt();
            // A last field number of 0 means a single field: start 12 with last 0 gives the range
            // 12 to 12.
            if (0 == ele.field_no_last)
            {
                ele.field_no_last = ele.field_no_start;
            }
            ele.mob_noS_num = 0;
            for (int j = 0; j < 10; j++)
            {
                ele.mob_noS[j] = fdis.readInt();  // モンスターNo
                // Only positive numbers are counted, but zeros stay in their slots, so [3, 0, 5,
                // ...] gives a count of 2 with the entries not contiguous.
                ele.mob_noS_num += (0 < ele.mob_noS[j]) ? 1 : 0;
            }
            ele.respawn_begin.x = fdis.readFloat();  // リスポーン範囲Min.X
            ele.respawn_begin.y = fdis.readFloat();  // リスポーン範囲Min.Y
            ele.respawn_begin.z = fdis.readFloat();  // リスポーン範囲Min.Z
            ele.respawn_end.x = fdis.readFloat();    // リスポーン範囲Max.X
            ele.respawn_end.y = fdis.readFloat();    // リスポーン範囲Max.Y
            ele.respawn_end.z = fdis.readFloat();    // リスポーン範囲Max.Z
            if (1 <= version)
            {
                ele.cond_state = fdis.readShortAsInt();  // モンスター出現条件
            }
            if (2 <= version)
            {
                // The string is read only to step past it.
                fdis.readUtf8Len1();  // モンスターパターンID
            }
            Add(ele);
        }
        return true;
    }
}
