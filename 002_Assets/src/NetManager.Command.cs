/*
 * Applies text commands pushed from the server to the running game. DoCommand receives a command
 * name and its already split string arguments, parses them (floats always with the invariant
 * culture), and hands the values to field players, portals, NPCs, dialogs or shared NetManager
 * state. Many cases first resolve a field player by seat number and silently do nothing when no
 * player holds that seat. Parsing uses int.Parse and float.Parse without a catch here, so a
 * missing or malformed argument throws out of DoCommand. A command name that matches no case is
 * ignored.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public partial class NetManager : MonoBehaviour
{
	//=========================================================================
	// system function

	//-------------------------------------------------------------------------
	// コマンド受信
	void DoCommand( string command, string[] argS )
	{
		switch( command )
		{
		// Recognized and deliberately does nothing, so this command never reaches any other
		// handling.
		case "NOTIFY_UK_COMMAND":break;
		// Reassigns the owner seat of the player at seat argS[0] to seat argS[1], both given as
		// integer seat numbers.
		case "test_set_owner":
			{
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					fpc.fieldPlayer.ownerSeatId = (SeatNo)int.Parse( argS[ 1 ] );
				}
			}
			break;
		case "notify_guild_garage_change":  // ギルドガレージ変更通知
			// The garage manager may not exist in the current scene, so the notification is
			// dropped when its instance is null.
			if( GuildGarageManager.m_inst != null ){
				GuildGarageManager.m_inst.GarageChangeTask();
			}
			break;
		case "guild_name_update":  // ギルド名変更通知
			if (PlayerController.inst != null){
				PlayerController.inst.GuildInfoUpdate();	// プレイヤー名情報変更イベント
			}
			// The guild room check runs even when there is no local player controller to refresh.
			CommonApi.GuildRoomOpenCheck();
			break;
		// Five command names share this block. Only the two projectile names resolve the owner's
		// field player. For the explode names the owner field player stays null and only team and
		// seat identify the attacker.
		case "explode_test":
		case "projectile_test":
		case "explode":
		case "explode_land":
		case "projectile":
			{
				// 地上での爆発開始
				// format:explode_land owner-team-type owner-seat-id この世界にあたる位置 skill-detail-id (行きたい向き) (ターゲットのいる位置) (optional)ターゲットの実際にダメージを判定する位置
				GameConstants.TeamType type = (GameConstants.TeamType)int.Parse( argS[ 0 ] );
				SeatNo seatNo = (SeatNo)int.Parse( argS[ 1 ] );
				Vector3 hit			= new Vector3( float.Parse( argS[ 2 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 3 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 4 ], CultureInfo.InvariantCulture ) );
				SkillElement detail = GlobalResources.instance.skillData.find( int.Parse( argS[ 5 ] ) );
				// With fewer than eight arguments the travel direction defaults to
				// Vector3.forward. Otherwise it is read from elements 7 to 9, and element 6 is not
				// read by this block.
				Vector3 goDirection = argS.Length < 8 ? Vector3.forward : new Vector3( float.Parse( argS[ 7 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 8 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 9 ], CultureInfo.InvariantCulture ) );
				FieldPlayerController fpc = null;
				if( command == "projectile_test" || command == "projectile" )
				{
					fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( seatNo );
				}
				// An unknown skill detail id makes find return null, and then no collision is
				// generated.
				if( detail != null )
				{
					// Both branches pass the same arguments, including hit as both the spawn
					// position and the target position, with attack count 1 and the current
					// Time.time.
					if (command == "explode_land") {
						CommonApi.GenerateSkillAttackCollisions (GameSystem.inst.attackCollisionManager, 0, type, seatNo, fpc == null ? null : fpc.fieldPlayer, detail, 
						                                         Time.time, null, true, hit, 1, hit, goDirection);
					} else {
						CommonApi.GenerateSkillAttackCollisions (GameSystem.inst.attackCollisionManager, 0, type, seatNo, fpc == null ? null : fpc.fieldPlayer, detail, 
						                                         Time.time, null, true, hit, 1, hit, goDirection);

					}
				}
			}
			break;
		case "explode_tgt":
			{
				// ターゲット位置での爆発
				// format:explode_tgt owner-team-type owner-seat-id この世界にあたる位置 target-seat-id skill-detail-id (ターゲットのいる位置) (optional)ターゲットの実際にダメージを判定する位置
				GameConstants.TeamType type = (GameConstants.TeamType)int.Parse( argS[ 0 ] );
				SeatNo seatNo = (SeatNo)int.Parse( argS[ 1 ] );
				Vector3 hit			= new Vector3( float.Parse( argS[ 2 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 3 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 4 ], CultureInfo.InvariantCulture ) );
				// Unlike the explode block, the skill detail id sits at index 6 because the target
				// seat takes index 5.
				SeatNo targetSeatNo = (SeatNo)int.Parse( argS[ 5 ] );
				SkillElement detail = GlobalResources.instance.skillData.find( int.Parse( argS[ 6 ] ) );
				// fpc is never assigned in this block, so the owner field player passed on is
				// always null.
				FieldPlayerController fpc = null;
				FieldPlayerController target = FieldPlayerManager.inst.GetFieldPlayerBySeatId( targetSeatNo );
				// The fallback direction is the target's facing when the target exists, and
				// Vector3.zero when it does not.
				Vector3 forward = target != null ? target.transform.forward : Vector3.zero;
				// An explicit direction needs at least nine arguments and is read from elements 8
				// to 10; element 7 is not read here.
				Vector3 direction = argS.Length < 9 ? forward : new Vector3( float.Parse( argS[ 8 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 9 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 10 ], CultureInfo.InvariantCulture ) );
				if( detail != null )
				{
					// With a live target the collision aims at the target's current transform
					// position. Without one it aims back at the hit point itself.
					if( target != null )
					{
						CommonApi.GenerateSkillAttackCollisions (GameSystem.inst.attackCollisionManager, 0, type, seatNo, fpc == null ? null : fpc.fieldPlayer, detail, 
						                                         Time.time, null, true, hit, 1, target.transform.position, direction);

					} else {
						CommonApi.GenerateSkillAttackCollisions (GameSystem.inst.attackCollisionManager, 0, type, seatNo, fpc == null ? null : fpc.fieldPlayer, detail, 
						                                         Time.time, null, true, hit, 1, hit, direction);
					}
				}
			}
			break;
		case "creation":
			{
				// 生成結果
				// format:creation 結果コード 指定・完成アイテムID 指定した生成物で作れた個数
				ServerApiResult code = (ServerApiResult)int.Parse( argS[ 0 ] );
				// Any result code other than OK produces the failure message with the enum value's
				// name or number.
				if( code == ServerApiResult.GAMEAPIRESULT_OK )
				{
					ItemElement ele = GlobalResources.instance.itemData.find( int.Parse( argS[ 1 ] ) );
					// An unknown item id still shows a success message, with "????" in place of
					// the name. The count in argS[2] is appended as raw text without parsing.
					CommonApiBase.MessageBoxStart( "生成成功:" + ( ele == null ? "????" : ele.jpName ) + "×" + argS[ 2 ] );
				}
				else
				{
					CommonApiBase.MessageBoxStart( "生成失敗:" + code );
				}
			}
			break;
		case "hide":
			{
				// 対象を一定時間隠す
				// format:hide SeatID 残り時間(Float) 歩行速度倍率
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					float hideRestTime = float.Parse( argS[ 1 ], CultureInfo.InvariantCulture );
					// The walk rate arrives scaled and is divided by displayPriorityOverThreshold,
					// the same divisor applied to the up*Rate buffs and the revive hp percentage.
					// The remaining hide time is passed through unscaled.
					float walkRate = float.Parse( argS[ 2 ], CultureInfo.InvariantCulture ) / displayPriorityOverThreshold;
					fpc.SetBuf_HideRestTimeWalkRate(hideRestTime, walkRate);
				}	
			}
			break;
		case "makePortal":
			{
				// Every makePortal argument is optional. With three or fewer arguments the
				// position is Vector3.zero, and with four or fewer the field number is 0.
				Vector3 pos = argS.Length > 2 ? new Vector3( float.Parse( argS[ 0 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 2 ], CultureInfo.InvariantCulture ) ) : Vector3.zero;
				int fieldNo = argS.Length > 3 ? int.Parse( argS[ 3 ] ) : 0;
				// The destination stays null unless at least seven arguments are present. The
				// direction at index 7 and the action flow at index 8 default to 0.
				Vector3? toPos = argS.Length > 6 ? new Vector3( float.Parse( argS[ 4 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 5 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 6 ], CultureInfo.InvariantCulture ) ) : null;
				float toDir = argS.Length > 7 ? float.Parse( argS[7], CultureInfo.InvariantCulture ) : 0;
				int actionFlow = argS.Length > 8 ? int.Parse( argS[8] ) : 0;

				// While a challenge dungeon controller instance exists, only field number and
				// position are used. The destination and action flow apply only to the normal
				// portal path.
				if (CDgnController.m_inst != null)
				{
					portalManager.AddNewChallengePortal(fieldNo, 0, pos);
				}
				else
				{
					PortalController portal = portalManager.AddNewPortal( actionFlow, fieldNo, 0, pos, toPos );
				}
			}
			break;
		case "makePortal_uraid":
			{
				// The first six arguments are required. Only the destination field number at index
				// 6 is optional and defaults to 0.
				Vector3 pos = new Vector3(float.Parse(argS[0], CultureInfo.InvariantCulture), float.Parse(argS[1], CultureInfo.InvariantCulture), float.Parse(argS[2], CultureInfo.InvariantCulture));
				int portalObjId = int.Parse(argS[3]);
				int userRaidFieldId = int.Parse(argS[4]);
				int UserRaidUid = int.Parse(argS[5]);
				int toFieldNo = argS.Length < 7 ? 0 : int.Parse(argS[6]);
				// The position is snapped to ground height before the portal is reserved, so the
				// server's Y value is not used as is.
				CommonUtilBase.AdjustHeight (ref pos, GameConstants.GROUND_ADJUST_Y);
				SceneManager.portalManager.AddReserveNewUserRaidPortal (portalObjId, 0, pos, userRaidFieldId, UserRaidUid, toFieldNo);
			}
			break;
		case "delPortal_uraid":
			{
				int portalUid = int.Parse(argS[0]);
				// The user raid portal is removed by the uid sent in argS[0].
				SceneManager.portalManager.RemoveFromPortalUserRaidUId (portalUid);
			}
			break;

		case "revive":
			{
				// 復活させる
				// format:revive SeatID 復帰後hp割合(0～100)
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					// hpRate is a percentage from 0 to 100, per the format comment above.
					float hpRate = float.Parse( argS[ 1 ], CultureInfo.InvariantCulture );
					// live() runs for any field player; the hp reset, revival and status refresh
					// below apply only when the seat belongs to a PlayerController.
					fpc.live();
					if( fpc is PlayerController )
					{
						PlayerController myPl = fpc as PlayerController;
						// A rate of 0 still leaves 1 hp. Otherwise hp is maxHp times the rate
						// divided by displayPriorityOverThreshold and truncated to int; for
						// example, maxHp 2000 and rate 50 give 100000 /
						// displayPriorityOverThreshold.
						myPl.playerStatus.hp = hpRate == 0 ? 1 : (int)( ( myPl.playerStatus.maxHp * hpRate ) / displayPriorityOverThreshold );
						myPl.Revival();
						// The locally computed hp is only provisional. The asynchronous status
						// request later overwrites it with the server's current and maximum hp.
						CommonApi.GetCharaStatusStart((res) => {
							myPl.SetHpRate(res.inHP, res.inMaxHP);
						});
						GameSystem.inst.statusEffectData.OnRevive();
						// The special bonus buffs are also fetched again after revival and
						// reapplied through SetLoginBornusBuf.
						CommonApi.CharSpecialBonusInfoStart ((buffInfo) => {
							myPl.SetLoginBornusBuf(buffInfo);
						});
					}
				}	
			}
			break;
		case "upCastSpeedRate":
			{
				// 詠唱速度倍率を変化させる
				// format:upCastSpeedRate SeatID 速度(Float) 優先度
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					// The rate is divided by displayPriorityOverThreshold, but the priority in
					// argS[2] is passed unscaled. The speed and scale rate cases below follow the
					// same pattern.
					fpc.SetCastSpeedBuf( float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ) / displayPriorityOverThreshold, float.Parse( argS[ 2 ], CultureInfo.InvariantCulture ) );
				}	
			}
			break;
		case "upAttackSpeedRate":
			{
				// 攻撃速度倍率を変化させる
				// format:upAttackSpeedRate SeatID 速度(Float) 優先度
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					fpc.SetAttackSpeedBuf( float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ) / displayPriorityOverThreshold, float.Parse( argS[ 2 ], CultureInfo.InvariantCulture ) );
				}	
			}
			break;
		case "upSpeedRate":
			{
				// 具現化キャラが歩くスピードの倍率を変化
				// format:upSpeedRate SeatID 速度(Float) 優先度
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					fpc.SetSpeedBuf( float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ) / displayPriorityOverThreshold, float.Parse( argS[ 2 ], CultureInfo.InvariantCulture ) );
				}	
			}
			break;
		case "upScaleRate":
			{
				// 具現化キャラのスケールの倍率を変化
				// format:upScaleRate SeatID スケール(Float) 優先度
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					fpc.SetScalseBuf( float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ) / displayPriorityOverThreshold, float.Parse( argS[ 2 ], CultureInfo.InvariantCulture ) );
				}	
			}
			break;
		case "blow":
			{
				// 具現化キャラを飛ばす、微妙に処理が違うので、必ずここを起動してぶっ飛ばす
				// format:blow SeatID X(Float) Y(Float) Z(Float) 値(Float)
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					// The first three floats form the blow vector; the fourth is passed separately
					// as the blow value.
					fpc.StartBlowed( new Vector3( float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 2 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 3 ], CultureInfo.InvariantCulture ) ), float.Parse( argS[ 4 ], CultureInfo.InvariantCulture ) );
				}	
			}
			break;
		case "speedset":
			{
				// 具現化キャラが歩くスピードの倍率を設定
				// format:speedset SeatID 速度(Float)
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					// Unlike upSpeedRate, the speed is not divided by
					// displayPriorityOverThreshold. float.MaxValue is passed as the priority.
					fpc.SetSpeedBuf( float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ), float.MaxValue );
				}	
			}
			break;
		// Both names teleport the player; only syswarp can also switch the nearby portal.
		case "swarp":
		case "syswarp":
			{
				// 具現化キャラをワープ
				// format:warp SeatID 座標X(Float) 座標Y(Float) 座標Z(Float)
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					// The Y coordinate is raised by 1 over the server value before the transform
					// is set directly.
					Vector3 pos = new Vector3( float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ), 1f + float.Parse( argS[ 2 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 3 ], CultureInfo.InvariantCulture ) );
					fpc.transform.position = pos;
					// PlayerController.inst is read here without a null check. The nearby portal
					// switch happens only when the warped seat is the local player's seat and the
					// command is syswarp.
					if( fpc.seatId == PlayerController.inst.seatId && command == "syswarp" )
					{
						SceneManager.portalManager.ChangeNearPortal( pos, PortalLooksType.Field );
					}
				}
			}
			break;
		case "forceeffect":
			{
				// 位置指定エフェクト生成
				// format:forceeffect エフェクトパス名 座標X(Float) 座標Y(Float) 座標Z(Float)
				EffectManager.inst.MakeEffect( argS[ 0 ], new Vector3( float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 2 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 3 ], CultureInfo.InvariantCulture ) ), Quaternion.identity );
			}
			break;
		case "forcekill":
			{
				// 復活待ちにする
				// format:forcekill SeatID
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					fpc.Kill();
				}
			}
			break;
		case "invincibel":
			{
				// 一定時間無敵にする
				// format:invincibel SeatID 秒数
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					fpc.StartInvincible( float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ) );
				}
			}
			break;
		case "syschatlog":
			{
				// format:syschatlog テーブルキー 挿入項目[]
				string[] arr = new string[ argS.Length - 1 ];
				Array.Copy( argS, 1, arr, 0, argS.Length - 1 );
				DoSystemNotifyChatLog( argS[ 0 ], arr );
			}
			break;
		case "setBaseMoveSpeed":
			{
				// format:setBaseMoveSpeed 対象seatID 移動速度
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					fpc.SetPassib_moveSpeed( float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ) );
				}
			}
			break;
		case "superarmor":
			{
				// format:superarmor 対象seatID 結果(0:無効 1:有効)
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					// Only the exact value 1 enables super armor; 0, 2 or any other integer
					// disables it.
					fpc.SetFinalStatus_SuperArmorEnable( int.Parse( argS[ 1 ] ) == 1 ? true : false );
				}
			}
			break;
		case "sp_costAdd":
			{
				// format:sp_costAdd seatID 加算値
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					// The SP cost addition is an integer, while sp_costAdd_rate below takes a
					// float rate.
					fpc.SetFinalStatus_SpCostAdd( int.Parse( argS[ 1 ] ) );
				}
			}
			break;
		case "sp_costAdd_rate":
			{
				// format:sp_costAdd_rate seatID 加算値
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
				if (fpc != null)
				{
					float rate = float.Parse(argS[1], CultureInfo.InvariantCulture);
					fpc.SetFinalStatus_SpCostAddRate(rate);
				}
			}
			break;
		case "set_rollong_bonus":
			{
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					fpc.SetFinalStatus_RollingInvincibleTimeAdd( float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ) );
				}
			}
			break;
		case "set_rollong_penalty":
			{
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					fpc.SetFinalStatus_RollingCoolTimeAdd( float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ) );
				}
			}
			break;
		case "ShowPortal":
			{
				// Nothing happens when the portal id is missing from the portal table or a portal
				// with that id already exists. This keeps repeated ShowPortal commands from
				// creating duplicates.
				FieldPortalElement portalEle = GlobalResources.instance.fieldPortalData.FindFromPortalId( int.Parse( argS[ 0 ] ) );
				if( portalEle != null && !SceneManager.portalManager.ExistFromPortalId( portalEle.portal_id ) )
				{
					PortalController portal = SceneManager.portalManager.AddNewPortal( portalEle );
					if( portal != null )
					{
						// Each newly created portal starts its unlock check as a coroutine on the
						// shared runner.
						CommonUtilBase.StartCoroutine( portal.UnlockCheck() );
					}
				}
			}
			break;
		case "SetPortalDisableNear":
			{
				Vector3 pos = new Vector3( float.Parse( argS[ 0 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 2 ], CultureInfo.InvariantCulture ) );
				float dist = float.Parse( argS[ 3 ], CultureInfo.InvariantCulture );
				// Any nonzero integer in argS[4] is passed as true, and 0 as false.
				SceneManager.portalManager.SetPortalDisableNear( pos, dist, !( int.Parse( argS[ 4 ] ) == 0 ) );
			}
			break;
		case "SetPortalFloorIdNear":
			{
				Vector3 pos = new Vector3( float.Parse( argS[ 0 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 2 ], CultureInfo.InvariantCulture ) );
				float dist = float.Parse( argS[ 3 ], CultureInfo.InvariantCulture );
				SceneManager.portalManager.SetPortalFloorIdNear( pos, dist, int.Parse( argS[ 4 ] ) );
			}
			break;
		case "HidePortal":
			SceneManager.portalManager.RemoveFromPortalId( int.Parse( argS[ 0 ] ) );
			break;
		case "HidePortalNear":
			{
				Vector3 pos = new Vector3( float.Parse( argS[ 0 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 2 ], CultureInfo.InvariantCulture ) );
				float dist = float.Parse( argS[ 3 ], CultureInfo.InvariantCulture );
				// At most one portal is removed: the one GetNear returns within dist of pos, if
				// any.
				PortalController portal = SceneManager.portalManager.GetNear( pos, dist );
				if( portal != null )
				{
					SceneManager.portalManager.Remove( portal );
				}
			}
			break;
		case "ShowFortObj":	// タワー防衛で死体生成
			{
				// ShowFortObj id
				int id = int.Parse( argS[ 0 ] );
				// Tower defence objects are only created or destroyed while a tower attack
				// controller instance exists; otherwise the id is ignored.
				if( TowerAttackController.m_inst != null )
				{
					TowerAttackController.m_inst.CreateReviveObject( id );
				}
			}
			break;
		case "HideFortObj": // タワー防衛で死体削除
			{
				// HideFortObj id
				int id = int.Parse( argS[ 0 ] );
				if( TowerAttackController.m_inst != null )
				{
					TowerAttackController.m_inst.DestroyReviveObject( id );
				}
			}
			break;
		case "ShowWvWObj":
			{
				// ShowWvWObj id (optional)NPC番号
				int id = int.Parse( argS[ 0 ] );
				// The NPC number is optional. Without it npcId is -1, and the spawn check below
				// then stops the command.
				int npcId = argS.Length < 2 ? -1 : int.Parse( argS[ 1 ] );
				WvWObjectElement wvwObject = GlobalResources.instance.wvwObjectData.FindByID( id );
				// The object is spawned only when it belongs to the field of the current channel,
				// a positive NPC number was given, and the object is marked as an NPC object.
				if( wvwObject.fieldNo != NetManager.inst.channelFieldNo || npcId <= 0 || !wvwObject.isNPCObject ){ break; }
				NPCElement npcEle = GlobalResources.instance.npcData.find( npcId );
				if( npcEle == null ){ break; }
				// The object's rotation is written into the NPC element's directionY before the
				// spawn task starts.
				npcEle.directionY = wvwObject.rot;
				// The callback puts the spawned NPC at the object's position and tags it with the
				// siege object id, which HideWvWObj later uses to destroy it.
				CommonUtilBase.StartCoroutine( SceneManager.npcManager.AddNPCTaskSiegeObj( (npc)=>{
					npc.transform.position = wvwObject.pos;
					npc.siegeObjectID = id;
				}, npcEle, id ) );
			}
			break;
		case "HideWvWObj":
			{
				// HideWvWObj id
				int id = int.Parse( argS[ 0 ] );
				SceneManager.npcManager.DestroyNPCBySiegeObjID( id );
			}
			break;
		case "setAttackSpeed":
			{
				// 攻撃速度コマンド
				// format:setAttackSpeed 対象seatID 攻撃速度倍率
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					fpc.SetServerStatus_attackSpeed( float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ) );
				}
			}
			break;
		case "setCastSpeed":
			{
				// 詠唱速度コマンド
				// format:setCastSpeed 対象seatID 詠唱速度倍率
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					fpc.SetServerStatus_castSpeed( float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ) );
				}
			}
			break;
		case "setChargeSpeed":
			{
				// チャージ速度コマンド
				// format:setChargeSpeed 対象seatID チャージ速度倍率
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					fpc.SetServerStatus_chargeSpeed( float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ) );
				}
			}
			break;
		case "setCoolSpeed":
			{
				// クールタイム速度コマンド
				// format:setCoolSpeed 対象seatID クールタイム速度倍率
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					fpc.SetServerStatus_coolSpeed( float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ) );
				}
			}
			break;
		case "setCollisionRate":
			{
				// 衝突判定倍率コマンド
				// format:setCollisionRate 対象seatID 衝突判定倍率
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					fpc.SetServerStatus_collisionRate( float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ) );
				}
			}
			break;
		case "setHidding":
			{
				// 隠れるときのコマンド
				// format:setHidding 対象seatID 隠れるのを解除(0)隠れる(0以外)
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					// Any nonzero value hides the player; 0 cancels hiding.
					fpc.SetServerStatus_hidding( !( int.Parse( argS[ 1 ] ) == 0 ) );
				}
			}
			break;
		case "setMoveSpeed":
			{
				// 移動速度変更コマンド
				// format:setMoveSpeed 対象seatID フィールド移動速度倍率
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					fpc.SetServerStatus_moveSpeed( float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ) );
				}
			}
			break;
		case "setRangeRate":
			{
				// 当たり判定変更コマンド
				// format:setRangeRate 対象seatID 当たり判定倍率
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					fpc.SetServerStatus_rangeRate( float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ) );
				}
			}
			break;
		case "setBuff":
			{
				// format:setBuff 対象seatID バフID
				if( FieldPlayerManager.inst == null || PlayerController.inst == null ){ break; }
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
				if( fpc == null ){ break; }
				if( !fpc.isOwnPC ){ break; }
				// The buff id is cast from int to byte, so only values 0 to 255 keep their
				// meaning. setBuff passes 1.0 with the flag true, setDebuff -1.0 with true, and
				// resetBuff 0.0 with false.
				PlayerController.inst.BuffIconSet((byte)int.Parse(argS[1]), 1.0f, true );
				break;
			}
		case "setDebuff":
			{
				// format:setDebuff 対象seatID バフID
				if( FieldPlayerManager.inst == null || PlayerController.inst == null ){ break; }
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
				if( fpc == null ){ break; }
				if( !fpc.isOwnPC ){ break; }
				PlayerController.inst.BuffIconSet((byte)int.Parse(argS[1]), -1.0f, true );
				break;
			}
		case "resetBuff":
			{
				// format:resetBuff 対象seatID バフID
				if( FieldPlayerManager.inst == null || PlayerController.inst == null ){ break; }
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
				if( fpc == null ){ break; }
				if( !fpc.isOwnPC ){ break; }
				PlayerController.inst.BuffIconSet((byte)int.Parse(argS[1]), 0.0f, false );
				break;
			}
		case "setScale":
			{
				//  format: setScale seatID スケール
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					float add = float.Parse( argS[ 1 ], CultureInfo.InvariantCulture );
					// The value is passed as an addition to the VIP character scale, not as an
					// absolute scale.
					fpc.SetFinalStatus_vipCharaScaleAdd(add);
				}
			}
			break;
		case "setAvatarScale":
			{
				//  format: setAvatarScale seatID スケール
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId((SeatNo)int.Parse(argS[0]));
				if (fpc != null)
				{
					fpc.SetServerStatus_avatarScale(float.Parse(argS[1], CultureInfo.InvariantCulture));					
				}
			}
			break;
		case "setMapSpcShStfHp":
			// These two flags live on the shared NetManager instance's map state; any nonzero
			// integer sets them to true.
			inst.mapSpcState.show_staff_hitpoint = !( int.Parse( argS[ 0 ] ) == 0 );
			break;
		case "setMapSpcFoSeCo":
			inst.mapSpcState.force_send_self_collision = !( int.Parse( argS[ 0 ] ) == 0 );
			break;
		// Both names set the player's forced collision sending flag; any nonzero value turns it
		// on.
		case "test_set_focol":
		case "SetPlFoSeCo":
			{
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					fpc.fieldPlayer.force_send_collision = !( int.Parse( argS[ 1 ] ) == 0 );
				}
			}
			break;
		case "SetPlType":
			{
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					// The integer is cast straight to the player type enum without checking the
					// range.
					fpc.fieldPlayer.playerType = (GameConstants.PlayerType)int.Parse( argS[ 1 ] );
				}
			}
			break;
		case "ShowUraidReward":
			{
				Vector3 pos = new Vector3(float.Parse(argS[0], CultureInfo.InvariantCulture), float.Parse(argS[1], CultureInfo.InvariantCulture), float.Parse(argS[2], CultureInfo.InvariantCulture));
				int raid_uid = int.Parse(argS[3]);
				// The reward NPC number is the first value of a constant table entry. The NPC is
				// spawned only when that number is positive and an NPC element exists for it.
				int id = int.Parse( GlobalResources.instance.constData.Find( GameConstants.USER_RAID_REWARD_NPC_NO ).value[ 0 ] );
				NPCElement ne = GlobalResources.instance.npcData.find( id );
				if( id > 0  && ne != null)
				{
					// The position is snapped to ground height first; the spawn callback then
					// places the NPC there.
					CommonUtilBase.AdjustHeight ( ref pos, GameConstants.GROUND_ADJUST_Y );
					CommonUtilBase.StartCoroutine( SceneManager.npcManager.AddNPCTask( (npc)=>{
						npc.transform.position = pos;
					}, ne) );
				}
			}
			break;
		case "SetPlDirection":
			{
				FieldPlayerController fpc = FieldPlayerManager.inst.GetFieldPlayerBySeatId( (SeatNo)int.Parse( argS[ 0 ] ) );
				if( fpc != null )
				{
					// The three floats are a look direction, not Euler angles.
					fpc.transform.rotation = Quaternion.LookRotation( new Vector3( float.Parse( argS[ 1 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 2 ], CultureInfo.InvariantCulture ), float.Parse( argS[ 3 ], CultureInfo.InvariantCulture ) ) );
				}
			}
			break;
		case "SetRecentChatLog":
			{
				// The chat history number is parsed as long and stored on the shared instance.
				inst.lastChatHistoryNo = long.Parse( argS[ 0 ] );
			}
			break;
		case "LeagueEntryCancel":        // リーグマッチャーに配置されたときにキャンセルする
			if ( LeagueMatchDialog.inst != null){
				// Both cancel commands run the same forced cancel. The boolean is true only for
				// the timeout variant, whose comment says it keeps the dialog from being confirmed
				// with OK.
				CommonUtilBase.StartCoroutine( LeagueMatchDialog.inst.EntryForceCancel (false) );
			}
			break;
		case "LeagueEntryCancelTimeup": // リーグマッチ非アクティブによってキャンセル(ダイアログをOKにできない状態を保つ)
			if ( LeagueMatchDialog.inst != null){
				CommonUtilBase.StartCoroutine( LeagueMatchDialog.inst.EntryForceCancel (true) );
			}
			break;
		case "LeagueEntryReadyCancel": // リーグ部屋生成中にキャンセルボタンが押された
			if( LeagueEntryReadyDialog.inst != null ){
				CommonUtilBase.StartCoroutine( LeagueEntryReadyDialog.inst.EntryReadyForceCancel() );
			}
			break;
		case "GvLeagueEntryStart":
			if( LeagueEntryReadyDialog.inst != null ){
				// The failure count and buff code are parsed only when the ready dialog exists, so
				// a malformed command is ignored while no dialog is open.
				int failedCount = int.Parse (argS [0]);
				int bufCode = int.Parse (argS [1]);
				CommonUtilBase.StartCoroutine( LeagueEntryReadyDialog.inst.GvLeagueEntryStart (failedCount, bufCode) );
			}
			break;
		case "GvLeagueEntryCancel":        // リーグマッチャーに配置されたときにキャンセルする
			if ( LeagueMatchDialog.inst != null){
				string errorMsg = argS [0];	// サーバーの出したエラーメッセージ
				CommonUtilBase.StartCoroutine( LeagueMatchDialog.inst.GvEntryForceCancel (errorMsg) );   // サーバー側の相手応答なしの処理
			}
			break;        
		case "IgnoreLeagueMatchError":		// 現在のリーグマッチのエラーを無視する.  ダイアログエラーが出ても「OK」しない限り FALSEにならないので FABダッシュ防止を姑息ながら実装　
			if( LeagueMatchDialog.inst != null ){
				// The flag is only set to true here. Per the comment above, it stays on until the
				// dialog's OK resets it.
				LeagueMatchDialog.inst.IgnoreLeagueMatchError = true;
			}
			break;
		case "OnSwitch":
			{
				int id = int.Parse( argS[ 0 ] );
				// The registered callback runs the action's Do for the switch id given in argS[0].
				SwitchActionFactory.AddAction((action)=>{
					action.Do();
				}, id );
			}
			break;
		case "GuildRoomOpen":
			{
				int resCode = 0;
				// TryParse is used here, so a non-numeric result code ignores the whole command
				// instead of throwing.
				if( Int32.TryParse( argS[ 0 ], out resCode ) )
				{
					ServerApiResult code = (ServerApiResult)resCode;
					// The connecting dialog is removed for every parsed code, including ones that
					// then show nothing.
					CommonUtilBase.DeleteConnectDialog();
					switch( code )
					{
					case ServerApiResult.GAMEAPIRESULT_OK:
						// On success the main UI is hidden until the OK window is closed. Closing
						// it shows the UI again and marks the guild room as open.
						UIManager.MainUIVisible = false;
						OkWindowExec.Create((res) => 
                        {
							UIManager.MainUIVisible = true;
							inst.isGuildRoomOpen = true;
						}, StringTable.GetStringTable( StringTable.TableData.GUILD_ROOM_OPEN_OK_TITLE), string.Format( StringTable.GetStringTable( StringTable.TableData.GUILD_ROOM_OPEN_OK_MESSAGE), inst.mainPlayer.FieldPlayerCtrl.guildName) );
						break;
					// These three failure codes share the same failure dialog; any other code only
					// removes the connecting dialog.
					case ServerApiResult.GUILD_CAN_NOT_FIND_GUILD_CASTLE:
					case ServerApiResult.GUILD_IS_ALREADY_SET_SAME_GUILD_CASTLE:
					case ServerApiResult.GUILD_NOT_BELONGING:
						UGUI.OkDialog.Create( null, StringTable.GetStringTable( StringTable.TableData.GUILD_ROOM_OPEN_NG_TITLE ), StringTable.GetStringTable( StringTable.TableData.GUILD_ROOM_OPEN_NG_MESSAGE ), UGUI.DialogBase.BackgroundType.Blur );
						break;
					default:
						break;
					}
				}
			}
			break;
		case "GuildRoomOpenCheck":
			{
				int resCode = 0;
				if( Int32.TryParse( argS[ 0 ] , out resCode) ){
					// Any nonzero code marks the guild room as open. A zero code leaves the
					// current flag unchanged and never sets it back to false.
					if (resCode != 0) {
						inst.isGuildRoomOpen = true;
					}
				}
			}
			break;
		// AccountDeleteCount, GuildRoomTakeFurniture, RouteObjCreate and RouteObjClear are
		// accepted with no action.
		case "AccountDeleteCount":
			{
			}
			break;
		case "GuildRoomTakeFurniture":
			{
			}
			break;
		case "XignSeed":
			{
				// Runs only on Android. The cookie code is obtained from argS[0] through the
				// singleton's GetCookieCode and then sent for authentication.
				if (Application.platform == RuntimePlatform.Android)
				{
					CommonApi.IsAuthenticationCookie((dst) =>
					{
						// The application quits only when the authentication result is 0 and the
						// game is not connected to the development server.
						if (!GameSystemBase.isDevelopServer && dst.isAuthentication == 0)
						{
							UnityEngine.Application.Quit();
						}
					}, XignCode.Instance.GetCookieCode(argS[0]));
				}
			}
			break;
		case "RouteObjCreate":
			{
			}
			break;
		case "RouteObjClear":
			{
			}
			break;
		case "DestroyPortal":
			{
				int portalid = Convert.ToInt32(argS[0]);

				// While login processing is running, the portal id is queued in deletePortalId
				// instead of being removed right away; otherwise the portal is removed at once.
				if (isLoginWorking == true) {
					deletePortalId.Add (portalid);
				} else {
					portalManager.RemoveFromPortalId (portalid);
				}
			}
			break;
		}
	}
}
