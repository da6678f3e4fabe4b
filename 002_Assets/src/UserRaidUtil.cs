/*
 * Static helpers for player-created raids. UserRaidPortalExec is a coroutine: it fetches raid
 * info, shows a yes/no window that refreshes that info every 10 seconds, and sends an accept
 * request if the player answers yes. SaveReceptionBackInfo and ChangeMapUserRaidReception store
 * and restore the player's return field, position and facing in PlayerPrefs, keyed by player
 * number. The start/clear/fail notification flags are keyed by player and raid uid. They live in
 * PlayerPrefs, or in the static notifyList when a constant enables the new mode. Every such method
 * checks that constant on each call.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public sealed class UserRaidUtil
{
	private class RaidNotifyInfo
	{		
		public int player_no;
		public int raid_uid;
		/// <summary>
		/// Each flag becomes true only when the matching Set... call passes 1, and the is...Notify
		/// checks return its negation.
		/// </summary>
		public bool notify_start = false;
		public bool notify_clear = false;
		public bool notify_fail = false;

		public RaidNotifyInfo(int player_no, int raid_uid)
		{
			this.raid_uid = raid_uid;
			this.player_no = player_no;
		}

		public override string ToString()
		{
			return
				string.Format("player_no:{0} raid_uid:{1} notify_start:{2} notify_clear:{3} notify_fail:{4}\n",
						player_no, raid_uid, notify_start, notify_clear, notify_fail);
		}

		public enum NotifyType
		{
			Start,
			Clear,
			Fail,
		}
	}

	/// <summary>
	/// Kept in memory for the session only and not persisted. AddNotifyInfo updates an existing
	/// player/raid pair rather than adding a second entry, so each pair appears once.
	/// </summary>
	static private List<RaidNotifyInfo> notifyList = new List<RaidNotifyInfo>();

	static public bool IsEnableNewUserRaidNotify()
    {
		ConstElement constElement = GlobalResources.instance.constData.Find(GameConstants.USE_NEW_USER_RAID_NOTIFY);
		// A missing constant reads as 0, which disables the new mode. The constant's first value
		// must parse as an int.
		int isEnable = constElement != null ? int.Parse(constElement.value[0]) : 0;
		return isEnable > 0;
    }

	/// <summary>
	/// Run this as a coroutine. _dst is called once at the end, and gets true only when the player
	/// chose yes and the accept result was NORMAL.
	/// </summary>
	static public IEnumerator UserRaidPortalExec(System.Action<bool> _dst, int raid_uid)
	{
		bool _ret = false;

		UserRaidInfoResponsePacket response = null;
		yield return CommonApi.UserRaidGetInfoStart((UserRaidInfoResponsePacket res)=>{
			response = res;
		}, raid_uid);

		bool yes = false;
		YesNoWindowWithFrame ynw = YesNoWindowWithFrame.Create((bool in_res)=>{
			yes = in_res;
		});
		ynw.SetUserRaidInfoLayout();
		ynw.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.TRADE_YES), StringTable.GetStringTable(StringTable.TableData.TRADE_NO));
		ynw.SetMsgLabel(
				StringTable.GetStringTable(StringTable.TableData.USER_RAID_ENTER_CONFIRMATION),
				StringTable.GetStringTable(StringTable.TableData.USER_RAID_CONFIRMATION),
				GetUserRaidInfoString(response), string.Empty);

		float intervalTime = 0f;
		// A destroyed Unity object converts to false, so this loop lasts until the window is
		// closed, which also sets yes.
		while(ynw)
		{
			intervalTime += Time.deltaTime;
			// Time is summed per frame. Past 10 seconds the counter resets, the info is fetched
			// again and the message is rewritten from the fresh response.
			if(intervalTime > 10f)
			{
				intervalTime = 0f;
				yield return CommonApi.UserRaidGetInfoStart((UserRaidInfoResponsePacket res)=>{
					ynw.SetMsgLabel(
							StringTable.GetStringTable(StringTable.TableData.USER_RAID_ENTER_CONFIRMATION),
							StringTable.GetStringTable(StringTable.TableData.USER_RAID_CONFIRMATION),
							GetUserRaidInfoString(res), string.Empty);
				}, raid_uid);
			}



			yield return null;
		}

		if(yes)
		{
			// The connect dialog covers only the accept request and is removed once it returns.
			CommonUtilBase.CreateConnectDialog();
			yield return CommonApi.UserRaidAcceptStart((UserRaidAcceptResponsePacket res)=>{
				_ret = (res.result == ServerApiResult.NORMAL);
			}, raid_uid);
			CommonUtilBase.DeleteConnectDialog();
		}
		else
		{
			_ret = false;
		}

		_dst(_ret);
	}

	/// <summary>
	/// The result looks like "&lt;reception no.&gt; &lt;monster name&gt;", a blank line, "&lt;rest
	/// HP&gt;:45%" and "&lt;limit&gt;:&lt;minutes&gt;". A restHpRate of 0.456 gives (int)45.6 = 45,
	/// and the minutes are truncated the same way. An unknown boss number leaves out the name.
	/// </summary>
	static string GetUserRaidInfoString(UserRaidInfoResponsePacket response)
	{
		Monster monster = GlobalResources.instance.monsterData.find(response.bossMobNo);
		return string.Format("{0}{1}\n\n{2}:{3}%\n{4}:{5}", 
				string.Format(StringTable.GetStringTable(StringTable.TableData.USER_RAID_NO), response.receptionIndex),
				monster != null ? " " + monster.monster_jname : string.Empty,
				StringTable.GetStringTable(StringTable.TableData.USER_RAID_REST_HP_RATE),
				(int)(response.restHpRate * 100f),
				StringTable.GetStringTable(StringTable.TableData.COM_LIMIT),
				string.Format(StringTable.GetStringTable(StringTable.TableData.COM_3002_05), (int)response.restTime.TotalMinutes));
	}

	/// <summary>
	/// The saved values are read back by ChangeMapUserRaidReception. The player number suffix keeps
	/// a separate slot for each player on the device.
	/// </summary>
	static public void SaveReceptionBackInfo()
	{
		Vector3 pos = PlayerController.inst.transform.position;
		PlayerPrefs.SetInt("UserRaidBackFld-" + NetManager.inst.mainPlayer.playerNo , NetManager.inst.channelFieldNo);
		PlayerPrefs.SetFloat("UserRaidBackPosX-" + NetManager.inst.mainPlayer.playerNo, pos.x);
		PlayerPrefs.SetFloat("UserRaidBackPosY-" + NetManager.inst.mainPlayer.playerNo, pos.y);
		PlayerPrefs.SetFloat("UserRaidBackPosZ-" + NetManager.inst.mainPlayer.playerNo, pos.z);
		PlayerPrefs.SetFloat("UserRaidBackRot-" + NetManager.inst.mainPlayer.playerNo, PlayerController.inst.transform.rotation.eulerAngles.y);
	}

	static public void ChangeMapUserRaidReception()
	{
		ChangeMapUserRaidReception(null);
	}

	/// <summary>
	/// This does nothing unless the player is in a reception field or in a UserRaid room. With no
	/// saved field (read as -1) or an unknown one, it falls back to the home field without a
	/// position.
	/// </summary>
	static public void ChangeMapUserRaidReception(PvpRoomDetailInfo? roomDetailInfo)
	{
		if(isUserRaidReceptionMap() || isUserRaidMap(roomDetailInfo))
		{
			int backMapNo = 0;
			Vector3 pos = new Vector3(0, 0, 0);
			float rot = 0f;
			backMapNo = PlayerPrefs.GetInt("UserRaidBackFld-" + NetManager.inst.mainPlayer.playerNo , -1);
			pos.x = PlayerPrefs.GetFloat("UserRaidBackPosX-" + NetManager.inst.mainPlayer.playerNo, 0f);
			pos.y = PlayerPrefs.GetFloat("UserRaidBackPosY-" + NetManager.inst.mainPlayer.playerNo, 0f);
			pos.z = PlayerPrefs.GetFloat("UserRaidBackPosZ-" + NetManager.inst.mainPlayer.playerNo, 0f);
			rot = PlayerPrefs.GetFloat("UserRaidBackRot-" + NetManager.inst.mainPlayer.playerNo, 0f);

			FieldElement field = GlobalResources.instance.fieldData.find(backMapNo);
			if(field != null)
			{
				// rot is the saved Y Euler angle.
				GameCommandApi.RequestCommand("mapchange", backMapNo, pos.x, pos.y, pos.z, rot);
			}
			else
			{
				GameCommandApi.RequestCommand("mapchange", NetManager.inst.homeFieldNo);
			}
		}
	}

	/// <summary>
	/// The range is inclusive at both ends. A base of 500 with a max of 3 accepts fields 500 to
	/// 503, which is four fields. If either constant is missing, this returns false.
	/// </summary>
	static public bool isUserRaidReceptionMap()
	{
		int fieldNo = NetManager.inst.channelFieldNo;
		ConstElement constElement_fieldNo = GlobalResources.instance.constData.Find(GameConstants.USER_RAID_RECEPTION_FIELD_NO);
		ConstElement constElement_maxNum = GlobalResources.instance.constData.Find(GameConstants.USER_RAID_MAX_NUM);

		if(constElement_fieldNo != null && constElement_maxNum != null)
		{
			int scoretRoomFieldNo = int.Parse(constElement_fieldNo.value[0]);
			int maxRoomNum = int.Parse(constElement_maxNum.value[0]);
			return fieldNo >= scoretRoomFieldNo && fieldNo <= scoretRoomFieldNo + maxRoomNum;
		}
		return false;
	}

	static public bool isUserRaidMap(PvpRoomDetailInfo? roomDetailInfo)
	{
		// A null room info counts as not a raid map.
		return roomDetailInfo != null ? roomDetailInfo.Value.roomMode == PvpRoomMode.UserRaid : false;
	}

	/// <summary>
	/// Old mode only. The stored total only grows, and UserRaidNotifyClear uses it as its loop
	/// bound. A missing key reads as 0.
	/// </summary>
	static public void SaveUserRaidTotalNum(int _num)
	{
		if(UserRaidUtil.IsEnableNewUserRaidNotify())
		{
			return;
		}

		int saveNum = PlayerPrefs.GetInt("UsrRTotal");
		if(saveNum < _num)
		{
			PlayerPrefs.SetInt("UsrRTotal", _num);
		}
	}

	/// <summary>
	/// In the new mode, all three Exist checks give the same answer: whether any entry exists for
	/// the pair.
	/// </summary>
	static public bool isExistUserRaidStartKey(int _player_no, int _raid_uid)
	{
		if(UserRaidUtil.IsEnableNewUserRaidNotify())
		{
			return FindNotifyInfo(_player_no, _raid_uid) != null ? true : false;
		}
		// For example, player 12 and raid 7 give the key "UsrRSt-12-7".
		return PlayerPrefs.HasKey("UsrRSt-" + _player_no +"-"+ _raid_uid);
	}

	static public void SetIntUserRaidStart(int _player_no, int _raid_uid,int _num)
	{
		if(UserRaidUtil.IsEnableNewUserRaidNotify())
		{
			AddNotifyInfo(_player_no, _raid_uid, _num, RaidNotifyInfo.NotifyType.Start);
			return;
		}
		PlayerPrefs.SetInt("UsrRSt-" + _player_no +"-"+ _raid_uid, _num);
	}

	/// <summary>
	/// A missing key reads as 0, so a raid never flagged reports true.
	/// </summary>
	static public bool isUserRaidStartNotify(int _player_no, int _raid_uid)
	{
		if(UserRaidUtil.IsEnableNewUserRaidNotify())
		{	
			var notifyInfo = FindNotifyInfo(_player_no, _raid_uid);
			return notifyInfo != null ? !notifyInfo.notify_start : true;
		}
		return PlayerPrefs.GetInt("UsrRSt-" + _player_no +"-"+ _raid_uid) == 0;
	}

	static public bool isExistUserRaidClearKey(int _player_no, int _raid_uid)
	{
		if(UserRaidUtil.IsEnableNewUserRaidNotify())
		{
			return FindNotifyInfo(_player_no, _raid_uid) != null ? true : false;
		}
		return PlayerPrefs.HasKey("UsrRCl-" + _player_no +"-"+ _raid_uid);
	}

	static public void SetIntUserRaidClear(int _player_no, int _raid_uid,int _num)
	{
		if(UserRaidUtil.IsEnableNewUserRaidNotify())
		{
			AddNotifyInfo(_player_no, _raid_uid, _num, RaidNotifyInfo.NotifyType.Clear);
			return;
		}
		PlayerPrefs.SetInt("UsrRCl-" + _player_no +"-"+ _raid_uid, _num);
	}

	static public bool isUserRaidClearNotify(int _player_no, int _raid_uid)
	{
		if(UserRaidUtil.IsEnableNewUserRaidNotify())
		{
			var notifyInfo = FindNotifyInfo(_player_no, _raid_uid);
			return notifyInfo != null ? !notifyInfo.notify_clear : true;
		}
		return PlayerPrefs.GetInt("UsrRCl-" + _player_no +"-"+ _raid_uid) == 0;
	}

	static public bool isExistUserRaidFailKey(int _player_no, int _raid_uid)
	{
		if(UserRaidUtil.IsEnableNewUserRaidNotify())
		{
			return FindNotifyInfo(_player_no, _raid_uid) != null ? true : false;
		}
		return PlayerPrefs.HasKey("UsrRFa-" + _player_no +"-"+ _raid_uid);
	}

	static public void SetIntUserRaidFail(int _player_no, int _raid_uid,int _num)
	{
		if(UserRaidUtil.IsEnableNewUserRaidNotify())
		{
			AddNotifyInfo(_player_no, _raid_uid, _num, RaidNotifyInfo.NotifyType.Fail);
			return;
		}
		PlayerPrefs.SetInt("UsrRFa-" + _player_no +"-"+ _raid_uid, _num);
	}

	static public bool isUserRaidFailNotify(int _player_no, int _raid_uid)
	{
		if(UserRaidUtil.IsEnableNewUserRaidNotify())
		{
			var notifyInfo = FindNotifyInfo(_player_no, _raid_uid);
			return notifyInfo != null ? !notifyInfo.notify_fail : true;
		}
		return PlayerPrefs.GetInt("UsrRFa-" + _player_no +"-"+ _raid_uid) == 0;
	}

	/// <summary>
	/// The new mode drops every entry of the player. The old mode sets each existing key to 0 for
	/// raid uids 1 to UsrRTotal, so the keys survive and the Exist checks stay true. Uids outside
	/// that range are left as they are.
	/// </summary>
	static public void UserRaidNotifyClear(int _player_no)
	{
		if(UserRaidUtil.IsEnableNewUserRaidNotify())
		{
			// notifyListを持ち回して条件に合致する項目を削除
			if(notifyList != null)
				notifyList.RemoveAll((info)=>{
					return info.player_no == _player_no;
			});
			return;
		}
		int maxNum = PlayerPrefs.GetInt("UsrRTotal");
		for(int i = 1 ; i <= maxNum ; ++i)
		{
			if(isExistUserRaidStartKey(_player_no, i)) 
				SetIntUserRaidStart(_player_no, i, 0);

			if(isExistUserRaidClearKey(_player_no, i)) 
				SetIntUserRaidClear(_player_no, i, 0);
			
			if(isExistUserRaidFailKey(_player_no, i)) 
				SetIntUserRaidFail(_player_no, i, 0);
		}
	}

	// 通知リストを持ち回して該当するものを検索して返す
	static RaidNotifyInfo FindNotifyInfo(int _player_no, int _raid_uid)
	{
		RaidNotifyInfo ret = null;
		if(UserRaidUtil.IsEnableNewUserRaidNotify())
		{
			// notifyListを持ち回して条件に合致する項目を返す
			if(notifyList != null)
			{
				int index = notifyList.FindIndex ((info)=>{
						return (info.player_no == _player_no) && (info.raid_uid == _raid_uid);
				});
				if(index >= 0)
				{
					ret = notifyList[index];
				}
			}
		}
		return ret;
	}

	// 通知リストを持ち回して該当するものを置き換え
	static void AddNotifyInfo(int _player_no, int _raid_uid,int _num,  RaidNotifyInfo.NotifyType _type)
	{
		if(UserRaidUtil.IsEnableNewUserRaidNotify())
		{
			// Only 1 sets the flag. For example, 0 or 2 clears it, which is how
			// UserRaidNotifyClear resets it.
			bool notify = (_num == 1);
			// notifyListを持ち回して条件に合致するものがあったら通知情報を上書きしてreturnする
			int index = notifyList.FindIndex((info)=>{
					return (info.player_no == _player_no) && (info.raid_uid == _raid_uid);
			});
			if(index >= 0)
			{
				if(_type == RaidNotifyInfo.NotifyType.Start)
				{
					notifyList[index].notify_start = notify;

				}
				else if(_type == RaidNotifyInfo.NotifyType.Clear)
				{
					notifyList[index].notify_clear = notify;
				}
				else if(_type == RaidNotifyInfo.NotifyType.Fail)
				{
					notifyList[index].notify_fail = notify;
				}

			}
			else	// そうではない場合、新規で項目を作ってリストへ入れる。
			{
				RaidNotifyInfo info = new RaidNotifyInfo(_player_no, _raid_uid);

				if(_type == RaidNotifyInfo.NotifyType.Start)
				{
					info.notify_start = notify;
				}
				else if(_type == RaidNotifyInfo.NotifyType.Clear)
				{
					info.notify_clear = notify;
				}
				else if(_type == RaidNotifyInfo.NotifyType.Fail)
				{
					info.notify_fail = notify;
				}
				notifyList.Add(info);
			}
		}
	}
}
