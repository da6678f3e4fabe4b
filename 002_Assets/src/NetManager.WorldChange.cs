using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BattleMode;
using InstallationWeapon;
#if UNITY_EDITOR
using UnityEditor;
#endif

public partial class NetManager : UnityEngine.MonoBehaviour
{
    [Serializable]
    private struct CharaInfoRequest
    {
        [SerializeField]
        public SeatNo seatId;
        [SerializeField]
        public float waitEndTime;
        [SerializeField]
        public Vector3 position;
        [SerializeField]
        public NetManager.CharaInfoPlayerType playerType;
        [SerializeField]
        public bool ignore_range;
        [SerializeField]
        public Vector3? chrInfoReqRot;
        [SerializeField]
        public bool forcePrefer;
        public CharaInfoRequest(SeatNo seatId, float waitEndTime,
            Vector3 position, NetManager.CharaInfoPlayerType playerType,
            bool ignoreRange,
            Vector3? rotation,
            bool forcePrefer)
        {
            this.seatId = seatId;
            this.waitEndTime = waitEndTime;
            this.position = position;
            this.playerType = playerType;
            this.ignore_range = ignoreRange;
            this.chrInfoReqRot = rotation;
            this.forcePrefer = forcePrefer;
        }
        public bool isFinishWaitTime { get { return waitEndTime < Time.time; } }
    }

    [Serializable]
    private struct ChrInfoRetryWait
    {
        public SeatNo seatId;
        public float waitEndTime;
        public bool forcePrefer;
        public ChrInfoRetryWait(SeatNo seatId, float waitEndTime, bool forcePrefer)
        {
            this.seatId = seatId;
            this.waitEndTime = waitEndTime;
            this.forcePrefer = forcePrefer;
        }
        public bool isFinishWaitTime { get { return waitEndTime < Time.time; } }
    }

    private struct ReceivePacketInfo
    {
        public PacketType type;
        public ResponsePacket packet;
        public ReceivePacketInfo(PacketType type, ResponsePacket packet)
        {
            this.type = type;
            this.packet = packet;
        }
    }
    private struct SystemPacketMeta
    {
        public bool isBlocked;
        public Action<PacketType, ResponsePacket> action;
        public SystemPacketMeta(bool isBlocked, Action<PacketType, ResponsePacket> action)
        {
            this.isBlocked = isBlocked;
            this.action = action;
        }
    }

    public static float moveSendInterval = 0.5f;
    static List<int> deletePortalId = new List<int>();

    static void OnGuildRoomOpenConfirmed(bool res)
    {
        UIManager.MainUIVisible = true;
        inst.isGuildRoomOpen = true;
    }

    static void CheckAuthenticationCookie(AuthenticationCookieResponse.AuthenticationCookieInfo dst)
    {
        if (!GameSystemBase.isDevelopServer)
        {
            if (dst.isAuthentication == 0)
            {
                Application.Quit();
            }
        }
    }

    void ExcuteSystemPacketEvent_PACKET_TYPE_BAG_FULL_ICON_NOTIFY(PacketType packetType, ResponsePacket packet)
    {
        GameSystem.inst.isBagFull = true;
    }
    void ExcuteSystemPacketEvent_PACKET_TYPE_BAG_FREE_ICON_NOTIFY(PacketType packetType, ResponsePacket packet)
    {
        GameSystem.inst.isBagFull = false;
    }

    void ExcuteSystemPacketEvent_PACKET_TYPE_DUNGEON_ENEMY_COUNT_NOTIFY(PacketType packetType,
        ResponsePacket packet)
    {
        DungeonEnemyRest p = (DungeonEnemyRest)packet;
        if (!GameSystem.inst.dungeonController)
        {
            return;
        }
        GameSystem.inst.dungeonController.ReceiveEnemyCountNotify(p.remainingCount, p.maxCount);
    }

    void ExcuteSystemPacketEvent_PACKET_TYPE_ASF_GUILD_BATTLE_NOTIFY_START(PacketType packetType,
        ResponsePacket notifyPacket)
    {
        if (GameSystem.inst.asfGuildBattleEventController != null)
        {
            GameSystem.inst.asfGuildBattleEventController.CreateStartEffect();
        }
    }

