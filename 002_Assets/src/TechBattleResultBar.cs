/*
 * Displays one result row by copying rank, name and result strings into three inspector-assigned
 * UILabel components.
 */
using UnityEngine;

public class TechBattleResultBar : MonoBehaviour
  {
    [SerializeField]
    private UILabel m_RankLabel;
    [SerializeField]
    private UILabel m_NameLabel;
    [SerializeField]
    private UILabel m_ResultLabel;

    /// <summary>
    /// Each label field must be assigned in the inspector, or setting its text throws.
    /// </summary>
    public void SetInfo(string _rank, string _name, string _result)
    {
      this.m_RankLabel.text = _rank;
      this.m_NameLabel.text = _name;
      this.m_ResultLabel.text = _result;
    }
  }
