/*
 * Drives the guild battle event HUD. Awake registers this component with the game system, turns on
 * the PvP panel and creates a timer widget. Start wires the timer's button to fetch the result and
 * open a result window, and requests score and rank. Update polls the score again whenever the
 * rest-time counter reaches zero. Closing the window or destroying this component removes the
 * window and shows the main UI again.
 */
using UnityEngine;

namespace AsfGuildBattle
{
	public class EventController : MonoBehaviour
	{
		TimerUI   m_timer;
		ResultWindow m_resultWindow;

		RestTime m_update_rest_time = new RestTime();
		/// <summary>
		/// Five seconds between score polls.
		/// </summary>
		System.TimeSpan m_interval  = new System.TimeSpan( 0, 0, 5 );

		public static EventController Create()
		{
			GameObject gameObject = new GameObject( "AsfGuildBattleController" );
			return gameObject.AddComponent<EventController>();
		}

		void Awake()
		{
			// GameSystemに登録
			GameSystem.inst.asfGuildBattleEventController = this;
			UIManager.pvpPanelActive = true;
			m_timer = TimerUI.Create();
		}

		void Start()
		{
			if(m_timer)
			{
				// 勝利ボタンを押したときの処理
				m_timer.button_command.AddListener(
					() =>
					{
						// Hidden while the result window is up; DestroyWindow shows it again.
						UIManager.MainUIVisible = false;

						CommonUtilBase.CreateConnectDialog();
						CommonApi.AsfGuildBattleGetResultStart(
							( AsfGuildBattleGetResultResponsePacket response ) =>
							{
								CommonUtilBase.DeleteConnectDialog();

								// リザルト画面の表示
								m_resultWindow = ResultWindow.Create( response );
								m_resultWindow.onClickClose.AddListener( OnClickCloseButton );
							} );
					} );
			}

			// スコアと順位情報を取得
			CommonApi.AsfGuildBattleGetScoreStart(
				( AsfGuildBattleGetScoreResponsePacket response ) =>
				{
					// The response arrives later, and the timer may already be destroyed by then.
					if(!m_timer) return;

					m_timer.SetRanking( response.totalCoreKill, response.rank );
					// A positive startRestTime takes precedence over restTime. For example, with
					// 30 seconds of start rest time the timer shows 30 seconds, whatever restTime
					// holds.
					if( response.startRestTime.TotalSeconds > 0 ){ m_timer.SetRestTime( response.startRestTime ); }
					else                                         { m_timer.SetRestTime( response.restTime ); }
				} );
		}

		void Update()
		{
			// スコアと順位情報を更新
			if( m_update_rest_time.rest_time.TotalSeconds <= 0 )
			{
				CommonApi.AsfGuildBattleGetScoreStart(
					( AsfGuildBattleGetScoreResponsePacket response ) =>
					{
						if(!m_timer) return;

						m_timer.SetRanking( response.totalCoreKill, response.rank );
						if( response.startRestTime.TotalSeconds > 0 ){ m_timer.SetRestTime( response.startRestTime ); }
						else                                         { m_timer.SetRestTime( response.restTime ); }
					} );

				// 次に更新する時間セット
				m_update_rest_time.SetRestTime( m_interval );
			}
		}

		void OnDestroy()
		{
			DestroyWindow();
		}

		// 開始演出生成
		public void CreateStartEffect()
		{
			GameObject effect = UGUI.UIUtil.CreateUI( "UGUI/CountdownEffect/battle_start", UGUI.CanvasManager.Layer.Notify );
			GameObject.Destroy( effect, 1f );
		}

		// 終了演出生成
		public void CreateFinishEffect()
		{
			GameObject effect = UGUI.UIUtil.CreateUI( "UGUI/CountdownEffect/battle_finish", UGUI.CanvasManager.Layer.Notify );
			GameObject.Destroy( effect, 1f );
		}

		void DestroyWindow()
		{
			// With no window open, the main UI visibility is left as it is.
			if( m_resultWindow )
			{
				m_resultWindow.onClickClose.RemoveListener( OnClickCloseButton );
				GameObject.Destroy( m_resultWindow.gameObject );
				UIManager.MainUIVisible = true;
			}
		}

		//「閉じる」ボタン
		void OnClickCloseButton()
		{
			DestroyWindow();
		}
	}
}
