/*
 * Loads the game's UI sprite atlases at startup and hands them to AtlasResources.
 * LoadSpriteAtlasTask is a coroutine. It first points the two main atlases at language-specific
 * versions through LocalizeAtlas and ReplaceAtlas. It then loads the item, emotion and skill
 * atlases from asset bundles, and each group goes through the same builder and director into one
 * AtlasResourcesDesc, so every SetColorAtlases call must come before its Create. Load errors are
 * written into a shared err_msg, a later error replaces an earlier one, and only the last is
 * passed to the callback at the end.
 */
using UnityEngine;
using System.Collections;
using System;

public class AtlasResourcesLoader : MonoBehaviour {
	[Serializable]
	public struct LocalAtlas
	{
		public LanguageType language;
		public UIAtlas atlas;
	}

	[SerializeField]
	private UIAtlas m_main_atlas1;

	[SerializeField]
	private UIAtlas m_main_atlas2;

	[SerializeField]
	private UIAtlas m_item_atlas1;

	[SerializeField]
	private LocalAtlas[] _localeMain01Atlases; //ローカライズ言語が増えたら用意する変数

	[SerializeField]
	private LocalAtlas[] _localeMain02Atlases;

	[SerializeField]
	private UIAtlas[]	featureButtonAtlases;

	[SerializeField]
	private Shader m_grayscale_shader_transparent;
	[SerializeField]
	private Shader m_grayscale_shader_rmask;

	LocalAtlas[] localeMain01Atlases {
		get { return _localeMain01Atlases; }
	}

	LocalAtlas[] localeMain02Atlases {
		get { return _localeMain02Atlases; }
	}

	void Awake()
	{
		DontDestroyOnLoad (this.gameObject);
	}

	/// <summary>
	/// The callback also receives the slot index, so results that arrive in any order are stored in
	/// the matching array position.
	/// </summary>
	void AsyncResourceLoadTask(Action<string,UnityEngine.Object,int> result, int i, string path)
	{
		var index = i;
		AssetBundleManager.LoadResourceStart (
			(arg1, arg2) => { result (arg1, arg2, index); },
			path);
	}

	/// <summary>
	/// UIAtlasの読み込みを行います。エラーがあった場合にはエラーメッセージを返します
	/// </summary>
	/// <param name="dst">
	/// エラーメッセージ(読み込みに失敗した場合のみ)を受け取る
	/// </param>


