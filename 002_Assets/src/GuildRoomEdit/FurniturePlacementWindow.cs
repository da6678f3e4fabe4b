/*
 * Builds a furniture placement window: a list whose first bar is the chosen furniture pattern,
 * followed by one bar per numbered placement slot of a category, plus close and placement buttons
 * and a separate preview camera. Awake adds ChangeWindowComponents to the buttons' parents and
 * creates the camera, and SetWindowFactory must give those components a factory before a button
 * command runs. SetPlacementInfo fills the list, clicks its first bar and rebuilds cursor focus,
 * which Start and every list change also rebuild. Bar commands write the selected name into the
 * right title label and retarget the placement button's next window.
 */
using System.Collections.Generic;
using UnityEngine;
using GuildRoom;


namespace GuildRoomEdit {


public class FurniturePlacementWindow : UiPanelControl
{
	public static readonly string kResourcePath = "ui/GuildRoomEdit/FurniturePlacementWindow";
	[SerializeField]
	private UILabel				m_left_title_label		= null;
	protected UILabel left_title_label{ get { return m_left_title_label; }}
	[SerializeField]
	private UILabel				m_close_button_label		= null;
	[SerializeField]
	private UILabel				m_placement_button_label	= null;
	protected UILabel placement_button_label{ get { return m_placement_button_label; }}
	[SerializeField]
	private UILabel				m_right_title_label		= null;
	protected UILabel right_title_label{ get { return m_right_title_label; }}

	/// <summary>
	/// Recreated by UpdateFocus, which destroys the previous one's GameObject first so only one
	/// focus helper exists at a time.
	/// </summary>
	private UIFocusableComponent m_focus = null;

	[SerializeField]
	private MultiTypeBarListManager m_scroll_panel	= null;
	protected MultiTypeBarListManager scroll_panel { get { return m_scroll_panel; }}

	[SerializeField]
	private Transform		m_top_left		= null;
	[SerializeField]
	private Transform		m_bottom_right	= null;
	[SerializeField]
	private GameObject		m_camera_prefab	= null;

	/// <summary>
	/// Instantiated in Awake as its own GameObject rather than as a child, so OnDestroy has to
	/// destroy it explicitly.
	/// </summary>
	private Camera			m_camera = null;
	protected Camera camera { get { return m_camera; }}


	/// <summary>
	/// Handles the pattern bar. It copies the bar's label into the title, points the placement
	/// button at the wall or ceiling window for the furniture's category and applies the
	/// furniture's preview settings to the camera.
	/// </summary>
	public class PatternBarCommand : IBarCommand
	{
		private UILabel	m_label	= null;
		private ChangeWindowComponent	m_placement_button_command	= null;
		private Camera	m_preview_camera	= null;
		private UIViewport	m_viewport		= null;

		public PatternBarCommand( UILabel label, ChangeWindowComponent placement_button_command, Camera preview_camera ){
			m_label						= label;
			m_placement_button_command	= placement_button_command;
			m_preview_camera			= preview_camera;
			m_viewport					= m_preview_camera.GetComponent<UIViewport>();
		}
		
		public void Execute(BarBase bar){
			m_label.text = bar.GetComponent<GuildRoom.FurnitureBar>().name_label_text;
			GuildRoom.FurnitureBar.BarMetaData meta_data = (GuildRoom.FurnitureBar.BarMetaData)bar.MetaData;

			FurnitureElement element = meta_data.furniture.furniture_element;
			if( element != null ){
				// Wall is the fallback, so a category other than wall or ceiling still leads to
				// the wall window. With no element, the button keeps its previous target and the
				// preview is left unchanged.
				int next_window_type = (int)FurnitureData.UiWindow.WALL;
				switch( element.placement_category )
				{
					case (byte)FurnitureData.PlacementCategory.kWall:
						next_window_type = (int)FurnitureData.UiWindow.WALL;
						break;
					case (byte)FurnitureData.PlacementCategory.kCeiling:
						next_window_type = (int)FurnitureData.UiWindow.CEILING;
						break;
				}
				m_placement_button_command.next_window_type = next_window_type;

				PreviewSettingElement preview_element = GetPreviewSettingElement(element);
				if( preview_element != null ){
					preview_element.PreviewSetting( m_preview_camera );
				}
			}
		}

		/// <summary>
		/// Virtual, so a subclass can choose another preview setting; a null result leaves the
		/// camera as it is.
		/// </summary>
		protected virtual PreviewSettingElement GetPreviewSettingElement( FurnitureElement furniture ){
			return furniture.preview_element;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// ChangeWindowComponentを付ける
		var close = m_close_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>();
		// Close returns to the menu window. The placement button starts at the wall window and is
		// later retargeted by the bar commands.
		close.Set( gameObject , (int)FurnitureData.UiWindow.MENU );
		var placement = m_placement_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>();
		placement.Set( gameObject , (int)FurnitureData.UiWindow.WALL );

		// カメラを作成する
		GameObject camera_object = GameObject.Instantiate(m_camera_prefab);
		m_camera = camera_object.GetComponent<Camera>();
		// The preview viewport is bounded by the two marker transforms. The source camera is set
		// only when the UI root camera is found; otherwise it keeps the prefab's value.
		var viewport = m_camera.GetComponent<UIViewport>();
		viewport.topLeft		= m_top_left;
		viewport.bottomRight	= m_bottom_right;
		var ui_root_camera = GameObject.Find(GameConstants.UI_ROOT_PATH + "/Camera");
		if( ui_root_camera )
			viewport.sourceCamera = ui_root_camera.GetComponent<Camera>();
	}

