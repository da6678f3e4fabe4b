/*
 * Runs the furniture edit menu panel. Awake labels the buttons, gives three of them a
 * ChangeWindowComponent, and builds a preview camera under a pivot of its own, with the camera's
 * viewport bounded by two transforms. SetWindowFactory looks up the components that Awake added,
 * so it only works after Awake. SetFurniture points the camera and a marker effect at the chosen
 * furniture and shows or hides buttons from that furniture's data. Start adds click, close and
 * focus handling, and OnDestroy removes the pivot and the effect.
 */
using UnityEngine;

namespace FurnitureControl {
public class FurnitureEditWindow : UiPanelControl {
	public static readonly string kResourcePath = "ui/FurnitureControl/FurnitureEditWindow";

	[SerializeField] private UILabel   m_left_title_label;
	[SerializeField] private UILabel   m_move_button_label;
	[SerializeField] private UILabel   m_removal_button_label;
	[SerializeField] private UILabel   m_accessory_button_label;
	[SerializeField] private UILabel   m_close_button_label;

	[SerializeField] private UILabel   m_right_title_label;

	[SerializeField] private GameObject m_camera_prefab;
	[SerializeField] private Transform  m_top_left;
	[SerializeField] private Transform  m_bottom_right;

	private Camera m_camera;
	private GameObject m_camera_pivot;		// 家具専用のカメラピボット
	private EffectController m_target_effect;
	private UIFocusableComponent m_focus;

	protected override void Awake(){
		base.Awake();

		// Each button's parent gets its own ChangeWindowComponent with a distinct value (1, 2, 4).
		// SetWindowFactory later finds them with GetComponent.
		m_move_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set( gameObject, 1 );
		m_removal_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set( gameObject, 2 );
		m_accessory_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set( gameObject, 4 );

		m_left_title_label.text      = StringTable.GetStringTable( StringTable.TableData.FURNITURE_EDIT );		// "家具編集"
		m_move_button_label.text     = StringTable.GetStringTable( StringTable.TableData.FURNITURE_MOVEMENT );  // 家具移動
		m_removal_button_label.text  = StringTable.GetStringTable( StringTable.TableData.FURNITURE_REMOVAL );		// 家具撤去
		m_accessory_button_label.text= StringTable.GetStringTable( StringTable.TableData.FURNITURE_ACCESSORY ); // 小物管理
		m_close_button_label.text	 = StringTable.GetStringTable( StringTable.TableData.CLOSE );				// "閉じる"

		m_camera = Instantiate( m_camera_prefab ).GetComponent<Camera>();
		m_camera_pivot = new GameObject( "PreviewCameraPivot" );
		// The camera is a child of the pivot. Moving and rotating the pivot to the furniture
		// places the camera's local offset around it.
		m_camera.transform.parent = m_camera_pivot.transform;
		// 特殊なビューポートの設定を作成する
		UIViewport uiViewport = m_camera.GetComponent<UIViewport>();
		if( uiViewport != null ){
			uiViewport.topLeft = m_top_left;
			uiViewport.bottomRight = m_bottom_right;

			// If the UI camera is not found, sourceCamera stays unset.
			GameObject uiCameraObject = GameObject.Find( GameConstants.UI_ROOT_PATH + "/Camera" );
			if( uiCameraObject ){
				uiViewport.sourceCamera = uiCameraObject.GetComponent<Camera>();
			}
		}
	}

	public void SetWindowFactory( IWindowFactory factory ){
		m_move_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
		m_removal_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
		m_accessory_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
	}

