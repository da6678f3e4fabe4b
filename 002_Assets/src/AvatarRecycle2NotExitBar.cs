/*
 * Bar that, when it wakes, puts the "no material" text from the string table on its label, ready
 * for when there are no candidate avatars to show.
 */
using UnityEngine;

public class AvatarRecycle2NotExitBar : MonoBehaviour
{
    //--------------------------------------------------------
    // @brief
    // member
    //--------------------------------------------------------
    [SerializeField]
    private UILabel m_name_label = null;

    //--------------------------------------------------------
    // @brief
    // function
    //--------------------------------------------------------
    private void Awake()
    {
        m_name_label.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_MATERIAL_NONE);
    }
}
