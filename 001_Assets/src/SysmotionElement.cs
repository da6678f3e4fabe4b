/*
 * Holds one motion setting row read by SysmotionData. Sex number, weapon category and motion type
 * form its lookup key. It also carries the file path and the name taken from it, optional voice
 * settings, a load-first flag and a slot for a loaded AnimationClip.
 */
using UnityEngine;



/**
 * モーションセッティングデータ要素
 */
public class SysmotionElement
{

	/////////////////////////////////////////////////////////////////
	//		フィールド定義		:
	/////////////////////////////////////////////////////////////////

	//-----	インスタンス情報	:

	public	byte	sex_no;					// 性別番号
	public	byte	weapon_category;		// 武器カテゴリ
	public	string	motion_type;			// モーション種別
	public	string	file_path;			// 格納先のファイルパス
	public	string	motion_name;			// モーションファイルパスのホーム画面と装備画面で使う名前
	public	AnimationClip animClip;			//メモリ上に保存したアニメーションクリップ

	public string		voiceType; //ボイスタイプ
	public float		voiceStartTime;//ボイス開始ディレイ時間

	/// <summary>
	/// Defaults to true so that rows from data older than version 2, which lack this field, count
	/// as load-first.
	/// </summary>
	public bool			is_load_first = true; // 起動時にロードしておくかフラグ


	/////////////////////////////////////////////////////////////////
	//		コンストラクタ／デストラクタ		:
	/////////////////////////////////////////////////////////////////

	//-------------------------------------------------------------------------
	// 機　能：コンストラクタ
	// 引　数：なし
	// 返り値：なし
	// 備　考：なし
	//-------------------------------------------------------------------------
	public SysmotionElement()
	{
		// 各情報初期化
		sex_no				= 0;
		weapon_category		= 0;
		motion_type			= string.Empty;
		file_path			= string.Empty;
		motion_name			= string.Empty;
	}

}