	// 予めファクトリを登録して置かないと、登録が出来ないのでAwakeでは無くて コマンドが実行される前に呼び出してほしい
	public void SetWindowFactory(IWindowFactory factory)
	{
		// These lookups rely on Awake having already added the components; before Awake,
		// GetComponent returns null and the assignment throws.
		m_close_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
		m_placement_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
	}


	// Use this for initialization
	private void Start(){
		// Each button's parent gets this panel as its panelControll, linking its clicks to this
		// window.
		m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_placement_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_close_button_label.text = StringTable.GetStringTable((StringTable.TableData)0);
		m_placement_button_label.text = StringTable.GetStringTable((StringTable.TableData)4814);


		// ダイナミックスクロールパネルのリストの変化をイベントに登録
		m_scroll_panel.list_chagne_event = UpdateFocus;

		// The first focus covers whatever the list already holds, plus both buttons.
		UpdateFocus();
	}


	/// <summary>
	/// Replaces the whole list: the pattern bar first, then one bar per slot numbered 1 to the
	/// category's placement count. Both bar commands share the same title label, placement button
	/// and camera.
	/// </summary>
	public virtual void SetPlacementInfo( Furniture pattern, CeilingWallPlaceInfo[] place_infos, FurnitureData.PlacementCategory category, ISelectPlacementManager select_placement_manager ){
		var infos = new List<MultiTypeBarListManager.BarInfo>();

		Object pattern_bar = Resources.Load(GuildRoom.FurnitureBar.kResourcePath);
		Object placement_bar = Resources.Load(FurniturePlacementBar.kResourcePath);


		PatternBarCommand	pattern_command			= new PatternBarCommand( m_right_title_label , m_placement_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>() , m_camera );
		FurniturePlacementBarCommand	table_command			= new FurniturePlacementBarCommand( m_camera , m_right_title_label , m_placement_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>() , select_placement_manager);


		{
			// パターン
			GuildRoom.FurnitureBar.BarMetaData	meta_data	= new GuildRoom.FurnitureBar.BarMetaData();
			meta_data.furniture = pattern;
			infos.Add(new MultiTypeBarListManager.BarInfo { bar_prefab = pattern_bar, meta_data = meta_data, command = pattern_command });
		}

		// Example: with a count of 3 and place_infos holding only slot 2, slots 1 and 3 keep empty
		// furniture with id and uid 0, and slot 2 gets the given info.
		int max_placment_num = GlobalResources.instance.furniturePlacementData.GetNumberPlaced( (byte)category );
		FurniturePlacementBar.BarMetaData[] meta_datas = new FurniturePlacementBar.BarMetaData[ max_placment_num ];
		for( int i = 0 ; i < max_placment_num ; ++i ){
			meta_datas[i] = new FurniturePlacementBar.BarMetaData();
			meta_datas[i].place_info = new CeilingWallPlaceInfo{ furniture = new GuildRoom.Furniture{id=0,uid=0} , placement_no = (i+1) };
			meta_datas[i].category = category;
		}
		// placement_no is 1-based. A number outside 1 to the count throws
		// IndexOutOfRangeException, and for a duplicate number the later entry wins.
		foreach( CeilingWallPlaceInfo place_info in place_infos ){
			meta_datas[place_info.placement_no-1].place_info = place_info;
		}
		for( int i = 0 ; i < max_placment_num ; ++i ){
			// テーブル
			FurniturePlacementBar.BarMetaData	meta_data	= meta_datas[i];
			infos.Add(new MultiTypeBarListManager.BarInfo { bar_prefab = placement_bar, meta_data = meta_data, command = table_command});
		}

		m_scroll_panel.bar_infos = infos.ToArray();
		// bar_infos must be set before this call, so that the first bar, the pattern bar, is the
		// one selected.
		m_scroll_panel.FirstBarClick();

		// 左ラベルをカテゴリごとに変更
		var placement_info = FurnitureData.GetPlacementInfo( category );
		// With no placement info for the category, the left title keeps its previous text.
		if( placement_info != null ){
			m_left_title_label.text = placement_info.name;
		}

		UpdateFocus();
	}

	/// <summary>
	/// Clicks on children without a ButtonCommandComponent are ignored.
	/// </summary>
	public override void OnChildClick(GameObject component){
		var button_command = component.GetComponent<ButtonCommandComponent>();
		if( button_command != null ){
			button_command.Execute();
		}
	}
	public override void OnBackKey(){
		// 閉じるボタンが押されてように
		m_close_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
	}

	/// <summary>
	/// Focus order is the list's bars, then the close button, then the placement button.
	/// </summary>
	protected void UpdateFocus(){
		var objects = new List<GameObject>();

		objects.AddRange( m_scroll_panel.GetFocusObjects() );
		objects.Add( m_close_button_label.transform.parent.gameObject );
		objects.Add( m_placement_button_label.transform.parent.gameObject );

		if( m_focus != null )	GameObject.Destroy(m_focus.gameObject);
		m_focus = UIFocusableComponent.CreateAndSetFocus( objects.ToArray() , UIFocusableComponent.OperationMode.Cursor , gameObject );
	}

	void OnDestroy(){
		if( m_camera != null ){
			GameObject.Destroy( m_camera.gameObject );
		}
	}
}


}
