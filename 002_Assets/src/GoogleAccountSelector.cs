/*
 * Lists Google account names as scrollable bars and reports the one the player picks. The caller
 * sets onClickAction and then calls SetAccountList. SetAccountList builds one bar per name, resets
 * the scroll and sets cursor focus over the bars. A click passes the bar's name to onClickAction
 * and destroys the selector.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// GoogleAccountの選択ウィンドウ
/// </summary>
public class GoogleAccountSelector : UiPanelControl{
    /// <summary>
    /// タイトルラベル
    /// </summary>
	[SerializeField] UILabel m_TitleLabel;
    /// <summary>
    /// 案内文ラベル
    /// </summary>
	[SerializeField] UILabel m_InfoLabel;
	/// <summary>
	/// 選択肢パネル
	/// </summary>
	[SerializeField] ScrollBarPanel_lambda m_Panel;

    /// <summary>
    /// 選択肢リスト
    /// </summary>
    List<GoogleAccountBar> m_BarList;
    /// <summary>
    /// 選択時のアクション
    /// </summary>
    public Action<string> onClickAction;

	/// <summary>
	/// 初期化処理
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();

		m_BarList = new List<GoogleAccountBar> ();
		m_TitleLabel.text = StringTable.SystemUI44;
		m_InfoLabel.text = StringTable.SystemUI48;
		// Bar clicks from the scroll panel are routed into OnChildClick, the same path as other
		// child clicks.
		m_Panel.BarClickFunc = obj => { OnChildClick(obj); };
	}

	/// <summary>
	/// バーが選択されたとき
	/// </summary>
	/// <param name="component">Component.</param>
	public override void OnChildClick (GameObject component)
	{
		switch (component.name) {
            case "GoogleAccountBar":
                var q = component.GetComponent<GoogleAccountBar>();
                // The callback runs before the selector is destroyed, so the handler sees it still
                // present.
                onClickAction(q.AccountName);
                DestroyImmediate(this.gameObject, true);
                break;
        }
	}

    /// <summary>
    /// 選択肢パネルにバーを設定する
    /// </summary>
    /// <param name="accountList"></param>
	public void SetAccountList(string[] accountList) 
    {
        // Each bar takes the name at its own index, and the finished bar list is stored in
        // m_BarList for SetFocus to use.
        m_Panel.CreateAndSetBar<GoogleAccountBar>
        (
            (bar, idx) => { bar.AccountName = accountList[idx]; },
            (list) => { m_BarList = list; },
            accountList.Length,
            "ui/GoogleAccountSelector/GoogleAccountBar"
        );

        m_Panel.ScrollReset();
        SetFocus();
    }

    /// <summary>
    /// FocusComponentを設定する
    /// </summary>
    void SetFocus()
    {
        // Relies on m_BarList having been filled by SetAccountList's list callback; otherwise
        // focus is built from the empty list created in Awake.
        var objList = new List<GameObject>();
        foreach (var bar in m_BarList) 
        {
            objList.Add(bar.gameObject);
        }

        UIFocusableComponent.CreateAndSetFocus
        (
            objList.ToArray(),
            UIFocusableComponent.OperationMode.Cursor,
            this.gameObject
        );
    }
}
