using UnityEngine;

/// <summary>
/// Bar Control
/// </summary>
public class WvWForceBarPanel : MonoBehaviour
{
    // serialized field
    [SerializeField]
    private UILabel m_ForceNameLabel;       // forece name

    [SerializeField] 
    private UILabel m_PointLabel;           // Point

    [SerializeField]
    private UISprite m_RedBar;              // Points of enemy

    [SerializeField] 
    private UISprite m_BlueBar;             // Points of enemy

    [SerializeField]
    private UISprite m_GreenBar;            // Points of enemy

    // parameter
    private float m_BarSizeX;               // Bar max of the size

	
    //-----------------------
    // accessor
    //-----------------------
    // force name
    public string ForceNameText
    {
        get
        {
            return m_ForceNameLabel.text;
        }
        set
        {
            m_ForceNameLabel.text = value;
        }
    }

    // Player Point text
    public string PointText
    {
        get
        {
            return m_PointLabel.text;
        }
        set
        {
            m_PointLabel.text = value;
        }
    }

    // Red Sprite
    protected UISprite RedBar
    {
        get { return m_RedBar; }
    }

    // Blue Sprite
    protected UISprite Bluebar
    {
        get { return m_BlueBar; }
    }

    // Green Sprite
    protected UISprite GreenBar
    {
        get { return m_GreenBar; }
    }

    // Bar size
    protected float BarSizeX
    {
        get { return m_BarSizeX; }
        set { m_BarSizeX = value; }
    }
	
    //----------------------
    // function
    //----------------------
    // Initialize
    public virtual void Init()
    {
        ForceNameText = "■";
        SetPoint(0);

        m_BarSizeX = m_RedBar.transform.localScale.x * 3.0f;
    }

    // Player point
    public void SetPoint(int point)
    {
        PointText = string.Format(StringTable.GetStringTable(StringTable.TableData.WvW_ParticipationPoint), point.ToString());
    }

    // The point of force setting
    public void SetForcePoint(int redPoint, int bluePoint, int greenPoint)
    {
        float allPoint = redPoint + bluePoint + greenPoint;

        if (allPoint != 0)
        {
            SetForce((float)(redPoint / allPoint), (float)(bluePoint / allPoint), (float)(greenPoint / allPoint));
        }
        else
        {
            SetForce(0.0f, 0.0f, 0.0f);
        }
    }

    // Setting of Bar
    public virtual void SetForce(float redPar, float bluePar, float greenPar)
    {
        // current local scale
        Vector3 redScale = m_RedBar.transform.localScale;
        Vector3 blueScale = m_BlueBar.transform.localScale;
        Vector3 greenScale = m_GreenBar.transform.localScale;

        // calculate local scale
        redScale.x = m_BarSizeX * redPar;
        blueScale.x = m_BarSizeX * bluePar;
        greenScale.x = m_BarSizeX * greenPar;

        // show minimum
        redScale.x = (redScale.x == 0) ? 1.0f : redScale.x;
        blueScale.x = (blueScale.x == 0) ? 1.0f : blueScale.x;
        greenScale.x = (greenScale.x == 0) ? 1.0f : greenScale.x;

        // set local scale
        m_RedBar.transform.localScale = redScale;
        m_BlueBar.transform.localScale = blueScale;
        m_GreenBar.transform.localScale = greenScale;

        // current local position
        Vector3 redPos = m_RedBar.transform.localPosition;
        Vector3 bluePos = m_BlueBar.transform.localPosition;
        Vector3 greenPos = m_GreenBar.transform.localPosition;

        // calculate local position
        redPos.x = -(m_BarSizeX * 0.5f);
        bluePos.x = redPos.x + redScale.x;
        greenPos.x = bluePos.x + blueScale.x;

        // set local position
        m_RedBar.transform.localPosition = redPos;
        m_BlueBar.transform.localPosition = bluePos;
        m_GreenBar.transform.localPosition = greenPos;
    }
}
