/*
 * Drives the guild NPC menu. Awake fills the wording labels, looks up an optional help book entry
 * and registers the buttons for cursor focus. Start hides every child and awaits GuildBelongCheck,
 * which fetches guild info and greys out the buttons the player's membership and role don't allow;
 * WindowDisp then shows the menu. Clicks are routed by object name through OnClickTask, guarded by
 * m_isProcessing. Each action hides this menu and opens another window, whose callback either
 * calls WindowDisp to come back here or destroys this object and restores the main UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildNpcMenu : UiPanelControl {
	[SerializeField] private GameObject CreateButton;
	[SerializeField] private UISlicedSprite CreateBack;
	[SerializeField] private UILabel CreateLabel;
	[SerializeField] private UISlicedSprite PointGetBack;
	[SerializeField] private UILabel PointGetLabel;
	[SerializeField] private GameObject m_helpBookButton;
	[SerializeField] private GameObject m_guildStyleButton;
	[SerializeField] private UISlicedSprite m_guildStyleBack;
	[SerializeField] private UILabel m_guildStyleLabel;
	[SerializeField] private GameObject m_guildRoomButton;
	[SerializeField] private UISlicedSprite m_guildRoomBack;
	[SerializeField] private UILabel m_guildRoomLabel;
	private readonly Color32 OFF_BUTTON_COLOR = new Color32 (141, 141, 141, 255);
	private readonly Color32 ON_BUTTON_COLOR = new Color32 (255, 255, 255, 255);

	/// <summary>
	/// Filled by GuildBelongCheck from the fetched guild info. A leaderNo above zero means the
	/// player belongs to a guild.
	/// </summary>
	private int leaderNo;
	private int m_guildLv;
	private bool m_isLeader;
	private bool m_isSubLeader;
	private string m_guildName;
	public bool m_belongFlag;
	public GuildPointGetBag guildPointGetBag;
	public GuildPointGetDetail guildPointGetDetail;
	/// <summary>
	/// Cleared while a point-get shop window exists, so OnBackKey can't destroy this menu
	/// underneath it.
	/// </summary>
	public bool m_enableBack = true;
	/// <summary>
	/// Set while OnClickTask runs, so OnChildClick drops repeated clicks. Cases that only open
	/// another window clear it as soon as that window is created. CreateButton holds it until
	/// GuildCreateTask finishes.
	/// </summary>
	private bool m_isProcessing = false;
	private HelpBookElement m_helpBookElement = null;
	[SerializeField] private UILabel[] WordingLabels;

	protected override void Awake(){
		base.Awake ();
		// Labels are filled by position, so WordingLabels must hold at least six entries in this
		// order.
		WordingLabels [0].text = StringTable.GetStringTable (StringTable.TableData.GUILD_NPC_MENU_CREATE_WORDING);
		WordingLabels [1].text = StringTable.GetStringTable (StringTable.TableData.GUILD_ENTRY_WORDING);
		WordingLabels [2].text = StringTable.GetStringTable (StringTable.TableData.GUILD_POINT_GET_WORDING);
		WordingLabels [3].text = StringTable.GetStringTable (StringTable.TableData.GUILD_NPC_MENU_POINTGET_WORDING);
		WordingLabels [4].text = StringTable.GetStringTable (StringTable.TableData.GUILD_STYLE_WORDING);
		WordingLabels [5].text = StringTable.GetStringTable (StringTable.TableData.GUILD_ROOM_WORDING);

		SetHelpBookElement();
		SetFocus ();
	}

	/// <summary>
	/// The help book entry is resolved only when an invite entry for this window exists and is
	/// enabled. Otherwise the help button is hidden.
	/// </summary>
	private void SetHelpBookElement(){
		var elem = GlobalResources.instance.contentInviteData.Find (UiWindowNameEnum.GuildNpcMenu);
		if(elem != null){
			if(elem.Value.isEnable){
				m_helpBookElement = GlobalResources.instance.helpBookData.find (elem.Value.help_book_id);
			}
		}
		if(m_helpBookElement == null){
			m_helpBookButton.SetActive (false);
		}

	}

	IEnumerator Start(){
		// Children stay hidden until the membership check has set the button states.
		CommonUtilBase.SetChildActiveRecursively(gameObject, false);
		yield return GuildBelongCheck();
		WindowDisp();
	}

	private void ChangeGuildStyleButton(bool _b){
		if(_b){
			m_guildStyleButton.GetComponent<Collider>().enabled = true;
			m_guildStyleBack.color = ON_BUTTON_COLOR;
			m_guildStyleLabel.color = ON_BUTTON_COLOR;
		}else{
			m_guildStyleButton.GetComponent<Collider>().enabled = false;
			m_guildStyleBack.color = OFF_BUTTON_COLOR;
			m_guildStyleLabel.color = OFF_BUTTON_COLOR;
		}
	}

	IEnumerator GuildBelongCheck(){
		CommonUtilBase.CreateConnectDialog();
		GuildMemberInfo[] _members = null;
		yield return CommonApi.GetGuildInfoStart((info, member) => {
			leaderNo = info.leader_no;
			m_guildLv = info.lv;
			m_guildName = info.name;
			_members = member;
		}, 0, true);

		// A member who isn't the leader sees the disband wording, but that button is disabled and
		// the style button is greyed out.
		if (leaderNo > 0) {
			CreateLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_NPC_MENU_DESTORY_WORDING);
			if (leaderNo != PlayerController.inst.fieldPlayer.playerNo) {
				CreateButton.GetComponent<Collider>().enabled = false;
				CreateBack.color = OFF_BUTTON_COLOR;
				CreateLabel.color = OFF_BUTTON_COLOR;
				ChangeGuildStyleButton(false);
			};
			m_belongFlag = true;
			m_isLeader = leaderNo == PlayerController.inst.fieldPlayer.playerNo;
			if(_members != null){
				// Sub-leader status comes from the player's own entry in the member list, matched
				// by comparing charactor_no with the field player's number.
				var member = System.Array.Find(_members, info => PlayerController.inst.fieldPlayer.playerNo == info.charactor_no);
				m_isSubLeader = member.sub_leader_flg == 1;
			}
		}else{
			CreateLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_ENTRY_WORDING);
			m_belongFlag = false;
			// Without a guild, the point get, guild room and style buttons are greyed out and
			// their colliders disabled, which leaves entry as the only guild action.
			PointGetBack.transform.parent.GetComponent<Collider>().enabled = false;
			PointGetBack.color = OFF_BUTTON_COLOR;
			PointGetLabel.color = OFF_BUTTON_COLOR;
			m_guildRoomBack.transform.parent.GetComponent<Collider>().enabled = false;
			m_guildRoomBack.color = OFF_BUTTON_COLOR;
			m_guildRoomLabel.color = OFF_BUTTON_COLOR;
			ChangeGuildStyleButton(false);
		}
		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Runs whenever a sub-window returns here. Reactivating all children would also show the help
	/// book button, so it is hidden again when there is no entry. Style selection needs leader or
	/// sub-leader rank and guild level 2 or more. For example, a sub-leader in a level 1 guild gets
	/// it greyed out, and a leader in a level 2 guild gets it enabled.
	/// </summary>
	public void WindowDisp(){
		CommonUtilBase.SetActiveRecursively(gameObject, true);
		ChangeGuildStyleButton((m_isLeader || m_isSubLeader) && m_guildLv >= 2);
		if(m_helpBookElement == null){
			m_helpBookButton.SetActive (false);
		}
		m_isProcessing = false;
	}

	public IEnumerator GuildCreateTask(){
		CommonUtilBase.CreateConnectDialog();
		bool enable = false;
		bool? last_result = null;
		yield return CommonApi.GetGuildApplicationStart((in_enable, in_no, in_result) => {
			enable = in_enable;
			last_result = in_result;
		});
		// Whenever the application query reports a last result, the pending application is
		// cancelled, and the cancel callback does nothing.
		if (last_result.HasValue) {
			CommonApi.CancelGuildApplicationStart((obj) => {
			});
		}
		CommonUtilBase.DeleteConnectDialog();
		// When the query reports enable as true, only an OK message is shown and the menu returns
		// once it is dismissed; neither create nor disband is opened.
		if (enable) {
			CommonUtilBase.SetActiveRecursively(gameObject, false);
			OkWindowExec.Create((res) => {
				WindowDisp();
			}, StringTable.GetStringTable(StringTable.TableData.CREATE_GUILD_WINDOW_TITLE),
			   StringTable.GetStringTable(StringTable.TableData.GUILD_NPC_MENU_ENABLE_MESSAGE1) + "\n" + StringTable.GetStringTable(StringTable.TableData.GUILD_NPC_MENU_ENABLE_MESSAGE2));
			yield break;
		}
		CommonUtilBase.SetActiveRecursively(gameObject, false);
		// Non-members get the creation window and members get the disband window. A Close result
		// ends the menu; any other result comes back here.
		if (!m_belongFlag) {
			GuildCreateExec.Create((res) => {
				if (res == GuildManager.Result.Close) {
					UIManager.MainUIVisible = true;
					DestroyImmediate (this.gameObject);
				} else {
					WindowDisp();
				}
			});
		} else {
			GuildBreakupExec.Create((res) => {
				if (res == GuildManager.Result.Close) {
					UIManager.MainUIVisible = true;
					DestroyImmediate (this.gameObject);
				} else {
					WindowDisp();
				}
			});
		}
	}

	public override void OnChildClick(GameObject component){
		if (m_isProcessing) {
			return;
		}
		StartCoroutine(OnClickTask(component));
	}

	IEnumerator OnClickTask(GameObject component){
		m_isProcessing = true;
		// Dispatch depends on the clicked object's name matching these strings exactly. Names that
		// don't match do nothing.
		switch (component.name){
		case "CreateButton":
			yield return GuildCreateTask();
			break;
		case "PointGetButton":
			CommonUtilBase.SetActiveRecursively(gameObject, false);
				// The selection window offers single and bulk point get. Each callback receives
				// the four filter flags and starts the matching coroutine.
				GuildPointGetSelect.Create((IsNoDetailCheck, IsCntCheck, IsNoUpgradeItemCheck, IsNoRareItemCheck) => {
					CommonUtilBase.StartCoroutine(PointGetExec(IsNoDetailCheck, IsCntCheck, IsNoUpgradeItemCheck, IsNoRareItemCheck));},
					(IsNoDetailCheck, IsCntCheck, IsNoUpgradeItemCheck, IsNoRareItemCheck) => {
					CommonUtilBase.StartCoroutine(PointBulkGetExec(IsNoDetailCheck, IsCntCheck, IsNoUpgradeItemCheck, IsNoRareItemCheck));});
			break;
		case "CloseButton":
			UIManager.MainUIVisible = true;
			DestroyImmediate (this.gameObject);
			break;
		case "StyleSelectButton":
			CommonUtilBase.SetActiveRecursively(gameObject, false);
			// The style tutorial message comes first. The style menu and detail windows are
			// created only after it is dismissed.
			OkWindowExec.Create((_res) => {
				CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildStyleMenuWindow");
				CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildStyleDetailWindow");
			}, StringTable.GetStringTable(StringTable.TableData.GUILD_STYLE_TUTORIAL_TITLE), StringTable.TrimDoubleQuotes(StringTable.GetStringTable(StringTable.TableData.GUILD_STYLE_TUTORIAL_MESSAGE)));
			break;
		case "GuildRoomButton":
				OnGuildRoomButton ();
			break;
		case "HelpBookButton":
			OnClickHelpBook();
			break;
		}
		m_isProcessing = false;
	}

	/// <summary>
	/// Does nothing while a point-get shop window is open.
	/// </summary>
	public override void OnBackKey(){
		if (m_enableBack == false) {
			return;
		}
		UIManager.MainUIVisible = true;
		DestroyImmediate (this.gameObject);
	}

	private void OnClickHelpBook(){
		if(m_helpBookElement == null){
			return;
		}
		// Only this object is deactivated, not its children one by one, and the help content
		// callback reactivates it.
		this.gameObject.SetActive (false);
		var helpcontenttask = HelpContentExec.Create (m_ => {
			this.gameObject.SetActive (true);
		}, m_helpBookElement);
	}

	private void SetFocus(){
		List<GameObject> furiwakeButtonList = new List<GameObject>();
		furiwakeButtonList.Add (CreateButton);
		furiwakeButtonList.Add (m_guildStyleButton);
		furiwakeButtonList.Add (PointGetLabel.transform.parent.gameObject);
		furiwakeButtonList.Add (m_guildRoomButton);
		furiwakeButtonList.Add (transform.Find ("CloseButton").gameObject);
		furiwakeButtonList.Add (m_helpBookButton);
		UIFocusableComponent.CreateAndSetFocus(furiwakeButtonList.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}

	private IEnumerator PointGetExec(bool IsNoDetailCheck, bool IsCntCheck, bool IsNoUpgradeItemCheck, bool IsNoRareItemCheck){
		// The four filter flags are copied onto the shop manager before it is switched into guild
		// point get mode.
		Object shopPrefab = Resources.Load("ui/ShopWindow/ShopWindowManager");
		GameObject shopUI = Instantiate (shopPrefab) as GameObject;
		shopUI.name = shopPrefab.name;
		var shopMane = shopUI.GetComponent<ShopWindowManager>();
		shopMane.IsNoDetailCheck = IsNoDetailCheck;
		shopMane.IsCntCheck = IsCntCheck;
		shopMane.IsNoUpgradeItemCheck = IsNoUpgradeItemCheck;
		shopMane.IsNoRareItemCheck = IsNoRareItemCheck;
		shopMane.SetGuildPointGet();

		m_enableBack = false;
		// Polls once per frame until the shop window is destroyed. Unity's overloaded null check
		// becomes true once the object is gone.
		while (shopUI != null) {
			yield return null;
		}
		m_enableBack = true;

		UIManager.MainUIVisible = false;
		WindowDisp();
	}

	/// <summary>
	/// Same flow as PointGetExec, except the shop is put into bulk guild point get mode.
	/// </summary>
	private IEnumerator PointBulkGetExec(bool IsNoDetailCheck, bool IsCntCheck, bool IsNoUpgradeItemCheck, bool IsNoRareItemCheck){
		Object shopPrefab = Resources.Load("ui/ShopWindow/ShopWindowManager");
		GameObject shopUI = Instantiate (shopPrefab) as GameObject;
		shopUI.name = shopPrefab.name;
		var shopMane = shopUI.GetComponent<ShopWindowManager>();
		shopMane.IsNoDetailCheck = IsNoDetailCheck;
		shopMane.IsCntCheck = IsCntCheck;
		shopMane.IsNoUpgradeItemCheck = IsNoUpgradeItemCheck;
		shopMane.IsNoRareItemCheck = IsNoRareItemCheck;
		shopMane.SetGuildPointBulkGet();

		m_enableBack = false;
		while (shopUI != null) {
			yield return null;
		}
		m_enableBack = true;

		UIManager.MainUIVisible = false;
		WindowDisp();
	}

	private void OnGuildRoomButton(){
		// Does nothing without a GuildManager instance. Otherwise a true result from the guild
		// room closes the menu and restores the main UI, and false brings the menu back.
		if (!GuildManager.m_inst) {
			return;
		}
		CommonUtilBase.SetActiveRecursively(gameObject, false);
		GuildManager.m_inst.GuildRoomExec ((res) => {
			if (res) {
				UIManager.MainUIVisible = true;
				DestroyImmediate (this.gameObject);
			} else {
				WindowDisp ();
			}
		}, m_guildName);
	}
}
