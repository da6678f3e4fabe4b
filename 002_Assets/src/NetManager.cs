/*
 * Keeps the client's connection and login state, ban details, the loading window and the limit on
 * how many other players and mobs are drawn near the player. Awake sets the singleton, builds the
 * camera culling mask, finds the "MyPlayer" object and creates the shared AccountInfo. Move
 * packets arrive through MoveCharacter, which reuses an existing FieldPlayerController or, for an
 * unknown seat, calls GetFieldPlayerCtrlWithRequest. That method checks range and seat bounds and
 * asks CheckAddOtherPlayer or CheckAddMob for room, which may evict the controller with the
 * largest CalcDisplayPriority value. It then records a pending request and sends a
 * ChrInfoRequestPacket. Separately, isLostConnectionInLoginWorking reports a drop after five
 * seconds, and StartConnectionLost halts all coroutines, shows a message and logs out.
 */
using Mobile;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;
using System.Diagnostics;
using System.Net.Sockets;
using UGUI;
using ICSharpCode.SharpZipLib.Zip;
using Debug = UnityEngine.Debug;
using Newtonsoft.Json;

// -----------------------------------------------------------------
// サーバ側への接続・ゲーム管理をおこなうクラス
// 通信はこのクラス経由になります
// PlayerCtrlからはパケットを作って送るだけ
// 受け取るイベントも一度は必ずここに到着する
// -----------------------------------------------------------------
public partial class NetManager : MonoBehaviour
{
	#region シングルトン

	/// <summary>
	/// Assigned in Awake before any other setup, and read by coroutines such as
	/// AvatarUpdateInternal; the most recently woken NetManager replaces it.
	/// </summary>
	public static NetManager						inst = null;		// 唯一のインスタンス


	#endregion


	#region パケット保持用

	// パケット通信用
	private List<ReceivePacketInfo> _responsePacketBufferNext = new List<ReceivePacketInfo>();

	// パケットの処理が終わったばかりで新たにパケットを受け取っていない時用バッファ
	private List<ReceivePacketInfo> _responsePacketBufferCurrent = new List<ReceivePacketInfo>();

	/// <summary>
	/// Keyed by packet type; Awake calls InitializePacketMetaData before anything else runs.
	/// </summary>
	private Dictionary<PacketType, SystemPacketMeta> _systemPacketMetaDictionary = new Dictionary<PacketType, SystemPacketMeta>();
	#endregion

	// 通信したパケット処理
	private Queue<IEnumerator> asyncProcessOrderQueue = new Queue<IEnumerator>();

	private System.Diagnostics.Stopwatch packetExecRunTimer = new Stopwatch();

	#region 再接続処理用
	// 再接続・切断判定用
	private bool _titleFirstPassFlag = true;		// 最初にタイトル画面に通ったか

	/// <summary>
	/// -1 means no disconnection has been stamped yet; otherwise it holds the wall-clock seconds of
	/// the day at which isLostConnectionInLoginWorking first saw the socket down.
	/// </summary>
	private float _connectionLostTime = -1f;	

	private float[] _reloginLastTimes = new float[3];
	#endregion

	#region パケット情報

	private int _channelNo = 0;

	public MapSpecialState mapSpcState;

	private float? invincibleTime;

	// プレイヤーオブジェクト
	private GameObject playerGameObject;
	private PlayerController playerCtrl;

	// BAN情報
	public int banLv;
	public bool isBanAccountMove;
	public int banLostHour;
	public int banTradeLostHour;
	public DateTime banStartTime;
	public int dispBanLv;
	public bool isInspection;

	// ローディング
	public GameObject loadingWindow;
	private UGUI.LoadingWindow loadingComponent;
	public int progress_max;
	public int progress_current;

	public const int instanceDungeonNo = 30000;
	public const int tutorialMapNo = 40000;
	private const string loginStateReporterKey = "LonginStatusReporter_State";

	private ReturnHomePointDialog _returnHomeDialog;

	/// <summary>
	/// These shortcuts read SceneManager on every access, so they always refer to the managers of
	/// the scene that is current at that moment.
	/// </summary>
	private FieldPlayerManager fieldPlayerManager { get { return SceneManager.fieldPlayerManager; } }

	private MobManager mobManager { get { return SceneManager.mobManager; } }

	private OPCManager opcManager { get { return SceneManager.opcManager; } }

	private PortalManager portalManager { get { return SceneManager.portalManager; } }

	/// <summary>
	/// Reads always return false and writes are discarded, so setting this has no effect.
	/// </summary>
	public bool debug_isNoDamageMode {
		get { return false; }
		set {}
	}

	public AccountInfo accinfo { get; set; }

	private HostAndPort hostAndPort { get; set; }
	public int last_connect_port { get; set; }

	
	public int channelNo {
		get { return _channelNo; }
		set {
			_channelNo = value;

			// The value is saved only when a main player exists and the channel is positive; a
			// zero or negative channel still updates the field but is not stored.
			if (mainPlayer && _channelNo > 0)
			{
				CommonApi.SaveLastLoginChannel(mainPlayer.playerNo, _channelNo);
			}
		}
	}

	public int channelFieldNo { get; set; }

	public bool isTitleLogin
	{
		get;
		set;
	}

	// プレイヤーのログイン状態
	private ChannelLoginState channelLoginState { get; set; }

	// Socket通信のラップクラス
	private SocketWrapper socketWapper { get; set; }

	/// <summary>
	/// Null both when no socket exists and when the wrapper is some other SocketWrapper type,
	/// because of the as cast.
	/// </summary>
	public TcpSocketWrapper tcpSocketWapper { get { return (this.socketWapper == null) ? null : this.socketWapper as TcpSocketWrapper; } }


