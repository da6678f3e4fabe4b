/*
 * Builds and fills a confirmation window for healing through the WvW console. Create loads the
 * prefab, fills the base data, and shows a heal point worked out from the player's WvW rank and
 * the crystals spent. Awake sets the fixed caption from the string table.
 */
namespace WvWConsole
{
	using UnityEngine;

	public class HealConfirmWindow : WvWObjectConsoleConfirmWindow
	{
		#region Serialize
		[SerializeField]
		private UILabel m_heal_point_name_label;	//	回復ポイントの名称ラベル

		[SerializeField]
		private UILabel m_heal_point_value_label;	//	回復ポイントの値
		#endregion

		/// <summary> 生成 </summary>
		public static HealConfirmWindow Create(System.Action<bool> result, WvWControlObjectMenuElement element, int cost_crystal, int wvw_rank)
		{
			HealConfirmWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/WvW/WvWConsole/HealConfirmWindow").GetComponent<HealConfirmWindow>();
			window.SetData(element, cost_crystal);
			// The heal point shown comes from the element's heal info and depends on both the rank
			// and the crystal cost, so changing either changes the preview.
			window.SetHealPoint(element.HealInfo.GetHealPoint(wvw_rank, cost_crystal));
			// The result callback is stored last, after the labels are filled.
			window.Result = result;
			return window;
		}

		#region System callback
		protected override void Awake()
		{
			base.Awake();
			m_heal_point_name_label.text = StringTable.GetStringTable(StringTable.TableData.WorldOverCharacterPhase_HealPoint);	//「ヘールポイント」
		}

		public void SetHealPoint(int value)
		{
			m_heal_point_value_label.text = value.ToString();
		}
		#endregion
	}
}
