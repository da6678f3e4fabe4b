/*
 * Runs party voice chat over Photon for the local player. Initialize creates one instance under
 * the player controller; after that ConnectServer, JoinRoom and LeaveCurrentRoom drive the
 * connection, and Photon callbacks carry on the work. Joining a room or a change in members
 * rebuilds a set of PhotonViews at fixed view ids: the local view carries a recorder, and each
 * remote player gets a speaker. Blocking goes both ways through the player number kept in each
 * nickname. Local blacklist hits send an "AddBlockUser" RPC, and blocks received from others mute
 * that player's speaker. OnReadyToTalk reports true only after a room is joined and false on every
 * other change in connection state.
 */
using UnityEngine;

public class VoiceChatManager : Photon.MonoBehaviour
{
	/// <summary>ルームの種別.</summary>
	public enum RoomType
	{
		/// <summary>パーティ用.</summary>
		Party,
	}

	/// <summary>
	/// Set true by ConnectServer and false by DisconnectServer. While it is true, every disconnect
	/// or failure callback reconnects.
	/// </summary>
	private bool retryConnect = false;
	private PhotonView ownView = null;
	private PhotonVoiceRecorder ownRecorder = null;
	/// <summary>
	/// Kept so that a recorder created later in addOwnPhotonView starts with the last Transmit
	/// value.
	/// </summary>
	private bool savedTransmit = false;
	/// <summary>
	/// Keyed by view id. Holds the local view plus one view for each other player in the room.
	/// </summary>
	private CompactDictionary<int, PhotonView> photonViewList = new CompactDictionary<int, PhotonView>();
	/// <summary>
	/// Applied to speakers that RefreshUserList creates after SetVolume was called.
	/// </summary>
	private float savedVolume = 1.0f;
	/// <summary>
	/// Player numbers of remote users who sent us AddBlockUser. Their speakers stay disabled until
	/// RemoveBlockUser or until they leave.
	/// </summary>
	private System.Collections.Generic.List<int> blockedUserList = new System.Collections.Generic.List<int>();//自身のブロック用リスト

	/// <summary>VoiceChatManager インスタンス.</summary>
	public static VoiceChatManager Instance{ get; private set; }

	/// <summary>初期化時に呼ばれるアクション.</summary>
	public static event System.Action OnInitialize;

	/// <summary>殺されるときに呼ばれるアクション.</summary>
	public static event System.Action OnKill;

	/// <summary>ボイスチャット開始通知.</summary>
	public static event System.Action<bool> OnReadyToTalk;

	/// <summary>VoiceChatManager生成終了.</summary>
	public static bool IsReady
	{
		get
		{
			// Both conditions are needed: an existing instance and a joined Photon room.
			if (VoiceChatManager.Instance == null) return false;
			return VoiceChatManager.Instance.InRoom;
		}
	}

	/// <summary>現在のRoomType</summary>
	public VoiceChatManager.RoomType CurrentRoomType{ get; private set; }

	/// <summary>現在のRoom唯一IDにも使われる識別子.</summary>
	public string CurrentRoomId{ get; private set; }

	/// <summary>初期化.</summary>
	public static void Initialize()
	{
		// A second call does nothing. A missing PlayerController.inst also stops creation, because
		// the new object is parented under it.
		if (VoiceChatManager.Instance != null) return;
		if (PlayerController.inst == null) return;

		PhotonVoiceSettings.Instance.AutoConnect = true;
		PhotonVoiceSettings.Instance.AutoDisconnect = true;
		// Automatic transmission starts off, so the microphone stays silent until Transmit is set
		// to true.
		PhotonVoiceSettings.Instance.AutoTransmit = false;
		PhotonVoiceSettings.Instance.VoiceDetection = false;
		PhotonNetwork.autoJoinLobby = false;

		GameObject obj = new GameObject("VoiceChatManager");
		obj.transform.SetParent(PlayerController.inst.transform, false);
		VoiceChatManager.Instance = obj.AddComponent<VoiceChatManager>();

		// Raised after Instance is assigned, so handlers can already use it.
		if (OnInitialize != null) OnInitialize();
	}

