/*
 * Holds client settings: global flags, plus one Data block per platform family holding URLs,
 * feature switches and shop IDs. GetDataOnPlatform picks the block from Application.platform and,
 * on Android, from the distribution flags in GameSystemBase. Most properties below read one field
 * through it and return null or false when no block applies. Instance is a single shared object
 * created when the type loads. NeedForceOptionSetting caches its device check in a nullable field
 * marked XmlIgnore, so XML serialization skips it.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Instance is a public writable field, so assigning another object changes what every reader,
/// including NeedForceOptionSetting, sees from then on.
/// </summary>
public class AvabelSetting {
	// シングルトンインスタンス
	public static AvabelSetting	Instance = new AvabelSetting();
	
	/// <summary>
	/// One block of platform settings; GetDataOnPlatform returns one of the seven For* fields of
	/// this type.
	/// </summary>
	public class Data {
		public string		NewClientVersion;		// クライアントの新しいバージョン番号
		public string	MarketUrl;				// マーケットへのURL
		public string	VersionupUrl;			// バージョンアップ案内（VersionupManual.html）へのURL
		public string	EmergencyUrl;			// 障害案内（EmergencyManual.html）へのURL
		public string	MentenansUrl;			// メンテナンス案内（mentenans.htm）へのURL
		public string	ContactusUrl;			// お問い合わせURL
		public string	PromotionUrl;			// 期間限定イベント告知webpageへのURL。
		public string	GarnorexAccountFaqUrl;	// アカウントのよくある質問へのURL
		public string	MigrationDescriptionUrl;		// データ移行ボタンを押した時に表示するウェブページのURL
		public string	MigrationDifferOSUrl;			// データ移行ボタンを押した時にOSが異なる場合に表示するウェブページのURL
		public string	ModelChangeDescriptionUrl;		// 機種変更ボタンを押した時に表示するウェブページのURL
		public string	Infomation;					// お知らせ用
		public string	ApkUrl;					// パッケージアプリ用URL
		public string	AppStoreUrl;					// AppStoreに飛ばすURL
		public string	LinePackageName;
		public string	LineUrlScheme;
		public LinkIconData[]	OtherLinkIconList;	// その他リンク
		public string	GachaAppealPageUrl;				// ガチャページのアピール画像リンクURL
		public string	GachaRevisionTextUrl;			// ガチャページの排出率下部テキスト（テキスト情報更新用）
		public string	GachaImageRevisionTextUrl;		// ガチャページの排出率下部テキスト（画像情報更新用）
		
		public bool	IgnoreDrawRangeNoticeServer;		// 征服ALL君鯖接続無視フラグ

		public string InvalidateDebugFlagVersion;		// デバック環境にした際のバージョン

		public bool	IgnoreFirstOpenBrowser;			// インストール初回、ブラウザ遷移しない
		public bool	IgnoreStartupWebApiAll;			// ゲーム起動時、webapiを実行しない
		public bool	IgnoreWebApiOnTimeout;			// ゲーム起動時、Request送信後Response受信に「CallBackTimeOutTime時間」以上経過した場合、webapiを実行しない
		/// <summary>
		/// Unlike the flags above, which default to false, these start as true, so a Data object
		/// built without setting them has them on.
		/// </summary>
		public bool IgnoreStartupCourseInfoWebApi = true;	// ゲーム起動時、受講パス情報のwebapiを実行しない。初期値はtrue
		public bool IgnorePartytrack = true;	// partytrackでの計測処理を使わない。初期値はtrue
		public bool IgnoreAppsFlyer = true;		// appsflyerでの計測処理を使わない。初期値はtrue
		public bool IgnoreSmartBeat = true;		// smartBEATでのプッシュ通知解析処理を使わない。初期値はtrue
		public bool IgnoreFelloPush = true;		// felloプッシュ通知で受け取ったリンクにアクセスした際の計測処理を使わない。初期値はtrue
		public bool NotUseHttpsOnWebviewLogin = true;	// WebView表示でhttpsで口座紐付けしない
		
		/// <summary>
		/// Starts empty rather than null, so string calls on it work unless loaded data stores
		/// null.
		/// </summary>
		public string ACShopImgSettingFileName = string.Empty;	// 使用する設定画像ファイル名。「SHOP_IMG_SETTING_02.index0」
		public bool IgnoreACShop = false;					// ACショップ無視フラグ
		public bool IgnoreMonthlyCourse = false;			// 受講パス無視フラグ
		public bool IgnoreFriendCode = false;				// フレンドコード無視フラグ
		public bool IgnoreSerialCode = false;				// シリアルコード無視フラグ
		public bool IgnoreUserAffiliate = false;			// UserAffiliate無視フラグ
		public bool IgnoreMigration = false;				// データ移行無視フラグ
		public bool IgnoreLobiRec = false;					// Lobiレック無視フラグ

		public bool IgnoreNoahOffer = false;				// オファーウォール無視フラグ
		public bool IgnoreNoahBanner = false;				// バナー無視フラグ
		public bool IgnoreNoahReward = false;				// 動画リワード無視フラグ
		public bool IgnoreNoah = false;					// Noah無視フラグ

		public bool IgnoreStoreReview = false;				// ストアレビュー無視フラグ
		public int NeoAuthLoginOverloadErrorCode = 16;			// Loginサーバの高負荷抑止時の返却値
		public bool IgnoreGachaAddStatus = true;			// ガチャ追加ステータスを使わない。初期値はtrue

		/// <summary>
		/// Every ID here starts at 0, so a block that sets none of them leaves all of them at 0.
		/// </summary>
		public int ACShopItemIdBagFrame = 0;	// ACShopのお金で購入するストーン・道楽箱ID。0で未付与
		public int ACShopItemIdBagWeight = 0;	// ACShopのお金で購入するウエイト・定石箱ID。0で未付与
		public int ACShopItemIdWarehouse = 0;	// ACShopのお金で購入する倉庫ID。0で未付与
		public int ACShopItemIdQuest = 0;		// ACShopのお金で購入するクエストID。0で未付与
		public int ACShopItemIdQuest2 = 0;		// ACShopのお金で購入するクエストID。0で未付与
		public int ACShopItemIdDungeonPoint = 0;// ACShopのお金で購入するダンジョンポイントのID。0で未付与
		public int ACShopItemIdDefenseStamina = 0;//ACShopのお金で購入する防衛スタミナのID。0で未付与
		public int ACShopItemIdJobChange = 0;	// ACShopのお金で購入するジョブ変更ID。0で未付与
		public int ACShopItemIdPetBoxFrame = 0;	// ACShopのお金で購入するペットボックスのID。0で未付与
		public int ACShopGachaIdWeapon = 0;		// ACShopのお金で回すガチャID（武器のみ）。0で未付与
		public int ACShopGachaIdCloth = 0;		// ACShopのお金で回すガチャID（アバターのみ）。0で未付与
		public int ACShopGachaIdEquipUpgrade = 0;	// ACShopのお金で回すエンチャント合成装備ガチャID。0で未付与
		public int ACShopGachaIdEquipEvolution = 0;	// ACShopのお金で回す進化合成装備ガチャID。0で未付与
		public int ACShopGachaIdEquipElement = 0;		// ACShopのお金で回す属性付与装備ガチャID。0で未付与
		public int ACShopGachaIdEquipLvUnlimit = 0;		// ACShopのお金で回す装備レベル無限装備ガチャID。0で未付与
		public int ACShopGuideDaysInventory = 0;		// 在庫がある残日数をこの日数で切る
		public bool ACShopIgnoreMyRoomOpenCheck = false;// player.myroom_openのチェックを無視してACShopを使うか
		public bool IgnorePremiumTrade = false;			// プレミアムトレードを使わないか
		public bool IgnoreNeoAuthLogin = false;	// NeoAuthLoginを使わない false
		public bool IgnoreNeoLimitDisplayNumber = false;	// 警告モーダルの人数表示を行わない
		public int ACShopGachaIdAuction = 0;	// ACShopのお金で回すガチャID（抗争ダンジョン報酬ガチャのチャレポ版）。0で未付与
		public bool ForceSelectInternationalServer = false;	// 国際版の鯖に接続するか
		public bool IsNewVerWvWCircumstancesWindow = false;	// 抗争状況表示画面を改修した後のバージョンか
		public bool ForceDispLoginButton = false;		// ログインボタンを必ず表示するか
		public bool ForceGetProccessMapping = false;	// ベンチマーク画像URL取得処理を必ず実施するか
		public bool IgnoreInternalResources = false;	// ハードリブートしないか

		public bool IgnoreIOSAccountBackupUserDefaults = false;	// UserDefaultsへの保存をしないか
		/// <summary>
		/// Explicitly null, so readers must null-check it before iterating.
		/// </summary>
		public string[] PlayerPrefsDelKey = null;		// 削除するPlayerPrefsのKey名リスト
		public bool IgnorePGSAutoLoginOnTitle = false;	// タイトル画面表示時にPGSAutoLoginを行わない
		public bool UseDialogPGSAutoLoginOnTitle = false;	// タイトル画面表示時にPGSAutoLoginを行った結果がエラーだった場合に表示するダイアログを使用する
		/// <summary>
		/// No initializer, so this and the next two lists are null by default, not empty; readers
		/// must handle null as well as length 0.
		/// </summary>
		public ImageUrlData[] GameLogoSceneBackImageList;	// 起動演出背景画像リスト。lenghthが0か、端末の表示サイズと同じ比率でないとデフォルト値になる
		public ImageUrlData[] LoadingBackImageList;	// ローディング画面背景画像リスト。lenghthが0ならデフォルト値
		public FelloTagData[] FelloTagList;			// felloに送信する固有タグの設定リスト
		public bool StopNewACShop = false;			// 新規ACショップ処理停止フラグ
		public bool EnableGachaTicket = false;		// JobChangeで使用できるガチャチケットが設定されていない場合にガチャを実行するかどうか
		
		/// <summary>
		/// Entries are prefixes tested against SystemInfo.deviceModel by NeedForceOptionSetting;
		/// e.g. an entry "AB" matches a model "AB-100".
		/// </summary>
		public string[] ChangeLowQualityOptionDeviceModels;	// ゲーム起動時に、自動で画質(オプション)を変更する端末一覧
		public string FriendInvitationUrl;			// フレンド招待処理用URL

		/// <summary>
		/// These strings start empty rather than null, unlike the URL fields above.
		/// </summary>
		public string NoticeMessage = string.Empty;
		public string ACShopHelpUrlPickup = string.Empty;	// ACショップの注目タブのヘルプ用リンクURL
		public string ACShopHelpUrlBeginner = string.Empty;	// ACショップのおトクタブのヘルプ用リンクURL
		public string ACShopHelpUrlEquip = string.Empty;	// ACショップの装備タブのヘルプ用リンクURL
		public string ACShopHelpUrlItem = string.Empty;		// ACショップのアイテムタブのヘルプ用リンクURL
		public string ACShopHelpUrlAvatar = string.Empty;	// ACショップのアバタータブのヘルプ用リンクURL
		public string ACShopHelpUrlOther = string.Empty;	// ACショップのその他タブのヘルプ用リンクURL
		public string ACShopHelpUrlShop = string.Empty;		// ACショップのヘルプ用リンクURL
		public int FreeMemorySpaceThreshold = 750;			// キャッシュ削除処理のしきい値
		/// <summary>
		/// Starts as an empty array, so it can be iterated without a null check when nothing
		/// replaces it.
		/// </summary>
		public int[] ACShopInReviewProductIds = new int[0];	// レビュー用ACショップ
	
	}

	/// <summary>
	/// Excluded from XML serialization so the computed result is never read from or written to
	/// settings data; null means not yet computed.
	/// </summary>
	[System.Xml.Serialization.XmlIgnoreAttribute]
	bool? _needForceOptionSetting;
	/// <summary>
	/// 画質設定を、強制的に変更するかどうか
	/// </summary>
	public bool NeedForceOptionSetting
	{
		get
		{
			// The result is computed once; later changes to Instance, its platform data or the
			// device list are not picked up.
			if(_needForceOptionSetting.HasValue){return _needForceOptionSetting.Value;}
			// Set to false before any lookup, so the early return below and the loop both work on
			// a value, and a missing list still caches false.
			_needForceOptionSetting = false;
			
			//設定から、機種名を取得
			var platformData = Instance.GetDataOnPlatform();
			var deviceModelArray = (platformData != null) ? platformData.ChangeLowQualityOptionDeviceModels : null;
			
			if(deviceModelArray == null){return _needForceOptionSetting.Value;}
			
			//現在の端末名から切り出し
			var deviceModelStr = SystemInfo.deviceModel;
			
			// ORs every prefix test, so one match is enough; e.g. model "XY-100" with list
			// ["AB","XY"] gives false, then true.
			foreach(string deviceModel in deviceModelArray)
			{
				_needForceOptionSetting |= deviceModelStr.StartsWith(deviceModel);
			}
			
			return _needForceOptionSetting.Value;
		}
	}

	/// <summary>
	/// Does nothing while ServerInfoList is null; otherwise passes the list to ServerInfo to
	/// overwrite the current entry for the group number from ServerInfo.GetChinaGroupNo.
	/// </summary>
	public static void UpdateCurrentServerInfo(){
		if (Instance.ServerInfoList != null) {
			ServerInfo.OverwriteCurrentServerInfoByGroupNo(ServerInfo.GetChinaGroupNo(), Instance.ServerInfoList);
		}
	}

	/// <summary>
	/// The fields from here to isEncryption apply to every platform; GetDataOnPlatform does not
	/// select them.
	/// </summary>
	public ServerInfo[]	ServerInfoList;			// サーバ情報リスト（別サーバ配信用）
	
	public string		OverwriteGaeHost;		// GaeServer上書き用
	public bool		GaeSSLConnection;		// GaeServer接続時にSSLを使うか。

	public bool		EmergencyExist;			// 障害案内がいらなければfalse
	public string	EmergencyText;			// 障害案内のテキスト
	public bool		MentenansExist;			// メンテナンス案内がいらなければfalse
	public string	MentenansText;			// メンテナンス案内のテキスト
	public bool		CRCCheck;				// 改ざんチェック
	public bool		MyCacheSystem;			// CS自前処理
	public bool		isEncryption;			// 暗号化を行うかどうか

	/// <summary>
	/// Any of these blocks may be null; the OnPlatform properties then fall back to null or false.
	/// </summary>
	public Data		ForIos;
	public Data		ForEditor;
	public Data		ForAndroid;
	public Data		ForGoogleplay;
	public Data		ForWindows;
	public Data		ForWinApp;
	public Data		ForNorvelin;

	/// <summary>
	/// Fallback for InfomationOnPlatform; because it starts empty, that property returns "" rather
	/// than null when no block supplies a value.
	/// </summary>
	public string		Infomation = string.Empty;		// お知らせ用
	public int		CachingExpirationDelayDay = -1;
	/// <summary>
	/// Windows and macOS editors share ForEditor and the three UWP architectures share ForWinApp;
	/// iOS, Windows player and Android each get their own choice.
	/// </summary>
	public Data GetDataOnPlatform()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			return ForIos;
		}
		else if( Application.platform == RuntimePlatform.Android )
		{
			// The flags are tested in this order, so the first true one wins. When none is true,
			// ForGoogleplay is used, or ForAndroid when ForGoogleplay is null.
			if (GameSystemBase.IsNorvelinPlatform) {
				return ForNorvelin;

			} else if (GameSystemBase.IsGoogleplayPlatform) {
				return ForGoogleplay;

			} else if (GameSystemBase.IsOnesCompanyPlatform) {
				return ForAndroid;

			}else {
				//自前バイナリ配布用
				//値が入ってなかった場合は googleplay に倒す
				return (ForGoogleplay != null) ? ForGoogleplay : ForAndroid;
			}
		}	
		else if( Application.platform == RuntimePlatform.WindowsPlayer )
		{
			return ForWindows;
		}
		else if( Application.platform == RuntimePlatform.WindowsEditor )
		{
			return ForEditor;
		}
		else if( Application.platform == RuntimePlatform.OSXEditor )
		{
			return ForEditor;
		}
		else if( Application.platform == RuntimePlatform.WSAPlayerX86 )
		{
			return ForWinApp;
		}
		else if( Application.platform == RuntimePlatform.WSAPlayerX64 )
		{
			return ForWinApp;
		}
		else if( Application.platform == RuntimePlatform.WSAPlayerARM )
		{
			return ForWinApp;
		}
		else
		{
			// Any other platform, e.g. a macOS or Linux player build, gets no block.
			return null;
		}
	}
	
	/// <summary>
	/// Each getter calls GetDataOnPlatform again, so it reflects the For* fields as they are at
	/// read time.
	/// </summary>
	public string NewClientVersionOnPlatform
	{
		get {
			Data data = GetDataOnPlatform();
			return (data != null) ? data.NewClientVersion : null;
		}
	}

	public string MarketUrlOnPlatform
	{
		get {
			Data data = GetDataOnPlatform();
			return (data != null) ? data.MarketUrl : null;
		}
	}
	
	public string VersionupUrlOnPlatform
	{
		get {
			Data data = GetDataOnPlatform();
			return (data != null) ? data.VersionupUrl : null;
		}
	}
	
	public string EmergencyUrlOnPlatform
	{
		get {
			Data data = GetDataOnPlatform();
			return (data != null) ? data.EmergencyUrl : null;
		}
	}
	
	public string MentenansUrlOnPlatform
	{
		get {
			Data data = GetDataOnPlatform();
			return (data != null) ? data.MentenansUrl : null;
		}
	}
	
	public string ContactusUrlPlatform
	{
		get {
			Data data = GetDataOnPlatform();
			return (data != null) ? data.ContactusUrl : null;
		}
	}

	public string PromotionUrlOnPlatform
	{
		get {
			Data data = GetDataOnPlatform();
			return (data != null) ? data.PromotionUrl : null;
		}
	}

	/// <summary>
	/// Falls back to the top-level Infomation when there is no block or the block's Infomation is
	/// null; an empty string in the block is returned as is.
	/// </summary>
	public string InfomationOnPlatform
	{
		get {
			Data data = GetDataOnPlatform();
			return (data != null && data.Infomation != null) ? data.Infomation : Infomation;
		}
	}
	
	public string ApkUrlOnPlatform
	{
		get {
			Data data = GetDataOnPlatform();
			// Returns null unless GameSystemBase.IsOnesCompanyPlatform is true, even when a block
			// with ApkUrl exists; e.g. a build where only IsGoogleplayPlatform is true gets null.
			return (data != null && GameSystemBase.IsOnesCompanyPlatform) ? data.ApkUrl : null;
		}
	}

	public string LinePackageNameOnPlatform
	{
		get {
			Data data = GetDataOnPlatform();
			return (data != null) ? data.LinePackageName : null;
		}
	}

	public string LineUrlSchemeOnPlatform
	{
		get {
			Data data = GetDataOnPlatform();
			return (data != null) ? data.LineUrlScheme : null;
		}
	}

	/// <summary>
	/// Null when no block applies or when the block left the array unset.
	/// </summary>
	public LinkIconData[] OtherLinkIconList //その他リンク
	{
		get {
			Data data = GetDataOnPlatform();
			return (data != null) ? data.OtherLinkIconList : null;
		}
	}

	public string GachaAppealPageUrl //ガチャページアピール画像
	{
		get 
		{
			Data data = GetDataOnPlatform();
			return (data != null) ? data.GachaAppealPageUrl : null;
		}
	}
	public string GachaRevisionTextUrl //ガチャページの排出率下部テキスト（テキスト情報更新用）
	{
		get 
		{
			Data data = GetDataOnPlatform();
			return (data != null) ? data.GachaRevisionTextUrl : null;
		}
	}
	public string GachaImageRevisionTextUrl //ガチャページの排出率下部テキスト（画像情報更新用）
	{
		get 
		{
			Data data = GetDataOnPlatform();
			return (data != null) ? data.GachaImageRevisionTextUrl : null;
		}
	}
	/// <summary>
	/// Returns false when no block applies, not the Data field's initializer.
	/// </summary>
	public bool IgnoreDrawRangeNoticeServerOnPlatform //征服ALL君で鯖接続試行を無視するフラグ
	{
		get
		{
			Data data = GetDataOnPlatform();
			return (data != null) ? data.IgnoreDrawRangeNoticeServer : false;
		}
	}

	/// <summary>
	/// Null when no block applies, so any comparison against a version string must handle null.
	/// </summary>
	public string InvalidateDebugFlagVersionOnPlatform // デバック環境にした際のバージョン
	{
		get
		{
			Data data = GetDataOnPlatform();
			return (data != null) ? data.InvalidateDebugFlagVersion : null;
		}
	}

	public bool IgnoreFirstOpenBrowserOnPlatform // ブラウザ遷移しない
	{
		get
		{
			Data data = GetDataOnPlatform();
			return (data != null) ? data.IgnoreFirstOpenBrowser : false;
		}
	}

	/// <summary>
	/// False without a block, so startup web API calls are skipped only by a block that sets the
	/// flag true.
	/// </summary>
	public bool IgnoreStartupWebApiAllOnPlatform // ゲーム起動時、webapiを実行しない
	{
		get
		{
			Data data = GetDataOnPlatform();
			return (data != null) ? data.IgnoreStartupWebApiAll : false;
		}
	}
	
	/// <summary>
	/// False without a block, so only a block with StopNewACShop set true makes this true.
	/// </summary>
	public bool StopNewAcShop // 新規ACショップ使用停止
	{
		get
		{
			Data data = GetDataOnPlatform();
			return (data != null) ? data.StopNewACShop : false;
		}
	}
}

/// <summary>
/// Entry type of Data.OtherLinkIconList: a link target, its image and the image width.
/// </summary>
public class LinkIconData{
	public string LinkUrl;
	public string LinkImg;
	public int LinkImgWidth;
}
/// <summary>
/// Entry type of GameLogoSceneBackImageList and LoadingBackImageList; the two Y values keep their
/// initializers unless loaded data replaces them.
/// </summary>
public class ImageUrlData
{
	public string ImgUrl;
	public float mainProgressY = -110f;
	public float subProgressY = -150f;
}
/// <summary>
/// Entry type of Data.FelloTagList, a name and value pair.
/// </summary>
public class FelloTagData
{
	public string TagName;
	public string TagValue;
}
