/*
 * Shows a list of characters ranked by inspection score, a bar for the local player's own rank,
 * paging, an optional help book and a close button. Awake opens the connecting dialog and wires
 * the buttons, the bar-click handler and the labels. Start sends two ranking requests: their
 * callbacks GetRankingDatas and GetMyRankingDatas fill the list and the own-rank bar. Start then
 * sets up cursor focus and closes the dialog. Button clicks go through OnChildClick to each
 * button's command component. Clicking another player's bar hides this window until the profile
 * view it opens calls back.
 */
using UnityEngine;
using System.Collections.Generic;

namespace InspectionRanking
{
	/// <summary>
	/// 勇者指数ランキングウィンドウクラス
	/// </summary>
	public class InspectionRankingWindow : UiPanelControl
	{
		#region prefab
		private const string PREFAB_PATH = "ui/InspectionRanking/InspectionRankingWindow";
		#endregion

		#region UIパーツ
		[SerializeField] private UILabel m_title_label;
		[SerializeField] private UILabel m_close_label;
		[SerializeField] private UITextButton m_close_button;

		[SerializeField] private BarPageControl m_page_control;

		[SerializeField] private GameObject m_helpBookButton;
		#endregion

		#region UIbarListManager
		[SerializeField] private BarListManager m_ranking_list;
		#endregion

		#region 自分のランクBar
		[SerializeField] private InspectionRankingBar m_my_ranking_bar;
		#endregion

		/// <summary>
		/// Set by SetFocus in Start and null before that. The cancel key uses it to move to the
		/// close button, and UpdateFocus refreshes it with the current parts.
		/// </summary>
		private  UIFocusableComponent m_focus;
		
		private HelpBookElement m_helpBookElement;
	
		/// <summary>
		///  作成
		/// </summary>
		/// <returns>The create.</returns>
		public static InspectionRankingWindow Create()
		{
			GameObject obj = CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject,GameConstants.UI_ROOT_PATH, PREFAB_PATH);
			return obj.GetComponent<InspectionRankingWindow>();
		}

		protected override void Awake()
		{
			// Opened before base.Awake and closed at the end of Start, right after both ranking
			// requests are sent.
			CommonUtilBase.CreateConnectDialog();//通信中
			base.Awake();
			SetHelpBookElement();
			m_helpBookButton.AddComponent<ActionCommandComponent>().action = OnClickHelpBook;
			// An empty command component is added first so that SetCloseButtonCommand can find it
			// with GetComponent and set its action.
			m_close_button.gameObject.AddComponent<ActionCommandComponent>();
			m_close_button.SetPanelControl(this);
			SetCloseButtonCommand(delegate
				{
					Close();
				});

			m_ranking_list.SetBarClickAction(ClickRankingBar);
			//ランキング表示中
			m_title_label.text = StringTable.GetStringTable(StringTable.TableData.ItemSet153);
			m_close_button.label_text = StringTable.GetStringTable(StringTable.TableData.Common0);
		}

		private void SetCloseButtonCommand(System.Action command)
		{
			m_close_button.GetComponent<ActionCommandComponent>().action = command;
		}

		private void Close()
		{
			GameObject.DestroyImmediate(gameObject);
		}

		public override void OnBackKey()
		{
			// The back key goes through the normal click path, so the same component and
			// enabled-collider checks apply.
			OnChildClick(m_close_button.gameObject);
		}

		private void Start()
		{
			CommonApi.GetInspectionRankingStart(GetRankingDatas);
			CommonApi.GetMyInspectionRankingStart(GetMyRankingDatas, PlayerController.inst.fieldPlayer.playerNo);

			SetFocus();
			CommonUtilBase.DeleteConnectDialog();//通信中　終了
		}

	      	/// <summary> ヘルプ 　</summary>
		public void SetHelpBookElement()
		{
			var contentInviteElement = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.InspectionRankingBoard);
			// The help button stays visible only if an invite entry exists, is enabled and its
			// help book ID resolves. If any of these fails, m_helpBookElement stays null and the
			// button is hidden.
			if( contentInviteElement != null )
			{
				if (contentInviteElement.Value.isEnable)
				{
					m_helpBookElement = GlobalResources.instance.helpBookData.find(contentInviteElement.Value.help_book_id);
				}
			}

