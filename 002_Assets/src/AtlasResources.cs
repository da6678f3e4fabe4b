/*
 * Keeps the atlas sets in one shared instance and sends each sprite setup to the right set.
 * Initialize must run before the other members, since the lookups read the fields it copies from
 * the descriptor. It also gathers the five pair arrays into m_all_pear, which the color and
 * monotone swap methods search. The Set methods fall back to a fixed atlas with sprite name
 * "skill" when the requested sprite is missing. The renewal and feature-button methods instead
 * leave the sprite untouched.
 */
using UnityEngine;
using System;

/// <summary>
/// Carries the atlas sets and shared objects that Initialize copies; eotion_atlases fills the
/// emotion set.
/// </summary>
public class AtlasResourcesDesc
{
	public AtlasPearArray	main_atlases;
	public AtlasPearArray	item_atlases;
	public AtlasPearArray	eotion_atlases;
	public AtlasPearArray	skill_atlases;
	public UIAtlas[] 		feature_button_atlases;
	public AtlasPearArray	renewal_ui_atlases;
	public AtlasPear		novice_atlas1;
	public UIAtlas			creater_atlas1;
	public Shader			grayscaleShader;
	public GameObject		atlasParent;
}

public class AtlasResources
{
	public static readonly AtlasResources inst = new AtlasResources();

	private AtlasPearArray	m_main_atlases;
	private AtlasPearArray	m_item_atlases;
	private AtlasPearArray	m_emotion_atlases;
	private AtlasPearArray	m_skill_atlases;
	private UIAtlas[] 		m_feature_button_atlases;
	private AtlasPearArray	m_renewal_ui_atlases;
	private AtlasPear		m_novice_atlas1;
	private UIAtlas			m_creater_atlas1;

	public Shader			grayscaleShader{ get; private set; }
	public GameObject		atlasParent{ get; private set; }

	/// <summary>
	/// Starts empty, so the swap methods return false before Initialize.
	/// </summary>
	private AtlasPearArray[] m_all_pear = new AtlasPearArray[0];
	private AtlasResources(){}

	/// <summary>
	/// These read fixed positions in each set; an index past the end of a set yields null rather
	/// than an error.
	/// </summary>
	public UIAtlas	main_atlas1		{ get { return m_main_atlases.GetColorAtlas(0); } }
	public UIAtlas	main_atlas2		{ get { return m_main_atlases.GetColorAtlas(1); } }
	public UIAtlas	item_atlas1		{ get { return m_item_atlases.GetColorAtlas(0); } }
	public UIAtlas	item_atlas2		{ get { return m_item_atlases.GetColorAtlas(1); } }
	public UIAtlas	emotion_atlas1	{ get { return m_emotion_atlases.GetColorAtlas(0); } }
	public UIAtlas	novice_atlas1	{ get { return m_novice_atlas1.color_atlas; } }
	public UIAtlas	novice_atlas1_mono	{ get { return m_novice_atlas1.monotone_atlas; } }
	public UIAtlas  creater_atlas1	{ get { return m_creater_atlas1; } }
	

	public void Initialize(AtlasResourcesDesc desc)
	{
		m_main_atlases = desc.main_atlases;
		m_item_atlases = desc.item_atlases;
		m_emotion_atlases = desc.eotion_atlases;
		m_skill_atlases = desc.skill_atlases;
		m_feature_button_atlases = desc.feature_button_atlases;
		m_renewal_ui_atlases = desc.renewal_ui_atlases;
		m_novice_atlas1  = desc.novice_atlas1;
		m_creater_atlas1 = desc.creater_atlas1;

		// Only these five sets are searched by the swap methods. Their order matters, because the
		// search runs from the last entry back to the first.
		m_all_pear = new AtlasPearArray[]{
			m_main_atlases,
			m_item_atlases,
			m_emotion_atlases,
			m_skill_atlases,
			m_renewal_ui_atlases,
		};

		grayscaleShader = desc.grayscaleShader;
		atlasParent = desc.atlasParent;
	}


	/// <summary>
	/// True once the first renewal pair has a color atlas, using Unity's object-to-bool check.
	/// </summary>
	public bool isReadyRenewalAtlas { get { return m_renewal_ui_atlases.pears [0].color_atlas; } }

	/// <summary>
	/// Replaces the atlases of the first renewal pair. SetAtlas clears the earlier clone, and the
	/// new clone is parented under atlasParent.
	/// </summary>
	public void SetRenewalButtonAtlas(UIAtlas buttonAtlas)	// メイン画面で使用するボタンアトラス
	{
		AtlasPear[] monoAtlas = m_renewal_ui_atlases.pears;

		monoAtlas [0].SetAtlas (buttonAtlas, grayscaleShader);
		if ( monoAtlas [0].monotone_atlas )
			monoAtlas [0].monotone_atlas.transform.SetParent (atlasParent.transform, false);
	}


	/// <summary>
	/// Example: a name found in no main atlas puts the sprite on main_atlas1 with sprite name
	/// "skill" and returns false.
	/// </summary>
	public bool 	SetMainSpriteAtlas(UISprite sprite, string sprite_name)							{ return m_main_atlases.SetColorSpriteAtlas(sprite, sprite_name, main_atlas1, "skill");	}
	public bool		SetItemSpriteAtlas(UISprite sprite, string sprite_name)							{ return m_item_atlases.SetColorSpriteAtlas(sprite, sprite_name, item_atlas1, "skill");	}
	public bool		SetSkillSpriteAtlas(UISprite sprite, string sprite_name)						{ return m_skill_atlases.SetColorSpriteAtlas(sprite, sprite_name, novice_atlas1, "skill");	}

