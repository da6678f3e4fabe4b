// Stand-in for Photon Voice's PhotonVoiceNetwork and PhotonVoiceSettings: connects to nothing; the settings are held.
public static class PhotonVoiceNetwork
{
	public static bool Connect()
	{
		return false;
	}

	public static void Disconnect()
	{
	}
}

public class PhotonVoiceSettings
{
	public static readonly PhotonVoiceSettings Instance = new PhotonVoiceSettings();

	public bool AutoConnect;
	public bool AutoDisconnect;
	public bool AutoTransmit;
	public bool VoiceDetection;
}
