// Stand-in for PUN's plain types (Photon Unity Networking): PhotonPlayer, CloudRegionCode, DisconnectCause, RoomOptions, TypedLobby, PunRPC.
using System;

public class PhotonPlayer
{
	public readonly int ID;
	public string NickName = "";

	public PhotonPlayer(int id)
	{
		ID = id;
	}
}

public enum CloudRegionCode
{
	eu,
	us,
	asia,
	jp,
	kr,
	ru,
}

public enum DisconnectCause
{
}

public class RoomOptions
{
	public bool IsVisible = true;
	public byte MaxPlayers;
}

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}
