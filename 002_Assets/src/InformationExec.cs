/*
 * Shows a platform information window on the title screen and reports back through a bool callback
 * when it closes. Create builds the panel and stores the callback. Awake fills the fixed labels,
 * and Start fills the body text and decides whether the background's collider is needed. The close
 * button and the back key both end in Delete, which reports and destroys the panel.
 */
using UnityEngine;


public class InformationExec : UiPanelControl
{
    [SerializeField] private UILabel TitleLabel;
    [SerializeField] private UILabel CloseLabel;
    [SerializeField] private UILabel m_InfoText;
    [SerializeField] private UISlicedSprite Background;

    System.Action<bool> result;

    /// <summary>
    /// Loads the window prefab under the 2D UI root and keeps res, which Delete calls as the panel
    /// closes.
    /// </summary>
    public static InformationExec Create(System.Action<bool> res)
    {
        InformationExec ret = CommonApi.CreateUi(
                    "UI Root (2D)", "ui/TitleWindow/InformationWindow").GetComponent<InformationExec>();
        ret.result = res;
        return ret;
    }

    protected override void Awake()
    {
        base.Awake();

        TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.INFORMATION_TITLE);
        CloseLabel.text = StringTable.GetStringTable(StringTable.TableData.INFORMATION_CLOSE);
    }

    void Start()
    {
        m_InfoText.text = AvabelSetting.Instance.InfomationOnPlatform;

        // The collider is on only when the scaled text is taller than the background less a
        // 10-unit margin; e.g. text 300 high in a 320 background gives 300 <= 310, so it stays
        // off.
        if( m_InfoText.relativeSize.y * m_InfoText.transform.localScale.y <= Background.transform.localScale.y-10 )
        {
            Background.GetComponent<Collider>().enabled = false;
        }
        else
        {
            Background.GetComponent<Collider>().enabled = true;
        }
    }

    void Delete()
    {
        // Only the first close after titleFirstPassFlag is set reports true; clearing the flag
        // makes later closes report false.
        if (NetManager.inst.titleFirstPassFlag)
        {
            NetManager.inst.titleFirstPassFlag = false;
            result(true);
        }
        else
        {
            result(false);
        }
        // The callback runs before the object is destroyed, so it still sees this panel alive.
        DestroyImmediate(gameObject);
    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "CloseButton":
                Delete();
                break;
            default:
                break;
        }
    }

    public override void OnBackKey()
    {
        Delete();
    }
}
