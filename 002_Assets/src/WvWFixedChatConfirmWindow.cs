/*
 * Shows a yes/no confirmation whose title, frame text, body and button labels are all supplied by
 * the caller, and reports the choice through a callback. Create stores the callback and sets the
 * labels right after instantiating the prefab. Awake registers the two buttons for cursor focus.
 * Yes reports true, while No and the back key report false, and each then destroys the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// WvW定型文入力画面
/// </summary>
public class WvWFixedChatConfirmWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;		//	画面のタイトルラベル

	[SerializeField]
	private UILabel m_YesButtonLabel;		// WvW定型文登録確認ウィンドウ - OKボタンラベル

	[SerializeField]
	private UILabel m_NoButtonLabel;		// WvW定型文登録確認ウィンドウ - Noボタンラベル

	[SerializeField]
	private UILabel m_FrameLabel;		//	WvW定型文登録確認ウィンドウ - フレーム文言

	[SerializeField]
	private UILabel m_DescLabel;		//	WvW定型文登録確認ウィンドウ - 内容文言

	#region member variables
	/// <summary>
	/// Assigned only by Create. The click and back-key handlers call it without a null check.
	/// </summary>
	System.Action<bool>	m_Result;
	#endregion

	/// <summary>
	/// WvW定型文登録確認ウィンドウを生成
	/// </summary>
	public static WvWFixedChatConfirmWindow Create(System.Action<bool> result,string title, string frameMsg, string msg, string yesLabel, string noLabel)
	{
		WvWFixedChatConfirmWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/WvW/WvWFixedChatConfirmWindow").GetComponent<WvWFixedChatConfirmWindow>();
		window.m_Result = result;
		window.m_TitleLabel.text = title;
		window.m_FrameLabel.text = frameMsg;
		window.m_DescLabel.text = msg;
		window.m_YesButtonLabel.text = yesLabel;
		window.m_NoButtonLabel.text = noLabel;
		return window;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		List<GameObject> list = new List<GameObject>();
		// The focusable objects are the parents of the two button labels, in the order yes then
		// no.
		list.Add(m_YesButtonLabel.transform.parent.gameObject);
		list.Add(m_NoButtonLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}

	//	削除.
	private	void	Delete()
	{
		Destroy(gameObject);
	}

	#region override
	/// <summary>
	/// 子コンポーネントのボタンがクリックされた時に呼ばれる
	/// </summary>
	/// <param name="component">クリックした子コンポーネント</param>
	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		// Dispatches on the clicked object's name. Any other child leaves the window open without
		// calling the callback.
		switch (component.name)
		{
			case	"NoButton":
					// The callback runs before Delete, so the caller receives the result while the
					// window still exists.
					m_Result(false);
					Delete();
					break;
			case	"YesButton":
					m_Result(true);
					Delete();
					break;
		}
		yield break;
	}

	/// <summary>
	/// バックキーが押された時に呼ばれる
	/// </summary>
	public override void OnBackKey()
	{
		m_Result(false);
		Delete();
	}
	#endregion override
}
