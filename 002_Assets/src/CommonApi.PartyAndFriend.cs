//CommonApi.PartyAndFriend.cs
using UnityEngine;
using System.Collections;
using System;

public partial class CommonApi : CommonUtil
{
	//----------------------------------------------------------------
	//InitAssetBundleManagerStart
	public static Coroutine
	InitAssetBundleManagerStart(Action<string> dst, string url)
	{
		// Searches the scene for an existing AssetBundleManager first, so repeated calls reuse one
		// manager and a new one is built only when none is found.
		AssetBundleManager mane = CommonUtilBase.FindUnityComponent<AssetBundleManager>();
		if (mane == null) {
			// The manager is created as a component on a new GameObject, and DontDestroyOnLoad
			// keeps it alive across scene loads. A later call therefore finds it again at the
			// search above.
			GameObject obj = new GameObject("AssetBundleManager", new Type[] {typeof(AssetBundleManager)});
			mane = obj.GetComponent<AssetBundleManager>();
			UnityEngine.Object.DontDestroyOnLoad(mane);
		}
		// The url is used as a plain prefix with no separator added, so it must already end with
		// one. For example, "base/" gives "base/CommonAssetBundle.bytes". The bare url and
		// "RevisionInfo.csv" are also passed separately to initStart.
		return mane.initStart(dst, url + "CommonAssetBundle.bytes", url, "RevisionInfo.csv");
	}

	//----------------------------------------------------------------
	//InitGameSystem
	public static void
	InitGameSystemTask()
	{
		// There is no check for an existing instance, so each call adds another persistent object
		// named "InitGameSystem". The name must stay the same as the one GetInitGameSystemTask
		// searches for.
		GameObject obj = new GameObject("InitGameSystem", new System.Type[] {typeof(InitGameSystem)});
		InitGameSystem mane = obj.GetComponent<InitGameSystem>();
		UnityEngine.Object.DontDestroyOnLoad(mane);
	}
	public static InitGameSystem
	GetInitGameSystemTask()
	{
		//InitGameSystemタスクを取得する
		var g_object = GameObject.Find("InitGameSystem");
		// Stays null when no object of that name exists, for example before InitGameSystemTask has
		// run. It is also null when the found object has no InitGameSystem component.
		InitGameSystem init_game = null;
		if (g_object != null)
		{
			init_game = g_object.GetComponent<InitGameSystem>();
		}
		return init_game;
	}

	//----------------------------------------------------------------
	public static GameObject
	CreateDebugMenu()
	{
		// Builds the debug menu from its UI prefab and attaches SimpleDebugControl to the returned
		// root, so the caller gets a ready menu.
		var ui_root = CommonApiBase.CreateUi("UI Root (2D)", "ui/SimpleDebugMenu");
		ui_root.AddComponent<SimpleDebugControl>();
		return ui_root;
	}

	//----------------------------------------------------------------
	public static GameObject ComminicationUiStart(FieldPlayer player)
	{
		// Forwards the player's number, name and seat to the overload that chooses which menu
		// prefab to use.
		return ComminicationUiStart(player.playerNo, player.playerName, player.SeatId);
	}

	//----------------------------------------------------------------
	public static GameObject ComminicationUiStart(int no ,string name, SeatNo seatId)
	{
		GameObject obj;
		// A NetManager must be present, because the result of the lookup is dereferenced without a
		// check. Matching the main player's number selects the self menu, and any other number
		// selects the menu for another player.
		if(no == CommonUtilBase.FindUnityComponent<NetManager>().mainPlayer.playerNo)
		{
			obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/SelfComminicationMenu");
		}
		else
		{
			obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/ComminicationMenu");
		}
		// Both prefabs must carry ComminicationMenuControl. The target name, seat and number are
		// filled in after the UI is created.
		obj.GetComponent<ComminicationMenuControl>().targetPcName = name;
		obj.GetComponent<ComminicationMenuControl>().targetPcSeatId = seatId;
		obj.GetComponent<ComminicationMenuControl>().targetPcPlayerNo= no;
		return obj;
	}

	//----------------------------------------------------------------
	public static GameObject PartyComminicationUiStart(int no, string name, SeatNo seatId)
	{
		GameObject obj;
		// Unlike ComminicationUiStart, no check against the main player is made: the party menu
		// prefab is always used.
		obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/Party/PartyComminicationMenu");
		obj.GetComponent<ComminicationMenuControl>().targetPcName = name;
		obj.GetComponent<ComminicationMenuControl>().targetPcSeatId = seatId;
		obj.GetComponent<ComminicationMenuControl>().targetPcPlayerNo = no;
		return obj;
	}

