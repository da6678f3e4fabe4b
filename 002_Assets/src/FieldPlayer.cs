/*
 * Links a character object to its FieldPlayerController and fades characters other than players
 * and object NPCs as the camera comes close. InitFieldPlayer or an Init overload must run first,
 * because it sets playerType and the controller that the skill, hit-stop and SeatId members
 * forward to. Each LateUpdate multiplies the alpha from SetAlpha by a horizontal-distance fade.
 * When the mob transparency setting is on and the character is a Mob, LateUpdateAlpha swaps
 * renderer shaders to transparent variants and writes alpha, then restores the shaders once alpha
 * returns to 1. Renderer wrappers and shaders are found lazily and cached.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using UnityEngine;

public class FieldPlayer : MonoBehaviour
{
    [HideInInspector]
    public GameConstants.PlayerType playerType;
    [HideInInspector]
    public GameConstants.TeamType teamType;

    public String playerName = String.Empty;
    [HideInInspector]
    public int playerNo;

    public float tall = 2.2f;

    [HideInInspector]
    public SeatNo ownerSeatId;

    private FieldPlayerController fldPlCtrl;

    /// <summary>
    /// Reads through the controller, so Init must have set it.
    /// </summary>
    public SeatNo SeatId { get { return fldPlCtrl.seatId; } }
    public int guildNo { get; set; }
    public int alliNo { get; set; }

    public FieldPlayerController FieldPlayerCtrl
    {
        get
        {
            return fldPlCtrl;
        }
    }

    [HideInInspector]
    public bool force_send_collision;

    /// <summary>
    /// Shared by all instances and looked up by name on first access; if Shader.Find returns null,
    /// the cache stays null and the lookup is retried on the next access.
    /// </summary>
    private static Shader transparentShaderCache;
    private static readonly string transparentShaderPath = "AVABEL/Chara_shader/chara_trans";
    private static Shader TransparentShader
    {
        get
        {
            if (transparentShaderCache == null)
            {
                transparentShaderCache = Shader.Find(transparentShaderPath);
            }
            return transparentShaderCache;
        }
    }

    /// <summary>
    /// Base alpha from SetAlpha, which LateUpdate multiplies by the distance fade.
    /// </summary>
    private float m_alpha = 1.0f;
    /// <summary>
    /// Set while materials are converted, so the restore branch runs only once after alpha returns
    /// to 1.
    /// </summary>
    private bool isTransparent = false;
    /// <summary>
    /// Called with m_alpha and the cached transparent shader whenever transparency is applied or
    /// restored; it defaults to doing nothing, so it can be called without a null check.
    /// </summary>
    public Action<float, Shader> UpdateAlphaTask = (alpha, shader) => { };

    /// <summary>
    /// Wraps one renderer; shader swap and restore come from the base class, and this class adds
    /// alpha writes to a chosen color property.
    /// </summary>
    class RendererMaterialController : RendererShaderConverter
    {
        public RendererMaterialController(Renderer renderer)
            : base(renderer)
        {
        }

        /// <summary>
        /// The shader is converted before the alpha write, so the color is set on the materials as
        /// they are after conversion.
        /// </summary>
        public void ConvertAndSetAlpha(Func<Shader, Shader> converter, float alpha, int colorPropertyId)
        {
            ConvertShader(converter);
            SetAlpha(alpha, colorPropertyId);
        }

        /// <summary>
        /// Does nothing for a missing or destroyed renderer; otherwise it changes only the alpha
        /// channel of each material that has the property and keeps RGB, so a color (1, 0.5, 0, 1)
        /// at alpha 0.3 becomes (1, 0.5, 0, 0.3).
        /// </summary>
        public void SetAlpha(float alpha, int colorPropertyId)
        {
            if (!renderer)
            {
                return;
            }
            Material[] materials = renderer.materials;
            for (int i = 0; i < materials.Length; i++)
            {
                if (!materials[i].HasProperty(colorPropertyId))
                {
                    continue;
                }
                Color c = materials[i].GetColor(colorPropertyId);
                materials[i].SetColor(colorPropertyId, new Color(c.r, c.g, c.b, alpha));
            }
        }

        public void Reset()
        {
            ResetShader();
        }
    }

    private RendererMaterialController[] MeshMaterialControllersCache = null;
    /// <summary>
    /// Built on first use from skinned renderers first, then mesh renderers under this object; the
    /// array is fixed at that point, so renderers added later are not included.
    /// </summary>
    private RendererMaterialController[] MeshMaterialControllers
    {
        get
        {
            if (MeshMaterialControllersCache == null)
            {
                Renderer[] renderers = GetComponentsInChildren<SkinnedMeshRenderer>();
                List<Renderer> meshes = new List<Renderer>(renderers);
                meshes.AddRange(GetComponentsInChildren<MeshRenderer>());
                MeshMaterialControllersCache = new RendererMaterialController[meshes.Count];
                for (int i = 0; i < MeshMaterialControllersCache.Length; i++)
                {
                    MeshMaterialControllersCache[i] = new RendererMaterialController(meshes[i]);
                }
            }
            return MeshMaterialControllersCache;
        }
    }

    private RendererMaterialController[] ParticleMaterialControllersCache = null;
    /// <summary>
    /// The true argument includes inactive particle systems, so effects enabled later are still
    /// covered.
    /// </summary>
    private RendererMaterialController[] ParticleMaterialControllers
    {
        get
        {
            if (ParticleMaterialControllersCache == null)
            {
                ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
                ParticleMaterialControllersCache = new RendererMaterialController[particles.Length];
                for (int i = 0; i < ParticleMaterialControllersCache.Length; i++)
                {
                    ParticleMaterialControllersCache[i] = new RendererMaterialController(
                        particles[i].GetComponent<Renderer>());
                }
            }
            return ParticleMaterialControllersCache;
        }
    }

    /// <summary>
    /// MeshMaterialControllerクラスの内部参照を開放する
    /// </summary>
    public void TerminateMaterialController()
    {
        // Each cache is terminated only if it was built; passing it by ref lets the helper null
        // the field, so the lazy getter rebuilds it on next access.
        if (MeshMaterialControllersCache != null)
        {
            InternalTerminateMaterialController(ref MeshMaterialControllersCache);
        }
        if (ParticleMaterialControllersCache != null)
        {
            InternalTerminateMaterialController(ref ParticleMaterialControllersCache);
        }
    }

    /// <summary>
    /// MeshMaterialControllerクラスの内部参照を開放する(内部用)
    /// </summary>
    private void InternalTerminateMaterialController(ref RendererMaterialController[] controllers)
    {
        // Each non-null controller releases its shader state and its slot is cleared before the
        // caller's field is nulled.
        for (int i = 0; i < controllers.Length; i++)
        {
            if (controllers[i] == null)
            {
                continue;
            }
            controllers[i].TerminateShader();
            controllers[i] = null;
        }
        controllers = null;
    }

    static readonly string transparentParticleShaderPath1 = "AVABEL/Particles/Additive_Color_3110+vertexcolor";
    static readonly string transparentParticleShaderPath2 = "AVABEL/Particles/Multiply_3110+vertexcolor";
    static readonly string transparentParticleShaderPath3 = "AVABEL/Particles/Alpha_Blended_Color_3110";
    private static Shader[] transparentParticleShaderCache;
    /// <summary>
    /// Built once for all instances; GetMobEffectTransParentShader reads these slots by fixed
    /// index, so the Find order must match its pattern branches.
    /// </summary>
    private static Shader[] TransparentParticleShader
    {
        get
        {
            if (transparentParticleShaderCache == null)
            {
                transparentParticleShaderCache = new Shader[3];    //AdditiveとMultiplyとAlphaBleded
                transparentParticleShaderCache[0] = Shader.Find(transparentParticleShaderPath1);
                transparentParticleShaderCache[1] = Shader.Find(transparentParticleShaderPath2);
                transparentParticleShaderCache[2] = Shader.Find(transparentParticleShaderPath3);
            }
            return transparentParticleShaderCache;
        }
    }

    /// <summary>
    /// Null means the setting has not yet been read from constant data.
    /// </summary>
    private static bool? UseMobDeadTransparentEffectCache = null;
    private static bool UseMobDeadTransparentEffect
    {
        get
        {
            if (UseMobDeadTransparentEffectCache == null)
            {
                ConstElement useMobDeadTransparentEffectConstElement = GlobalResources.instance.constData.Find(GameConstants.USE_MOB_DEAD_TRANSPARENT_EFFECT);
                // A missing constant means off; otherwise the first value is parsed as an integer
                // and any positive number turns the effect on, so "1" is on and "0" is off.
                UseMobDeadTransparentEffectCache = useMobDeadTransparentEffectConstElement != null ? int.Parse(useMobDeadTransparentEffectConstElement.value[0]) > 0 : false;
            }
            return UseMobDeadTransparentEffectCache.Value;
        }
    }

    private bool isUseMobDeadTransparentEffect
    {
        get
        {
            // Transparency applies only to mobs, and only when the global setting is on.
            return UseMobDeadTransparentEffect && playerType == GameConstants.PlayerType.Mob;
        }
    }

    /// <summary>
    /// 生成
    /// </summary>
    public static FieldPlayer InitFieldPlayer(GameObject obj, GameConstants.PlayerType plType, GameConstants.TeamType teamType)
    {
        // Reuses an existing component, so repeated calls never add a second one, while Init runs
        // every time.
        FieldPlayer player = obj.GetComponent<FieldPlayer>();
        if (player == null)
        {
            player = obj.AddComponent<FieldPlayer>();
        }
        player.Init(plType, teamType);

        return player;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(GameConstants.PlayerType plType, GameConstants.TeamType teamType)
    {
        playerType = plType;
        this.teamType = teamType;
        fldPlCtrl = GetComponent<FieldPlayerController>();
    }

    /// <summary>
    /// Overload for player characters: the type and team are fixed to Pc, and the caller supplies
    /// the controller instead of a component lookup.
    /// </summary>
    public void Init(PlayerController plCtrl)
    {
        playerType = GameConstants.PlayerType.Pc;
        teamType = GameConstants.TeamType.Pc;
        fldPlCtrl = plCtrl;
    }

    /// <summary>
    /// スキル発動中（詠唱完了後）かどうか
    /// </summary>
    public bool IsAppersSkill()
    {
        return fldPlCtrl.IsAppersSkill();
    }

    /// <summary>
    /// 使用中（or使用待機）スキルのエレメント
    /// </summary>
    public SkillElement UsingSkillElement()
    {
        return fldPlCtrl.UsingSkillElement();
    }

    public Vector3 GetCenter()
    {
        Vector3 ret = Vector3.zero;

        switch (playerType)
        {
            case GameConstants.PlayerType.Mob:
                // Uses the monster's first damage area; its offset is rotated by the bone's
                // rotation (zero translation and unit scale make MultiplyVector apply rotation
                // only) and added to the bone's world position, so an offset of (0, 1, 0) on an
                // unrotated bone gives a point one unit above it.
                DamageArea damageArea = fldPlCtrl.GetMonster().damage_area[0];
                Transform bone = fldPlCtrl.getBone(damageArea.bone_name);
                Matrix4x4 mat = new Matrix4x4();
                mat.SetTRS(Vector3.zero, bone.rotation, new Vector3(1.0f, 1.0f, 1.0f));
                Vector3 localpos = new Vector3(damageArea.position_x, damageArea.position_y, damageArea.position_z);
                Vector3 ctpos = bone.position + mat.MultiplyVector(localpos);
                ret = ctpos;
                break;

            default:
                // Other types use a point 0.8 units above the transform's origin.
                ret = transform.position;
                ret.y += 0.8f;
                break;
        }

        return ret;
    }

    void LateUpdate()
    {
        // Without a main camera there is no distance to fade by, so the alpha is left unchanged
        // this frame.
        if (Camera.main == null)
        {
            return;
        }
        // Players and object NPCs are never faded here.
        if (playerType != GameConstants.PlayerType.Pc && fldPlCtrl.IsObjNpc == false)
        {
            float MIN_DIST = 0.5f;
            // Mobs at scale 1 fade over a radius of 4 units, and everything else over 0.5.
            if (playerType == GameConstants.PlayerType.Mob && fldPlCtrl.monster.scale == 1)
            {
                MIN_DIST = 4.0f;
            }
            // Only horizontal distance counts, so camera height has no effect; with MIN_DIST 4 and
            // a distance of 1, alpha_rate is 0.25, and with m_alpha 0.8 the applied alpha is 0.2.
            Vector3 cam_pos = Camera.main.transform.position;
            cam_pos.y = 0;

            Vector3 mon_pos = transform.position;
            mon_pos.y = 0;

            float dist = (cam_pos - mon_pos).magnitude;
            float alpha_rate = 1.0f;
            if (dist < MIN_DIST)
            {
                alpha_rate = dist / MIN_DIST;
            }

            LateUpdateAlpha(m_alpha * alpha_rate);
        }
    }

    private void LateUpdateAlpha(float alpha)
    {
        // The branches are alternatives, so a negative alpha is clamped to 0 and no materials
        // change in that frame.
        if (alpha < 0.0f)
        {
            alpha = 0.0f;
        }
        else if (alpha < 1.0f && isUseMobDeadTransparentEffect)
        {
            // While alpha is below 1, shaders are converted and alpha is written every frame, for
            // meshes through the main color and for particles through the tint color.
            if (MeshMaterialControllers != null)
            {
                for (int i = 0; i < MeshMaterialControllers.Length; i++)
                {
                    // Keeps the renderer's current shader when the transparent shader was not
                    // found.
                    MeshMaterialControllers[i].ConvertAndSetAlpha(
                        (shader) => { return TransparentShader ? TransparentShader : shader; },
                        alpha,
                        AvabelShaders.mainColorId
                    );
                }
            }
            if (ParticleMaterialControllers != null)
            {
                for (int i = 0; i < ParticleMaterialControllers.Length; i++)
                {
                    // Particle shaders get a variant chosen by name; a name that matches no
                    // pattern keeps its shader but still gets the alpha write.
                    ParticleMaterialControllers[i].ConvertAndSetAlpha(
                        (shader) => { Shader altShader = GetMobEffectTransParentShader(shader.name); return altShader ? altShader : shader; },
                        alpha,
                        AvabelShaders.tintColorId
                    );
                }
            }
            // Passes the cache field rather than the property, so no shader lookup happens here.
            UpdateAlphaTask(m_alpha, transparentShaderCache);
            isTransparent = true;
        }
        else if (isTransparent && isUseMobDeadTransparentEffect)
        {
            // Runs when alpha is back at 1 after being transparent: every controller restores its
            // shader, and the flag is cleared so later opaque frames skip this branch.
            if (MeshMaterialControllers != null)
            {
                for (int i = 0; i < MeshMaterialControllers.Length; i++)
                {
                    MeshMaterialControllers[i].Reset();
                }
            }
            if (ParticleMaterialControllers != null)
            {
                for (int i = 0; i < ParticleMaterialControllers.Length; i++)
                {
                    ParticleMaterialControllers[i].Reset();
                }
            }
            UpdateAlphaTask(m_alpha, transparentShaderCache);
            isTransparent = false;
        }
    }

    /// <summary>
    /// 透明度の設定
    /// </summary>
    public void SetAlpha(float alpha)
    {
        // Only stores the value; it takes effect in the next LateUpdate, multiplied by the
        // distance fade.
        m_alpha = alpha;
    }

    //振動のセット	
    public void SetShake(float time, float vamp, float vinterval, float hamp, float hinterval)
    {
        // Forwarded only when a controller is set; otherwise the call does nothing.
        if (fldPlCtrl != null)
        {
            fldPlCtrl.SetShake(time, vamp, vinterval, hamp, hinterval);
        }
    }

    //ヒットストップのセット	
    public void OccurHitStop(float time)
    {
        fldPlCtrl.OccurHitStop(time);
    }

    #region エフェクト(パーティクル)のShader関連

    /// <summary>
    /// Mobやステージに仕様されているパーティクルの透過に対応したシェーダーを返します。
    /// 
    /// 取得条件はシェーダー名が「影響を受けるシェーダー名（正規表現）」にマッチした場合です。
    /// </summary>
    /// <param name="shaderName">置き換えたいShaderの名前</param>
    /// <returns>「影響を受けるシェーダー名（正規表現）」にマッチした場合、透過対応のシェーダー。それ以外の場合
    /// はnullを返します。</returns>
    private static Shader GetMobEffectTransParentShader(string shaderName)
    {
        // Patterns are tested in order, so a name that contains both Additive and Multiply maps to
        // the additive variant; the leading .* lets the word appear anywhere, so a shader named
        // Particles/Additive maps to slot 0.
        if (Regex.IsMatch(shaderName, ".*Additive.*$"))
        {
            return TransparentParticleShader[0];
        }
        else if (Regex.IsMatch(shaderName, ".*Multiply.*$"))
        {
            return TransparentParticleShader[1];
        }
        else if (Regex.IsMatch(shaderName, ".*Alpha_Blended.*$"))
        {
            return TransparentParticleShader[2];
        }
        return null;
    }
    #endregion // エフェクト(パーティクル)のShader関連
}
