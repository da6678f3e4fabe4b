/*
 * Holds inspector-editable copies of Unity's global RenderSettings values: fog, ambient light,
 * skybox, halo and flare. It pushes them to RenderSettings in both Awake and Start.
 * FromRenderSettings copies the globals back into the fields. It also exposes the latest instance
 * statically and lazily loads an environment map texture. The light layout, rotation, bloom and
 * depth-of-field fields are stored here but never read by this class.
 */
using UnityEngine;

public class SceneRenderSettings : MonoBehaviour
{
	/// <summary>
	/// The {0} placeholder is filled with envMapNo, so envMapNo 3 gives the resource path
	/// "avatar/base/Texture/EnvMap3".
	/// </summary>
	private const string EnvMapPath = "avatar/base/Texture/EnvMap{0}";

	/// <summary>
	/// Set by each Awake, so the most recently awoken instance wins; cleared in OnDestroy only if
	/// it still points here.
	/// </summary>
	public static SceneRenderSettings inst;

	public bool fog;
	/// <summary>
	/// 128/255 is about 0.502 per channel, a mid grey at full alpha.
	/// </summary>
	public Color fogColor = new Color(128f/255f, 128f/255f, 128f/255f, 1f);
	public FogMode fogMode = FogMode.ExponentialSquared;
	public float fogDensity = 0.01f;
	public float fogStartDistance = 0.0f;
	public float fogEndDistance = 300.0f;
	public Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	public Material skybox = null;
	public float haloStrength = 0.5f;
	public float flareStrength = 1.0f;

	public int lightLayoutNo = 0;

	public float lightRotation = 0f;

	public Texture envMapTex = null;
	public int envMapNo = 0;

	public float bloomThreshold = 0.5f;
	public float bloomIntensity = 1.0f;
	public float dofFocalSize = 1.2f;
	public float dofAperture = 0.68f;

	public bool bloomNotUsed;	// 動作検証用、フィールドシーンじゃ使っていなかった



	void Awake()
	{
		inst = this;

		SetRenderSettings();
	}

	void Start()
	{
		// Applying again in Start means field changes made by other scripts between Awake and
		// Start also reach RenderSettings.
		SetRenderSettings();
		SetEnvMap();
	}

	private void SetRenderSettings()
	{
		RenderSettings.fog = fog;
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogMode = fogMode;
		RenderSettings.fogDensity = fogDensity;
		RenderSettings.fogStartDistance = fogStartDistance;
		RenderSettings.fogEndDistance = fogEndDistance;
		RenderSettings.ambientLight = ambientLight;
		RenderSettings.skybox = skybox;
		RenderSettings.haloStrength = haloStrength;
		RenderSettings.flareStrength = flareStrength;
	}

	/// <summary>
	/// Inverse of ToRenderSettings for the same ten values, so calling it and then ToRenderSettings
	/// leaves the globals unchanged.
	/// </summary>
	public void FromRenderSettings()
	{
		fog = RenderSettings.fog;
		fogColor = RenderSettings.fogColor;
		fogMode = RenderSettings.fogMode;
		fogDensity = RenderSettings.fogDensity;
		fogStartDistance = RenderSettings.fogStartDistance;
		fogEndDistance = RenderSettings.fogEndDistance;
		ambientLight = RenderSettings.ambientLight;
		skybox = RenderSettings.skybox;
		haloStrength = RenderSettings.haloStrength;
		flareStrength = RenderSettings.flareStrength;
	}

	public void ToRenderSettings()
	{
		RenderSettings.fog = fog;
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogMode = fogMode;
		RenderSettings.fogDensity = fogDensity;
		RenderSettings.fogStartDistance = fogStartDistance;
		RenderSettings.fogEndDistance = fogEndDistance;
		RenderSettings.ambientLight = ambientLight;
		RenderSettings.skybox = skybox;
		RenderSettings.haloStrength = haloStrength;
		RenderSettings.flareStrength = flareStrength;
	}

	void OnDestroy()
	{
		// Guards against an older instance clearing a newer one that has since replaced it.
		if (SceneRenderSettings.inst == this)
		{
			SceneRenderSettings.inst = null;
		}
	}

	public void SetEnvMap()
	{
		// An inspector-assigned texture is kept and envMapNo is ignored. If Resources.Load finds
		// nothing, it returns null, so the field stays null and the next call retries.
		if (envMapTex == null)
		{
			// リソース名
			string fileName = string.Format(EnvMapPath, envMapNo);

			envMapTex = Resources.Load<Texture>(fileName);
		}
	}

	public static Texture GetEnvTex()
	{
		// Returns null when no instance is alive, or when its texture never loaded.
		return inst != null ? inst.envMapTex : null;
	}
}
