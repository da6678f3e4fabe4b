/*
 * Acts as one row in a scrolling job list. Assigning JobInfo shows the job's name in the inherited
 * label. SetQuestionBar masks the row with placeholder text and gray colors and marks it Hide.
 * Select and NonSelect swap only the background sprite and color. The JobState setter just stores
 * the value.
 */
using UnityEngine;

public class SecondJobChangeMenuBar : ScrollBarBase {
    [SerializeField]
    private UISprite m_BackSprite;
    [SerializeField]
    private UISprite m_reinIconSprite;

    private FeaturesElement m_JobInfo;
    public FeaturesElement JobInfo
    {
        get
        {
            return m_JobInfo;
        }
        set
        {
            m_JobInfo = value;
            // If value is null this line throws, but only after m_JobInfo has already been
            // replaced.
            NameLabel.text = value.name;
        }
    }

    private SecondJobState m_JobState;
    public SecondJobState JobState
    {
        get
        {
            return m_JobState;
        }
        set
        {
            m_JobState = value;
        }
    }

    public bool ReincarnationIconEnable {
        get
        {
            return m_reinIconSprite.gameObject.activeSelf;
        }
        set {
            // This sets the icon's own active flag, which activeSelf reads back even when a parent
            // object is inactive.
            m_reinIconSprite.gameObject.SetActive(value);
        }
    }

    public enum SecondJobState
    {
        Hide,
        Lock,
        Unlock,
        Master,
    }

    // Use this for initialization
    void Start () {
        GetPanelRange();
    }


    public void SetQuestionBar()
    {
        NameLabel.text = "???";
        m_BackSprite.color = Color.gray;
        // Select and NonSelect later reset the background color but never the label color, so the
        // gray label stays until changed elsewhere.
        m_NameLabel.color = Color.gray;
        m_JobState = SecondJobState.Hide;
    }

    public void Select()
    {
        m_BackSprite.color = SELECT_COLOR;
        m_BackSprite.spriteName = SELECT_SPRITE;
    }

    public void NonSelect()
    {
        m_BackSprite.color = NON_SELECT_COLOR;
        m_BackSprite.spriteName = NON_SELECT_SPRITE;
    }
}
