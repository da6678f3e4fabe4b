//! メール用グループ分け定義
public enum MailGroup
{
    None = 0,       //choice can not.
    Friend,         //friends.
    GmPerson,       //gm(individual).
    GmNotice,       //gm(notice).
    SelfSend,       //self send.
    Shop,           // item shop.
    Guild,          //guild.
    SelfSendGuild,  //SelfSendGuild.
    FurnitureShortening,    //furniture build shortening item (my room).
}
