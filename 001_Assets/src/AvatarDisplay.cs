/*
 * Describes a character's look as part ID numbers plus two resolved colors. The data can come from
 * explicit numbers, a deleted-character record or a PlayerInfo. Every constructor except the empty
 * one ends with SetFromIds, which turns the skin and hair color IDs into Color values from
 * GlobalResources and falls back to the first list entry when an ID is unknown. SetEquipItemId and
 * SetEquipItemIds change part IDs without recomputing colors. set copies fields from another
 * instance, and Clone makes a shallow copy.
 */
using UnityEngine;

/// <summary>
/// アバターの見た目を設定するクラス
/// </summary>
public class AvatarDisplay : System.ICloneable {

	/// <summary>
	/// Leaves every ID at 0 and both colors at default(Color), because SetFromIds is not called.
	/// </summary>
	public AvatarDisplay() {
	}

	/// <summary>
	/// Argument order differs from field order: the skin and hair color numbers come after bottoms,
	/// and both weapons come before the four accessories.
	/// </summary>
	public AvatarDisplay(int inSex_no, int inFace_no, int inHair_no, int inHead_no, int inTops_no, int inBottoms_no, int inBody_color_no, int inHair_color_no, int inRightWeapon_no,int inLeftWeapon_no, int acc1_no, int acc2_no, int acc3_no, int acc4_no ) {
		sex_no = inSex_no;
		faceId = inFace_no;
		hairId = inHair_no;
		bodyColorId = inBody_color_no;
		hairColorId = inHair_color_no;

		headId = inHead_no;
		topsId = inTops_no;
		bottomsId = inBottoms_no;
		rightWeaponId = inRightWeapon_no;
		leftWeaponId = inLeftWeapon_no;

		acce1Id = acc1_no;
		acce2Id = acc2_no;
		acce3Id = acc3_no;
		acce4Id = acc4_no;


		SetFromIds();
	}
	
	public AvatarDisplay(ref DeleteChrListResponse.DeleteCharacterInfo info) {
		sex_no = info.sex_no;
		faceId = info.face_no;
		hairId = info.hair_no;
		bodyColorId = info.body_color_no;
		hairColorId = info.hair_color_no;
		
		// A nonzero avatar part number overrides the equipped item; e.g. avatarHead_no 0 with
		// head_no 5 gives headId 5.
		headId = (info.avatarHead_no != 0) ? info.avatarHead_no : info.head_no;
		topsId = (info.avatarTops_no != 0) ? info.avatarTops_no : info.tops_no;
		bottomsId = (info.avatarBottoms_no) != 0 ? info.avatarBottoms_no : info.bottoms_no;
		rightWeaponId = (info.avatarRightweapon_no != 0) ? info.avatarRightweapon_no : info.rightweapon_no;
		leftWeaponId = (info.avatarLeftweapon_no != 0) ? info.avatarLeftweapon_no : info.leftweapon_no;

		// Accessories have no equipment fallback, so an avatar number of 0 stays 0.
		acce1Id = info.avatarAccessoryA_no;
		acce2Id = info.avatarAccessoryB_no;
		acce3Id = info.avatarAccessoryC_no;
		acce4Id = info.avatarAccessoryD_no;
		
		SetFromIds();
	}
	
	public AvatarDisplay(PlayerInfo playerInfo) {
		
		// Same rule as for deleted characters: the nonzero avatar number wins, otherwise the
		// equipped item, e.g. EquipWeapon1 for the right hand.
		rightWeaponId =  (playerInfo.avatarRightweapon_no != 0) ? playerInfo.avatarRightweapon_no : playerInfo.EquipWeapon1;
		leftWeaponId = (playerInfo.avatarLeftweapon_no != 0) ? playerInfo.avatarLeftweapon_no : playerInfo.EquipWeapon2;
		headId = (playerInfo.avatarHead_no != 0) ? playerInfo.avatarHead_no : playerInfo.EquipCap;
		topsId = (playerInfo.avatarTops_no != 0) ? playerInfo.avatarTops_no : playerInfo.EquipTop;
		bottomsId = (playerInfo.avatarBottoms_no != 0) ? playerInfo.avatarBottoms_no : playerInfo.EquipBottom;
		sex_no = playerInfo.SexNo;
		faceId = playerInfo.Face;
		hairId = playerInfo.HairStyle;
		bodyColorId = playerInfo.BodyColor;
		hairColorId = playerInfo.HairColor;
		acce1Id = playerInfo.avatarAccessoryA_no;
		acce2Id = playerInfo.avatarAccessoryB_no;
		acce3Id = playerInfo.avatarAccessoryC_no;
		acce4Id = playerInfo.avatarAccessoryD_no;
		
		SetFromIds();
	}
	
