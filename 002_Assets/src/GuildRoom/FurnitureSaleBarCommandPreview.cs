using UnityEngine;

namespace GuildRoom {
// 家具のプレビューを表示し、はいを選んだら選択コマンドを実行する
public class FurnitureSaleBarCommandPreview : IBarCommand {
	private GameObject m_window_object;
	private IBarCommand m_select_command;
	private string m_yes_button_text;

	public FurnitureSaleBarCommandPreview(GameObject window_object, IBarCommand select_command, string yes_button_text) {
		m_window_object = window_object;
		m_select_command = select_command;
		m_yes_button_text = yes_button_text;
	}

	protected GameObject window_object {
		get {
			return m_window_object;
		}
	}

	protected IBarCommand select_command {
		get {
			return m_select_command;
		}
	}

	protected string yes_button_text {
		get {
			return m_yes_button_text;
		}
	}

	public virtual void Execute(BarBase bar) {
		FurnitureBar.BarMetaData meta_data = (FurnitureBar.BarMetaData)bar.MetaData;
		StatusPreviewWindow.Create((bool result) => {
			m_window_object.SetActive(true);
			if (result) {
				m_select_command.Execute(bar);
			}
		}, new FurnitureStatusPreveiwInfo(meta_data.furniture.id), m_yes_button_text, StringTable.GetStringTable(StringTable.TableData.Common_NoButtonText));
		m_window_object.SetActive(false);
	}
}	// class FurnitureSaleBarCommandPreview
}	// namespace GuildRoom
