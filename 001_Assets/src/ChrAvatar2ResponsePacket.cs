public class ChrAvatar2ResponsePacket : ResponsePacket
{
	public int inCharactorNumber; //キャラクタNo.
	public string inName = string.Empty;
	public int inSex_no; //性別
	public int inFace_no; //顔タイプ
	public int inHair_no; //髪タイプ
	public int inHead_no; //サークレット
	public int inTops_no; //トップス
	public int inBottoms_no; //ボトムス
	public int inBody_color_no; //体色
	public int inHair_color_no; //髪色
	public int inRightweapon_no; //右武器
	public int inLeftweapon_no; //左武器

	// 以下1次追加分
	public int avatarHead_no;  //頭アバター
	public int avatarTops_no;  //トップスアバター
	public int avatarBottoms_no;  //ボトムスアバター
	public int avatarRightweapon_no; //右武器アバター
	public int avatarLeftweapon_no; //左武器アバター
	public int avatarAccessoryA_no; // アクセサリーA
	public int avatarAccessoryB_no; // アクセサリーB
	public int avatarAccessoryCapacity; // アクセサリ容量
	public int avatarAccessoryC_no; // AC拡張A
	public int avatarAccessoryD_no; // AC拡張B

	public ChrAvatar2ResponsePacket() {}

	public override bool ReadResponse(BinaryInputStream response)
	{
		inCharactorNumber = response.ReadInt(); //キャラクタ番号
		inName = response.ReadStdString(false); //名前
		inSex_no = response.ReadInt(); //性別
		inFace_no = response.ReadInt(); //顔タイプ
		inHair_no = response.ReadInt(); //髪型
		inTops_no = response.ReadInt(); //トップス
		inBottoms_no = response.ReadInt(); //ボトムス
		inBody_color_no = response.ReadInt(); //体色
		inHair_color_no = response.ReadInt(); //髪色
		inRightweapon_no = response.ReadInt(); //右武器
		inLeftweapon_no = response.ReadInt(); //左武器
		inHead_no = response.ReadInt(); //サークレット

		// 以下1次追加分
		if (!response.EndOfStream())
		{
			avatarTops_no = response.ReadInt(); //トップスアバター
			avatarBottoms_no = response.ReadInt(); //ボトムスアバター
			avatarHead_no = response.ReadInt();  //頭アバター
			avatarRightweapon_no = response.ReadInt();  //右武器アバター
		}
		if (!response.EndOfStream())
		{
			avatarLeftweapon_no = response.ReadInt(); //左武器アバター
			avatarAccessoryA_no = response.ReadInt(); // アクセサリーA
			avatarAccessoryB_no = response.ReadInt(); // アクセサリーB
		}

		// 以下20111219追加分
		if (!response.EndOfStream())
		{
			avatarAccessoryCapacity = response.ReadInt(); // アクセサリ容量
			avatarAccessoryC_no = response.ReadInt(); // AC拡張A
			avatarAccessoryD_no = response.ReadInt(); // AC拡張B
		}
		
		return true;
	}
}
