/*
 * Builds a guild battle result screen from one response packet: a bar for the player's own leader
 * guild, a ranking list of leader guilds, and a list of member guilds for whichever bar is
 * clicked. Create gets the window from CommonApiBase.CreateUi and stores the packet, which Start
 * then reads through SetupDisp, so the packet must be set before Start runs. Each click on a bar
 * with member guilds refills the guild list and rebuilds the focus parts. The close button and the
 * back key both only raise onClickClose, so closing is up to its listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace AsfGuildBattle
{
	public class ResultWindow : UiPanelControl
	{
		[SerializeField] private UILabel _leftTitleLabel;
		[SerializeField] private UILabel _rightTitleLabel;
		[SerializeField] private UILabel _closeButtonLabel;
		[SerializeField] private GameObject _closeButton;
		[SerializeField] private BarListManager _rankingBarListManager;
		[SerializeField] private BarPageControl _rankingPageInput;
		[SerializeField] private BarListManager _guildBarListManager;
		[SerializeField] private BarPageControl _guildPageInput;
		[SerializeField] private ResultBar _myTeamBar;
		private ClickEvent _onClickClose = new ClickEvent ();

		private UILabel	leftTitleLabel	{ get { return _leftTitleLabel; } }
		private UILabel	rightTitleLabel	{ get { return _rightTitleLabel; } }
		private UILabel	closeButtonLabel	{ get { return _closeButtonLabel; } }
		private GameObject	closeButton	{ get { return _closeButton; } }
		private BarListManager rankingBarListManager { get { return _rankingBarListManager; } }
		private BarPageControl rankingPageInput { get { return _rankingPageInput; } }
		private BarListManager guildBarListManager { get { return _guildBarListManager; } }
		private BarPageControl guildPageInput { get { return _guildPageInput; } }
		private ResultBar myTeamBar { get { return _myTeamBar; } }
		public ClickEvent onClickClose { get { return _onClickClose; } }

		public static ResultWindow Create(AsfGuildBattleGetResultResponsePacket _responsePacket) {
			ResultWindow window = CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "ui/AsfGuildBattle/ResultWindow", false).GetComponent<ResultWindow>();
			window.responsePacket = _responsePacket;
			return window;
		}

		private AsfGuildBattleGetResultResponsePacket responsePacket {get;set;}

		#region unity methods
		protected override void Awake() {
			base.Awake ();

			leftTitleLabel.text = StringTable.GetStringTable ((StringTable.TableData)5098);
			closeButtonLabel.text = StringTable.GetStringTable ((StringTable.TableData)0);
		}
		// Use this for initialization
		private void Start ()
		{
			SetupDisp();
		}
		#endregion

		#region override methods
		public override void OnChildClick (GameObject component)
		{
			if (component == closeButton) {
				onClickClose.Invoke();
			}
		}

		public override void OnBackKey ()
		{
			onClickClose.Invoke();
		}
		#endregion

		#region private methods
		private void SetupDisp () {
			ResultBar.BarMetaData temp = new ResultBar.BarMetaData();
			temp.rank = responsePacket.myRank;
			temp.coreKill = responsePacket.myTotalCoreKill;
			temp.name = responsePacket.myLeaderGuildName;
			// The null check sits in the loop condition, so a missing infoS skips the search; if
			// no leader guild number matches, guildData keeps its constructed value.
			for (int i = 0; responsePacket.infoS != null && i < responsePacket.infoS.Length; i++) {
				if (responsePacket.myLeaderGuildNo == responsePacket.infoS[i].leaderGuildNo) {
					temp.guildData = responsePacket.infoS[i].guildData;
					break;
				}
			}
			myTeamBar.MetaData = temp;
			// The own bar shares the ranking click handler, so clicking it shows its guildData in
			// the guild list.
			myTeamBar.onClickEvent = ClickRankingBar;

			SetRankings();

			// Runs after SetRankings has assigned the bars and the click action.
			rankingBarListManager.FirstBarClick();

			SetFocus();
		}
		
		private void SetRankings () {
			// With a null or empty infoS the ranking list gets no data and no click action.
			if (responsePacket.infoS != null && responsePacket.infoS.Length > 0) {
				ResultBar.BarMetaData[] temps = new ResultBar.BarMetaData[responsePacket.infoS.Length];
				for (int i = 0; i < responsePacket.infoS.Length; i++) {
					temps[i] = new ResultBar.BarMetaData();
					temps[i].rank = responsePacket.infoS[i].rank;
					temps[i].coreKill = responsePacket.infoS[i].totalCoreKillCount;
					temps[i].name = responsePacket.infoS[i].leaderGuildName;
					temps[i].guildData = responsePacket.infoS[i].guildData;
					temps[i].enableChange = true;
				}
				rankingBarListManager.meta_datas = temps;

				rankingBarListManager.SetBarClickAction(ClickRankingBar);
			}
		}
		#endregion		

		/// <summary>
		/// Does nothing unless the bar carries at least one member guild, so the guild list keeps
		/// its previous contents. For example, a bar with three member guilds yields three
		/// guild-style bars and the title shows the first one's name.
		/// </summary>
		private void ClickRankingBar (BarBase bar) {
			ResultBar.BarMetaData metaData = (ResultBar.BarMetaData)bar.MetaData;

			if (metaData != null && metaData.guildData != null && metaData.guildData.Length > 0) {
				// The page goes back to 1 before the new data replaces the old list.
				guildPageInput.NowPage = 1;

				ResultBar.BarMetaData[] temps = new ResultBar.BarMetaData[metaData.guildData.Length];
				for (int i = 0; i < metaData.guildData.Length; i++) {
					temps[i] = new ResultBar.BarMetaData();
					temps[i].coreKill = metaData.guildData[i].coreKillCount;
					temps[i].name = metaData.guildData[i].guildName;
					temps[i].guildBarStyle = true;
				}
				guildBarListManager.meta_datas = temps;

				guildBarListManager.ScrollReset();

				rightTitleLabel.text = temps[0].name;

				SetFocus();
			}
		}


		private UIFocusableComponent currentFocusCom { get; set; }

		private void SetFocus()
		{
			// UnityEngine.Object converts to false when null or destroyed, so the focus component
			// is created once and later calls only replace its parts.
			if (currentFocusCom) {
				currentFocusCom.SetParts(GetFocusObjList(), false);
			} else {
				currentFocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject );
			}
		}
		
		/// <summary>
		/// Parts are added in this order: ranking bars, ranking pager, close button, guild bars,
		/// guild pager.
		/// </summary>
		private List<GameObject> GetFocusObjList() {
			List<GameObject> objs = new List<GameObject> ();

			objs.AddRange (rankingBarListManager.GetFocusObjects ());
			objs.AddRange (rankingPageInput.GetFocusObjList ());
			objs.Add (closeButton);
			objs.AddRange (guildBarListManager.GetFocusObjects ());
			objs.AddRange (guildPageInput.GetFocusObjList ());

			return objs;
		}

		/// <summary>
		/// An argument-free UnityEvent, so listeners receive no information about what triggered
		/// the close.
		/// </summary>
		public class ClickEvent : UnityEvent { }
	}
}
