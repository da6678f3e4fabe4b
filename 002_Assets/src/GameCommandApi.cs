/*
 * Sends command and debug-command requests through NetManager.inst with their arguments joined
 * into one space-separated string. The Call variants return the coroutine from the exchange and
 * hand the reply's all_args to the callback, split on spaces. A reply is matched when its command
 * equals the one sent. The Request variants only send the packet and take no reply.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class GameCommandApi
{
	public static Coroutine CallDebugCommand(Action<string[]> dst, string command, params object[] argS)
	{
		string all_args = string.Empty;
		// Arguments are joined with single spaces, e.g. (3, "a") gives "3 a"; with no arguments
		// the string stays empty.
		for (int i = 0; i < argS.Length; i++)
		{
			if (i == 0)
			{
				all_args += argS[i];
			}
			else
			{
				all_args = all_args + " " + argS[i];
			}
		}
		// The reply is split on ' ', so an argument that itself holds a space comes back as
		// separate tokens.
		return NetManager.inst.ExchangePacketWithTrap((CommandPacket packet) => dst(packet.all_args.Split(' ')), new DebugCommandRequestPacket(command, all_args), (CommandPacket packet) => packet.command == command);
	}

	public static Coroutine CallCommand(Action<string[]> dst, string command, params object[] argS)
	{
		string all_args = string.Empty;
		for (int i = 0; i < argS.Length; i++)
		{
			if (i == 0)
			{
				all_args += argS[i];
			}
			else
			{
				all_args = all_args + " " + argS[i];
			}
		}
		return NetManager.inst.ExchangePacketWithTrap((CommandPacket packet) => dst(packet.all_args.Split(' ')), new CommandRequestPacket(command, all_args), (CommandPacket packet) => packet.command == command);
	}

	public static Coroutine CallCommand_WaitDialog(Action<string[]> dst, Action cancel, string command, params object[] argS)
	{
		string all_args = string.Empty;
		for (int i = 0; i < argS.Length; i++)
		{
			if (i == 0)
			{
				all_args += argS[i];
			}
			else
			{
				all_args = all_args + " " + argS[i];
			}
		}
		// Same exchange as CallCommand, but through the dialog variant, which also receives the
		// cancel action.
		return NetManager.inst.ExchangePacketWithTrapAndDialog((CommandPacket packet) => dst(packet.all_args.Split(' ')), cancel, new CommandRequestPacket(command, all_args), (CommandPacket packet) => packet.command == command);
	}

	public static void RequestCommand(string command, params object[] argS)
	{
		string all_args = string.Empty;
		for (int i = 0; i < argS.Length; i++)
		{
			if (i == 0)
			{
				all_args += argS[i];
			}
			else
			{
				all_args = all_args + " " + argS[i];
			}
		}
		NetManager.inst.SendPacket(new CommandRequestPacket(command, all_args), true);
	}

	public static void RequestDebugCommand(string command, params object[] argS)
	{
		string all_args = string.Empty;
		for (int i = 0; i < argS.Length; i++)
		{
			if (i == 0)
			{
				all_args += argS[i];
			}
			else
			{
				all_args = all_args + " " + argS[i];
			}
		}
		NetManager.inst.SendPacket(new DebugCommandRequestPacket(command, all_args), true);
	}

	public static void RequestDebugEvalSkillCommand(SeatNo tgt_id, Vector3 tgt_pos, string script)
	{
		// Target seat, the x, y and z of the position, and the script are passed as five
		// space-separated format arguments.
		NetManager.inst.SendPacket(new DebugCommandRequestPacket("evalSkillScript", "{0} {1} {2} {3} {4}", tgt_id, tgt_pos.x, tgt_pos.y, tgt_pos.z, script), true);
	}

	public static void RequestDebugEvalDamagedSkillCommand(SeatNo tgt_id, Vector3 tgt_pos, string script)
	{
		NetManager.inst.SendPacket(new DebugCommandRequestPacket("evalDamagedSkillScript", "{0} {1} {2} {3} {4}", tgt_id, tgt_pos.x, tgt_pos.y, tgt_pos.z, script), true);
	}

	public static void RequestDebugSpeedChange(float x)
	{
		// The cast truncates, so x of 1.5 keeps both rates at 1, while x of 2 gives attack 4 and
		// cool 10.
		float attackRate = (((int)x > 1) ? 4 : 1);
		float coolRate = (((int)x > 1) ? 10 : 1);
		PlayerController player = PlayerController.inst;
		// For x = 2 this asks for speed +100, attack +300 and cool and cast +900, each with 10000
		// as the second value.
		RequestDebugEvalSkillCommand(player.seatId, player.transform.position, $"forceeffect HIT_CUT;upSpeedRate {(x - 1f) * 100f} {10000};upAttackSpeedRate {(attackRate - 1f) * 100f} {10000};upCoolSpeedRate {(coolRate - 1f) * 100f} {10000};upCastSpeedRate {(coolRate - 1f) * 100f} {10000};upCostSpCutRate {100} {10000}");
	}
}
