/*
 * Parses the reply to a recruit request: ReadResponse reads one byte into inResult and always
 * returns true. Unlike the other party replies, the byte is kept as it is, not cast to a Result
 * enum.
 */
using UnityEngine;


public class MyTowerPartyRecruitResponsePacket : ResponsePacket
{
	/*==============================================================*/
	/* public                                                       */
	/*==============================================================*/
	public byte inResult = 0;
	/* end of public */
	
	/*==============================================================*/
	/* constructor & destructor                                     */
	/*==============================================================*/
	public MyTowerPartyRecruitResponsePacket() : base()
	{
	}
	/* end of constructor & destructor */
	/* override func                                                */
	/*==============================================================*/
	public override bool ReadResponse( BinaryInputStream response )
	{
		// inResult stays 0 until this runs.
		this.inResult = response.ReadByte();

		return true;
	}
	/* end of override func */
}
