/*
 * Holds the labels and background of one ranking row and switches how it looks. SetMyColor and
 * SetNormalColor tint all five labels green or white and record which one was applied in
 * IsMyColor. NotUserMode resets the row to white and fills placeholder text for an empty row.
 * ChangeColor swaps the background sprite and tint between the selected and unselected state.
 * Callers fill the label texts through the exposed label properties.
 */
using UnityEngine;

public class TechBattleRankingBar : MonoBehaviour
  {
    [SerializeField]
    private UILabel m_RankLabel;
    [SerializeField]
    private UILabel m_NameLabel;
    [SerializeField]
    private UILabel m_LevelLabel;
    [SerializeField]
    private UILabel m_TimeLabel;
    [SerializeField]
    private UILabel m_LevelTextLabel;
    [SerializeField]
    private UISprite m_Background;
    /// <summary>
    /// Set by callers through Index; NotUserMode sets it to -1 to mark a row with no user.
    /// </summary>
    private int m_Index;
    private bool m_IsMyColor;

    public int Index
    {
      get
      {
        return this.m_Index;
      }
      set
      {
        this.m_Index = value;
      }
    }

    public bool IsMyColor
    {
      get
      {
        return this.m_IsMyColor;
      }
    }

    public UILabel RankLabel
    {
      get
      {
        return this.m_RankLabel;
      }
    }

    public UILabel NameLabel
    {
      get
      {
        return this.m_NameLabel;
      }
    }

    public UILabel LevelLabel
    {
      get
      {
        return this.m_LevelLabel;
      }
    }

    public UILabel TimeLabel
    {
      get
      {
        return this.m_TimeLabel;
      }
    }

    public UILabel LevelTextLabel
    {
      get
      {
        return this.m_LevelTextLabel;
      }
    }

    public void SetMyColor()
    {
      Color32 color32 = new Color32(0, byte.MaxValue, 0, byte.MaxValue);
      this.m_RankLabel.color = (Color) color32;
      this.m_NameLabel.color = (Color) color32;
      this.m_LevelLabel.color = (Color) color32;
      this.m_TimeLabel.color = (Color) color32;
      this.m_LevelTextLabel.color = (Color) color32;
      // Shows the level caption again in case NotUserMode hid it, so a reused row shows it.
      this.m_LevelTextLabel.enabled = true;
      this.m_IsMyColor = true;
    }

    public void SetNormalColor()
    {
      this.m_RankLabel.color = Color.white;
      this.m_NameLabel.color = Color.white;
      this.m_LevelLabel.color = Color.white;
      this.m_TimeLabel.color = Color.white;
      this.m_LevelTextLabel.color = Color.white;
      this.m_LevelTextLabel.enabled = true;
      this.m_IsMyColor = false;
    }

    public void NotUserMode()
    {
      this.SetNormalColor();
      this.m_Index = -1;
      this.m_RankLabel.text = "-";
      this.m_NameLabel.text = string.Empty;
      this.m_LevelLabel.text = string.Empty;
      this.m_TimeLabel.text = "--:--:--";
      // The level caption is hidden last, after SetNormalColor has enabled it.
      this.m_LevelTextLabel.enabled = false;
    }

    public void ChangeColor(bool isSelect)
    {
      if (isSelect)
      {
        this.m_Background.spriteName = "windowFrameWhite";
        // Selected rows use a white frame tinted green at low alpha (80 of 255); unselected rows
        // use a black frame with an untinted white color.
        this.m_Background.color = (Color) new Color32(84, byte.MaxValue, 0, 80);
      }
      else
      {
        this.m_Background.spriteName = "windowFrameBlack";
        this.m_Background.color = (Color) new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
      }
    }
  }
