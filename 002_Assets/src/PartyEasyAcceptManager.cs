/*
 * Turns the local player's party recruitment on or off, or starts it with default settings if no
 * recruit settings are saved. The object is made from a prefab and runs one coroutine from Start.
 * That coroutine refuses a player who is in a party led by someone else, sends the change request,
 * refreshes the member list and the accept info, shows a start or stop message, and then destroys
 * itself. The two paths share their state through PartyManager.inst, mainly recruitFlag and
 * myPartyAcceptInfo.
 */
using UnityEngine;
using System.Collections;

public class PartyEasyAcceptManager : MonoBehaviour
{
	public static GameObject Create()
	{
		var prefab = (GameObject)Resources.Load("ui/PartyEasyManager/PartyEasyAcceptManager");
		return Object.Instantiate(prefab);
	}
	private void Start()
	{
		StartCoroutine(ChangeRecruitState());
	}

	private IEnumerator ChangeRecruitState()
	{
		// The refusal only applies when leaderInfo exists and names another character; a player
		// with no leaderInfo goes on to recruit.
		if (PartyManager.inst.leaderInfo.HasValue && PartyManager.inst.leaderCharaNo != PlayerController.inst.fieldPlayer.playerNo)
		{
			UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.PARTY_RECRUIT_NOT_LEADER), true);
			Destroy(gameObject);
			yield break;
		}
		// Saved accept settings mean a toggle of the current state; without them recruiting starts
		// with default settings.
		if(PartyManager.inst.myPartyAcceptInfo.HasValue)
		{
			yield return RecruitParty();
		}
		else
		{
			yield return RecruitPartyDefaultSettings();
		}
		// Both paths end here, so each Create call handles exactly one request.
		Destroy(gameObject);
	}

	/// <summary>
	/// パーティ募集を行う
	/// </summary>
	/// <returns></returns>
	private IEnumerator RecruitParty()
	{
		var info = PartyManager.inst.myPartyAcceptInfo;
		CommonUtilBase.CreateConnectDialog();
		// 送信用に変換したコメントを生成する
		var sendComment = CommonUtilBase.ReplaceInvalidChars(GlobalResources.instance.wordNGChatData.changeString(info.Value.comment));
		NetManager.inst.SendPacket(new PartyChangeAcceptAllChannelRequest(
				!PartyManager.inst.recruitFlag,
				info.Value.amount,
				info.Value.minLv,
				info.Value.maxLv,
				sendComment,
				info.Value.password,
				info.Value.minInspection,
				info.Value.maxInspection,
				info.Value.featureFilterNum,
				info.Value.featureNo), suppressIndicator: true);
		yield return null;
		yield return CommonApi.GetPartyMemberListStart((infos, leader, isArea) =>
		{
			PartyManager.inst.SetPartyInfo(infos, leader, isArea);
		}, false);
		PartyManager.inst.recruitFlag = !PartyManager.inst.recruitFlag;
		yield return PartyManager.GetPartyAccept(infos =>
		{
			// The value is cleared before SetAcceptInfo, so the branch below depends only on what
			// SetAcceptInfo sets now and not on an older value.
			PartyManager.inst.myPartyAcceptInfo = null;
			PartyManager.inst.SetAcceptInfo(infos);
			if (PartyManager.inst.myPartyAcceptInfo.HasValue)
			{
				var i = PartyManager.inst.myPartyAcceptInfo.Value;
				PartyManager.inst.AddPartyButton(i);
			}
			else
			{
				// With no accept info left, the button tied to the main player's seat id is
				// removed.
				PartyManager.inst.PartyButtonDelete(NetManager.inst.mainPlayer.SeatId);
			}
		});
		CommonUtilBase.DeleteConnectDialog();
		// 一時募集フラグが立っている場合
		if (PartyManager.inst.recruitFlag)
		{
			UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.PARTY_RECRUIT_START), true);
		}
		else
		{
			UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.PARTY_RECRUIT_STOP), true);
		}
	}

	/// <summary>
	/// パーティ募集をデフォルト設定で行う
	/// </summary>
	/// <returns></returns>
	private IEnumerator RecruitPartyDefaultSettings()
	{
		// For example, if PARTY_MEMBER_MAX were 4, recruiting would allow 3.
		var amount = PartyManager.PARTY_MEMBER_MAX - 1; // 上限人数-1人までで募集
		var minLv = 1;
		var maxLv = ReincarnationUtilBase.GetMaxLevelFromReinCountMax();
		var minInspection = 1;
		var maxData = GlobalResources.instance.constData.Find(GameConstants.PARTY_MAX_INSPECTION);
		// 99999 is used when the constant is missing; int.Parse throws if its first value is not a
		// number.
		var maxInspection = maxData != null ? int.Parse(maxData.value[0]) : 99999;
		// filterNum is 9, matching the nine entries in featureNo.
		var filterNum = 9;
		var featureNo = new int[] { 1, 11, 21, 31, 41, 51, 61, 71, 81 };
		var comment = StringTable.GetStringTable(StringTable.TableData.PARTY_RECRUIT_DEFAULT_COMMENT);
		var pass = string.Empty;
		CommonUtilBase.CreateConnectDialog();
		// 送信用に変換したコメントを生成する
		var sendComment = CommonUtilBase.ReplaceInvalidChars(GlobalResources.instance.wordNGChatData.changeString(comment));
		// The first argument is always true here, so this path only starts recruiting and never
		// stops it.
		NetManager.inst.SendPacket(new PartyChangeAcceptAllChannelRequest(
				true, amount, minLv, maxLv,
				sendComment, pass, minInspection, maxInspection, filterNum, featureNo), suppressIndicator: true);
		yield return null;
		yield return CommonApi.GetPartyMemberListStart((infos, leader, isArea) =>
		{
			PartyManager.inst.SetPartyInfo(infos, leader, isArea);
		}, false);
		PartyManager.inst.recruitFlag = true;
		yield return PartyManager.GetPartyAccept(infos =>
		{
			// Unlike RecruitParty, nothing is cleared first and no button is deleted when no info
			// is found.
			PartyManager.inst.SetAcceptInfo(infos);
			if (PartyManager.inst.myPartyAcceptInfo.HasValue)
			{
				var i = PartyManager.inst.myPartyAcceptInfo.Value;
				PartyManager.inst.AddPartyButton(i);
			}
		});
		CommonUtilBase.DeleteConnectDialog();
		UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.PARTY_RECRUIT_START), true);
	}
}
