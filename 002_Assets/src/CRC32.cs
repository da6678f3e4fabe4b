using ICSharpCode.SharpZipLib.Checksum;

/// <summary>
/// CRC-32 (ZIP と同じ多項式) の計算
/// </summary>
public static class CRC32 {
	public static uint Calc (byte[] data) {
		Crc32 crc = new Crc32 ();
		crc.Update (data);
		return (uint)crc.Value;
	}
}
