//テクニカルバトル報酬要素クラス

public class TechnicalBattleRewardElement
{
	/////////////////////////////////////////////////////////////////
	//		フィールド定義		:
	/////////////////////////////////////////////////////////////////

	//-----	インスタンス情報	:
	public	int		id  ;	// 自分のid
	public	byte	rank;	// ランク
	public	int		judge;	// 判定値
	public	int[]	item		= new int[4];		// アイテムID列(アイテム種別+アイテムID)
	public	byte[]	item_num	= new byte[4];		// アイテム個数列
}
