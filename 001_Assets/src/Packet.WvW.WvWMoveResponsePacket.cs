/*
 * Reads the reply to a WvW move and exposes it through read-only properties. After the int result,
 * the body is the seat via ReadSeatNoLo, a Vector3 position, a float Y rotation, then the
 * ignore_range and force_prefer bools.
 */
using UnityEngine;

public class WvWMoveResponsePacket : ResponsePacket
{
	public WvWMoveResponsePacket()
	{
	}

	public ServerApiResult Result
	{
		get
		{
			return this.result;
		}
	}

	public SeatNo SeatNumber
	{
		get
		{
			return this.seatNumber;
		}
	}

	public Vector3 Position
	{
		get
		{
			return this.position;
		}
	}

	public float RotY
	{
		get
		{
			return this.rotY;
		}
	}

	public bool IgnoreRange
	{
		get
		{
			return this.ignore_range;
		}
	}

	public bool ForcePrefer
	{
		get
		{
			return this.force_prefer;
		}
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		// On a non-OK result or an empty body, the other fields keep their defaults, such as a
		// zero Vector3 and false flags.
		if (this.result == ServerApiResult.GAMEAPIRESULT_OK && !response.EndOfStream())
		{
			this.seatNumber = response.ReadSeatNoLo();
			this.position = response.ReadVector3();
			this.rotY = response.ReadFloat();
			this.ignore_range = response.ReadBool();
			this.force_prefer = response.ReadBool();
		}
		return true;
	}

	private ServerApiResult result;

	private SeatNo seatNumber;

	private Vector3 position;

	private float rotY;

	private bool ignore_range;

	private bool force_prefer;
}
