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
    PROPERTY_MODIFICATION,  //mail saved on the device from the mail make window (with attached item).
    CoordinationMail,       //coordination mail (attached item shown in the text).
}
