/*
 * Rate-limits fixed chat remarks. Remark sends the text through CommonApi.ChatSay and then blocks
 * further remarks for five seconds. Update must be called repeatedly to lift the block once
 * Time.time passes the deadline, and onRemarkChanged fires on each change of remarkEnable.
 */
using UnityEngine;
using UnityEngine.Events;

public class FixedChatManager
{
	public static readonly int FixedChatMax = 30;

	public class EnableChangeEvent : UnityEvent<bool>
	{
	}

	private const float remarkInterval = 5f;
	private float remarkEnableTime = 0f;

	private bool _remarkEnable = true;
	public bool remarkEnable
	{
		get { return _remarkEnable; }
		set
		{
			if (_remarkEnable != value)
			{
				_remarkEnable = value;
				onRemarkChanged.Invoke(value);
			}
		}
	}

	private EnableChangeEvent _onRemarkChanged = new EnableChangeEvent();
	public virtual EnableChangeEvent onRemarkChanged
	{
		get { return _onRemarkChanged; }
	}

	public void Update()
	{
		if (remarkEnable) return;
		// Example: a remark at Time.time 10 sets the deadline to 15, and remarks stay blocked
		// until an Update sees a time above 15.
		remarkEnable = remarkEnableTime < Time.time;
	}

	public void Remark(string text, int stampId)
	{
		if (!remarkEnable) return;
		ChatType type = GameSystem.inst.chatDatas.remarkType;
		// Remarks are never sent as these types from here; they go out as SAY instead.
		if (type == ChatType.NEW || type == ChatType.WHIS || type == ChatType.GAME_MASTER || type == ChatType.LINE || type == ChatType.TWITTER || type == ChatType.WVWTEAMAll)
		{
			type = ChatType.SAY;
		}
		// An empty text is replaced by a single space before sending.
		if (text.Length == 0) text = " ";
		CommonApi.ChatSay(type, text, stampId);
		ResetRemarkEnabledStartTime();
	}

	public void ResetRemarkEnabledStartTime()
	{
		remarkEnableTime = Time.time + remarkInterval;
		remarkEnable = false;
	}
}
