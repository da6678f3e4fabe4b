using UnityEngine;

namespace GuildRoom {
// 売却する家具と合計GPを表示して確認するウィンドウ
public class FurnitureSaleConfirmationWindow : UiPanelControl {
	[SerializeField]
	private UILabel m_title_label;
	[SerializeField]
	private UILabel m_total_label;
	[SerializeField]
	private UILabel m_total_value_label;
	[SerializeField]
	private UILabel m_furnitures_label;
	[SerializeField]
	private UILabel m_yes_button_label;
	[SerializeField]
	private UILabel m_no_button_label;

	public static readonly string kResourcePath = "ui/GuildRoom/FurnitureSaleConfirmationWindow";

	private System.Action<bool> m_call_back;
	private UIFocusableComponent m_focus = null;

	public static FurnitureSaleConfirmationWindow Create(System.Action<bool> dst, Furniture[] furnitures) {
		FurnitureSaleConfirmationWindow window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<FurnitureSaleConfirmationWindow>();
		window.SetFurnitures(furnitures);
		window.call_back = dst;
		return window;
	}

	public System.Action<bool> call_back {
		set {
			m_call_back = value;
		}
	}

	protected string total_value_label_text {
		set {
			m_total_value_label.text = value;
		}
	}

	protected string furnitures_label_text {
		set {
			m_furnitures_label.text = value;
		}
	}

	protected override void Awake() {
		base.Awake();
		m_yes_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_no_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_title_label.text = StringTable.GetStringTable(StringTable.TableData.GuildFurnitureSaleRightTitle);
		m_total_label.text = StringTable.GetStringTable(StringTable.TableData.GuildFurnitureSaleTotal);
		m_yes_button_label.text = StringTable.GetStringTable(StringTable.TableData.GuildFurnitureSaleButton);
		m_no_button_label.text = StringTable.GetStringTable(StringTable.TableData.Common_NoButtonText);
		m_focus = UIFocusableComponent.CreateAndSetFocus(new GameObject[] {
			m_yes_button_label.transform.parent.gameObject,
			m_no_button_label.transform.parent.gameObject
		}, UIFocusableComponent.OperationMode.Cursor, gameObject);
	}

	public virtual void SetFurnitures(Furniture[] furnitures) {
		int sale_gp = 0;
		string furnitures_name = string.Empty;
		foreach (Furniture furniture in furnitures) {
			FurnitureElement element = furniture.furniture_element;
			if (element == null) {
				continue;
			}
			sale_gp += element.sale_gp;
			furnitures_name += element.name + "\n";
		}
		total_value_label_text = string.Format(StringTable.GetStringTable(StringTable.TableData.GuildGPValue), sale_gp);
		furnitures_label_text = furnitures_name;
	}

	public override void OnChildClick(GameObject component) {
		bool result = (component == m_yes_button_label.transform.parent.gameObject);
		if (!result && component != m_no_button_label.transform.parent.gameObject) {
			return;
		}
		if (m_call_back != null) {
			m_call_back(result);
		}
		Object.DestroyImmediate(gameObject);
	}

	public override void OnBackKey() {
		OnChildClick(m_no_button_label.transform.parent.gameObject);
	}
}	// class FurnitureSaleConfirmationWindow
}	// namespace GuildRoom