	/// <summary>消す.</summary>
	public static void Kill()
	{
		if (VoiceChatManager.Instance == null) return;

		// Leaves first, then disconnects. DisconnectServer clears retryConnect, so the disconnect
		// callback does not reconnect.
		if (VoiceChatManager.Instance.InRoom) VoiceChatManager.Instance.LeaveCurrentRoom();
		if (VoiceChatManager.Instance.IsConnecting || VoiceChatManager.Instance.IsConnected) VoiceChatManager.Instance.DisconnectServer();

		UnityEngine.Object.Destroy(VoiceChatManager.Instance.gameObject);
		// Cleared before the deferred Destroy runs, so OnDestroy sees that Instance is no longer
		// this and does not call Kill again.
		VoiceChatManager.Instance = null;

		if (OnKill != null) OnKill();
	}

	/// <summary>接続中かどうか.</summary>
	/// <value>true:接続中  false:接続中ではない</value>
	public bool IsConnecting{ get { return PhotonNetwork.connecting; } }

	/// <summary>接続中かどうか(成否問わず).</summary>
	/// <value>true:接続中  false:接続中ではない</value>
	public bool IsConnected{ get { return PhotonNetwork.connected; } }

	/// <summary>参加中のルームがあるかどうか.</summary>
	/// <value>true:参加中  false:参加中ではない</value>
	public bool InRoom{ get { return PhotonNetwork.inRoom; } }

	/// <summary>マイクのON/OFFを有効にするかどうか.</summary>
	/// <value>true:する false:しない</value>
	public bool Transmit
	{
		get
		{
			return savedTransmit;
		}
		set
		{
			// Updates the global AutoTransmit and the current recorder. If no recorder exists yet,
			// addOwnPhotonView applies the stored value later.
			this.savedTransmit = value;
			PhotonVoiceSettings.Instance.AutoTransmit = this.savedTransmit;
			if (this.ownRecorder != null)
			{
				this.ownRecorder.Transmit = this.savedTransmit;
			}
		}
	}

	#region - Unity Lifecycle Message -
	private void OnDestroy()
	{
		// Handles destruction from outside, such as the parent being destroyed, by running the
		// full Kill cleanup.
		if (VoiceChatManager.Instance == this)
		{
			Kill();
		}
	}
	#endregion

	#region - Photon MonoBehaviour Callback -
	/// <summary>クラウドから切断された後に呼ばれるコールバック.</summary>
	public virtual void OnDisconnectedFromPhoton()
	{
		if (this.retryConnect) this.ConnectServer();
	}

	/// <summary>クラウドへの接続が確立した後、追加で???サーバーへの接続もまた確立できなかった場合に呼ばれるコールバック.</summary>
	public virtual void OnConnectionFail(DisconnectCause cause)
	{
		if (this.retryConnect) this.ConnectServer();
	}

	/// <summary>クラウドへの接続自体を確立できなかった場合に呼ばれるコールバック.</summary>
	public virtual void OnFailedToConnectToPhoton(DisconnectCause cause)
	{
		if (this.retryConnect) this.ConnectServer();
	}

	/// <summary>クラウドに接続後、ロビーに入る前に呼ばれるコールバック.</summary>
	public virtual void OnConnectedToMaster()
	{
		// Rejoins the remembered room. Because of this, a JoinRoom made before the connection was
		// ready still takes effect here.
		if (string.IsNullOrEmpty(this.CurrentRoomId) == false) this.JoinRoom(this.CurrentRoomType, this.CurrentRoomId);
	}

