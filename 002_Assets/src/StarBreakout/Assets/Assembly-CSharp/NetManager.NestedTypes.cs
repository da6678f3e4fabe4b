using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

public partial class NetManager : UnityEngine.MonoBehaviour
{
	private enum ChannelLoginState
	{
		OK,
		RETURN,
		RAND
	}

	public enum ReturnType
	{
		Return,
		Revive,
		ReviveItem,
		Retry
	}

	private enum ReloginState
	{
		Observe,
		WaitInput,
		Relogining
	}

	private enum CharaInfoPlayerType
	{
		Unknown,
		Opc,
		Mob
	}

	[System.Serializable]
	public struct MapSpecialState
	{
		public bool show_staff_hitpoint;

		public bool force_send_self_collision;
	}

	private sealed class gfa
	{
		internal MobInfoResponsePacket response;

		internal NetManager anup;

		internal bool anuq(CharaInfoRequest item)
		{
			return item.seatId == response.inSeatNumber;
		}

		internal void anur()
		{
			anup.LogoutStart();
		}
	}

	private sealed class gfb
	{
		internal ChrInfoResponsePacket response;

		internal bool anus(CharaInfoRequest item)
		{
			return item.seatId == response.inSeatNumber;
		}
	}

	private sealed partial class gez<T> : IEnumerator<object> where T : ResponsePacket
	{
		private sealed partial class ggf
		{
			internal bool isTraped;

			internal System.Predicate<T> match;

			internal System.Action<T> successDest;

			internal RequestPacket requestPaket;

			internal bool isCancel;

			internal gez<T> anzg;
		}

		private sealed class ggg
		{
			internal float waitLimitTime;

			internal bool? isAddWait;

			internal gez<T> owner;

			internal ggf context;

			internal bool IsWaitFinished()
			{
				return context.isTraped || UnityEngine.Time.time > waitLimitTime || context.isCancel;
			}

			internal void OnAddWaitSelected(bool res)
			{
				isAddWait = res;
			}

			internal bool HasAddWaitAnswer()
			{
				return isAddWait.HasValue;
			}

			internal void OnCancelSelected(bool res)
			{
				context.isCancel = true;
			}
		}

		object IEnumerator<object>.Current
		{
			get
			{
				return anue;
			}
		}

		object IEnumerator.Current
		{
			get
			{
				return anue;
			}
		}

		public bool MoveNext()
		{
			int state = anug;
			anug = -1;
			switch (state)
			{
			case 0:
				if (!Setup())
				{
					return false;
				}
				return SendAndWait();
			case 1:
				return OnWaitFinished();
			case 2:
				return OnAddWaitAnswered();
			default:
				return false;
			}
		}

		public void Dispose()
		{
			anuf = true;
			anug = -1;
		}

		public void Reset()
		{
			throw new System.NotSupportedException();
		}

		private bool Setup()
		{
			anuh = new ggf();
			anuh.anzg = this;
			anuh.match = match;
			anuh.successDest = successDest;
			anuh.requestPaket = requestPaket;
			if (anuh.successDest == null)
			{
				anuh.successDest = IgnoreResult;
			}
			if (cancelDest == null)
			{
				cancelDest = DoNothing;
			}
			if (anuh.match == null)
			{
				anuh.match = MatchAll;
			}
			anty = waitTime.HasValue ? waitTime.Value : 15f;
			antz = waitAddTime.HasValue ? waitAddTime.Value : 15f;
			if (anuh.requestPaket == null)
			{
				return false;
			}
			anuh.isTraped = false;
			anua = new PacketRecieveHandler(anuh.anzh);
			anuh.isCancel = false;
			anub = null;
			anuc = null;
			return true;
		}

		private bool SendAndWait()
		{
			anul = new ggg();
			anul.owner = this;
			anul.context = anuh;
			if (anud.socketWapper == null)
			{
				return false;
			}
			anul.waitLimitTime = UnityEngine.Time.time + anty;
			anud.packetRecieveEvent += anua;
			anud.SendPacket(anuh.requestPaket, true);
			anue = new WaitUntil(anul.IsWaitFinished);
			if (!anuf)
			{
				anug = 1;
			}
			return true;
		}

		private bool OnWaitFinished()
		{
			anud.packetRecieveEvent -= anua;
			if ((bool)anuc)
			{
				Object.DestroyImmediate(anuc.gameObject);
			}
			if ((bool)anub)
			{
				Object.DestroyImmediate(anub.gameObject);
			}
			if (anuh.isTraped)
			{
				return false;
			}
			if (anuh.isCancel)
			{
				GiveUp();
				return false;
			}
			anul.isAddWait = null;
			anub = YesNoExec.Create(anul.OnAddWaitSelected, StringTable.GetStringTable(StringTable.TableData.NetWaitTimeoutTitle), StringTable.GetStringTable(StringTable.TableData.NetWaitTimeoutMessage));
			TransformExtend.SetLocalPosZ(anub.transform, -599f);
			if (ConnectingDialogBase.Inst != null)
			{
				TransformExtend.SetLocalPosY(ConnectingDialogBase.Inst.transform, 225f);
			}
			anue = new WaitUntil(anul.HasAddWaitAnswer);
			if (!anuf)
			{
				anug = 2;
			}
			return true;
		}

		private bool OnAddWaitAnswered()
		{
			if (!anul.isAddWait.Value)
			{
				GiveUp();
				return false;
			}
			anty += antz;
			anul.waitLimitTime = UnityEngine.Time.time + anty;
			anuc = OkWindowExec.Create(anul.OnCancelSelected, StringTable.GetStringTable(StringTable.TableData.NetWaitingTitle), StringTable.GetStringTable(StringTable.TableData.NetWaitingMessage));
			TransformExtend.SetLocalPosZ(anuc.transform, -599f);
			anuc.SetButtonLabelText(StringTable.GetStringTable(StringTable.TableData.NetWaitingCancelButton));
			if (anuh.isTraped)
			{
				return false;
			}
			return SendAndWait();
		}

		private void GiveUp()
		{
			anuh.isTraped = true;
			anuh.successDest(System.Activator.CreateInstance<T>());
			cancelDest();
		}

		private static void IgnoreResult(T res)
		{
		}

		private static void DoNothing()
		{
		}

		private static bool MatchAll(T packet)
		{
			return true;
		}
	}
}
