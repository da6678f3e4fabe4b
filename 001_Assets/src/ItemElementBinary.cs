using 	System.Runtime.InteropServices;		//!< バイナリデータアクセス

/// <summary>
/// アイテム情報.
/// ゲームに含める範囲でバイナリを保持しておく.
/// </summary>
[StructLayoutAttribute(LayoutKind.Sequential, Pack = 4)]
public unsafe struct ItemElementBinary {
	
	public int		itemNo;								//!< アイテム番号
	public StringBinary		enName_Old;						//!< アイテム名称(EN) (終端ヌル文字付き)
	public StringBinary		enDescription;					//!< アイテム説明(EN) (終端ヌル文字付き)
	public StringBinary		jpName;							//!< アイテム名称(JP) (終端ヌル文字付き)
	public StringBinary		jpDescription;					//!< アイテム説明(JP) (終端ヌル文字付き)
	public byte		itemKind;							//!< アイテム種類
	public byte		itemsubKind;						//!< アイテム種類細目
	public byte		isTrade;							//!< 他プレイヤーとトレード可能
	public byte		isSale;								//!< NPCに売却可能
	public byte		isDeposit;							//!< ギルド倉庫、プレイヤー間トレードに登録可能
	public byte		isShortCut;							//!< ショートカットに登録可能
	public byte		maxStack;							//!< 最大所持可能数
	public byte		itemLv;								//!< アイテムレベル(表示用)
	public short		weight;								//!< 重量
	
	public fixed byte	buyPrice_Padding[2];	
	public int		buyPrice;							//!< NPC購入価格 //
	public int		sellPrice;							//!< NPC売却価格
	public byte		hpAutoRepairInterval_Old;			//!< HP自動回復間隔[秒]	//
	public byte		hpAutoRepairAmount_Old;				//!< HP自動回復量	//
	public byte		spAutoRepairInterval_Old;			//!< SP自動回復間隔[秒]	//
	public byte		spAutoRepairAmount_Old;				//!< SP自動回復量	//
	public short		minATK;								//!< ATL最小	//
	public short		maxATK;								//!< ATK最大	//
	public short		minMATK;							//!< MATL最小	//
	public short		maxMATK;							//!< MATK最大	//
	public short		DEF;								//!< DEF	//
	public short		MDEF;								//!< MDEF	//
	public short		HIT;								//!< CHIT		//
	public short		adjustHP;							//!< HP補正値	(最終値に加算,基礎ステータスには加算されない)	//
	public short		adjustSP;							//!< SP補正値	(最終値に加算,基礎ステータスには加算されません)	//
	public short		adjustSTR;							//!< STR補正値	//
	public short		adjustINT;							//!< INT補正値	//
	public short		adjustVIT;							//!< VIT補正値	//
	public short		adjustMEN;							//!< MEN補正値	//
	public short		adjustDEX;							//!< DEX補正値	//
	public short		equipLv;							//!< 装備レベル制限	//
	public byte		equipJobs0_Old;						//!< 装備可能な職業群 　0：戦士 1：拳闘士 2：剣士 3：武闘家 4：弓使い 5：狩人 6：魔法使 7：魔道士 8：司祭 9：聖職者	//
	public byte		equipJobs1_Old;						//!< 装備可能な職業群 　10：パラディン 11：魔法戦士 12：スナイパー 13：プレデター 14：メディック 15：ビショップ	//
	public byte		equipJobs2_Old;						//!< 装備可能な職業群 　16：吟遊詩人 17：踊り子 18：アークライト 19：アークウィザード 20：アークプリースト 21：忍者	//
	public byte		equipJobs3_Old;						//!< 装備可能な職業群 　22：砂鍛冶 23：錬金術 24：料理	//
	public byte gender;

	public fixed byte	modelPath_Padding[1];	
	
	public StringBinary		modelPath;							//!< モデルパス：男女区別なし	//
	public StringBinary		modelPathMan;						//!< モデルパス：男	//
	public StringBinary		modelPathWoman;						//!< モデルパス：女	//
	public StringBinary		iconPath;							//!< 画像アイコンパス	//
	public int		generalValue1;
	public int		generalValue2;
	
	public fixed byte	equipJobs[5];	//! 装備可能な職業群
		
	public fixed byte	paymentValue_Padding[3];		
	public int		paymentValue;						//!< 課金アイテム必要額（円）
	public StringBinary		script;								//!< 使用後に起動するスクリプトファイル名
	public byte		isHairDisp;							//!< 髪型を表示するアイテムか	//
	
	public fixed byte	upgExp_Padding[3];		
	public int		upgExp;						//!< 初期最大EX値
	public short		upgMaxLv;					//!< 最大強化レベル
	public short		upgTemp1;					//!< マグネタイト、リデュース等で使われる強化レベルを越えた時の効果が半分になるレベル//
	public short		upgTemp2;					//!< マグネタイト、リデュース等で使われる半分になった時点からさらに効果の半分になるレベル//
	public short		upgTemp3;					//処理上で使用しています//
	public short		upgTemp4;					//処理上で使用しています//
	
	public fixed byte	cooltime_Padding[2];	
	public float	cooltime;							//!< クールタイム
	public float	upgPhysicUpVal;						//!< 強化による物理攻撃上昇量//
	public float	upgMagicUpVal;						//!< 強化による魔法攻撃上昇量//
	public float	upgHpUpVal;							//!< 強化によるHP上昇量//
	public float	upgSpUpVal;							//!< 強化によるSP上昇量//
	public bool		dualEquip;							//!< 二刀流使用武器			//
	
	public fixed byte	modelPath2_Padding[3];		

	public StringBinary		modelPath2;							//!< 種族毎モデルパス：男女区別なし	//
	public StringBinary		modelPathMan2;						//!< 種族毎モデルパス：男	//
	public StringBinary		modelPathWoman2;					//!< 種族毎モデルパス：女	//
	public int		modelGroupID;						//!< モデルグループ番号	//
	public bool		isRecycle;							//!< 解体可能か	//
	public byte		rare;								//!< レアリティ	//
	public bool		isTradeMaster;						//!< トレードマスターが交換可能か	//
	
	public fixed byte	startDateTemp_Padding[1];		
	
	public StringBinary		startDateTemp;						//!< 処理上で使用しています	//
	
	public StringBinary		startTimeTemp;						//!< 処理上で使用しています	//
	
	public StringBinary		endDateTemp;						//!< 処理上で使用しています	//
	
	public StringBinary		endTimeTemp;						//!< 処理上で使用しています	//
	public int		randomstatus_id;					//!< 乱数テーブル	//
	public StringBinary		hurigana;
	public bool		isFaceDisp;							//!< 表情を表示するアイテムか	//
	public bool		isAstra;							//!< アストラ適用可能か	//

};

/// <summary>
/// アイテムヘッダー情報.
/// ゲームに含める範囲でバイナリを保持しておく.
/// </summary>
[StructLayoutAttribute(LayoutKind.Sequential, Pack = 4)]
public unsafe struct ItemHeaderBinary 
{
	public fixed byte	identifier[3];	
	public byte	formatVersion;	
	public short		version;
	public short		headerSize;
	public int		dataCount;
	public int		textCount;
	public int		allSize;
	public int		dataOffset;
	public int		textOffset;
	public int		reserved;
};
