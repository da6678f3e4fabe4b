/// <summary>
/// Parses a recruit list: a byte count and per-entry details, then optional sections for leaders,
/// seat high parts and party numbers, each read only if data remains.
/// </summary>
public class PartyListAcceptResponse : ResponsePacket
{
	/// <summary>リクルート一覧配列</summary>
	public PartyAcceptInfo[] infoS = new PartyAcceptInfo[] { };

	public override bool ReadResponse(BinaryInputStream response)
	{
		//リクルートの数は何番目から何番目まで取得するのか
		int recruitNum = response.ReadByte();
		infoS = new PartyAcceptInfo[recruitNum];
		for (int ii = 0; ii < recruitNum; ++ii)
		{
			//クラスを初期化
			PartyAcceptInfo committee = new PartyAcceptInfo();

			//パーティの座席番号
			committee.seatNo = response.ReadSeatNoLo();
			//パーティの募集人数
			committee.amount = response.ReadByte();
			//パーティの加入可能な冒険者レベル
			committee.minLv = response.ReadShort();
			//パーティの加入可能な冒険者レベル
			committee.maxLv = response.ReadShort();
			// 最小技巧力
			committee.minInspection = response.ReadInt();
			// 最大技巧力
			committee.maxInspection = response.ReadInt();
			//新スレイヤーズ要素
			committee.featureFilterNum = response.ReadByte();
			// A zero filter count leaves featureNo unassigned rather than an empty array.
			if (0 < committee.featureFilterNum)
			{
				committee.featureNo = new int[committee.featureFilterNum];
				//スレイヤーズの特性種別
				for (int kk = 0; kk < committee.featureFilterNum; ++kk)
				{
					committee.featureNo[kk] = response.ReadInt();
				}
			}

			//リーダーの一言リクルート文
			committee.comment = response.ReadStdString();
			//パスワードも必要？
			committee.password = response.ReadStdString();
			// leader_name keeps this value when the optional leader section is absent.
			committee.leader_name = "????";

			//募集パーティリストに格納
			infoS[ii] = committee;
		}


		// Leader numbers and names come only when a true flag follows the entries; each entry then
		// reads an int and a string.
		if (false == response.EndOfStream() && response.ReadBool())
		{
			//リーダーのプレイヤー番号
			for (int ii = 0; ii < recruitNum; ++ii)
			{
				infoS[ii].leader_no = response.ReadInt();
				//リーダーのプレイヤー名
				infoS[ii].leader_name = response.ReadStdString();
			}
		}

		if (false == response.EndOfStream())
		{
			//フルサーバー　座席番号
			for (int ii = 0; ii < infoS.Length; ++ii)
			{
				// Combines each entry's low seat part from the first loop with the high part read
				// here.
				infoS[ii].seatNo = response.ReadSeatNoHi(infoS[ii].seatNo);
			}
		}

		// Party numbers are read as long long values, one per entry, in list order.
		if (false == response.EndOfStream())
		{
			//party_no
			for (int ii = 0; ii < infoS.Length; ++ii)
			{
				infoS[ii].party_no = response.ReadLongLong();
			}
		}

		return true;
	}
}
