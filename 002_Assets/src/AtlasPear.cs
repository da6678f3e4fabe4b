/*
 * Holds a color UIAtlas and a grayscale-shaded clone of it. SetAtlas calls Clear first, so setting
 * a pair again destroys the earlier clone's material and component before it builds a new clone.
 */
using UnityEngine;

public class AtlasPear
{//モノトーン化できるUIAtlas
	private UIAtlas m_color_atlas;
	private UIAtlas m_monotone_atlas;

	public UIAtlas color_atlas { get { return m_color_atlas; } }
	public UIAtlas monotone_atlas { get { return m_monotone_atlas; } }

	public void SetAtlas(UIAtlas color_atlas, Shader monotone_shader)
	{
		Clear();
		m_color_atlas = color_atlas;

		if (m_color_atlas != null) {
			var monotoneAtlasGameObject = Object.Instantiate ((color_atlas.replacement) ? color_atlas.replacement.gameObject : color_atlas.gameObject);
			monotoneAtlasGameObject.name = color_atlas.name + "_Monotone";
			m_monotone_atlas = monotoneAtlasGameObject.GetComponent<UIAtlas> ();
			// The clone gets its own Material copy, so changing its shader leaves the color
			// atlas's material untouched.
			m_monotone_atlas.spriteMaterial = new Material(m_monotone_atlas.spriteMaterial);
			m_monotone_atlas.spriteMaterial.shader = monotone_shader;
		}
	}

	public void Clear()
	{
		m_color_atlas = null;
		if (monotone_atlas) {
			UnityEngine.Object.Destroy (monotone_atlas.spriteMaterial);
			UnityEngine.Object.Destroy (monotone_atlas);
		}
	}
}
