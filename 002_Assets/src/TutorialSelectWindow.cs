/*
 * Four-button choice panel. A click records which button was pressed, judged by the clicked
 * object's name, and then hides the whole panel. Callers poll activeSelf and read m_ButtoKind
 * afterwards.
 */
using UnityEngine;

public class TutorialSelectWindow : UiPanelControl
{
    public enum ButtonKind
    {
        MOVE,
        ATTACK,
        SHORTCUT,
        NEXT,
    }

    /// <summary>
    /// Starts as MOVE, the enum default, and keeps its last value across clicks.
    /// </summary>
    public ButtonKind m_ButtoKind;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void OnChildClick(GameObject component)
    {
        switch (component.name)
        {
            case "MoveButton":
                m_ButtoKind = ButtonKind.MOVE;
                break;
            case "AttackButton":
                m_ButtoKind = ButtonKind.ATTACK;
                break;
            case "ShortCutButton":
                m_ButtoKind = ButtonKind.SHORTCUT;
                break;
            case "NextButton":
                m_ButtoKind = ButtonKind.NEXT;
                break;
            default:
                break;
        }

        // This also runs for unrecognised names, so the panel hides with m_ButtoKind unchanged.
        CommonUtilBase.SetActiveRecursively(this.gameObject, false);
    }
}