	public byte GetWeaponCategory() {

		// 武器が装備されていなければ素手
		byte weaponCategory = GlobalResources.instance.weaponCategoryData.elements[0].weaponCategoryNo;
		// Only the right-hand weapon decides the category; the left-hand ID is not consulted.
		ItemElement item = GlobalResources.instance.itemData.find(rightWeaponId);
		if (item != null) {
			weaponCategory = item.itemsubKind;
		}
			

		return weaponCategory;
	}
	
	/// <summary>
	/// Looks up bodyColorId and hairColorId by ID in the GlobalResources color lists. An unknown ID
	/// uses index 0, so each list needs at least one entry.
	/// </summary>
	public void SetFromIds() {
		int index = GlobalResources.instance.charaFaceTypeList.FindIndex(
			(CharactorPartsInfo obj) => obj.id == this.faceId);
		if(index < 0) {
			index = GlobalResources.instance.charaFaceTypeList.FindIndex(
				(CharactorPartsInfo obj) => obj.id == AvatarUtilBase.GetDefaultFaceId(sex_no));
		}
		
		int hairTypeIndex = GlobalResources.instance.charaHairTypeList.FindIndex(
			(CharactorPartsInfo obj) => obj.id == this.hairId);
		if(hairTypeIndex < 0) {
			hairTypeIndex = GlobalResources.instance.charaHairTypeList.FindIndex(
				(CharactorPartsInfo obj) => obj.id == AvatarUtilBase.GetDefaultHairId(sex_no));
		}

		int bodyColorIndex = GlobalResources.instance.charaSkinColorList.FindIndex(
			(CharactorColorInfo obj) => obj.id == bodyColorId);
		// e.g. bodyColorId 7 missing from the list gives index -1, so the first entry's color is
		// used.
		this.bodyColor = GlobalResources.instance.charaSkinColorList[(bodyColorIndex >= 0) ? bodyColorIndex : 0].color;

		int hairColorIndex = GlobalResources.instance.charaHairColorList.FindIndex(
			(CharactorColorInfo obj) => obj.id == hairColorId );
		this.hairColor = GlobalResources.instance.charaHairColorList[(hairColorIndex >= 0) ? hairColorIndex : 0].color;
	}
	
	/// <summary>
	/// 装備品の装備部位によってアバターの見た目を更新
	/// </summary>
	/// <param name="itemId"> 装備ID </param>
	/// <param name="eqSite">装備部位 </param>
	public void SetEquipItemId(int itemId, EquipSite eqSite) {
		// Only the chosen slot changes, apart from the two-hand rule below; colors are not
		// recomputed, and an EquipSite not listed here is ignored.
		switch (eqSite) {
			case EquipSite.Head:
				headId = itemId;
				break;
			case EquipSite.Tops:
				topsId = itemId;
				break;
			case EquipSite.Bottoms:
				bottomsId = itemId;
				break;
			case EquipSite.RightHand:
				this.rightWeaponId = itemId;
				// Equipping a two-handed right weapon clears the left hand; e.g. left 12 plus a
				// new right 30 that IsTwoHanded accepts gives left 0. Setting the right hand to 0
				// skips the lookup.
				if(this.leftWeaponId != 0 && this.rightWeaponId != 0) {
					ItemElement item = GlobalResources.instance.itemData.find(this.rightWeaponId);
					if(ItemData.IsTwoHanded(item)) {
						this.leftWeaponId = 0;
					}
				}
				break;
			case EquipSite.LeftHand:
				this.leftWeaponId = itemId;
				break;
			case EquipSite.Accessory1:
				acce1Id = itemId;
				break;
			case EquipSite.Accessory2:
				acce2Id = itemId;
				break;
			case EquipSite.Accessory3:
				acce3Id = itemId;
				break;
			case EquipSite.Accessory4:
				acce4Id = itemId;
				break;
			
		}
		
	}
	
