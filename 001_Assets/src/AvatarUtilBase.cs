/*
 * Gives static lookups for the default avatar. GetDefaultAvatar reads the novice features entry,
 * picks its avatar set number by sex and finds that set in the avatars data. Each part getter
 * repeats the full lookup and returns one field.
 */
using UnityEngine;

public class AvatarUtilBase : MonoBehaviour {

	public static int FACE_MAIL_ID_DEF;
	public static int HAIR_MAIL_ID_DEF;

	public static int TOPS_ID_DEF = 202001;
	public static int BOTTOMS_ID_DEF = 203001;
	public static int RIGHTWEAPON_ID_DEF = 101001;

	public static int FACE_FEMAIL_ID_DEF = 64;
	public static int HAIR_FEMAIL_ID_DEF = 64;

	public static AvatarDisplay  GetDefaultAvatar() {
		return GetDefaultAvatar(0);
	}

	public static AvatarDisplay GetDefaultAvatar(int sex) {
		FeaturesElement novice = GlobalResources.instance.featuresData.GetNovice();
		
		// Sex 0 takes m_avatar_set_no; any other value takes f_avatar_set_no.
		int set_no = (sex == 0)? novice.m_avatar_set_no: novice.f_avatar_set_no;

		AvatarsElement avatarElem = GlobalResources.instance.avatarsData.Find(set_no);

		return avatarElem.avatarDisplay;
	}

	public static int GetDefaultFaceId(int sex) {
		return GetDefaultAvatar(sex).faceId;

	}
	
	public static int GetDefaultHairId(int sex) {
		return GetDefaultAvatar(sex).hairId;
	}
	
	public static long GetDefaultTopsId(int sex) {

		return GetDefaultAvatar(sex).topsId; 
	}

	public static long GetDefaultBottomsId(int sex) {
	
		return GetDefaultAvatar(sex).bottomsId;
	}

	/// <summary>
	/// It takes no sex argument, so it always reads the sex 0 avatar.
	/// </summary>
	public static long GetDefaultRightWeaponId() {
	
		return GetDefaultAvatar().rightWeaponId;
	}
	
	//------------------
	public static int GetDefaultTopsId_org(int sex) {
		// The _org getters return the same fields as int instead of widening them to long.
		return GetDefaultAvatar(sex).topsId;
	}
	
	public static int GetDefaultBottomsId_org(int sex) {
		return GetDefaultAvatar(sex).bottomsId;
	}
	
	public static int GetDefaultRightWeaponId_org() {
		return GetDefaultAvatar().rightWeaponId;
	}
}
