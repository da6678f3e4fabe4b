/*
 * Unity component holding one inspector-assigned UILabel reference, exposed unchanged through a
 * read-write property.
 */
using UnityEngine;

public class EQUpgradeWordBar : MonoBehaviour
{
    [SerializeField]
    private UILabel m_Label;

    public UILabel Text
    {
        get
        {
            return this.m_Label;
        }
        set
        {
            this.m_Label = value;
        }
    }
}
