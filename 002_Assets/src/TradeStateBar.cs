/*
 * Displays one row of a trade status list and highlights it when its index matches the selected
 * one. SetInfo must run first, since it stores the receiver, message name, state and index used by
 * GetState, clicks and BackColorCheck; a click sends that message to the receiver with this bar as
 * argument.
 */
using UnityEngine;

public class TradeStateBar : MonoBehaviour
{
	[SerializeField]
	private UILabel PlayerNoLabel;

	[SerializeField]
	private UILabel NameLabel;

	[SerializeField]
	private UILabel StateLabel;

	[SerializeField]
	private UISlicedSprite Background;

	private GameObject eventReceiver;

	private string callWhenSelected;

	private TradeReceiveStateWindow.ReceiveState state;

	private int index;

	private int m_playerNo;

	private readonly string NON_SELECT_SPRITE = "windowFrameBlack";

	private readonly string SELECT_SPRITE = "windowFrameWhite";

	private readonly Color32 NON_SELECT_COLOR = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);

	private readonly Color32 SELECT_COLOR = new Color32(84, byte.MaxValue, 0, 80);

	public void GetState(System.Action<TradeReceiveStateWindow.ReceiveState, int, string, int> dst)
	{
		// Returns values through the callback, in the order state, index, shown name, player
		// number.
		dst(state, index, NameLabel.text, m_playerNo);
	}

	public void SetInfo(GameObject in_eventReceiver, string callName, TradeReceiveStateWindow.ReceiveState in_state, string name, int playerNo, int in_index)
	{
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;
		state = in_state;
		NameLabel.text = name;
		// Group separators apply, so player 12345 shows as the prefix followed by 12,345.
		PlayerNoLabel.text = $"{StringTable.GetStringTable(StringTable.TableData.COMMON_ID)}{playerNo:#,0}";
		m_playerNo = playerNo;
		index = in_index;
		switch (state)
		{
		case TradeReceiveStateWindow.ReceiveState.Step1:
		case TradeReceiveStateWindow.ReceiveState.Step2:
		case TradeReceiveStateWindow.ReceiveState.Step3:
			// Adds one to the state's numeric value, so a state valued 0 shows step 1.
			StateLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.ES_TRADE_STATE), (int)state + 1);
			break;
		case TradeReceiveStateWindow.ReceiveState.Interruption:
			StateLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_INTERRUPTION);
			break;
		case TradeReceiveStateWindow.ReceiveState.Complete:
			StateLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_END_EXCHAGE);
			// Other states leave the state label as it was.
			break;
		}
	}

	private void OnClick()
	{
		eventReceiver.SendMessage(callWhenSelected, this, SendMessageOptions.DontRequireReceiver);
	}

	public void BackColorCheck(int select_index)
	{
		if (index == select_index)
		{
			// Comparing the sprite name skips reassigning when the row already has the right look.
			if (Background.spriteName != SELECT_SPRITE)
			{
				Background.spriteName = this.SELECT_SPRITE;
				Background.color = SELECT_COLOR;
			}
		}
		else if (Background.spriteName != NON_SELECT_SPRITE)
		{
			Background.spriteName = this.NON_SELECT_SPRITE;
			Background.color = NON_SELECT_COLOR;
		}
	}
}
