using System.Collections.Generic;
using UnityEngine;

public partial class NetManager : MonoBehaviour
{
	// パケット送信後、条件に合う応答が来るまで待つ（タイムアウト時は待機延長かキャンセルかを確認する）コルーチンの状態
	private sealed partial class gez<T> : IEnumerator<object> where T : ResponsePacket
	{
		private sealed partial class ggf
		{
			// 受信したパケットが条件に合えば捕まえる
			internal void anzh(PacketType packetType, ResponsePacket packet)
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
		public NetManager anud;
		public RequestPacket requestPaket;
		public System.Action<T> successDest;
		public System.Action cancelDest;
		public System.Predicate<T> match;
		public float? waitTime;
		public float? waitAddTime;

		// 状態
		private object anue;
		private int anug;
		private bool anuf;
		private ggf anuh;
		private ggg anul;
		private PacketRecieveHandler anua;
		private YesNoExec anub;
		private OkWindowExec anuc;
		private float anty;
		private float antz;

		public gez(int state)
		{
			anug = state;
		}
	}
}
