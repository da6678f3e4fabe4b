// Stand-in for PUN's PhotonNetwork (Photon Unity Networking): connects to nothing and reports not connected, never in a room.
using System.Collections.Generic;

public static class PhotonNetwork
{
	public const int MAX_VIEW_IDS = 1000;

	public static bool autoJoinLobby = true;

	public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();

	public static readonly List<int> manuallyAllocatedViewIds = new List<int>();

	public static readonly PhotonPlayer player = new PhotonPlayer(-1);

	public static bool connected { get { return false; } }

	public static bool connecting { get { return false; } }

	public static bool connectedAndReady { get { return false; } }

	public static bool inRoom { get { return false; } }

	public static PhotonPlayer[] otherPlayers { get { return new PhotonPlayer[0]; } }

	public static string playerName
	{
		get { return player.NickName; }
		set { player.NickName = value; }
	}

	// There is no Photon cloud here: the connection is never made.
	public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
	{
		return false;
	}

	public static void Disconnect()
	{
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		return false;
	}

	public static bool LeaveRoom(bool becomeInactive)
	{
		return false;
	}

	public static void UnAllocateViewID(int viewID)
	{
		manuallyAllocatedViewIds.Remove(viewID);
	}
}
