/*
 * Nested helper types for NetManager: state enums, a serializable struct of map flags, closures
 * that pair character-info requests with responses, and a hand-written coroutine iterator. The
 * iterator sends a request packet, subscribes a receive handler, and yields a WaitUntil until the
 * response is trapped, the deadline passes or the user cancels. On a timeout it asks whether to
 * keep waiting; a yes extends the deadline, shows a cancellable waiting dialog and sends the
 * request again. Giving up hands a freshly constructed T to the success callback and then runs the
 * cancel callback.
 */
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

	private sealed class MobInfoHandlerClosure
	{
		internal MobInfoResponsePacket response;

		internal NetManager owner;

		/// <summary>
		/// A request belongs to this response when their seat numbers are equal.
		/// </summary>
		internal bool IsRequestForResponse(CharaInfoRequest item)
		{
			return item.seatId == response.inSeatNumber;
		}

		internal void StartLogout()
		{
			owner.LogoutStart();
		}
	}

	private sealed class ChrInfoHandlerClosure
	{
		internal ChrInfoResponsePacket response;

		internal bool IsRequestForResponse(CharaInfoRequest item)
		{
			return item.seatId == response.inSeatNumber;
		}
	}

	private sealed partial class ExchangeWithTrapAndDialogIterator<T> : IEnumerator<object> where T : ResponsePacket
	{
		private sealed partial class TrapContext
		{
			internal bool isTraped;

			internal System.Predicate<T> match;

			internal System.Action<T> successDest;

			internal RequestPacket requestPaket;

			internal bool isCancel;

			internal ExchangeWithTrapAndDialogIterator<T> owner;
		}

		private sealed class WaitContext
		{
			internal float waitLimitTime;

			internal bool? isAddWait;

			internal ExchangeWithTrapAndDialogIterator<T> owner;

			internal TrapContext context;

			/// <summary>
			/// Ends the wait when the response has been trapped, the deadline has passed, or cancel
			/// was chosen.
			/// </summary>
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
				// The button result is ignored, so any answer from the waiting dialog counts as a
				// cancel.
				context.isCancel = true;
			}
		}

		object IEnumerator<object>.Current
		{
			get
			{
				return current;
			}
		}

		object IEnumerator.Current
		{
			get
			{
				return current;
			}
		}

		public bool MoveNext()
		{
			// The state is cleared to -1 before dispatching, and each step restores it only while
			// not disposed, so calls after finishing or disposal fall to the default branch and
			// return false.
			int state = resumeState;
			resumeState = -1;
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
			disposed = true;
			resumeState = -1;
		}

		public void Reset()
		{
			throw new System.NotSupportedException();
		}

		private bool Setup()
		{
			context = new TrapContext();
			context.owner = this;
			context.match = match;
			context.successDest = successDest;
			context.requestPaket = requestPaket;
			if (context.successDest == null)
			{
				context.successDest = IgnoreResult;
			}
			if (cancelDest == null)
			{
				cancelDest = DoNothing;
			}
			if (context.match == null)
			{
				context.match = MatchAll;
			}
			// A null wait time falls back to the NetManager defaults.
			waitSeconds = waitTime.HasValue ? waitTime.Value : packetExchangeWaitToDialog;
			addWaitSeconds = waitAddTime.HasValue ? waitAddTime.Value : packetExchangeAddWaitTime;
			// With no request packet the iterator ends before anything is subscribed or sent.
			if (context.requestPaket == null)
			{
				return false;
			}
			context.isTraped = false;
			// The handler is created here but subscribed only in SendAndWait.
			receiveHandler = new PacketRecieveHandler(context.OnPacketReceived);
			context.isCancel = false;
			addWaitDialog = null;
			waitingDialog = null;
			return true;
		}

		private bool SendAndWait()
		{
			waitContext = new WaitContext();
			waitContext.owner = this;
			waitContext.context = context;
			if (netManager.socketWapper == null)
			{
				return false;
			}
			// With Time.time at 10 and waitSeconds at 5, the wait ends at 15 unless the response
			// or a cancel comes first.
			waitContext.waitLimitTime = UnityEngine.Time.time + waitSeconds;
			netManager.packetRecieveEvent += receiveHandler;
			netManager.SendPacket(context.requestPaket, true);
			current = new WaitUntil(waitContext.IsWaitFinished);
			if (!disposed)
			{
				resumeState = 1;
			}
			return true;
		}

		private bool OnWaitFinished()
		{
			// Unsubscribing first keeps the handler from being attached twice when the extend path
			// calls SendAndWait again.
			netManager.packetRecieveEvent -= receiveHandler;
			// The bool cast is Unity's check that the dialog object still exists.
			if ((bool)waitingDialog)
			{
				Object.DestroyImmediate(waitingDialog.gameObject);
			}
			if ((bool)addWaitDialog)
			{
				Object.DestroyImmediate(addWaitDialog.gameObject);
			}
			if (context.isTraped)
			{
				return false;
			}
			if (context.isCancel)
			{
				GiveUp();
				return false;
			}
			// Clearing the old answer makes HasAddWaitAnswer wait for a new choice.
			waitContext.isAddWait = null;
			addWaitDialog = YesNoExec.Create(waitContext.OnAddWaitSelected, StringTable.GetStringTable(StringTable.TableData.NetWaitTimeoutTitle), StringTable.GetStringTable(StringTable.TableData.NetWaitTimeoutMessage));
			TransformExtend.SetLocalPosZ(addWaitDialog.transform, -599f);
			if (ConnectingDialogBase.Inst != null)
			{
				TransformExtend.SetLocalPosY(ConnectingDialogBase.Inst.transform, 225f);
			}
			current = new WaitUntil(waitContext.HasAddWaitAnswer);
			if (!disposed)
			{
				resumeState = 2;
			}
			return true;
		}

		private bool OnAddWaitAnswered()
		{
			if (!waitContext.isAddWait.Value)
			{
				GiveUp();
				return false;
			}
			// Extensions add up: with 5 seconds waited and 3 added, the next deadline is 8 seconds
			// away, then 11 after a second yes.
			waitSeconds += addWaitSeconds;
			waitContext.waitLimitTime = UnityEngine.Time.time + waitSeconds;
			waitingDialog = OkWindowExec.Create(waitContext.OnCancelSelected, StringTable.GetStringTable(StringTable.TableData.NetWaitingTitle), StringTable.GetStringTable(StringTable.TableData.NetWaitingMessage));
			TransformExtend.SetLocalPosZ(waitingDialog.transform, -599f);
			waitingDialog.SetButtonLabelText(StringTable.GetStringTable(StringTable.TableData.NetWaitingCancelButton));
			// When the flag is already set, the iterator ends without sending again.
			if (context.isTraped)
			{
				return false;
			}
			return SendAndWait();
		}

		private void GiveUp()
		{
			context.isTraped = true;
			// Activator.CreateInstance needs a parameterless constructor on T; the placeholder
			// response is delivered before the cancel callback runs.
			context.successDest(System.Activator.CreateInstance<T>());
			cancelDest();
		}

		private static void IgnoreResult(T res)
		{
		}

		private static void DoNothing()
		{
		}

		/// <summary>
		/// Default predicate used when no match was given; it accepts every packet.
		/// </summary>
		private static bool MatchAll(T packet)
		{
			return true;
		}
	}
}
