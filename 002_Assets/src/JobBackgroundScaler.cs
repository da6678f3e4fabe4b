/*
 * Keeps the background's on-screen size steady while the camera moves. Awake records the
 * camera-to-target distance and the background scale, and every LateUpdate rescales the background
 * in inverse proportion to the current distance.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 転職用スクロール背景のサイズを調整するスクリプト。
/// </summary>
public class JobBackgroundScaler : MonoBehaviour {
    #region Serialize private 変数など

    /// <summary>カメラトランスフォーム</summary>
    [SerializeField] private Transform _cameraTra = default;

    /// <summary>ターゲットトランスフォーム</summary>
    [SerializeField] private Transform _targetTra = default;

    /// <summary>背景のトランスフォーム</summary>
    [SerializeField] private Transform _backgroundTra = default;

    #endregion

    #region プロパティ

    /// <summary>カメラトランスフォーム</summary>
    private Transform cameraTra {
        get { return _cameraTra; }
    }

    /// <summary>ターゲットトランスフォーム</summary>
    private Transform targetTra {
        get { return _targetTra; }
    }

    /// <summary>背景のトランスフォーム</summary>
    private Transform backgroundTra {
        get { return _backgroundTra; }
    }

    /// <summary>デフォルトの距離</summary>
    private float defaultDistance { get; set; }

    /// <summary>デフォルトのスケール</summary>
    private Vector3 defaultScale { get; set; }

    #endregion










    #region Unity Event

    /// <summary>
    /// 初回処理。
    /// </summary>
    private void Awake() {
        // Whatever distance holds at Awake becomes the reference at which the background keeps its
        // original scale.
        defaultDistance = Vector3.Distance(cameraTra.position, targetTra.position);
        defaultScale = backgroundTra.localScale;
    }

    /// <summary>
    /// 更新処理。
    /// </summary>
    private void LateUpdate() {
        var distance = Vector3.Distance(cameraTra.position, targetTra.position); // 現在の距離を求める。
        // For example, a starting distance of 10 and a current one of 20 halve the scale, and a
        // current one of 5 doubles it. Running in LateUpdate picks up camera movement made during
        // Update.
        backgroundTra.localScale = defaultScale * (defaultDistance / distance); // 調整スケールで倍率を求める。
    }

    #endregion
}
