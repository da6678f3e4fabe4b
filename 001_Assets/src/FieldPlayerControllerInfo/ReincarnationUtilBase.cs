/*
 * Reads reincarnation limits from global config tables, falling back to fixed defaults when no
 * entry exists, and defines a struct that holds remaining times for status conditions and skill
 * seals. ServerInfo holds one server's connection and resource settings. The static
 * currentServerInfo is the active copy, and the overwrite methods patch it from lists matched by
 * group number. ServerMappingInfoList is filled from a binary table. It filters its rows by the
 * current group number to pick hosts for title calls or for a given connection port, so
 * currentServerInfo must be set before those lookups run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// 転生リスト
/// </summary>

public class ReincarnationUtilBase
{
	#region 転生
	public static int GetReincarnationCountMax()
	{
		ConstElement constel = GlobalResources.instance.constData.Find(GameConstants.REINCARNATION_COUNT_MAX);
		
		// The first config value is parsed as an int, and 8 is used when no constant entry exists;
		// a non-numeric value makes int.Parse throw.
		return constel != null ? int.Parse(constel.value[0]) : 8;
	}
	
	public static int GetMaxLevelFromReinCountMax()
	{
		// The bonus row is looked up by the maximum reincarnation count, so the level cap is the
		// one for a fully reincarnated character, with 180 as the fallback.
		ReincarnationBonusElement element = GlobalResources.instance.reincarnationBonusData.find(GetReincarnationCountMax());
		
		return element != null ? element.level_limit : 180;
	}
	#endregion
}

namespace FieldPlayerControllerInfo
{
	#region FieldPlayerControllerクラスからアクセスするための情報
    /// <summary>
    /// 各種状態異常・減衰関係の情報
    /// </summary>
    public struct ConditionInfo
    {
        public float stun_restTime;
        public float poison_restTime;
        public float sleep_restTime;
        public float sick_restTime;
        public float resistcond_restTime;
        public RestrictSkillInfo[] restrictSkills;
        public float antiHeal_restTime;
        public float frostbite_restTime;
        public float onDamage_restTime;
        public float bleed_restTime;
        public float silence_restTime;
        public float petrify_restTime;
        public float stop_restTime;
        public float shock_restTime;
        public float blind_restTime;
        public float flash_restTime;
        public float detain_restTime;
        public float confuse_restTime;
        public float fear_restTime;
        public float curse_restTime;

        // 計算プロパティ:スキルを封印できる状態異常（戦技封印中か）
        public bool is_sealed_skill
        {
            get
            {
                // A null array means no seals have been registered, so it is not sealed.
                if (restrictSkills == null) return false;
                foreach (RestrictSkillInfo info in restrictSkills)
                {
                    // One entry with time left is enough; expired entries may stay in the array.
                    if (info.restTime > 0.0f) return true;
                }
                return false;
            }
        }
        // 計算プロパティ:戦技封印の最長残り時間
        public float longest_restrict_skill_rest_time
        {
            get
            {
                if (restrictSkills == null) return 0;
                // Starting at zero means expired or negative entries never lower the result; for
                // times {2.5, 7.0, 0} the result is 7.0.
                float longestTime = 0.0f;
                foreach(RestrictSkillInfo info in restrictSkills){
                    if( longestTime < info.restTime ) longestTime = info.restTime;
                }
                return longestTime;
            }
        }

        /// <summary>
        /// 戦技封印の情報
        /// </summary>
        public struct RestrictSkillInfo
        {
            public int skillItemNo;
            public float restTime;

            public RestrictSkillInfo(int skillItemNo, float restTime)
            {
                this.skillItemNo = skillItemNo;
                this.restTime = restTime;
            }
        }
    }
	#endregion
}

/// <summary>
/// サーバ切り分け設定定義
/// </summary>
public class ServerInfo
{
	/// <summary>
	/// 開発用か
	/// </summary>
	public bool isDevelopServer;
	/// <summary>
	/// セミ開発用か
	/// </summary>
	public bool semiDevelopServer;
	public int serverGroupNo;	//Serverのグループナンバー ※下記ServerInfo.currentServerInfo.serverGroupNoにて参照します
	public string name;			//クライアントのタイトル画面に表示する接続サーバ名
	public string host;
	public int port;
	public bool manual;			//Manual接続か
	//　ResourceServerUrlはバージョンによりフォルダが違う場合があるためこの値を生で使うのはお勧めしません
	public string resourceServerUrl;
	public string resourceDirPathForVersion;	//リソースサーバーのフォルダパス(例「/version/v1/」)
	public string webAPIHttpHost;
	public string datFileName = "dat.zip";
	public System.Nullable<ProxyWebSiteCode> proxyWebSiteCode;
	/// <summary>
	/// Each instance starts with its own empty list, and the constructors never replace it.
	/// </summary>
	public ServerMappingInfoList serverMappingInfoList = new ServerMappingInfoList();
	
	/// <summary>
	/// semiDevelopServer, manual and datFileName keep their defaults here.
	/// </summary>
	public ServerInfo(bool isDevelop, int serverGroupNo, string name, string host, int port, string resSrvUrl, string resDirPath, string webHost, ProxyWebSiteCode? proxyWebSiteCode = null){
		this.serverGroupNo = serverGroupNo;
		this.name = name;
		this.host = host;
		this.port = port;
		resourceServerUrl = resSrvUrl;
		resourceDirPathForVersion = resDirPath;
		isDevelopServer = isDevelop;
		webAPIHttpHost = webHost;
		this.proxyWebSiteCode = proxyWebSiteCode;
	}

	public ServerInfo()
	{
	}

	#region 便利なアクセサ
	/// <summary>
	/// The setter is public but the getter is private, so outside code reads this value only
	/// through ResourceServerDataUrl.
	/// </summary>
	public string ProxyResourceServerDataUrlFormat { private get; set; }
	
	public HostAndPort ProxyGameServerHostPort
	{
		get
		{
			return new HostAndPort(host, port);
		}
	}
	
	/// <summary>
	/// リソースサーバーパス取得
	/// </summary>
	public string ResourceServerUrl
	{
		get
		{
			// The parts are joined without adding separators, so with the dir path "/version/v1/"
			// the base URL must not end in a slash, and the result is base + "/version/v1/" +
			// GameConstants.ResourceDirPath.
			return resourceServerUrl + resourceDirPathForVersion + GameConstants.ResourceDirPath;
		}
	}
	
	/// <summary>
	/// リソースサーバーのXML取得パス
	/// </summary>
	public string ResourceServerXmlUrl
	{
		get
		{
			return resourceServerUrl + resourceDirPathForVersion;
		}
	}

	/// <summary>
	/// リソースサーバーパス取得
	/// </summary>
	public string ResourceServerDataUrl
	{
		get
		{
			// A non-empty proxy value is returned as it is and replaces the composed resource path
			// entirely.
			return string.IsNullOrEmpty( ProxyResourceServerDataUrlFormat )? ResourceServerUrl : ProxyResourceServerDataUrlFormat;
		}
	}
	
	#endregion
	public int worldNo {
		get { return serverGroupNo; }
		set { serverGroupNo = value; }
	}
	#region 値の読み書き

	/// <summary>
	/// コピーを返す
	/// </summary>
	/// <returns></returns>
	public ServerInfo Clone()
	{
		// MemberwiseClone is shallow, so the clone shares the same serverMappingInfoList instance
		// as the original.
		ServerInfo info = (ServerInfo)this.MemberwiseClone();
		
		return info;
	}

	/// <summary>
	/// 入力されている値だけ上書きする。
	/// </summary>
	/// <param name="info"></param>
	public static void OverwriteCurrentServerInfo(ServerInfo info, bool overriteModeFull)
	{
		// Calls do nothing until a current server has been set.
		if(currentServerInfo == null)
		{
			return;
		}
		/// overriteModeLimited時に参照されるもの
		if(info.name != null)
		{
			currentServerInfo.name = info.name;
		}
		if(info.host != null)
		{
			currentServerInfo.host = info.host;
		}
		if(info.port > 0)
		{
			currentServerInfo.port = info.port;
		}
		// The limited mode copies only name, host and port; serverGroupNo and the develop flags
		// are never copied here, so callers set the group number themselves.
		if(overriteModeFull)
		{
			if(info.resourceServerUrl != null)
			{
				currentServerInfo.resourceServerUrl = info.resourceServerUrl;
			}
			if(info.resourceDirPathForVersion != null)
			{
				currentServerInfo.resourceDirPathForVersion = info.resourceDirPathForVersion;
			}
			if(info.webAPIHttpHost != null)
			{
				currentServerInfo.webAPIHttpHost = info.webAPIHttpHost;
			}
			if(info.proxyWebSiteCode != null)
			{
				currentServerInfo.proxyWebSiteCode = info.proxyWebSiteCode;
			}
		}
	}

	/// <summary>
	/// 指定リストからグループナンバーから指定した設定を現在のサーバ情報に上書きする
	/// 固定値用
	/// </summary>
	/// <param name="serverInfoList"></param>
	public static void OverwriteCurrentServerInfoByGroupNo(ServerInfo[] serverInfoList)
	{
		if(currentServerInfo == null || serverInfoList == null)
		{
			return;
		}
		
		foreach(ServerInfo info in serverInfoList)
		{
			// The list is matched against the current group number, and only the first match is
			// applied.
			if(info.serverGroupNo == currentServerInfo.serverGroupNo)
			{
				OverwriteCurrentServerInfo(info, true);
				break;
			}
		}
	}

	public static void OverwriteCurrentServerInfoByGroupNo(int groupNo, ServerInfo[] serverInfoList)
	{
		if(currentServerInfo == null || serverInfoList == null)
		{
			return;
		}
		
		foreach(ServerInfo info in serverInfoList)
		{
			if(info.serverGroupNo == groupNo)
			{
				// The group number is copied first because OverwriteCurrentServerInfo does not
				// touch it.
				currentServerInfo.serverGroupNo = info.serverGroupNo;
				OverwriteCurrentServerInfo(info, true);
				break;
			}
		}
	}
	
	public static void OverwriteCurrentServerInfoFromWorldSelectMenu(int groupNo, ServerInfo[] serverInfoList)
	{
		if(currentServerInfo == null || serverInfoList == null)
		{
			return;
		}
		
		// 見付かった場合だけ現在の ServerInfo の ServerGroupNo と接続先の値を上書きする
		bool bOverwrite = false;

		foreach (ServerInfo info in serverInfoList)
		{
			if (groupNo == info.serverGroupNo)
			{
				bOverwrite = true;

				{
					currentServerInfo.serverGroupNo = info.serverGroupNo;
	
					// The false flag keeps the current resource URLs, web host and proxy code, and
					// changes only the connection name, host and port.
					OverwriteCurrentServerInfo(info, false);
				}

				break;
			}
		}
	}
	
	#endregion
	
	/// <summary>
	/// 中国鯖のグループナンバーを取得する
	/// </summary>
	/// <returns>新バージョンならテスト鯖、それ以外は通常鯖のグループナンバー</returns>
	static public int GetChinaGroupNo()
	{
		if ( GameConstants.bServerGroupNoForceLAN ){
			return GameConstants.serverGroupNoCnLAN;
		}
		else {
			// The minimum-value defaults make an unparsable current version compare as older than
			// any target.
			int currentMajorVersion = int.MinValue;
			int currentMinorVersion = int.MinValue;
			int currentFix = int.MinValue;
			int currentPatch = int.MinValue;
			string[] packVer = PluginUtil.GetAppVersionName().Split('.');
			try{
				currentMajorVersion = int.Parse(packVer[0]);
				currentMinorVersion= int.Parse(packVer[1]);
				currentFix = int.Parse(packVer[2]);
				if( packVer.Length >= 4 ) currentPatch = int.Parse(packVer[3]);
			} catch ( System.Exception ) {
			}

			// The maximum-value defaults mean an unparsable target version is never exceeded, so
			// the regular group is chosen.
			int newMajorVersion = int.MaxValue;
			int newMinorVersion = int.MaxValue;
			int newFix = int.MaxValue;
			string[] newPackVer = AvabelSetting.Instance.NewClientVersionOnPlatform.Split('.');
			try{
				newMajorVersion = int.Parse(newPackVer[0]);
				newMinorVersion= int.Parse(newPackVer[1]);
				newFix = int.Parse(newPackVer[2]);
			} catch ( System.Exception ) {
			}

			bool bNewVer = false;
			// The comparison is strict and goes from major to minor to fix; for example, current
			// 2.4.1 against target 2.4.0 gives the test group, 2.4.0 against 2.4.0 gives the
			// regular group, and 2.3.9 against 2.4.0 gives the regular group.
			if( currentMajorVersion > newMajorVersion ){
				bNewVer = true;
			} else if( currentMajorVersion == newMajorVersion ){
				if( currentMinorVersion > newMinorVersion ){
					bNewVer = true;
				} else if( currentMinorVersion == newMinorVersion ){
					if( currentFix > newFix ){
						bNewVer = true;
					}
				}
			}
			if( bNewVer ){
				return GameConstants.serverGroupNoCnTest;
			} else {
				return GameConstants.serverGroupNoCn;
			}
		}
	}
	/// <summary>
	/// This is shared process-wide and stays null until assigned; the mapping-list lookups
	/// dereference it without a null check.
	/// </summary>
	public static ServerInfo currentServerInfo = null;
}

public struct ServerMappingInfo
{
	public int serverGroupNo;
	/// <summary>
	/// 接続先アドレス
	/// </summary>
	public string connect_url;
	/// <summary>
	/// 接続先ポート
	/// </summary>
	public int connection_port;
	/// <summary>
	/// タイトルコールで使われるサーバか
	/// </summary>
	public bool is_title_server;
	public ServerMappingInfo(int serverGroupNo, string host, int port, bool is_title_server)
	{
		this.serverGroupNo = serverGroupNo;
		connect_url = host;
		connection_port = port;
		this.is_title_server = is_title_server;
	}
}

public class ServerMappingInfoList : List<ServerMappingInfo>, Avabel.ICreate
{
	public ServerMappingInfoList()
	{
	}

	public ServerMappingInfoList(IEnumerable<ServerMappingInfo> collection) : base(collection)
	{
	}

	#region インスタンスメソッド
	/// <summary>
	/// Parsed rows are appended after any rows already in the list, and true is returned whenever
	/// reading does not throw.
	/// </summary>
	public bool Create(byte[] bytes)
	{
		ByteArrayInputStream mBAIS = new ByteArrayInputStream(bytes, bytes.Length );
		System.IO.Stream stream = mBAIS;
		FileDataInputStream stdin = new FileDataInputStream( stream );
		
		short version;
		stdin.readHeader( out version );
		
		int size = stdin.readInt();
		for( int i=0; i<size; i++ ){
			// Each row is read after seeking to its element index, so the row offsets come from
			// the stream's own indexing and do not depend on the previous row's length.
			stdin.seekElementAt( i );
			ServerMappingInfo row;
			row = new ServerMappingInfo();
			row.serverGroupNo = stdin.readInt();
			row.connect_url = stdin.readUtf8Len1();
			row.connection_port = stdin.readInt();
			int api_port = stdin.readInt();
			int handshake_port = stdin.readInt();
			// A row counts as a title server only when both extra ports are 0; an api port of 8080
			// makes it a regular row.
			row.is_title_server = (api_port==0 && handshake_port==0);
			this.Add(row);
		}
		return true;
	}
	
	/// <summary>
	/// タイトルコールAPI用のホストリストを取得する
	/// do_shuffle==true: 返すまでにシャッフルしておく
	/// </summary>
	public HostAndPort[] GetTitleServerHostArray(bool do_shuffle)
	{
		List<ServerMappingInfo> filteredList = this.FindAll(obj => obj.serverGroupNo == ServerInfo.currentServerInfo.serverGroupNo && obj.is_title_server);
		
		// If the current group has no title-server rows, every row of that group is used instead.
		if( filteredList.Count == 0 )
		{
			filteredList = this.FindAll(obj => obj.serverGroupNo == ServerInfo.currentServerInfo.serverGroupNo);
		}
		HostAndPort[] arr = new HostAndPort[filteredList.Count];
		for( int i=0 ; i<arr.Length ; i++ )
		{
			arr[i] = new HostAndPort(filteredList[i].connect_url, filteredList[i].connection_port);
		}
		if( do_shuffle )
		{
			SystemExtension.Array.Extension.Shuffle<HostAndPort>( out arr, arr );
		}
		return arr;
	}
	
	/// <summary>
	/// タイトルコールのHostをランダムに一つ取得する
	/// </summary>
	public HostAndPort GetTitleServerHostRandom()
	{
		HostAndPort[] hostList = this.GetTitleServerHostArray(false);
		// Range with int bounds excludes the upper bound, so the index is always valid, but at
		// least one row for the current group is required.
		return hostList[UnityEngine.Random.Range(0, hostList.Length)];
	}
	
	public HostAndPort GetHost( int use_connect_port, HostAndPort proxyValue )
	{
		ServerMappingInfo searchResult = this.Find(obj => obj.serverGroupNo == ServerInfo.currentServerInfo.serverGroupNo && obj.connection_port == use_connect_port);
		// Find returns a default struct when nothing matches, so a group number of 0 signals no
		// match, and a real group 0 falls back to proxyValue.
		if( searchResult.serverGroupNo != 0 )
		{
			return new HostAndPort(searchResult.connect_url, searchResult.connection_port);
		}
		return proxyValue;
	}
	
	#endregion
}
