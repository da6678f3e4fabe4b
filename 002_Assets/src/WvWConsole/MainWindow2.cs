/*
 * Runs the WvW console main window. Create loads the prefab and stores the id. LoadPacket adds the
 * player's WvW rank to the base loading. When a heal menu entry is confirmed, that rank and the
 * entered crystal count go to HealConfirmWindow. Any other entry uses the base confirmation
 * window.
 */
namespace WvWConsole
{
	using System.Collections;
	using UnityEngine;

	public class MainWindow2 : WvWObjectConsoleWindow
	{
		/// <summary>
		/// 生成
		/// </summary>
		public static MainWindow2 Create(int id)
		{
			MainWindow2 window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/WvW/WvWConsole/MainWindow2").GetComponent<MainWindow2>();
			window.Id = id;
			return window;
		}

		private int m_wvw_rank;

		#region	loader
		protected override IEnumerator	LoadPacket()
		{
			// The base loading finishes before the rank request starts.
			yield return	base.LoadPacket();

			// 通信ブロック設定
			CommonUtilBase.CreateConnectDialog();

			// The callback only stores the rank. If it never runs, m_wvw_rank keeps its default of
			// 0.
			yield return	CommonApi.WvWGetRankInfo((WvWGetRankInfoResponsePacket response) =>
			{
				// ランク取得
				m_wvw_rank	= response.RankId;
			});

			// The connect dialog is removed once the rank request coroutine has finished.
			CommonUtilBase.DeleteConnectDialog();
		}

		protected override WvWObjectConsoleConfirmWindow CreateWvWObjectConsoleConfirmWindow(System.Action<bool> result)
		{
			WvWControlObjectMenuElement element = GetSelectSkillBarData();
			// Heal entries get their own window with a heal point preview. Everything else falls
			// back to the base window.
			if (element.isHealMenu)
			{	//	回復確認ウィンドウ
				return	HealConfirmWindow.Create(result, GetSelectSkillBarData(), GetInputCrystalCount(), m_wvw_rank);
			}
			return base.CreateWvWObjectConsoleConfirmWindow(result);
		}
		#endregion
	}
}
