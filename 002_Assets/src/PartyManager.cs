using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 自分のパーティの情報（メンバー・リーダー・募集）を持つ。InitGameSystem が生成する。
/// </summary>
public class PartyManager : MonoBehaviour
{
	/// <summary>パーティの最大人数</summary>
	public const int PARTY_MEMBER_MAX = 6;

	/// <summary>募集ボタンのプレハブ</summary>
	private const string RECRUIT_BUTTON_PATH = "UGUI/Party/PartyRecruitButton";

	public static PartyManager inst { get; private set; }

	/// <summary>メンバー情報（自分も含む。パーティに入っていなければ空）</summary>
	public PartyMemberInfo[] memberInfoS = new PartyMemberInfo[] { };

	/// <summary>リーダー情報</summary>
	public PartyMemberInfo? leaderInfo = null;

	/// <summary>自分のパーティの募集情報（募集していなければ null）</summary>
	public PartyAcceptInfo? myPartyAcceptInfo = null;

	/// <summary>募集中か</summary>
	public bool recruitFlag = false;

	/// <summary>メンバー情報の UI を表示するか</summary>
	public bool memberInfoUiShowable = true;

	/// <summary>エリアパーティか</summary>
	public bool IsAreaParty { get; private set; }

	/// <summary>リーダーのキャラクター番号</summary>
	public int leaderCharaNo
	{
		get { return leaderInfo.HasValue ? leaderInfo.Value.playerNo : 0; }
	}

	/// <summary>取得済みの募集一覧</summary>
	private PartyAcceptInfo[] acceptInfoS = new PartyAcceptInfo[] { };

	/// <summary>募集中のパーティのボタン（座席番号ごと）</summary>
	private readonly Dictionary<SeatNo, PartyRecruitButton> recruitButtons = new Dictionary<SeatNo, PartyRecruitButton>();

	/// <summary>募集ボタンを表示するか</summary>
	private bool partyBarEnable = true;

	private void Awake()
	{
		inst = this;
		DontDestroyOnLoad(gameObject);
	}

	private void OnDestroy()
	{
		if (inst == this)
		{
			inst = null;
		}
	}

	/// <summary>
	/// パーティに所属しているか
	/// </summary>
	public bool IsPartyAffiliation()
	{
		return memberInfoS != null && memberInfoS.Length > 0;
	}

	/// <summary>
	/// 指定したキャラクターがパーティメンバーか
	/// </summary>
	public bool IsPartyMember(int playerNo)
	{
		return memberInfoS != null && Array.Exists(memberInfoS, info => info.playerNo == playerNo);
	}

	/// <summary>
	/// 指定した座席のキャラクターがパーティメンバーか
	/// </summary>
	public bool IsPartyMemberBySeatId(SeatNo seatNo)
	{
		return memberInfoS != null && Array.Exists(memberInfoS, info => info.seatNo == seatNo);
	}

	/// <summary>
	/// サーバから取得したパーティ情報を設定する
	/// </summary>
	public void SetPartyInfo(PartyMemberInfo[] infos, PartyMemberInfo leader, bool isArea)
	{
		memberInfoS = infos ?? new PartyMemberInfo[] { };
		leaderInfo = (memberInfoS.Length > 0) ? leader : null;
		IsAreaParty = isArea && memberInfoS.Length > 0;
		SceneManager.inst.voiceChatConfig.Load();	// 保存済みの受信設定を適用する(パーティ中なら受信ONでボイスチャット開始)
	}

	/// <summary>
	/// パーティの情報を消す（脱退・解散・除名）
	/// </summary>
	public void MyPartyInfoReset()
	{
		memberInfoS = new PartyMemberInfo[] { };
		leaderInfo = null;
		IsAreaParty = false;
		recruitFlag = false;
		if (myPartyAcceptInfo.HasValue)
		{
			PartyButtonDelete(myPartyAcceptInfo.Value.seatNo);
		}
		myPartyAcceptInfo = null;
		VoiceChatManager.Kill();	// パーティでなくなったのでボイスチャットを終える
	}

	/// <summary>
	/// パーティ情報をサーバから取り直す
	/// </summary>
	public void GetPartyInfoExec()
	{
		StartCoroutine(GetPartyInfoExecCor());
	}

	public IEnumerator GetPartyInfoExecCor()
	{
		yield return CommonApi.GetPartyMemberListStart(
			(infos, leader, isArea) =>
			{
				SetPartyInfo(infos, leader, isArea);
			},
			false
		);
	}

