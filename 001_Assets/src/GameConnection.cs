/*
 * Turns a RequestPacket into bytes: a one-byte sequence number, a two-byte length, the packet
 * type, then the body the packet writes itself. The counter is per-instance state, advanced on
 * each MakeFullPacket call and reset by create.
 */
using UnityEngine;

/// <summary>
/// ゲーム通信クラス
/// </summary>
public class GameConnection
{
    private int m_renban;

    public GameConnection()
    {
        m_renban = 0;
    }

    public void create()
    {
        m_renban = 0;
    }

    /// <summary>
    /// 連番をインクリメント
    /// </summary>
    /// <returns></returns>
    private int incRenban()
    {
        m_renban++;
        // The counter runs 1 to 100, then 0, then 1 again.
        if (m_renban > 100)
        { // 連番が上限を超えた場合はここで0に戻す
            m_renban = 0;
        }
        return m_renban;
    }

    /// <summary>
    /// プロトコルデータを生成
    /// </summary>
    /// <param name="requestBody">送信するリクエストパケット</param>
    /// <returns></returns>
    public byte[] MakeFullPacket(RequestPacket requestBody)
    {
        ByteArrayOutputStream bytes = new ByteArrayOutputStream();

        BinaryOutputStream so = new BinaryOutputStream(new DataOutputStream(bytes));

        // クライアントが発行する連番
        so.WriteByte((byte)incRenban());

        // A placeholder, overwritten once the length is known.
        so.WriteShort(0);

        so.WritePacketType(requestBody.packetType);

        requestBody.WriteRequestBody(so);

        var buf = bytes.toByteArray();

        // The length counts everything after the 3-byte sequence and length header. A 15-byte
        // buffer stores 12 at offset 1.
        BinUtil.SetShortBe(buf, 1, buf.Length - 3 /* 通信データヘッダ部分を含まないサイズを書き込む */);

        return buf;
    }
}
