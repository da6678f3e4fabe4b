/*
 * Shows timed status-effect icons under a parent by cloning one hidden template. The template is
 * built on the first call and already carries a disabled StatusEffectIcon. Each clone is switched
 * to the requested sprite, enabled, and given a target and a display time. Update then destroys
 * the clone when its target dies or its time runs out.
 */
using UnityEngine;

public class StatusEffectIcon : MonoBehaviour {

	float dispStartTime;
	float dispTime;
	FieldPlayerController target;

	bool isExist = false;

	//今のとこ持っとくとこはこの辺でいいんじゃないかな
	static GameObject originEffectIcon;

	public static UISprite StatusEffectCreate(GameObject parent, FieldPlayerController in_target, float in_dispTime, string effTexName)
	{
		// The template is static, so it is built once and shared by every later call.
		if (originEffectIcon == null)
		{
			var sprite = NGUITools.AddSprite(parent, AtlasResources.inst.main_atlas1, effTexName);

			//なけりゃ何もしない
			if (sprite == null)
			{
				return null;	
			}
			
			sprite.gameObject.SetActive(false);
			var effIconScript = sprite.gameObject.AddComponent<StatusEffectIcon>();
			effIconScript.enabled = false;

			originEffectIcon = sprite.gameObject;
			//セットしておかないと、二回目以降うまく動かない
			originEffectIcon.transform.SetParent(null);
			originEffectIcon.name = "originEffectIcon";
		}

		var iconObj = Object.Instantiate(originEffectIcon);
		
		iconObj.SetActive(true);
		iconObj.name = effTexName;

		var iconSprite = iconObj.GetComponent<UISprite>();
		
		iconObj.transform.SetParent(parent.transform, false);
		AtlasResources.inst.SetMainSpriteAtlas(iconSprite, effTexName);
		
		var eff = iconSprite.gameObject.GetComponent<StatusEffectIcon>();
		eff.enabled = true;
		eff.SetDispTime(in_dispTime, in_target);
		// isExist is set only on clones, so the template never destroys itself.
		eff.isExist = true;
		
		return iconSprite;
	}

	public void SetDispTime(float in_dispTime, FieldPlayerController in_target)
	{
		dispStartTime = Time.time;
		dispTime = in_dispTime;
		target = in_target;
	}

	void Update()
	{
		if (isExist && target.isDead)
		{
			DestroyImmediate(gameObject, true);
			isExist = false;
		}

		// For example, started at 10s with a display time of 3s, the icon is destroyed on the
		// first frame after 13s.
		if (isExist && Time.time > dispStartTime + dispTime)
		{
			DestroyImmediate(gameObject, true);
			isExist = false;
		}
	}
}
