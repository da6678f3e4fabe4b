using UnityEngine;

namespace GuildRoom {
// 売却リストのバーを選ぶと所持家具へ戻す
public class FurnitureSaleSaleBarCommand : IBarCommand {
	private ListSelecter<FurnitureBar.BarMetaData> m_selecter;
	private PullDownBarList m_possession_list;
	private BarListManager m_sale_list;
	private System.Action m_call_back;

	public FurnitureSaleSaleBarCommand(ListSelecter<FurnitureBar.BarMetaData> selecter, PullDownBarList possession_list, BarListManager sale_list, System.Action call_back) {
		m_selecter = selecter;
		m_possession_list = possession_list;
		m_sale_list = sale_list;
		m_call_back = call_back;
	}

	public void Execute(BarBase bar) {
		FurnitureBar.BarMetaData meta_data = (FurnitureBar.BarMetaData)bar.MetaData;
		m_selecter.RemoveSelect(meta_data, (result, list_datas, select_datas) => {
			if (result) {
				m_possession_list.meta_datas = list_datas;
				m_sale_list.meta_datas = select_datas;
			}
			if (m_call_back != null) {
				m_call_back();
			}
		});
	}
}	// class FurnitureSaleSaleBarCommand
}	// namespace GuildRoom
