// Stand-in for the TalkingData game analytics SDK (TalkingDataGA, TDGAAccount, TDGAMission, TDGAVirtualCurrency): accepts the calls and records nothing.
using System;

public static class TalkingDataGA
{
	public static void OnStart(string appId, string channelId)
	{
	}
}

public class TDGAAccount
{
	public static TDGAAccount SetAccount(string accountId)
	{
		return new TDGAAccount();
	}

	public void SetAccountType(Enum accountType)
	{
	}
}

public static class TDGAMission
{
	public static void OnBegin(string missionId)
	{
	}

	public static void OnCompleted(string missionId)
	{
	}

	public static void OnFailed(string missionId, string cause)
	{
	}
}

public static class TDGAVirtualCurrency
{
	public static void OnChargeRequest(string orderId, string iapId, double currencyAmount, string currencyType, double virtualCurrencyAmount, string paymentType)
	{
	}

	public static void OnChargeSuccess(string orderId)
	{
	}
}
