using UnityEngine;

// ON/OFFを切り替える設定ボタン
public class PvRoomCreateFlagSwitch : MonoBehaviour {

    //項目名
    [SerializeField]
    UILabel m_NameLabel;

    //ON/OFFの表示
    [SerializeField]
    UILabel m_SwitchLabel;

    //ボタンの背景とコライダー
    [SerializeField]
    GameObject m_ButtonBackObj;
    [SerializeField]
    Collider m_ButtonCollider;

    private string m_LabelOn = string.Empty;
    private string m_LabelOff = string.Empty;
    private bool m_IsInputEnable = true;

    //現在の状態
    private bool m_Enable;
    public bool Enable {
        get {
            return m_Enable;
        }
    }

    public void Setting(string name, string label_on, string label_off, bool default_flag) {
        m_NameLabel.text = name;
        m_LabelOn = label_on;
        m_LabelOff = label_off;
        m_Enable = default_flag;
        UpdateLabel();
    }

    void OnClick() {
        if (!m_IsInputEnable) {
            return;
        }
        m_Enable = !m_Enable;
        UpdateLabel();
    }

    private void UpdateLabel() {
        m_SwitchLabel.text = m_Enable ? m_LabelOn : m_LabelOff;
    }

    public void DisableInputUI() {
        m_IsInputEnable = false;
        if (m_ButtonBackObj != null) {
            m_ButtonBackObj.SetActive(false);
        }
        if (m_ButtonCollider != null) {
            m_ButtonCollider.enabled = false;
        }
    }
}
