/*
 * Shows one team's name and member count, and reports clicks on it. SetInfo fills the labels and
 * stores a receiver, a method name and a team type. A click passes that team type as an int to the
 * receiver through SendMessage. BackColorCheck takes the selected team and switches the background
 * between highlighted and plain frames.
 */
using UnityEngine;
using UGUI;

public class OfficialPvOpponentTeamBar : MonoBehaviour {
    [SerializeField]
    private UILabel m_NameLabel;
    [SerializeField]
    private UILabel m_MemberLabel;
    [SerializeField]
    private UISlicedSprite m_BackSprite;

    private GameObject m_EventReceiver;
    private string m_CallWhenSelected;
    private GameConstants.TeamType m_TeamType;
    private readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
    private readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

    private const string NON_SELECT_SPRITE = "windowFrameBlack";
    private const string SELECT_SPRITE = "windowFrameWhite";

    public void SetInfo(GameObject in_eventReceiver,
        string callName,
        GameConstants.TeamType team_type,
        string in_name,
        string mem_num)
    {
        m_EventReceiver = in_eventReceiver;
        m_CallWhenSelected = callName;
        m_TeamType = team_type;
        m_NameLabel.text = in_name;
        m_MemberLabel.text = mem_num;
    }

    private void OnClick()
    {
        // Until SetInfo runs the receiver is null, so clicks do nothing.
        if(m_EventReceiver == null || m_CallWhenSelected == string.Empty)
        {
            return;
        }
        // DontRequireReceiver means no error is raised if the receiver has no matching method.
        m_EventReceiver.SendMessage(m_CallWhenSelected, (int)m_TeamType, SendMessageOptions.DontRequireReceiver);
    }

    public void BackColorCheck(GameConstants.TeamType team_type)
    {
        if(m_TeamType == team_type)
        {
            // The sprite and tint change only when the sprite name differs, so repeated checks
            // with the same selection write nothing.
            if(m_BackSprite.spriteName != SELECT_SPRITE)
            {
                m_BackSprite.spriteName = SELECT_SPRITE;
                m_BackSprite.color = SELECT_COLOR;
            }
        }
        else
        {
            if (m_BackSprite.spriteName != NON_SELECT_SPRITE)
            {
                m_BackSprite.spriteName = NON_SELECT_SPRITE;
                m_BackSprite.color = NON_SELECT_COLOR;
            }
        }
    }
}