	public bool		SetFeatureButtonSpriteAtlas(UISprite sprite, string sprite_name)				
	{ 
		// Takes the first feature-button atlas that contains the name. When none does, nothing
		// changes and false is returned through the UIAtlas-to-bool conversion.
		UIAtlas atlas = System.Array.Find (m_feature_button_atlases, item => item.GetSprite (sprite_name) != null);

		if (atlas) {
			sprite.atlas = atlas;
			sprite.spriteName = sprite_name;
		}

		return atlas;

	}

	public void 	SetRenewalTopUISpriteAtlas(UISprite sprite, string sprite_name)					
	{
		// Top UI sprites always come from renewal atlas 0, and the atlas is not checked for the
		// name.
		UIAtlas atlas = m_renewal_ui_atlases.GetColorAtlas (0);

		if (atlas) {
			sprite.SetSpriteAtlas (atlas, sprite_name);
		}
	}

	public void 	SetRenewalButtonUISpriteAtlas(UISprite sprite, string sprite_name)					
	{
		// Button sprites come from renewal atlas 1; nothing is set when that slot is missing or
		// empty.
		UIAtlas atlas = m_renewal_ui_atlases.GetColorAtlas (1);
		if (atlas) {
			sprite.SetSpriteAtlas (atlas, sprite_name);
		}
	}

	public bool 	SetSkillSpriteAtlasMono(UISprite sprite, string sprite_name)							{ return m_skill_atlases.SetMonotoneSpriteAtlas(sprite, sprite_name, novice_atlas1_mono, "skill");	}

	public UIAtlas 	GetItemSpriteAtlas(string sprite_name)						{ return m_item_atlases.GetColorAtlasOrDefault(sprite_name, item_atlas1);	}
	/// <summary>
	/// Falls back to the monotone atlas of the first item pair, found by index rather than through
	/// a stored shortcut.
	/// </summary>
	public UIAtlas	GetItemSpriteAtlasMono(string sprite_name)					{ return m_item_atlases.GetMonotoneAtlasOrDefault(sprite_name, m_item_atlases.GetMonotoneAtlas(0));	}
	public UIAtlas	GetSkillSpriteAtlas(string sprite_name)						{ return m_skill_atlases.GetColorAtlasOrDefault(sprite_name, novice_atlas1);	}
	public UIAtlas	GetSkillSpriteAtlasMono(string sprite_name)					{ return m_skill_atlases.GetMonotoneAtlasOrDefault(sprite_name, novice_atlas1_mono);	}

	public bool 	ChangeAtlasColorToMonotone(UISprite sprite)						
	{
		// Searches the sets from last to first and stops at the first one that holds the sprite's
		// current atlas, so when two sets share an atlas the later set decides.
		for (int i = m_all_pear.Length - 1; i >= 0; --i) {
			if (m_all_pear [i].ChangeAtlasColorToMonotone (sprite))	{ return true; }
		}
		return false;
	}

	public bool 	ChangeAtlasMonotoneToColor(UISprite sprite){
		for (int i = m_all_pear.Length - 1; i >= 0; --i) {
			if (m_all_pear [i].ChangeAtlasMonotoneToColor (sprite))	{ return true; }
		}
		return false;
	}






	public bool 	SetMainSpriteAtlas(UGUI.AtlasImage sprite, string sprite_name)							{ return m_main_atlases.SetColorSpriteAtlas(sprite, sprite_name, main_atlas1, "skill");	}
	public bool		SetItemSpriteAtlas(UGUI.AtlasImage sprite, string sprite_name)							{ return m_item_atlases.SetColorSpriteAtlas(sprite, sprite_name, item_atlas1, "skill");	}
	public bool		SetSkillSpriteAtlas(UGUI.AtlasImage sprite, string sprite_name)							{ return m_skill_atlases.SetColorSpriteAtlas(sprite, sprite_name, novice_atlas1, "skill");	}
	public bool		SetFeatureButtonSpriteAtlas(UGUI.AtlasImage sprite, string sprite_name)				{ 
		UIAtlas atlas = System.Array.Find (m_feature_button_atlases, item => item.GetSprite (sprite_name) != null);
		
		if (atlas) {
			sprite.atlas = atlas;
			sprite.spriteName = sprite_name;
		}
		
		return atlas;
		
	}

	public void		SetRenewalButtonUISpriteAtlas(UGUI.AtlasImage sprite, string sprite_name)				{ 
		UIAtlas atlas = m_renewal_ui_atlases.GetColorAtlas (0);
		
		if (atlas)
		{
			sprite.atlas = atlas;
			sprite.spriteName = sprite_name;
		}
	}

	/// <summary>
	/// Falls back to the novice monotone clone with sprite name "skill" when no skill clone holds
	/// the name.
	/// </summary>
	public bool 	SetSkillSpriteAtlasMono(UGUI.AtlasImage sprite, string sprite_name)							{ return m_skill_atlases.SetMonotoneSpriteAtlas(sprite, sprite_name, novice_atlas1_mono, "skill");	}

	public bool 	ChangeAtlasColorToMonotone(UGUI.AtlasImage sprite)						
	{
		for (int i = m_all_pear.Length - 1; i >= 0; --i) {
			if (m_all_pear [i].ChangeAtlasColorToMonotone (sprite))	{ return true; }
		}
		return false;
	}

	public bool 	ChangeAtlasMonotoneToColor(UGUI.AtlasImage sprite)
	{
		for (int i = m_all_pear.Length - 1; i >= 0; --i) {
			if (m_all_pear [i].ChangeAtlasMonotoneToColor (sprite))	{ return true; }
		}
		return false;
	}

}