	public void SetFurniture( GuildRoomEdit.FurnitureObject furniture_object ){
		if( furniture_object == null ){
			return;
		}

		FurnitureElement furniture_element = furniture_object.furniture.furniture_element;
		if( furniture_element != null ){
			m_right_title_label.text = furniture_element.name;

			PreviewSettingElement preview_element = furniture_element.preview_element;
			if( preview_element != null ){// カメラ設定
				preview_element.PreviewSetting( m_camera );
			}
			// 作業台等を選択した時にカメラアングルが被らないようにずらしておく
			m_camera.transform.localPosition *= 1.5f;


			// Scaling the local position by 1.5 scales the offset from the pivot, so (0,2,-4)
			// becomes (0,3,-6) before the pivot takes the furniture's position and rotation.
			m_camera_pivot.transform.position = furniture_object.transform.position;
			m_camera_pivot.transform.eulerAngles = furniture_object.transform.eulerAngles;// カメラピボットの角度は家具の角度を参照する

			// The marker is created once and then only moved. Setting autoDestroy to false keeps
			// it alive between selections. The callback uses the furniture passed to this call.
			if( !m_target_effect ){
				EffectManager.StartEffect( effect => {
					m_target_effect = effect;
					m_target_effect.autoDestroy = false;
					m_target_effect.transform.position = furniture_object.target_effect_position;
				}, "MARKER_W");
			} else {
				m_target_effect.transform.position = furniture_object.target_effect_position;
			}

			// The move button shows only when neither of the two low bits is set. For example,
			// category 4 gives 4&3=0 and the button shows, while 5 gives 1 and it hides.
			m_move_button_label.transform.parent.gameObject.SetActive( ((furniture_element.placement_category & 3) == 0) );	// 背景でないなら移動可能とする
		}

		// The pedestal check can only hide the move button, never reshow it. If furniture_element
		// was null, the button keeps its earlier state.
		if( m_move_button_label.transform.parent.gameObject.activeSelf ){
			m_move_button_label.transform.parent.gameObject.SetActive( !furniture_object.on_pedestal );	// ひとまず家具設置中はボタンを非アクティブにしておく
		}
		// The accessory button needs a location_count of at least 1.
		m_accessory_button_label.transform.parent.gameObject.SetActive( 0 < furniture_object.location_count );	// ひとまず配置数が0の時非アクティブにしておく
	}

	#region unity_methods
	// Use this for initialization
	void Start () {
		// Closing destroys the parent of this panel, not just the panel.
		m_close_button_label.transform.parent.gameObject.AddComponent<CloseWindowComponent>().destroy_object = transform.parent.gameObject;
		m_move_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_removal_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_accessory_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		// Focus is built after the handlers are added. The cursor order is move, removal,
		// accessory, close.
		UpdateFocus();
	}

	public override void OnChildClick( GameObject component ){
		ButtonCommandComponent button_component = component.GetComponent<ButtonCommandComponent>();
		// Only children that carry a ButtonCommandComponent react to a click.
		if( button_component != null ){
			button_component.Execute();
		}
	}

	public override void OnBackKey(){// 家具編集メニュー
		// The back key acts the same as pressing close.
		OnChildClick( m_close_button_label.transform.parent.gameObject );
	}
	#endregion

	private void UpdateFocus(){
		GameObject[] target_objects = new GameObject[]{ m_move_button_label.transform.parent.gameObject
		                                              , m_removal_button_label.transform.parent.gameObject
		                                              , m_accessory_button_label.transform.parent.gameObject
		                                              , m_close_button_label.transform.parent.gameObject };

		// The earlier focus object is destroyed first, so only one exists at a time.
		if( (m_focus != null) ){
			GameObject.Destroy( m_focus.gameObject );
		}

		m_focus = UIFocusableComponent.CreateAndSetFocus( target_objects, UIFocusableComponent.OperationMode.Cursor, gameObject );
	}

	private void OnDestroy() {
		if( m_camera_pivot != null ) {
			// SRPの解放待ちが残ってると、すぐにDestroyしないとアサートがでるのでImmediateを呼ぶ
			DestroyImmediate( m_camera_pivot );  // カメラは親なので一緒に消える	
		}
		// The marker must be removed here because autoDestroy was turned off.
		if( m_target_effect != null ){
			EffectManager.inst.RemoveEffect( m_target_effect );
		}
	}
}

}
