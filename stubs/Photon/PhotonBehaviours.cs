// Stand-in for PUN and Photon Voice components (Photon.MonoBehaviour, PhotonView, PhotonVoiceRecorder, PhotonVoiceSpeaker): hold their state; nothing is sent or heard.
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
	}
}

public class PhotonView : Photon.MonoBehaviour
{
	public int viewID;

	public PhotonPlayer owner;

	// There is no room to send to: the call goes nowhere.
	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
	}
}

public class PhotonVoiceRecorder : Photon.MonoBehaviour
{
	public bool Transmit;
}

[RequireComponent(typeof(AudioSource))]
public class PhotonVoiceSpeaker : Photon.MonoBehaviour
{
}
