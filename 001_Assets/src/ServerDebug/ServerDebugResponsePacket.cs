/*
 * Reads the server version reply, whose whole payload is one string read by ReadStdString with
 * false. ServerVersion stays null until it is read.
 */
using UnityEngine;

namespace ServerDebug
{
public class ServerDebugResponsePacket : ResponsePacket
{
	public ServerDebugResponsePacket()
	{
	}
	
	public string ServerVersion
	{
		get { return serverVersion; }
	}
	
	public override bool ReadResponse( BinaryInputStream response )
	{
		// 서버 버전
		serverVersion =  response.ReadStdString( false );
		
		return true;
	}
	
	string serverVersion = default( string );
}
}
