/*
 * Runs a guild furniture sale panel with two bar lists: owned furniture, filterable by category
 * through a pull-down, and the furniture picked for sale. Both lists share one ListSelecter, and
 * the bar commands built in Awake move bars between the lists and then call SelectBarCallBack.
 * That callback pushes the selection into the sale manager, sums its sale GP, switches the sale
 * button and message on or off, and rebuilds cursor focus. Selling hides the panel and opens a
 * confirmation window; on confirm the manager sells, a result window appears, and its OK button
 * runs the back button's command.
 */
using UnityEngine;

namespace GuildRoom {
public class FurnitureSaleWindow : UiPanelControl {
	[SerializeField]
	private UILabel m_left_title_label;
	[SerializeField]
	private UILabel m_check_box_message_label;
	[SerializeField]
	private UILabel m_category_label;
	[SerializeField]
	private UILabel m_back_button_label;
	[SerializeField]
	private UILabel m_right_title_label;
	[SerializeField]
	private UILabel m_total_label;
	[SerializeField]
	private UILabel m_total_value_label;
	[SerializeField]
	private UILabel m_gp_label;
	[SerializeField]
	private UILabel m_gp_value_label;
	[SerializeField]
	private UILabel m_message_label;
	[SerializeField]
	private UILabel m_sale_button_label;
	[SerializeField]
	private PullDownListButton m_pull_down;
	[SerializeField]
	private PullDownBarList m_possession_list;
	[SerializeField]
	private BarListManager m_sale_list;
	[SerializeField]
	private BarPageControl m_bar_page_control;

	public static readonly string kResourcePath = "ui/GuildRoom/FurnitureSaleWindow";

	private ListSelecter<FurnitureBar.BarMetaData> m_furniture_selecter;
	private FurnitureSalePossessionBarCommandSelect m_select_command;
	private FurnitureSaleBarCommandPreview m_select_preview_command;
	private FurnitureSaleSaleBarCommand m_sale_command;
	private FurnitureSaleBarCommandPreview m_sale_preview_command;
	private UIFocusableComponent m_focus = null;
	private IFurnitureSaleManager m_sale_manager = null;

	public FurnitureSaleWindow() {
	}

	/// <summary>
	/// Must be assigned before SetFurnitures, ClickSaleButton or a confirmed sale, which
	/// dereference it without a null check; only SelectBarCallBack tolerates null.
	/// </summary>
	public IFurnitureSaleManager sale_manager {
		get {
			return m_sale_manager;
		}
		set {
			m_sale_manager = value;
		}
	}

	/// <summary>
	/// The check box, back button and sale button are each found as the parent object of their
	/// label, so each label has to stay a direct child of its control.
	/// </summary>
	protected GameObject check_box {
		get {
			return m_check_box_message_label.transform.parent.gameObject;
		}
	}

	protected GameObject[] filter_button_focus_objects {
		get {
			return m_pull_down.GetFocusObjList().ToArray();
		}
	}

	protected GameObject[] possession_list_focus_objects {
		get {
			return m_possession_list.GetFocusObjects();
		}
	}

	protected GameObject[] bar_page_control_focus_objects {
		get {
			return m_bar_page_control.GetFocusObjList().ToArray();
		}
	}

	protected GameObject back_button {
		get {
			return m_back_button_label.transform.parent.gameObject;
		}
	}

	protected GameObject[] sale_list_focus_objects {
		get {
			return m_sale_list.GetFocusObjects();
		}
	}

	protected GameObject sale_button {
		get {
			return m_sale_button_label.transform.parent.gameObject;
		}
	}

	protected string total_value_label_text {
		set {
			m_total_value_label.text = value;
		}
	}

	protected string gp_label_text {
		set {
			m_gp_label.text = value;
		}
	}

	protected string gp_value_label_text {
		set {
			m_gp_value_label.text = value;
		}
	}

	protected ListSelecter<FurnitureBar.BarMetaData> furniture_selecter {
		get {
			return m_furniture_selecter;
		}
	}