	// パケットのソケット削除とバッファ削除
	private void CloseSocket()
	{
		// The response buffers are cleared even when there is no socket to close; nulling the
		// wrapper afterwards makes isAuthLogin and isLogin false.
		ClearResponsePacket();

		if (socketWapper == null)
			return;

		socketWapper.closeSocket();
		socketWapper = null;
	}

	// +++++++++++++++++++++++++++++++++++++++++
	// 認証フェーズ
	// +++++++++++++++++++++++++++++++++++++++++
	public bool isAuthLogin
	{
		get
		{
			// True as soon as any socket wrapper exists, before the channel login has succeeded.
			return (socketWapper != null);
		}
	}

	// +++++++++++++++++++++++++++++++++++++++++
	// Channel接続時
	// +++++++++++++++++++++++++++++++++++++++++

	// ログインOKかどうか
	private bool isLogined { get; set; }

	// ゲーム稼働中
	public bool isLogin {
		get {
			// Both conditions are needed: a socket can exist during authentication while isLogined
			// is still false.
			return socketWapper != null && isLogined;
		}
	}

	// ログイン中、または再ログイン中
	private bool isLoginProgress { get; set; }

	// エリア移動のフラグ
	private MobfieldChangeResponsePacket fieldChangePacket { get; set; } = null;

	private PvpNotifyResponsePacket pvpNotifyResponsePacket
	{
		get;
		set;
	}

	// 自分の初ログインフラグ（最初にタイトル画面を通ったか）
	public bool titleFirstPassFlag
	{
		get
		{
			return _titleFirstPassFlag;
		}
		set
		{
			_titleFirstPassFlag = value;
		}
	}

	private float connectionLostTime
	{
		get
		{
			return _connectionLostTime;
		}
		set
		{
			_connectionLostTime = value;
		}
	}

	// フィールドに接続中で切断されているか
	private bool isLostConnectionInField
	{
		// Reports a drop only while logged in, with airplane mode off and the relogin state at
		// Observe, so a disconnection during a relogin attempt is not reported again.
		get
		{
			if (!isLogin)
			{
				return false;
			}

			if (PluginUtil.IsAirplaneModeOn())
			{
				return false;
			}

			if ( reloginState != ReloginState.Observe ) {
				// 再ログイン試行中である
				return false;
			}

			return socketWapper != null && !socketWapper.Connected;
		}
	}

	private bool isLostConnectionInLoginWorking
	{
		get
		{
			// Reading this getter has side effects: the first read after the socket goes down
			// stamps connectionLostTime, and later reads compare against that stamp. Example:
			// stamped at 100.0, read at 105.5 gives 5.5, which is above the 5 second threshold, so
			// it returns true.
			if (!isLoginWorking)
			{
				return false;
			}

			if (socketWapper == null)
			{
				return false;
			}

			// 接続していてもreceive待機中に相手から切断された場合は接続状態が復帰しないので、
			// 現在も復帰していないかチェックしておく
			if (socketWapper.Connected)
			{
				// A reconnected socket returns false here before any timing is checked.
				return false;
			}

            if (connectionLostTime < 0)
            {
				connectionLostTime = (float)System.DateTime.Now.TimeOfDay.TotalSeconds;
			}

			var sec = (float)System.DateTime.Now.TimeOfDay.TotalSeconds - connectionLostTime;
			// TimeOfDay wraps at midnight, so a stamp of 86398 read at 3 seconds past midnight
			// gives a negative difference; the stamp is then cleared so the next read restamps,
			// and this read returns false.
			if (sec < 0)
			{
				connectionLostTime = -1f;
			}

			var threshold = 5f;
			return threshold < sec;
		}
	}

	/// <summary>
	/// StopAllCoroutines halts every coroutine on this component, including any relogin in
	/// progress; the logout coroutine is started afterwards, since starting it first would get it
	/// stopped too.
	/// </summary>
	private void StartConnectionLost()
	{
		connectionLostTime = -1f;
		isLoginWorking = false;

		// 再ログインさせないよう先に止めておく
		StopAllCoroutines();

		StartCoroutine(StartConnectionLostInternal());
	}

	private IEnumerator StartConnectionLostInternal()
	{
		connectionLostTime = -1f;
		// The flags are reset again here because this coroutine can also be started on its own,
		// without StartConnectionLost.
		isLoginWorking = false;

		// ロード先でローディング出す場合があるので、先に消しておく
		DestroyLoadingWindowNow();

		// タイトルへ戻ってくる
		yield return CommonApiBase.MessageBoxTask(null, string.Empty, StringTable.SystemUI1, true);

		// LogoutStart runs only after the message box coroutine finishes, so the player sees the
		// message before leaving the field.
		yield return LogoutStart();
	}

	// MyPC移動フラグ
	public bool duringFieldChange{ get; set; }

	// 自分自身のmobに着席するための座席番号
	public int? startMobSeatNo { get; private set; } = null;

	public long lastChatHistoryNo { get; set; } = 0;

	// ダメージ無効フラグ
	public bool isDamageAnnul { get; set; } = false;

	// インスタンスエリアのオーナーのプレイヤー番号
	public int instRoomAuthorityPlayerNo { get; set; } = 0;
	
