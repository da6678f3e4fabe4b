/*
 * A guide row whose label shows the string table's not-exist message from Awake until
 * name_label_text replaces it.
 */
using UnityEngine;

public class AvatarRecycle2GuideBar : MonoBehaviour
{
    [SerializeField]
    private UILabel m_name_label;

    #region Property
    public string name_label_text
    {
        set
        {
            m_name_label.text = value;
        }
    }
    #endregion

    private void Awake()
    {
        m_name_label.text = StringTable.GetStringTable(StringTable.TableData.AVATAR_RECYCLE_2_NOT_EXIST);
    }
}