	//----------------------------------------------------------------
	public static Coroutine PartyApplicateStart(PartyAcceptInfo info)
	{
		// Runs PartyApplicateTask as a coroutine and returns its handle, so callers can yield
		// until the whole apply flow ends.
		return StartCoroutine(PartyApplicateTask(info));
	}

	//----------------------------------------------------------------
	public static IEnumerator PartyApplicateTask(PartyAcceptInfo info)
	{
		NetManager netMane = (NetManager)UnityEngine.Object.FindObjectOfType(typeof(NetManager));

		// Starts false and is set only through the dialog callback. Anything other than an
		// explicit yes therefore ends the task without sending anything.
		bool yes = false;

		// The dialog body is built from the recruit info. For example, comment "Hunt", amount 4,
		// minLv 10 and maxLv 20 give "Hunt", a blank line, then 募集人数：4 and 制限LV：10～20.
		yield return CommonApiBase.YesNoDialogStart((obj) => { yes = obj; },
												"パーティメンバー応募確認",
												string.Format("{0}\n\n募集人数：{1}\n制限LV：{2}～{3}",
												info.comment,
												info.amount,
												info.minLv,
												info.maxLv
												));
		if (!yes)
		{
			yield break;
		}

		// Only the exact empty string skips the prompt. A null password is not equal to
		// string.Empty, so it also enters this branch.
		if (info.password != string.Empty)
		{
			bool pass_ok = false;
			yield return CommonApiBase.InputTextStart((obj) =>
			{
				// The typed text is compared to the stored password as an exact, case-sensitive
				// string match.
				pass_ok = (obj == info.password);
			},
				"パスワードを入力してください",
				string.Empty
				);
			// On a mismatch the task shows an error and stops before any request is sent to the
			// server.
			if (!pass_ok)
			{
				yield return CommonApiBase.MessageBoxStart("パスワードが違います");
				yield break;
			}

		}

		//結果取得
		int err_code = 0;
		// The request carries info.password, the stored value, not the typed text. An err_code
		// left at 0 counts as success in the check below.
		yield return netMane.ExchangePacket<PartyTakeupResponse>(
			(obj) => 
			{
				err_code = obj.result;
			},
			new PartyTakeupRequest(info.seatNo, info.password)
			);

		//応募されました的な
		PartyManager partyMane = CommonUtilBase.FindUnityComponent<PartyManager>();
		// The party manager is notified whatever the server result was, and this happens before
		// either result message is shown.
		partyMane.notifyPartyInfoUpdate();

		// A nonzero code is appended to the failure text. For example, a code of 3 ends the
		// message with ":3".
		if (err_code == 0)
		{
			yield return CommonApiBase.MessageBoxStart("パーティに参加できました");
		}
		else
		{
			yield return CommonApiBase.MessageBoxStart("パーティに参加できませんでした:" + err_code);
		}
	}

	//----------------------------------------------------------------
	public static IEnumerator PartyRejectTask(int tgt_playerNo, string tgt_name)
	{
		// Choosing the main player's own number asks to leave the party; any other number asks to
		// remove that member by name. Both answers lead to the same expel request below.
		bool ok = false;
		if (tgt_playerNo == CommonUtilBase.FindUnityComponent<NetManager>().mainPlayer.playerNo)
		{
			yield return CommonApiBase.YesNoDialogStart((obj) => { ok = obj; }, "パーティを脱退します。\nよろしいですか？");
		}
		else
		{
			yield return CommonApiBase.YesNoDialogStart((obj) => { ok = obj; }, string.Format("{0}さんをパーティから強制脱退します。\nよろしいですか？", tgt_name));
		}
		// When the dialog is declined, nothing is sent.
		if(ok )
		{
			//パケット制作
			var packet = new PartyExpelRequest(tgt_playerNo);

			//パケット送信
			CommonUtilBase.FindUnityComponent<NetManager>().SendPacket(packet, true);
		}
	}

