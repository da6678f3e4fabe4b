/// <summary>
/// Parses a party roster: the leader player number, a discarded int, a seat count byte and per-seat
/// members, then optional trailing sections, each read only while the stream still has data. Last,
/// the member whose number matches the leader's is assigned to leaderInfo.
/// </summary>
public class PartyInfoResponse : ResponsePacket
{
	/// <summary>リーダー情報</summary>
	public PartyMemberInfo leaderInfo;
	/// <summary>メンバー情報配列</summary>
	public PartyMemberInfo[] memberInfoS = new PartyMemberInfo[] { };
	public int party_type;
	public long party_id;

	public override bool ReadResponse(BinaryInputStream response)
	{
		//リーダーのプレイヤー情報番号を取得
		int leaderPlayerNo = response.ReadInt();
		//自分が所属しているパーティーの情報番号を格納する
		response.ReadInt();
		//メンバーの情報配列数（自分も含む）
		int seatMax = response.ReadByte();
		//長さを足す
		memberInfoS = new PartyMemberInfo[seatMax];
		//リーダー情報を初期化
		leaderInfo = new PartyMemberInfo();
		for (int ii = 0; ii < seatMax; ++ii)
		{
			//クラスを初期化
			PartyMemberInfo info = new PartyMemberInfo();

			//プレイヤー情報番号を格納
			info.playerNo = response.ReadInt();
			//プレイヤーの座席番号（0～）
			info.seatNo = response.ReadSeatNoLo();
			//プレイヤー名
			info.name = response.ReadStdString();
			//プレイヤー職業
			info.jobNo = response.ReadInt();
			//プレイヤーLv
			info.lv = response.ReadInt();
			//プレイヤーHP
			info.hpRate = response.ReadByte() / 100f;
			//プレイヤーMP
			info.mpRate = response.ReadByte() / 100f;

			//メンバー情報に格納する
			memberInfoS[ii] = info;
		}

		// The online block is present only when a true flag follows; login states and then
		// channels are read per seat.
		if (false == response.EndOfStream() && response.ReadBool())
		{
			//誰かオンラインだよ
			for (int ii = 0; ii < seatMax; ++ii)
			{
				PartyMemberInfo member = memberInfoS[ii];
				//ログイン
				member.logined = response.ReadBool();
				memberInfoS[ii] = member;
			}
			//まれに古いクライアントから１人のオンライン状態しか送られないことあります
			if (false == response.EndOfStream())
			{
				//回線番号
				for (int ii = 0; ii < seatMax; ++ii)
				{
					PartyMemberInfo member = memberInfoS[ii];
					member.login_channel = response.ReadByte();
					memberInfoS[ii] = member;
				}
			}
		}

		if (false == response.EndOfStream())
		{
			//パーティ種別
			party_type = response.ReadInt();
		}

		if (false == response.EndOfStream())
		{
			//フルサーバー　座席番号
			for (int ii = 0; ii < memberInfoS.Length; ++ii)
			{
				memberInfoS[ii].seatNo = response.ReadSeatNoHi(memberInfoS[ii].seatNo);
			}
		}

		// party_id
		if (!response.EndOfStream())
		{
			party_id = response.ReadLongLong();
		}
		// autohunt_flag
		if (!response.EndOfStream())
		{
			for (int i=0; i<seatMax; ++i)
			{
				// Once the stream ends mid-loop, the remaining members keep a default
				// autohunt_flag instead of reading past the end.
				if (response.EndOfStream())
				{
					continue;
				}
				memberInfoS[i].autohunt_flag = response.ReadByte();
			}
		}

		//今のプレイヤーと同じかチェック
		for (int ii = 0; ii < seatMax; ++ii)
		{
			PartyMemberInfo info = memberInfoS[ii];
			// If no member matches, leaderInfo stays the empty object created before the loop;
			// with duplicates, the last match wins.
			if (leaderPlayerNo == info.playerNo)
			{
				leaderInfo = info;
			}
		}

		return true;
	}
}
