/*
 * Decodes the guardian list reply into infoS. It reads a count, then each guardian's fixed fields
 * in wire order, then an optional trailing block holding one description string per guardian that
 * was parsed. The main loop can stop early, so infoS may hold fewer entries than the count says.
 */
using System.Collections.Generic;

/// <summary>ガーディアン情報取得レスポンスパケット</summary>
public class GuildGuardianGetInfoResponse : ResponsePacket
{
    #region // 変数

    // ガーディアン情報取得
    public GuardianData[] infoS = new GuardianData[] { };

    #endregion

    /// <summary>
    /// レスポンスの読み取り
    /// </summary>
    public override bool ReadResponse(BinaryInputStream response)
    {
        //情報件数
        int count = response.ReadInt();
        List<GuardianData> list = new List<GuardianData>();

        // The stream is checked only before each record starts. A count of 0 or below reads no
        // records.
        for (int i = 0; i < count && false == response.EndOfStream(); ++i)
        {
            GuardianData data = new GuardianData();
            data = new GuardianData();

            // UID
            data.uid = response.ReadLongLong();

            // MOB番号
            data.mob_no = response.ReadInt();

            // 名前
            data.name = response.ReadStdString();

            // ロック設定フラグ
            data.lock_flg = response.ReadInt();

            // 取得状態
            data.taking_state = response.ReadInt();

            // HP
            data.mhp = response.ReadInt();

            // 攻撃
            data.atk = response.ReadInt();

            // 魔力
            data.matk = response.ReadInt();

            // 防御
            data.def = response.ReadInt();

            // 魔抗
            data.mdef = response.ReadInt();

            // CRI
            data.cri = response.ReadInt();

            // 累積納品量
            data.exp = response.ReadInt();

            list.Add(data);
        }
        // The array length is the number of records actually parsed. The description block below
        // depends on this length.
        this.infoS = list.ToArray();

        // 能力アップ説明文
        if (false == response.EndOfStream())
        {
            // The descriptions are read only if bytes remain, and then in the same order as the
            // records. Without this block, status_text is not assigned here.
            for (int i = 0; i < this.infoS.Length; ++i)
            {
                this.infoS[i].status_text = response.ReadStdString(true);
            }
        }

        return true;
    }
}