	//----------------------------------------------------------------
	public static void ChatSay(ChatType type, string text, int stampNo = 0)
	{
		// Prefers the static NetManager.inst and falls back to a scene search only when it is
		// null.
		NetManager mane = NetManager.inst ?? CommonUtilBase.FindUnityComponent<NetManager>();

		// Every message is sent with this fixed single-space target name.
		string targetName = " ";
		// The text is passed through NGUITools.StripSymbols before the empty check. A message that
		// is empty after stripping is therefore not sent.
		text = NGUITools.StripSymbols(text, "*");

		// The packet goes out only while logged in and with non-empty text. The send sound below
		// plays in every case, even when nothing is sent.
		if (mane.isLogin && text != string.Empty)
		{
			mane.SendPacket(new ChatRequestPacket(targetName, text, (sbyte)type , stampNo), true);
		}
		UISoundManager.PlaySound(UISoundManager.SoundType.SendChat);
	}
	/// <summary>
	/// Same flow as the overload above, but the packet also carries a target character number.
	/// </summary>
	public static void ChatSay(int targetCharacterNo, ChatType type, string text, int stampNo = 0)
	{
		NetManager mane = NetManager.inst ?? CommonUtilBase.FindUnityComponent<NetManager>();

		string targetName = " ";
		text = NGUITools.StripSymbols(text, "*");

		if (mane.isLogin && text != string.Empty)
		{
			mane.SendPacket(new ChatRequestPacket(targetCharacterNo, targetName, text, (sbyte)type , stampNo), true);
		}
		UISoundManager.PlaySound(UISoundManager.SoundType.SendChat);
	}


	//----------------------------------------------------------------
	public static Coroutine
	MakePlayerStart(
		Action<ChrAddResponsePacket> act,
		string name,
		int sexNo,
		int faceNo,
		int hairType,
		int hairColorNo,
		int bodyColorNo,
		int jobNo,
		int setNo
			)
	{
		// Forwards all nine values, including setNo, to MakePlayerTask.
		return StartCoroutine(MakePlayerTask(act, name, sexNo, faceNo, hairType, hairColorNo, bodyColorNo, jobNo, setNo));
	}
	//2.4.1でセット引数削除のためドベタ後方互換
	public static Coroutine
	MakePlayerStart(
		Action<ChrAddResponsePacket> act,
		string name,
		int sexNo,
		int faceNo,
		int hairType,
		int hairColorNo,
		int bodyColorNo,
		int jobNo
			)
	{
		// The overload without a set number sends setNo as 0.
		return StartCoroutine(MakePlayerTask(act, name, sexNo, faceNo, hairType, hairColorNo, bodyColorNo, jobNo, 0));
	}

	static IEnumerator
	MakePlayerTask(
		Action<ChrAddResponsePacket> act,
		string name,
		int sexNo,
		int faceNo,
		int hairType,
		int hairColorNo,
		int bodyColorNo,
		int jobNo,
		int setNo
			)
	{
		NetManager netMane = (NetManager)Component.FindObjectOfType(typeof(NetManager));
		// The login state is recorded before StartAuth. EndAuth below is then called only when
		// this task opened the session, so a caller who was already logged in stays logged in.
		bool logined = netMane.isLogin;

		yield return netMane.StartAuth();

		// Starts null and is passed to act as it stands, so act receives null if the exchange
		// callback did not assign it.
		ChrAddResponsePacket response = null;
		yield return netMane.ExchangePacket<ChrAddResponsePacket>((obj) => { response = obj; },
			new ChrAddRequestPacket(name , sexNo, hairType, hairColorNo, bodyColorNo, jobNo, faceNo, setNo));

		if (!logined)
		{
			netMane.EndAuth();
		}
		// act runs only after the session has been closed, when that applies.
		act(response);
	}

	//----------------------------------------------------------------
	public static Coroutine
	DeletePlayerStart(Action<PacketResult> act, int playerNo)
	{
		return StartCoroutine(DeletePlayerTask(act, playerNo));
	}

	static IEnumerator
	DeletePlayerTask(Action<PacketResult> act, int playerNo)
	{
		NetManager netMane = (NetManager)Component.FindObjectOfType(typeof(NetManager));
		bool logined = netMane.isLogin;

		yield return netMane.StartAuth();

		PacketResult res = PacketResult.PACKET_RES_OK;
		// The result starts as PACKET_RES_OK, so act receives OK unless the response callback
		// overwrites it. This exchange passes the extra arguments 15f and 3, which the other
		// exchanges in this class omit.
		yield return netMane.ExchangePacket<CharaDelResponse>((obj) => { res = obj.result; }, new CharaDelRequest(playerNo) , 15f, 3 );

		if (!logined)
		{
			netMane.EndAuth();
		}
		act(res);
	}



	//------------------------------------------------------------------
    public static void InitTrapCollision(AttackCollisionManager mane , TrapInfo[] trapInfoS )
    {
        //GC回避！
        mane.atkColGroupList.Clear();
        // The manager's whole group list was cleared above, so after this loop it holds exactly
        // the groups built from trapInfoS. An empty array leaves it empty.
        for (int i = 0; i < trapInfoS.Length; i++)
        {
            TrapInfo trapInfo = trapInfoS[i];

            // Each trap builds its collisions with its trap_uid as trap_id, no owner player and no
            // target. The trap position counts as a selected target, and speed is 1. The
            // skill-type guard in the overload further down needs that uid to be nonzero.
            SkillElement skill = GlobalResources.instance.skillData.find(trapInfo.skill_id);
            GenerateSkillAttackCollisions(mane , trapInfo.trap_uid, trapInfo.owner_teamType,
                                            trapInfo.owner_seatId, null, skill,
                                            trapInfo.invokeStartTime, null, true ,
                                            trapInfo.position , 1.0f);
        }
    }
    
