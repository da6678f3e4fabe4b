/*
 * Looks up atlas pairs by sprite name or by index, and moves sprites between the color and
 * monotone members of a pair. Name lookups scan the pairs in order and take the first atlas that
 * holds the sprite. Index lookups go through GetPear, which turns an out-of-range index into null;
 * this includes the -1 that FindIndex returns when nothing matches. A miss therefore ends in a
 * default atlas or a false result. Each operation has a UISprite form and a UGUI.AtlasImage form
 * with the same logic.
 */
using UnityEngine;
using System;

public class AtlasPearArray
{
	private AtlasPear[] m_pears;

	public AtlasPear[] pears { get { return m_pears; } set { m_pears = value; } }

	public UIAtlas GetColorAtlasOrDefault(string sprite_name, UIAtlas default_atlas)			{ UIAtlas ret = this.GetColorAtlas(sprite_name); return (ret != null) ? ret : default_atlas; }

	/// <summary>
	/// Pairs with a null color atlas are skipped, and when two pairs hold the same sprite name the
	/// lower index wins.
	/// </summary>
	public UIAtlas GetColorAtlas(string sprite_name)											{ var index = System.Array.FindIndex(m_pears, pear=>(pear.color_atlas != null && pear.color_atlas.GetSprite(sprite_name)!=null)); return GetColorAtlas(index); }

	public UIAtlas GetColorAtlas(int index)														{ var pear = GetPear(index); return (pear != null) ? pear.color_atlas : null;  }

	public UIAtlas GetMonotoneAtlasOrDefault(string sprite_name, UIAtlas default_atlas)			{ UIAtlas ret = this.GetMonotoneAtlas(sprite_name); return (ret != null) ? ret : default_atlas; }

	public UIAtlas GetMonotoneAtlas(string sprite_name)											{ var index = System.Array.FindIndex(m_pears, pear=>(pear.monotone_atlas != null && pear.monotone_atlas.GetSprite(sprite_name)!=null)); return GetMonotoneAtlas(index); }

	public UIAtlas GetMonotoneAtlas(int index)													{ var pear = GetPear(index); return (pear != null) ? pear.monotone_atlas : null;  }



	/// <summary>
	/// Example: with 3 pairs, index 2 returns the third pair, while -1 or 3 return null instead of
	/// throwing.
	/// </summary>
	public AtlasPear GetPear(int index)		{ return (index >= 0 && index < m_pears.Length) ? m_pears[index] : null; }


	public bool SetColorSpriteAtlas(UISprite sprite, string sprite_name, UIAtlas default_atlas, string default_sprite_name)
	{
		// A sprite found in no color atlas gets default_atlas and default_sprite_name instead, and
		// false is returned.
		return sprite.SetSpriteAtlas(GetColorAtlas(sprite_name), sprite_name, default_atlas, default_sprite_name);
	}

	public bool SetMonotoneSpriteAtlas(UISprite sprite, string sprite_name, UIAtlas default_atlas, string default_sprite_name)
	{
		return sprite.SetSpriteAtlas(GetMonotoneAtlas(sprite_name), sprite_name, default_atlas, default_sprite_name);
	}

	public bool ChangeAtlasColorToMonotone(UISprite sprite)
	{
		UIAtlas to_be_changed_atlas = sprite.atlas;
		// The sprite's current atlas is matched by reference. A sprite on an atlas outside this
		// array gives index -1, so the sprite stays unchanged and false is returned.
		var index = System.Array.FindIndex(m_pears, pear=>(pear.color_atlas == to_be_changed_atlas));
		var to_atlas = GetMonotoneAtlas(index);

		if (to_atlas) {
			// The sprite name is kept as it is; only the atlas changes.
			sprite.SetSpriteAtlas(to_atlas, sprite.spriteName);
			return true;
		} else {
			return false;
		}
	}

	public bool ChangeAtlasMonotoneToColor(UISprite sprite)
	{
		UIAtlas to_be_changed_atlas = sprite.atlas;
		var index = System.Array.FindIndex(m_pears, pear=>(pear.monotone_atlas == to_be_changed_atlas));
		var to_atlas = GetColorAtlas(index);

		if (to_atlas) {
			sprite.SetSpriteAtlas(to_atlas, sprite.spriteName);
			return true;
		} else {
			return false;
		}
	}





	/// <summary>
	/// Follows the same rule as the UISprite form, but assigns the atlas and sprite name directly
	/// on the AtlasImage.
	/// </summary>
	public bool SetColorSpriteAtlas(UGUI.AtlasImage sprite, string sprite_name, UIAtlas default_atlas, string default_sprite_name){
		UIAtlas atlas = GetColorAtlas(sprite_name);
		if (atlas != null) {
			sprite.atlas = atlas;
			sprite.spriteName = sprite_name;
			return true;
		} else {
			sprite.atlas = default_atlas;
			sprite.spriteName = default_sprite_name;
			return false;
		}
	}

	public bool SetMonotoneSpriteAtlas(UGUI.AtlasImage sprite, string sprite_name, UIAtlas default_atlas, string default_sprite_name){
		UIAtlas atlas = GetMonotoneAtlas(sprite_name);
		if (atlas != null) {
			sprite.atlas = atlas;
			sprite.spriteName = sprite_name;
			return true;
		} else {
			sprite.atlas = default_atlas;
			sprite.spriteName = default_sprite_name;
			return false;
		}
	}

	public bool ChangeAtlasColorToMonotone(UGUI.AtlasImage sprite){
		UIAtlas to_be_changed_atlas = sprite.atlas;
		var index = System.Array.FindIndex(m_pears, pear=>(pear.color_atlas == to_be_changed_atlas));
		var to_atlas = GetMonotoneAtlas(index);

		if (to_atlas) {
			sprite.atlas = to_atlas;
			return true;
		} else {
			return false;
		}
	}

	public bool ChangeAtlasMonotoneToColor(UGUI.AtlasImage sprite){
		UIAtlas to_be_changed_atlas = sprite.atlas;
		var index = System.Array.FindIndex(m_pears, pear=>(pear.monotone_atlas == to_be_changed_atlas));
		var to_atlas = GetColorAtlas(index);

		if (to_atlas) {
			sprite.atlas = to_atlas;
			return true;
		} else {
			return false;
		}
	}

}
