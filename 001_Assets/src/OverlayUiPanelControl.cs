using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 他のウインドウの上に重ねて出すパネル（OK / YesNo ダイアログなど）。
/// 1つでも出ている間は isExist が true になり、下のウインドウはバックキーなどを受け付けない。
/// </summary>
public class OverlayUiPanelControl : UiPanelControl {
    private static readonly HashSet<OverlayUiPanelControl> existList = new HashSet<OverlayUiPanelControl>();

    /// <summary>
    /// オーバーレイパネルが表示中か
    /// </summary>
    public static bool isExist {
        get { return existList.Count > 0; }
    }

    /// <summary>
    /// 画面を全て破棄したときに登録を消す
    /// </summary>
    public static void Reset() {
        existList.Clear();
    }

    protected override void Awake() {
        base.Awake();
        existList.Add(this);
    }

    protected virtual void OnDestroy() {
        existList.Remove(this);
    }
}