	/// <summary>
	/// 今いるチャンネルの募集一覧を取得する
	/// </summary>
	public static Coroutine GetPartyAccept(Action<PartyAcceptInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket<PartyListAcceptResponse>(
			(res) =>
			{
				dst(res.infoS);
			},
			new PartyListAcceptRequest()
		);
	}

	/// <summary>
	/// 全チャンネルの募集一覧を取得する
	/// </summary>
	public static Coroutine GetPartyAccepttAllChannel(Action<PartyAcceptInfo[]> dst)
	{
		return NetManager.inst.ExchangePacket<PartyListAcceptAllChannelResponse>(
			(res) =>
			{
				dst(res.infoS);
			},
			new PartyListAcceptAllChannelRequest()
		);
	}

	/// <summary>
	/// 募集一覧を設定し、その中の自分のパーティの募集を myPartyAcceptInfo にする
	/// </summary>
	public void SetAcceptInfo(PartyAcceptInfo[] infos)
	{
		acceptInfoS = infos ?? new PartyAcceptInfo[] { };
		myPartyAcceptInfo = null;
		SeatNo mySeat = NetManager.inst.mainPlayer.SeatId;
		foreach (PartyAcceptInfo info in acceptInfoS)
		{
			if (info.seatNo == mySeat)
			{
				myPartyAcceptInfo = info;
				break;
			}
		}
	}

	/// <summary>
	/// 募集一覧を取り直す
	/// </summary>
	public void GetPartyAcceptInfo()
	{
		StartCoroutine(GetPartyAcceptInfoTask());
	}

	private IEnumerator GetPartyAcceptInfoTask()
	{
		yield return GetPartyAccept((infos) =>
		{
			SetAcceptInfo(infos);
			recruitFlag = myPartyAcceptInfo.HasValue;
		});
	}

	/// <summary>
	/// パーティから脱退する
	/// </summary>
	public IEnumerator PartySecede()
	{
		NetManager.inst.SendPacket(new PartyLeaveRequest(), true);
		MyPartyInfoReset();
		yield return GetPartyInfoExecCor();
	}

	/// <summary>
	/// 自分のパーティの募集を取り下げる
	/// </summary>
	public void CancelRecruit(PartyAcceptInfo info)
	{
		NetManager.inst.SendPacket(new PartyChangeAcceptRequest(false, info.amount, info.minLv, info.maxLv, info.comment, info.password, info.minInspection, info.maxInspection), true);
		recruitFlag = false;
		myPartyAcceptInfo = null;
		PartyButtonDelete(info.seatNo);
	}

	/// <summary>
	/// 募集しているキャラクターの募集ボタンを出す
	/// </summary>
	public void AddPartyButton(PartyAcceptInfo info)
	{
		FieldPlayerController recruitPlayer = (info.seatNo == NetManager.inst.mainPlayer.SeatId)
			? PlayerController.inst
			: SceneManager.opcManager.GetOPCBySeatId(info.seatNo);
		if (recruitPlayer == null)
		{
			return;
		}

		PartyRecruitButton button;
		if (!recruitButtons.TryGetValue(info.seatNo, out button) || button == null)
		{
			button = UGUI.UIUtil.CreateUI<PartyRecruitButton>(RECRUIT_BUTTON_PATH, UGUI.CanvasManager.Layer.LifeBar);
			recruitButtons[info.seatNo] = button;
		}
		button.SetData(info, recruitPlayer);
		if (button)
		{
			button.DispEnable = partyBarEnable;
		}
	}

	/// <summary>
	/// 募集ボタンを消す
	/// </summary>
	public void PartyButtonDelete(SeatNo seatNo)
	{
		PartyRecruitButton button;
		if (recruitButtons.TryGetValue(seatNo, out button))
		{
			recruitButtons.Remove(seatNo);
			if (button)
			{
				Destroy(button.gameObject);
			}
		}
	}

	/// <summary>
	/// 募集ボタンの表示設定
	/// </summary>
	public void SetPartyBarEnable(bool enable)
	{
		partyBarEnable = enable;
		foreach (PartyRecruitButton button in recruitButtons.Values)
		{
			if (button)
			{
				button.DispEnable = enable;
			}
		}
	}

	/// <summary>
	/// パーティの状態が変わったので情報を取り直す
	/// </summary>
	public void notifyPartyInfoUpdate()
	{
		GetPartyInfoExec();
		GetPartyAcceptInfo();
	}
}
