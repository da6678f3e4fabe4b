/*
 * Shows a label from the room manager's text table, and on submit ticks the password checkbox when
 * input is non-empty.
 */
using UnityEngine;

public class PvRoomCreatePassWord : MonoBehaviour {
    
    /** 入力されたパスワード */
    public UIInput m_PasswordInput;

    //ルームパス有無チェック
    public UICheckbox m_PasswordCheck;

    [SerializeField]
    UILabel m_PassLabel;

    void Start() {
        m_PassLabel.text = PvRoomWindowManager.inst.m_TextDict[33];
    }

    void OnSubmit() {

        // Any non-empty text, even spaces, counts as a password.
        if (m_PasswordInput.text != string.Empty) {
            //入力があれば
            m_PasswordCheck.isChecked = true;
        } else {
            //空なら
            m_PasswordCheck.isChecked = false;
        }

    }
}
