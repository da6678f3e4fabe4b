/*
 * Resizes a spacer by editing a cached copy of its local scale and writing the whole vector back.
 * When the object is enabled with a collapsed scale, it hides the object.
 */
using UnityEngine;

public class BarSpacer : MonoBehaviour
{
    private Vector3 spaceScale;

    private Transform chacedTransform;

    void Awake()
    {
        this.chacedTransform = this.transform;
        // Width and Height start from this scale and never change z. A scale set elsewhere after
        // Awake is overwritten by the next Width or Height assignment.
        this.spaceScale = this.chacedTransform.localScale; 
    }

    ///<summary>
    /// スライダーの幅
    ///</summary>
    public float Width
    {
        get { return spaceScale.x; }
        set
        {
            spaceScale.x = value; 
            CalcurateSize();
        }
    }

    ///<summary>
    /// スライダーの高さ
    ///</summary>
    public float Height
    {
        get { return spaceScale.y; }
        set
        {
            spaceScale.y = value; 
            CalcurateSize();
        }
    }

    ///<summary>
    /// Slider画像の拡縮を更新する
    ///</summary>
    private void CalcurateSize()
    {
        chacedTransform.localScale = spaceScale;
    }

    /// <summary>
    /// オブジェクトが有効になった時に何らかの不具合で、大きさが 0 になっている場合行を切ってしまう
    /// </summary>
    void OnEnable()
    {
        // Reads the live transform, so setting Width to 0 leaves localScale.x at 0, and the next
        // enable deactivates the object.
        if (this.chacedTransform.localScale.x <= 0 || this.chacedTransform.localScale.y <= 0)
        {
            gameObject.SetActive(false);
        }
    }
}
