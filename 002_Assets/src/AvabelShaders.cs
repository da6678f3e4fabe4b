/*
 * Loads the low-quality character shaders used for previews, as a coroutine that yields a frame
 * before each load. It caches the shader property IDs shared by all instances and maps each
 * original chara_LightProbesColor shader name to its preview replacement, so GetPreviewShader can
 * swap shaders by name. Each load reports one step through progress, five in a full run.
 */
using UnityEngine;
using System.Collections;

public class AvabelShaders
{
    // PreviewManagerで使用する最小品質描画用Shaderを保持
    public Shader proxyPrevModelLowShader { get; private set; }
    // PreviewManagerで使用する最小品質＋ハイライト描画用Shaderを保持
    public Shader proxyPrevModelLowHighlightShader { get; private set; }
    // PreviewManagerで使用する最小品質＋ハイライト＋点滅描画用Shaderを保持
    public Shader proxyPrevModelBlinkLowShader { get; private set; }
    // PreviewManagerで使用する最小品質＋ハイライト＋光沢反射描画用Shaderを保持
    public Shader proxyPrevModelSclLowShader { get; private set; }
    // PreviewManagerで使用する最小品質＋リム描画用Shaderを保持
    public Shader proxyPrevModelRimLowShader { get; private set; }

    /// <summary>
    /// プレビューシェーダーをキャッシュするディクショナリ
    /// </summary>
    private CompactDictionary<string, Shader> previewShaderDictionary { get; set; }

    public static int mainColorId { get; private set; }
    public static int tintColorId { get; private set; }
    public static int damageEffectColorId { get; private set; }
    public static int lightDirectionId { get; private set; }

    // ダメージエフェクトカラーのデフォルト値
    public static readonly Color defaultDamageEffectColor = Color.gray;

    /// <summary>
    /// Must be started and run before GetPreviewShader is used, since the dictionary is created
    /// here. Clearing it first lets a later run rebuild the same five entries.
    /// </summary>
    public IEnumerator LoadShader()
    {
        if (null == previewShaderDictionary)
        {
            previewShaderDictionary = new CompactDictionary<string, Shader>();
        }

        previewShaderDictionary.Clear();

        // The IDs are static, so every instance and caller shares the values set by the most
        // recent run.
        mainColorId = Shader.PropertyToID("_Color");
        tintColorId = Shader.PropertyToID("_TintColor");
        damageEffectColorId = Shader.PropertyToID("_DamageEffectColor");
        lightDirectionId = Shader.PropertyToID("_LightDirection");

        yield return null;
        proxyPrevModelLowShader = Resources.Load<Shader>(
            "Shaders/PreviewShader/AVA_chara_PrevModel_low");
        previewShaderDictionary.Add(
            "AVABEL/Chara_shader/chara_LightProbesColor_low", proxyPrevModelLowShader);
        progress();

        yield return null;
        proxyPrevModelLowHighlightShader = Resources.Load<Shader>(
            "Shaders/PreviewShader/AVA_chara_PrevModel_low_highlight");
        previewShaderDictionary.Add(
            "AVABEL/Chara_shader/chara_LightProbesColor_low_highlight", proxyPrevModelLowHighlightShader);
        progress();

        yield return null;
        proxyPrevModelBlinkLowShader = Resources.Load<Shader>(
            "Shaders/PreviewShader/AVA_chara_PrevModel_Blink_low");
        previewShaderDictionary.Add(
            "AVABEL/Chara_shader/chara_LightProbesColor_blink_low", proxyPrevModelBlinkLowShader);
        progress();

        yield return null;
        proxyPrevModelSclLowShader = Resources.Load<Shader>(
            "Shaders/PreviewShader/AVA_chara_PrevModel_Scl_low");
        previewShaderDictionary.Add(
            "AVABEL/Chara_shader/chara_LightProbesColor_Scl_low", proxyPrevModelSclLowShader);
        progress();

        yield return null;
        proxyPrevModelRimLowShader = Resources.Load<Shader>(
            "Shaders/PreviewShader/AVA_chara_PrevModel_Rim_low");
        previewShaderDictionary.Add(
            "AVABEL/Chara_shader/chara_LightProbesColor_Rim_low", proxyPrevModelRimLowShader);
        progress();

        yield return null;
    }

    public Shader GetPreviewShader(string name)
    {
        return this.GetPreviewShaderFromDic(name);
    }

    /// <summary>
    /// Returns null for any name that has not been registered.
    /// </summary>
    private Shader GetPreviewShaderFromDic(string name)
    {
        Shader shader = null;

        this.previewShaderDictionary.TryGetValue(name, out shader);

        return shader;
    }

    /// <summary>
    /// Advances the init task's progress display when such a task exists, and always increments the
    /// global shader counter.
    /// </summary>
    private static void progress()
    {
        InitGameSystem task = CommonApi.GetInitGameSystemTask();

        if (null != task)
        {
            task.updateProgress();
        }

        ++GameSystemBase.currentShaderProgress;
    }
}
