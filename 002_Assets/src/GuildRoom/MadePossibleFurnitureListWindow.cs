/*
 * Furniture list window whose back button runs a caller-supplied action instead of changing
 * windows, and which sets its own title and back-button labels.
 */
using System;

using UnityEngine;

namespace GuildRoom
{
	public class MadePossibleFurnitureListWindow : FurnitureListWindow
	{
		protected override void Awake()
		{
			base.Awake();
			DestroyImmediate(back_button.GetComponent<ChangeWindowComponent>());
			back_button.AddComponent<ActionCommandComponent>();
			left_title_label_text				= StringTable.GetStringTable(StringTable.TableData.housing_material_available);
			back_button_label_text				= StringTable.GetStringTable(StringTable.TableData.backbtn);
		}
		

		// 子ウィンドウを生成します。
		public static MadePossibleFurnitureListWindow Create()
		{
			// Loads the window prefab under the UI root and returns its component of this type.
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildRoom/MadePossibleFurnitureListWindow", false).GetComponent<MadePossibleFurnitureListWindow>();
		}
		

		protected override void Start()
		{
			base.Start();
			// Runs the pull-down callback once on start, then sets the window's local z to -20.
			pull_down.ExecuteCallBack();
			gameObject.transform.SetLocalPosZ(-20.0f);
		}

		public void SetBackButtonAction(System.Action act)
		{
			// Works only after Awake has swapped in the ActionCommandComponent.
			back_button.GetComponent<ActionCommandComponent>().action = act;
		}
	}
}
