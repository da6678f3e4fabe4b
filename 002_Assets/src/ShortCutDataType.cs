//ショートカットデータのサブクラスの種類
public enum ShortCutDataType
{
	NONE,
	ITEM,
	SKILL,
	EMOTION,
	SPECIAL,
}
