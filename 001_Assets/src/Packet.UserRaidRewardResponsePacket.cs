/// <summary>
/// Reads a raid reward reply in two optional parts after the int result. A bool flag comes first:
/// when it is true, reward_info gets exp, jexp, money and rank ints plus a short-counted item list,
/// each item being id, 64-bit unique_id, num and send_bag. If bytes then remain and the flag was
/// true, a second block of four ints, a short count and that many int pairs is read and discarded.
/// If the flag was false, that trailing block fills reward_info instead, with items holding only id
/// and num.
/// </summary>
public class UserRaidRewardResponsePacket : ResponsePacket
{
	public UserRaidRewardResponsePacket()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		bool flag = response.ReadBool();
		if (flag)
		{
			this.reward_info.add_exp = response.ReadInt();
			this.reward_info.add_jexp = response.ReadInt();
			this.reward_info.add_money = response.ReadInt();
			this.reward_info.reward_rank = response.ReadInt();
			this.reward_info.item_infoS = new UserRaidItemInfo[response.ReadShortAsInt()];
			for (int i = 0; i < this.reward_info.item_infoS.Length; i++)
			{
				this.reward_info.item_infoS[i].id = response.ReadInt();
				this.reward_info.item_infoS[i].unique_id = response.ReadLongLong();
				this.reward_info.item_infoS[i].num = response.ReadInt();
				this.reward_info.item_infoS[i].send_bag = response.ReadBool();
			}
		}
		if (!response.EndOfStream())
		{
			if (flag)
			{
				response.ReadInt();
				response.ReadInt();
				response.ReadInt();
				response.ReadInt();
				int num = response.ReadShortAsInt();
				for (int j = 0; j < num; j++)
				{
					response.ReadInt();
					response.ReadInt();
				}
			}
			else
			{
				this.reward_info.add_exp = response.ReadInt();
				this.reward_info.add_jexp = response.ReadInt();
				this.reward_info.add_money = response.ReadInt();
				this.reward_info.reward_rank = response.ReadInt();
				this.reward_info.item_infoS = new UserRaidItemInfo[response.ReadShortAsInt()];
				for (int k = 0; k < this.reward_info.item_infoS.Length; k++)
				{
					this.reward_info.item_infoS[k].id = response.ReadInt();
					this.reward_info.item_infoS[k].num = response.ReadInt();
				}
			}
		}
		return true;
	}

	public ServerApiResult result;

	public UserRaidRewardInfo reward_info;
}
