/*
 * Shows an icon that opens the league chance notification window when clicked. A click on the
 * child named Icon creates the notify window as a child of this icon, but only while no earlier
 * one exists.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// アイコン画面
/// </summary>
public class LeagueChanceGameIcon : UiPanelControl
{
    // その他
    GameObject m_notify;

    //==========================
    // 生成・初期化
    //==========================
    public static GameObject Create()
    {
        return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/League/LeagueChanceGameIcon");
    }

    protected override void Awake()
    {
        base.Awake();

        // 変数初期化
        m_notify = null;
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
            case "Icon":
                {
                    // After the notify window destroys itself, Unity's overloaded equality makes
                    // m_notify compare equal to null, so a later click opens a new window.
                    if (m_notify == null)
                    {
                        m_notify = LeagueChanceGameNotify.Create();
                        m_notify.transform.parent = this.transform;
                    }
                }
                break;
        }

        yield break;
    }
}