    void ExcuteSystemPacketEvent_PACKET_TYPE_ASF_GUILD_BATTLE_NOTIFY_FINISH(PacketType packetType,
        ResponsePacket notifyPacket)
    {
        if (GameSystem.inst.asfGuildBattleEventController != null)
        {
            GameSystem.inst.asfGuildBattleEventController.CreateFinishEffect();
        }
    }

    void ExcuteSystemPacketEvent_PACKET_TYPE_AUTO_HUNT_STATUS_NOTICE(PacketType packetType, ResponsePacket packet)
    {
        AutoHuntStatusNotice autoHuntStatus = (AutoHuntStatusNotice)packet;
        FieldPlayerController targetFieldPlayerController
            = fieldPlayerManager.GetFieldPlayerBySeatId((SeatNo)autoHuntStatus.target_seat_no);
        if (targetFieldPlayerController == false)
        {
            return;
        }
        targetFieldPlayerController.ShowAutoIcon(autoHuntStatus.autohunt_status != 0);// 1:自動狩り中 0:未実行
    }

    void ExcuteSystemPacketEvent_PACKET_TYPE_WORLD_REGION_CHAT_ERROR(PacketType packetType, ResponsePacket packet)
    {
        WorldRegionChatErrorResponsePacket chatErrorPacket = (WorldRegionChatErrorResponsePacket)packet;
        UIManager.MainUIVisible = false;
        WorldChatNoticeWindow.Create(() => { UIManager.MainUIVisible = true; });
    }

    public void SendAttack(int skill_no, int hitAreaNo, SeatNo seatId, float length, Vector3 hit_pos, Vector3 col_angle, int partNumber)
    {
        if (!isLogin)
        {
            return;
        }
        if (SceneManager.invalidGamePlay)
        {
            return;
        }

        SendPacket(new HitAttackRequestPacket(skill_no, hitAreaNo, seatId, length, hit_pos, col_angle, partNumber), true);
    }
    public void SendDefense(int skill_no, int hitAreaNo, SeatNo seatId, float length, Vector3 hit_pos, Vector3 col_angle)
    {
        if (!isLogin)
        {
            return;
        }
        if (SceneManager.invalidGamePlay)
        {
            return;
        }
        if (isDamageAnnul)
        {
            return;
        }

        SendPacket(new HitDefenseRequestPacket(skill_no, hitAreaNo, seatId, length, hit_pos, col_angle), true);
    }
    public void SendMove(Vector3 pos, Vector3 rot)
    {
        SendPacket(new MoveDetailRequestPacket(pos.x, pos.y, pos.z, rot.x, rot.y, rot.z), true);
    }
    public void SendJump(float inputH, float inputV, float x, float y, float z)
    {
        SendPacket(new JumpRequestPacket(inputH, inputV, x, y, z), true);
    }
    public void SendRolling(float rotationX, float rotationY, float rotationZ, float x, float y, float z)
    {
        SendPacket(new RollingRequestPacket(rotationX, rotationY, rotationZ, x, y, z), true);
    }
    public void SendAdjustMove(int skillNo, float targetX, float targetY, float targetZ, float x, float y, float z, bool tgtPosSelected)
    {
        SendPacket(new AdjustMoveRequestPacket(skillNo, targetX, targetY, targetZ, x, y, z, tgtPosSelected), true);
    }
    public void SendCastSpell(int skillNo, float targetX, float targetY, float targetZ,
        float x, float y, float z, bool tgtPosSelected)
    {
        if (PlayerController.inst && !PlayerController.inst.IsBoarding)
        {
            SendPacket(new CastSpellRequestPacket(skillNo, targetX, targetY, targetZ, x, y, z, tgtPosSelected), true);
        }
        else
        {
            SendPacket(new CastSpellInWeaponRequestPacket(skillNo, targetX, targetY, targetZ,
                x, y, z, tgtPosSelected), true);
        }
    }
    public void SendInvokeSkill(int skillNo, float targetX, float targetY, float targetZ,
        float x, float y, float z, bool tgtPosSelected, Vector3 skillDirection)
    {
        if (PlayerController.inst && !PlayerController.inst.IsBoarding)
        {
            SendPacket(new InvokeSkillRequestPacket(skillNo, targetX, targetY, targetZ, x, y, z, tgtPosSelected), true);
        }
        else
        {
            SendPacket(new InvokeSkillWithDirectionRequestPacket(skillNo, targetX, targetY, targetZ,
                x, y, z, tgtPosSelected, skillDirection.x, skillDirection.y, skillDirection.z), true);
        }
    }
    public void SendAutoState(byte state)
    {
        SendPacket(new AutoHuntChangeStatusRequest(state), true);
    }

