/// <summary>
/// Result codes for account lookup, name-and-password matching, account migration and general
/// account operations, followed by the codes for account kinds.
/// </summary>
enum AccountExistResult : int
{
    ACCOUNTEXIST_NOTFOUND = 1,   //指向的铺底名称尚不存在
}

enum AccountMatchResult : int
{
    ACCOUNTMATCH_UNMATCH = 1,      //不存在的铺底名称或者密码不正确
    ACCOUNTMATCH_LOCK = 2,          //因为不正当账号的原因导致被LOCK中
}

enum AccountMoveResult : int
{
    ACCOUNTMOVE_UNMATCH = 1,		//不存在的铺底名称或者密码不正确
    ACCOUNTMOVE_LOGINED = 2,		//铺底移行动作本身已经执行
}

enum AccountResult : int
{
    ACCOUNT_CANNOT = 1,			//不存在的铺底名称或者密码不正确
}

/// <summary>
/// Values 7 to 10 are not used; the numbered TYPE members start at 11.
/// </summary>
public enum AccountType : int
{
    ANONYMOUS = 0,
    REGISTERED = 1,
    SINA_WEIBO = 2,
    QQ = 3,
    QQ_WEIBO = 4,
    ND91 = 5,
    WEIXIN = 6,
    TYPE1 = 11,
    TYPE2 = 12,
    TYPE3 = 13,
    TYPE4 = 14,
    TYPE5 = 15,
    TYPE6 = 16,
    TYPE7 = 17,
    TYPE8 = 18,
    TYPE9 = 19,
    TYPE10 = 20,
}
