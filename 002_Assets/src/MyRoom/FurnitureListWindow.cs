/*
 * Furniture list window that reuses the guild-room filter/sort list. It retitles the window, sends
 * bar selections to a status preview command, and replaces the back button's prefab behaviour with
 * a caller-supplied action. Awake creates both the command and the back-button component, so the
 * setters below work only after the window has been instantiated, as Create does.
 */
using System;
using UnityEngine;

namespace MyRoom
{
	public class FurnitureListWindow : GuildRoom.FilterSortFurnitureListWindow
	{
		SelectFurnitureSetStatusPreviewBarCommand m_furniture_bar_command;                        // 家具バー選択コマンド

		public FurnitureListWindow()                                                                     // default
		{
		}

		/// <summary>
		/// 家具リストウインドウ生成
		/// </summary>
		/// <returns></returns>
		public static new FurnitureListWindow Create()
		{
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MyRoom/FurnitureListWindow")
				.GetComponent<FurnitureListWindow>();
		}

		protected override void Awake()
		{
			base.Awake();

			// プレハブで設定されたアクションを削除
			UnityEngine.Object.Destroy(back_button.GetComponent<ChangeWindowComponent>());             // 戻る
			back_button.AddComponent<ActionCommandComponent>();

			// テキストを日本語に変更
			this.left_title_label_text                   = StringTable.GetStringTable( StringTable.TableData.Furniture_SelectWarehouse_Warehouse); 
			this.back_button_label_text                  = StringTable.GetStringTable( StringTable.TableData.Common_Close);

			// 家具リストのバー選択に対するコマンドを設定
			scroll_panel.bar_command                     = m_furniture_bar_command = new SelectFurnitureSetStatusPreviewBarCommand(this.status_preview);
		}

		/// <summary>
		/// 家具ステータスプレビューインフォ生成工場をセット
		/// </summary>
		/// <param name="factory"></param>
		public void SetFurnitureStatusPreviewInfoFactory(IStatusPreviewInfoFactory factory)
		{
			// The factory is stored on the command built in Awake, so it applies to bar selections
			// made after this call.
			m_furniture_bar_command.furniture_status_preview_info_factory = factory;
		}

		#region 外部設定API

		/// <summary>
		/// 戻るボタンが押されたときの処理を設定
		/// </summary>
		/// <param name="dst"></param>
		public void SetBackButtonCommand(System.Action dst)
		{
			back_button.gameObject.GetComponent<ActionCommandComponent>().action = () => {
				dst();
				// The window destroys itself after running the caller's action, so dst runs while
				// the window still exists.
				Destroy(gameObject);
			};
		}
		#endregion
	}
}
