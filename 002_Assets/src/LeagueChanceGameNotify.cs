/*
 * Shows a short notification with a string-table message. It closes on its own after 3 seconds or
 * when its full-screen background collider is clicked. Awake aims the position tween at a point
 * beside the spawn position and sizes the collider to cover ten times the UI root. Delete is
 * guarded by m_delete so that it runs only once. It disables the collider, toggles the tweens, and
 * destroys the object.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 通知画面
/// </summary>
public class LeagueChanceGameNotify : UiPanelControl
{
    // コンポーネント
    [SerializeField]
    UILabel m_label;

    [SerializeField]
    TweenPosition m_twPos;
    [SerializeField]
    TweenAlpha m_twAlp;
    [SerializeField]
    BoxCollider m_collider;

    // その他
    float m_timer;
    bool m_delete;

    //==========================
    // 生成・初期化
    //==========================
    public static GameObject Create()
    {
        return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/League/LeagueChanceGameNotifyWindow");
    }

    protected override void Awake()
    {
        base.Awake();

        // 変数初期化
        m_label.text = StringTable.GetStringTable((StringTable.TableData)5009);

        // 表示位置をもとに、ポジションTweenの移動を調整する
        if (m_twPos != null)
        {
            Vector3 baseLocalPos = this.transform.localPosition;
            m_twPos.from = baseLocalPos;
            // The tween runs from the current local position to 60 units right and 1 unit lower on
            // z. Delete later toggles its direction.
            m_twPos.to = new Vector3(baseLocalPos.x + 60.0f, baseLocalPos.y, baseLocalPos.z - 1.0f);
        }

        // 画面いっぱいのコライダーを設定する
        m_collider.size = new Vector3(GameSystemBase.UIRootWidth * 10.0f, GameSystemBase.UIRootHeight * 10.0f, 1.0f);
    }

    //==========================
    // 更新
    //==========================
    void Update()
    {
        m_timer += Time.deltaTime;

        // m_timer starts at 0 and adds each frame's deltaTime, so closing starts on the first
        // frame after more than 3 seconds.
        if (m_timer > 3.0f && !m_delete)
        {
            Delete();
        }
    }

    private void Delete()
    {
        if (m_delete)
        {
            return;
        }
        m_delete = true;
        // The collider is disabled at once, so clicks during the closing animation do nothing.
        m_collider.enabled = false;

        // 削除
        if (m_twPos == null && m_twAlp == null)
        {
            // With no tweens to play, the object is destroyed immediately.
            Destroy(this.gameObject);
        }
        else
        {
            if (m_twPos != null)
            {
                m_twPos.Toggle();
            }
            if (m_twAlp != null)
            {
                m_twAlp.Toggle();
            }
            // The 0.25-second delay gives the toggled tweens time to play before the object is
            // destroyed.
            Destroy(this.gameObject, 0.25f);
        }
    }

    //==========================
    // 入力
    //==========================
    public override void OnChildClick(UnityEngine.GameObject component)
    {
        base.StartCoroutine(ClickTask(component));
    }

    private IEnumerator ClickTask(UnityEngine.GameObject component)
    {
        switch (component.name)
        {
            case "Collider":    // 背景クリック
                // A background click closes the window early. The m_delete guard in Delete ignores
                // repeated clicks and the later timer check.
                Delete();
                break;
        }

        yield break;
    }
}
