public struct BlackListElement
{
    public int charactor_no;   //キャラクター番号
    public string name;           //キャラクター名
    public int? job_no;            //職業コード
    public int? level;             //レベル
}
