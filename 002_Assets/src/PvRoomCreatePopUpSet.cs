/*
 * Holds references to a popup list, name label and background sprite.
 */
using UnityEngine;

public class PvRoomCreatePopUpSet : MonoBehaviour {

    public PvPopUpList m_PopUpList;
    public UILabel m_NameLabel;
    public UISprite m_BackGroundSprite;

}