	/// <summary>
	/// Adds the tutorial video icon and the description balloon icon. It returns early on iPhone,
	/// for any language other than Japanese, or once the player's level reaches the first value of
	/// the "TutorialMovieLv" constant.
	/// </summary>
	private void SettingTutorialMovieIcon()
	{
		// #27342
		// モバイルでは表示しないよ
		if (Application.platform == RuntimePlatform.IPhonePlayer || StringTable.languageType != LanguageType.Japanese )
		{
			return;
		}
		// 指定のレベル以上なら非表示
		ConstElement data = GlobalResources.instance.constData.Find("TutorialMovieLv");
		// Example: if value[0] is "10" and the player is level 12, the method returns without
		// adding either icon.
		if (data != null && playerCtrl.playerStatus.level >= Convert.ToInt32(data.value[0]))
		{
			return;
		}
		//被っていないなら表示
		if (MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.TutorialVideo) == false)
		{
			data = GlobalResources.instance.constData.Find("TutorialMovieIcon");
			if (data != null)
				MenuIconExec.AddIcon(MenuIconDatas.IconKind.TutorialVideo);
		}
		// チュートリアル中
		if (isBalloonOpen == false &&
			MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.Description) == false)
		{
			data = GlobalResources.instance.constData.Find("TutorialBalloonIcon");
			if (data != null)
			{
				isBalloonOpen = true;
				MenuIconExec.AddIcon(MenuIconDatas.IconKind.Description);
			}
		}
	}

	// 吹き出しの表示を行ったかどうかのフラグ
	public bool isBalloonOpen { get; set; } = false;
	
	// チュートリアル終了フラグ
	public bool isCompleteTutorial { get; set; } = false;
	
	// プレイヤーオブジェクト
	public FieldPlayer mainPlayer{
		// This depends on playerCtrl, which Awake takes from the "MyPlayer" object.
		get {
			return playerCtrl.fieldPlayer;
		}
	}

	// ２重起動排除用グループ番号
	public static int originServerGroupNo {get; set;}

	public bool isGuildRoomOpen {get; set;}

	// ホーム地点
	public int homeFieldNo { get; set; }

	private int _lastEnteredFieldNo = 0;

	/// <summary>
	/// 最後に入ったエリア
	/// </summary>
	public int LastEnteredFieldNo
	{
		get
		{
			// Zero doubles as the "not loaded" marker, so the stored value is loaded lazily on
			// first read, and setting 0 makes the next read reload the saved field.
			if ( _lastEnteredFieldNo == 0 ) {
				_lastEnteredFieldNo = CommonApi.LoadLastLoginField(mainPlayer.playerNo, 0);
			}
			return _lastEnteredFieldNo;
		}
		set
		{
			// The value is saved only when it changes and is nonzero, which avoids a storage write
			// on every repeated entry into the same field.
			if (value != _lastEnteredFieldNo)
			{
				_lastEnteredFieldNo = value;

				if (_lastEnteredFieldNo != 0)
				{
					CommonApi.SaveLastLoginField(mainPlayer.playerNo, _lastEnteredFieldNo);
				}
			}
		}
	}

	// イベント中
	public bool isEventing{ get; set; }

	public bool isAcShopReading {
		get;
		set;
	}
	public bool isMypageReading {
		get;
		set;
	}
	public bool isFacebookGain {
		get;
		set;
	}

	// メール受信チェック用
	private SeatNo m_seatNo { get; set; }
	private bool mailWaitCheck { get; set; }
	/// <summary>
	/// Write-only from outside; the matching private property holds the value.
	/// </summary>
	public bool MailWaitCheck {
		set { mailWaitCheck = value; }
	}

	// システムバック急速ON
	public bool isDumpSubbag { get;set;}


	// オンラインプレイヤー表示人数設定
	public int opcDispMaxCount { get { return _opcDispMaxCount; } set { _opcDispMaxCount = value; } }
	/// <summary>
	/// Public and directly writable; CheckAddOtherPlayer compares it with the OPC count plus
	/// pending OPC requests.
	/// </summary>
	public int _opcDispMaxCount = 25;

	// 本体の最初の起動日時
	public DateTime? firstBootDateTime { get; set; } = null;

	// 利用規約等同意日時
	public string termAgreeTime { get; set; }

	/// <summary>
	/// True only for a non-null, non-empty string.
	/// </summary>
	public bool isTermAgreeTime { get { return termAgreeTime == null ? false : termAgreeTime.Length > 0; } }
	private bool b_login_task_working = false;

	private UnityEngine.Coroutine AvatarUpdate(FieldPlayerController fieldPlayerCtrl)
	{
		return StartCoroutine(AvatarUpdateInternal(fieldPlayerCtrl));
	}

	/// <summary>
	/// The three steps run in order: the equipment list, then the inventory bags, then the avatar
	/// is applied with both. The bags default to an empty array and eq_res stays null if their
	/// callbacks never fire.
	/// </summary>
	private IEnumerator AvatarUpdateInternal(FieldPlayerController fieldPlayerCtrl)
	{
		EquipListResponsePacket eq_res = null;
		yield return inst.ExchangePacket<EquipListResponsePacket>(
					 (obj) => eq_res = obj,
					 new EquipListRequestPacket());

		InventoryListResponsePacket.Bag[] bags = new InventoryListResponsePacket.Bag[0];
		yield return CommonApi.GetInventoryItemListStart(
			(obj) => bags = obj.inBag
		);

		yield return AvatarUtil.SetAvatarTask(fieldPlayerCtrl, eq_res, bags);
	}




	public UnityEngine.Coroutine SpecifiedSecondDamageAnnul(float time)
	{
		return StartCoroutine(SpecifiedSecondDamageAnnulInternal(time));
	}

	/// <summary>
	/// Uses scaled time through WaitForSeconds. Overlapping calls share one flag: a 5 s call at t=0
	/// and a 2 s call at t=4 both end by setting false, so the flag turns off at t=5.
	/// </summary>
	private IEnumerator SpecifiedSecondDamageAnnulInternal(float time)
	{
		isDamageAnnul = true;
		yield return new WaitForSeconds(time);
		isDamageAnnul = false;
	}

	#region プレイヤー表示抑制

	[SerializeField]
	private List<CharaInfoRequest> _charaInfoRequestList = new List<CharaInfoRequest>();

	[SerializeField]
	private List<ChrInfoRetryWait> _opcInfoReqRetryWaitList = new List<ChrInfoRetryWait>();	

	[SerializeField]
	private List<ChrInfoRetryWait> _mobInfoReqRetryWaitList = new List<ChrInfoRetryWait>();

	/// <summary>
	/// One packet instance is reused for every ping that SendPing sends.
	/// </summary>
	[SerializeField]
	private PingRequestPacket _pingRequestPacket = new PingRequestPacket();

	private List<CharaInfoRequest> charaInfoRequestList { get { return _charaInfoRequestList; } }

	/// <summary>
	/// A linear scan over all pending requests; it runs on every capacity check, so its cost grows
	/// with the number of requests in flight.
	/// </summary>
	private int GetCharaInfoRequestCount(CharaInfoPlayerType type)
	{
		int count = 0;
		charaInfoRequestList.ForEach(item => { if (item.playerType == type) count++; });
		return count;
	}

	private int opcInfoRequestCount { get { return GetCharaInfoRequestCount(CharaInfoPlayerType.Opc); } }

	private int mobInfoRequestCount { get { return GetCharaInfoRequestCount(CharaInfoPlayerType.Mob); } }

	private List<ChrInfoRetryWait> opcInfoReqRetryWaitList { get { return _opcInfoReqRetryWaitList; } }

	private List<ChrInfoRetryWait> mobInfoReqRetryWaitList { get { return _mobInfoReqRetryWaitList; } }
	#endregion


	public UISprite fadeBgSprite { get; set;}
	private const float fadeTime = 0.7f;

	// パケット送信間隔用
	private const float sendPingInterval = 10f;		// OW Idle の判定だけを狙った間隔 ポーリングトランスファの頻度を抑えるのが本来の目的
	private const float charaAvatarResponseWaitTime = 90f;
	public const float IDOLING_SEND_INTERVAL_TIME = 10.0f;
	private const float authTimeOutWaitTime = 10.0f;
	private const float packetExchangeWaitToDialog = 15f;
	private const float packetExchangeAddWaitTime = 15f;

	private const float authTryTimeIgnoreDuration = 60f;

	private float? lastAuthTryTime = null;

	/// <summary>
	/// Replaces the stored references without destroying any previous loading window.
	/// </summary>
	public void CreateLoadingWindow(bool isMsg)
	{
		loadingComponent = UGUI.LoadingWindow.Create();
		loadingWindow = loadingComponent.gameObject;

		if (isMsg)
		{
			loadingComponent.DisplayTips();
		}
	}

	public void DestroyLoadingWindow()
	{
		if (!loadingWindow) {
			return;
		}

		// Progress is pushed to full before the 0.2 s delayed destroy, so the bar reads complete
		// as it disappears; DestroyLoadingWindowNow skips both steps.
		loadingComponent.SetMainProgress(1.0f);

		Destroy(loadingWindow, 0.2f);
	}

	public void DestroyLoadingWindowNow()
	{
		if (loadingWindow)
		{
			Destroy(loadingWindow);
		}
	}

	private float pingSentLastTime { get; set; }
	/// <summary>
	/// Uses Time.time, so it is measured in scaled game time since startup.
	/// </summary>
	private bool isWaitSendPingInterval { get { return Time.time - pingSentLastTime < sendPingInterval; } }

	private PingRequestPacket pingRequestPacket { get { return _pingRequestPacket; } }

	/// <summary>
	/// Exceptions from sending are swallowed, and finally stamps the time even on failure. Example:
	/// a ping at t=30 means calls until t=40 return early, whether or not that send worked.
	/// </summary>
	private void SendPing()
	{
		// 定期的にpingを送って、受信用のポーリングコール
		if ( isWaitSendPingInterval ) {
			return;
		}

		try {
			SendPacket(pingRequestPacket, true);

		} catch (Exception) {
		}
		finally {
			pingSentLastTime = Time.time;
		}
	}

	private const float LoginTaskBaseTimeOutTime = 5.0f;
	private const float LoginTaskMaxTimeOutTime = 60.0f;
	private const int LoginTaskMaxRetryCount = 3;

	/// <summary>
	/// ローディングの進捗を更新する。
	/// </summary>
	private void UpdateProgress()
	{
		// A max below 1 means progress is not being tracked, and returning here also avoids
		// dividing by zero.
		if (progress_max < 1)
		{
			return;
		}

		if (loadingWindow != null)
		{
			// ローディング進捗
			float p = progress_current / (float)progress_max;

			// Example: 3 of 4 gives 0.75; an overshoot such as 6 of 4 is clamped to 1.0.
			loadingComponent.SetMainProgress(Mathf.Clamp(p, 0.0f, 1.0f));
		}
	}

	private void InitProgressIndex()
	{
		// Resetting the max to 0 disables UpdateProgress until a new max is set.
		progress_current = 0;
		progress_max = 0;
	}

	/// <summary>
	/// Computed in Awake as every layer except the six UI-related layers.
	/// </summary>
	int cameraCullingMask;

	private void MoveCharacter( SeatNo inSeatNumber, Vector3? pos, Vector3? rot = null, bool force_prefer = false, bool ignore_range = false )
	{
		// ログインしていないのにMOVEを送られるのはおかしい
		if (!isLogined)
		{
			return;
		}

		// With a position, an unknown seat goes through GetFieldPlayerCtrlWithRequest, which
		// queues an info request and returns null, so the first move for that seat is dropped.
		// Without a position, only an existing controller is used.
		FieldPlayerController fpc = 
			pos != null ?
			GetFieldPlayerCtrlWithRequest(inSeatNumber,
				(Vector3)pos, force_prefer, ignore_range, rot)
			: fieldPlayerManager.GetFieldPlayerBySeatId(inSeatNumber);

		if (!fpc)
		{
			return;
		}
		
		if( pos != null ) {
			// When the height magnitude exceeds 1000, the controller is placed at once and the
			// method returns before ResetAliveTime and the boarding reset.
			if (Mathf.Abs(((Vector3)pos).y) > 1000 ) {
				fpc.SetMoveImmediate((Vector3)pos, (rot != null) ? (Vector3) rot : fpc.transform.rotation.eulerAngles );
				return;
			}
		}

		// 表示されていないキャラクタはワープさせてください。
		if (fpc.fieldPlayer.playerType == GameConstants.PlayerType.EVENT && fpc.isRendering == false)
		{
			// EVENT characters that are not being drawn or are emoting jump straight to the
			// target, while others interpolate with SetMoveTo. A null position or rotation falls
			// back to the current transform values.
			fpc.SetMoveImmediate(
				pos != null ? (Vector3)pos : fpc.transform.position,
				(rot != null) ? (Vector3) rot : fpc.transform.rotation.eulerAngles);					
		}
		// エモーション中の時もワープさせるのじゃ
		else if (fpc.fieldPlayer.playerType == GameConstants.PlayerType.EVENT && fpc.getIsEmotioning())
		{
			fpc.SetMoveImmediate(pos != null ? (Vector3)pos : fpc.transform.position,(rot != null) ? (Vector3) rot : fpc.transform.rotation.eulerAngles);
		}
		else if (fpc.WvWObjectInfo != null && fpc.WvWObjectInfo.stationaryFlg)  // WvWWでの城門と目標防衛NPC
		{
			// Stationary WvW objects use SetPositionImmediate rather than SetMoveImmediate.
			fpc.SetPositionImmediate(pos != null ? (Vector3)pos : fpc.transform.position, (rot != null) ? (Vector3)rot : fpc.transform.rotation.eulerAngles);
		}
		else {			
			fpc.SetMoveTo(
				pos != null ? (Vector3)pos : fpc.transform.position,
				(rot != null) ? (Vector3) rot : fpc.transform.rotation.eulerAngles);
		}

		// 動きのあるとき（コライダー接触なし状態でも）はライフとエモーションなどのリセット
		fpc.ResetAliveTime();
		// Only other characters have boarding cleared, so a move packet never unboards the
		// player's own character.
		if ( fpc.isOwnPC == false ) {
			fpc.IsBoarding = false;
		}
	}

	private void MoveCharacterImmediate(SeatNo inSeatNumber, Vector3? pos, bool force_prefer = false, bool ignore_range = false)
	{
		if (!isLogined)
		{
			return;
		}

		FieldPlayerController fpc =
			pos != null ?
			GetFieldPlayerCtrlWithRequest(inSeatNumber,
				(Vector3)pos, force_prefer, ignore_range)
			: fieldPlayerManager.GetFieldPlayerBySeatId(inSeatNumber);

		if (!fpc)
		{
			return;
		}

		// Always a snap that keeps the current rotation, whatever the character type.
		fpc.SetMoveImmediate((Vector3)pos, fpc.transform.rotation.eulerAngles);
		
		// 動きのあるとき（コライダー接触なし状態でも）はライフとエモーションなどのリセット
		fpc.ResetAliveTime();
		if (fpc.isOwnPC == false)
		{
			fpc.IsBoarding = false;
		}
	}

	private void SetCharacterPosition( UnityEngine.Vector3 position, bool adjustHeight )
	{
		if (adjustHeight)
		{
			// Height adjustment runs only on request, with 100f passed to AdjustHeight, before the
			// MyPlayer object is moved.
			CommonUtilBase.AdjustHeight(ref position, 100f);
		}

		playerGameObject.transform.position = position;
	}

	/// <summary>
	/// プレイヤー表示数上限にもとづいて、FieldPlayerControllerを取得する。
	/// </summary>
	private FieldPlayerController GetFieldPlayerCtrlWithRequest(SeatNo seatId, Vector3 position, bool isForcePrefer = false, bool ignore_range = false, Vector3? rot = null)
	{
		// An existing controller is returned directly. Every other path returns null, either
		// rejecting the seat or queuing an info request whose reply creates the controller later.
		var fpc = fieldPlayerManager.GetFieldPlayerBySeatId(seatId);
		if (fpc != null)
		{
			return fpc;
		}

		if (ignore_range == false)
		{
			// The distance is measured from PlayerController.inst, while the radius comes from
			// playerCtrl.sqr_xxxx_recieve_radius; both sides are squared, so no square root is
			// taken.
			var sqrDist = Vector3.SqrMagnitude(position - PlayerController.inst.transform.position);
			if (sqrDist > playerCtrl.sqr_xxxx_recieve_radius)
			{
				return null;
			}
		}
		// Seat bounds default to 1 to 1000. With startMobSeatNo 301, OPCs are seats 1 to 300, mobs
		// start at 301, and the upper bound becomes 10000 because 301 is above 256. Without it,
		// the OPC limit is the current field's capacity, so with capacity 50 seat 60 counts as a
		// mob and seat 1001 is rejected.
		SeatNo minSeatNo = (SeatNo)1;
		SeatNo maxSeatNo = (SeatNo)1000;
		
		SeatNo maxOpcSeatNo = (SeatNo)120;
		if (startMobSeatNo != null) {
			maxOpcSeatNo = (SeatNo)(startMobSeatNo - 1);
		
			SeatNo startMobSeat = (SeatNo)(int)startMobSeatNo;
			if (startMobSeat > (SeatNo)256) {
				maxSeatNo = (SeatNo)10000;
			}
		}
		else {
			maxOpcSeatNo = (SeatNo)Mathf.Max(SceneManager.currentField.capacity);
		}
		
		if (seatId < minSeatNo || maxSeatNo < seatId)
		{
			return null;
		}

		var isOpc = seatId <= maxOpcSeatNo;
		var playerType = isOpc ? CharaInfoPlayerType.Opc : CharaInfoPlayerType.Mob;

		// A rejected seat is placed on the retry-wait list by CheckSendCharaInfoRequest, and no
		// packet is sent.
		if (CheckSendCharaInfoRequest(playerType, seatId,position, isForcePrefer) == false)
		{
			return null;
		}		

		// 重複したリクエストは時間を更新して処理を抜ける
		int existIndex = charaInfoRequestList.FindIndex(item => item.seatId == seatId);
		// While an existing request is still waiting, only its position and rotation are refreshed
		// and stored back at the same index, so no duplicate packet goes out. Once
		// isFinishWaitTime is true, a second entry is added and the request is sent again.
		if (existIndex >= 0)
		{
			var item = charaInfoRequestList[existIndex];
			if ( item.isFinishWaitTime == false )
			{
				item.position = position;
				item.chrInfoReqRot = rot;
				charaInfoRequestList[existIndex] = item;
				return null;
			}			
		}			


		// The entry expires chrInfoReqWaitTime (10 s) after now and keeps the force-prefer and
		// ignore-range options from the original call.
		charaInfoRequestList.Add(new CharaInfoRequest(seatId, Time.time + chrInfoReqWaitTime, position, playerType, ignore_range, rot, isForcePrefer));

		var packet = new ChrInfoRequestPacket(seatId);
		SendPacket(packet, true);

		return null;
	}

	private bool CheckSendCharaInfoRequest(CharaInfoPlayerType type, SeatNo seatId, Vector3 position, bool isForcePrefer)
	{
		// OPC and mob seats keep separate retry-wait lists.
		var requestInfoWaitList = (type == CharaInfoPlayerType.Opc) ? opcInfoReqRetryWaitList : mobInfoReqRetryWaitList;
		return CheckSendCharaInfoRequest(requestInfoWaitList, type, seatId, position, isForcePrefer);
	}

	private bool CheckSendCharaInfoRequest(List<ChrInfoRetryWait> requestInfoWaitList, CharaInfoPlayerType type, SeatNo seatId, Vector3 position, bool isForcePrefer)
	{
		var existIndex = requestInfoWaitList.FindIndex(item => item.seatId == seatId);

		// 送信可能なら
		if (CheckAddPlayer(type, seatId, position, isForcePrefer))
		{
			// 既登録なら削除
			if (existIndex >= 0)
			{
				requestInfoWaitList.RemoveAt(existIndex);
			}
			return true;
		}
		else
		{
			// 未登録だったら登録
			if (existIndex < 0)
			{
				requestInfoWaitList.Add(new ChrInfoRetryWait(seatId, Time.time + chrInfoReqRetryWaitTime, isForcePrefer));
			}
			return false;
		}
	}

	private const float chrInfoReqWaitTime = 10.00f;						// SeatInfoのレスポンスが帰ってくるまで待機する時間
	private const float chrInfoReqRetryWaitTime = 10.00f;					// SeatInfoの再リクエストするまでの時間

	private const float displayPriorityThreshold = 20f;						// 表示優先度の何の値（単位m）以上で表示非表示の対象範囲となるか
	/// <summary>
	/// The squared forms let distances be compared without a square root: 20 m squares to 400 and
	/// 100 m squares to 10000.
	/// </summary>
	private const float sqrDisplayPriorityThreshold = displayPriorityThreshold * displayPriorityThreshold;

	private const float firstDisplayPriority = -1f;							// 非表示対象

	private const float displayPriorityOverThreshold = displayPriorityThreshold * 5f;		// 何mまで離れたら表示対象外とするか
	private const float sqrDisplayPriorityOverThreshold = displayPriorityOverThreshold * displayPriorityOverThreshold;

	private const float fieldPlayerExchangeWaitTime = 2f;					// プレイヤー数抑制によって切られたFieldPlayerCtrlが次のプレイヤーを表示するのに許容する秒

	private const float OpcRemoveTimeInterbal = 60f;						// OPC削除後に次のOPCを削除できるまでの秒

	/// <summary>
	/// Awake sets this to startup time, so outside PvP the first OPC eviction must wait the full 60
	/// s interval.
	/// </summary>
	private float lastOpcRemoveTime;

	/// <summary>
	/// Returns -1 for party members, special-case players, anything within 20 m or at 100 m or
	/// more, and, during defense battles, attack-team mobs; eviction never picks these, because -1
	/// never exceeds the starting maximum. Otherwise it returns the squared horizontal distance,
	/// for example another player at (30,5,40) from the origin gives 900+1600=2500.
	/// </summary>
	private float CalcDisplayPriority(SeatNo seatId, Vector3 position, FieldPlayerController fieldPlayerCtrl, bool isIgnoreRange)
	{
		// 関数実行コストを抑えるため、if文と計算を順序都合させて
		// 可能な限りすぐに処理を抜けるようにしています。

		// ignoreされたら単純に無視
		if (isIgnoreRange)
		{
			return firstDisplayPriority;
		}

		// パーティメンバー
		if (fieldPlayerCtrl != null && fieldPlayerCtrl.IsPartyMember)
		{
			return firstDisplayPriority;
		}

		// アプリ特例
		if (fieldPlayerCtrl != null && (fieldPlayerCtrl.fieldPlayer.force_send_collision || fieldPlayerCtrl.EventstaffType != GameConstants.PlayerEventStaffType.NONE))
		{
			return firstDisplayPriority;
		}

		// Y座標はプレイヤー座標Yに強制
		position.y = playerCtrl.transform.position.y;

		// プレイヤーとの距離が近い場合は常時表示
		var sqrDist = Vector3.SqrMagnitude(position - playerCtrl.transform.position);
		if (sqrDist <= sqrDisplayPriorityThreshold)
		{
			return firstDisplayPriority;
		}

		// 離れすぎている場合も対象外
		if (sqrDist >= sqrDisplayPriorityOverThreshold)
		{
			return firstDisplayPriority;
		}
		
		// 禁断の間(守護戦)では、自軍プレイヤーの範囲表示を無効にする
		if (DefenseController.instance && fieldPlayerCtrl)
		{
			if (fieldPlayerCtrl.IsMob && fieldPlayerCtrl.fieldPlayer.teamType == GameConstants.TeamType.ATTACK)
			{
				return firstDisplayPriority;
			}
		}

		// それ以外はプレイヤーとの距離が遠いほど優先度が高くなる
		return sqrDist;
	}

	private bool CheckAddPlayer(CharaInfoPlayerType type, SeatNo seatId, Vector3 position, bool isForcePrefer)
	{
		switch (type)
		{
			case CharaInfoPlayerType.Opc:
				return CheckAddOtherPlayer(seatId, position, isForcePrefer);
			case CharaInfoPlayerType.Mob:
				return CheckAddMob(seatId, position, isForcePrefer);
			default:
				// Any other type is never allowed to be added.
				return false;
		}
	}

	/// <summary>
	/// 指定の座標にいるプレイヤーをOPC表示管理リストに追加できるかチェックする。
	/// （追加できないときは登録されているもっとも距離が遠いプレイヤーを削除してくれる。）
	/// </summary>
	/// <param name="seatId"></param>
	/// <param name="position"></param>
	/// <returns></returns>
	private bool CheckAddOtherPlayer(SeatNo seatId, Vector3 position, bool isForcePrefer)
	{
		// Pending OPC requests count toward the cap, so with a cap of 25, 20 OPCs and 4 pending
		// give 24 and the seat is allowed at once.
		if (opcManager.GetOPCCount() + opcInfoRequestCount < opcDispMaxCount)
		{
			return true;
		}

		FieldPlayerController fpc = null;
		bool isCanAddOpc = CheckAddFieldPlayer(opcManager, seatId, position, isForcePrefer, out fpc);
		if (fpc)
		{
			// すぐ削除したOPCを再取得すると挙動が安定しないので削除後の待機時間を設ける
			if (!opcManager.IsPvpField && lastOpcRemoveTime + OpcRemoveTimeInterbal > Time.time)
			{
				return false;
			}
			lastOpcRemoveTime = Time.time;

			opcManager.Remove(fpc);
		}

		return isCanAddOpc;
	}

	/// <summary>
	/// 指定の座標にいるプレイヤーをOPC表示管理リストに追加できるかチェックする。
	/// PvPフィールドで敵味方どちらかの多い方を優先して削除する
	/// </summary>
	/// <param name="seatId"></param>
	/// <param name="position"></param>
	/// <param name="targetTeamType">プレイヤーが敵味方どちらに属しているか</param>
	/// <returns></returns>
	private bool CheckAddOtherPlayer(SeatNo seatId, Vector3 position, bool isForcePrefer, GameConstants.TeamType? targetTeamType)
	{
		int allyNum = 0;
		int opcNum = opcManager.GetOPCCount();
		// This overload counts only OPCs that already exist, not pending requests, and has no
		// eviction cooldown.
		if (opcNum < opcDispMaxCount)
		{
			return true;
		}

		FieldPlayerController fpc = null;
		var myTeamType = PlayerController.inst.fieldPlayer.teamType;
		bool isIgnoreFriend = false;
		if (opcManager.IsPvpField && targetTeamType.HasValue && targetTeamType.Value == myTeamType)
		{
			foreach (FieldPlayerController target in opcManager)
			{
				if (target.fieldPlayer.teamType == myTeamType)
				{
					allyNum++;
				}
			}
			// An ally newcomer restricts eviction to allies when allies outnumber twice-over the
			// rest: with 25 OPCs and 9 allies, 18 > 16 is true; with 8 allies, 16 > 17 is false.
			isIgnoreFriend = allyNum * 2 > opcNum - allyNum;
		}

		bool isCanAddOpc = CheckAddFieldPlayer(opcManager, seatId, position, isForcePrefer, isIgnoreFriend, myTeamType, out fpc);
		if (fpc)
		{
			opcManager.Remove(fpc);
		}

		return isCanAddOpc;
	}

	/// <summary>
	/// 指定の座標にいるMOBをOPC表示管理リストに追加できるかチェックする。
	/// </summary>
	/// <param name="seatId"></param>
	/// <param name="position"></param>
	/// <returns></returns>
	private bool CheckAddMob(SeatNo seatId, Vector3 pos, bool force_prefer)
	{
		// The same pending-request rule applies to mobs, against mobDispMaxCount, but mob
		// evictions have no cooldown.
		if (mobManager.GetMobCount() + mobInfoRequestCount < mobDispMaxCount)
		{
			return true;
		}

		FieldPlayerController fpc = null;
		bool isCanAddMob = CheckAddFieldPlayer(mobManager, seatId, pos, force_prefer, out fpc);
		if (fpc)
		{
			mobManager.Remove(fpc);
		}
		
		return isCanAddMob;
	}

	/// <summary>
	/// 指定の座標にいるプレイヤーを追加できるかチェックする。
	///（追加できないときは登録されているもっとも距離が遠いプレイヤーを削除対象として返す。）
	/// </summary>
	/// <param name="seatId"></param>
	/// <param name="position"></param>
	/// <returns></returns>
	private bool CheckAddFieldPlayer(IEnumerable<FieldPlayerController> fieldPlayerCtrls, SeatNo seatId, Vector3 position, bool isForcePrefer, bool isIgnoreFriend, GameConstants.TeamType allyTeamType, out FieldPlayerController removeController)
	{
		if (isIgnoreFriend)
		{
			// The ally-only path considers only controllers on allyTeamType as eviction
			// candidates.
			return CheckAddFieldPlayer(fieldPlayerCtrls, seatId, position, isForcePrefer, allyTeamType, out removeController);
		}
		else
		{
			return CheckAddFieldPlayer(fieldPlayerCtrls, seatId, position, isForcePrefer, out removeController);
		}		
	}

	private bool CheckAddFieldPlayer(IEnumerable<FieldPlayerController> fieldPlayerCtrls, SeatNo seatId, Vector3 position, bool isForcePrefer, out FieldPlayerController removeController)
			{
		removeController = null;

		// The baseline is the newcomer's own priority, so only an existing controller farther out
		// can be evicted. Example: newcomer 2500 against existing 3600 and 1600 evicts the 3600
		// one; a newcomer at 4900 evicts none and returns false.
		float maxPriority = (isForcePrefer) ? firstDisplayPriority : CalcDisplayPriority(seatId, position, null, false);
		if ( fieldPlayerCtrls != null ) {
			foreach (var fpc in fieldPlayerCtrls)
			{
				float priority = CalcDisplayPriority(fpc.seatId, fpc.transform.position, fpc, fpc.IgnoreRangeDisp);
				if ( priority > maxPriority )
				{
					maxPriority = priority;
					removeController = fpc;
				}
			}
		}
		// Force-prefer lowers the baseline to -1 and returns true even when no candidate was
		// found, which lets the seat exceed the cap.
		return (removeController || isForcePrefer);
	}

	private bool CheckAddFieldPlayer(IEnumerable<FieldPlayerController> fieldPlayerCtrls, SeatNo seatId, Vector3 position, bool isForcePrefer, GameConstants.TeamType allyTeamType, out FieldPlayerController removeController)
	{
		removeController = null;
		float maxPriority = (isForcePrefer) ? firstDisplayPriority : CalcDisplayPriority(seatId, position, null, false);
		// Unlike the other overload, this one does not check the collection for null.
		foreach (var fpc in fieldPlayerCtrls)
		{
			if (fpc.fieldPlayer.teamType != allyTeamType)
			{
				continue;
			}

			float priority = CalcDisplayPriority(fpc.seatId, fpc.transform.position, fpc, fpc.IgnoreRangeDisp);
			if (priority > maxPriority)
			{
				maxPriority = priority;
				removeController = fpc;
			}
		}
		return (removeController || isForcePrefer);
	}

	#endregion

	void Awake()
	{
		// The singleton is set first, so anything that reaches inst during the rest of Awake sees
		// this instance.
		inst = this;

		InitializePacketMetaData();

		int uGUILayerMask   = (1 << AvabelLayerMask.inst.UGUI);
		int uiLayerMask     = (1 << AvabelLayerMask.inst.UI);
		int workLayerMask = (1 << AvabelLayerMask.inst.WORK);
		int previewLayerMask = (1 << AvabelLayerMask.inst.PREVIEW);
		int fullScreenUILayerMask = (1 << AvabelLayerMask.inst.FULLSCREEN_UI);
		int overlayUILayerMask = (1 << AvabelLayerMask.inst.OVERLAY_UI);
		// The mask keeps every layer except the six UI-related ones.
		cameraCullingMask = ~(uGUILayerMask | uiLayerMask | workLayerMask | previewLayerMask | fullScreenUILayerMask | overlayUILayerMask);
		
		banLv = 0;

		// Stamping startup time delays the first ping by a full 10 s interval.
		pingSentLastTime = Time.time;
		lastOpcRemoveTime = Time.time;

		playerGameObject = GameObject.Find( "MyPlayer" );
		// If "MyPlayer" is missing, playerCtrl stays unset, and members that read it, such as
		// mainPlayer and CalcDisplayPriority, cannot work.
		if ( playerGameObject != null ) {
			playerCtrl = playerGameObject.GetComponent<PlayerController>();
		}

		// アカウント情報かうんとな
		accinfo = new AccountInfo();
		// The same AccountInfo object is shared through AccountInfo.inst.
		AccountInfo.inst = accinfo;
	}
}

public partial class NetManager : MonoBehaviour
{
	/// <summary>
	/// These are size limits for received packets; the mob display cap declared below is the value
	/// CheckAddMob compares with the mob count plus pending mob requests.
	/// </summary>
	private const int maxReceivePacketBufferSize = 100;			// ReceivePacket()のバッファ最大値
	private const int packetQueueWarningThreshold = 30;			// パケット数がこの値を超えていたらワーニング

	/// <summary>
	/// モンス表示最大値
	/// </summary>
	private const int mobDispMaxCount = 25;

}

public partial class NetManager : MonoBehaviour
{
	private bool isDuringAsyncProcessing;

}

public partial class NetManager : MonoBehaviour {

	private const int helpBookUnlockLevel = 5;
}
