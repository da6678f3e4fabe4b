using System;
using UnityEngine;

/// <summary>
/// レンダラーの各マテリアルのシェーダーを差し替え、元に戻す
/// </summary>
public class RendererShaderConverter
{
    protected Renderer renderer;

    // 差し替え前のシェーダー（差し替えていなければnull）
    private Shader[] originalShaders = null;

    public RendererShaderConverter(Renderer renderer)
    {
        this.renderer = renderer;
    }

    /// <summary>
    /// シェーダーを差し替える（差し替え済みなら何もしない）
    /// </summary>
    protected void ConvertShader(Func<Shader, Shader> converter)
    {
        if (!renderer || originalShaders != null)
        {
            return;
        }
        Material[] materials = renderer.materials;
        originalShaders = new Shader[materials.Length];
        for (int i = 0; i < materials.Length; i++)
        {
            originalShaders[i] = materials[i].shader;
            Shader converted = converter(materials[i].shader);
            if (converted)
            {
                materials[i].shader = converted;
            }
        }
    }

    /// <summary>
    /// 差し替え前のシェーダーに戻す
    /// </summary>
    protected void ResetShader()
    {
        if (renderer && originalShaders != null)
        {
            Material[] materials = renderer.materials;
            for (int i = 0; i < materials.Length && i < originalShaders.Length; i++)
            {
                materials[i].shader = originalShaders[i];
            }
        }
        originalShaders = null;
    }

    /// <summary>
    /// レンダラーへの参照を開放する
    /// </summary>
    public void TerminateShader()
    {
        renderer = null;
        originalShaders = null;
    }
}