    //------------------------------------------------------------------
    public static void GenerateSkillAttackCollisions(FieldPlayerController owner, SkillElement skill,
        float invokeStartTime, FieldPlayer targetPlayer, 
        bool tgtPosSelected, Vector3 selectedPosition , float speed,
		SkillAdjustStatus? skill_adjust , Vector3? Direction = null)
    {
        // The player overload uses trap_id 0 and takes team and seat from the owner's fieldPlayer.
        // It passes no start position or angles.
        GenerateSkillAttackCollisions(owner.attackCollisionManager, 
            0, owner.fieldPlayer.teamType, owner.fieldPlayer.SeatId, owner.fieldPlayer,
            skill, invokeStartTime, targetPlayer, 
            tgtPosSelected, selectedPosition, speed, null,null, skill_adjust, Direction);
    }

	//----------------------------------------------------------------
	public static void GenerateSkillAttackCollisions(AttackCollisionManager mane, int trap_id, GameConstants.TeamType owner_teamType, SeatNo owner_seatId, FieldPlayer owner_opt, SkillElement skill, float invokeStartTime, FieldPlayer targetPlayer, bool tgtPosSelected, Vector3 selectedPosition, float speed = 1.0f)
	{
		// Leaves start position, start angles, skill adjustment and direction unset by passing
		// null for each.
		GenerateSkillAttackCollisions(mane, trap_id, owner_teamType, owner_seatId, owner_opt, skill, invokeStartTime, targetPlayer, tgtPosSelected, selectedPosition, speed, null, null , null , null);
	}
	public static void GenerateSkillAttackCollisions(AttackCollisionManager mane, int trap_id, GameConstants.TeamType owner_teamType, SeatNo owner_seatId, FieldPlayer owner_opt ,
													SkillElement skill, float invokeStartTime, FieldPlayer targetPlayer, bool tgtPosSelected, Vector3 selectedPosition , float speed,
													Vector3? startOwnerPos , Vector3? startOwnerAngles , SkillAdjustStatus? skill_adjust = null , Vector3? Direction = null)
    {
        GlobalResources res = GlobalResources.instance;

        // A skill of type 5 produces no collisions unless a nonzero trap id is given.
        if (skill.skill_type == 5)
        {
            //TRAPで通常スキル(当たり判定instance化がおかしくなる)
            if (trap_id == 0)
            {
                return;
            }
        }
        
        // Scans exactly ten slots of hit_group_no, so that array needs at least ten entries. A
        // slot of 0 or less is skipped. For example, {3, 0, 7, 0, …} builds two group instances.
        for (int i = 0; i < 10; ++i)
        {
            int atkGroup = skill.hit_group_no[i];
            if (atkGroup > 0)
            {
                // Each group element names a hit_area_no, which is resolved to its collision
                // element. atkColGroup and atkColS are parallel arrays that share the same index.
                AttackCollisionGroupElement[] atkColGroup = res.attackCollisionGroupData.find(atkGroup);
                AttackCollisionElement[] atkColS = new AttackCollisionElement[atkColGroup.Length];
                for (int j = 0; j < atkColGroup.Length; ++j)
                {
                    int atkColI = atkColGroup[j].hit_area_no;
                    atkColS[j] = res.attackCollisionData.find(atkColI);
                }
                // Every instance shares the static NetManager, FieldPlayerManager and
                // EffectManager instances, alongside the owner, target and timing values passed
                // in.
                AttackCollisionGroupInstance atkColGroupInst 
                    = AttackCollisionGroupInstance.Create(trap_id, skill,
                                                          atkColGroup,
                                                          atkColS,
                                                          invokeStartTime,
                                                          owner_teamType,
                                                          owner_seatId,
														  owner_opt,
                                                          targetPlayer,
                                                          selectedPosition,
                                                          tgtPosSelected,
                                                          NetManager.inst,
                                                          FieldPlayerManager.inst,
                                                          EffectManager.inst ,
                                                          speed,
														  startOwnerPos , startOwnerAngles,
														  skill_adjust , Direction );

                // One group instance is added to the manager for each positive slot.
                mane.AddAttackCollisionGroup(atkColGroupInst);
            }
        }
    }


