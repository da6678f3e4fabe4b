/*
 * Runs the mining screen panel. Awake builds a MiningBarCommand, and the Set methods fill in its
 * window factory, selected frame manager and mining manager. Start gives the command to the bar
 * list. SetSituations turns frame situations into bar metadata. Child taps run their
 * ButtonCommandComponent unless the processing flag is set. The help button opens help content
 * chosen by facility kind, hiding this window until the help closes.
 */
using UnityEngine;

namespace GuildRoomMining {
	/// <summary>
	/// 鉱山画面
	/// </summary>
	public class MiningWindow : UiPanelControl {

		/// <summary>
		/// リソースパス
		/// </summary>
		public static readonly string kResourcePath = "ui/GuildRoomMining/MiningWindow";

		/// <summary>
		/// タイトルラベル設定
		/// </summary>
		public string title_text {
			set {
				m_title_label.text = value;
			}
		}

		/// <summary>
		/// 処理中フラグ
		/// </summary>
		public bool isProcessing {
			set {
				m_isProcessing = value;
			}
		}

		/// <summary>
		/// Awake
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			// The Set methods below write into this command, so they depend on Awake having run
			// first.
			m_bar_command = new MiningBarCommand();
			m_bar_command.window_object = gameObject;
			m_bar_command.mining_window = gameObject.GetComponent<MiningWindow>();
			m_isProcessing = false;
		}

		/// <summary>
		/// 窓口ファクトリを設定
		/// <param name="factory">窓口ファクトリ</param>
		/// </summary>
		public void SetWindowFactory(IWindowFactory factory)
		{
			m_bar_command.factory = factory;
		}

		/// <summary>
		/// 選択枠管理マネージャを設定
		/// </summary>
		/// <param name="select_frame_manager">選択枠管理マネージャ</param>
		public void SetSelectFrameManager(GuildRoomField.ISelectFrameManager select_frame_manager)
		{
			m_bar_command.select_frame_manager = select_frame_manager;
		}

		/// <summary>
		/// 鉱山マネージャを設定
		/// </summary>
		/// <param name="mining_manager">鉱山マネージャ</param>
		public void SetMiningManager(IMiningManager mining_manager)
		{
			m_bar_command.mining_manager = mining_manager;
		}

		/// <summary>
		/// ヘルブックデータを設定
		/// </summary>
		/// <param name="kind">施設のタイプ</param>
		public void SetHelpBookElement(GuildRoomFarmKind kind)
		{
			// Every kind other than kTree uses the mine entry.
			UiWindowNameEnum window_name = UiWindowNameEnum.MiningWindow_Mine;
			if (kind == GuildRoomFarmKind.kTree) {
				window_name = UiWindowNameEnum.MiningWindow_Tree;
			}
			var content_invite = GlobalResources.instance.contentInviteData.Find(window_name);
			if (content_invite.HasValue) {
				// 有効
				if (content_invite.Value.isEnable) {
					m_helpBookElement = GlobalResources.instance.helpBookData.find(content_invite.Value.help_book_id);
				}
			}
			// The help button is hidden when the invite entry is missing or disabled, or when no
			// help book matches its id.
			if (m_helpBookElement == null) {
				m_helpBookButton.SetActive(false);
			}
		}

		/// <summary>
		/// Startイベント
		/// </summary>
		void Start()
		{
			// Tapping close destroys the window's parent object, not just this panel.
			m_close_button_label.transform.parent.gameObject.AddComponent<CloseWindowComponent>().destroy_object = transform.parent.gameObject;
			m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.NameTable_Cancel);
			m_helpBookButton.AddComponent<ActionCommandComponent>().action = OnClickHelpBook;
			// The bar list gets the command built in Awake, already filled in by any Set calls
			// made before Start.
			m_bar_list.bar_command = m_bar_command;
		}

		/// <summary>
		/// バーの設定
		/// </summary>
		/// <param name="action_name">アクション名(植える、刈り取る等)</param>
		/// <param name="situations">バー情報</param>
		public void SetSituations(string action_name, GuildRoomField.FrameSituation[] situations)
		{
			MiningBar.BarMetaData[] metaDatas = new MiningBar.BarMetaData[situations.Length];
			// Each index i is the same in both arrays, so bar order matches situation order even
			// though the loop runs backward.
			for (int i = metaDatas.Length - 1; i >= 0; i--) {
				metaDatas[i] = new MiningBar.BarMetaData();
				metaDatas[i].action_name = action_name;
				metaDatas[i].situation = situations[i];
			}

			// 値を与える
			m_bar_list.meta_datas = metaDatas;
		}

		/// <summary>
		/// 子オブジェクトタッチ時処理
		/// </summary>
		/// <param name="component">子オブジェクト</param>
		public override void OnChildClick(GameObject component)
		{
			// 処理中なら抜ける
			if (m_isProcessing) {
				// While the processing flag is set, all child taps are ignored.
				return;
			}
			var command = component.GetComponent<ButtonCommandComponent>();
			if (command != null) {
				// コマンドの実行
				command.Execute();
			}
		}

		/// <summary>
		/// バックキー時処理
		/// </summary>
		public override void OnBackKey()
		{
			// Runs the command on the close button's object, like tapping close. Unlike
			// OnChildClick, it does not check the processing flag.
			m_close_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
		}

		/// <summary>
		/// ヘルプブックボタンタッチ時処理
		/// </summary>
		private void OnClickHelpBook()
		{
			// ヘルプブックデータがNULLだったら抜ける
			if (m_helpBookElement == null) {
				return;
			}
			// The window stays hidden while help is shown and is shown again in the callback
			// whatever the result.
			gameObject.SetActive(false);
			var exec = HelpContentExec.Create((res) => {
				gameObject.SetActive(true);
			}, m_helpBookElement);
		}

		// タイトルラベル
		[SerializeField]
		private UILabel m_title_label;
		// 終了ボタンのラベル
		[SerializeField]
		private UILabel m_close_button_label;
		// mining barリストマネージャ
		[SerializeField]
		private BarListManager m_bar_list;
		// ヘルプボタン
		[SerializeField]
		private GameObject m_helpBookButton;
		// mining barコマンド
		private MiningBarCommand m_bar_command;
		// ヘルプブックのデータ
		private HelpBookElement m_helpBookElement; 
		//処理中フラグ
		private bool m_isProcessing;
	}
}