			if (m_helpBookElement == null)
			{
				m_helpBookButton.SetActive(false);
			}
		}

		/// <summary>
		/// フォーカス更新
		/// </summary>
		private void SetFocus()
		{
			m_focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), 
												UIFocusableComponent.OperationMode.Cursor, this.gameObject);
			
			// The cancel key moves the cursor onto the close button instead of closing the window.
			m_focus.onCancelKeyAction = delegate(){
				m_focus.SelectObject(m_close_button.gameObject, false);
			};
		}
		
		private void UpdateFocus()
		{
			if (m_focus != null)
			{
				m_focus.SetParts(GetFocusObjList(), false);
			}
		}
		
		private List<GameObject> GetFocusObjList()
		{
			List<GameObject> objs = new List<GameObject>();
			// The order is close button, page controls, then ranking bars. SetFocus and
			// UpdateFocus both build their focus list from this.
			objs.Add(m_close_button.gameObject);
			objs.AddRange(m_page_control.GetFocusObjList().ToArray());
			objs.AddRange(m_ranking_list.GetFocusObjects());
			return objs;
		}

		/// <summary>
		/// UiPanelControlスクリプトを実装しているUiコンポーネントをクリックしたときに呼ばれる。
		/// </summary>
		public override void OnChildClick(GameObject component)
		{
			ButtonCommandComponent clickedComponent = component.GetComponent<ButtonCommandComponent>();
			Collider col = component.GetComponent<Collider>();
			// A click only acts when the object has a command component and an enabled collider;
			// any other click is ignored.
			if (clickedComponent != null && col != null && col.enabled)
			{
				clickedComponent.Execute();
			}
		}

		/// <summary>
		/// ランキングバーをクリック
		/// </summary>
		/// <param name="bar">Bar.</param>
		public void ClickRankingBar(BarBase bar)
		{
			var data = (InspectionRankingBar.InspectionBarMetaData)bar.MetaData;
			int id = data.id;
			// The player's own entry opens nothing. For anyone else this window is hidden while
			// the profile is open and shown again in its callback, whatever result that callback
			// gets.
			if (id != PlayerController.inst.fieldPlayer.playerNo)
			{
				FriendProfileExec.Create(((result) =>
				                          {
					gameObject.SetActive(true);
				}),
				                          id);
				gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// TOPランク取得完了
		/// </summary>
		/// <param name="ranking_datas">Ranking datas.</param>
		public void GetRankingDatas(InspectionRankingBoardOrderResponsePacket.RankingData[] ranking_datas)
		{
			// An empty array leaves the list's meta data as it was.
			if(ranking_datas.Length > 0)
			{
				int max = ranking_datas.Length;
				int i = 0;
				// Counts the leading entries up to the first rank of 0, which ends the list. Ranks
				// 1, 2, 3, 0, 5 give max 3, so only three bars are built.
				for(int j = 0; j < max; j++)
				{
					if(ranking_datas[j].rank == 0)
					{
						max = i;
						break;
					}
					i++;
				}
				object[] meta_datas = new object[max];
				for (int j = 0; j < max; j++)
				{
					InspectionRankingBoardOrderResponsePacket.RankingData ranking = ranking_datas[j];
					// Each bar gets rank, character number, name and score.
					InspectionRankingBar.InspectionBarMetaData md = new InspectionRankingBar.InspectionBarMetaData(ranking_datas[j].rank, ranking_datas[j].characterNo, ranking_datas[j].characterName, ranking_datas[j].inspection);
					meta_datas[j] = md;
				}
				m_ranking_list.meta_datas = meta_datas;
			}
		}

		/// <summary>
		/// 自分のランキングを取得完了
		/// </summary>
		/// <param name="ranking">Ranking.</param>
		/// <param name="name">Name.</param>
		/// <param name="inspection">Inspection.</param>
		public void GetMyRankingDatas(int ranking, string name, int inspection)
		{
			string characterName = PlayerController.inst.fieldPlayer.playerName;
			// Name and number come from the local field player instead of the name argument, and
			// level comes from player status. Only ranking and inspection are taken from the
			// response.
			InspectionRankingBar.InspectionBarMetaData meta_data = new InspectionRankingBar.InspectionBarMetaData(ranking, PlayerController.inst.fieldPlayer.playerNo, characterName, PlayerController.inst.playerStatus.level, inspection);
			m_my_ranking_bar.MetaData = meta_data;
		}

		/// <summary>
		/// ヘルプ表示
		/// </summary>
		private void OnClickHelpBook()
		{
			if (m_helpBookElement == null)
			{
				return;
			}

			// Hidden while the help book is open and shown again from the help callback.
			gameObject.SetActive(false);
			//ヘルプ
			HelpContentExec.Create((bool res) =>
			                       {
				gameObject.SetActive(true);
			},
			                       m_helpBookElement);
		}
	}
}
