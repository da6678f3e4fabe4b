/*
 * Static factory for tutorial guide UI: a pulsing tap finger, a sliding finger and a text panel.
 * Each create call first makes sure a shared parent object exists under UIManager.AnchorCenter,
 * creating it lazily. It then instantiates the prefab under that parent or under a caller-given
 * one, configures its tweens and position, and arms auto-deletion when a positive time is given.
 * The visible setter toggles only the shared parent, so guides placed under a custom parent are
 * not affected by it.
 */
using UnityEngine;
using System;

public class TutorialGuideCreate : MonoBehaviour
{
    public enum Hand
    {
        LEFT = 0,
        RIGHT,
    }
    /// <summary>
    /// Write-only. Before any create call the parent is still null, so setting it does nothing.
    /// </summary>
    public static bool visible
    {
        set
        {
            if (m_goParentObject != null)
            {
                m_goParentObject.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Built on the first create call and shared by every guide that gets no explicit parent.
    /// </summary>
    static GameObject m_goParentObject = null;

    /// <summary>
    /// The alpha tween runs from 1 to 1, which keeps the finger opaque. The scale pulses over one
    /// looping second between the prefab scale times _scaleFrom and times _scaleTo. For example,
    /// with a prefab scale of (1,1,1) and factors 0.8 and 1.2, it swings between 0.8 and 1.2.
    /// </summary>
    public static GameObject CreateTapGuide(Vector3 _position,float _scaleFrom,float _scaleTo,float _deleteTime = 0f, Action _endAct = null,GameObject _parent  = null)
    {
        if (m_goParentObject == null)
        {
            m_goParentObject = new GameObject("TutorialParent");
            m_goParentObject.transform.parent = UIManager.AnchorCenter.transform;
            m_goParentObject.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        GameObject goObject = CommonApiBase.CreateUi(_parent == null ? m_goParentObject : _parent, "UI Root (2D)", "ui/Tutorial/TutorialGuideFinger");
        TutorialGuideFinger GuideScript = goObject.GetComponent<TutorialGuideFinger>();
        GuideScript.SetTweenAlpha(1f, 1f, 1f);
        GuideScript.transform.eulerAngles = new Vector3(0f, 0f, 20f);
        // The scale is read before the scale tween is configured, so both factors multiply the
        // prefab's own scale.
        Vector3 scale = GuideScript.transform.localScale;
        GuideScript.SetTweenScale(1f, scale * _scaleFrom, scale * _scaleTo);
        GuideScript.transform.localPosition = _position;
        GuideScript.SetEndAct(_endAct);
        // A zero or negative time leaves the guide in place until something else destroys it. The
        // end action still runs on that destruction.
        if(_deleteTime > 0f)
        {
            GuideScript.AutoDelete(_deleteTime);
        }
        return goObject;
    }

    public static GameObject CreateSlideGuide(Hand _hand,Vector3 _posFrom,Vector3 _posTo, float _deleteTime = 0f,Action _endAct = null, GameObject _parent = null)
    {
        if (m_goParentObject == null)
        {
            m_goParentObject = new GameObject("TutorialParent");
            m_goParentObject.transform.parent = UIManager.AnchorCenter.transform;
            m_goParentObject.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        GameObject goObject = CommonApiBase.CreateUi(_parent == null ? m_goParentObject : _parent, "UI Root (2D)", "ui/Tutorial/TutorialGuideFinger");
        TutorialGuideFinger GuideScript = goObject.GetComponent<TutorialGuideFinger>();
        // LEFT mirrors the sprite and uses a -20 degree tilt, so both hands lean away from each
        // other.
        GuideScript.ReverseSprite(_hand != Hand.RIGHT);
        GuideScript.SetTweenAlpha(1f, 1f, 1f);
        GuideScript.transform.eulerAngles = new Vector3(0f, 0f, (_hand == Hand.RIGHT ? 20 : -20));
        // The position tween drives localPosition from _posFrom to _posTo, so no start position is
        // assigned here.
        GuideScript.SetTweenPosition(1f, _posFrom, _posTo);
        GuideScript.SetEndAct(_endAct);
        if (_deleteTime > 0f)
        {
            GuideScript.AutoDelete(_deleteTime);
        }
        return goObject;
    }

    /// <summary>
    /// Unlike the finger guides, this takes no end action.
    /// </summary>
    public static GameObject CreateGuidePanel(Vector3 _position,float _deleteTime,string _str, GameObject _parent = null)
    {
        if (m_goParentObject == null)
        {
            m_goParentObject = new GameObject("TutorialParent");
            m_goParentObject.transform.parent = UIManager.AnchorCenter.transform;
            m_goParentObject.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        GameObject goObject = CommonApiBase.CreateUi(_parent == null ? m_goParentObject : _parent, "UI Root (2D)", "ui/Tutorial/TutorialGuidePanel");
        TutorialGuidePanel panelSctipt = goObject.GetComponent<TutorialGuidePanel>();
        panelSctipt.transform.localPosition = _position;
        panelSctipt.SetText(_str);
        if (_deleteTime > 0f)
        {
            panelSctipt.AutoDelete(_deleteTime);
        }
        return goObject;
    }
}
