// 文言の分類（StringTable.Get で使う）
public enum STRING_CATEGORY
{
	COMMON,
	GUILD_DIALOG,
	TECHNICALBATTLE,
	MAIN_MENU,
	ACCOUNT_BLOCK,
	shop,
	system,
}
