using System;

/// <summary>
/// ギルドメンバー情報.
/// </summary>
public struct GuildMemberInfo
{
    public int charactor_no;               //< メンバーCHARACTER NO.
    public string name;               //< キャラクタ名称.
    public int lv;                   //< レベル.
    public int job_no;                 //< 職業番号.
    public int job_lv;               //< 職業レベル.
    public bool permission_scout;      //< 勧誘許可.
    public int permission_garage;      //< ギルド倉庫引き出し権限. 0：出来ない 1：出来る.
    public bool login_active;          //< ログイン状態.
    public int login_channel;          //< ログイン表示チャンネル.
    public int sub_leader_flg;         //< 副ギルドマスター権限フラグ. 0：無し 1：有り.
    public DateTime login_date;   //< ログイン日時.
    public uint total_payment;         //< 累計課金額.
    public long total_payment_new;         //< 累計課金額.
    public byte autohunt_flag;         //< オートハント許可フラグ. 0：出来ない 1：出来る.
}
