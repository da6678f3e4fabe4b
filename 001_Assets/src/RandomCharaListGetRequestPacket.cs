/*
 * Decodes a list of characters with number, name, level and job.
 */
using System.Linq.Expressions;

public class RandomCharaListGetResponsePacket : ResponsePacket
{
    public struct Element
    {
        /// キャラNo
        public int charactor_no;
        /// キャラ名
        public string name;
        /// 職番号(int.MinValue の場合は不明)
        public int? job_no;
        /// レベル(int.MinValue の場合は不明)
        public int? level;
    }

    public Element[] infoS = new Element[0];

    public RandomCharaListGetResponsePacket() { }

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.infoS = new Element[response.ReadShortAsInt()];

        for (int i = 0; i < this.infoS.Length; i++)
        {
            this.infoS[i].charactor_no = response.ReadInt();
            this.infoS[i].name = response.ReadStdString();
            // On the wire level (16-bit) comes before job (one byte), the reverse of the field
            // order; both nullable fields always receive a value here.
            this.infoS[i].level = response.ReadShort();
            this.infoS[i].job_no = response.ReadByte();
        }

        return true;
    }
}
