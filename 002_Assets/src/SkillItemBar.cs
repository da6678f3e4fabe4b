/*
 * Shows one skill as a row: its name, level, icon, learn-cost labels, shortcut mark, selection
 * highlight and a timed glow effect. Assigning Element redraws the row through SetLabel. While a
 * boost is active, passive-buff rows get a glow whose timer Update counts down, destroying the
 * glow when it reaches zero. SetNextSkillInfo, SetSpLabelText and DesableJexpLabel then override
 * the cost labels, so they should run after Element is assigned.
 */
using UnityEngine;

public class SkillItemBar : MonoBehaviour
{
    [SerializeField] private UILabel m_SkillNameLabel = null;
    [SerializeField] private UISprite m_SkillTexture = null;
    [SerializeField] private UILabel m_ShortcutMark = null;
    [SerializeField] private UISlicedSprite m_Background = null;
    [SerializeField] private UILabel m_LevelUpTextLabel = null;
    [SerializeField] private UILabel m_LevelUpNeedJexplabel = null;
    /// <summary>
    /// Glow effect for passive-buff skills. It is reused by EffectCreate and destroyed by Update or
    /// DeleteBoostEffect.
    /// </summary>
    private GameObject m_BuffEffectObj = null;
    private float m_BuffRemainingTime = 0f;
    /// <summary>
    /// Color markup prefix put in front of label text to gray out entries the player cannot learn
    /// yet.
    /// </summary>
    private string GRAY_TEXT_COLOR = "[808080]";

    private SkillItemElement m_Element = null;
    public SkillItemElement Element
    {
        get
        {
            return m_Element;
        }
        set
        {
            m_Element = value;
            SetLabel();
        }
    }

    private bool m_IsMaster = false;
    public bool IsMaster
    {
        get
        {
            return m_IsMaster;
        }
        set
        {
            m_IsMaster = value;
        }
    }

    /// <summary>
    /// Only false does anything: it reloads the icon through SetSkillSpriteAtlasMono. True leaves
    /// the icon unchanged.
    /// </summary>
    public bool IsTreeLearn
    {
        set
        {
            if (m_Element != null)
            {
                if (value == false)
                {
                    AtlasResources.inst.SetSkillSpriteAtlasMono(m_SkillTexture, m_Element.icon_texture_name);
                }
            }
        }
    }

    /// <summary>
    /// Nothing ticks until an element with a positive skill_item_no is set. Once the timer runs out
    /// the glow is destroyed immediately, and the reference then compares equal to null, so later
    /// frames skip it.
    /// </summary>
    private void Update()
    {
        if ((m_Element == null) || (Element.skill_item_no <= 0))
        {
            return;
        }
        if (m_BuffRemainingTime > 0f)
        {
            m_BuffRemainingTime -= Time.deltaTime;
        }
        else if (m_BuffEffectObj != null)
        {
            DestroyImmediate(m_BuffEffectObj);
        }
    }

    /// <summary>
    /// Unique and default skills keep the bare name. Other skills get "Lv" plus the level appended,
    /// e.g. level 3 adds "Lv3".
    /// </summary>
    public void SetLabel()
    {
        if (m_Element == null)
        {
            return;
        }
        m_SkillNameLabel.text = m_Element.japanese_name;
        if (m_Element.IsDefaultSKill == true)
        {
            m_LevelUpNeedJexplabel.enabled = false;
            m_LevelUpTextLabel.enabled = false;
        }
        else
        {
            m_LevelUpNeedJexplabel.enabled = (m_Element.unique_flg == false);
            m_LevelUpTextLabel.enabled = (m_Element.unique_flg == false);
            if (m_Element.unique_flg == false)
            {
                m_SkillNameLabel.text += "Lv" + m_Element.skill_level.ToString();
            }
        }

        AtlasResources.inst.SetSkillSpriteAtlas(m_SkillTexture, m_Element.icon_texture_name);

        // バースト切れチェック
        var isBoost = PlayerController.inst.isSkillBoost;
        // A passive buff during a boost restarts the timer from the boost's remaining time and
        // shows the glow. In every other case an existing glow is only hidden, not destroyed.
        if (m_Element.trigger == (int)SkillItemElement.SkillTrigger.PassiveBuff && isBoost)
        {
            m_BuffRemainingTime = PlayerController.inst.GetBoostLimitTime();
            EffectCreate();
        }
        else if (m_BuffEffectObj != null && m_BuffEffectObj.activeSelf)
        {
            m_BuffEffectObj.SetActive(false);
        }
    }

    public void SetEquipMark(bool in_enable)
    {
        if (m_ShortcutMark == null)
        {
            return;
        }

        m_ShortcutMark.enabled = in_enable;
        // Hiding the mark stops here. Only the enabled case sets the "S" text and its colors.
        if (in_enable == false)
        {
            return;
        }

        m_ShortcutMark.text = "S";
        m_ShortcutMark.color = new Color32(0, 200, 255, 255);
        m_ShortcutMark.effectColor = new Color32(0, 0, 255, 255);
    }