	public IEnumerator	LoadSpriteAtlasTask(Action<string> dst)
	{
		var atlas_resources = AtlasResources.inst;

		string err_msg = null;

		// モノトーンアイコン用の親Object
		var atlas_parent = new GameObject ("MonotoneSkillIcon");
		// The parent is kept across scene loads and left inactive, and its transform is passed to
		// the builder.
		DontDestroyOnLoad (atlas_parent);
		atlas_parent.SetActive (false);

		var director = new AtlasPearArrayDirector ();
		var builder = new AtlasPearArrayBuilder (null, m_grayscale_shader_transparent, m_grayscale_shader_rmask, atlas_parent.transform);
		var desc = new AtlasResourcesDesc ();

		// The lambda stores only non-empty messages, so a successful second call does not clear an
		// error from the first.
		yield return LocalizeAtlas((string err) => { if (!string.IsNullOrEmpty(err)) { err_msg = err; } }, m_main_atlas1, localeMain01Atlases, "ui/SpriteAtlas/MainAtlas01", StringTable.languageType);
		yield return LocalizeAtlas((string err) => { if (!string.IsNullOrEmpty(err)) { err_msg = err; } }, m_main_atlas2, localeMain02Atlases, "ui/SpriteAtlas/MainAtlas02", StringTable.languageType);

		builder.SetColorAtlases(new[] { m_main_atlas1, m_main_atlas2 });
		desc.main_atlases		= director.Create (builder);

		var resource_paths = new[] {
			string.Empty,
			"ui/SpriteAtlas/IconAtlas02",
		};
		var atlas_count    = resource_paths.Length;
		var atlases        = new UIAtlas[atlas_count];

		// Slot 0 holds an empty path and is filled with m_item_atlas1 after the loop, so only slot
		// 1 is loaded from a bundle here.
		for (int i = 1; i < atlas_count; ++i) { // 0番目はローカライズ用に追加したものなので先に_item_atlas1を使う
			if (string.IsNullOrEmpty (resource_paths [i])) {
				continue;
			}

			// Each load is yielded in turn, unlike the skill atlases below, which all start at
			// once.
			yield return AssetBundleManager.LoadResourceStart (
				(arg1, arg2) => {
					if(!string.IsNullOrEmpty(arg1)) { err_msg = arg1; } else { atlases[i] = ((GameObject)arg2).GetComponent<UIAtlas>(); }
				},
				resource_paths[i]);
		}

		atlases[0] = m_item_atlas1;
		builder.SetColorAtlases (atlases);
		desc.item_atlases		= director.Create (builder);

		resource_paths = new []{
			"ui/SpriteAtlas/EmotionAtlas",
		};

		atlas_count = resource_paths.Length;
		atlases     = new UIAtlas[atlas_count];

		for (int i = 0; i < atlas_count; ++i) {
			yield return AssetBundleManager.LoadResourceStart (
				(arg1,arg2) => {
					if(!string.IsNullOrEmpty(arg1)) { err_msg = arg1; } else { atlases[i] = ((GameObject)arg2).GetComponent<UIAtlas>(); }
				},
				resource_paths [i]);
		}
		builder.SetColorAtlases (atlases);
		desc.eotion_atlases		= director.Create (builder);

		resource_paths = new[] {
			"ui/SpriteAtlas/SkillAtlas/NoviceSkillAtlas01" + GetAtlasLangFooter(StringTable.languageType),
			"ui/SpriteAtlas/SkillAtlas/BossSkillAtlas01",
			"ui/SpriteAtlas/SkillAtlas/WarriorSkillAtlas01",
			"ui/SpriteAtlas/SkillAtlas/RogueSkillAtlas01",
			"ui/SpriteAtlas/SkillAtlas/RangerSkillAtlas01",
			"ui/SpriteAtlas/SkillAtlas/CreatorSkillAtlas01",
			"ui/SpriteAtlas/SkillAtlas/MajicianSkillAtlas01",
			"ui/SpriteAtlas/SkillAtlas/AcolyteSkillAtlas01",
			"ui/SpriteAtlas/SkillAtlas/WandererSkillAtlas01",
			"ui/SpriteAtlas/SkillAtlas/RevengerSkillAtlas01",
			"ui/SpriteAtlas/SkillAtlas/SummonerSkillAtlas01",
			"ui/SpriteAtlas/SkillAtlas/EventSkillAtlas01",
		};

		atlas_count = resource_paths.Length;
		atlases     = new UIAtlas[atlas_count];


		// The counter also rises for failed loads, so the wait ends once all 12 paths have
		// reported, and a failed slot stays null.
		var endedDlCount = 0;

		for (int i = 0; i < atlas_count; ++i) {
			AsyncResourceLoadTask (
				// i入りの結果
				(errMsg, resources, index) => {
					if(!string.IsNullOrEmpty(errMsg)) { err_msg = errMsg; } else { atlases[index] = ((GameObject)resources).GetComponent<UIAtlas>(); }
					++endedDlCount;
				},
				i,resource_paths [i]);
		}

		while (endedDlCount < atlas_count) {
			yield return null;
		}

		builder.SetColorAtlases (atlases);
		desc.skill_atlases		= director.Create (builder);
		// Slot 0 is the novice atlas, loaded with a language footer such as
		// "NoviceSkillAtlas01JP", and slot 5 is the Creator path.
		desc.novice_atlas1		= desc.skill_atlases.GetPear (0);
		desc.creater_atlas1		= atlases [5];
		desc.feature_button_atlases = featureButtonAtlases;

		// 新メイン用のAtlas
		atlases			  = new UIAtlas[1];
		builder.SetColorAtlases (atlases);
		desc.renewal_ui_atlases = director.Create (builder);

		desc.grayscaleShader = m_grayscale_shader_transparent;
		desc.atlasParent	 = atlas_parent;

		// The descriptor is handed over before SetupRenewalResource runs, and only its error is
		// added afterward.
		atlas_resources.Initialize (desc);

		yield return UIManager.SetupRenewalResource (arg1 => {
			if (!string.IsNullOrEmpty(arg1)) {
				err_msg = arg1;
			}
		});

		// dst receives null when no load reported an error.
		dst (err_msg);
	}

	public static string GetAtlasLangFooter(LanguageType langType) {
		switch (langType) {
		case LanguageType.Japanese:
			return "JP";
		case LanguageType.Korean:
			return "KR";
		case LanguageType.Taiwanese:
			return "TW";
		case LanguageType.Chinese:
			return "CH";
		// Any language not listed above falls back to the English footer.
		default:
			return "EN";
		}
	}

	public static IEnumerator LocalizeAtlas(
		Action<string> errorDest, 
		UIAtlas atlas,
		LocalAtlas[] localAtlases,
		string atlasPath, 
		LanguageType langType)
	{
		string errorMessage = null;
		// Array.Find returns a default LocalAtlas with a null atlas when no entry matches. For
		// example, Korean with no entry loads "ui/SpriteAtlas/MainAtlas01KR" from the bundle.
		var localeAtlas = localAtlases != null ?Array.Find(localAtlases, (at)=>at.language == langType).atlas : null; 
		if (! localeAtlas) {
			yield return AssetBundleManager.LoadResourceStart (
				(arg1, arg2) => {
					if (!string.IsNullOrEmpty (arg1)) {
						errorMessage = arg1;
					} else {
						localeAtlas = ((GameObject)arg2).GetComponent<UIAtlas> ();
					}
				},
				atlasPath + GetAtlasLangFooter(langType));
		}	
		// If the bundle load failed, localeAtlas stays null and ReplaceAtlas leaves the default
		// atlas in place.
		ReplaceAtlas (atlas, localeAtlas);
		if (errorDest != null) {
			errorDest(errorMessage);	
		}
	}

	static void ReplaceAtlas(UIAtlas source, UIAtlas newAtlas) {
		if (!newAtlas) { // assetbundleに無い場合デフォルトを使用, 日本語やiPhone4s用2xスプライトが無いのでエラーにせず処理をスキップ
			return;
		}
		// sprite Material情報格納オブジェクトの情報を削除
		if (source.spriteMaterial && source.replacement != newAtlas) {  // copy same potision if prefab multi use.
			Resources.UnloadAsset (source.spriteMaterial.mainTexture);
			Resources.UnloadAsset (source.spriteMaterial);
		}
		source.replacement = newAtlas;
	}
}
