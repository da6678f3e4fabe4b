/*
 * Assigns an atlas and sprite name to a UISprite. The four-argument form uses the defaults when
 * the atlas is null or destroyed, and its result reports which pair was used.
 */
using UnityEngine;

public static class UISpriteExtend
{
	public static void SetSpriteAtlas(this UISprite self, UIAtlas atlas, string sprite_name)
	{
		self.atlas = atlas;
		self.spriteName = sprite_name;
	}

	public static bool SetSpriteAtlas(this UISprite self, UIAtlas atlas, string sprite_name, UIAtlas default_atlas, string default_sprite_name)
	{
		if (atlas) {
			self.SetSpriteAtlas(atlas, sprite_name);
			return true;
		} else {
			self.SetSpriteAtlas(default_atlas, default_sprite_name);
			return false;
		}
	}
}