	protected Color sale_button_label_color {
		set {
			m_sale_button_label.color = value;
		}
	}

	protected bool message_label_active {
		set {
			m_message_label.gameObject.SetActive(value);
		}
	}

	protected FurnitureSalePossessionBarCommandSelect select_command {
		get {
			return m_select_command;
		}
	}

	protected FurnitureSaleBarCommandPreview select_preview_command {
		set {
			m_select_preview_command = value;
		}
	}

	protected FurnitureSaleSaleBarCommand sale_command {
		get {
			return m_sale_command;
		}
	}

	protected FurnitureSaleBarCommandPreview sale_preview_command {
		set {
			m_sale_preview_command = value;
		}
	}

	protected PullDownBarList possession_list {
		get {
			return m_possession_list;
		}
	}

	protected BarListManager sale_list {
		get {
			return m_sale_list;
		}
	}

	/// <summary>
	/// Builds the selecter and the four bar commands, gives each button its click component, and
	/// fills every label from the string table. Each preview command wraps the matching direct
	/// command, and the preview ones are installed on the lists at the end. Both direct commands
	/// share one selecter and report back through SelectBarCallBack.
	/// </summary>
	protected override void Awake() {
		base.Awake();
		m_back_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, WindowType.HOUSING);
		m_sale_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>().action = ClickSaleButton;
		m_furniture_selecter = new ListSelecter<FurnitureBar.BarMetaData>();
		m_select_command = new FurnitureSalePossessionBarCommandSelect(m_furniture_selecter, m_possession_list, m_sale_list, SelectBarCallBack);
		m_select_preview_command = new FurnitureSaleBarCommandPreview(gameObject, m_select_command, StringTable.GetStringTable(StringTable.TableData.GuildFurnitureSaleSelectPreview));
		m_sale_command = new FurnitureSaleSaleBarCommand(m_furniture_selecter, m_possession_list, m_sale_list, SelectBarCallBack);
		m_sale_preview_command = new FurnitureSaleBarCommandPreview(gameObject, m_sale_command, StringTable.GetStringTable(StringTable.TableData.GuildFurnitureSaleSalePreview));
		m_back_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_sale_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_left_title_label.text = StringTable.GetStringTable(StringTable.TableData.GuildFurnitureSaleLeftTitle);
		m_check_box_message_label.text = StringTable.GetStringTable(StringTable.TableData.GuildFurnitureSaleCheckBoxMessage);
		m_category_label.text = StringTable.GetStringTable(StringTable.TableData.GuildRoomCategory);
		m_back_button_label.text = StringTable.GetStringTable(StringTable.TableData.Back);
		m_right_title_label.text = StringTable.GetStringTable(StringTable.TableData.GuildFurnitureSaleRightTitle);
		m_total_label.text = StringTable.GetStringTable(StringTable.TableData.GuildFurnitureSaleTotal);
		m_total_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GuildGPValue), 0);
		m_gp_label.text = StringTable.GetStringTable(StringTable.TableData.GuildGP);
		m_message_label.text = StringTable.GetStringTable(StringTable.TableData.GuildFurnitureSaleMessage);
		m_sale_button_label.text = StringTable.GetStringTable(StringTable.TableData.GuildFurnitureSaleButton);
		// The value -1 is passed through to the selecter as its selection limit.
		m_furniture_selecter.max_select_amount = -1;
		m_sale_list.list_chagne_event = UpdateFocusObject;
		m_possession_list.bar_command = m_select_preview_command;
		m_sale_list.bar_command = m_sale_preview_command;
	}

	/// <summary>
	/// Builds one category filter per furniture placement entry, then runs SelectBarCallBack once
	/// so the total, sale button and focus start out matching an empty selection.
	/// </summary>
	protected virtual void Start() {
		FurnitureData.PlacementInfo[] infos = FurnitureData.placements;
		ScrollBarPagePanel.FilterInfo[] filter_infos = new ScrollBarPagePanel.FilterInfo[infos.Length];
		for (int i = filter_infos.Length - 1; i >= 0; --i) {
			// info is declared inside the loop body, so each lambda captures its own copy and
			// filters by its own category.
			FurnitureData.PlacementInfo info = infos[i];
			filter_infos[i] = new ScrollBarPagePanel.FilterInfo() {
				labelText = info.name,
				condition = obj => FurnitureBar.CategoryFilter(obj, (byte)info.category)
			};
		}
		m_possession_list.list_chagne_event = UpdateFocusObject;
		m_possession_list.PullDownInit(filter_infos);
		SelectBarCallBack();
	}

	/// <summary>
	/// Needs Awake to have run first, because the ChangeWindowComponent it configures is added
	/// there.
	/// </summary>
	public void SetWindowFactory(IWindowFactory factory) {
		m_back_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
	}

	public virtual void SetGP(long value) {
		m_gp_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GuildGPValue), value);
	}

	/// <summary>
	/// Wraps each Furniture in a BarMetaData at the same index and passes the result to the
	/// overload below.
	/// </summary>
	public void SetFurnitures(Furniture[] furnitures) {
		FurnitureBar.BarMetaData[] meta_datas = new FurnitureBar.BarMetaData[furnitures.Length];
		for (int i = meta_datas.Length - 1; i >= 0; --i) {
			meta_datas[i] = new FurnitureBar.BarMetaData() { furniture = furnitures[i] };
		}
		SetFurnitures(meta_datas);
	}

	/// <summary>
	/// Resets the panel to a new inventory: the selection is cleared, every item goes to the
	/// possession list, and the sale list and the manager's furniture are both emptied. The total
	/// label and the sale button are not refreshed here.
	/// </summary>
	public void SetFurnitures(FurnitureBar.BarMetaData[] meta_datas) {
		m_furniture_selecter.ClearAll();
		m_furniture_selecter.list_datas = meta_datas;

		m_possession_list.meta_datas = meta_datas;
		m_sale_list.meta_datas = new FurnitureBar.BarMetaData[0];
		m_sale_manager.furnitures = new Furniture[0];
	}

	/// <summary>
	/// Clicks on children without a ButtonCommandComponent are ignored.
	/// </summary>
	public override void OnChildClick(GameObject component) {
		ButtonCommandComponent command_component = component.GetComponent<ButtonCommandComponent>();
		if (command_component != null) {
			command_component.Execute();
		}
	}

	/// <summary>
	/// Takes the same path as a click on the back button through OnChildClick.
	/// </summary>
	public override void OnBackKey() {
		m_back_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
	}

	/// <summary>
	/// true installs the preview commands, false installs the direct commands they wrap.
	/// </summary>
	private void OnActivate(bool flag) {
		if (flag) {
			m_possession_list.bar_command = m_select_preview_command;
			m_sale_list.bar_command = m_sale_preview_command;
		} else {
			m_possession_list.bar_command = m_select_command;
			m_sale_list.bar_command = m_sale_command;
		}
	}

	/// <summary>
	/// Turns the current selection into a Furniture array and shares it with the manager. For
	/// example, selecting items whose elements give sale_gp 100 and 250 shows a total of 350, and
	/// an item with no element adds 0. With nothing selected, the total is 0, the sale button is
	/// disabled and grayed, and the message is hidden.
	/// </summary>
	virtual protected void SelectBarCallBack() {
		Furniture[] furniture_array = new Furniture[m_furniture_selecter.select_datas.Length];
		for (int i = furniture_array.Length - 1; i >= 0; --i) {
			furniture_array[i] = m_furniture_selecter.select_datas[i].furniture;
		}
		if (m_sale_manager != null) {
			m_sale_manager.furnitures = furniture_array;
		}
		int sale_gp = 0;
		foreach (Furniture furniture in furniture_array) {
			FurnitureElement element = furniture.furniture_element;
			if (element != null) {
				sale_gp += element.sale_gp;
			}
		}
		SetTotalGPText(sale_gp);
		bool is_enable_sale_button = furniture_array.Length > 0;
		m_sale_button_label.transform.parent.gameObject.GetComponent<UIButton>().isEnabled = is_enable_sale_button;
		m_sale_button_label.color = is_enable_sale_button ? Color.white : Color.gray;
		m_message_label.gameObject.SetActive(is_enable_sale_button);
		UpdateFocusObject();
	}

	virtual protected void SetTotalGPText(int value) {
		m_total_value_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.GuildGPValue), value);
	}

	/// <summary>
	/// The focus component is created on the first call; later calls only swap in the new parts.
	/// The possession list is handed the focus on every call.
	/// </summary>
	protected void UpdateFocusObject() {
		GameObject[] focus_objects = GetFocusObjects();
		if (m_focus == null) {
			m_focus = UIFocusableComponent.CreateAndSetFocus(focus_objects, UIFocusableComponent.OperationMode.Cursor, gameObject);
		} else {
			m_focus.SetParts(new System.Collections.Generic.List<GameObject>(focus_objects), false);
		}
		m_possession_list.SetForcusComponent(m_focus);
	}

	/// <summary>
	/// Collects, in order: the possession bars, the page control, back, the sale bars, the sale
	/// button, the check box, then the pull-down. Subclasses may override this.
	/// </summary>
	virtual protected GameObject[] GetFocusObjects() {
		var focus_object_list = new System.Collections.Generic.List<GameObject>(m_possession_list.GetFocusObjects());
		focus_object_list.AddRange(m_bar_page_control.GetFocusObjList().ToArray());
		focus_object_list.Add(m_back_button_label.transform.parent.gameObject);
		focus_object_list.AddRange(m_sale_list.GetFocusObjects());
		focus_object_list.Add(m_sale_button_label.transform.parent.gameObject);
		focus_object_list.Add(m_check_box_message_label.transform.parent.gameObject);
		focus_object_list.AddRange(m_pull_down.GetFocusObjList().ToArray());
		return focus_object_list.ToArray();
	}

	/// <summary>
	/// The confirmation is given the manager's current furniture array, and this panel stays hidden
	/// until the confirmation closes.
	/// </summary>
	virtual protected void ClickSaleButton() {
		FurnitureSaleConfirmationWindow.Create(OnConfirmationWindowClose, m_sale_manager.furnitures);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// After a confirmed sale the panel is not shown again; the result window's OK button leaves
	/// through the back button instead.
	/// </summary>
	protected void OnConfirmationWindowClose(bool result) {
		if (result) {
			ClickConfirmationWindowSaleButton();
		} else {
			gameObject.SetActive(true);
		}
	}

	private void ClickConfirmationWindowSaleButton() {
		// Success and failure each pick a header and message pair, but both open the same result
		// window with the same OK handler.
		m_sale_manager.Sell((result) => {
			string result_header = StringTable.GetStringTable(StringTable.TableData.GuildFurnitureSaleResultHeader);
			string result_message = StringTable.GetStringTable(StringTable.TableData.GuildFurnitureSaleResultMessage);
			if (result != ServerApiResult.GAMEAPIRESULT_OK) {
				result_header = StringTable.GetStringTable(StringTable.TableData.GuildFurnitureSaleFailedHeader);
				result_message = StringTable.GetStringTable(StringTable.TableData.GuildFurnitureSaleFailedMessage);
			}
			OKWindowWithMultiMessage.Create(ClickResultWindowOKButton, result_header, result_message);
		});
	}

	/// <summary>
	/// Routes the OK through OnChildClick so it runs the back button's command, just as a click on
	/// that button would.
	/// </summary>
	private void ClickResultWindowOKButton() {
		OnChildClick(m_back_button_label.transform.parent.gameObject);
	}
}	// class FurnitureSaleWindow
}	// namespace GuildRoom
