/*
 * Computes style-adjusted sale totals, and builds or refreshes a guild point display under one
 * root: a frame, a left-pivoted title label and a right-pivoted number label.
 */
using UnityEngine;

public static class ShopUtil
{
    /// <summary>
    /// 스타일평가에 의한 판매보너스액을 포함한 판매비용 계산
    /// </summary>
    public static int CalcUsingStyleSellPrice(float styleBonusRate, int sellPrice, int amount)
    {
        // The bonus is rounded up per unit before multiplying: sellPrice 100 and rate 0.15 give
        // 100 + 15 = 115, and amount 3 gives 345.
        int _price = sellPrice + Mathf.CeilToInt(sellPrice * styleBonusRate);
        return _price * amount;
    }

    public static void AddGuildPointUI(GameObject _root, UIAtlas _atlas, Vector3 _frame_pos, Vector3 _frame_scale, GameObject _label_prefab, string _lbl_title_msg, Vector3 _lbl_title_pos, Vector3 _lbl_title_scale, string _lbl_num_msg, Vector3 _lbl_num_pos, Vector3 _lbl_num_scale)
    {
        string name ="GPnum";

        // Find searches only the root's direct children, which is where the number label is added
        // below.
        Transform findTrs = _root.transform.Find(name);
        if (findTrs != null)
        {
            findTrs.GetComponent<UILabel>().text = _lbl_num_msg;
            return;
        }

        UISlicedSprite _frame = UIUtil.CreateUIFilledSprite(_atlas, "windowFrame", _root, "GPFrame");
        _frame.enabled = true;
        _frame.transform.localPosition = _frame_pos;
        _frame.transform.localScale = _frame_scale;
        _frame.gameObject.layer = _root.layer;

        GameObject _parent = NGUITools.AddChild(_root, _label_prefab);
        UILabel _label = _parent.GetComponent<UILabel>();
        _label.text = _lbl_title_msg;
        _label.pivot = UIWidget.Pivot.Left;
        _parent.name = "GPLabel";
        _parent.transform.localPosition = _lbl_title_pos;
        _parent.transform.localScale = _lbl_title_scale;
        _parent.SetActive(true);

        // The configured title label is cloned, so the number label starts from its settings
        // before its text, pivot and name are replaced.
        _parent = NGUITools.AddChild(_root, _parent);
        _label = _parent.GetComponent<UILabel>();
        _label.text = _lbl_num_msg;
        _label.pivot = UIWidget.Pivot.Right;
        _parent.name = name;
        _parent.transform.localPosition = _lbl_num_pos;
        _parent.transform.localScale = _lbl_num_scale;
        _parent.SetActive(true);
    }
}
