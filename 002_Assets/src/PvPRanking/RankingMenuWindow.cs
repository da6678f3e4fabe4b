/*
 * Builds and runs the ranking menu, a window with PvP, GvG, league and close buttons plus an
 * optional help-book button. Create instantiates the prefab under the UI root, and Awake gives
 * each button an ActionCommandComponent and its localized label. The caller then supplies each
 * button's action through the Set...Command methods. Clicks arrive through OnChildClick, which
 * runs the clicked object's command. The back key goes through the same path as the close button.
 */
using UnityEngine;

namespace PvPRanking
{
	public class RankingMenuWindow : UiPanelControl
	{
		[SerializeField] UILabel m_title_label;

		[SerializeField] UITextButton m_pvp_ranking_button;
		[SerializeField] UITextButton m_gvg_ranking_button;
		[SerializeField] UITextButton m_league_ranking_button;
		[SerializeField] UITextButton m_close_button;

		[SerializeField]
		private GameObject m_helpBookButton;

		private UIFocusableComponent m_focus = null;

		private HelpBookElement m_helpBookElement;
	
		/// <summary>
		/// The returned component is taken from the freshly created prefab instance, so the prefab
		/// must carry a RankingMenuWindow.
		/// </summary>
		public static RankingMenuWindow Create()
		{
			GameObject obj = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, GameConstants.UI_ROOT_PATH, "ui/PvPRanking/RankingMenuWindow", true);
			return obj.GetComponent<RankingMenuWindow>();
		}
		
		protected override void Awake()
		{
			base.Awake();

			// The components added here are what the Set...Command methods later find with
			// GetComponent, so those setters only work once Awake has run; only the help-book
			// button gets its action bound at this point.
			m_pvp_ranking_button.gameObject.AddComponent<ActionCommandComponent>();
			m_gvg_ranking_button.gameObject.AddComponent<ActionCommandComponent>();
			m_league_ranking_button.gameObject.AddComponent<ActionCommandComponent>();
			m_close_button.gameObject.AddComponent<ActionCommandComponent>();
			m_helpBookButton.AddComponent<ActionCommandComponent>().action = OnClickHelpBook;

			m_title_label.text = StringTable.GetStringTable(StringTable.TableData.RANKING_MENU_TITLE);
			m_pvp_ranking_button.label_text = StringTable.GetStringTable(StringTable.TableData.RANKING_MENU_PVP);
			m_gvg_ranking_button.label_text = StringTable.GetStringTable(StringTable.TableData.RANKING_MENU_GVG);
			m_league_ranking_button.label_text = StringTable.GetStringTable(StringTable.TableData.RANKING_MENU_LEAGUE);
			m_close_button.label_text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);
		}

		public void SetPvPRankingButtonCommand(System.Action command)
		{
			m_pvp_ranking_button.GetComponent<ActionCommandComponent>().action = command;
		}

		public void SetGvGRankingButtonCommand(System.Action command)
		{
			m_gvg_ranking_button.GetComponent<ActionCommandComponent>().action = command;
		}

		public void SetLeagueRankingButtonCommand(System.Action command)
		{
			m_league_ranking_button.GetComponent<ActionCommandComponent>().action = command;
		}

		public void SetCloseButtonCommand(System.Action command)
		{
			m_close_button.GetComponent<ActionCommandComponent>().action = command;
		}

		/// <summary>
		/// The help book is resolved only when an invite entry for this window exists and is
		/// enabled; otherwise the button is hidden and m_helpBookElement stays null, which
		/// OnClickHelpBook checks.
		/// </summary>
		public void SetHelpBookElement()
		{
			ContentInviteElement? nullable = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.RankingMenuWindow);
			
			if( nullable != null && nullable.Value.isEnable  )
			{
				m_helpBookElement = GlobalResources.instance.helpBookData.find( nullable.Value.help_book_id );
			}
			
			if( m_helpBookElement == null )
			{
				m_helpBookButton.SetActive( false );
			}
		}
		
		void Start()
		{
			UpdateFocus();
		}
		
		/// <summary>
		/// Any earlier focus object is destroyed before a new one is built, so repeated calls leave
		/// a single cursor over the four buttons from GetFocusObjects.
		/// </summary>
		void UpdateFocus()
		{
			if (m_focus != null)
			{
				GameObject.Destroy(m_focus.gameObject);
			}
			m_focus = UIFocusableComponent.CreateAndSetFocus(
				GetFocusObjects(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		}
		
		protected virtual GameObject[] GetFocusObjects()
		{
			GameObject[] objects = {
				m_pvp_ranking_button.gameObject,
				m_gvg_ranking_button.gameObject,
				m_league_ranking_button.gameObject,
				m_close_button.gameObject
			};
			return objects;
		}
		
		/// <summary>
		/// A command runs only when the clicked object has both a ButtonCommandComponent and an
		/// enabled collider, so disabling a button's collider also blocks its command.
		/// </summary>
		public override void OnChildClick(GameObject component)
		{
			ButtonCommandComponent command_component = component.GetComponent<ButtonCommandComponent>();
			Collider collider = component.GetComponent<Collider>();
			if (command_component != null && collider != null && collider.enabled)
			{
				command_component.Execute();
			}
		}
		
		/// <summary>
		/// Routing through OnChildClick makes the back key obey the same collider check as a real
		/// click on the close button.
		/// </summary>
		public override void OnBackKey()
		{
			OnChildClick(m_close_button.gameObject);
		}
		
		void OnClickHelpBook()
		{
			if( m_helpBookElement == null )
			{
				return;
			}
			
			// The menu stays hidden while the help content is open, and the callback shows it
			// again whatever result it reports.
			gameObject.SetActive( false );
			
			var panel = HelpContentExec.Create( ( bool res) =>
                {
					gameObject.SetActive(true);
				}, m_helpBookElement );
		}
		
		public void Delete()
		{
			Destroy(gameObject);
		}
	}
}
