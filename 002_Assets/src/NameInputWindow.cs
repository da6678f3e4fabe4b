/*
 * A name-entry dialog made by Create from a prefab. Callers set the labels with SetText and a
 * callback with OnPushButtonFunc. OK and Cancel pass m_okResultValue or its negation, together
 * with the current text, to the callback and then hide the dialog, while the back key always
 * passes false. Start limits the length from the constants table, and submitting the text strips
 * invalid characters, blanks and symbols.
 */
using UnityEngine;

public class NameInputWindow : UiPanelControl {
    [SerializeField]
    private UIInput m_nameInput;
    [SerializeField]
    private UILabel m_titleLabel;
    [SerializeField]
    private UILabel m_messageLabel;
    [SerializeField]
    private UILabel m_okButton;
    [SerializeField]
    private UILabel m_cancelButton;
    /// <summary>
    /// The collider that SetModal stretches.
    /// </summary>
    [SerializeField]
    private BoxCollider m_modul;

    private UIFocusableComponent m_focus;

    /// <summary>
    /// Used when the constants table has no MAX_PLAYER_NAME_CHAR entry.
    /// </summary>
    private const int defaultMxCharName = 14;
    public string InputName { get { return m_nameInput.text; } }

    public string DefaultText { set { m_nameInput.defaultText = value; } }
    public System.Action<bool, string> OnPushButtonFunc { set { m_onPushButton = value; } }

    /// <summary>
    /// Starts as a no-op, so a click before any callback is set does not throw.
    /// </summary>
    private System.Action<bool, string> m_onPushButton = (arg1, arg2) => { };
    // OKボタンを押した時ダイアログを消す処理を実現するのに、実利用箇所がOK、キャンセルの意巻を逆転させして使っている
    // ので、「OKボタン押した時はOKの意味」となるようにフィール持って対応。
    private bool m_okResultValue = true;

    public static NameInputWindow Create(bool defaultOkValue = true)
    {
        GameObject go = CommonApiBase.CreateUi("UI Root (2D)", "ui/CharacterCreateWindow/NameInputWindow");
        NameInputWindow w = go.GetComponent<NameInputWindow>();
        // Set after the prefab is instantiated. With Create(false), OK passes false and Cancel
        // passes true.
        w.m_okResultValue = defaultOkValue;
        return w;
    }

    protected override void Awake()
    {
        base.Awake();
    }

    private void Start()
    {
        ConstElement ce = GlobalResources.instance.constData.Find(GameConstants.MAX_PLAYER_NAME_CHAR);
        if (ce != null)
        {
            // Reads the first value of the entry, and int.Parse throws if that value is not an
            // integer.
            m_nameInput.maxChars = int.Parse(ce.value[0]);
        }
        else
        {
            m_nameInput.maxChars = defaultMxCharName;
        }
        UpdateFocusObjects();
    }

    public void SetText(string titleLabel, string msgLabel, string okLabel, string cancelLabel)
    {
        m_titleLabel.text = titleLabel;
        m_messageLabel.text = msgLabel;
        m_okButton.text = okLabel;
        m_cancelButton.text = cancelLabel;
        // Every SetText call clears the text already typed.
        m_nameInput.text = string.Empty;
    }

    public void SetActive(bool enable)
    {
        gameObject.SetActive(enable);
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
        case "OKButton":
            m_onPushButton(m_okResultValue, m_nameInput.text);
            gameObject.SetActive(false);
            break;
        case "CancelButton":
            m_onPushButton(!m_okResultValue, m_nameInput.text);
            gameObject.SetActive(false);
            break;
        }
    }

    public override void OnBackKey()
    {
        // Always passes false, whatever m_okResultValue is.
        m_onPushButton(false, m_nameInput.text);
        gameObject.SetActive(false);
    }

    private void OnSubmit()
    {
        string setText = string.Empty;

        // Invalid characters are replaced first, then CheckName removes blanks and symbols. An
        // empty result also clears the label.
        setText = CommonUtilBase.ReplaceInvalidChars(m_nameInput.text);
        setText = CheckName(setText);

        m_nameInput.text = setText; // 強制上書きを行わないと表示されない

        if (setText.Length == 0)
        {
            m_nameInput.label.text = string.Empty;
            m_nameInput.text = string.Empty;
        }

    }

    private string CheckName(string inName)
    {
        string checkName = inName;
        string editName = string.Empty;

        for (int i = 0; i < checkName.Length; i++)
        {
            // Drops every character at or below space, which covers control characters, plus the
            // listed values and both halves of surrogate pairs. For example, "A b\tC" becomes
            // "AbC" before symbols are stripped.
            if (checkName[i] == ' '
                || checkName[i] == (char)12288 // 全角スペース
                || checkName[i] <= ' '
                || checkName[i] == (char)65533
                || char.IsSurrogate(checkName[i]))
            {
                // Do Nothing
            }
            else
            {
                editName += checkName[i];
            }
        }

        editName = NGUITools.StripSymbols(editName, string.Empty);
        editName = UGUI.UIUtil.StripSymbols(editName, string.Empty);

        return editName;
    }


    public void SetModal()
    {
        // チュートリアル用
        // 強制全画面反応を実現するための
        m_modul.size = new Vector3(GameSystemBase.UIRootWidth / m_modul.gameObject.transform.localScale.x * 1.5f,
                                     GameSystemBase.UIRootHeight / m_modul.gameObject.transform.localScale.y * 1.5f, 1.0f);

        Vector3 position = this.gameObject.transform.position;
        // The z offset is multiplied by the world scale.
        position.z = -580f * this.gameObject.transform.lossyScale.z;
        this.gameObject.transform.position = position;
    }

    private void UpdateFocusObjects()
    {
        var objList = new GameObject[]{
            m_nameInput.gameObject
            , m_okButton.transform.parent.gameObject
            , m_cancelButton.transform.parent.gameObject
        };
        if (m_focus != null)
        {
            // Destroys any earlier focus group first, so only one is active for this dialog.
            DestroyImmediate(m_focus.gameObject);
        }
        m_focus = UIFocusableComponent.CreateAndSetFocus(objList, UIFocusableComponent.OperationMode.Cursor, gameObject);
    }
}