    //------------------------------------------------------------------
    public static void DoHitEvent(SkillElement skill, AttackCollisionElement atkCol,
                                    FieldPlayerController hitTgt, Vector3 targetLandPos)
    {
    }

    //------------------------------------------------------------------
	/// <summary>
	/// 買う
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="item_id"></param>
	/// <param name="amount"></param>
	/// <returns></returns>
	public static Coroutine BuyItemStart(Action<ServerApiResult> dst, int item_id, int amount)
    {
        // The caller receives only the result field of the response.
        return NetManager.inst.ExchangePacket<BuyResponsePacket>(
            (packet) =>
            {
                dst(packet.result);
            },
            new BuyRequestPacket(item_id, amount));
    }

    //------------------------------------------------------------------
	/// <summary>
	/// 売る
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="item_uid"></param>
	/// <param name="amount"></param>
	/// <returns></returns>
	public static Coroutine SelItemStart(Action<ServerApiResult> dst, long item_uid, int amount)
    {
        // As with buying, only the result field is passed to dst.
        return NetManager.inst.ExchangePacket<SelResponsePacket>(
            (packet) =>
            {
                dst(packet.result);
            },
            new SelRequestPacket(item_uid, amount));
    }

    //----------------------------------------------------------------
	/// <summary>
	/// 複数のアイテムを売る
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="item_uids"></param>
	/// <param name="amounts"></param>
	/// <returns></returns>
	public static Coroutine SelSomeItemsStart(Action<SellSomeItemsResponsePacket> dst, long[] item_uids, int[] amounts )
	{
		// Unlike single-item selling, dst receives the whole response packet. item_uids and
		// amounts are handed to the request together.
		return NetManager.inst.ExchangePacket<SellSomeItemsResponsePacket>(
			(packet) =>
			{
				dst(packet);
			},
			new SellSomeItemsRequestPacket(item_uids, amounts));
	}
	/// <summary>
	/// Same exchange, but the request is built from a list of uid and amount pairs.
	/// </summary>
	public static Coroutine SelSomeItemsStart(Action<SellSomeItemsResponsePacket> dst, System.Collections.Generic.List<ItemUidAndAmount> itemDatas)
	{
		return NetManager.inst.ExchangePacket<SellSomeItemsResponsePacket>(
			(packet) =>
			{
				dst(packet);
			},
			new SellSomeItemsRequestPacket(itemDatas ));
	}

	//---------------------------------
	// お金変更（デバッグ用）
	public static void
	CheatChangeMoney(int x)
	{
		// Sends the debug command "cheatMoney" with x as its argument.
		GameCommandApi.RequestDebugCommand("cheatMoney", x);
	}

    public static void
	CheatGetItem(int item_id, int amount)
	{
		// Sends the debug command "cheatItem" with the item id and amount.
		GameCommandApi.RequestDebugCommand("cheatItem", item_id , amount );
	}

	//------------------------------------------------------------------
	/// <summary>
	/// キーインサーバから狩り場系の起動時間に関する統計をとるためのAPI
	/// </summary>
	/// <param name="dst"></param>
	/// <param name="kpi_type"></param>
	/// <param name="connectTo"></param>
	/// <returns></returns>
	public static IEnumerator KpiCallTask(Action<bool> dst, KpiEventRequest.KpiType kpi_type, HostAndPort? connectTo)
	{
		// Stays false unless the auth callback reports a value.
		bool gmFlag = false;

		// With a host given, auth uses a one-element host array; without one, it passes null for
		// the host list.
		if (connectTo.HasValue)
		{
			yield return NetManager.inst.StartAuth(
				(temp_result, temp_gmFlag) =>
				{
					gmFlag = temp_gmFlag;
				}, new HostAndPort[] { connectTo.Value }, true
			);
		}
		else
		{
			yield return NetManager.inst.StartAuth(
				(temp_result, temp_gmFlag) =>
				{
					gmFlag = temp_gmFlag;
				}, null, true
			);
		}

		// The response is ignored. The task continues once the exchange finishes and passes 5.0f
		// as an extra argument.
		yield return NetManager.inst.ExchangePacket<KpiEventRespons>(
			(packet) => { },
			new KpiEventRequest(kpi_type), 5.0f
		);

		// EndAuth is called unconditionally here, with no check of the earlier login state like
		// the one in MakePlayerTask.
		NetManager.inst.EndAuth();

		// dst receives only the flag from auth; the outcome of the KPI exchange is not reported.
		dst(gmFlag);
	}

