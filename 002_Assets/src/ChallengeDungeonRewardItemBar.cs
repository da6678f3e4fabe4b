/*
 * Fills one reward row with an item's name label, icon sprite and frame sprite.
 */
using UnityEngine;

public class ChallengeDungeonRewardItemBar : MonoBehaviour {

	[SerializeField] private UILabel   m_ItemNameLabel;
	[SerializeField] private UISprite  m_ItemTexture;
	[SerializeField] private UISprite  m_FrameTexture;

	public void SetData( string name, string icon_name, string frame_name )
	{
		m_ItemNameLabel.text = name;

		// アイテムテクスチャ
		AtlasResources.inst.SetItemSpriteAtlas( m_ItemTexture, icon_name );

		// フレームテクスチャ
		m_FrameTexture.atlas = m_ItemTexture.atlas;
		// Runs after the icon call, so the frame uses whatever atlas the icon now has; frame_name
		// must exist in it.
		m_FrameTexture.spriteName = frame_name;
	}
}
