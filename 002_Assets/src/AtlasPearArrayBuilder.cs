/*
 * Builds an AtlasPearArray with one pair per color atlas and is driven by AtlasPearArrayDirector.
 * CreateAtlasPearArray sizes the array from the current color atlases, and SetAtlas fills it, so
 * SetColorAtlases must come before CreateAtlasPearArray to change the count. Each monotone clone
 * is reparented under the given transform.
 */
using UnityEngine;

public class AtlasPearArrayBuilder : IAtlasPearArrayBuilder
{
	private UIAtlas[] m_color_atlases;
	private Shader m_grayscale_shader_transparent;
	private Shader m_grayscale_shader_rmask;
	private AtlasPearArray m_atlas_pears;
	private Transform m_monotone_atlas_pearent;

	public AtlasPearArrayBuilder(UIAtlas[] color_atlases, Shader grayscale_shader_trans, Shader grayscale_shader_rmask, Transform monotone_atlas_pearent){
		m_color_atlases = color_atlases;
		m_grayscale_shader_transparent = grayscale_shader_trans;
		m_grayscale_shader_rmask = grayscale_shader_rmask;
		m_monotone_atlas_pearent = monotone_atlas_pearent;
	}

	public void CreateAtlasPearArray()
	{
		m_atlas_pears = new AtlasPearArray();
		m_atlas_pears.pears = new AtlasPear[m_color_atlases.Length];
	}

	public void SetAtlas()
	{
		AtlasPear[] all = m_atlas_pears.pears;

		for (int i = all.Length - 1; i >= 0; --i) {
			AtlasPear p = all [i] = new AtlasPear ();
			// A null color atlas still gets a pair, but that pair has no monotone clone, so the
			// parenting below is skipped.
			p.SetAtlas (m_color_atlases [i], getGrayScaleShader(m_color_atlases[i]));
			if (p.monotone_atlas != null)
				p.monotone_atlas.transform.SetParent(m_monotone_atlas_pearent, false);
		}
	}


	public AtlasPearArray GetAtlasPearArray()
	{
		return m_atlas_pears;
	}

	public void SetColorAtlases(params UIAtlas[] color_atlases)
	{
		m_color_atlases = color_atlases;
	}




	Shader getGrayScaleShader(UIAtlas originalUIAtlas){
		return originalUIAtlas ? getGrayScaleShader (originalUIAtlas.spriteMaterial) : getGrayScaleShader ();
	}

	Shader getGrayScaleShader(Material originalMaterial){
		return originalMaterial ? getGrayScaleShader (originalMaterial.shader.name) : getGrayScaleShader ();
	}

	Shader getGrayScaleShader(string orginalShaderName=""){
		// An atlas whose material uses the R-mask shader name checked here gets the R-mask
		// grayscale shader. Every other case gets the transparent one, including a null atlas or a
		// null material.
		return orginalShaderName.Equals ("AVABEL/UI/OnlyTexture_RMask") ? m_grayscale_shader_rmask : m_grayscale_shader_transparent;
	}
}
