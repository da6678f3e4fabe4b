/*
 * Turns server-pushed notification commands, each a command name plus positional string arguments,
 * into client reactions: chat lines, popups, banner queues, WvW log entries and calls into guild,
 * party, quest, raid, room and event managers. The switch reads argS by fixed position and parses
 * numbers with int.Parse, so each case expects the exact argument layout the server sends for that
 * command. Several cases gate output on SceneManager notify flags or on per-player, per-quest or
 * per-raid records kept by QuestUtilBase and UserRaidUtil. The file also computes a per-frame time
 * budget for handling system packets, and a coroutine that looks for a reserved PvP room and
 * spawns its start timer.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;


using ICSharpCode.SharpZipLib.Zip;
using MyRoom;
using UGUI;

public partial class NetManager : MonoBehaviour {

    /// <summary>
    /// Reached with the command name and its arguments; argS[0] is usually a player, guild or quest
    /// identifier. Most cases index argS without a length check and call int.Parse, so a short or
    /// non-numeric argument list throws out of this method instead of being skipped.
    /// </summary>
    static void DoSystemNotifyChatLog(string command, string[] argS) {
        switch (command) {
            default:
                // Unrecognised commands are dropped silently except in development builds, where
                // the raw command name is echoed to chat.
                if (GameSystemBase.DevelopFlag) {
                    Chat.AddSystemMessage("UnknownSystemNotifyChat:" + command);
                }
                break;
            case "wvw_fixed_chat":
                {
                    // argS[0] is the speaker passed to Chat.AddMessage and argS[1] picks the
                    // string entry; an id with no matching entry returns C_none and the message is
                    // dropped.
                    string dataKey = "WvWFixedChat" + argS[1];
                    StringTable.TableData tableData = StringTable.GetDefined(dataKey);
                    if (tableData == StringTable.TableData.C_none) {
                        break;
                    }
                    // The message number defaults to "101" but is replaced by the first value of
                    // the WVW_RESCUE_COMMAND_NO constant when that entry exists.
                    string messageNo = "101";
                    ConstElement e = GlobalResources.instance.constData.Find(GameConstants.WVW_RESCUE_COMMAND_NO);
                    if (e != null) {
                        messageNo = e.value[0];
                    }
                    string trgt = StringTable.GetStringTable(tableData);
                    // Only the message matching that number gets a field name filled into {0}. For
                    // example, with argS {speaker, "101", "12"} and the default number, field 12's
                    // field_jname is substituted; if argS[2] is not a number or field 12 is
                    // unknown, the template text is sent unformatted.
                    if (argS[1] == messageNo && argS.Length >= 3) {
                        int fieldNo = 0;
                        if (Int32.TryParse(argS[2], out fieldNo)) {
                            FieldElement fieldEle = GlobalResources.instance.fieldData.find(fieldNo);
                            if (fieldEle != null) {
                                trgt = string.Format(trgt, fieldEle.field_jname);
                            }
                        }
                    }
                    Chat.AddMessage(argS[0], trgt, ChatType.WVWFIXED, 0, false, 0);
                }
                break;
	        case "wvw_fixed_chat_area":
	        {
		        // Unlike the case above, the key is checked by enum name, so Enum.Parse below
		        // cannot fail once Enum.IsDefined has passed; an undefined name such as an unknown
		        // area id drops the message.
		        string dataHeadKey = "WvWAreaFixedChat" + argS[1];
		        if (!Enum.IsDefined(typeof(StringTable.TableData), dataHeadKey))
		        {
			        break;
		        }
		        StringTable.TableData tableData = (StringTable.TableData)Enum.Parse(typeof(StringTable.TableData), dataHeadKey);
		        string trgtMessage = StringTable.GetStringTable(tableData);
		        Chat.AddMessage(argS[0], trgtMessage, ChatType.WVWFIXED_AREA, 0, false, 0);
		        break;
	        }
            case "notify_worldbuf_all":
                // The whole argument array is handed over unparsed; its layout is handled by
                // WorldSpecialBonus.
                WorldSpecialBonus.AddMsg(argS);
                break;
            case "notify_guild_add":   //そのギルドの他の人へのお知らせ
                // Announces the new member to the rest of the guild, then lets GuildManager
                // refresh the guild name shown for that member.
                Chat.AddSystemMessage(string.Format(StringTable.SystemUI15, argS[0]));
                GuildManager.m_inst.JoinMemberGuildNameUpdate(argS[0]);
                break;
            case "notify_guild_remove":    //そのギルドの他の人へのお知らせ
                GuildManager.m_inst.JoinMemberGuildNameUpdate(argS[0]);
                break;
            //ギルドメンバー加入者へのお知らせ
            case "notify_guild_application":
                Chat.AddSystemMessage(string.Format(StringTable.SystemUI16, argS[0]));
                // The announcement always appears, but the applicant is only added to the apply
                // list when this client holds guild permission.
                if (GuildManager.permmisionFlag) {
                    FriendManager.m_inst.ApplyListAdd(argS[0]);
                }
                break;
            case "notify_guild_recruit_start":
                Chat.AddSystemMessage(string.Format(StringTable.SystemUI17, argS[0]));
                break;
            case "notify_guild_recruit_stop":
                Chat.AddSystemMessage(string.Format(StringTable.SystemUI18, argS[0]));
                break;
            case "notify_guild_info_change":
                Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.C_666));
                break;

            case "notify_character_removed_guild":
                // Both the removal notice and the optional guild-specific line come first; with no
                // arguments guildName is empty and the second line is skipped.
                Chat.AddSystemMessage(string.Format(StringTable.SystemUI19));
                string guildName = argS.Length < 1 ? string.Empty : argS[0];
                if (guildName != string.Empty) {
                    Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.C_670), guildName));
                }

                // Clears the local player's guild name, guild number and alliance number, then
                // refreshes the life bar so the displayed guild tag matches the cleared state.
                PlayerController mainPlayer = PlayerController.inst;
                mainPlayer.guildName = string.Empty;
                mainPlayer.fieldPlayer.guildNo = 0;
                mainPlayer.fieldPlayer.alliNo = 0;
                mainPlayer.LifeBarUpdate(true, true);

                break;
            case "notify_character_changed_guild_permission":
                Chat.AddSystemMessage(string.Format(StringTable.SystemUI20));
                // The flag is flipped, not set from an argument, so local state only stays correct
                // while each notification matches one real change; a repeated notification flips
                // it back.
                GuildManager.permmisionFlag = !GuildManager.permmisionFlag;
                break;
            case "notify_party_join":
                // The same formatted join text goes to chat and to the on-screen inform window,
                // then the party info is refreshed if a party manager exists.
                Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.C_490), argS[0]));
                InformTextWindow.ShowText(string.Format(StringTable.GetStringTable(StringTable.TableData.C_490), argS[0]), false);
                if (PartyManager.inst != null) { PartyManager.inst.notifyPartyInfoUpdate(); }

                break;
            case "notify_party_leave":
                Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.C_492), argS[0]));
                InformTextWindow.ShowText(string.Format(StringTable.GetStringTable(StringTable.TableData.C_492), argS[0]), false);
                break;
            case "notify_party_expel":
                Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.C_491));
                // Only acts while logged in. Inside a quest map the player is forced back to the
                // entrance; otherwise the local party is reset and the accept list is requested
                // again.
                if (inst.isLogin) {
                    if (QuestMapController.instance != null) {
                        QuestMapController.instance.ReturnEntrance(QuestMapController.ReturnType.Forcing);
                    }
                    else if (PartyManager.inst != null) {
                        PartyManager.inst.MyPartyInfoReset();
                        PartyManager.inst.GetPartyAcceptInfo();
                    }
                }
                break;
            case "notify_party_updated_lvsync":
                Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.C_489));
                break;
            case "notify_area_party_diss":
                Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.C_493));
                if (PartyManager.inst != null) { PartyManager.inst.MyPartyInfoReset(); }
                break;
            case "notify_area_party_sece":
                // Reuses the party-leave template, but the player name arrives in argS[1] for this
                // command rather than argS[0].
                Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.C_492), argS[1]));
                break;
            case "notify_guild_levelup":
                Chat.AddSystemMessage(string.Format(StringTable.SystemUI45, argS[0]));
                break;
            case "notify_mail_recieve":
                CommonApi.NotifyMailRecieveTask(MailNotifyWindow.NotifyType.Friend);
                break;
            case "notify_gm_mail_recieve":
                // A null currentServerInfo does not block the mail notice; only a known WvW or
                // sport world does.
                if (ServerInfo.currentServerInfo != null && (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo) || GameConstants.IsSportServer(ServerInfo.currentServerInfo.worldNo))) {
                    // WvW,スポーツサーバは運営からのメールを有効にしない
                    break;
                }

                // A blocked notice is not deferred: the banner, the menu icon and the GM flag
                // below are all skipped.
                if (!SceneManager.inst.NotifyEnable) {  //進行不能のクエスト画面の時は表示させない
                    break;
                }

                // Queues the GM mail banner, adds the mail menu icon and raises the GM notify
                // flag, so the mail window can tell this source apart from friend and guild mail.
                TweenMessageManager.Instance.AddMessageQueue(new ApplyMessage.Info(StringTable.GetStringTable(StringTable.TableData.C_2534), ApplyMessage.TYPE.GM_MAIL));

                MenuIconExec.AddIcon(MenuIconDatas.IconKind.Mail);
                MailNotifyWindow.SetNotifyFlag(MailNotifyWindow.NotifyType.GM, true);

                break;

            case "notify_quest_accept": 
                {
                    // The locale flag only controls the chat text; OnAcceptQuest runs for every
                    // quest number found in questData.
                    int nowNo = int.Parse(argS[0]);
                    QuestElement qEle = GlobalResources.instance.questData.find(nowNo);
                    if (qEle != null) {
                        if (qEle.isPermitLocale) {
                            Chat.AddSystemMessage(string.Format(StringTable.SystemUI46, qEle.quest_name));
                        }

                        GameSystem.inst.questManager.OnAcceptQuest(nowNo);
                    }
                }
                break;

            case "notify_quest_stop":
                {
                    // Same pattern as accept: the text is locale-gated, while OnStopQuest runs
                    // whenever the quest exists.
                    int nowNo = int.Parse(argS[0]);
                    QuestElement qEle = GlobalResources.instance.questData.find(nowNo);
                    if (qEle != null) {
                        if (qEle.isPermitLocale) {
                            Chat.AddSystemMessage(string.Format(StringTable.SystemUI47, qEle.quest_name));
                        }
                        GameSystem.inst.questManager.OnStopQuest(nowNo);
                    }
                }
                break;

            case "notify_quest_finish":
                {
                    // Finishing produces no chat text here; only the quest manager is told, and
                    // only for a known quest.
                    int nowNo = int.Parse(argS[0]);
                    QuestElement qEle = GlobalResources.instance.questData.find(nowNo);
                    if (qEle != null) {
                        GameSystem.inst.questManager.OnClearQuest(nowNo);
                    }
                }
                break;

            case "notify_world_quest_item_clear":
                {
                    int nowNo = int.Parse(argS[0]);
                    QuestElement qEle = GlobalResources.instance.questData.find(nowNo);
                    if (qEle != null && qEle.isPermitLocale) {
                        // argS[1] to argS[3] are counts aligned with targetItem1 to targetItem3.
                        // For example, argS {"500","0","2","0"} announces only the second target
                        // item; zero counts and unknown item ids are skipped.
                        QuestTargetInfo[] targetInfo = new QuestTargetInfo[]{qEle.targetItem1, qEle.targetItem2, qEle.targetItem3};

                        for (int ix = 0; ix < 3; ++ix) {
                            int num = int.Parse(argS[ix + 1]);
                            ItemElement eEle = GlobalResources.instance.itemData.find(targetInfo[ix].id);
                            if (eEle != null && num > 0) {
                                Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.C_2969), eEle.jpName));
                            }
                        }
                    }
                }
                break;

            case "notify_world_quest_clear":
                {
                    int nowNo = int.Parse(argS[0]);
                    QuestElement qEle = GlobalResources.instance.questData.find(nowNo);
                    if (qEle != null && qEle.isPermitLocale) {
                        // Guerrilla raid quests follow the guerrilla notify setting; other world
                        // quests always announce.
                        bool enableFlag = true;
                        if (qEle.isGuerrillaRaidQuest) {
                            enableFlag = SceneManager.inst.GuerrillaNotifyEnable;
                        }

                        if (enableFlag) {
                            Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.C_2970), qEle.quest_name));
                        }
                    }
                    // The portal unlock check runs after any world quest clear, even when the
                    // quest number is unknown or its locale is not permitted.
                    if (SceneManager.portalManager != null) {
                        CommonUtilBase.StartCoroutine(SceneManager.portalManager.PortalUnlockCheck());
                    }
                }
                break;
            case "notify_portal_unlock_check":
                // Lets the server trigger the same portal unlock coroutine on its own, without a
                // quest clear.
                if (SceneManager.portalManager != null) {
                    CommonUtilBase.StartCoroutine(SceneManager.portalManager.PortalUnlockCheck());
                }
                break;
            case "notify_world_quest_start":
                {
                    int nowNo = int.Parse(argS[0]);
                    QuestElement qEle = GlobalResources.instance.questData.find(nowNo);
                    if (qEle != null && qEle.isPermitLocale) {
                        Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.C_2971), qEle.quest_name));
                    }
                }
                break;

            case "notify_que_def":
                {
                    int nowNo = int.Parse(argS[0]);
                    QuestElement qEle = GlobalResources.instance.questData.find(nowNo);
                    if (qEle != null && qEle.isPermitLocale) {
                        // argS[1] to argS[3] are kill counts aligned with targetMob1 to
                        // targetMob3. A count of 3 for a target needing 10 prints the prefix, the
                        // monster name and "[3/10]", and records 3 as that target's progress.
                        QuestTargetInfo[] targetInfo = new QuestTargetInfo[]{qEle.targetMob1, qEle.targetMob2, qEle.targetMob3};
                        int[] nums = new int[]{int.Parse(argS[1]), int.Parse(argS[2]), int.Parse(argS[3])};
                        
                        for (int ix = 0; ix < 3; ++ix) {
                            if (nums[ix] > 0) {
                                Monster enemy = GlobalResources.instance.monsterData.find(targetInfo[ix].id);
                                if (enemy != null) {
                                    Chat.AddSystemMessage(string.Format("{0} {1}[{2}/{3}]", StringTable.GetStringTable(StringTable.TableData.C_2825),
                                                                                                    enemy.monster_jname, nums[ix], targetInfo[ix].num));

                                    SceneManager.questProgressManager.SetTargetMobInfo(nowNo, targetInfo[ix].id, nums[ix]);
                                }
                            }
                        }
                        // Runs after all three counts are applied, so one progress check covers
                        // every updated target; the field objects are then marked with this
                        // quest's state.
                        SceneManager.questProgressManager.ReservationQuestProgressCheck(0.0f, QuestProgressManager.RESERVE_TYPE.DEFEAT);
                        SceneManager.fieldObjectManager.SetQuestState(nowNo, true);
                    }
                }
                break;

            case "notify_que_col":
                {
                    int nowNo = int.Parse(argS[0]);
                    QuestElement qEle = GlobalResources.instance.questData.find(nowNo);
                    if (qEle != null && qEle.isPermitLocale) {
                        // Same flow as the defeat case, using item targets, SetTargetItemInfo and
                        // the COLLECT check type.
                        QuestTargetInfo[] targetInfo = new QuestTargetInfo[]{qEle.targetItem1, qEle.targetItem2, qEle.targetItem3};
                        int[] nums = new int[]{int.Parse(argS[1]), int.Parse(argS[2]), int.Parse(argS[3])};
                        
                        for (int ix = 0; ix < 3; ++ix) {
                            if (nums[ix] > 0) {
                                ItemElement iEle = GlobalResources.instance.itemData.find(targetInfo[ix].id);
                                if (iEle != null) {
                                    Chat.AddSystemMessage(string.Format("{0} {1}[{2}/{3}]", StringTable.GetStringTable(StringTable.TableData.C_2826),
                                                                                                    iEle.jpName, nums[ix], targetInfo[ix].num));
                                    SceneManager.questProgressManager.SetTargetItemInfo(nowNo, targetInfo[ix].id, nums[ix]);
                                }
                            }
                        }

                        SceneManager.questProgressManager.ReservationQuestProgressCheck(0.0f, QuestProgressManager.RESERVE_TYPE.COLLECT);
                        SceneManager.fieldObjectManager.SetQuestState(nowNo, true);
                    }
                }
                break;
            case "notify_world_boss_quest_defeat":
                {
                    int nowNo = int.Parse(argS[0]);
                    // bossIdx indexes the three-entry target array directly, so it must be 0, 1 or
                    // 2.
                    int bossIdx = int.Parse(argS[1]);
                    QuestElement qEle = GlobalResources.instance.questData.find(nowNo);
                    if (qEle != null && qEle.isPermitLocale) {
                        QuestTargetInfo[] targetInfo = new QuestTargetInfo[]{qEle.targetMob1, qEle.targetMob2, qEle.targetMob3};
                        
                        // The field quest state is set even when the boss id is missing from
                        // monsterData; only the chat line depends on it.
                        Monster enemy = GlobalResources.instance.monsterData.find(targetInfo[bossIdx].id);
                        if ( enemy != null ) {
                            Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.C_2972),
                                                                                        enemy.monster_jname));
                        }
                        
                        SceneManager.fieldObjectManager.SetQuestState(nowNo, true);
                    }
                }
                break;

            case "notify_guerrilla_accept":
                {
                    int nowNo = int.Parse(argS[0]);
                    // Shown only when guerrilla notices are enabled, the quest exists, its locale
                    // is permitted and QuestUtilBase reports that this player should see it for
                    // this quest.
                    if (SceneManager.inst.GuerrillaNotifyEnable) {
                        QuestElement qEle = GlobalResources.instance.questData.find(nowNo);
                        if (qEle != null && qEle.isPermitLocale && QuestUtilBase.isGuerrillaAcceptNotify( inst.mainPlayer.playerNo, nowNo ) ) {
                            // The record is written under the same player and quest numbers that
                            // isGuerrillaAcceptNotify just checked, before the accept text is
                            // shown.
                            QuestUtilBase.SetIntGuerrillaAccept(inst.mainPlayer.playerNo, nowNo, 1);
                            InformTextWindow.ShowText(string.Format(StringTable.GetStringTable(StringTable.TableData.C_2840), qEle.quest_name), true);
                        }
                    }
                }
                break;

            case "notify_fort_owner_change":
                {
                    if (TowerAttackController.m_inst != null) {
                        // Both siege commands pass the raw arguments to the tower attack
                        // controller and are ignored when no controller instance exists.
                        TowerAttackController.m_inst.RecieveCrystalBreak(argS);
                    }
                }
                break;

            case "notify_siege_finish":
                {
                    if (TowerAttackController.m_inst != null) {
                        TowerAttackController.m_inst.FinishRecieve(argS);
                    }
                }
                break;

            case "notify_world_login_bonus":
                {
                    if (!SceneManager.inst.NotifyEnable) {  //進行不能のクエスト画面の時は表示させない
                        break;
                    }

                    //ポップアップ表示
                    OkDialog.Create(null, string.Empty, argS[0], UGUI.DialogBase.BackgroundType.Invisible);
                }
                break;
            
            case "notify_siege_activate":
                {
                    // The siege start line appears only while the scene allows siege notices.
                    if (SceneManager.inst.SiegeNotifyEnable) {
                        Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.C_3548));
                    }
                }
                break;

	        case "notify_techbtl_gain":
	        {
		        if (TechBattleRoomController.instance != null) {
			        // A two-value payload is one reward that always goes to the bag. Longer
			        // payloads are triples whose third value is cast to InventoryType; the loop
			        // stops at the last complete triple, so with seven values indices 0 and 3 are
			        // used and index 6 is ignored.
			        if (argS.Length == 2) { //Has no noInv
				        TechBattleRoomController.instance.AddRewardItem(int.Parse(argS[0]), int.Parse(argS[1]), InventoryType.BAG);
			        } else {
				        for (int ix = 0; ix + 2 < argS.Length; ix += 3) {
					        TechBattleRoomController.instance.AddRewardItem(int.Parse(argS[ix]), int.Parse(argS[ix + 1]), (InventoryType)int.Parse(argS[ix + 2]));
				        }
			        }
		        }
		        break;
	        }
	        case "notify_techbtl_progress":
	        {
		        if (TechBattleRoomController.instance != null) {
			        // The kill and remaining counts are required; the player's own kill count is
			        // optional and defaults to 0.
			        TechBattleRoomController.instance.MobKillCount = int.Parse(argS[0]);
			        TechBattleRoomController.instance.MobRemainCount = int.Parse(argS[1]);
			        TechBattleRoomController.instance.MobMyKillCount = argS.Length < 3 ? 0 : int.Parse(argS[2]);
		        }
		        break;
	        }

            case "notify_new_guild_master_ask":
                {
                    // Two table strings are joined on separate lines, then the sender in argS[0]
                    // is added to the guild master request list.
                    Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.C_487)
                                        + "\n"
                                        + StringTable.GetStringTable(StringTable.TableData.C_471));
                    FriendManager.m_inst.ApplyListAddGuildMaster(argS[0]);
                }
                break;

            case "notify_new_guild_master_ans_no":
                {
                    Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.C_1022), argS[0]));
                }
                break;


            case "notify_guild_info_master_change":
                {
                    Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.C_720), argS[0]));
                    // The break sits inside the block here, which ends the case the same way as a
                    // break after it.
                    break;
                }

            case "notify_guild_sub_master_enable":
                {
                    Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.C_667), argS[0]));
                }
                break;

            case "notify_guild_sub_master_disable":
                {
                    Chat.AddSystemMessage(string.Format(StringTable.GetStringTable(StringTable.TableData.C_668), argS[0]));
                }
                break;

            case "notify_newsale":
                {
                    // A platform setting can turn off the sale icon entirely, so nothing is
                    // queried or shown on that platform.
                    if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop) { //nicoなら問い合わせしない
                        break;
                    }

                    MenuIconExec.AddIcon(MenuIconDatas.IconKind.Sale);
                }
                break;
            case "wvw_announce_sp_summon":
                {
                    // argS[0] is the field number and argS[2] the count filled into the summon
                    // text; nothing appears when the field is unknown.
                    int field_no = int.Parse(argS[0]);
                    int reborn_num = int.Parse(argS[2]);
                    FieldElement felem = GlobalResources.instance.fieldData.find(field_no);
                    if (felem != null) {
                        // The same text feeds three outputs: the banner queue, chat and the WvW
                        // log.
                        string msg = string.Format(StringTable.GetStringTable(StringTable.TableData.C_4217), felem.field_jname, reborn_num);
                        TweenMessageManager.Instance.AddMessageQueue(new ApplyMessage.Info(msg, ApplyMessage.TYPE.WvW));
                        Chat.AddSystemMessage(msg);
                        WvWLog.AddMessage(msg);
                    }
                }
                break;

            case "wvw_announce_sp_summon_die":
                {
                    int field_no = int.Parse(argS[0]);
                    int reborn_num = int.Parse(argS[2]);
                    FieldElement felem = GlobalResources.instance.fieldData.find(field_no);
                    if (felem != null) {
                        // Mirrors the summon case with the defeat template C_4218.
                        string msg = string.Format(StringTable.GetStringTable(StringTable.TableData.C_4218), felem.field_jname, reborn_num);

                        TweenMessageManager.Instance.AddMessageQueue(new ApplyMessage.Info(msg, ApplyMessage.TYPE.WvW));
                        Chat.AddSystemMessage(msg);
                        WvWLog.AddMessage(msg);
                    }
                }
                break;

            case "notify_wvw_activate":
                {
                    Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.C_4219));
                    // The WvW start notice goes to both chat and the WvW log.
                    WvWLog.AddMessage(StringTable.GetStringTable(StringTable.TableData.C_4219));
                }
                break;
                
            case "notify_wvw_finish":
                {
                    Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.C_4220));
                    WvWLog.AddMessage(StringTable.GetStringTable(StringTable.TableData.C_4220));
                    // After logging the end notice, the WvW end flow runs as a coroutine on
                    // GameSystem.
                    GameSystem.inst.StartCoroutine(WvWLogoutWindow.EndWvWTask());
                }
                break;

            case "wvw_announce_obj":
                {
                    int field_no = int.Parse(argS[0]);
                    int hp_percent = int.Parse(argS[2]);
                    int team_no = int.Parse(argS[3]);
                    int object_no = int.Parse(argS[4]);

                    // Objective status is only announced to the team that matches the player's own
                    // team type.
                    if ((int)PlayerController.inst.fieldPlayer.teamType == team_no) {
                        FieldElement felem = GlobalResources.instance.fieldData.find(field_no);
                        WvWObjectElement welem = GlobalResources.instance.wvwObjectData.FindByID(object_no);
                        if (felem != null && welem != null) {
                            string objKindName = string.Empty;
                            // The kind name is checked in order obelisk, gate, core; an object
                            // with none of these flags gets an empty kind name.
                            if (welem.isObeliskObject == true) {
                                objKindName = StringTable.GetStringTable(StringTable.TableData.C_4222);
                            } else if (welem.isGateDefObject == true) {
                                objKindName = StringTable.GetStringTable(StringTable.TableData.C_4223);
                            } else if (welem.isCoreObject == true) {
                                objKindName = StringTable.GetStringTable(StringTable.TableData.C_4224);
                            }
                            string hpState = string.Empty;
                            // HP buckets: above 70, 41 to 70, 21 to 40, and 20 or less. For
                            // example, 71 gives C_4225, 70 gives C_4226 and 40 gives C_4227.
                            if (hp_percent > 70) {
                                hpState = StringTable.GetStringTable(StringTable.TableData.C_4225);
                            } else if (hp_percent > 40) {
                                hpState =StringTable.GetStringTable(StringTable.TableData.C_4226);
                            } else if (hp_percent > 20) {
                                hpState = StringTable.GetStringTable(StringTable.TableData.C_4227);
                            } else {
                                hpState = StringTable.GetStringTable(StringTable.TableData.C_4228);
                            }
                            string msg = string.Format(StringTable.GetStringTable(StringTable.TableData.C_4221), felem.field_jname, objKindName, hpState);

                            TweenMessageManager.Instance.AddMessageQueue(new ApplyMessage.Info(msg, ApplyMessage.TYPE.WvW));
                            Chat.AddSystemMessage(msg);
                            WvWLog.AddMessage(msg);
                        }
                    }
                }
                break;
            case "notify_wvw_crystal":
                {
                    int point = int.Parse(argS[0]);
                    string msgTemplate = string.Empty;
                    // The sign picks the gain or loss template and the magnitude fills it, so -5
                    // shows the loss text with 5; a value of 0 shows nothing.
                    if (point > 0) {
                        msgTemplate = StringTable.GetStringTable(StringTable.TableData.C_4229);
                    } else if (point < 0) {
                        msgTemplate = StringTable.GetStringTable(StringTable.TableData.C_4230);
                    }
                    if (msgTemplate != string.Empty) {
                        string msg = string.Format(msgTemplate, Mathf.Abs(point));
                        InformTextWindow.ShowText(msg, true);
                        Chat.AddSystemMessage(msg);
                        WvWLog.AddMessage(msg);
                    }
                }
                break;

            case "wvw_occupy_announce":
                {
                    int field_no = int.Parse(argS[0]);
                    int force_type = int.Parse(argS[1]);
                    int occupy_type = int.Parse(argS[2]);
                    FieldElement felem = GlobalResources.instance.fieldData.find(field_no);
                    if (felem != null) {
                        string msgForceType = string.Empty;
                        // Force types 1 to 3 map to names. Any other value produces no
                        // announcement, but it is still applied to the force objects below.
                        if (force_type == 1) {
                            msgForceType = StringTable.GetStringTable(StringTable.TableData.C_4129);
                        } else if (force_type == 2) {
                            msgForceType = StringTable.GetStringTable(StringTable.TableData.C_4130);
                        } else if (force_type == 3) {
                            msgForceType = StringTable.GetStringTable(StringTable.TableData.C_4131);
                        }
                        if (msgForceType != string.Empty) {
                            string msg = string.Empty;
                            // occupy_type 1 fills the template as force then field; any other
                            // value uses the other template as field then force.
                            if (occupy_type == 1) {
                                msg = string.Format(StringTable.GetStringTable(StringTable.TableData.C_4232), msgForceType, felem.field_jname);
                            } else {
                                msg = string.Format(StringTable.GetStringTable(StringTable.TableData.C_4231), felem.field_jname, msgForceType);
                            }

                            //一定のログ数までのメッセージと同じものがあったらログを付けない
                            bool addLogFlag = true;
                            // Only the two newest log entries are compared. With a log ending A,
                            // B, a new A is suppressed; with A, B, C, only C and B are checked, so
                            // A is shown again.
                            int checkLogCount = 0;
                            for (int ix = WvWLog.Instance.Log.Count - 1; ix >= 0; --ix) {
                                if (checkLogCount >= 2) {
                                    //チェック取りやめ
                                    break;
                                }
                                if (WvWLog.Instance.Log[ix] == msg) {
                                    //メッセージが一緒
                                    addLogFlag = false;
                                    break;
                                }
                                checkLogCount++;
                            }
                            // A duplicate skips all three outputs, not only the log entry.
                            if (addLogFlag == true) {
                                TweenMessageManager.Instance.AddMessageQueue(new ApplyMessage.Info(msg, ApplyMessage.TYPE.WvW));
                                Chat.AddSystemMessage(msg);
                                WvWLog.AddMessage(msg);
                            }
                        }
                    }
                    // The force type is applied outside the message checks, so it takes effect
                    // even when the field is unknown or the text was suppressed.
                    int checkFieldNo = inst.channelFieldNo;
                    // This applies when the announced field is the player's channel field, or when
                    // an occupy_type 1 announcement arrives while the player's field is reported
                    // as affected by a core field.
                    if (field_no == checkFieldNo || (occupy_type == 1 && GlobalResources.instance.wvwFieldData.IsAffectedByCoreField(checkFieldNo))) {
                        SceneManager.wvwForceObjectManager.SetForceType(force_type);
                    }
                }
                break;

            case "wvw_announce_routine":
                {
                    // Arguments come in (force type, value) pairs; the bound idx < Length - 1
                    // drops an odd trailing value, so {"1","30","2","25","9"} yields two pairs.
                    CompactDictionary<int, int> force_inv = new CompactDictionary<int, int>();
                    for (int idx = 0; idx < argS.Length - 1; idx += 2) {
                        int force_type = int.Parse(argS[idx]);
                        int inv = int.Parse(argS[idx + 1]);
                        force_inv.Add(force_type, inv);
                    }
                    // Starts from the heading text, then adds one formatted segment per force that
                    // has a name, each followed by a space; forces without a name are left out.
                    string msg = StringTable.GetStringTable(StringTable.TableData.C_4233) + " ";
                    foreach (KeyValuePair<int, int> keyValue in force_inv.GetEnumerable()) {
                        string forceName = WvWForceInfoControler.GetForceName(keyValue.Key);
                        if (!string.IsNullOrEmpty(forceName)) {
                            msg += string.Format(StringTable.GetStringTable(StringTable.TableData.C_4234), forceName, keyValue.Value) + " ";
                        }
                    }
                    Chat.AddSystemMessage(msg);
                    WvWLog.AddMessage(msg);
                }
                break;

	        case "notify_user_raid_start":
	        {
		        int raidNo = int.Parse(argS[0]);
		        int fieldNo = int.Parse(argS[1]);
		        int numUserRaid = int.Parse(argS[2]);
		        // Layout is raid number, field number, total user raid count and the starting
		        // player's name.
		        string userName = argS[3];

		        if (SceneManager.inst.RaidNotifyEnable) {
			        // The total count is saved whenever raid notices are enabled, even if this
			        // raid's start was already announced.
			        UserRaidUtil.SaveUserRaidTotalNum(numUserRaid);

			        // The start is shown once per player and raid: the record is set to 1 for the
			        // same pair before the text is built.
			        if (UserRaidUtil.isUserRaidStartNotify(inst.mainPlayer.playerNo, raidNo)) {
				        UserRaidUtil.SetIntUserRaidStart(inst.mainPlayer.playerNo, raidNo, 1);
				        var fieldInfo = GlobalResources.instance.fieldData.find(fieldNo);
				        if (fieldInfo != null) {
					        string str = string.Format(StringTable.GetStringTable(StringTable.TableData.C_4401), userName, fieldInfo.field_jname);
					        InformTextWindow.ShowText(str, true);
					        Chat.AddSystemMessage(str);
				        }
			        }
		        }
		        break;
	        }

	        case "notify_user_raid_clear":
	        {
		        int raid_clear_num = int.Parse(argS[0]);
		        int numUserRaid = int.Parse(argS[1]);
		        // The raid number is optional; without it (-1) every clear is announced, while
		        // with it the per-player clear record decides and is set when shown.
		        int raidNoForEvent = argS.Length < 3 ? -1 : int.Parse(argS[2]);
		        if (SceneManager.inst.RaidNotifyEnable) {
			        UserRaidUtil.SaveUserRaidTotalNum(numUserRaid);
			        bool isNotify = true;
			        if (raidNoForEvent >= 0) {
				        if (UserRaidUtil.isUserRaidClearNotify(inst.mainPlayer.playerNo, raidNoForEvent)) {
					        isNotify = true;
					        UserRaidUtil.SetIntUserRaidClear(inst.mainPlayer.playerNo, raidNoForEvent, 1);
				        } else {
					        isNotify = false;
				        }
			        }

			        if (isNotify) {
				        string str = string.Format(StringTable.GetStringTable(StringTable.TableData.C_4402), raid_clear_num);
				        InformTextWindow.ShowText(str, true);
				        Chat.AddSystemMessage(str);
			        }
		        }
		        break;
	        }

	        case "notify_user_raid_acc_clear":
	        {
		        // Unlike the plain clear notice, here the raid number is required and the per-raid
		        // clear record always decides whether anything is shown.
		        int raidNoForEvent = int.Parse(argS[0]);
		        int raid_acc_clear_num = int.Parse(argS[1]);
		        int numUserRaid = int.Parse(argS[2]);
		        if (SceneManager.inst.RaidNotifyEnable) {
			        UserRaidUtil.SaveUserRaidTotalNum(numUserRaid);
			        if (UserRaidUtil.isUserRaidClearNotify(inst.mainPlayer.playerNo, raidNoForEvent)) {
				        UserRaidUtil.SetIntUserRaidClear(inst.mainPlayer.playerNo, raidNoForEvent, 1);

				        string str = string.Format(StringTable.GetStringTable(StringTable.TableData.C_4403), raid_acc_clear_num);
				        InformTextWindow.ShowText(str, true);
				        Chat.AddSystemMessage(str);
			        }
		        }
		        break;
	        }

	        case "notify_user_raid_fail":
	        {
		        int raid_clear_time = int.Parse(argS[0]);
		        // Both trailing values are optional. The total is only saved when a positive value
		        // arrived, and a missing raid number means the failure is always announced.
		        int numUserRaid = argS.Length < 2 ? -1 : int.Parse(argS[1]);
		        int raidNoForEvent = argS.Length < 3 ? -1 : int.Parse(argS[2]);
		        if (SceneManager.inst.RaidNotifyEnable) {
			        if (numUserRaid > 0) {
				        UserRaidUtil.SaveUserRaidTotalNum(numUserRaid);
			        }
			        bool isNotify = true;
			        if (raidNoForEvent >= 0) {
				        if (UserRaidUtil.isUserRaidFailNotify(inst.mainPlayer.playerNo, raidNoForEvent)) {
					        isNotify = true;
					        UserRaidUtil.SetIntUserRaidFail(inst.mainPlayer.playerNo, raidNoForEvent, 1);
				        } else {
					        isNotify = false;
				        }
			        }

			        if (isNotify) {
				        string str = string.Format(StringTable.GetStringTable(StringTable.TableData.C_4404), raid_clear_time);
				        InformTextWindow.ShowText(str, true);
				        Chat.AddSystemMessage(str);
			        }
		        }
		        break;
	        }

            case "notify_guild_mail_recieve":
                {
                    CommonApi.NotifyMailRecieveTask(MailNotifyWindow.NotifyType.Guild);
                }
                break;

            case "notify_guild_room_open":
                {
                    Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.C_823));
                    inst.isGuildRoomOpen = true;
                }
                break;

            case "notify_guild_layout_change":
                {
                    var guildRoomMapNo = 0;
                    // The guild room field comes from the GuildRoomMapNo constant and stays 0 when
                    // the entry is missing or its first value does not parse.
                    ConstElement e = GlobalResources.instance.constData.Find("GuildRoomMapNo");
                    if (e != null) {
                        int.TryParse(e.value[0], out guildRoomMapNo);
                    }
                    // Only players currently in the guild room field are told; confirming the
                    // dialog reloads the town scene with the facility loading screen.
                    if (guildRoomMapNo == inst.channelFieldNo) {
                        OKWindowWithMultiMessage.Create(
                            () => {
                                CommonUtil.LoadSceneWithInformTask("TownScene", "LoadingFacility", 0);
                            },
                            StringTable.GetStringTable(StringTable.TableData.C_4702),
                            StringTable.GetStringTable(StringTable.TableData.C_4948));
                    }
                }
                break;

            case "notify_myroom_layout_change":
                {
                    // The task is created and executed at once for every layout change notice.
                    var task = new MyRoomEdit.MyRoomLayoutChangeTask();
                    task.Execute();
                }
                break;

            case "notify_myrooom_owner_logout":
                {
                    // These three commands share MyRoomKickedOutTask and differ only in the table
                    // text passed to it.
                    var task = new MyRoomEdit.MyRoomKickedOutTask();
                    task.Execute(StringTable.GetStringTable(StringTable.TableData.C_5252));
                }
                break;

            case "notify_myrooom_change_type":
                {
                    var task = new MyRoomEdit.MyRoomKickedOutTask();
                    task.Execute(StringTable.GetStringTable(StringTable.TableData.C_5262));
                }
                break;

            case "notify_myroom_remove_friend":
                {
                    var task = new MyRoomEdit.MyRoomKickedOutTask();
                    task.Execute(StringTable.GetStringTable(StringTable.TableData.C_5265));
                }
                break;

        case "notify_challlange_portal":
            Chat.AddSystemMessage(StringTable.GetStringTable(StringTable.TableData.C_3784));
            UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.C_3784), true);
            break;

        case "notify_sangokusi_start":
            // The start and finish effects are created only when the event menu manager instance
            // exists.
            if (NicoEventMenuManager.m_instance != null) {
                NicoEventMenuManager.m_instance.CreateStartEffect();
            }
            break;

        case "notify_sangokusi_finish":
            if (NicoEventMenuManager.m_instance != null) {
                NicoEventMenuManager.m_instance.CreateFinishEffect();
            }
            break;

        case "notify_ev201509_start":
            // The event controller reference is tested for truth before use, so nothing runs when
            // it is not set.
            if (GameSystem.inst.battleRoyaleEventController) {
                GameSystem.inst.battleRoyaleEventController.CreateStartEffect();
            }
            break;

        case "notify_ev201509_finish":
            if (GameSystem.inst.battleRoyaleEventController) {
                GameSystem.inst.battleRoyaleEventController.CreateFinishEffect();
            }
            break;

            case "notify_switch_party_exp_type":
                {
                    int mode = int.Parse(argS[0]);
                    // The integer is cast straight to PartyExpMode without a range check before
                    // the message is shown.
                    PartyMessage.ShowChangePartyTypeMessage((PartyMessage.PartyExpMode)mode); 
                }
                break;

            case "exec_gain_exp_rate":
                {
                    int changeType = int.Parse(argS[0]);
                    // Only the two listed result codes show a yellow inform text; any other change
                    // type is ignored.
                    switch (changeType) {
                        case (int)ServerApiResult.GAINEXP_NEW_RECORD:
                            InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.C_278), true, Color.yellow);
                            break;
                        case (int)ServerApiResult.RaceCompeteRecordRefresh:
                            InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.C_5510), true, Color.yellow);
                            break;
                    }
                }
                break;


        }   //end switch
    }
    
    //システムメッセージを一度にどのくらい実行するか管理する処理
    private float systemPacketExecMaxTime { get {return this.allPacketExecMaxTime * NetManager.fadeTime; } }
    /// <summary>
    /// Half a frame in milliseconds, with the rate capped at 60 and an unset target rate (0 or
    /// below) treated as 60. A target of 30 gives about 16.7 ms; 60 or 120 gives about 8.3 ms.
    /// systemPacketExecMaxTime scales this budget by NetManager.fadeTime.
    /// </summary>
    private float allPacketExecMaxTime {
        get {  
            return 1000.0f/Mathf.Min(Application.targetFrameRate>0 ? Application.targetFrameRate : 60.0f, 60.0f)*0.5f; 
        }
    }

    // サーバー側で未取得の予約ルームがないかのチェック
    private Coroutine CheckPvReserve() {
        // Returns the started Coroutine so a caller can yield on it until the reserve check
        // finishes.
        return StartCoroutine(CheckPvReserveInternal());
    }

    private IEnumerator CheckPvReserveInternal() {
        // An existing start timer means a reserve is already being shown, so no second check or
        // timer is made.
        if(PvStartTimer.inst) {
            yield break;
        }
        
        long id = 0;
        int time = 0;

        // The list call's callback stores the reserved map uid; an id of 0 means the server has no
        // reserved room for this player and the check stops.
        yield return CommonApi.PvpListRoomStart(res =>{
            id = res.reserve_map_uid;
        });
        
        if (id == 0) {
            yield break;
        }

        // If the detail result has no value, the wait time stays 0 and the timer below is still
        // created with 0 seconds.
        yield return CommonApi.PvpGetRoomDetailStart(res =>{
            if(!res.HasValue) return;

            time = res.Value.waitTime_sec;
        }, id);
        
        // The timer prefab is loaded from Resources and instantiated; Init is then called through
        // PvStartTimer.inst, so the new instance must have set that static by this point.
        var timerObj = Resources.Load("ui/PvRoomCreate/PvStartTimer");
        Instantiate(timerObj);
        PvStartTimer.inst.Init(time, id);
        
        yield break;
    }
}
