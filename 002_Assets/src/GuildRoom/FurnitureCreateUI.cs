using UnityEngine;

namespace GuildRoom
{
	/// <summary>
	/// 家具作成画面の共通部分（家のレベル、所持家具数、GP、資材の量と上限、家具一覧・戻るボタン）
	/// </summary>
	public class FurnitureCreateUI : MonoBehaviour
	{
		[SerializeField] private UILabel	m_housing_level_label;			//家のレベル
		[SerializeField] private UILabel	m_held_furniture_label;			//所持家具数
		[SerializeField] private UILabel	m_gp_label;						//GPラベル
		[SerializeField] private UILabel	m_gp_value_label;				//GP量
		[SerializeField] private UILabel	m_stone_label;					//石の量と上限
		[SerializeField] private UILabel	m_wood_label;					//木の量と上限
		[SerializeField] private UILabel	m_furniture_create_button_label;	//家具一覧ボタン
		[SerializeField] private UILabel	m_close_button_label;			//戻るボタン

		private int							m_housing_level					= 1;
		private long						m_gp							= 0;
		private int							m_stone_amount					= 0;
		private int							m_stone_max						= 0;
		private int							m_wood_amount					= 0;
		private int							m_wood_max						= 0;

		public int housing_level { get { return m_housing_level; } }
		public long gp { get { return m_gp; } }
		public int stone_amount { get { return m_stone_amount; } }
		public int wood_amount { get { return m_wood_amount; } }

		public Color gp_value_label_color { set { m_gp_value_label.color = value; } }
		public Color stone_label_color { set { m_stone_label.color = value; } }
		public Color wood_label_color { set { m_wood_label.color = value; } }

		protected GameObject furniture_create_button { get { return m_furniture_create_button_label.transform.parent.gameObject; } }
		protected GameObject close_button { get { return m_close_button_label.transform.parent.gameObject; } }

		protected virtual void Awake()
		{
			furniture_create_button.AddComponent<ChangeWindowComponent>();
			close_button.AddComponent<ChangeWindowComponent>();

			m_gp_label.text							= StringTable.GetStringTable(StringTable.TableData.GRD_MATERIAL_GP);
			m_furniture_create_button_label.text	= StringTable.GetStringTable(StringTable.TableData.housing_material_btn_warehouse);
			m_close_button_label.text				= StringTable.GetStringTable(StringTable.TableData.SFGR_CLOSEBUTTON_BACK);
		}

		public void SetWindowFactory(IWindowFactory factory)
		{
			furniture_create_button.GetComponent<ChangeWindowComponent>().window_factory	= factory;
			close_button.GetComponent<ChangeWindowComponent>().window_factory			= factory;
		}

		//戻るボタンで開く画面
		public void SetBackWindow(int window_type)
		{
			close_button.GetComponent<ChangeWindowComponent>().Set(gameObject, window_type);
		}

		//家具一覧ボタンで開く画面
		public void SetFurnitureListWindow(int window_type)
		{
			furniture_create_button.GetComponent<ChangeWindowComponent>().Set(gameObject, window_type);
		}

		public void SetHousingLevel(int level)
		{
			m_housing_level				= level;
			m_housing_level_label.text	= string.Format(StringTable.GetStringTable(StringTable.TableData.housing_material_title), level);
		}

		public void SetHeldFurniture(int now, int max)
		{
			m_held_furniture_label.text	= now + "/" + max;
		}

		public void SetGP(long gp)
		{
			m_gp						= gp;
			m_gp_value_label.text		= string.Format(StringTable.GetStringTable(StringTable.TableData.SFGR_FACILITY_WINDOW_GP_FORMAT), gp);
		}

		public void SetStoneMax(int stone_max)
		{
			m_stone_max					= stone_max;
			UpdateMaterialLabels();
		}

		public void SetWoodMax(int wood_max)
		{
			m_wood_max					= wood_max;
			UpdateMaterialLabels();
		}

		public void SetMaterialAmount(int stone_amount, int wood_amount)
		{
			m_stone_amount				= stone_amount;
			m_wood_amount				= wood_amount;
			UpdateMaterialLabels();
		}

		private void UpdateMaterialLabels()
		{
			m_stone_label.text			= string.Format(StringTable.GetStringTable(StringTable.TableData.housing_material_stone_max), m_stone_amount, m_stone_max);
			m_wood_label.text			= string.Format(StringTable.GetStringTable(StringTable.TableData.housing_material_wood_max), m_wood_amount, m_wood_max);
		}

		public GameObject[] GetFocusObjects()
		{
			return new GameObject[] { furniture_create_button, close_button };
		}
	}
}
