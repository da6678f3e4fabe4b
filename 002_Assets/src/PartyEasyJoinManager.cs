/*
 * Sends an automatic party-join request and shows the result in an OK window. Awake hides the main
 * UI and Start runs the request coroutine. The window's callback shows the main UI again and
 * destroys this object.
 */
using UnityEngine;
using System.Collections;

public class PartyEasyJoinManager : MonoBehaviour
{
	public static GameObject Create()
	{
		var prefab = (GameObject)Resources.Load("ui/PartyEasyManager/PartyEasyJoinManager");
		return Object.Instantiate(prefab);
	}
	private void Awake()
	{
		UIManager.MainUIVisible = false;
	}
	private void Start()
	{
		StartCoroutine(PartyEasyJoin());
	}

	private IEnumerator PartyEasyJoin()
	{
		CommonUtilBase.CreateConnectDialog();
		// LIMIT_OVER stays as the result if the response callback never sets it, which leads to
		// the party-full message.
		var result = ServerApiResult.LIMIT_OVER;
		yield return NetManager.inst.ExchangePacket<PartyApplyAutoResponse>(obj =>
		{
			result = obj.Result;
		}, new PartyApplyAutoRequest());
		CommonUtilBase.DeleteConnectDialog();
		string title = string.Empty, message = string.Empty;
		// Results other than these three leave the title and message empty, and the window is
		// still shown.
		switch (result)
		{
			case ServerApiResult.NG:
				title = StringTable.GetStringTable(StringTable.TableData.PARTY_NOT_JOINED); // パーティ不参加
				if (PartyManager.inst.leaderInfo.HasValue)
				{
					// The leader's name fills the {0} placeholder in the table string.
					message = string.Format(StringTable.GetStringTable(StringTable.TableData.PARTY_APPLY_NG_WITH_LEADER), PartyManager.inst.leaderInfo.Value.name);
				}
				else
				{
					message = StringTable.GetStringTable(StringTable.TableData.PARTY_LEFT); // パーティから離脱しました。
				}
				break;
			case ServerApiResult.NO_PERMISSION:
				title = StringTable.GetStringTable(StringTable.TableData.PARTY_APPLY_ERROR); // パーティ参加受付エラー
				if (PartyManager.inst.leaderInfo.HasValue)
				{
					message = string.Format(StringTable.GetStringTable(StringTable.TableData.PARTY_APPLY_NO_PERMISSION_WITH_LEADER), PartyManager.inst.leaderInfo.Value.name); // 全チャンネルで記録しているが、{0}さんからの承認がないためにパーティへの参加申請を送れませんでした。\nパーティに入るには、{0}さんからの承認をうける必要があります。\n「簡易パーティーにしてもらう」ボタンで、現在のパーティに参加できるよう承認してもらえるように手伝います。
				}
				else
				{
					message = StringTable.GetStringTable(StringTable.TableData.PARTY_NOT_ACCEPTING); // パーティは現在参加を受け付けていません。
				}
				break;
			case ServerApiResult.LIMIT_OVER:
				title = StringTable.GetStringTable(StringTable.TableData.PARTY_APPLY_ERROR); // パーティ参加受付エラー
				message = StringTable.GetStringTable(StringTable.TableData.PARTY_FULL); // パーティが満員です。\nパーティに入るには他のメンバーが抜けて1名以上の空きが必要です。
				break;
		}

		// The main UI stays hidden until the player presses OK; only this callback shows it again
		// and removes the object.
		OkWindowExec.Create(res =>
			{
				UIManager.MainUIVisible = true;
				Destroy(gameObject);
			},
			title: title,
			message: message);
	}
}
