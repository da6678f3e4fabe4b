/*
 * Extension methods that convert Unity colors to and from packed ints and move vectors, colors,
 * packet types and seat numbers through the binary streams. Each Write method emits its fields in
 * the same order that its matching Read method consumes them, so paired calls round-trip.
 */
using UnityEngine;
using System.Xml.Serialization;

public static class ExtensionsApis {

	/// <summary>
	/// Unpacks an AARRGGBB int. Each byte cast keeps only the low 8 bits of the shifted value, so
	/// 0x80FF0010 gives r=0xFF, g=0x00, b=0x10 and a=0x80.
	/// </summary>
	public static void setArgb(this ref Color32	l, int val){
		l = new Color32(
			(byte)(val >> 0x10),
			(byte)(val >> 0x08),
			(byte)(val >> 0x00),
			(byte)(val >> 0x18));
	}

	/// <summary>
	/// Packs the color back into AARRGGBB, the inverse of setArgb. An alpha of 128 or more sets the
	/// sign bit, so the result is negative.
	/// </summary>
	public static int toArgb(this Color32 l){
		return l.a << 0x18 |
		l.r << 0x10 |
		l.g << 0x08 |
		l.b << 0x00;
	}

	public static Vector2 ReadVector2(this BinaryInputStream ins){
		float x = ins.ReadJavaFloat();
		float y = ins.ReadJavaFloat();
		return new Vector2( x, y );
	}
	
	public static Vector3 ReadVector3(this BinaryInputStream ins){
		float x = ins.ReadJavaFloat();
		float y = ins.ReadJavaFloat();
		float z = ins.ReadJavaFloat();
		return new Vector3( x, y, z );
	}
	public static Vector4 ReadVector4(this BinaryInputStream ins){
		float x = ins.ReadJavaFloat();
		float y = ins.ReadJavaFloat();
		float z = ins.ReadJavaFloat();
		float w = ins.ReadJavaFloat();
		return new Vector4( x, y, z, w );
	}

	public static void WriteVector2(this BinaryOutputStream dst, Vector2 v){
		dst.WriteJavaFloat( v.x );
		dst.WriteJavaFloat( v.y );
	}
	
	public static void WriteVector3(this BinaryOutputStream dst, Vector3 v){
		dst.WriteJavaFloat( v.x );
		dst.WriteJavaFloat( v.y );
		dst.WriteJavaFloat( v.z );
	}

	public static void WriteVector4(this BinaryOutputStream dst, Vector4 v){
		dst.WriteJavaFloat( v.x );
		dst.WriteJavaFloat( v.y );
		dst.WriteJavaFloat( v.z );
		dst.WriteJavaFloat( v.w );
	}

	public static void WritePacketType(this BinaryOutputStream dst, PacketType v ){

		// The uint cast sends negative values to the two-byte branch. Values 0 to 255 take one
		// byte, and anything else is written as the byte 0x01 followed by the value truncated to a
		// short.
		if( (uint)v <= 0xFF ){
			dst.WriteByte( (byte)v );
		}else{
			dst.WriteByte( 0x01 );
			dst.WriteShort( (short)v );
		}
	}
	
	public static void WriteSeatNoWord(this BinaryOutputStream dst, SeatNo v ){
		dst.WriteShort( (short)v );
	}

	public static void WriteSeatNoLo( this BinaryOutputStream dst, SeatNo v ){
		dst.WriteByte( (byte)v );
	}
	public static void WriteSeatNoHi( this BinaryOutputStream dst, SeatNo v ){
		dst.WriteByte( (byte)(((int)v) >> 8 ));
	}
	public static SeatNo ReadSeatNoWord(this BinaryInputStream ins){
		return (SeatNo)(ins.ReadShortAsInt() );
	}
	public static SeatNo ReadSeatNoLo(this BinaryInputStream ins){
		return (SeatNo)( 0xFF & ins.ReadByte() );
	}
	/// <summary>
	/// Combines the stream byte with a low byte that was read earlier, so lo 0x34 and a stream byte
	/// 0x12 give 0x1234.
	/// </summary>
	public static SeatNo ReadSeatNoHi(this BinaryInputStream ins, SeatNo lo ){
		return (SeatNo)( ins.ReadByteAsInt() << 8 ) | lo;
	}

	/// <summary>
	/// Reads the bytes in r, g, b, a order, unlike the ARGB layout of toArgb.
	/// </summary>
	public static Color32 ReadColor32(this BinaryInputStream ins){
		byte r = ins.ReadByte();
		byte g = ins.ReadByte();
		byte b = ins.ReadByte();
		byte a = ins.ReadByte();
		return new Color32( r,g,b,a );
	}

}
