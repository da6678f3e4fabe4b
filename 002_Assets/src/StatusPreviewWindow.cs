/*
 * Confirmation dialog that shows one status preview above yes and no buttons and reports the
 * choice through a callback. Create instantiates the prefab under the UI root, then stores the
 * callback, hands the info to the embedded StatusPreviewUI and sets both button captions. On Start
 * the focus list is built from the two buttons plus the preview's tab and scroll objects. Either
 * button, or the back key acting as no, calls the callback with true for yes only and then
 * destroys the dialog.
 */
using System;
using UnityEngine;
using UGUI.Preview;

//__________________________________________________________________________________________________
/// <summary>
/// ステータスプレビューダイアログ
/// </summary>
public class StatusPreviewWindow : UiPanelControl 
{
	/// <summary>
	/// Prefab path loaded by Create under GameConstants.UI_ROOT_PATH, and the prefab must carry
	/// this component.
	/// </summary>
	private static readonly string kResourcePath = "ui/Common/StatusPreviewWindow";



	[SerializeField] private StatusPreviewUI					m_status_preview;								// ステータスプレビュー.
	[SerializeField] private UILabel							m_yes_button_label;								// OKボタンのラベル.
	[SerializeField] private UILabel							m_no_button_label;								// キャンセルボタンのラベル.
	          
	private UIFocusableComponent	m_focus;			// フォーカスヘルパ.
	private Action<bool>			m_call_back;		// コールバック.
		
	
	//______________________________________________________________________________________________
	/// <summary>
	/// 作成
	/// </summary>
	public static StatusPreviewWindow Create( Action<bool> call_back, StatusPreviewInfo info, string yes_text, string no_text  )
	{
		// The setters below run right after instantiation, before this dialog's Start builds the
		// focus list.
		StatusPreviewWindow dialog = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, kResourcePath, false ).GetComponent<StatusPreviewWindow>();
		
		dialog.call_back = call_back;
		
		dialog.SetStatusPreviewInfo( info );
		
		dialog.yes_button_label_text = yes_text;
		dialog.no_button_label_text = no_text;
	
		return dialog;
	}

	//______________________________________________________________________________________________
	/// <summary>
	/// OKボタンラベルテキスト設定
	/// </summary>
	public string yes_button_label_text
	{
		set { m_yes_button_label.text = value; }
	}

	//__________________________________________________________________________________________________
	/// <summary>
	/// NOボタンラベルテキスト設定
	/// </summary>
	public string no_button_label_text
	{
		set { m_no_button_label.text = value; }
	}

	//______________________________________________________________________________________________
	/// <summary>
	/// コールバック
	/// </summary>
	public Action<bool> call_back
	{
		set { m_call_back = value; }
	}
	
	//______________________________________________________________________________________________
	/// <summary>
	/// Info設定
	/// </summary>
	public void SetStatusPreviewInfo( StatusPreviewInfo info )
	{
		m_status_preview.SetInfo( info );
	}
	
	
	//______________________________________________________________________________________________
	/// <summary>
	/// 開始
	/// </summary>
	void Start()
	{
		UpdateFocusObject();
	}

	//______________________________________________________________________________________________
	/// <summary>
	/// オブジェクトクリック通知
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		// Buttons are matched through each label's parent object, and clicks on anything else do
		// nothing here.
		if( component == m_yes_button_label.transform.parent.gameObject || 
			component == m_no_button_label.transform.parent.gameObject )
		{
			if( m_call_back != null )
			{
				
				// The callback gets true for the yes button and false for no. A null callback is
				// skipped, but the dialog still closes.
				m_call_back( component == m_yes_button_label.transform.parent.gameObject );
			}
	        // Unity's Destroy is deferred until the end of the current frame, so the callback
	        // above runs while the dialog still exists.
	        Destroy(gameObject);
		}
	}

	//______________________________________________________________________________________________
	/// <summary>
	/// バックキークリック通知
	/// </summary>
	public override void OnBackKey()
	{
		// The back key is handled as a press on no, so the callback gets false and the dialog
		// closes.
		OnChildClick( m_no_button_label.transform.parent.gameObject );
	}
	
	//______________________________________________________________________________________________
	/// <summary>
	/// フォーカス設定更新
	/// </summary>
	void UpdateFocusObject()
	{
		var objects = new System.Collections.Generic.List<GameObject>();

		// The no button is added to the list before yes, and the preview's tab and scroll objects
		// come after both buttons.
		objects.Add( m_no_button_label.transform.parent.gameObject );
		objects.Add( m_yes_button_label.transform.parent.gameObject );
		
		objects.AddRange( m_status_preview.GetFocusObjects() );
		
		// Any earlier focus helper is destroyed at once, so a second call never leaves two helpers
		// at the same time.
		if( m_focus != null )
			DestroyImmediate( m_focus.gameObject );
		
		m_focus = UIFocusableComponent.CreateAndSetFocus( objects.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject );
	}
}
