/*
 * Dispatches packets received from the socket to per-type handlers and applies their effects to
 * chat, field players, mobs and other players. InitializePacketMetaData fills
 * systemPacketMetaDictionary, mapping each PacketType to a handler. Each ExecuteReceivePacket call
 * drains the socket queue into responsePacketBufferCurrent. It then runs handlers and the
 * packetRecieveEvent callback under two time budgets. Packets left over go to
 * responsePacketBufferNext before SwitchPacketBuffer is called. The dictionary must be filled
 * before packets are processed, otherwise every packet reaches only packetRecieveEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ソケット読み込みスクリプト
/// </summary>
public partial class NetManager : MonoBehaviour
{
    /// <summary>
    /// Keys the table by PacketType. Indexer assignment replaces an existing entry instead of
    /// throwing, so a repeated call just overwrites the same handlers. Several types share one
    /// handler, so each of those packet types must carry the concrete packet class that handler
    /// casts to.
    /// </summary>
    private void InitializePacketMetaData()
    {
        //関数エラー
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_ERROR] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_ERROR);
        //システム関数
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_COMMAND] = new SystemPacketMeta(true, ExcuteSystemPacketEvent_PACKET_TYPE_COMMAND);
        // Reuses the command handler, so a CHRREVIVE_TICK packet must be a CommandPacket or the
        // cast there throws.
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHRREVIVE_TICK] = new SystemPacketMeta(true, ExcuteSystemPacketEvent_PACKET_TYPE_COMMAND);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_PING] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_PING);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHAT] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_CHAT);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_SYSMSG] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_SYSMSG);
        //レスポンスパケット
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOBFIELDOUT] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_MOBFIELDOUT);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_HITSKILL] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_HITSKILL);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOBINFO] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_MOBINFO);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHRINFO] = new SystemPacketMeta(true, ExcuteSystemPacketEvent_PACKET_TYPE_CHRINFO);
        // The light variant goes through the full CHRINFO handler, which casts to
        // ChrInfoResponsePacket; its packet must therefore be of that class.
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHRINFO_LIGHT] = new SystemPacketMeta(true, ExcuteSystemPacketEvent_PACKET_TYPE_CHRINFO);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOVE_POS] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_POS);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOVE_DETAIL] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_DETAIL);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOVE_POS_SHORT] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_POS_SHORT);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOVE_DIR_Y] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_DIR_Y);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOVE_LIGHT] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_LIGHT);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_FORCE_WARP] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_FORCE_WARP);

        systemPacketMetaDictionary[PacketType.PACKET_TYPE_ADJUSTMOVE] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_ADJUSTMOVE);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_CASTSPELL] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_CASTSPELL);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_INVOKESKILL] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_INVOKESKILL);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_INVOKESKILL_WITH_DIRECTION] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_INVOKESKILL_WITH_DIRECTION);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_TRAP_KBN] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_TRAP_KBN);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_JUMP] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_JUMP);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_ROLLING] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_ROLLING);

        systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHRAVATAR] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_CHRAVATAR);

        systemPacketMetaDictionary[PacketType.PACKET_TYPE_EXP] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_EXP);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHRSTAT] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_CHRSTAT);

        systemPacketMetaDictionary[PacketType.PACKET_SKILL_STATUS_INFO] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_SKILL_STATUS_INFO);

        systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOBFIELDCHANGE] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_MOBFIELDCHANGE);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_PORTALTOUCH] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_PORTALTOUCH);

        systemPacketMetaDictionary[PacketType.PACKET_TYPE_PORTAL_SPAWN] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_PORTAL_SPAWN);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_MOBDROP_ITEM] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_MOBDROP_ITEM);

        systemPacketMetaDictionary[PacketType.PACKET_TYPE_LONGTIMESKILLINFO] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_LONGTIMESKILLINFO);

        systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHRCOND] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_CHRCOND);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHRBUF] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_CHRBUF);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_CHRBUF_MIN] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_CHRBUF_MIN);

        systemPacketMetaDictionary[PacketType.PACKET_TYPE_FRIEND_ASK_KBN] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_FRIEND_ASK_KBN);

        systemPacketMetaDictionary[PacketType.PACKET_TYPE_CREATION_KBN] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_CREATION_KBN);
        // The list type is served by the MULTI handler, not by the single-creation handler
        // registered above it.
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_CREATION_LIST_KBN] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_CREATION_MULTI_KBN);

        systemPacketMetaDictionary[PacketType.PACKET_TYPE_EMOTION_KBN] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_EMOTION_KBN);

        systemPacketMetaDictionary[PacketType.PACKET_TYPE_HEAD_ICON_SET] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_HEAD_ICON_SET);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_PVP_NOTIFY] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_PVP_NOTIFY);

        systemPacketMetaDictionary[PacketType.PACKET_TYPE_ACHIEVE_NOTIFY] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_ACHIEVE_NOTIFY);

        systemPacketMetaDictionary[PacketType.PACKET_TYPE_INVENTORYNOTIFYFULL] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_INVENTORYNOTIFYFULL);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_INVENTORYNOTIFY_REDUCE] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_INVENTORYNOTIFY_REDUCE);

        systemPacketMetaDictionary[PacketType.PACKET_TYPE_EVERYDAYLOGIN_NOTIFY] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_EVERYDAYLOGIN_NOTIFY);

        systemPacketMetaDictionary[PacketType.PACKET_TYPE_FORCE_CLIENT_SHOW_SESSION] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_FORCE_CLIENT_SHOW_SESSION);

        systemPacketMetaDictionary[PacketType.PACKET_TYPE_FORCE_ENEMY_REMOVE] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_FORCE_ENEMY_REMOVE);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_PET_EQUPPING_STATE] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_PET_EQUPPING_STATE);

        systemPacketMetaDictionary[PacketType.PACKET_TYPE_NICOTEAM_GET_SCORE] = new SystemPacketMeta(true, ExcuteSystemPacketEvent_PACKET_TYPE_NICOTEAM_GET_SCORE);

        // WVW
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_WVW_FORCE_GET_OUT_WEAPON] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_WVW_FORCE_GET_OUT_WEAPON);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE__MOVE_LIGHT_WVW_WEAPON] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE__MOVE_LIGHT_WVW_WEAPON);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_CASTSPELL_WEAPON_KBN] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_CASTSPELL_WEAPON_KBN);

        systemPacketMetaDictionary[PacketType.PACKET_TYPE_REFILE_FORCED_MOVE_MAP_NOTICE] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_REFILE_FORCED_MOVE_MAP);

        systemPacketMetaDictionary[PacketType.PACKET_TYPE_INSPECTION_NOTIFY] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_INSPECTION_NOTIFY);

        // 装備更新(#8981)
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_EQUIP_RELOAD] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_EQUIP_RELOAD);

        // バッグ満杯/空き
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_BAG_FULL_ICON_NOTIFY] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_BAG_FULL_ICON_NOTIFY);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_BAG_FREE_ICON_NOTIFY] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_BAG_FREE_ICON_NOTIFY);

        // #8761
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_DUNGEON_MOVE_ENEMY_COUNT_NOTIFY] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_DUNGEON_ENEMY_COUNT_NOTIFY);
        // The move, start and defeat enemy-count notifications share one handler, which receives
        // the concrete type as packetType.
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_DUNGEON_START_ENEMY_COUNT_NOTIFY] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_DUNGEON_ENEMY_COUNT_NOTIFY);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_DUNGEON_DEFEAT_ENEMY_COUNT_NOTIFY] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_DUNGEON_ENEMY_COUNT_NOTIFY);

        // 公会领地战#346958-1 EX拡張
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_NOTIFY_START] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_ASF_GUILD_BATTLE_NOTIFY_START);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_ASF_GUILD_BATTLE_NOTIFY_FINISH] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_ASF_GUILD_BATTLE_NOTIFY_FINISH);

        // 自動狩りイベント
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_AUTO_HUNT_STATUS_NOTICE] = new SystemPacketMeta(true, ExcuteSystemPacketEvent_PACKET_TYPE_AUTO_HUNT_STATUS_NOTICE);
        systemPacketMetaDictionary[PacketType.PACKET_TYPE_WORLD_REGION_CHAT_ERROR] = new SystemPacketMeta(false, ExcuteSystemPacketEvent_PACKET_TYPE_WORLD_REGION_CHAT_ERROR);
    }

    /// <summary>
    /// パケットを実行.
    /// </summary>
    // 仕組み： メインスレッド飽和→次のUpdateでスキップ、を繰り返すUpdateだといずれメインスレッドで全パケットを処理してしまうため
    //         パケット処理が十分高速なら、次のUpdateでスキップを検出しパケット処理数を増やす、を繰り返し、フレーム落ちを避ける
    //         非効率的ではあるがパケットを取り逃がすことはない
    private void ExecuteReceivePacket()
    {
        // The budgets are copied into locals once, so a change to the fields during this call only
        // takes effect on the next call.
        var systemPacketExecMaxTime = this.systemPacketExecMaxTime;
        var allPacketExecMaxTime = this.allPacketExecMaxTime;

        #region パケット受信キューのロード
        // Drains every packet currently queued on the socket wrapper into the current buffer, in
        // pop order, before any handler runs. The drain stops when the wrapper is absent or
        // popPacketTry returns null.
        while (true)
        {
            if (socketWapper == null)
            {
                break;
            }

            // popPacketTry fills packetType through the ref parameter; the value 0 only
            // initialises the variable for the ref argument.
            PacketType packetType = 0;
            var packet = socketWapper.popPacketTry(ref packetType);
            if (packet == null)
            {
                break;
            }
            // Newly popped packets are appended after any packets already in the current buffer.
            responsePacketBufferCurrent.Add(new ReceivePacketInfo(packetType, packet));
        }
        #endregion

        // Reset then Start so both budgets measure only the time spent executing handlers in this
        // call, not the draining loop above.
        packetExecRunTimer.Reset();
        packetExecRunTimer.Start();

        #region パケット実行
        // Once set, every remaining packet in this pass is moved to the next buffer without
        // running.
        var execSkip = false;
        // Count is re-read on each iteration, so the loop follows the buffer's current size.
        // Example with allPacketExecMaxTime 5 ms: packets A, B, C, D; after B the timer reads 6
        // ms, so execSkip becomes true and C and D are deferred in order.
        for (var i = 0; i < responsePacketBufferCurrent.Count; i++)
        {
            var receivedPacket = responsePacketBufferCurrent[i];

            //フレーム負荷が高まってるので、次回に持ち越す
            if (execSkip)
            {
                responsePacketBufferNext.Add(receivedPacket);
                continue;
            }

            SystemPacketMeta meta;
            // Only registered types run a system handler. Unregistered types skip straight to
            // packetRecieveEvent below.
            if (systemPacketMetaDictionary.TryGetValue(receivedPacket.type, out meta))
            {
                // A registered packet is deferred when the system budget is spent. The continue
                // skips packetRecieveEvent and the overall budget check, so execSkip stays
                // unchanged. Later unregistered packets in the same pass can still execute before
                // this deferred one.
                if (packetExecRunTimer.ElapsedMilliseconds >= systemPacketExecMaxTime)
                {
                    //システム関数でタイムアウトで持ち越し
                    responsePacketBufferNext.Add(receivedPacket);
                    continue;
                }
                else
                {
                    //システム関数実行
                    meta.action(receivedPacket.type, receivedPacket.packet);
                }
            }

            // 非システムパケット登録
            if (packetRecieveEvent != null)
            {
                // Every packet that was not deferred reaches this callback, whether or not a
                // system handler just ran for it. With no subscriber, unregistered packets are
                // consumed with no effect.
                packetRecieveEvent(receivedPacket.type, receivedPacket.packet);
            }

            //全部やった。
            if (responsePacketBufferCurrent.Count <= 0)
            {
                // Stops iterating if the current buffer has been emptied while the loop is
                // running.
                break;
            }

            // Checked after a packet has fully executed, so a single slow handler always finishes;
            // only the packets after it are deferred.
            if (packetExecRunTimer.ElapsedMilliseconds >= allPacketExecMaxTime)
            {
                //残りを次回実行にまわす
                execSkip = true;
            }
        }
        #endregion

        // Every packet was either executed or copied into responsePacketBufferNext, so clearing
        // the current buffer loses nothing. SwitchPacketBuffer then takes over the deferred list.
        responsePacketBufferCurrent.Clear();
        SwitchPacketBuffer();

        packetExecRunTimer.Stop();
    }

    /// <summary>
    /// エラーパケット
    /// </summary>
    /// <param name="packetType"></param>
    /// <param name="packet"></param>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_ERROR(PacketType packetType, ResponsePacket packet)
    {
        // The cast throws if a packet registered as PACKET_TYPE_ERROR is not an
        // ErrorResponsePacket.
        var errorPacket = (ErrorResponsePacket)packet;
    }

    /// <summary>
    /// コマンド
    /// </summary>
    /// <param name="packetType"></param>
    /// <param name="packet"></param>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_COMMAND(PacketType packetType, ResponsePacket packet)
    {
        var commandPacket = (CommandPacket)packet;
        // Splits on single spaces, so runs of spaces yield empty arguments: "a  b" gives ["a", "",
        // "b"], and an empty string gives one empty argument.
        var args = commandPacket.all_args.Split(new[] { ' ' });
        DoCommand(commandPacket.command, args);
    }

    /// <summary>
    /// ping
    /// </summary>
    /// <param name="packetType"></param>
    /// <param name="packet"></param>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_PING(PacketType packetType, ResponsePacket packet)
    {
        // サーバーのみ利用。なにもしなくてOK
    }

    /// <summary>
    /// チャットのレスポンス.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_CHAT(PacketType packetType, ResponsePacket packet)
    {
        // The same packet drives two independent steps: the chat log entry and the overhead stamp.
        var ChatPacket = (ChatResponsePacket)packet;

        // Messages arriving while login is in progress are not logged. The stamp step below still
        // runs for them.
        if (isLoginProgress == false)
        {
            // 非表示でないチャットの場合はChatLogに登録
            if (BlackListManager.NotContains(ChatPacket.inCharacterNo) && string.IsNullOrEmpty(ChatPacket.inMessage) == false)
            {
                // Requires a sender not on the black list and a non-empty message. A stamp-only
                // packet with an empty message therefore adds no log line but can still show its
                // stamp.
                Chat.AddMessage(ChatPacket.inName, ChatPacket.inMessage, (ChatType)ChatPacket.inChatType,
                    ChatPacket.stampNo, ChatPacket.inCharacterNo, ChatPacket.inCharacterIsGm, ChatPacket.inTargetCharacterNo);
            }
        }

        // スタンプ表示時
        if (ChatPacket.stampNo > 0 && SceneManager.inst.uiConfig.dispStamp)
        {
            // A stamp is shown only when stampNo is positive and the user's UI config enables
            // stamps. This check does not look at the black list.
            FieldPlayerController fieldPlayerCrtl = null;

            // fieldPlayerの取得
            if (ChatPacket.inCharacterNo == PlayerController.inst.fieldPlayer.playerNo)
            {
                // The sender is the local player, so the main controller is used instead of an OPC
                // lookup.
                fieldPlayerCrtl = PlayerController.inst;
            }
            else
            {
                // May return null when the sender is not currently spawned nearby. The Unity
                // truthiness check below then skips the stamp.
                fieldPlayerCrtl = opcManager.GetOPCByPlayerNo(ChatPacket.inCharacterNo);
            }

            // フィールドプレイヤーが見つかったら処理を開始する
            if (fieldPlayerCrtl && fieldPlayerCrtl.overheadPanel)
            {
                // Init receives the stamp number and shows it on the sender's overhead panel.
                fieldPlayerCrtl.overheadPanel.stampIcon.Init(ChatPacket.stampNo);
            }
        }
    }

    /// <summary>
    /// システムチャットのレスポンス.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_SYSMSG(PacketType packetType, ResponsePacket packet)
    {
        var ChatPacket = (SysMsgResponsePacket)packet;

        Chat.AddSystemMessage(ChatPacket.inMessage);
    }

    /// <summary>
    /// モブが範囲外に出たときのレスポンス.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_MOBFIELDOUT(PacketType packetType, ResponsePacket packet)
    {
        var mobFieldOutResolve = (MobfieldOutResponse)packet;
        // The mob is removed by the seat id it occupies, not by player number.
        fieldPlayerManager.Remove(mobFieldOutResolve.seatId);
    }

    /// <summary>
    /// ヒットしたときのレスポンス
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_HITSKILL(PacketType packetType, ResponsePacket packet)
    {
        var hitSkillResolve = (HitSkillResponsePacket)packet;
        // The hit target is resolved by seat number. A hit on a seat with no spawned controller or
        // no fieldPlayer is ignored entirely.
        var hitTo = fieldPlayerManager.GetFieldPlayerBySeatId(hitSkillResolve.inHitSeatNumber);
        if (!hitTo) return;
        var fieldPlayer = hitTo.fieldPlayer;
        if (!fieldPlayer) return;
        // The attacker is optional. fromPlayerNo stays 0 when the owner seat is not spawned, and
        // that 0 is what GetDamageValueDraw receives.
        var hitFrom = fieldPlayerManager.GetFieldPlayerBySeatId(hitSkillResolve.res_owner_seat_no);

        var fromPlayerNo = 0;
        if (hitFrom && hitFrom.fieldPlayer)
        {
            fromPlayerNo = hitFrom.fieldPlayer.playerNo;
        }
        // Only PC-type targets have absolute HP in playerStatus. Every other target only has its
        // percentage rate updated.
        var isFieldPlayer = (fieldPlayer.playerType == GameConstants.PlayerType.Pc);
        // The server-sent percentage is stored before the life bar refresh below, so the bar shows
        // the new rate.
        hitTo.stHpRate = hitSkillResolve.inHitHpPercent;
        if (isFieldPlayer)
        {
            var main = hitTo as PlayerController;
            // Absolute HP is reduced locally by the damage amount. Reaching zero is still decided
            // by inHitHpPercent further down, not by this value.
            main.playerStatus.hp -= hitSkillResolve.inDamage;
        }
        hitTo.overheadPanel.lifebar.UpdateHpRate();

        // ダメージ表示するか判定
        bool isDrawDamageView = SceneManager.inst.graphicConfig.GetDamageValueDraw(hitTo, fromPlayerNo);

        // テックバトルルームで発生元のないヒットはダメージを表示せず、特殊な倒し方をする
        bool isKillException = false;
        // Applies only while a TechBattleRoomController exists and the target is a mob with owner
        // seat 0. The damage number is then hidden and the kill goes through KillException instead
        // of Kill.
        if (TechBattleRoomController.instance && fieldPlayer.playerType == GameConstants.PlayerType.Mob && hitSkillResolve.res_owner_seat_no == 0)
        {
            isDrawDamageView = false;
            isKillException = true;
        }

        // ダメージ値の表示
        if (isDrawDamageView)
        {
            // 修正对象非只是MainPlayer or 视野范围内的Enemy可以显示伤害
            if (isFieldPlayer)
            {
                // ダメージ値の表示をUIに設定
                UGUI.DamageView.Instance.AddDamageDisp(hitSkillResolve, hitTo, isFieldPlayer);
            }
            else
            {
                // ダメージ表示属性が有効 and ターゲットが表示範囲にいる場合は表示する
                if (hitSkillResolve.viewDamage && fieldPlayer.FieldPlayerCtrl.isRendering)
                {
                    // Damage on non-PC targets is shown only if the packet allows it and the
                    // target is currently rendered. Showing it also starts the HP bar display
                    // timer.
                    UGUI.DamageView.Instance.AddDamageDisp(hitSkillResolve, hitTo, isFieldPlayer);
                    // 血槽表示の希望フラグ設定
                    fieldPlayer.FieldPlayerCtrl.SetHpBarShowStartTime();
                }
            }
        }

        // HPが0になった場合
        if (hitSkillResolve.inHitHpPercent <= 0)
        {
            // The HP percentage, not playerStatus.hp, decides death, so this branch forces hp to 0
            // to keep both values consistent.
            if (isFieldPlayer)
            {
                var main = hitTo as PlayerController;
                main.playerStatus.hp = 0;

                // While a tutorial is active, death always restarts the battle: progress is set to
                // BATTLE_RETRY and saved, and the return UI is instantiated. This path does not
                // check isDead.
                if (TutorialManager.inst)
                {
                    // チュートリアル中はバトルをやり直す
                    main.Kill();
                    TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.BATTLE_RETRY;
                    TutorialManager.inst.SaveProgress();
                    Instantiate(Resources.Load("ui/Tutorial/TutorialReturnCenter"));
                }
                else
                {
                    // The isDead guard means a second lethal hit on an already dead player does
                    // not open the return dialog again.
                    if (!main.isDead)
                    {
                        if (TowerAttackController.m_inst)
                        {
                            TowerAttackController.m_inst.DestroyObjReviveUI();
                        }

                        // The revive UI of the tower mode is destroyed first, then the player is
                        // killed and the return dialog opened. forceAssetRelease is also set.
                        main.Kill();
                        StartReturnHomePointDialog();

                        GameSystem.forceAssetRelease = true;
                    }
                }
            }
            else
            {
                if (isKillException)
                {
                    // Takes the special kill path chosen above for ownerless mob hits in the tech
                    // battle room.
                    fieldPlayer.FieldPlayerCtrl.KillException();
                }
                else
                {
                    fieldPlayer.FieldPlayerCtrl.Kill();
                }

                // チュートリアル中なら終了させる
                if (TutorialManager.inst)
                {
                    // Any non-PC death while a tutorial is active marks the tutorial as finished
                    // and saves it.
                    TutorialManager.inst.m_Progress = TutorialManager.TutorialProgress.TUTORIAL_END;
                    TutorialManager.inst.SaveProgress();
                }
            }
        }
    }

    /// <summary>
    /// モンスターの情報返信時、必要な情報を取得しモンスターのプレハブを生成、必要情報を追加
    /// </summary>
    /// <param name="packetType"></param>
    /// <param name="packet"></param>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_MOBINFO(PacketType packetType, ResponsePacket packet)
    {
        // The packet is matched against a pending info request by seat number. The request is
        // removed even when no mob ends up being created below.
        var response = (MobInfoResponsePacket)packet;

        // 情報リクエスト済みのチェック
        var requestIndex = charaInfoRequestList.FindIndex(item => item.seatId == response.inSeatNumber);
        CharaInfoRequest? request = null;
        if (requestIndex >= 0)
        {
            request = charaInfoRequestList[requestIndex];
            charaInfoRequestList.RemoveAt(requestIndex);
        }

        // 追加済みならreturn
        var preMob = mobManager.GetMobBySeatId(response.inSeatNumber);
        // A second MOBINFO for an already spawned seat is ignored after the pending request has
        // been consumed.
        if (preMob)
        {
            return;
        }

        // With no matching request, the mob uses this fallback position (10000, 10000, -10000) and
        // no rotation. ignore_range and forcePrefer stay false.
        var pos = new Vector3(100f * 100, 100f * 100, -10000f);
        var ignore_range = false;
        var forcePrefer = false;
        var rot = Vector3.zero;
        if (request.HasValue)
        {
            pos = request.Value.position;
            // chrInfoReqRot is nullable; when the request carries none, the zero rotation set
            // above is kept.
            ignore_range = request.Value.ignore_range;
            rot = request.Value.chrInfoReqRot ?? rot;
            forcePrefer = request.Value.forcePrefer;
        }

        // 半径チェック
        if (!ignore_range)
        {
            var targetCenterPos = pos;
            var preferSqrMag = (targetCenterPos - PlayerController.inst.transform.position).sqrMagnitude;
            // Squared distances are compared to avoid a square root. For example, if
            // sqr_xxxx_recieve_radius were 2500 (radius 50), a mob 60 units away gives 3600 > 2500
            // and is not created.
            if (preferSqrMag > playerCtrl.sqr_xxxx_recieve_radius)
            {
                // 描画範囲外なので作成はキャンセルする
                if (response.hp_rate_100 == null || response.hp_rate_100 <= 0)
                {
                    // Creation is cancelled for this seat only when the HP rate is missing or not
                    // positive. Otherwise the method just returns.
                    mobManager.CancelCreateMobID(null, response.inSeatNumber);
                }

                return;
            }
        }

        // CheckAddMob decides whether the seat may be spawned now; forcePrefer is passed along
        // from the request.
        var preferCheck = CheckAddMob(response.inSeatNumber, pos, forcePrefer);
        if (preferCheck == false)
        {
            // SEATIDは上限の上限があるので、リプライ情報あつめついでにRetryする
            this.mobInfoReqRetryWaitList.Add(new ChrInfoRetryWait(response.inSeatNumber, Time.time + 10f, forcePrefer));
            // 作成しない場合はキャンセル処理を行う
            if (response.hp_rate_100 == null || response.hp_rate_100 <= 0)
            {
                mobManager.CancelCreateMobID(null, response.inSeatNumber);
            }

            return;
        }

        // An unknown monster number ends the session. Play is marked invalid and the socket is
        // closed. A message box is shown, and LogoutStart is called from its callback. The seat's
        // creation is cancelled as well.
        var monster = GlobalResources.instance.monsterData.find(response.inMonsterNumber);
        if (monster == null)
        {
            //#4432 リーク受信対応
            SceneManager.invalidGamePlay = true;
            CloseSocket();
            this.StartCoroutine(CommonApiBase.MessageBoxTask(() =>
            {
                LogoutStart();
            }, StringTable.SystemUI9, StringTable.SystemUI11, true));
            mobManager.CancelCreateMobID(null, response.inSeatNumber);
            return;
        }

        // When the mesh is not yet loaded the method returns without creating the mob or queueing
        // a retry. The matching request was already removed above.
        if (mobManager.loadResouceExtra(monster.msh_name) == null)
        {
            return;   //使用モデルのload待ち
        }

        FieldPlayerController monsterCtrl = null;
        // On WvW servers, stationary WvW objects are built with AddNewWvWMob. Every other case,
        // including a missing WvW record, uses AddNewMob.
        if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo))
        {
            var wvwObjectData = GlobalResources.instance.wvwObjectData.FindByID(response.WvwObjectId);
            if (wvwObjectData != null && wvwObjectData.stationaryFlg)
            {
                // WvWスポットの設置武器はHpがなければ作らない
                if (wvwObjectData.isInstallationWeapon && (response.hp_rate_100 == null || response.hp_rate_100.Value <= 0))
                {
                    mobManager.CancelCreateMobID(null, response.inSeatNumber);

                    return;
                }
                else
                {
                    monsterCtrl = mobManager.AddNewWvWMob(response.inSeatNumber, pos, wvwObjectData);
                }
            }
            else
            {
                monsterCtrl = mobManager.AddNewMob(response.inSeatNumber, pos);
            }
        }
        else
        {
            monsterCtrl = mobManager.AddNewMob(response.inSeatNumber, pos);
        }
        monsterCtrl.ResetAliveTime();

        mobManager.loadResouceExtra(monster.msh_name);
        // If InitMob rejects the data, the freshly added GameObject is destroyed and no panel or
        // onAdd notification happens.
        if (monsterCtrl.InitMob(response, monster, mobManager) == false)
        {
            Destroy(monsterCtrl.gameObject);
            return;
        }
        // Server speeds are passed as offsets from 1.0 with float.MaxValue as the second argument.
        // For example, moveSpeed 1.2 passes 0.2 and 0.8 passes -0.2.
        monsterCtrl.SetSpeedBuf(response.moveSpeed - 1.0f, float.MaxValue);
        monsterCtrl.SetAttackSpeedBuf(response.attackSpeed - 1.0f, float.MaxValue);
        monsterCtrl.SetCastSpeedBuf(response.castSpeed - 1.0f, float.MaxValue);

        // Nullable fields fall back to the controller's current values when the server omits them.
        monsterCtrl.stHpRate = response.hp_rate_100 ?? monsterCtrl.stHpRate;
        monsterCtrl.fieldPlayer.teamType = response.teamType ?? monsterCtrl.fieldPlayer.teamType;
        monsterCtrl.IgnoreRangeDisp = ignore_range;

        // The level is applied only when it is present and positive; otherwise stBaseLevel is left
        // unchanged.
        if (response.level != null && response.level > 0) monsterCtrl.stBaseLevel = response.level;

        // Position and rotation are applied after InitMob, so initialisation cannot overwrite the
        // requested placement.
        monsterCtrl.SetPositionImmediate(pos, rot);
        monsterCtrl.overheadPanel = UIManager.inst.overheadRoot.AddPanelOPC(monsterCtrl);
        monsterCtrl.overheadPanel.InitAll();
        SceneManager.mobManager.CheckCreateSeatIDMob(monsterCtrl);
        // onAdd is invoked last, after the position is set and the overhead panel is created and
        // initialised, so listeners see a fully set-up mob.
        SceneManager.mobManager.onAdd.Invoke(monsterCtrl);
    }

    /// <summary>
    /// プレイヤーの情報返信時、必要な情報を取得しプレイヤーのプレハブを生成、必要情報を追加
    /// </summary>
    /// <param name="packetType"></param>
    /// <param name="packet"></param>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_CHRINFO(PacketType packetType, ResponsePacket packet)
    {
        // The pending request for this seat is found and removed exactly as in the MOBINFO
        // handler.
        var response = (ChrInfoResponsePacket)packet;

        // 情報リクエスト済みのチェック
        var requestIndex = charaInfoRequestList.FindIndex(item => item.seatId == response.inSeatNumber);
        CharaInfoRequest? request = null;
        if (requestIndex >= 0)
        {
            request = charaInfoRequestList[requestIndex];
            charaInfoRequestList.RemoveAt(requestIndex);
        }

        // When the team type marks the character as a spectator, no OPC is created.
        if (OPCManager.inst.IsSpectator(response.teamType))
        {
            // 観戦モード
            return;
        }

        // 自プレイヤーならスルー
        if (response.inPlayerNo == mainPlayer.playerNo)
        {
            // chargeスピードの情報を再設定する
            mainPlayer.FieldPlayerCtrl.SetPassib_chargeSpeed(response.base_chargeSpeed);
            return;
        }

        // 自分の座席番号ならスルー
        if (response.inSeatNumber == m_seatNo)
        {
            return;
        }

        // 作成済みならスルー
        var preOPC = opcManager.GetOPCBySeatId(response.inSeatNumber);
        // The handler returns when an OPC already exists for this seat.
        if (preOPC)
        {
            return;
        }

        {
            bool isMatched = false;
            // CheckAddBlackListRegist returning true stops creation. isMatched is only needed for
            // the out argument and is not used here.
            if (opcManager.CheckAddBlackListRegist(response.inPlayerNo, out isMatched))
            {
                return;
            }
        }

        // Event staff (non-zero eventstaff_type) are always preferred and skip both the distance
        // check and CheckAddOtherPlayer.
        var isEvent = (response.eventstaff_type != 0);
        var pos = new Vector3(100f * 100, 100f * 100, -10000f);
        var forcePrefer = isEvent;
        if (request.HasValue)
        {
            pos = request.Value.position;
            forcePrefer = request.Value.forcePrefer || isEvent;
        }

        // 距離チェック
        var ignore_distance = isEvent;
        // ignore_distance is reused: after this block it holds whether the OPC may be created,
        // either because of event staff or because CheckAddOtherPlayer accepted the seat.
        if (ignore_distance == false)
        {
            // ターゲットの半径にいるかチェック
            var targetCenterPos = pos;
            var preferSqrMag = (targetCenterPos - PlayerController.inst.transform.position).sqrMagnitude;
            // Same squared-distance test as for mobs. Characters outside the radius are dropped
            // without a retry entry.
            if (preferSqrMag > playerCtrl.sqr_xxxx_recieve_radius)
            {
                // 描画範囲外なので作成はキャンセルする
                return;
            }

            ignore_distance = CheckAddOtherPlayer(response.inSeatNumber, pos, forcePrefer, response.teamType);
        }

        if (ignore_distance == false)
        {
            // SEATIDは上限の上限があるので、リプライ情報あつめついでにRetryする
            this.opcInfoReqRetryWaitList.Add(new ChrInfoRetryWait(response.inSeatNumber, Time.time + 10f, forcePrefer));
            return;
        }

        // OPCを作成する
        var opcCtrl = opcManager.AddNewOPC(ref response.inSeatNumber, GameConstants.PlayerType.Opc, ref pos,
            ref response.inPlayerNo, ref response.inCharaName, response.guild_no.Value, ref response.alli_no);

        // OPCの設定
        opcCtrl.stBaseLevel = response.level;
        // Profession, guild name, event staff type, reincarnation count and WvW rank are copied
        // onto the new controller before its overhead panel is built.
        opcCtrl.jobNo = response.inProfession;
        opcCtrl.guildName = response.guild_name;
        opcCtrl.stHpRate = response.hp_rate_100 ?? opcCtrl.stHpRate;
        opcCtrl.fieldPlayer.teamType = response.teamType ?? response.teamType.Value;
        opcCtrl.EventstaffType = response.eventstaff_type;
        opcCtrl.ReincarnationCount = response.reincarnationCount;
        // Applies the server's move speed rate and base charge speed to the new controller.
        opcCtrl.SetServerStatus_moveSpeed(response.move_speed_rate);
        opcCtrl.SetWvWPlayerData(response.WvWRank);
        opcCtrl.SetPassib_chargeSpeed(response.base_chargeSpeed);
        opcCtrl.ResetAliveTime();

        // The overhead panel is created and initialised before the auto icon is set, so
        // ShowAutoIcon has a panel to act on.
        opcCtrl.overheadPanel = UIManager.inst.overheadRoot.AddPanelOPC(opcCtrl);
        opcCtrl.overheadPanel.InitAll();

        // A non-zero autorun_status shows the auto icon.
        opcCtrl.ShowAutoIcon(response.autorun_status != 0);

        // onAdd runs last, after the OPC is fully configured and its panel exists.
        SceneManager.opcManager.onAdd.Invoke(opcCtrl);
    }

    /// <summary>
    /// キャラクタの移動を行う
    /// </summary>
    /// <param name="packetType"></param>
    /// <param name="packet"></param>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_POS(PacketType packetType, ResponsePacket packet)
    {
        // Move packets received before login completes are dropped, not deferred.
        if (!isLogined) return;

        var movePacket = (MovePosResponsePacket)packet;
        // The move is resolved by seat number inside MoveCharacter.
        MoveCharacter(movePacket.inSeatNumber, movePacket.pos);
    }
}
