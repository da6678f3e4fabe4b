using System.Collections.Generic;
using UnityEngine;

public partial class NetManager : MonoBehaviour
{
	// パケット送信後、条件に合う応答が来るまで待つ（タイムアウト時は待機延長かキャンセルかを確認する）コルーチンの状態
	private sealed partial class ExchangeWithTrapAndDialogIterator<T> : IEnumerator<object> where T : ResponsePacket
	{
		private sealed partial class TrapContext
		{
			// 受信したパケットが条件に合えば捕まえる
			internal void OnPacketReceived(PacketType packetType, ResponsePacket packet)
			{
				T recieved = packet as T;
				if (recieved != null && match(recieved))
				{
					isTraped = true;
					successDest(recieved);
				}
			}
		}

		// 引数
		public NetManager netManager;
		public RequestPacket requestPaket;
		public System.Action<T> successDest;
		public System.Action cancelDest;
		public System.Predicate<T> match;
		public float? waitTime;
		public float? waitAddTime;

		// 状態
		private object current;
		private int resumeState;
		private bool disposed;
		private TrapContext context;
		private WaitContext waitContext;
		private PacketRecieveHandler receiveHandler;
		private YesNoExec addWaitDialog;
		private OkWindowExec waitingDialog;
		private float waitSeconds;
		private float addWaitSeconds;

		public ExchangeWithTrapAndDialogIterator(int state)
		{
			resumeState = state;
		}
	}
}
