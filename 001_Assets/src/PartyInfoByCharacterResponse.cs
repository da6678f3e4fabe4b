/// <summary>
/// Reads a member count byte and, only if it is above zero, one party's recruit details, leader and
/// party number into a fresh PartyAcceptInfo.
/// </summary>
public class PartyInfoByCharacterResponse : ResponsePacket
{
	/// <summary>情報数</summary>
	public int count;
	/// <summary>情報対象キャラ情報</summary>
	public PartyAcceptInfo info;

	public override bool ReadResponse(BinaryInputStream response)
	{
		//パーティの人数
		count = response.ReadByte();
		info = new PartyAcceptInfo();
		// With a zero count, info stays a default object and no further bytes are consumed.
		if (0 < count)
		{
			//パーティの座席番号
			info.seatNo = response.ReadSeatNoLo();
			//パーティの募集人数
			info.amount = response.ReadByte();
			//パーティの加入可能な冒険者レベル
			info.minLv = response.ReadShort();
			//パーティの加入可能な冒険者レベル
			info.maxLv = response.ReadShort();
			// 最小技巧力
			info.minInspection = response.ReadInt();
			// 最大技巧力
			info.maxInspection = response.ReadInt();
			//新スレイヤーズ要素
			info.featureFilterNum = response.ReadByte();
			if (0 < info.featureFilterNum)
			{
				info.featureNo = new int[info.featureFilterNum];
				//スレイヤーズの特性種別
				for (int kk = 0; kk < info.featureFilterNum; ++kk)
				{
					info.featureNo[kk] = response.ReadInt();
				}
			}

			//リーダーの一言リクルート文
			info.comment = response.ReadStdString();
			//パスワードも必要？
			info.password = response.ReadStdString();

			//在籍情報チェック（2015/09/14 見送り）
			response.ReadBool();

			//リーダーのプレイヤー番号
			info.leader_no = response.ReadInt();
			//リーダーのプレイヤー名
			info.leader_name = response.ReadStdString();
			// ReadSeatNoHi takes the low part read at the start, so the seat number is only
			// complete here.
			info.seatNo = response.ReadSeatNoHi(info.seatNo);
			info.party_no = response.ReadLongLong();

		}
		return true;
	}
}