	public void SetEquipItemIds( int inHead_no, int inTops_no, int inBottoms_no, int inRightWeapon_no, int inLeftWeapon_no,
		int inAcce1_no, int inAcce2_no, int inAcce3_no, int inAcce4_no) {

		SetEquipItemId(inHead_no, EquipSite.Head);
		SetEquipItemId(inTops_no, EquipSite.Tops);
		SetEquipItemId(inBottoms_no, EquipSite.Bottoms);
		SetEquipItemId(inRightWeapon_no, EquipSite.RightHand);
		// The left value is applied after the right one, with no two-hand check, so the left
		// argument is what remains.
		SetEquipItemId(inLeftWeapon_no, EquipSite.LeftHand);
		SetEquipItemId(inAcce1_no, EquipSite.Accessory1);
		SetEquipItemId(inAcce2_no, EquipSite.Accessory2);
		SetEquipItemId(inAcce3_no, EquipSite.Accessory3);
		SetEquipItemId(inAcce4_no, EquipSite.Accessory4);
	}
	
	/// <summary>
	/// MemberwiseClone copies every field, including tag; all of them are value types or a string.
	/// </summary>
	public object Clone() {
		return MemberwiseClone();
	}
	
	/// <summary>
	/// Copies every field except tag, which keeps this object's value. Colors are copied directly
	/// instead of being recomputed through SetFromIds.
	/// </summary>
	public void set(AvatarDisplay x) {
		this.sex_no = x.sex_no;
		this.faceId = x.faceId;
		this.hairId = x.hairId;
		this.headId = x.headId;
		this.topsId = x.topsId;
		this.bottomsId = x.bottomsId;
		this.bodyColorId = x.bodyColorId;
		this.hairColorId = x.hairColorId;
		this.rightWeaponId = x.rightWeaponId;
		this.leftWeaponId = x.leftWeaponId;
		this.acce1Id = x.acce1Id;
		this.acce2Id = x.acce2Id;
		this.acce3Id = x.acce3Id;
		this.acce4Id = x.acce4Id;
		this.isPrevModel = x.isPrevModel;
		
		this.bodyColor = x.bodyColor;
		this.hairColor = x.hairColor;
	}

	// 互換性のためのメソッド
	public static string GetHairModelPath(int hairtypeNo)
	{
		return AvatarDisplayUtil.GetHairModelPath(hairtypeNo);
	}

	// 互換性のためのメソッド
	public static string GetFaceModelPath(int facetypeNo)
	{
		return AvatarDisplayUtil.GetFaceModelPath(facetypeNo);
	}
	
	public int sex_no;				// キャラクタの性別番号
	public int faceId;		// 顔番号
	public int hairId;		// 髪型番号
	public int headId;		// 帽子番号
	public int topsId;		// Tシャツ番号
	public int bottomsId;	// ボトムス番号
    public int bodyColorId;	// 肌色番号
    public int hairColorId;	// 髪色番号
	public int rightWeaponId;	// 右手装備番号
	public int leftWeaponId;	// 左手装備番号
	public int acce1Id;		// アクセサリ1番号
	public int acce2Id;		// アクセサリ2番号
	public int acce3Id;		// アクセサリ3番号
	public int acce4Id;		// アクセサリ4番号
	public string tag;		// 別のジョブの見た目で設定しているなら、ここに名前を入れる
	public bool isPrevModel = false;	// TestMotionView用。ジョブ変更の過去のモデルであるかどうか。
    /// <summary>
    /// Set by SetFromIds from hairColorId or copied by set; SetEquipItemId never changes either
    /// color.
    /// </summary>
    public Color hairColor;	// 髪色
    public Color bodyColor;	// 肌色
}
