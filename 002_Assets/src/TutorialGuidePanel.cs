/*
 * Text panel with a label and an optional self-destruct timer. The timer accumulates frame time
 * while the component is enabled and destroys the object once the limit set by AutoDelete is
 * reached.
 */
using UnityEngine;

public class TutorialGuidePanel : MonoBehaviour
{
    [SerializeField]
    UISlicedSprite m_ArrowSprite;
    [SerializeField]
    UILabel m_Text;
    float currentTime;
    float deleteTime;
    const float CHANGE_TIME = 0.5f;

    public void SetText(string _str)
    {
        m_Text.text = _str;
    }

    /// <summary>
    /// A value of 0 or less keeps the panel alive.
    /// </summary>
    public void AutoDelete(float _time)
    {
        this.deleteTime = _time;
    }


    private void Update()
    {
        if (this.deleteTime > 0f && this.enabled)
        {
            currentTime += Time.deltaTime;
            if (currentTime >= deleteTime)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
