/*
 * Provides back, OK and help buttons for the job change screen, sets the back and OK labels from
 * the string table, and exposes each button's clicks as a UnityEvent for listeners. Everything is
 * wired in Awake, so the events are null until then, and an override of Awake has to call this
 * one.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 転職時に使用できるボタンパネルを提供する機能を実装したコンポーネントのクラス。
/// </summary>
public class JobChangeButtonPanel : MonoBehaviour {
    #region Serialize private 変数など

    /// <summary>バックボタンラベル</summary>
    [SerializeField] private UILabel _backLabel = default;

    /// <summary>決定ボタンラベル</summary>
    [SerializeField] private UILabel _okayLabel = default;

    /// <summary>バックボタンオブジェクト</summary>
    [SerializeField] private GameObject _backButton = default;

    /// <summary>決定ボタンオブジェクト</summary>
    [SerializeField] private GameObject _okayButton = default;

    /// <summary>ヘルプボタンオブジェクト</summary>
    [SerializeField] private GameObject _helpButton = default;

    #endregion

    #region プロパティ

    /// <summary>バックボタンラベル</summary>
    protected UILabel backLabel {
        get { return _backLabel; }
    }

    /// <summary>決定ボタンラベル</summary>
    public UILabel okayLabel {
        get { return _okayLabel; }
    }

    /// <summary>バックボタンオブジェクト</summary>
    public GameObject backButton {
        get { return _backButton; }
    }

    /// <summary>決定ボタンオブジェクト</summary>
    public GameObject okayButton {
        get { return _okayButton; }
    }

    /// <summary>ヘルプボタンオブジェクト</summary>
    public GameObject helpButton {
        get { return _helpButton; }
    }

    /// <summary>バックボタンクリックイベント</summary>
    public UnityEvent onBackButtonClick { get; private set; }

    /// <summary>決定ボタンクリックイベント</summary>
    public UnityEvent onOkayButtonClick { get; private set; }

    /// <summary>ヘルプボタンクリックイベント</summary>
    public UnityEvent onHelpButtonClick { get; private set; }

    #endregion










    #region Unity Event

    /// <summary>
    /// クラスのインスタンス化処理。
    /// </summary>
    protected virtual void Awake() {
        // The help button has no label field here, so only two texts are set.
        backLabel.text = StringTable.GetStringTable(StringTable.TableData.Common_2208);
        okayLabel.text = StringTable.GetStringTable(StringTable.TableData.Common_2207);

        // The events are created before the click handlers subscribe, because each subscription
        // binds to that event instance's Invoke; the private setter keeps outside code from
        // replacing them.
        onBackButtonClick = new UnityEvent();
        onOkayButtonClick = new UnityEvent();
        onHelpButtonClick = new UnityEvent();

        // Each button gets a new UiDelegateComponent whose click calls the matching event, so
        // listeners added to onBackButtonClick and the others run on every click.
        backButton.AddComponent<UiDelegateComponent>().OnClickEvent += onBackButtonClick.Invoke;
        okayButton.AddComponent<UiDelegateComponent>().OnClickEvent += onOkayButtonClick.Invoke;
        helpButton.AddComponent<UiDelegateComponent>().OnClickEvent += onHelpButtonClick.Invoke;
    }

    #endregion
}
