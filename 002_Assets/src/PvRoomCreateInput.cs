using UnityEngine;

public class PvRoomCreateInput : MonoBehaviour {

    /** 入力エリア */
    public UIInput LabelInput;

    //タイトルラベル
    [SerializeField]
    UILabel m_TitleLabel;

    public string TitleLabel {
        get {
            return m_TitleLabel.text;
        }
        set {
            m_TitleLabel.text = value;
        }
    }
}
