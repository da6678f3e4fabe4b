using System.Collections.Generic;
using UnityEngine;

namespace GuildRoom
{
	/// <summary>
	/// 家具作成（生産枠の一覧）ウィンドウ
	/// </summary>
	public class FurnitureCreateWindow : UiPanelControl
	{
		public static readonly string kResourcePath = "ui/GuildRoom/FurnitureCreateWindow";

		[SerializeField] FurnitureCreateUI m_furniture_create;

		[SerializeField] UILabel m_title_label;

		[SerializeField] ScrollBarPanel_lambda m_scroll_bar_panel;

		IWindowFactory m_factory;

		IProductionSituationManager m_situation_manager;

		ISelectProductionSituationManager m_select_frame_manager;

		bool m_authority;

		UIFocusableComponent m_focus;

		public IProductionSituationManager situation_manager { set { m_situation_manager = value; } }

		public ISelectProductionSituationManager select_frame_manager { set { m_select_frame_manager = value; } }

		public bool authority { set { m_authority = value; } }

		public void SetWindowFactory(IWindowFactory factory)
		{
			m_factory = factory;
			m_furniture_create.SetWindowFactory(factory);
		}

		void Start()
		{
			m_title_label.text = StringTable.GetStringTable(StringTable.TableData.housing_material_btn_tool);
			m_furniture_create.SetBackWindow(WindowType.HOUSING);
			m_furniture_create.SetFurnitureListWindow(WindowType.FURNITURE_CREATE_FILTER_SORT);

			// バーのボタン押下処理
			m_scroll_bar_panel.BarClickFunc = (bar) =>
			{
				var command = bar.GetComponent<ButtonCommandComponent>();
				if (command != null)
				{
					command.Execute();
				}
			};

			UpdateFocusObjects();

			m_situation_manager.UpdateProductionSituation(() =>
			{
				if (this == null) { return; }
				CreateBar(m_situation_manager.situations);
			});
		}

		void CreateBar(ProductionSituation[] situations)
		{
			m_scroll_bar_panel.CreateAndSetBar<FurnitureCreateBar>(
				(bar, index) =>
				{
					bar.MetaData = new FurnitureCreateBar.BarMetaData { situation = situations[index] };
					bar.gameObject.AddComponent<FurnitureCreateBarCommand>().Set(this.gameObject, m_factory, m_authority, m_select_frame_manager);
				},
				(list) => {},
				situations.Length, FurnitureCreateBar.kResourcePath);

			UpdateFocusObjects();
		}

		public void SetHousingLevel(int level) { m_furniture_create.SetHousingLevel(level); }

		public void SetStoneMax(int stone_max) { m_furniture_create.SetStoneMax(stone_max); }

		public void SetWoodMax(int wood_max) { m_furniture_create.SetWoodMax(wood_max); }

		public void SetHeldFurniture(int now, int max) { m_furniture_create.SetHeldFurniture(now, max); }

		public void SetGP(long gp) { m_furniture_create.SetGP(gp); }

		public void SetMaterialAmount(int stone_amount, int wood_amount) { m_furniture_create.SetMaterialAmount(stone_amount, wood_amount); }

		void UpdateFocusObjects()
		{
			List<GameObject> focus_objects = new List<GameObject>(m_furniture_create.GetFocusObjects());
			focus_objects.AddRange(m_scroll_bar_panel.BarList.ToArray());

			if (m_focus != null)
			{
				GameObject.DestroyImmediate(m_focus.gameObject);
			}
			m_focus = UIFocusableComponent.CreateAndSetFocus(focus_objects.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		}

		public override void OnChildClick(GameObject component)
		{
			ButtonCommandComponent command_component = component.GetComponent<ButtonCommandComponent>();
			if (command_component != null)
			{
				command_component.Execute();
			}
		}

		public override void OnBackKey()
		{
			OnChildClick(m_furniture_create.GetFocusObjects()[1]);
		}
	}
}