	public static IEnumerator KpiCallTask(KpiEventRequest.KpiType kpi_type)
	{
		// Same sequence without a callback: auth is started with null for both the callback and
		// the host list.
		yield return NetManager.inst.StartAuth(
			null, null, true
		);

		yield return NetManager.inst.ExchangePacket<KpiEventRespons>(
			(packet) => { },
			new KpiEventRequest(kpi_type), 5.0f
		);

		NetManager.inst.EndAuth();
	}

	public static IEnumerator KpiCallTaskNoAuth(KpiEventRequest.KpiType kpi_type)
	{
		// Sends on the connection as it stands, with no StartAuth or EndAuth around the exchange.
		yield return NetManager.inst.ExchangePacket<KpiEventRespons>(
			(packet) => { },
			new KpiEventRequest(kpi_type), 5.0f
		);
	}

	//------------------------------------------------------------------
	static public Coroutine SetPartyInfoStart(Action<ServerApiResult> dst, bool isShareExp, bool isLevelSync = false)
	{
		// isLevelSync defaults to false when omitted, so a call passing only isShareExp also turns
		// level sync off.
		return NetManager.inst.ExchangePacket<SetPartySettingRespons>(
			(obj) =>
			{
				dst(obj.result);
			}, new SetPartySettingRequest(isShareExp, isLevelSync));
	}

	static public Coroutine GetPartyInfoStart(Action<ServerApiResult, bool, bool> dst)
	{
		return NetManager.inst.ExchangePacket<GetPartySettingRespons>(
			(obj) =>
			{
				// Forwards the result together with both settings flags.
				dst(obj.Result, obj.IsShareExp, obj.IsLevelSync);
			}, new GetPartySettingRequest());
	}

	//------------------------------------------------------------------
	//フレンド申請をする	トラップあり
	static public Coroutine
	AskApplicationFriend(Action<ServerApiResult, bool> dst, int charactor_no, string message)
	{
		// The third argument is a predicate that matches packets whose charactor_no equals the
		// character asked about. dst receives both result and userResult.
		return NetManager.inst.ExchangePacketWithTrap<FriendAskRespons>(
			(obj) =>
			{
				dst(obj.result, obj.userResult);
			},
			new FrinedAskRequest(charactor_no, message),
			(obj) =>
			{
				return (obj.charactor_no == charactor_no);
			}
			);
	}

	//---
	//フレンド申請を許可する
	static public Coroutine
	AnswerApplicationFriend(Action<ServerApiResult> dst, int charactor_no, bool answer)
	{
		return NetManager.inst.ExchangePacket<FriendAnswerRespons>(
			(obj) =>
			{
				// Passes only the result of the answer back to the caller.
				dst(obj.result);
			},
			new FrinedAnswerRequest(charactor_no, answer)
			);
	}

	//---
	//フレンド解除
	static public Coroutine
	DelFriend(Action<ServerApiResult> dst, int charactor_no)
	{
		return NetManager.inst.ExchangePacket<FriendDelRespons>(
			(obj) =>
			{
				dst(obj.result);
			},
			new FrinedDelRequest(charactor_no)
			);
	}

	//---
	//フレンドリスト取得
	static public Coroutine
	ListingFriend(Action<FriendInfo[]> dst, bool request_login)
	{
		return NetManager.inst.ExchangePacket<FriendInfoResponsePacket>(
			(obj) =>
			{
				// dst receives the response's infoS array as it stands.
				dst(obj.infoS);
			},
			new FriendInfoRequestPacket(request_login)
			);
	}

	//---
	//フレンド関連のプロンプト受信
	static public void
	ObserveFriendPromptStart(Action<FriendPromptRespons> dst)
	{
		// Each call adds a new anonymous handler that cannot be removed with -=. Calling it twice
		// delivers every friend prompt twice.
		NetManager.inst.packetRecieveEvent += (paketType, packet) =>
		{
			if (packet is FriendPromptRespons)
			{
				dst((FriendPromptRespons)packet);
			}
		};
	}
	//------------------------------------------------------------------


	//------------------------------------------------------------------
	//パーティ	トラップあり
	static public Coroutine
	AskPartyInviteStart(Action<ServerApiResult, bool> dst, int charactor_no, string message)
	{
		// Same pattern as the friend request: the predicate matches packets carrying the invited
		// character's number.
		return NetManager.inst.ExchangePacketWithTrap<PartyInviteAskRespons>(
			(obj) =>
			{
				dst(obj.result, obj.userResult);
			},
			new PartyInviteAskRequest(charactor_no, message),
			(obj) =>
			{
				return (obj.charactor_no == charactor_no);
			}
			);
	}

