// Stand-in for PUN's NetworkingPeer: keeps the table of registered PhotonViews (nothing goes over a network).
using System.Collections.Generic;

public class NetworkingPeer
{
	private readonly Dictionary<int, PhotonView> photonViewList = new Dictionary<int, PhotonView>();

	public void RegisterPhotonView(PhotonView view)
	{
		photonViewList[view.viewID] = view;
	}

	public void LocalCleanPhotonView(PhotonView view)
	{
		photonViewList.Remove(view.viewID);
	}
}