    private void EffectCreate()
    {
        // The effect object is fetched once and reused across SetLabel calls. It is re-parented
        // and placed over the icon each time.
        if (m_BuffEffectObj == null)
        {
            m_BuffEffectObj = EffectManager.GetBurstLightObject(7, m_SkillTexture.transform.localScale.x);
        }
        if (m_BuffEffectObj != null)
        {
            m_BuffEffectObj.SetActive(true);
            m_BuffEffectObj.transform.parent = this.transform;
            m_BuffEffectObj.transform.localPosition = m_SkillTexture.transform.localPosition;
            m_BuffEffectObj.layer = AvabelLayerMask.inst.UI_EFFECT;
            // Only the root and its direct children are moved to the UI effect layer. Deeper
            // descendants keep their own layer.
            for (int i = 0; i < m_BuffEffectObj.transform.childCount; ++i)
            {
                m_BuffEffectObj.transform.GetChild(i).gameObject.layer = AvabelLayerMask.inst.UI_EFFECT;
            }
        }
    }
    /// <summary>JexpのUI表示設定</summary>
    public void SetSpLabelText(string text)
    {
        if (string.IsNullOrEmpty(text) == false)
        {
            m_LevelUpTextLabel.enabled = true;
            m_LevelUpTextLabel.text = text;

        }
        else
        {
            m_LevelUpTextLabel.enabled = false;
        }
    }

    /// <summary>
    /// Selection swaps both the frame sprite and its tint. The unselected state restores opaque
    /// white.
    /// </summary>
    public void ChangeColor(bool isSelect)
    {
        if (isSelect == true)
        {
            m_Background.spriteName = "windowFrameWhite";
            m_Background.color = new Color32(84, 255, 0, 80);
        }
        else
        {
            m_Background.spriteName = "windowFrameBlack";
            m_Background.color = new Color32(255, 255, 255, 255);
        }
    }

    /// <summary>
    /// m_Element is read without a null check, so Element must be assigned first. With no next
    /// skill, tree mode shows only a "learned" text. Otherwise the row shows this element's cost,
    /// grayed when the player level is below limitLv or Jexp is short, e.g. cost 50 with 30 owned.
    /// </summary>
    public void SetNextSkillInfo(System.Collections.Generic.List<SkillItemElement> nextSkill, bool isTreeLearn, int possessionJExp, bool IsPreconditionSkill, short playerLv)
    {
        if ((m_Element.unique_flg == true && isTreeLearn == true) || m_Element.IsDefaultSKill == true)
        {
            m_LevelUpNeedJexplabel.enabled = false;
            m_LevelUpTextLabel.enabled = false;
        }
        else if (nextSkill == null)
        {
            m_LevelUpNeedJexplabel.enabled = false;
            m_LevelUpTextLabel.enabled = true;
            if (isTreeLearn == true)
            {
                m_LevelUpTextLabel.enabled = true;
                m_LevelUpTextLabel.text = StringTable.GetStringTable(StringTable.TableData.SkillLearned);
            }
            else
            {
                m_LevelUpTextLabel.enabled = true;
                m_LevelUpNeedJexplabel.enabled = true;
                var color = m_Element.limitLv > playerLv || possessionJExp < m_Element.costPoint ? GRAY_TEXT_COLOR : string.Empty;
                m_LevelUpTextLabel.text = color + StringTable.GetStringTable(StringTable.TableData.LearnJexp) + ":";
                m_LevelUpNeedJexplabel.text = color + $"{m_Element.costPoint}Jexp";
            }
        }
        else
        {
            m_LevelUpNeedJexplabel.enabled = true;
            m_LevelUpTextLabel.enabled = true;
            if (isTreeLearn == false)
            {
                // Outside tree mode an unmet precondition also grays the row. The name label is
                // rewritten with the same prefix.
                var color = m_Element.limitLv > playerLv || possessionJExp < m_Element.costPoint || !IsPreconditionSkill ? GRAY_TEXT_COLOR : string.Empty;
                m_LevelUpNeedJexplabel.text = color + $"{m_Element.costPoint}Jexp";
                m_LevelUpTextLabel.text = color + StringTable.GetStringTable(StringTable.TableData.LearnJexp) + ":";
                m_SkillNameLabel.text = color + m_Element.japanese_name;
            }
            else
            {
                // Takes the lowest cost among the next skills. For costs 40, 25, 60 the value goes
                // MaxValue→40→25 and stays 25. An empty list leaves int.MaxValue.
                int need_jexp = int.MaxValue;
                for (int i = 0; i < nextSkill.Count; i++)
                {
                    if (need_jexp < nextSkill[i].costPoint)
                    {
                        continue;
                    }
                    need_jexp = nextSkill[i].costPoint;
                }
                var color = m_Element.limitLv > playerLv || need_jexp > possessionJExp ? GRAY_TEXT_COLOR : string.Empty;
                m_LevelUpNeedJexplabel.text = color + $"{need_jexp}Jexp";
                m_LevelUpTextLabel.text = color + StringTable.GetStringTable(StringTable.TableData.SkillLearnJexp) + ":";
            }
        }
    }

    public void DesableJexpLabel()
    {
        m_LevelUpNeedJexplabel.enabled = false;
        m_LevelUpTextLabel.enabled = false;
    }

    public void DeleteBoostEffect()
    {
        // Unity's bool conversion also treats an already destroyed object as missing.
        if (!m_BuffEffectObj)
        {
            return;
        }

        m_BuffRemainingTime = 0f;
        GameObject.Destroy(m_BuffEffectObj);
    }
}
