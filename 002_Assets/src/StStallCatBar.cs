/*
 * Holds a category number, a label and a background sprite for one bar, plus a flag that decides
 * whether the bar may stay shown. Awake sets the flag; after MyActive is set to false, any later
 * enabling of the GameObject is undone at once in OnEnable.
 */
using UnityEngine;

public class StStallCatBar : MonoBehaviour
{
    [SerializeField]
    private UILabel m_Label;

    private int m_CatNo;

    [SerializeField]
    private UISlicedSprite m_BackSprite;

    /// <summary> 選択の有無 </summary>
    private bool m_Select;

    /// <summary> MyBarが表示の状態にあるかどうか </summary>
    private bool m_isActive = false;


    /// <summary>
    /// Unity runs Awake before the first OnEnable, so the first activation is never reverted.
    /// </summary>
    void Awake()
    {
        //アクティブ状態であることを示す
        m_isActive = true;
    }


    public int CatNo
    {
        get
        {
            return m_CatNo;
        }
        set
        {
            m_CatNo = value;
        }
    }

    /// <summary> MyBarが表示の状態にあるかどうかを取得・設定するプロパティ </summary>
    public bool MyActive
    {
        get
        {
            return m_isActive;
        }
        set
        {
            m_isActive = value;
        }
    }

    public UILabel Label
    {
        get
        {
            return m_Label;
        }
    }

    public UISlicedSprite sprite
    {
        get
        {
            return m_BackSprite;
        }
    }

    /// <summary>
    /// オブジェクトがアクティブになった時に呼び出される
    /// </summary>
    private void OnEnable()
    {
        //アクティブ状態でなければ、非アクティブにする
        if (m_isActive == false)
        {
            // With MyActive false, calling SetActive(true) on this object turns it off again here.
            gameObject.SetActive(false);
        }
    }
}