	//---
	static public Coroutine
	AnswerPartyInviteStart(Action<ServerApiResult> dst, int charactor_no, bool answer)
	{
		return NetManager.inst.ExchangePacket<PartyInviteAnswerRespons>(
			(obj) =>
			{
				dst(obj.result);
			},
			new PartyInviteAnswerRequest(charactor_no, answer)
			);
	}
	//---
	static public void
	ObservePartyInvitePromptStart(Action<PartyInvitePromptRespons> dst)
	{
		// Like the friend observer, every call adds one more handler for party invite prompts.
		NetManager.inst.packetRecieveEvent += (paketType, packet) =>
		{
			if (packet is PartyInvitePromptRespons)
			{
				dst((PartyInvitePromptRespons)packet);
			}
		};
	}

	//---
	//パーティメンバーリストの取得
	static public Coroutine
	GetPartyMemberListStart(Action<PartyMemberInfo[], PartyMemberInfo> dst, bool request_login)
	{
		// The three overloads differ only in their callback. Later ones add whether party_type
		// equals 1 and the party_id. For example, party_type 2 gives false.
		return NetManager.inst.ExchangePacket<PartyInfoResponse>(
			(obj) =>
			{
				dst(obj.memberInfoS, obj.leaderInfo);
			},
			new PartyInfoRequest(request_login));
	}
	static public Coroutine
	GetPartyMemberListStart(Action<PartyMemberInfo[], PartyMemberInfo, bool> dst, bool request_login)
	{
		return NetManager.inst.ExchangePacket<PartyInfoResponse>(
			(obj) =>
			{
				dst(obj.memberInfoS, obj.leaderInfo, obj.party_type == 1);
			},
			new PartyInfoRequest(request_login));
	}
	static public Coroutine
	GetPartyMemberListStart(Action<PartyMemberInfo[], PartyMemberInfo, bool, long> dst, bool request_login)
	{
		return NetManager.inst.ExchangePacket<PartyInfoResponse>(
			(obj) =>
			{
				dst(obj.memberInfoS, obj.leaderInfo, obj.party_type == 1, obj.party_id);
			},
			new PartyInfoRequest(request_login));
	}
	static public Coroutine
	GetPartyMemberInfoFromPartyNo(Action<ServerApiResult, System.Collections.Generic.List<PartyInfoFromPartyNoResponse.MemberInfo>> dst, long party_no)
	{
		// Looks members up by party number and returns the result together with the member list.
		return NetManager.inst.ExchangePacket<PartyInfoFromPartyNoResponse>(
			(obj) =>
			{
				dst(obj.Result, obj.MemberInfos);
			},
			new PartyGetInfoFromPartyNoRequest(party_no)
		);
	}

	//---
	static public Coroutine
	GetPartyLevelSyncInfo(Action<ServerApiResult, bool> dst, long party_no)
	{
		// This overload takes a long party number. Because an int argument selects the character
		// overload below, a literal must be written as 5L to query a party.
		return NetManager.inst.ExchangePacket<PartyLevelSyncInfoResponse>(
			(obj) =>
			{
				dst(obj.Result, obj.IsStatusCorrect);
			},
			new PartyGetLevelSyncInfoRequest(party_no)
		);
	}
	//---
	static public Coroutine
	GetPartyLevelSyncInfo(Action<ServerApiResult, bool> dst, int target_character_no)
	{
		// Chosen for int arguments; it queries by target character rather than by party.
		return NetManager.inst.ExchangePacket<PartyLevelSyncInfoCharaResponse>(
			(obj) =>
			{
				dst(obj.Result, obj.IsStatusCorrect);
			},
			new PartyGetLevelSyncInfoCharaRequest(target_character_no)
		);
	}

	//---
	static public Coroutine
	GetPartyAcceptInfoByCharacter(Action<PartyInfoByCharacterResponse> dst, int characterNumber)
	{
		// dst receives the whole response packet.
		return NetManager.inst.ExchangePacket<PartyInfoByCharacterResponse>(
			(obj) =>
			{
				dst(obj);
			},
			new PartyInfoByCharacterRequest(characterNumber)
		);
	}


	//------------------------------------------------------------------
	static public Coroutine BuildupItemStart(Action<ServerApiResult, int> dst, long item_uid, long cost_item_uid, long bonus_item_uid)
	{
		// cost_item_uid and bonus_item_uid are sent as given, and the result comes back with the
		// new buildup value.
		return NetManager.inst.ExchangePacket<ItemBuildupRespons>(
			(obj) =>
			{
				dst(obj.result, obj.buildup_value);
			}, new ItemBuildupRequest(item_uid, cost_item_uid, bonus_item_uid));
	}
	static public Coroutine BuildupItemStart(Action<ServerApiResult, int> dst, long item_uid)
	{
		// Sends 0 for both the cost uid and the bonus uid.
		return BuildupItemStart(dst, item_uid, 0, 0);
	}

