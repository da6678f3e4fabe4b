/// <summary>
/// Holds one entry of the virtual-currency list in readonly fields set only in the constructor, so
/// a value cannot change after it is built. The start and end times stay as strings.
/// </summary>
public struct VirtualCurrencyInfo
{
	public VirtualCurrencyInfo(int _eventNo, int _accountNo, int _characterNo, int _applyCount, string _startTime, string _endTime)
	{
		this.eventNo = _eventNo;
		this.accountNo = _accountNo;
		this.characterNo = _characterNo;
		this.applyCount = _applyCount;
		this.startTime = _startTime;
		this.endTime = _endTime;
	}

	public readonly int eventNo;

	public readonly int accountNo;

	public readonly int characterNo;

	public readonly int applyCount;

	public readonly string startTime;

	public readonly string endTime;
}
