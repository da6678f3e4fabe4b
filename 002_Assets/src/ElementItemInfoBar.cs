/*
 * Tags a list bar with its element entry and its kind, which defaults to ElementItem on Awake.
 */
using System;
using UnityEngine;

public class ElementItemInfoBar : MonoBehaviour {
    public enum BarType {
        ElementItem,
        Expand
    }

    public ElementCaseManager.ElementItemInfo ElementItemInfo { get; set; }
    public BarType Type { get; set; }

    void Awake() {
        this.Type = BarType.ElementItem;
    }
}
