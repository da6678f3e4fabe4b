/*
 * Parses the currency list reply as an int count followed by entries of four ints and two strings,
 * each wrapped in a VirtualCurrencyInfo.
 */
using System.Collections.Generic;

public class GetVirtualCurrencyListResponsePacket : ResponsePacket
{
	public GetVirtualCurrencyListResponsePacket()
	{
	}

	public List<VirtualCurrencyInfo> VirtualCurrencyInfoList
	{
		get
		{
			return this.virtualCurrencyInfoList;
		}
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		// The list is rebuilt on each read. A count of zero leaves it empty, and before any read
		// the property returns null.
		this.virtualCurrencyInfoList = new List<VirtualCurrencyInfo>();
		int num = response.ReadInt();
		for (int i = 0; i < num; i++)
		{
			int eventNo = response.ReadInt();
			int accountNo = response.ReadInt();
			int characterNo = response.ReadInt();
			int applyCount = response.ReadInt();
			string startTime = response.ReadStdString(true);
			string endTime = response.ReadStdString(true);
			this.virtualCurrencyInfoList.Add(new VirtualCurrencyInfo(eventNo, accountNo, characterNo, applyCount, startTime, endTime));
		}
		return true;
	}

	private List<VirtualCurrencyInfo> virtualCurrencyInfoList;
}
