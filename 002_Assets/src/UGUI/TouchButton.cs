/*
 * Tracks a pressed state for one button fed from two sources: pointer down and up from the event
 * system, and polling delegates read each frame. Both go through PressExec, which acts only when
 * the state changes. Because of that, ButtonDownExecEvent and ButtonUpExecEvent fire once per
 * press and once per release, however many sources report it. While the button is held, Update
 * reports buttonType to TouchButtonManager every frame. Disabling the object forces a release, so
 * the up event is not lost.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UGUI
{
	/// <summary>
	/// 押すと発火する入力クラス
	/// </summary>
	public class TouchButton : MonoBehaviour , IPointerDownHandler , IPointerUpHandler
	{
		#region 定数,Enum

		#endregion

		//-------------------------------------
		// publicメンバ.

		#region メンバ変数,プロパティ

		#endregion

		#region イベント

		/// <summary>ボタンを押し始めたとき通知されるイベント</summary>
		public event ButtonInputEvent ButtonDownEvent
		{
			add    { m_ButtonDownEvent += value; }
			remove { m_ButtonDownEvent -= value; }
		}

		/// <summary>ボタンを離したとき通知されるイベント</summary>
		public event ButtonInputEvent ButtonUpEvent
		{
			add    { m_ButtonUpEvent += value; }
			remove { m_ButtonUpEvent -= value; }
		}

		/// <summary>ボタンが押された時のイベント</summary>
		public event ButtonEvent ButtonDownExecEvent
		{
			add    { m_ButtonDownExecEvent += value; }
			remove { m_ButtonDownExecEvent -= value; }
		}

		/// <summary>ボタンが離された時のイベント</summary>
		public event ButtonEvent ButtonUpExecEvent
		{
			add    { m_ButtonUpExecEvent += value; }
			remove { m_ButtonUpExecEvent -= value; }
		}

		#endregion
		
		//-------------------------------------
		// 継承メソッド.
		
		#region MonoBehaviourイベント
		
		protected virtual void Update()
		{
			// Before login, polling and SetNow are skipped entirely, but pointer events still
			// change isPress.
			if( NetManager.inst == null || NetManager.inst.isLogin == false )
			{
				return ;
			}
			
			UpdateInputEvent();

			// 入力が入力されていたら設定
			if( isPress )
			{
				// Runs on every frame the button is held, not just on the frame of the press.
				TouchButtonManager.SetNow(buttonType);
			}
		}

		protected virtual void OnDisable()
		{
			// Fires ButtonUpExecEvent if the button was held, so listeners do not stay in a
			// pressed state after the object is deactivated.
			PressExec(false);
		}

		#endregion

		#region UIイベント

		/// <summary>押し始められた時に通知されるイベント</summary>
		public void OnPointerDown( PointerEventData eventData )
		{
			PressExec(true);
		}
		
		/// <summary>押し終わったとき通知されるイベント</summary>
		public void OnPointerUp( PointerEventData eventData )
		{
			PressExec(false);
		}

		#endregion

		//-------------------------------------
		// privateメンバ.

		#region メンバ変数,プロパティ

		[SerializeField]
		protected TouchButtonManager.ButtonType buttonType;

		/// <summary>
		/// Shared by the pointer and polling paths; it is true from the first down until the first
		/// up, whichever path reports it.
		/// </summary>
		protected bool isPress;

		#endregion
		
		#region プライベートメソッド

		/// <summary>入力制御の更新判定</summary>
		private void UpdateInputEvent()
		{
			// Both polling delegates must be registered; with only one, polling does nothing.
			if( m_ButtonDownEvent == null || m_ButtonUpEvent == null )
			{
				return ;
			}

			// Down is checked first, so if both report true in the same frame, only the press
			// applies. If both return false, the state is left alone, and a pointer press stays
			// held.
			if( m_ButtonDownEvent() )
			{
				PressExec(true);
			}
			else if( m_ButtonUpEvent() )
			{
				PressExec(false);
			}
		}
		
		/// <summary>押しているかどうかの処理</summary>
		private void PressExec(bool press)
		{
			if( press )
			{
				// 押している時は処理しない
				if( isPress )
				{
					// A repeated down report does not fire the event again.
					return ;
				}
				
				isPress = true;
				
				if( m_ButtonDownExecEvent != null )
				{
					m_ButtonDownExecEvent();
				}
			}
			else
			{
				// 押していない時は処理しない
				if( !isPress )
				{
					// An up report with no press pending is ignored, for example OnDisable on a
					// button that was never pressed.
					return ;
				}
				
				isPress = false;
				
				if( m_ButtonUpExecEvent != null )
				{
					m_ButtonUpExecEvent();
				}
			}
		}

		#endregion

		/// <summary>ボタンを押し始めたとき通知するデリゲート</summary>
		public delegate void ButtonEvent();

		/// <summary>ボタンが入力された時かどうか通知するデリゲート</summary>
		public delegate bool ButtonInputEvent();

		#region イベントデリゲート変数

		/// <summary>ボタンが押された時のイベント</summary>
		private event ButtonInputEvent m_ButtonDownEvent;

		/// <summary>ボタンが離された時のイベント</summary>
		private event ButtonInputEvent m_ButtonUpEvent;

		/// <summary>ボタンが押された時のイベント</summary>
		private event ButtonEvent m_ButtonDownExecEvent;

		/// <summary>ボタンが離された時のイベント</summary>
		private event ButtonEvent m_ButtonUpExecEvent;
		
		#endregion
	}
}
