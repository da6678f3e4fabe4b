/*
 * Lays out every child of an assigned Transform along a diagonal line, with fixed x and y steps in
 * sibling order. The transform must be set before ResetPosition is called.
 */
using UnityEngine;

/// <summary>
/// SortされたTransformを保持し、Transformに配置の好きに座標設定を行う。
/// 
/// Listを自身にAddさせると、自身に登録されている間隔設定で、xまたはy方向に
/// 最後尾に配置する。
/// </summary>
public class Grid
{
    private float m_width_interval;
    private float m_height_interval;
    //Barを生成するゲームオブジェクトのTransform, インナースクロールか、BarListManagerか
    private Transform m_transform;

    public float width_interval
    {
        set
        {
            m_width_interval = value;
        }
    }

    public float height_iinterval
    {
        set
        {
            m_height_interval = value;
        }
    }

    public Transform transform
    {
        set
        {
            m_transform = value;
        }
    }

    //Gridが持つTransformの登録されたものの配置を整える。 
    public void ResetPosition() 
    {
        for (int i = 0; i < m_transform.childCount; i++)
        {
            Transform child = m_transform.GetChild(i);

            // Child i goes to (i*width, -i*height): with width 0 and height 40, the children stack
            // downward at 0, -40 and -80. Each child's z is set to 0.
            child.localPosition =
                new Vector3(i * m_width_interval, -i * m_height_interval, 0);
       }
    }
}
