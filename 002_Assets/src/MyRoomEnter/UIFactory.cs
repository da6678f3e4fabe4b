using System;
using UnityEngine;

namespace MyRoomEnter
{
	/// <summary>
	/// UIファクトリ
	/// </summary>
	public class UIFactory
    {
        /// <summary>
        /// 操作ファクトリ
        /// </summary>
        private Operations m_operations;

		/// <summary>
		/// 入室後処理
		/// </summary>
		private Action m_finished;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="finished">入室後の処理</param>
		public UIFactory(Action finished)
		{
			m_finished = finished;
		}

		/// <summary>
		/// 操作ファクトリ
		/// </summary>
		public Operations operations
        {
            get
            {
                return m_operations;
            }
            set
            {
                m_operations = value;
            }
        }

		/// <summary>
		/// 入室後処理
		/// </summary>
		public Action finished
		{
			get { return m_finished; }
		}

		/// <summary>
		/// 未生成UIウィンドウ
		/// </summary>
		/// <returns>生成したウィンドウ</returns>
		public OpenWindow CreateOpenWindow()
        {
			OpenWindowDirector director = new OpenWindowDirector();
			return director.Create(new OpenWindowBuilder(this));
		}

		/// <summary>
		/// メニューウィンドウ
		/// </summary>
		/// <returns>生成したウィンドウ</returns>
		public MenuWindow CreateMenuWindow()
		{
			MenuWindowDirector director = new MenuWindowDirector();
			return director.Create(new MenuWindowBuilder(this));
		}

		/// <summary>
		/// ルーム選択ウィンドウ
		/// </summary>
		/// <returns>生成したウィンドウ</returns>
		public RoomSelectWindow CreateRoomSelectWindow()
        {
			RoomSelectWindowDirector director = new RoomSelectWindowDirector();
			return director.Create(new RoomSelectWindowBuilder(this));
		}
	}
}