    bool IsWorldChange(int nextMapNo)
    {
        FieldElement nextMapElement = GlobalResources.instance.fieldData.find(nextMapNo);
        if (ChannelSelectWindow.isWorldSelect && nextMapElement != null
            && !GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    IEnumerator ChangeWorld(Action<bool> callBack, int mapNo)
    {
        bool isChangeOrgServer = false;// 国を跨いでいるのに、元鯖の情報を使用したかを示すフラグ
        int nextFieldNo = mapNo;
        int nowFieldNo = inst.channelFieldNo;
        //世界選択可能かつ、次のマップが世界を跨ぐ時
        if (IsWorldChange(mapNo))
        {
            //国際マップへの移動時
            if (GlobalResources.instance.fieldData.IsInternationalSpecialMap(nextFieldNo))
            {
                FieldElement nowField = GlobalResources.instance.fieldData.find(nowFieldNo);
                if (nowField != null)
                {
                    //国際マップ専用のマップフィールド番号でない時
                    if (nowFieldNo < instanceDungeonNo && !GlobalResources.instance.fieldData
                        .IsInternationalSpecialMap(nowFieldNo))
                    {
                        PlayerPrefs.SetInt("ChannelSelectUI_OriginReturnServerNo",
                            ServerInfo.currentServerInfo.serverGroupNo);
                    }
                }
                yield return ChannelSelectWindow.OverWriteCurrentServerInfo(ChannelSelectWindow.interNationalServerNo);
                //国際マップからの移動時
            }
            else
            {
                int loginServerGroupNo = ChannelSelectWindow.interNationalServerNo;
                int n = CommonApi.LoadLastLoginServer(mainPlayer.playerNo, loginServerGroupNo);
                if (n != 0)
                {
                    if (n == ChannelSelectWindow.interNationalServerNo
                        || n == originServerGroupNo)
                    {
                        loginServerGroupNo = n;
                    }
                }
                if (GlobalResources.instance.fieldData.IsInternationalSpecialMap(nowFieldNo) &&
                !AvabelSetting.Instance.GetDataOnPlatform().ForceSelectInternationalServer)
                {
                    int returnOrgServer = PlayerPrefs.GetInt("ChannelSelectUI_OriginReturnServerNo", -1);
                    //返却先の情報がある時
                    if (returnOrgServer != -1)
                    {
                        loginServerGroupNo = returnOrgServer;
                        CommonApi.SaveLastLoginServer(mainPlayer.playerNo, loginServerGroupNo);
                    }
                    //返却先が国際サーバーでない時
                    if (loginServerGroupNo != ChannelSelectWindow.interNationalServerNo)
                    {
                        isChangeOrgServer = true;
                    }
                }
                if (AvabelSetting.Instance.GetDataOnPlatform().ForceSelectInternationalServer)
                {
                    loginServerGroupNo = ChannelSelectWindow.interNationalServerNo;
                }
                yield return ChannelSelectWindow.OverWriteCurrentServerInfo(loginServerGroupNo);
            }
        }
        callBack(isChangeOrgServer);
    }

    public Coroutine LoginWvsWStart(int playerNo)
    {
        return StartCoroutine(LoginWvsWTask(playerNo, true, 0, 0, false, true));
    }   
    
    IEnumerator LoginWvsWTask(
        int playerNo, bool isLogin, int requestChannel, int mapNo, bool isAvaUpdate, bool isCheckAppVersion)
    {
        CommonUtilBase.CreateConnectDialog();
        yield return ChannelSelectWindow.OverWriteCurrentServerInfo(GameConstants.WvWServerNo);

        //認証
        TcpSocketWrapper socket = null;
        HostAndPort[] candidacyHosts
            = ServerInfo.currentServerInfo.serverMappingInfoList.GetTitleServerHostArray(true);
        yield return CommonUtilBase.StartCoroutine(CommonApi.AuthLoginTask((result, newSocket) =>
        {
            socket = newSocket;
        }, AccountInfo.inst, candidacyHosts, 10f, FindObjectOfType(typeof(GameSystem)) as GameSystem));

        List<ChrAvatar2ResponsePacket> chrAvatar2PacketList = new List<ChrAvatar2ResponsePacket>();
        PacketRecieveHandler chrAvatar2Handler = (paketType, packet) =>
        {
            if (paketType == PacketType.PACKET_TYPE_CHRAVATAR2)
            {
                chrAvatar2PacketList.Add((ChrAvatar2ResponsePacket)packet);
            }
        };
        socket.packetRecieveEvent += chrAvatar2Handler;

        //キャラ一覧
        ChrListResponsePacket charaListResponse = null;
        yield return socket.exchangePaketStart<ChrListResponsePacket>((res, exception) =>
        {
            charaListResponse = res;
            CharacterSelectWindow.m_ChrListResPacket = res; //2代目ロビー対応時コード統合用
        }, new ChrListRequestPacket());

        //アバター受信
        if (charaListResponse != null)
        {
            int charaCount = charaListResponse.inChrNum;
            float waitTime = Time.time + charaAvatarResponseWaitTime;
            yield return new WaitWhile(() => { return chrAvatar2PacketList.Count < charaCount && Time.time < waitTime; });
        }
        socket.packetRecieveEvent -= chrAvatar2Handler;
        //認証エンド
        EndAuth();

        CommonUtilBase.DeleteConnectDialog();

        if ((charaListResponse == null) || (chrAvatar2PacketList.Count < (charaListResponse.inChrNum)))
        {
            OkWindowExec okWindow = OkWindowExec.Create(
                                        delegate (bool res) { },
                                        StringTable.GetStringTable(StringTable.TableData.GENERAL_ERROR),
                                        StringTable.GetStringTable(StringTable.TableData.CHARA_DATA_PROCESS_ERROR)
                                        );

            yield return new WaitWhile(() => { return okWindow; });//okwindowが終わるまで待つ。
            yield return LogoutStart();
            
            yield break;
        }

        //ゲームログイン処理
        if (playerNo == 0)
        {
            playerNo = charaListResponse.inLastLoginCharacterNo;
        }
        //ログイン情報
        ChrListResponsePacket.LoginCharacterInfo loginCharaInfo = 
        Array.Find(charaListResponse.inCharaInfo, item => item.inCharaNo == playerNo);
        
        //アバター情報
        int findNo = playerNo;
        if (findNo == 0)
        {
            findNo = charaListResponse.inLastLoginCharacterNo;
        }
        ChrAvatar2ResponsePacket chrAvaRes = chrAvatar2PacketList.Find(item => item.inCharactorNumber == playerNo);
        PlayerInfo playerInfo = new PlayerInfo();
        playerInfo.SetInfo(loginCharaInfo);
        if (chrAvaRes != null)
        {
            playerInfo.SetInfo(chrAvaRes);
        }

        yield return StartLoginInternal(
            playerInfo, isLogin, requestChannel, playerInfo.mapNo, isAvaUpdate, isCheckAppVersion, 0);

    }

    public Coroutine ChangeWvsWToOriginalServerStart()
    {
        return StartCoroutine(ChangeWvsWToOriginalServerTask());
    }

    IEnumerator ChangeWvsWToOriginalServerTask()
    {
        if (socketWapper != null)
        {
            MobfieldOutRequest r = new MobfieldOutRequest();
            SendPacket(r, true);
        }
        EndAuth();
        CommonUtilBase.CreateConnectDialog();
        if (ChannelSelectWindow.isWorldSelect && AvabelSetting.Instance.GetDataOnPlatform().ForceSelectInternationalServer)
        {
            yield return ChannelSelectWindow.OverWriteCurrentServerInfo(ChannelSelectWindow.interNationalServerNo);
        }
        else
        {
            yield return ChannelSelectWindow.OverWriteCurrentServerInfo(originServerGroupNo);
        }

        //認証
        TcpSocketWrapper socket = null;
        HostAndPort[] candidacyHosts =
            ServerInfo.currentServerInfo.serverMappingInfoList.GetTitleServerHostArray(true);
        yield return CommonUtilBase.StartCoroutine(CommonApi.AuthLoginTask((result, s) => { socket = s; },
            AccountInfo.inst, candidacyHosts, 10f, FindObjectOfType(typeof(GameSystem)) as GameSystem));

        List<ChrAvatar2ResponsePacket> chrAvatar2PacketList = new List<ChrAvatar2ResponsePacket>();
        PacketRecieveHandler chrAvatar2Handler = (paketType, packet) =>
        {
            if (paketType == PacketType.PACKET_TYPE_CHRAVATAR2)
            {
                chrAvatar2PacketList.Add((ChrAvatar2ResponsePacket) packet);
            }
        };
        socket.packetRecieveEvent += chrAvatar2Handler;

        //キャラ一覧
        ChrListResponsePacket charaListResponse = null;
        yield return socket.exchangePaketStart<ChrListResponsePacket>((res, exception) =>
        {
            charaListResponse = res;
            CharacterSelectWindow.m_ChrListResPacket = res; //2代目ロビーで参照している
        }, new ChrListRequestPacket());
        
        //アバター受信
        if (charaListResponse != null)
        {
            byte charaCount = charaListResponse.inChrNum;
            float waitTime = Time.time + charaAvatarResponseWaitTime;
            yield return new WaitWhile(() => { return chrAvatar2PacketList.Count < charaCount && Time.time < waitTime; });
        }
        socket.packetRecieveEvent -= chrAvatar2Handler;

        EndAuth();

        CommonUtilBase.DeleteConnectDialog();

        if ((charaListResponse == null) || (chrAvatar2PacketList.Count < (charaListResponse.inChrNum)))
        {
            OkWindowExec okWindow = OkWindowExec.Create(
                                            delegate (bool res) { },
                                            StringTable.GetStringTable(StringTable.TableData.GENERAL_ERROR),
                                            StringTable.GetStringTable(StringTable.TableData.CHARA_DATA_PROCESS_ERROR)
                                            );
            yield return new WaitWhile(() => { return okWindow; });//okwindowが終わるまで待つ。
            yield return LogoutStart();
            yield break;
        }

        //ゲームログイン処理
        int playerNo = mainPlayer.playerNo;
        if (playerNo == 0)
        {
            playerNo = charaListResponse.inLastLoginCharacterNo;
        }
        //ログイン情報
        ChrListResponsePacket.LoginCharacterInfo loginCharaInfo =
        Array.Find(charaListResponse.inCharaInfo, item => item.wvw_clone_player_no == playerNo);
        if (loginCharaInfo.inCharaNo == 0)
        {
            loginCharaInfo = Array.Find(charaListResponse.inCharaInfo,
                item => item.inCharaNo == charaListResponse.inLastLoginCharacterNo);
        }
        //アバター情報
        ChrAvatar2ResponsePacket chrAvaRes =
            chrAvatar2PacketList.Find(item => item.inCharactorNumber == loginCharaInfo.inCharaNo);
        PlayerInfo playerInfo = new PlayerInfo();
        playerInfo.SetInfo(loginCharaInfo);
        if (chrAvaRes != null)
        {
            playerInfo.SetInfo(chrAvaRes);
        }
        yield return StartLoginInternal(
            playerInfo, true, 0, playerInfo.mapNo, false, true, 0);
    }

    IEnumerator SettingWvW()
    {
        if (!GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
        {
            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.WvWReturn);
            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.WvWCircumstances);
            yield break;
        }

        if (PlannerSetting.instance.isWvWASFMode)
        {
            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.All);
        }
        else
        {
            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Achieve);// 実績
            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Mail);// メール
            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Apply);// リアルタイムアプライ
            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.Quest);
            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.HomeReturn);

            int wvw_lobby_no = GlobalResources.instance.wvwFieldData
                .GetLobbyRoomFieldNo((int)mainPlayer.teamType);
            if (channelFieldNo != wvw_lobby_no)
            {
                MenuIconExec.AddIcon(MenuIconDatas.IconKind.WvWReturn);
            }
            else
            {
                MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.WvWReturn);
            }
            MenuIconExec.AddIcon(MenuIconDatas.IconKind.WvWCircumstances);
        }

        if (FriendManager.m_inst)
        {
            FriendManager.m_inst.ApplyListReset();
        }

        int wvw_force_type = 0;
        yield return CommonApi.WvWGetAreaInfo((wvw_area_infos) =>
        {
            Array.ForEach(wvw_area_infos, item =>
            {
                if (item.field_no == channelFieldNo)
                {
                    wvw_force_type = item.force_no;
                }
            });
        });

        InstallationWeaponExec.InitBoarding();

        yield return SceneManager.wvwForceObjectManager.CreateForceObjectTask(channelFieldNo, wvw_force_type);


    }

}
