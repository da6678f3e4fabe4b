/*
 * Panel that pairs a text status page with a model preview page and switches between them through
 * two tab buttons. Awake creates the model viewer and wires the optional reset button, and Start
 * fills the localized button labels. SetInfo pushes one info's texts and preview starter into the
 * labels and viewer, so it relies on Awake having created m_viewer. Clicks go through
 * OnChildClick, which keeps one of the two windows active, turns viewer input on only for the
 * preview page and recolors the tabs.
 */
using UnityEngine;
using UGUI.Preview;

public class StatusPreviewUI : UiPanelControl
{
	[SerializeField] private UILabel					m_title_label;									// タイトル.
	[SerializeField] private UILabel					m_status_button_label;							// ステータスボタン.
	[SerializeField] private UILabel					m_preview_button_label;							// プレビューボタン.
	[SerializeField] private UILabel					m_status_label;									// ステータス本文.
	[SerializeField] private GameObject					m_scroll_collider;								// ステータスのスクロールコライダー.
	[SerializeField] private GameObject					m_status_window;								// ステータスウインドウ.
	[SerializeField] private GameObject					m_preview_window;								// プレビューウインドウ.
	[SerializeField] private Transform					m_top_left;										// プレビュー画面左のレイアウト位置を指定するオブジェクト.
	[SerializeField] private Transform					m_button_right;									// プレビュー画面右のレイアウト位置を指定するオブジェクト.
	[SerializeField] private GameObject					m_preview_collider;								// プレビューのコライダー. 
	[SerializeField] private UITextButton				m_reset_button;									// リセットボタン(家具のプレビュー時のみ).

	private ModelViewer					m_viewer;


	// モデルビューワーをリセット
	public void ResetModelViewer()
	{
		m_viewer.ResetViewer();
	}


	protected override void Awake()
	{
		base.Awake ();

		// The viewer is laid out between the two anchor transforms and uses the preview collider.
		// ResetModelViewer, SetInfo and OnChildClick all use m_viewer without a null check.
		m_viewer = ModelViewer.Create( gameObject, m_top_left, m_button_right, m_preview_collider );
		
		// The reset button is optional. When it is present, it gets a command component and this
		// panel is registered as its panel control.
		if( m_reset_button )
		{
			m_reset_button.gameObject.AddComponent<ActionCommandComponent>();
		}

		if( m_reset_button )
		{
			m_reset_button.SetPanelControl( this );
		}
	    
	}

	private void Start()
	{
		m_status_button_label.text = StringTable.GetStringTable( StringTable.TableData.STATUS );
		m_preview_button_label.text = StringTable.GetStringTable( StringTable.TableData.PREVIEW );
		
		if( m_reset_button )
		{
			m_reset_button.label_text = StringTable.GetStringTable( StringTable.TableData.RESET );
		}
		
		ButtonColorUpdate();
	}
	
	public void SetInfo( StatusPreviewInfo info )
	{
		// Only the title label is optional here. The status label and the viewer are used without
		// checks.
		if( m_title_label != null )
		{
			m_title_label.text = info.title_text;
		}
		
		m_status_label.text = info.status_text;
		
		m_viewer.PreviewStart( info.preview_starter );
	}
	
    public override void OnChildClick(GameObject component)
    {
		// Starting from the current state means a click on the reset button, or on anything not
		// recognized, keeps the same page while its window states are set again.
		bool is_show = m_status_window.activeSelf;
		
		if( component == m_status_button_label.transform.parent.gameObject )
		{
			is_show = true;
		}
		else if( component == m_preview_button_label.transform.parent.gameObject )
		{
			is_show = false;
		}
		else if( m_reset_button && component == m_reset_button.gameObject )
		{
			ResetModelViewer();
		}
		
		m_status_window.SetActive( is_show );
		m_preview_window.SetActive( !is_show );
		
		// Viewer input follows the visible page, so the viewer is enabled only while the preview
		// window is active.
		m_viewer.is_enabled_preview = !is_show;
		
		// The reset button is shown only on the preview page.
		if( m_reset_button )
		{
			m_reset_button.gameObject.SetActive( !is_show );
		}
		
		ButtonColorUpdate();
    }

	private void ButtonColorUpdate()
	{
		UISprite sprite;
		
		// Each tab's sprite is searched under the label's parent object, and its bar color follows
		// whether that tab's window is active.
		sprite = m_status_button_label.transform.parent.GetComponentInChildren<UISprite>();
		if( sprite != null )
		{
			CommonApiBase.ChangeBarColor( sprite, m_status_window.activeSelf );
		}
		
		sprite = m_preview_button_label.transform.parent.GetComponentInChildren<UISprite>();
		if( sprite != null )
		{
			CommonApiBase.ChangeBarColor( sprite, m_preview_window.activeSelf );
		}
	}
	
	public GameObject[] GetFocusObjects()
	{
		// Returns the two tab objects and the scroll collider for the enclosing window's focus
		// list. The reset button is not included.
		GameObject[] focus_objects = new GameObject[]
		{
			m_status_button_label.transform.parent.gameObject,
			m_preview_button_label.transform.parent.gameObject,
			m_scroll_collider
		};
		
		return focus_objects;
	}
}
