/*
 * Decodes the server mapping table as two consecutive groups. Each group is an int group number
 * and a one-byte entry count, followed for each entry by a host string, a short port and a
 * title-server flag. Every entry is tagged with its group number, and the entries are merged into
 * infoS with the first group before the second.
 */
using System.Collections.Generic;

public class GetProcessMappingResponse : ResponsePacket
{
  public ServerMappingInfo[] infoS = new ServerMappingInfo[0];

  public override bool ReadResponse(BinaryInputStream response)
  {
    // A list collects both groups because their combined size is known only after the second count
    // has been read.
    List<ServerMappingInfo> serverMappingInfoList = new List<ServerMappingInfo>();
    int num1 = response.ReadInt();
    int num2 = response.ReadByteAsInt();
    for (int index = 0; index < num2; ++index)
    {
      ServerMappingInfo serverMappingInfo;
      serverMappingInfo.serverGroupNo = num1;
      serverMappingInfo.connect_url = response.ReadStdString(false);
      serverMappingInfo.connection_port = response.ReadShortAsInt();
      serverMappingInfo.is_title_server = response.ReadBool();
      serverMappingInfoList.Add(serverMappingInfo);
    }
    int num3 = response.ReadInt();
    int num4 = response.ReadByteAsInt();
    for (int index = 0; index < num4; ++index)
    {
      ServerMappingInfo serverMappingInfo;
      serverMappingInfo.serverGroupNo = num3;
      serverMappingInfo.connect_url = response.ReadStdString(false);
      serverMappingInfo.connection_port = response.ReadShortAsInt();
      serverMappingInfo.is_title_server = response.ReadBool();
      serverMappingInfoList.Add(serverMappingInfo);
    }
    this.infoS = new ServerMappingInfo[serverMappingInfoList.Count];
    for (int index = 0; index < serverMappingInfoList.Count; ++index)
      this.infoS[index] = serverMappingInfoList[index];
    return true;
  }
}
