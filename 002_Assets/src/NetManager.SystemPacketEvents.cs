/*
 * Handles the server packets that drive the field for NetManager: movement, skills, traps,
 * avatars, experience, stats, drops, crafting results, emotions, pets and notices. Most handlers
 * cast the generic ResponsePacket to its concrete type, find the target FieldPlayerController by
 * seat number, and forward the packet's values to it or to a manager singleton. The lookup goes
 * through fieldPlayerManager, opcManager, mobManager or GetFieldPlayerCtrlWithRequest. Field
 * actions are ignored until isLogined is set, and controllers whose player is a non-rendering
 * Visitor skip visual updates. Some packets that arrive before their receiver exists are parked in
 * fieldChangePacket, pvpNotifyResponsePacket or opcManager's temporary avatar store.
 */
using System;
using System.Collections.Generic;
using UGUI;
using UnityEngine;
using UGUI.DungeonController;
public partial class NetManager : MonoBehaviour
{
    /// <summary>
    /// The light move packet carries only the two rotation angles inRotX and inRotY, so the
    /// rotation vector is built with a zero z before being passed to MoveCharacter with the
    /// force_prefer and ignore_range flags.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_LIGHT(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined)
        {
            MoveLightResponsePacket moveLightResponsePacket = (MoveLightResponsePacket)packet;
            MoveCharacter(moveLightResponsePacket.inSeatNumber, moveLightResponsePacket.inPos, new Vector3(moveLightResponsePacket.inRotX, moveLightResponsePacket.inRotY, 0f), moveLightResponsePacket.force_prefer, moveLightResponsePacket.ignore_range);
        }
    }

    /// <summary>
    /// The detail packet supplies a full inRot vector and no force_prefer or ignore_range values,
    /// so MoveCharacter uses whatever defaults it declares for those parameters.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_DETAIL(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined)
        {
            MoveDetailResponsePacket moveDetailResponsePacket = (MoveDetailResponsePacket)packet;
            MoveCharacter(moveDetailResponsePacket.inSeatNumber, moveDetailResponsePacket.inPos, moveDetailResponsePacket.inRot);
        }
    }

    /// <summary>
    /// The short packet carries only a position, so null is passed where the rotation would go and
    /// MoveCharacter receives position alone.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_POS_SHORT(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined)
        {
            MovePosShortResponsePacket movePosShortResponsePacket = (MovePosShortResponsePacket)packet;
            MoveCharacter(movePosShortResponsePacket.inSeatNumber, movePosShortResponsePacket.pos, null, movePosShortResponsePacket.force_prefer, movePosShortResponsePacket.ignore_range);
        }
    }

    /// <summary>
    /// The mirror of MOVE_POS_SHORT: null is passed for the position and only the yaw is filled,
    /// giving a rotation of (0, inRotY, 0).
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_MOVE_DIR_Y(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined)
        {
            MoveDirResponsePacket moveDirResponsePacket = (MoveDirResponsePacket)packet;
            MoveCharacter(moveDirResponsePacket.inSeatNumber, null, new Vector3(0f, moveDirResponsePacket.inRotY, 0f), moveDirResponsePacket.force_prefer, moveDirResponsePacket.ignore_range);
        }
    }

    /// <summary>
    /// A forced warp goes through MoveCharacterImmediate with only seat and position, not through
    /// MoveCharacter, and carries no force_prefer or ignore_range flags.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_FORCE_WARP(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined)
        {
            ForceWarpResponsePacket forceWarpResponsePacket = (ForceWarpResponsePacket)packet;
            MoveCharacterImmediate(forceWarpResponsePacket.inSeatNumber, forceWarpResponsePacket.inPos);
        }
    }

    /// <summary>
    /// The packet position is used twice: to find or request the controller for the seat through
    /// GetFieldPlayerCtrlWithRequest, and as the start point handed to SetAdjustMove together with
    /// the target point, skill and target flag.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_ADJUSTMOVE(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined)
        {
            AdjustMoveResponsePacket adjustMoveResponsePacket = (AdjustMoveResponsePacket)packet;
            Vector3 vector = new Vector3(adjustMoveResponsePacket.inX, adjustMoveResponsePacket.inY, adjustMoveResponsePacket.inZ);
            FieldPlayerController fieldPlayerCtrlWithRequest = GetFieldPlayerCtrlWithRequest(adjustMoveResponsePacket.inSeatNumber, vector);
            // The action is applied unless the controller is missing or its player is a Visitor
            // that is not rendering; a rendering Visitor or any non-Visitor player passes. The
            // same guard appears in the cast, jump, rolling and skill handlers below.
            if (!(fieldPlayerCtrlWithRequest == null) && (fieldPlayerCtrlWithRequest.fieldPlayer.playerType != GameConstants.PlayerType.Visitor || fieldPlayerCtrlWithRequest.isRendering))
            {
                fieldPlayerCtrlWithRequest.SetAdjustMove(vector, new Vector3(adjustMoveResponsePacket.inTargetX, adjustMoveResponsePacket.inTargetY, adjustMoveResponsePacket.inTargetZ), adjustMoveResponsePacket.inSkillID, adjustMoveResponsePacket.targetPostSelected);
                // The alive time is refreshed only after an action was actually applied, so
                // skipped Visitors do not have it reset here.
                fieldPlayerCtrlWithRequest.ResetAliveTime();
            }
        }
    }

    /// <summary>
    /// Same flow as ADJUSTMOVE but ends in SetCastSpell; the target point is rebuilt from three
    /// separate inTarget fields.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_CASTSPELL(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined)
        {
            CastSpellResponsePacket castSpellResponsePacket = (CastSpellResponsePacket)packet;
            Vector3 vector = new Vector3(castSpellResponsePacket.inX, castSpellResponsePacket.inY, castSpellResponsePacket.inZ);
            FieldPlayerController fieldPlayerCtrlWithRequest = GetFieldPlayerCtrlWithRequest(castSpellResponsePacket.inSeatNumber, vector);
            if (!(fieldPlayerCtrlWithRequest == null) && (fieldPlayerCtrlWithRequest.fieldPlayer.playerType != GameConstants.PlayerType.Visitor || fieldPlayerCtrlWithRequest.isRendering))
            {
                fieldPlayerCtrlWithRequest.SetCastSpell(vector, new Vector3(castSpellResponsePacket.inTargetX, castSpellResponsePacket.inTargetY, castSpellResponsePacket.inTargetZ), castSpellResponsePacket.inSkillID, castSpellResponsePacket.targetPostSelected);
                fieldPlayerCtrlWithRequest.ResetAliveTime();
            }
        }
    }

    /// <summary>
    /// Unlike the cast and adjust handlers, the packet already carries inPos and inTarget as
    /// vectors, and the local player is treated differently from everyone else.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_INVOKESKILL(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined)
        {
            InvokeSkillResponsePacket invokeSkillResponsePacket = (InvokeSkillResponsePacket)packet;
            Vector3 inPos = invokeSkillResponsePacket.inPos;
            FieldPlayerController fieldPlayerCtrlWithRequest = GetFieldPlayerCtrlWithRequest(invokeSkillResponsePacket.inSeatNumber, inPos);
            if (fieldPlayerCtrlWithRequest != null)
            {
                // When the seat resolves to the local PlayerController, the skill is not replayed;
                // its SkillElement is looked up by inSkillID and queued through addInteruptSkill.
                // The Visitor guard is not applied on this branch.
                if (fieldPlayerCtrlWithRequest == PlayerController.inst)
                {
                    SkillElement el = GlobalResources.instance.skillData.find(invokeSkillResponsePacket.inSkillID);
                    PlayerController.inst.addInteruptSkill(el);
                }
                else if (fieldPlayerCtrlWithRequest.fieldPlayer.playerType != GameConstants.PlayerType.Visitor || fieldPlayerCtrlWithRequest.isRendering)
                {
                    // This packet has no direction, so Vector3.zero is passed as the last argument
                    // of SetInvokeSkill; the WITH_DIRECTION handler passes the packet's direction
                    // there instead.
                    fieldPlayerCtrlWithRequest.SetInvokeSkill(inPos, new Vector3(invokeSkillResponsePacket.inTarget.x, invokeSkillResponsePacket.inTarget.y, invokeSkillResponsePacket.inTarget.z), invokeSkillResponsePacket.inSkillID, invokeSkillResponsePacket.adjust, invokeSkillResponsePacket.targetPostSelected, Vector3.zero);
                    fieldPlayerCtrlWithRequest.ResetAliveTime();
                }
            }
        }
    }

    /// <summary>
    /// Identical to INVOKESKILL apart from the direction field forwarded as the last argument of
    /// SetInvokeSkill.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_INVOKESKILL_WITH_DIRECTION(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined)
        {
            InvokeSkillWithDirectionResponsePacket invokeSkillWithDirectionResponsePacket = (InvokeSkillWithDirectionResponsePacket)packet;
            Vector3 inPos = invokeSkillWithDirectionResponsePacket.inPos;
            FieldPlayerController fieldPlayerCtrlWithRequest = GetFieldPlayerCtrlWithRequest(invokeSkillWithDirectionResponsePacket.inSeatNumber, inPos);
            if (fieldPlayerCtrlWithRequest != null)
            {
                if (fieldPlayerCtrlWithRequest == PlayerController.inst)
                {
                    SkillElement el = GlobalResources.instance.skillData.find(invokeSkillWithDirectionResponsePacket.inSkillID);
                    PlayerController.inst.addInteruptSkill(el);
                }
                else if (fieldPlayerCtrlWithRequest.fieldPlayer.playerType != GameConstants.PlayerType.Visitor || fieldPlayerCtrlWithRequest.isRendering)
                {
                    fieldPlayerCtrlWithRequest.SetInvokeSkill(inPos, new Vector3(invokeSkillWithDirectionResponsePacket.inTarget.x, invokeSkillWithDirectionResponsePacket.inTarget.y, invokeSkillWithDirectionResponsePacket.inTarget.z), invokeSkillWithDirectionResponsePacket.inSkillID, invokeSkillWithDirectionResponsePacket.adjust, invokeSkillWithDirectionResponsePacket.targetPostSelected, invokeSkillWithDirectionResponsePacket.direction);
                    fieldPlayerCtrlWithRequest.ResetAliveTime();
                }
            }
        }
    }

    /// <summary>
    /// Trap packets are processed without the isLogined check, and each TrapInfo in trapInfoS
    /// produces its own set of attack collisions.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_TRAP_KBN(PacketType packetType, ResponsePacket packet)
    {
        TrapInfoResponsePacket trapInfoResponsePacket = (TrapInfoResponsePacket)packet;
        TrapInfo[] trapInfoS = trapInfoResponsePacket.trapInfoS;
        // The loop bound comes from the local trapInfoS array, while the element is read from the
        // packet field again; both refer to the same array.
        for (int i = 0; i < trapInfoS.Length; i++)
        {
            TrapInfo trapInfo = trapInfoResponsePacket.trapInfoS[i];
            SkillElement el = GlobalResources.instance.skillData.find(trapInfo.skill_id);
            // A trap whose skill_id is not found in skillData is skipped silently and the loop
            // continues with the next entry.
            if (el != null)
            {
                // Collisions are registered with GameSystem's attackCollisionManager using the
                // trap's own uid, owner team and seat, invokeStartTime and position; two arguments
                // are passed as null.
                CommonApi.GenerateSkillAttackCollisions(GameSystem.inst.attackCollisionManager, trapInfo.trap_uid, trapInfo.owner_teamType, trapInfo.owner_seatId, null, el, trapInfo.invokeStartTime, null, trapInfo.ownerTargetPostSelected, trapInfo.position);
            }
        }
    }

    /// <summary>
    /// The jump start point comes from inX, inY and inZ, and inInputH and inInputV are forwarded to
    /// SetJumpFrom unchanged.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_JUMP(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined)
        {
            JumpResponsePacket jumpResponsePacket = (JumpResponsePacket)packet;
            Vector3 vector = new Vector3(jumpResponsePacket.inX, jumpResponsePacket.inY, jumpResponsePacket.inZ);
            FieldPlayerController fieldPlayerCtrlWithRequest = GetFieldPlayerCtrlWithRequest(jumpResponsePacket.inSeatNumber, vector);
            if (!(fieldPlayerCtrlWithRequest == null) && (fieldPlayerCtrlWithRequest.fieldPlayer.playerType != GameConstants.PlayerType.Visitor || fieldPlayerCtrlWithRequest.isRendering))
            {
                fieldPlayerCtrlWithRequest.SetJumpFrom(vector, jumpResponsePacket.inInputH, jumpResponsePacket.inInputV);
                fieldPlayerCtrlWithRequest.ResetAliveTime();
            }
        }
    }

    /// <summary>
    /// Both the start point and the rolling direction are rebuilt from separate float fields before
    /// the usual seat lookup and Visitor guard.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_ROLLING(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined)
        {
            RollingResponsePacket rollingResponsePacket = (RollingResponsePacket)packet;
            Vector3 vector = new Vector3(rollingResponsePacket.inX, rollingResponsePacket.inY, rollingResponsePacket.inZ);
            Vector3 direction = new Vector3(rollingResponsePacket.inRotationX, rollingResponsePacket.inRotationY, rollingResponsePacket.inRotationZ);
            FieldPlayerController fieldPlayerCtrlWithRequest = GetFieldPlayerCtrlWithRequest(rollingResponsePacket.inSeatNumber, vector);
            if (!(fieldPlayerCtrlWithRequest == null) && (fieldPlayerCtrlWithRequest.fieldPlayer.playerType != GameConstants.PlayerType.Visitor || fieldPlayerCtrlWithRequest.isRendering))
            {
                fieldPlayerCtrlWithRequest.SetRollingFrom(vector, direction);
                fieldPlayerCtrlWithRequest.ResetAliveTime();
            }
        }
    }

    /// <summary>
    /// Avatar data for the local seat (m_seatNo) is ignored, so only other players are rebuilt by
    /// this handler.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_CHRAVATAR(PacketType packetType, ResponsePacket packet)
    {
        ChrAvatarResponsePacket chrAvatarResponsePacket = (ChrAvatarResponsePacket)packet;
        if (chrAvatarResponsePacket.inSeatNumber == m_seatNo)
        {
            return;
        }
        int inSex_no = chrAvatarResponsePacket.inSex_no;
        int faceId = chrAvatarResponsePacket.inFace_no;
        int hairId = chrAvatarResponsePacket.inHair_no;
        int inBody_color_no = chrAvatarResponsePacket.inBody_color_no;
        int inHair_color_no = chrAvatarResponsePacket.inHair_color_no;
        // Each equipment slot prefers the avatar item and falls back to the real item only when
        // the avatar number is 0; for example avatarRightweapon_no 0 with inRightweapon_no 1203
        // yields 1203, while avatarRightweapon_no 5 yields 5.
        int num = ((chrAvatarResponsePacket.avatarRightweapon_no == 0) ? chrAvatarResponsePacket.inRightweapon_no : chrAvatarResponsePacket.avatarRightweapon_no);
        int num2 = ((chrAvatarResponsePacket.avatarLeftweapon_no == 0) ? chrAvatarResponsePacket.inLeftweapon_no : chrAvatarResponsePacket.avatarLeftweapon_no);
        int num3 = ((chrAvatarResponsePacket.avatarHead_no == 0) ? chrAvatarResponsePacket.inHead_no : chrAvatarResponsePacket.avatarHead_no);
        int num4 = ((chrAvatarResponsePacket.avatarTops_no == 0) ? chrAvatarResponsePacket.inTops_no : chrAvatarResponsePacket.avatarTops_no);
        int num5 = ((chrAvatarResponsePacket.avatarBottoms_no == 0) ? chrAvatarResponsePacket.inBottoms_no : chrAvatarResponsePacket.avatarBottoms_no);
        // Accessories have no fallback: they are read only from the avatar fields, so a 0 there is
        // passed through as 0.
        int accessoryAId = chrAvatarResponsePacket.avatarAccessoryA_no;
        int accessoryBId = chrAvatarResponsePacket.avatarAccessoryB_no;
        int accessoryCId = chrAvatarResponsePacket.avatarAccessoryC_no;
        int accessoryDId = chrAvatarResponsePacket.avatarAccessoryD_no;
        AvatarDisplay avatar = new AvatarDisplay(inSex_no, faceId, hairId, num3, num4, num5, inBody_color_no, inHair_color_no, num, num2, accessoryAId, accessoryBId, accessoryCId, accessoryDId);
        FieldPlayerController fieldPlayerBySeatId = fieldPlayerManager.GetFieldPlayerBySeatId(chrAvatarResponsePacket.inSeatNumber);
        // If no controller exists yet for the seat, the built avatar is stored in opcManager by
        // seat number instead of being applied.
        if (fieldPlayerBySeatId == null)
        {
            opcManager.AddAvatarInfoTemp(chrAvatarResponsePacket.inSeatNumber, avatar);
        }
        else
        {
            // The weapon category is taken from the real right weapon inRightweapon_no, not from
            // the avatar weapon chosen above; when that item is unknown, the category of the first
            // weaponCategoryData element is used.
            ItemElement el = GlobalResources.instance.itemData.find(chrAvatarResponsePacket.inRightweapon_no);
            byte weaponCategoryNo = ((el != null) ? el.itemsubKind : GlobalResources.instance.weaponCategoryData.elements[0].weaponCategoryNo);
            // The avatar is not swapped here; a task is reserved on the controller with a quality
            // chosen by the graphic config for that controller.
            fieldPlayerBySeatId.ReserveSetAvatarTask(avatar, weaponCategoryNo, SceneManager.inst.graphicConfig.GetAvatarQuality(fieldPlayerBySeatId));
        }
    }

    /// <summary>
    /// One packet type covers two cases: experience shown over another seat when inIsMobSeatNumber
    /// is set, and the local player's level otherwise.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_EXP(PacketType packetType, ResponsePacket packet)
    {
        ExpResponsePacket expResponsePacket = (ExpResponsePacket)packet;
        // For the seat case the display is added only if the seat resolves to a controller;
        // otherwise the packet is dropped.
        if (expResponsePacket.inIsMobSeatNumber)
        {
            FieldPlayerController fieldPlayerBySeatId = fieldPlayerManager.GetFieldPlayerBySeatId(expResponsePacket.inMobSeatNumber);
            if (fieldPlayerBySeatId == null)
            {
                return;
            }
            ExpView.Instance.AddExpDisp(expResponsePacket, fieldPlayerBySeatId);
        }
        else if (playerCtrl.playerStatus.level < expResponsePacket.inLevel)
        {
            // Reached only when the packet level is higher than the stored level; an equal or
            // lower level changes nothing, so a repeated packet does not stock a second LvUp
            // effect.
            playerCtrl.AddEffectStock(PlayerController.EffectType.LvUp);
            int level = playerCtrl.playerStatus.level;
            // The old level is captured before the new one is written, because the help check
            // below compares both.
            playerCtrl.playerStatus.level = (short)expResponsePacket.inLevel;
            // The help message fires only when the level crosses into 5 or above: 4 to 6 triggers
            // it, 5 to 6 and 3 to 4 do not.
            if (HelpBookManager.m_inst && level < 5 && expResponsePacket.inLevel >= 5)
            {
                HelpBookManager.m_inst.HelpUpdateMessage(13);
            }
        }
    }

    /// <summary>
    /// Updates the local player's status and HP gauge from a full stat packet.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_CHRSTAT(PacketType packetType, ResponsePacket packet)
    {
        ChrStatResponsePacket chrStatResponsePacket = (ChrStatResponsePacket)packet;
        // A packet with inMaxHP 0 is discarded before any update, so SetHpRate never receives a
        // zero maximum.
        if (chrStatResponsePacket.inMaxHP == 0)
        {
            return;
        }
        playerCtrl.playerStatus.UpdateStatus(chrStatResponsePacket);
        playerCtrl.SetHpRate(chrStatResponsePacket.inHP, chrStatResponsePacket.inMaxHP);
    }

    /// <summary>
    /// The skill adjust status array on the local player is replaced as a whole by the packet's
    /// infoS.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_SKILL_STATUS_INFO(PacketType packetType, ResponsePacket packet)
    {
        SkillAdjustStatusResponse skillAdjustStatusResponse = (SkillAdjustStatusResponse)packet;
        playerCtrl.skillAdjustStatusS = skillAdjustStatusResponse.infoS;
    }

    /// <summary>
    /// While isLoginProgress is true the field change is not started; the packet is kept in
    /// fieldChangePacket, and a later packet in the same window overwrites an earlier one.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_MOBFIELDCHANGE(PacketType packetType, ResponsePacket packet)
    {
        MobfieldChangeResponsePacket mobfieldChangeResponsePacket = (MobfieldChangeResponsePacket)packet;
        if (isLoginProgress)
        {
            fieldChangePacket = mobfieldChangeResponsePacket;
        }
        else
        {
            StartChangeField(mobfieldChangeResponsePacket);
        }
    }

    /// <summary>
    /// Any portal touch response clears SceneManager.invalidGamePlay; the packet's contents are not
    /// read.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_PORTALTOUCH(PacketType packetType, ResponsePacket packet)
    {
        PortalTouchResposePacket portalTouchResposePacket = (PortalTouchResposePacket)packet;
        SceneManager.invalidGamePlay = false;
    }

    /// <summary>
    /// Adds a tower portal at the position given by inX, inY and inZ through portalManager.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_PORTAL_SPAWN(PacketType packetType, ResponsePacket packet)
    {
        PortalSpawnResponsePacket portalSpawnResponsePacket = (PortalSpawnResponsePacket)packet;
        portalManager.AddNewMyTowerPortal(new Vector3(portalSpawnResponsePacket.inX, portalSpawnResponsePacket.inY, portalSpawnResponsePacket.inZ));
    }

    /// <summary>
    /// Reports a drop to the player: a gain window or message chosen by inventory type, then an
    /// effect, then a shortcut refresh.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_MOBDROP_ITEM(PacketType packetType, ResponsePacket packet)
    {
        MobdropResponsePacket mobdropResponsePacket = (MobdropResponsePacket)packet;
        ItemElement el = GlobalResources.instance.itemData.find(mobdropResponsePacket.item_no);
        // An item number unknown to itemData ends the handler before any window, effect or
        // shortcut work.
        if (el == null)
        {
            return;
        }
        // BAG and MATERIAL show a gain window for one item, MATERIAL with isGarage set; every
        // other inventory type falls to the default branch.
        switch (mobdropResponsePacket.gainInventoryType)
        {
            case InventoryType.BAG:
                InformTextWindow.ShowGainItemWindow(el, 1);
                break;
            case InventoryType.MATERIAL:
                InformTextWindow.ShowGainItemWindow(el, 1, isGarage: true);
                break;
            default:
                // During a running evolution dungeon (state Playing) the drop is announced by the
                // DROP_BOXMESSAGE text and a shake of the reward box icon when one exists, instead
                // of an item window.
                if ((bool)EvolutionDungeonController.m_inst && EvolutionDungeonController.m_inst.GetState() == PvController.PvState.Playing)
                {
                    InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.DROP_BOXMESSAGE));
                    if ((bool)RewardBoxIcon.inst)
                    {
                        RewardBoxIcon.inst.ShakeStart();
                    }
                }
                else
                {
                    // Outside that dungeon state the gain window is shown without an explicit
                    // amount.
                    InformTextWindow.ShowGainItemWindow(el);
                }
                break;
        }
        // Only one effect is stocked: IsDigialCurrencyCoin is checked first, so an item that is
        // both currency and rare shows only the DigialCurrency effect.
        if (el.IsDigialCurrencyCoin)
        {
            PlayerController.inst.AddEffectStock(PlayerController.EffectType.DigialCurrency);
        }
        else if (el.IsRareDrop)
        {
            PlayerController.inst.AddEffectStock(PlayerController.EffectType.RareDrop);
        }
        // Items of kind USE that are marked isShortCut start the shortcut refresh as a coroutine
        // on this MonoBehaviour, independent of the inventory type.
        if (el.itemKind == (byte)ItemElementBase.NewItemKind.USE && el.isShortCut != 0)
        {
            StartCoroutine(ShortCutManager.m_inst.ItemShortCutUpdate(mobdropResponsePacket.item_no));
        }
    }

    /// <summary>
    /// Forwards long-running skill info to the seat's controller; the packet is dropped when no
    /// controller exists for seatNo.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_LONGTIMESKILLINFO(PacketType packetType, ResponsePacket packet)
    {
        LongTimeSkillInfoPacket longTimeSkillInfoPacket = (LongTimeSkillInfoPacket)packet;
        FieldPlayerController fieldPlayerBySeatId = fieldPlayerManager.GetFieldPlayerBySeatId(longTimeSkillInfoPacket.seatNo);
        if (!(fieldPlayerBySeatId == null))
        {
            fieldPlayerBySeatId.SetLogTimeSkill(longTimeSkillInfoPacket);
        }
    }

    /// <summary>
    /// Condition packets follow the same rule: applied through SetCondition when the seat resolves,
    /// otherwise dropped.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_CHRCOND(PacketType packetType, ResponsePacket packet)
    {
        CharConditionPacket charConditionPacket = (CharConditionPacket)packet;
        FieldPlayerController fieldPlayerBySeatId = fieldPlayerManager.GetFieldPlayerBySeatId(charConditionPacket.seatNo);
        if (!(fieldPlayerBySeatId == null))
        {
            fieldPlayerBySeatId.SetCondition(charConditionPacket);
        }
    }

    /// <summary>
    /// Full buff packet forwarded to SetBuf for the seat's controller if one exists.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_CHRBUF(PacketType packetType, ResponsePacket packet)
    {
        CharBufPacket charBufPacket = (CharBufPacket)packet;
        FieldPlayerController fieldPlayerBySeatId = fieldPlayerManager.GetFieldPlayerBySeatId(charBufPacket.seatNo);
        if (!(fieldPlayerBySeatId == null))
        {
            fieldPlayerBySeatId.SetBuf(charBufPacket);
        }
    }

    /// <summary>
    /// The minimum buff packet uses the same SetBuf call with its own packet type, so which
    /// overload runs is chosen by the argument type.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_CHRBUF_MIN(PacketType packetType, ResponsePacket packet)
    {
        CharBufMinimumPacket charBufMinimumPacket = (CharBufMinimumPacket)packet;
        FieldPlayerController fieldPlayerBySeatId = fieldPlayerManager.GetFieldPlayerBySeatId(charBufMinimumPacket.seatNo);
        if (!(fieldPlayerBySeatId == null))
        {
            fieldPlayerBySeatId.SetBuf(charBufMinimumPacket);
        }
    }

    /// <summary>
    /// Reports the outcome of a friend request through FriendManager.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_FRIEND_ASK_KBN(PacketType packetType, ResponsePacket packet)
    {
        FriendAskRespons response = (FriendAskRespons)packet;
        List<int> applySendPlayer = FriendManager.m_inst.ApplySendPlayer;
        // If the character number is in FriendManager's ApplySendPlayer list, the result is not
        // reported; Exists scans that list linearly.
        if (applySendPlayer.Exists((int item) => item == response.charactor_no))
        {
            return;
        }
        FriendManager.m_inst.FriendResult(response.result, response.userResult, response.charactor_no);
    }

    /// <summary>
    /// Shared by the single and multi creation handlers: shows a message for each result and asks
    /// for a success or failure effect at the local player's position.
    /// </summary>
    private void RecvCreationMultiPacketNotify(ServerApiResult result, int item_no, int amount, int recipe_no, bool created_in_garage)
    {
        switch (result)
        {
            // Both multi-create full-inventory results and the single-create one show the same
            // SystemUI13 text and start no effect.
            case ServerApiResult.CreateMultiFailedInventoryIsFull:
            case ServerApiResult.CreateMultiFailedInventoryIsFull2:
                InformTextWindow.ShowText(StringTable.SystemUI13);
                break;
            case ServerApiResult.CreateFailedInventoryIsFull:
                InformTextWindow.ShowText(StringTable.SystemUI13);
                break;
            // On success the gain window is shown first, with the item element as found, and only
            // then is the recipe looked up; a missing recipe ends the method without any effect.
            case ServerApiResult.GAMEAPIRESULT_OK:
                {
                    ItemElement element = GlobalResources.instance.itemData.find(item_no);
                    InformTextWindow.ShowGainItemWindow(element, amount);
                    ClientRecipesElement clientRecipesElement = GlobalResources.instance.clientRecipesData.find(recipe_no);
                    if (clientRecipesElement == null)
                    {
                        return;
                    }
                    Vector3 position = PlayerController.inst.transform.position;
                    // The effect choice depends on the item lookup: a known item gets the recipe's
                    // success_effect_id, an unknown one gets failue_effect_id. For example,
                    // recipe_no 12 with a known item_no sends "forceeffect" followed by that
                    // recipe's success_effect_id.
                    if (element != null)
                    {
                        // USE items also refresh their shortcut through a coroutine before the
                        // effect request.
                        if (element.itemKind == (byte)ItemElementBase.NewItemKind.USE)
                        {
                            StartCoroutine(ShortCutManager.m_inst.ItemShortCutUpdate(element.itemNo));
                        }
                        GameCommandApi.RequestDebugEvalSkillCommand(PlayerController.inst.seatId, position, $"forceeffect {clientRecipesElement.success_effect_id}");
                    }
                    else
                    {
                        GameCommandApi.RequestDebugEvalSkillCommand(PlayerController.inst.seatId, position, $"forceeffect {clientRecipesElement.failue_effect_id}");
                    }
                    break;
                }
            default:
                {
                    // Any other result counts as a failure: the SAINO_GOUSEI_LOSE_LOG text is
                    // shown and, if the recipe exists, its failue_effect_id is requested.
                    InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.SAINO_GOUSEI_LOSE_LOG));
                    ClientRecipesElement clientRecipesElement2 = GlobalResources.instance.clientRecipesData.find(recipe_no);
                    if (clientRecipesElement2 == null)
                    {
                        return;
                    }
                    Vector3 position = PlayerController.inst.transform.position;
                    GameCommandApi.RequestDebugEvalSkillCommand(PlayerController.inst.seatId, position, $"forceeffect {clientRecipesElement2.failue_effect_id}");
                    break;
                }
        }
    }

    /// <summary>
    /// Ignored while EquipEvolutionMenuManager.Inst exists; otherwise each entry in the list is
    /// reported on its own.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_CREATION_MULTI_KBN(PacketType packetType, ResponsePacket packet)
    {
        if (!(EquipEvolutionMenuManager.Inst != null))
        {
            CreationListResponsePacket creationListResponsePacket = (CreationListResponsePacket)packet;
            // Every entry shares the packet's item_no and recipe_no but carries its own result and
            // amount, so a list of three entries gives three messages and three effect requests.
            for (int i = 0; i < creationListResponsePacket.list.Length; i++)
            {
                CreationListResponsePacket.CreationList creationResult = creationListResponsePacket.list[i];
                RecvCreationMultiPacketNotify(creationResult.result, creationListResponsePacket.item_no, creationResult.amount, creationListResponsePacket.recipe_no, creationResult.created_in_garage);
            }
        }
    }

    /// <summary>
    /// Single creation result, skipped under the same EquipEvolutionMenuManager condition and
    /// passed to the shared helper.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_CREATION_KBN(PacketType packetType, ResponsePacket packet)
    {
        if (!(EquipEvolutionMenuManager.Inst != null))
        {
            CreationResponsePacket creationResponsePacket = (CreationResponsePacket)packet;
            RecvCreationMultiPacketNotify(creationResponsePacket.result, creationResponsePacket.item_no, creationResponsePacket.amount, creationResponsePacket.recipe_no, creationResponsePacket.created_in_garage);
        }
    }

    /// <summary>
    /// Starts or stops emotions for the seat's controller, with separate handling for mobs.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_EMOTION_KBN(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined)
        {
            EmotionResponsePacket emotionResponsePacket = (EmotionResponsePacket)packet;
            FieldPlayerController fieldPlayerBySeatId = fieldPlayerManager.GetFieldPlayerBySeatId(emotionResponsePacket.seatNo);
            if (!(fieldPlayerBySeatId == null))
            {
                // Mobs take any emotion_no, including 0, through SetMobEmotion without the Visitor
                // check.
                if (fieldPlayerBySeatId.IsMob)
                {
                    fieldPlayerBySeatId.SetMobEmotion(emotionResponsePacket.emotion_no);
                }
                else if (emotionResponsePacket.emotion_no > 0)
                {
                    // A non-rendering Visitor returns here before ResetAliveTime, so its alive
                    // time is not refreshed by a start request.
                    if (fieldPlayerBySeatId.fieldPlayer.playerType == GameConstants.PlayerType.Visitor && !fieldPlayerBySeatId.isRendering)
                    {
                        return;
                    }
                    fieldPlayerBySeatId.SetEmotionStartFrom(emotionResponsePacket.emotion_no, emotionResponsePacket.random_value);
                }
                else if (fieldPlayerBySeatId.getIsEmotioning())
                {
                    // An emotion_no of 0 or less ends the current emotion only when one is
                    // running; otherwise nothing is ended, but the alive time is still reset
                    // below.
                    fieldPlayerBySeatId.SetEmotionEndFrom();
                }
                fieldPlayerBySeatId.ResetAliveTime();
            }
        }
    }

    /// <summary>
    /// Head icons are looked up only through opcManager, so seats known only to other managers are
    /// not affected.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_HEAD_ICON_SET(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined)
        {
            HeadIconSetResponsePacket headIconSetResponsePacket = (HeadIconSetResponsePacket)packet;
            FieldPlayerController oPCBySeatId = opcManager.GetOPCBySeatId(headIconSetResponsePacket.seatNo);
            if (!(oPCBySeatId == null))
            {
                // NONE deletes the icon and TUTORIAL creates an 80 by 80 icon from main_atlas2
                // using the "TutorialMovie" sprite; any other type value leaves the icon
                // unchanged.
                switch ((HeadIconSetResponsePacket.ICON_TYPE)headIconSetResponsePacket.type)
                {
                    case HeadIconSetResponsePacket.ICON_TYPE.NONE:
                        oPCBySeatId.DeleteGeneralIcon();
                        break;
                    case HeadIconSetResponsePacket.ICON_TYPE.TUTORIAL:
                        oPCBySeatId.CreateGeneralIcon(AtlasResources.inst.main_atlas2, "TutorialMovie", new Vector2(80f, 80f));
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Notifies the current dungeon controller of the PvP notice type, or keeps the packet for
    /// later when no dungeon controller exists.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_PVP_NOTIFY(PacketType packetType, ResponsePacket packet)
    {
        PvpNotifyResponsePacket pvpNotifyResponsePacket = (PvpNotifyResponsePacket)packet;
        if (GameSystem.inst.dungeonController != null)
        {
            // After forwarding, the stored field is cleared so an earlier parked notice is not
            // delivered again; the this qualifier separates the field from the local variable of
            // the same name.
            GameSystem.inst.dungeonController.ResponseNotify(pvpNotifyResponsePacket.type);
            this.pvpNotifyResponsePacket = null;
        }
        else
        {
            // With no dungeon controller the packet is parked in the field, replacing any notice
            // already waiting.
            this.pvpNotifyResponsePacket = pvpNotifyResponsePacket;
        }
    }

    /// <summary>
    /// Achievement notices are passed whole to AchievementManager and dropped when no manager
    /// exists.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_ACHIEVE_NOTIFY(PacketType packetType, ResponsePacket packet)
    {
        AchieveNotifyResponsePacket achieveNotifyResponsePacket = (AchieveNotifyResponsePacket)packet;
        if (!(AchievementManager.m_inst == null))
        {
            AchievementManager.m_inst.PacketEventAchievementNotify(achieveNotifyResponsePacket);
        }
    }

    /// <summary>
    /// The full-inventory notice has no payload; SceneManager shows its message.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_INVENTORYNOTIFYFULL(PacketType packetType, ResponsePacket packet)
    {
        SceneManager.ShowInventoryNotifyFullMessage();
    }

    /// <summary>
    /// The paired reduce notice resets the full-inventory message state in SceneManager.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_INVENTORYNOTIFY_REDUCE(PacketType packetType, ResponsePacket packet)
    {
        SceneManager.ResetInventoryNotifyFullMessage();
    }

    /// <summary>
    /// Shows the login bonus message using the packet's chain_total_gain_count.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_EVERYDAYLOGIN_NOTIFY(PacketType packetType, ResponsePacket packet)
    {
        EverydayLoginNotifyResponsePacket everydayLoginNotifyResponsePacket = (EverydayLoginNotifyResponsePacket)packet;
        LoginBonus.ShowBornusMessage(everydayLoginNotifyResponsePacket.chain_total_gain_count);
    }

    /// <summary>
    /// The returned controller is discarded; the call is made for the work
    /// GetFieldPlayerCtrlWithRequest does for the seat and position, with true as its third
    /// argument.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_FORCE_CLIENT_SHOW_SESSION(PacketType packetType, ResponsePacket packet)
    {
        ForceShowSessionResponse forceShowSessionResponse = (ForceShowSessionResponse)packet;
        GetFieldPlayerCtrlWithRequest(forceShowSessionResponse.seatNo, forceShowSessionResponse.pos, true);
    }

    /// <summary>
    /// Removes the seat from mobManager only if it is registered there as a mob.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_FORCE_ENEMY_REMOVE(PacketType packetType, ResponsePacket packet)
    {
        ForceEnemyRemoveResponse forceEnemyRemoveResponse = (ForceEnemyRemoveResponse)packet;
        FieldPlayerController mobBySeatId = mobManager.GetMobBySeatId(forceEnemyRemoveResponse.seatNo);
        if (!(mobBySeatId == null))
        {
            mobManager.Remove(mobBySeatId);
        }
    }

    /// <summary>
    /// Pet state is applied only while SceneManager.inst exists and the pet_no is known to
    /// petsData.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_PET_EQUPPING_STATE(PacketType packetType, ResponsePacket packet)
    {
        if (!(SceneManager.inst == null))
        {
            PetEquippingStateResponse petEquippingStateResponse = (PetEquippingStateResponse)packet;
            PetsElement el = GlobalResources.instance.petsData.find(petEquippingStateResponse.pet_no);
            if (el != null)
            {
                // For the local seat, the pet is left unchanged when a PvController exists and
                // uses a fixed avatar for the local player's team.
                if (petEquippingStateResponse.seatNo == m_seatNo)
                {
                    if ((bool)PvController.m_inst && PvController.m_inst.IsUseFixedAvatar(playerCtrl.fieldPlayer.teamType))
                    {
                        return;
                    }
                    playerCtrl.TakePetNo = petEquippingStateResponse.pet_no;
                }
                else
                {
                    FieldPlayerController oPCBySeatId = opcManager.GetOPCBySeatId(petEquippingStateResponse.seatNo);
                    // Another seat is updated only when it resolves through opcManager and either
                    // no PvController exists or it does not use a fixed avatar for that player's
                    // team.
                    if (!(oPCBySeatId == null) && (!PvController.m_inst || !PvController.m_inst.IsUseFixedAvatar(oPCBySeatId.fieldPlayer.teamType)))
                    {
                        oPCBySeatId.TakePetNo = petEquippingStateResponse.pet_no;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Passes the rest time, team score list and rest start time to the event menu, which must be
    /// open.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_NICOTEAM_GET_SCORE(PacketType packetType, ResponsePacket packet)
    {
        if (!(NicoEventMenuManager.m_instance == null))
        {
            // The handler acts only when packetType is exactly PACKET_TYPE_NICOTEAM_GET_SCORE, so
            // any other type passed in is ignored before the cast.
            if (packetType != PacketType.PACKET_TYPE_NICOTEAM_GET_SCORE)
            {
                return;
            }
            NicoTeamGetTeamScoreResponse nicoTeamGetTeamScoreResponse = (NicoTeamGetTeamScoreResponse)packet;
            NicoEventMenuManager.m_instance.SetScoreInfo(nicoTeamGetTeamScoreResponse.RestTime, nicoTeamGetTeamScoreResponse.InfoS, nicoTeamGetTeamScoreResponse.RestStartTime);
        }
    }

    /// <summary>
    /// Runs only on a WvW server, judged by the current worldNo, and only while the local player is
    /// boarding; then Depianing is called on the installation weapon.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_WVW_FORCE_GET_OUT_WEAPON(PacketType packetType, ResponsePacket packet)
    {
        if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo) && PlayerController.inst.IsBoarding)
        {
            InstallationWeapon.InstallationWeaponExec.Depianing();
        }
    }

    /// <summary>
    /// On WvW servers the weapon update is passed the crew seat's controller from
    /// GetFieldPlayerCtrlWithRequest, whether or not one was found.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE__MOVE_LIGHT_WVW_WEAPON(PacketType packetType, ResponsePacket packet)
    {
        if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
        {
            MoveWvWWeaponResponsePacket moveWvWWeaponResponsePacket = (MoveWvWWeaponResponsePacket)packet;
            FieldPlayerController fieldPlayerCtrlWithRequest = GetFieldPlayerCtrlWithRequest(moveWvWWeaponResponsePacket.crewSeatNumber, moveWvWWeaponResponsePacket.inPos);
            InstallationWeapon.InstallationWeaponExec.UpdateBoardingWeaponWhithFieldPlayer(moveWvWWeaponResponsePacket, fieldPlayerCtrlWithRequest);
        }
    }

    /// <summary>
    /// Same flow and Visitor guard as CASTSPELL, for the weapon variant of the cast packet.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_CASTSPELL_WEAPON_KBN(PacketType packetType, ResponsePacket packet)
    {
        if (isLogined)
        {
            CastSpellInWeaponResponsePacket castSpellInWeaponResponsePacket = (CastSpellInWeaponResponsePacket)packet;
            Vector3 vector = new Vector3(castSpellInWeaponResponsePacket.inX, castSpellInWeaponResponsePacket.inY, castSpellInWeaponResponsePacket.inZ);
            FieldPlayerController fieldPlayerCtrlWithRequest = GetFieldPlayerCtrlWithRequest(castSpellInWeaponResponsePacket.inSeatNumber, vector);
            if (!(fieldPlayerCtrlWithRequest == null) && (fieldPlayerCtrlWithRequest.fieldPlayer.playerType != GameConstants.PlayerType.Visitor || fieldPlayerCtrlWithRequest.isRendering))
            {
                fieldPlayerCtrlWithRequest.SetCastSpell(vector, new Vector3(castSpellInWeaponResponsePacket.inTargetX, castSpellInWeaponResponsePacket.inTargetY, castSpellInWeaponResponsePacket.inTargetZ), castSpellInWeaponResponsePacket.inSkillID, castSpellInWeaponResponsePacket.targetPostSelected);
                fieldPlayerCtrlWithRequest.ResetAliveTime();
            }
        }
    }

    /// <summary>
    /// Shows an OK window with the SERVER_CONNECT_ERROR and SERVER_DISCONNECT strings; the packet's
    /// own fields are not read.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_REFILE_FORCED_MOVE_MAP(PacketType packetType, ResponsePacket packet)
    {
        ReliefForcedMoveMapNoticeResponsePacket reliefForcedMoveMapNoticeResponsePacket = (ReliefForcedMoveMapNoticeResponsePacket)packet;
        OkWindowExec.Create(null, StringTable.GetStringTable(StringTable.TableData.SERVER_CONNECT_ERROR), StringTable.GetStringTable(StringTable.TableData.SERVER_DISCONNECT));
    }

    /// <summary>
    /// Queues the old and current inspection values into TweenMessageManager for display.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_INSPECTION_NOTIFY(PacketType packetType, ResponsePacket packet)
    {
        InspectionNotifyResponsePacket inspectionNotifyResponsePacket = (InspectionNotifyResponsePacket)packet;
        TweenMessageManager.Instance.AddInspectionQueue(inspectionNotifyResponsePacket.oldInspection, inspectionNotifyResponsePacket.nowInspection);
    }

    /// <summary>
    /// Rebuilds a seat's avatar after an equipment reload; unlike CHRAVATAR, a seat with no
    /// controller is not stored for later.
    /// </summary>
    private void ExcuteSystemPacketEvent_PACKET_TYPE_EQUIP_RELOAD(PacketType packetType, ResponsePacket packet)
    {
        EquipReloadResponse equipReloadResponse = (EquipReloadResponse)packet;
        FieldPlayerController fieldPlayerBySeatId = fieldPlayerManager.GetFieldPlayerBySeatId(equipReloadResponse.seatId);
        if (!(fieldPlayerBySeatId == null))
        {
            // Sex, face, hair and the two colours are kept from the controller's current avatar,
            // since the reload packet carries equipment only.
            AvatarDisplay getAvatar = fieldPlayerBySeatId.GetAvatar;
            int sex_no = getAvatar.sex_no;
            int faceId = getAvatar.faceId;
            int hairId = getAvatar.hairId;
            int bodyColorId = getAvatar.bodyColorId;
            int hairColorId = getAvatar.hairColorId;
            // The same slot rule as in CHRAVATAR: a nonzero avatar item wins, and 0 falls back to
            // the equipped item; func(0, 42) gives 42 and func(7, 42) gives 7.
            Func<int, int, int> func = delegate (int avatarId, int equipId)
            {
                if (avatarId != 0)
                {
                    return avatarId;
                }
                return equipId;
            };
            int weapon1 = func(equipReloadResponse.avatarWeapon1ItemNo, equipReloadResponse.Weapon1ItemNo);
            int weapon2 = func(equipReloadResponse.avatarWeapon2ItemNo, equipReloadResponse.Weapon2ItemNo);
            int materialCaps = func(equipReloadResponse.avatarCapsItemNo, equipReloadResponse.CapsItemNo);
            int materialTops = func(equipReloadResponse.avatarTopsItemNo, equipReloadResponse.TopsItemNo);
            int materialBottoms = func(equipReloadResponse.avatarBottomsItemNo, equipReloadResponse.BottomsItemNo);
            // Accessories are read only from the avatar accessory fields, with no equipment
            // fallback.
            int accessoryAId = equipReloadResponse.avatarAccessory1ItemNo;
            int accessoryBId = equipReloadResponse.avatarAccessory2ItemNo;
            int accessoryCId = equipReloadResponse.avatarAccessory3ItemNo;
            int accessoryDId = equipReloadResponse.avatarAccessory4ItemNo;
            AvatarDisplay avatar = new AvatarDisplay(sex_no, faceId, hairId, materialCaps, materialTops, materialBottoms, bodyColorId, hairColorId, weapon1, weapon2, accessoryAId, accessoryBId, accessoryCId, accessoryDId);
            // The weapon category comes from the equipped Weapon1ItemNo, not the avatar weapon;
            // the first weaponCategoryData element is used when that item is unknown.
            ItemElement el = GlobalResources.instance.itemData.find(equipReloadResponse.Weapon1ItemNo);
            byte weaponCategoryNo = ((el != null) ? el.itemsubKind : GlobalResources.instance.weaponCategoryData.elements[0].weaponCategoryNo);
            // Uses OverWriteReserveAvatarTask rather than the ReserveSetAvatarTask used by
            // CHRAVATAR, with quality taken from the graphic config for this controller.
            fieldPlayerBySeatId.OverWriteReserveAvatarTask(avatar, weaponCategoryNo, SceneManager.inst.graphicConfig.GetAvatarQuality(fieldPlayerBySeatId));
        }
    }
}