	/// <summary>PhotonNetwork.CreateRoom()が失敗した場合に呼ばれるコールバック</summary>
	public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg)
	{
		short code = (short)codeAndMsg[0];
		string msg = (string)codeAndMsg[1];

		// Retries the same room. LeaveCurrentRoom nulls CurrentRoomId, which ends the retries.
		if (string.IsNullOrEmpty(this.CurrentRoomId) == false) this.JoinRoom(this.CurrentRoomType, this.CurrentRoomId);
	}

	/// <summary>PhotonNetwork.JoinRoom()が失敗した場合に呼ばれるコールバック.</summary>
	public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg)
	{
		short code = (short)codeAndMsg[0];
		string msg = (string)codeAndMsg[1];

		if (string.IsNullOrEmpty(this.CurrentRoomId) == false) this.JoinRoom(this.CurrentRoomType, this.CurrentRoomId);
	}

	/// <summary>ルームに入室した場合に呼ばれるコールバック.</summary>
	public virtual void OnJoinedRoom()
	{
		// The order matters. Old views and blocks are cleared, then the local view is created,
		// because RefreshUserList reads ownView.viewID and the RPCs below are sent through
		// ownView.
		this.clearPhotonView();
		this.addOwnPhotonView();
		this.RefreshUserList();

        foreach(var player in PhotonNetwork.otherPlayers)
        {
            int playerNo;
            // Nicknames carry player numbers (see addOwnPhotonView). A nickname that is not
            // numeric is skipped.
            if(int.TryParse(player.NickName, out playerNo))
            {
                if(BlackListManager.Contains(playerNo))
                {
                    // Tells a player on our blacklist to mute us on their side.
                    ownView.RPC("AddBlockUser", player, NetManager.inst.mainPlayer.playerNo);
                }
            }
        }

		callOnReadyToTalk(true);
	}

	/// <summary>あるプレイヤーがルームに参加した場合に呼ばれるコールバック(自分自身が参加した場合は呼ばれない).</summary>
	public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
	{
		// Creates a speaker for the newcomer before a blacklist hit can send it AddBlockUser.
		this.RefreshUserList();

        int playerNo;
        if(int.TryParse(newPlayer.NickName, out playerNo))
        {
            if(BlackListManager.Contains(playerNo))
            {
                ownView.RPC("AddBlockUser", newPlayer, NetManager.inst.mainPlayer.playerNo);
            }
        }
	}

	/// <summary>あるプレイヤーがルームから離れた場合に呼ばれるコールバック.</summary>
	public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		this.RefreshUserList();
        int playerNo;
        if (int.TryParse(otherPlayer.NickName, out playerNo))
        {
            if (blockedUserList.Contains(playerNo))
            {
                // The block disappears when the player who sent it leaves.
                blockedUserList.Remove(playerNo);
            }
        }
	}
	#endregion

    /// <summary>
    /// call other user AddBlockUser
    /// </summary>
    /// <param name="userNo">user no</param>
    public void AddBlockUser(int userNo)
    {
        // Target of the "AddBlockUser" RPC from other clients. Duplicates are ignored. Passing
        // false mutes without sending an RPC back, so the two clients don't answer each other
        // endlessly.
        if(!blockedUserList.Contains(userNo))
        {
            blockedUserList.Add(userNo);
            RefreshBlockUser(false);
        }
    }

    /// <summary>
    /// call other user  removeBlockUser
    /// </summary>
    /// <param name="userNo">user no</param>
    public void RemoveBlockUser(int userNo)
    {
        // Counterpart of AddBlockUser. An unknown number changes nothing.
        if(blockedUserList.Contains(userNo))
        {
            blockedUserList.Remove(userNo);
            RefreshBlockUser(false);
        }
    }
	private void clearPhotonView()
	{
		// Each view is unregistered locally before its GameObject is destroyed.
		foreach (var pair in this.photonViewList)
		{
			PhotonNetwork.networkingPeer.LocalCleanPhotonView(pair.Value);
			Destroy(pair.Value.gameObject);
		}
		this.photonViewList.Clear();
        // Blocks are per room, so they are reset together with the views.
        this.blockedUserList.Clear();

		// Empties the list by always unallocating its first entry.
		while (PhotonNetwork.manuallyAllocatedViewIds.Count > 0)
		{
			int viewId = PhotonNetwork.manuallyAllocatedViewIds[0];
			PhotonNetwork.UnAllocateViewID(viewId);
		}
	}

	private void addOwnPhotonView()
	{
		// The player number becomes the Photon nickname, which remote clients parse back to an
		// int.
		PhotonNetwork.playerName = NetManager.inst.mainPlayer.playerNo.ToString();
		// Example: Photon player ID 2 gives view id 2 * MAX_VIEW_IDS + 1. RefreshUserList on
		// remote clients computes the same id, so views match across clients without network
		// instantiation.
		int viewId = PhotonNetwork.player.ID * PhotonNetwork.MAX_VIEW_IDS + 1;

		GameObject obj = new GameObject(PhotonNetwork.playerName);
		obj.transform.parent = this.transform;
		obj.transform.localPosition = Vector3.zero;
		PhotonView view = obj.AddComponent<PhotonView>();
		PhotonVoiceRecorder recorder = obj.AddComponent<PhotonVoiceRecorder>();
		obj.AddComponent<PhotonRPCDelegator>();

		// Recorded as manually allocated so that clearPhotonView unallocates it later.
		PhotonNetwork.manuallyAllocatedViewIds.Add(viewId);
		view.viewID = viewId;
		this.photonViewList.Add(viewId, view);
		this.ownView = view;
		this.ownRecorder = recorder;
		this.ownRecorder.Transmit = this.savedTransmit;
	}

	/// <summary>
	/// Linear search by owner. Returns null when no view belongs to the player.
	/// </summary>
	private PhotonView getPhotonViewFromPlayer(PhotonPlayer player)
	{
		foreach (var view in this.photonViewList.Values)
		{
			if (view.owner == player) return view;
		}

		return null;
	}

	private static void callOnReadyToTalk(bool isReady)
	{
		if (OnReadyToTalk != null) OnReadyToTalk(isReady);
	}

	/// <summary>サーバーに接続する.</summary>
	public void ConnectServer()
	{
		CloudRegionCode cloudRegionCode;
		// Maps the server group number to a Photon region. A number not listed falls back to jp.
		switch (ServerInfo.currentServerInfo.serverGroupNo)
		{
			case 120: cloudRegionCode = CloudRegionCode.jp; break;
			case 140: cloudRegionCode = CloudRegionCode.us; break;
			case 160: cloudRegionCode = CloudRegionCode.asia; break;
			case 190: cloudRegionCode = CloudRegionCode.eu; break;
			case 200: cloudRegionCode = CloudRegionCode.eu; break;
			case 180: cloudRegionCode = CloudRegionCode.eu; break;
			case 210: cloudRegionCode = CloudRegionCode.ru; break;
			case 170: cloudRegionCode = CloudRegionCode.eu; break;
			case 130: cloudRegionCode = CloudRegionCode.kr; break;
			case 150: cloudRegionCode = CloudRegionCode.asia; break;
			case 220: cloudRegionCode = CloudRegionCode.asia; break;
			default: cloudRegionCode = CloudRegionCode.jp; break;
		}

		// Set before connecting so that a failed first attempt is retried by the callbacks.
		this.retryConnect = true;
		PhotonNetwork.ConnectToRegion(cloudRegionCode, "1.0");
		PhotonVoiceNetwork.Connect();
		// Not ready to talk until OnJoinedRoom reports true.
		VoiceChatManager.callOnReadyToTalk(false);
	}

	/// <summary>サーバーから切断する.</summary>
	public void DisconnectServer()
	{
		// Cleared before disconnecting, so OnDisconnectedFromPhoton does not start a new
		// connection.
		this.retryConnect = false;
		PhotonVoiceNetwork.Disconnect();
		PhotonNetwork.Disconnect();
		VoiceChatManager.callOnReadyToTalk(false);
	}

	/// <summary>ルームに入室する.</summary>
	/// <param name="type">ルームタイプ(VoiceChatManager.RoomType)</param>
	/// <param name="id">ルームの唯一IDとなる識別子</param>
	public void JoinRoom(RoomType type, string id)
	{
		this.CurrentRoomType = type;
		// Stored even when not yet connected; OnConnectedToMaster joins with these values later.
		this.CurrentRoomId = id;

		if (PhotonNetwork.connectedAndReady == false) return;

		RoomOptions options = new RoomOptions{ IsVisible = true, MaxPlayers = 0 };
		string roomName = null;
		// Example: RoomType.Party, server group 5 and id "abc" give "Party_5_abc", so the same id
		// on different server groups maps to separate rooms.
		roomName = string.Format("{0}_{1}_{2}", this.CurrentRoomType.ToString(), ServerInfo.currentServerInfo.serverGroupNo, this.CurrentRoomId);
		PhotonNetwork.JoinOrCreateRoom(roomName, options, TypedLobby.Default);
		VoiceChatManager.callOnReadyToTalk(false);
	}

	/// <summary>ルームのユーザーリストを更新する</summary>
	public void RefreshUserList()
	{
		// Works by mark and sweep. Every known view starts as false, the local view and every
		// present player are marked true, missing players get new speaker views, and views still
		// false are destroyed.
		CompactDictionary<int, bool> isLivedList = new CompactDictionary<int, bool>();

		foreach (var pair in this.photonViewList)
		{
			isLivedList.Add(pair.Key, false);
		}
		// Requires ownView, so this must run only after addOwnPhotonView.
		isLivedList[this.ownView.viewID] = true;

		foreach (var player in PhotonNetwork.otherPlayers)
		{
			// Same formula as addOwnPhotonView, giving the id the remote client gave its own view.
			int viewId = player.ID * PhotonNetwork.MAX_VIEW_IDS + 1;
			if (this.photonViewList.ContainsKey(viewId))
			{
				isLivedList[viewId] = true;
				continue;
			}


			GameObject obj = new GameObject(player.NickName);
			obj.transform.parent = this.transform;
			obj.transform.localPosition = Vector3.zero;
			PhotonView view = obj.AddComponent<PhotonView>();
			PhotonVoiceSpeaker speaker = obj.AddComponent<PhotonVoiceSpeaker>();
			obj.AddComponent<PhotonRPCDelegator>();

			view.viewID = viewId;
			// Registers the view so data arriving for this view id reaches it.
			PhotonNetwork.networkingPeer.RegisterPhotonView(view);
			isLivedList.Add(viewId, true);
			AudioSource source = speaker.GetComponent<AudioSource>();
			source.enabled = true;
			source.volume = savedVolume;
			this.photonViewList.Add(viewId, view);
		}

		foreach (var pair in isLivedList)
		{
			// Removing from photonViewList is allowed here because the loop iterates isLivedList.
			if (pair.Value == false)
			{
				PhotonView view = this.photonViewList[pair.Key];
				Destroy(view.gameObject);
				this.photonViewList.Remove(pair.Key);
			}
		}
		// Uses the default sendRpc true, so blacklist changes reach the other side.
		this.RefreshBlockUser();
	}

	/// <summary>
	/// ブロックリストに登録されているユーザーを除外するよう更新する
	/// また、ミュートしたユーザーをリストから除外する。
	/// </summary>
	public void RefreshBlockUser(bool sendRpc = true)
	{
		foreach (var view in this.photonViewList.Values)
		{
			AudioSource source = view.GetComponent<AudioSource>();
            int playerNo;
            // Views whose owner nickname does not parse skip both checks and get re-enabled below.
            if (int.TryParse(view.owner.NickName, out playerNo))
            {
                if (blockedUserList.Contains(playerNo))
                {
                    // A block received from the other side mutes that player silently, without
                    // sending an RPC.
                    source.enabled = false;
                    continue;
                }
                else
                {
                    if (BlackListManager.Contains(playerNo))
                    {
                        // Sends AddBlockUser only when the state changes from audible to muted,
                        // not on every refresh.
                        if (source.enabled)
                        {
                            if (sendRpc)
                            {
                                ownView.RPC("AddBlockUser", view.owner, NetManager.inst.mainPlayer.playerNo);
                            }
                            source.enabled = false;
                        }
                        continue;
                    }
                }
            }

            // Reached when the player is blocked neither way. A previously muted source is
            // re-enabled, and the other side is told to unblock us.
            if (source.enabled == false)
            {
                if (sendRpc)
                {
                    ownView.RPC("RemoveBlockUser", view.owner, NetManager.inst.mainPlayer.playerNo);
                }
                source.enabled = true;
            }
		}
	}

	/// <summary>現在参加中のルームから退出する.</summary>
	public void LeaveCurrentRoom()
	{
		if (PhotonNetwork.inRoom == false) return;

		// Views are cleared locally right after the leave request is sent.
		PhotonNetwork.LeaveRoom(true);
		this.clearPhotonView();
		// Nulled so OnConnectedToMaster and the join-failure callbacks stop rejoining.
		this.CurrentRoomId = null;
		callOnReadyToTalk(false);
	}

	/// <summary>ボリュームを設定する.</summary>
	public void SetVolume(float volume)
	{
		foreach (var view in this.photonViewList.Values)
		{
			// The local view has only a recorder, so it gets no volume.
			if (view == this.ownView) continue;
			AudioSource source = view.GetComponent<AudioSource>();
			source.volume = volume;
		}
		this.savedVolume = volume;
	}
}
