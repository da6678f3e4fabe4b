/*
 * Controller on the finger prefab. It exposes setters that overwrite duration, range and style on
 * its serialized tweeners and enable them, with Loop as the default style. Update counts down an
 * optional lifetime and destroys the object when it expires. OnDestroy then invokes the stored end
 * action.
 */
using UnityEngine;
using System;

public class TutorialGuideFinger : MonoBehaviour
{
    [SerializeField]
    public UISprite uiSprite;
    [SerializeField]
    public TweenAlpha uiAlpha;
    [SerializeField]
    public TweenScale uiScale;
    [SerializeField]
    public TweenRotation uiRotation;
    [SerializeField]
    public TweenPosition uiPosition;

    float currentTime;
    float deleteTime;

    Action m_EndAction;

    /// <summary>
    /// Negates the current x scale, so two calls with true restore the original. The two-argument
    /// Vector3 also resets z to 0.
    /// </summary>
    public void ReverseSprite(bool horizontal)
    {
        uiSprite.transform.localScale = new Vector3(horizontal ? uiSprite.transform.localScale.x * -1 : uiSprite.transform.localScale.x, uiSprite.transform.localScale.y);
    }


    public void SetTweenAlpha(float _duration,float _from,float _to,UITweener.Style _style = UITweener.Style.Loop)
    {
        uiAlpha.duration = _duration;
        uiAlpha.from = _from;
        uiAlpha.to = _to;
        uiAlpha.style = _style;
        uiAlpha.enabled = true;
    }
    public void SetTweenScale(float _duration, Vector3 _from, Vector3 _to, UITweener.Style _style = UITweener.Style.Loop)
    {
        uiScale.duration = _duration;
        uiScale.from = _from;
        uiScale.to = _to;
        uiScale.style = _style;
        uiScale.enabled = true;
    }
    public void SetTweenRotation(float _duration, Vector3 _from, Vector3 _to, UITweener.Style _style = UITweener.Style.Loop)
    {
        uiRotation.duration = _duration;
        uiRotation.from = _from;
        uiRotation.to = _to;
        uiRotation.style = _style;
        uiRotation.enabled = true;
    }
    public void SetTweenPosition(float _duration, Vector3 _from, Vector3 _to, UITweener.Style _style  = UITweener.Style.Loop)
    {
        uiPosition.duration = _duration;
        uiPosition.from = _from;
        uiPosition.to = _to;
        uiPosition.style = _style;
        uiPosition.enabled = true;
    }
    public void SetEndAct(Action _act)
    {
        m_EndAction = _act;
    }
    /// <summary>
    /// Only stores the limit. currentTime is never reset, so calling this again extends the same
    /// countdown rather than restarting it.
    /// </summary>
    public void AutoDelete(float _time)
    {
        this.deleteTime = _time;
    }


    private void Update()
    {
        // Frame time is only added while the component is enabled, so disabling it pauses the
        // countdown.
        if (this.deleteTime > 0f && this.enabled)
        {
            currentTime += Time.deltaTime;
            if (currentTime >= deleteTime)
            {
                Destroy(this.gameObject);
            }
        }
    }

    /// <summary>
    /// This runs on any destruction, such as a parent being destroyed or a scene unload, not only
    /// when the countdown expires.
    /// </summary>
    private void OnDestroy()
    {
        if(m_EndAction != null)
        {
            m_EndAction();
        }
    }
}