	//---
	static public Coroutine BuildupItem2Start(Action<ServerApiResult, int, ItemBuildup2Respons.SUCCESS_CODE> dst, long item_uid, long[] cost_item_uidS, int[] cost_amountS)
	{
		// Adds a success code to the callback, and takes parallel arrays of cost uids and amounts.
		return NetManager.inst.ExchangePacket<ItemBuildup2Respons>(
			(obj) =>
			{
				dst(obj.result, obj.buildup_value, obj.success_code);
			}, new ItemBuildup2Request(item_uid, cost_item_uidS, cost_amountS));
	}
	//---


	//-------------------
	//魔力成分を使わない
	static public Coroutine
		CreationStart(Action<CreationResponsePacket> dst, int recipe_no, long[] cost_item_uidS, int[] rewrite_items)
	{
		// Uses Npc mode, an empty special-cost array and ignore_lock false.
		return NetManager.inst.ExchangePacket<CreationResponsePacket>(
			(obj) =>
			{
				dst(obj);
			},
			new CreatinRequest(CreatinRequest.CreationMode.Npc, recipe_no, cost_item_uidS, new MinimumItemInfo[0], false, rewrite_items)
		);
	}

	//-------------------
	//まとめて作成
	static public Coroutine
		CreationStart(Action<CreationListResponsePacket> dst, CreatinListRequest repuest)
	{
		// The caller builds the list request, which is sent unchanged.
		return NetManager.inst.ExchangePacket<CreationListResponsePacket>(
			(obj) =>
			{
				dst(obj);
			},
			repuest
		);
	}

	//-------------------
	//魔力成分を使わないpbpkのようなやつ
	static public Coroutine
		CreationStart(Action<CreationResponsePacket> dst, bool npc_mode, int recipe_no, long[] cost_item_uidS)
	{
		// npc_mode picks Npc or Player mode. rewrite_items is sent as an empty array.
		return NetManager.inst.ExchangePacket<CreationResponsePacket>(
			(obj) =>
			{
				dst(obj);
			},
			new CreatinRequest(npc_mode ? CreatinRequest.CreationMode.Npc : CreatinRequest.CreationMode.Player, recipe_no, cost_item_uidS, new MinimumItemInfo[0], false, new int[0])
		);
	}

	//---
	static public Coroutine
		CreationStart(Action<CreationResponsePacket> dst, CreatinRequest.CreationMode mode, int recipe_no, long[] cost_item_uidS, int[] rewrite_items)
	{
		// Takes an explicit mode with no special costs and ignore_lock false.
		return NetManager.inst.ExchangePacket<CreationResponsePacket>(
			(obj) =>
			{
				dst(obj);
			},
			new CreatinRequest(mode, recipe_no, cost_item_uidS, new MinimumItemInfo[0], false, rewrite_items)
		);
	}
	//---
	static public Coroutine
		CreationStart(Action<CreationResponsePacket> dst, CreatinRequest.CreationMode mode, int recipe_no, long[] cost_item_uidS, MinimumItemInfo[] spc_cost_itemS, int[] rewrite_items)
	{
		// Adds special cost items; ignore_lock is still false.
		return NetManager.inst.ExchangePacket<CreationResponsePacket>(
			(obj) =>
			{
				dst(obj);
			},
			new CreatinRequest(mode, recipe_no, cost_item_uidS, spc_cost_itemS, false, rewrite_items)
		);
	}
	//---
	static public Coroutine
		CreationStart(Action<CreationResponsePacket> dst, CreatinRequest.CreationMode mode, int recipe_no, long[] cost_item_uidS, MinimumItemInfo[] spc_cost_itemS, bool ignore_lock, int[] rewrite_items)
	{
		// The fullest form, where every request field comes from the caller.
		return NetManager.inst.ExchangePacket<CreationResponsePacket>(
			(obj) =>
			{
				dst(obj);
			},
			new CreatinRequest(mode, recipe_no, cost_item_uidS, spc_cost_itemS, ignore_lock, rewrite_items)
		);
	}


	//---
	static public Coroutine
		MakeGuildStart(Action<ServerApiResult> dst, string name , int cost_money )
	{
		// Sends the name and cost, and returns only the result to the caller.
		return NetManager.inst.ExchangePacket<GuildCreateRespons>(
			(obj) =>
			{
				dst(obj.result);
			},
			new GuildCreateRequest( name , cost_money )
		);
	}
}
