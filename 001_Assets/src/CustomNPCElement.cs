/*
 * Describes one custom NPC's look: appearance and equipment ids, animation names and sheathing
 * flags, filled in by CustomNPCData. Colors resolve by id through global color lists.
 * avatar_display copies the ids into a new AvatarDisplay. Motions resolve through the global
 * motion table, keyed by sex, weapon category, dual weapon type and animation name.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomNPCElement
{
	public int id;

	public int sex;

	public int face;

	public int skin_color;

	public int hair;

	public int hair_color;

	public int head_item;

	public int tops_item;

	public int bottoms_item;

	public int right_weapon_item;

	public int left_weapon_item;

	public int accessory1_item;

	public int accessory2_item;

	public int pet_id;

	public float add_character_scale;

	/// <summary>
	/// This default matters because row 0 of CustomNPCData falls back to its own value when its
	/// animation string is blank.
	/// </summary>
	public string base_animation = "cm_standby";

	/// <summary>
	/// Four slots, matching the four reads in CustomNPCData. Empty or null slots are skipped when
	/// motions are gathered.
	/// </summary>
	public string[] add_animations = new string[4];

	public bool is_sheathing_right_weapon = true;

	public bool is_sheathing_left_weapon = true;

	/// <summary>
	/// Returns the first listed color whose id equals skin_color, or opaque white when none
	/// matches.
	/// </summary>
	public Color GetSkinColor()
	{
		List<CharactorColorInfo> charaSkinColorList = GlobalResources.instance.charaSkinColorList;
		int num = charaSkinColorList.FindIndex((CharactorColorInfo info) => info.id == skin_color);
		if (0 <= num)
		{
			return charaSkinColorList[num].color;
		}
		return new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
	}

	public Color GetHairColor()
	{
		List<CharactorColorInfo> charaHairColorList = GlobalResources.instance.charaHairColorList;
		int num = charaHairColorList.FindIndex((CharactorColorInfo info) => info.id == hair_color);
		if (0 <= num)
		{
			return charaHairColorList[num].color;
		}
		return new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
	}

	/// <summary>
	/// Builds a fresh AvatarDisplay on each access, so edits to it do not reach this element.
	/// SetFromIds runs only after every id is set.
	/// </summary>
	public AvatarDisplay avatar_display
	{
		get
		{
			AvatarDisplay avatarDisplay = new AvatarDisplay();
			avatarDisplay.sex_no = sex;
			avatarDisplay.faceId = face;
			avatarDisplay.bodyColorId = skin_color;
			avatarDisplay.hairId = hair;
			avatarDisplay.hairColorId = hair_color;
			avatarDisplay.headId = head_item;
			avatarDisplay.topsId = tops_item;
			avatarDisplay.bottomsId = bottoms_item;
			avatarDisplay.rightWeaponId = right_weapon_item;
			avatarDisplay.leftWeaponId = left_weapon_item;
			avatarDisplay.acce1Id = accessory1_item;
			avatarDisplay.acce2Id = accessory2_item;
			avatarDisplay.SetFromIds();
			return avatarDisplay;
		}
	}

	/// <summary>
	/// The base animation comes first in the list, then one lookup per non-empty extra slot, in
	/// slot order. sex is cast to byte for the lookup.
	/// </summary>
	public List<SysmotionElement> GetAllMotionElementList(byte equipWeaponCategory, byte dualWeaponType)
	{
		List<SysmotionElement> list = new List<SysmotionElement>();
		list.Add(GlobalResources.instance.sysMotionData.findElem((byte)sex, equipWeaponCategory, dualWeaponType, base_animation));
		int i = 0;
		for (int num = add_animations.Length; i < num; i++)
		{
			if (!string.IsNullOrEmpty(add_animations[i]))
			{
				list.Add(GlobalResources.instance.sysMotionData.findElem((byte)sex, equipWeaponCategory, dualWeaponType, add_animations[i]));
			}
		}
		return list;
	}
}
