/*
 * Decodes a friend list: a byte-counted list of core fields per friend, then optional column-wise
 * blocks giving one value per friend, each read only when bytes remain.
 */
using System;

public class FriendInfoResponsePacket : ResponsePacket
{
	public FriendInfo[] infoS = new FriendInfo[0];

	public override bool ReadResponse(BinaryInputStream response)
	{
		infoS = new FriendInfo[response.ReadByte()];
		for (int i = 0; i < infoS.Length; i++)
		{
			FriendInfo friendInfo = new FriendInfo();
			friendInfo.inCharaNo = response.ReadInt();
			friendInfo.inCharaName = response.ReadStdString();
			friendInfo.inLevel = response.ReadShort();
			friendInfo.inJobNo = response.ReadByte();
			friendInfo.inFriendly = response.ReadByte();
			infoS[i] = friendInfo;
		}
		// The bool is read only when bytes remain; if it is false, the login, channel and date
		// blocks are all skipped.
		if (response.mStream.available() > 0 && response.ReadBool())
		{
			for (int j = 0; j < infoS.Length; j++)
			{
				FriendInfo friendInfo2 = infoS[j];
				friendInfo2.inLogined = response.ReadBool();
				infoS[j] = friendInfo2;
			}
			if (response.mStream.available() > 0)
			{
				for (int k = 0; k < infoS.Length; k++)
				{
					FriendInfo friendInfo3 = infoS[k];
					friendInfo3.login_channel = response.ReadByte();
					infoS[k] = friendInfo3;
				}
			}
			if (response.mStream.available() > 0)
			{
				for (int l = 0; l < infoS.Length; l++)
				{
					FriendInfo friendInfo4 = infoS[l];
					long num = response.ReadLongLong();
					// A timestamp of zero or below becomes default(DateTime) instead of a
					// converted Unix time.
					friendInfo4.login_date = ((num > 0) ? CommonUtilBase.UnixTimeStampToDateTime(num) : default(DateTime));
					infoS[l] = friendInfo4;
				}
			}
		}
		if (response.mStream.available() > 0)
		{
			for (int m = 0; m < infoS.Length; m++)
			{
				// Checked per entry, so a short block fills only the leading friends and leaves
				// the rest unchanged.
				if (response.mStream.available() > 0)
				{
					infoS[m].autohunt_flag = response.ReadByte();
				}
			}
		}
		return true;
	}
}
