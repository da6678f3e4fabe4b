/// <summary>
/// Asks for a short-range radar scan between two radii; the maximum radius is written before the
/// minimum, each through WriteJavaFloat.
/// </summary>
public class MapRadarRequest : RequestPacket
{
	public MapRadarRequest(float radius_max, float radius_min)
	{
		this.radius_max = radius_max;
		this.radius_min = radius_min;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_RADAR_SHORT;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteJavaFloat(this.radius_max);
		request.WriteJavaFloat(this.radius_min);
	}

	public float radius_max;

	public float radius_min;
}
