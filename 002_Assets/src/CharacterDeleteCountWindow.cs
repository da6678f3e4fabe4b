/*
 * Counts down from m_CountMax seconds each frame and shows the remaining fraction on a slider and
 * the whole seconds on a label. When it reaches zero it sets m_isCountZERO and hides the panel,
 * while the Stop button and the back key hide it with the flag still false. The flag therefore
 * tells a finished countdown apart from a cancelled one.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterDeleteCountWindow : UiPanelControl
{
    [SerializeField]
    private UILabel m_TitleLabel;
    [SerializeField]
    private UILabel m_CancelButtonLabel;
    [SerializeField]
    private float m_CountMax;
    [SerializeField]
    private GameObject m_ProgressBar;
    [SerializeField]
    private GameObject m_CountLabel;

    [HideInInspector]
    public bool m_isCountZERO;
    private float m_Count;

    protected override void Awake()
    {
        base.Awake();

        m_isCountZERO = false;
        // Reset only in Awake, which Unity runs once per object, so re-enabling the panel resumes
        // from the remaining time.
        m_Count = m_CountMax;


        var uiObjList = new List<GameObject>();
        uiObjList.Add(m_CancelButtonLabel.transform.parent.gameObject); // 停止ボタン
        UIFocusableComponent.CreateAndSetFocus(uiObjList.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "StopButton":
                gameObject.SetActive(false);
                break;
        }


    }
    public override void OnBackKey()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        m_Count -= Time.deltaTime;

        // Falls from 1 towards 0 as time runs out.
        m_ProgressBar.GetComponent<UISlider>().sliderValue = m_Count / m_CountMax;

        if(m_Count <= 0.0f)
        {
            m_isCountZERO = true;
            gameObject.SetActive(false);
        }

        // Rounds down, so 2.7 seconds left shows as "2".
        string sTextLabel = Mathf.FloorToInt(m_Count).ToString();
        m_CountLabel.GetComponent<UILabel>().text = sTextLabel;
    }

    void OnGUI()
    {
        if (GameSystemBase.DevelopFlag)
        {
            if (GUI.Button(new Rect(Screen.width / 2, Screen.height / 2, 100, 50), "即削除"))
            {
                // A development-only button that makes the next Update finish the countdown.
                m_Count = 0.0f;
            }
        }
    }

    public void SetText(string inTitleLabel, string inCancelButtonLabel)
    {
        m_TitleLabel.text = inTitleLabel;
        m_CancelButtonLabel.text = inCancelButtonLabel;
    }
}
