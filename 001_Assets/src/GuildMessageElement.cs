using System;

/// <summary>
/// ギルド内心得情報.
/// </summary>
public struct GuildMessageElement
{
    public int charactor_no;          //< キャラクターNo.
    public string name;               //< キャラクター名.
    public string message;            //< ギルド内心得(メッセージ).
    public DateTime update_date;      //< 登録/更新日時.
}
