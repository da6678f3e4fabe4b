/*
 * An item bar with a type flag and cost-item data; DisableSelect darkens the bar and shows the
 * given reason in cyan on its center label.
 */
using System;
using UnityEngine;

public class ElementItemBar : ItemBarBase {
    public enum BarType {
        ElementItem,
        Expand
    }

    [SerializeField]
    private UILabel centerLabel;

    public ElementCaseManager.CostItemInfo CostItemInfo { get; set; }
    public BarType Type { get; set; }

    protected override void Awake() {
        base.Awake();

        this.Type = BarType.ElementItem;
    }

    public void DisableSelect(string reason) {
        ChangeDark();
        centerLabel.enabled = true;
        centerLabel.text = reason;
        centerLabel.color = Color.cyan;
    }
}
