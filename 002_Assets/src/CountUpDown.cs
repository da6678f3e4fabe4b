/*
 * A +/- stepper that keeps an integer between m_min and m_max and reports each change to
 * m_call_back. Pressing a button sets m_input to +1 or -1. Update then steps by m_vary_count each
 * time m_rest_time runs out, and the first step comes almost at once. The longer the hold, the
 * shorter the wait and the larger the step, which is multiplied by m_vary_up_magnification at the
 * hold counts given by m_vary_up_interval_counts. CheckNowValue enables each button only while one
 * m_interval step in its direction stays in range.
 */
using UnityEngine;
using System;

public class CountUpDown : UiPanelControl
{
	[SerializeField]
	private int m_interval = 1;				//増減間隔
	public int interval{  set{ m_interval = value;	} }
	[SerializeField]
	private int m_min = 1;					//最小値(設定値より小さくはならない)
	/// <summary>
	/// The min, max and now_value setters recheck the buttons and fire the callback even when the
	/// value is unchanged, and they do not clamp m_now_value.
	/// </summary>
	public int min{ set{ m_min = value; CheckNowValue();if( m_call_back != null ) m_call_back( m_now_value ); } }
	[SerializeField]
	private int m_max = 10;					//最大値(設定値より大きくはならない)
	public int max{ set{ m_max = value; CheckNowValue();if( m_call_back != null ) m_call_back( m_now_value ); } }

	[SerializeField]
	private int m_now_value = 1;			//初期値
	//指定した値に変更する処理を追加
	public int now_value{ 
		get{ return m_now_value; } 
		set{ m_now_value = value; CheckNowValue();if( m_call_back != null ) m_call_back( m_now_value ); } 
	}

	[SerializeField]
	private float m_normal_interval_time = 0.25f;
	[SerializeField]
	private float m_quick_interval_time = 0.125f;
	[SerializeField]
	private int m_normal_interval_count = 15;	//通常速度増減にかかるControlキーを離さない回数
	[SerializeField]
	private int[] m_vary_up_interval_counts = new int[]{ 30, 17, 8 };	//押しぱなしの倍率

	[SerializeField]
	private int m_vary_up_magnification = 10;	//上げる速さを数字分早くする(10で開始値が1の場合　1、10、100とあがる)
	[SerializeField]
	private int m_vary_up_max_count = 3;		//上げる速さを上げる回数

	private int m_vary_count = 1;			//最後に行われた値の変更量

	[SerializeField]
	private UIButton m_up_button;
	[SerializeField]
	private UIButton m_down_button;

	/// <summary>
	/// 0 when idle, 1 while + is held, -1 while - is held; only OnChildPress sets it.
	/// </summary>
	private int m_input;
	private float m_rest_time;				//更新までの残り時間
	private int m_continuity_input_count;	//入力を続けている回数
	private int m_vary_up_count;			//増減を大きくした回数
	private int m_vary_up_interval_count;	//次に増減を大きくする続けている入力の回数

	private Action<int> m_call_back;		//増減がおこなわれたら行われるコールバック
	public Action<int> call_back{ set{ m_call_back = value; } }

	void Start()
	{
		m_vary_count = m_interval;
		m_rest_time = 0.0001f;
		// A null or empty table becomes { 1 }, so the index 0 reads here and in Update always find
		// an entry.
		if( m_vary_up_interval_counts == null || m_vary_up_interval_counts.Length == 0 ){
			m_vary_up_interval_counts = new int[]{ 1 };
		}
		m_vary_up_interval_count = m_vary_up_interval_counts[ 0 ];	//次に増減を大きくする続けている入力の回数
		CheckNowValue();
	}
	
	void Update()
	{
		// While a button is held, only the timer runs. On release, every hold counter returns to
		// its start, so the next press begins with a step of m_interval and the slow wait.
		if( m_input != 0 ){
			m_rest_time -= Time.deltaTime;
		}
		else{
			m_vary_count = m_interval;			//最後に行われた値の変更量を初期値に
			m_rest_time = 0.0001f;
			m_vary_up_count = 0;				//増減を大きくした回数を0に
			m_continuity_input_count = 0;		//入力を続けている回数を0に
			m_vary_up_interval_count = m_vary_up_interval_counts[ 0 ];	//次に増減を大きくする続けている入力の回数
		}

		// With the defaults, the waits after steps 1 to 14 are 0.25 s and later waits are 0.125 s.
		// The step becomes 10 after step 30, 100 after step 47 and 1000 after step 55, then grows
		// no further because m_vary_up_max_count is 3.
		if( m_rest_time <= 0 ){
			++m_continuity_input_count;			//同じ入力が繰り返されている度に＋１

			if( m_input < 0 ){					//－
				CountDown();
			}else if( m_input > 0 ){			//＋
				CountUp();
			}

			//押しっぱなしの増減を大きくする処理
			if( m_continuity_input_count >= m_vary_up_interval_count && m_vary_up_count < m_vary_up_max_count )
			{
				m_vary_count *= m_vary_up_magnification;//最後に行われた値の変更量を増減値分までブーストさせる
				++m_vary_up_count;//増減を大きくした回数＋１
				if( m_vary_up_interval_counts.Length > m_vary_up_count ){
					m_vary_up_interval_count += m_vary_up_interval_counts[ m_vary_up_count ];
				}else {//最大値に達した場合最終値をリフレッシュレートとして返す（永久に最後の数値固定）
					// Past the end of the table, its last entry repeats as the gap between boosts;
					// m_vary_up_max_count still caps how many boosts happen.
					m_vary_up_interval_count += m_vary_up_interval_counts[ m_vary_up_interval_counts.Length - 1 ];
				}
			}

			//押しぱなしの間になるウェイト時間を切り替える
			if( m_continuity_input_count >= m_normal_interval_count ){
				m_rest_time = m_quick_interval_time;//設定したクイックインターバルにリフレッシュする
			}else{
				m_rest_time = m_normal_interval_time;//設定したノーマルインターバルにリフレッシュする
			}
		}
	}

	//長押しはここからきてる
	/// <summary>
	/// パネル内でプレスが呼ばれた際
	/// </summary>
	public override void OnChildPress( GameObject component, bool isPressed )
	{
		// Only a press that starts from idle sets the direction, so pressing the other button
		// during a hold is ignored. Releasing either button ends the hold.
		if( m_input == 0 && isPressed ){
			if( component == m_up_button.gameObject ){
				m_input = 1;
			}
			else if( component == m_down_button.gameObject ){
				m_input = -1;
			}
		}
		else if( !isPressed ){
			if( component == m_up_button.gameObject || 
				component == m_down_button.gameObject )
			{
				m_input = 0;
			}
		}
	}

	//フォーカスされるオブジェクトを返す
	public GameObject[] GetFocusObjects()
	{
		return new GameObject[ 2 ] { m_up_button.gameObject, m_down_button.gameObject };
	}

	/// <summary>
	/// 値を設定の増減値分上げる
	/// </summary>
	private void CountUp()
	{
		// A boosted step that would pass m_max is divided by the magnification and retried. For
		// example, value 95, max 99 and step 100: 100 and 10 both overshoot, 1 fits, giving 96,
		// and the reduced step stays in use until release.
		if( m_now_value + m_vary_count <= m_max ){//最大値以下であれば
			m_now_value += m_vary_count;
			CheckNowValue();
			if( m_call_back != null ){//コールバックが登録されていればコールバック
				m_call_back( m_now_value );
			}
		}
		else if( m_now_value + m_interval <= m_max && m_vary_count > m_interval && m_vary_up_magnification > 1 ){//値をブーストさせている状態で最大値を超えてしまうときは
			m_vary_count /= m_vary_up_magnification;//最後に行われた値の変更量を割り戻す
			CountUp();//もう一度
		}
	}

	/// <summary>
	/// 値を設定の増減値分下げる
	/// </summary>
	private void CountDown()
	{
		// Mirror of CountUp toward m_min. If even one m_interval step would pass m_min, nothing
		// changes and no callback fires.
		if( m_now_value - m_vary_count >= m_min ){//最小値以上であれば
			m_now_value -= m_vary_count;
			CheckNowValue();
			if( m_call_back != null ){//コールバックが登録されていればコールバック
				m_call_back( m_now_value );
			}
		}
		else if( m_now_value - m_interval >= m_min && m_vary_count > m_interval && m_vary_up_magnification > 1 ){//値をブーストさせている状態で最小値を超えてしまうときは
			m_vary_count /= m_vary_up_magnification;//最後に行われた値の変更量を割り戻す
			CountDown();//もう一度
		}
	}

	/// <summary>
	/// プラス・マイナスボタンの有効状態を切り替える
	/// </summary>
	private void CheckNowValue()
	{
		bool up = true;
		bool down = true;
		
		// Only a single m_interval step is tested, not the current boosted step. With min 1, max
		// 10 and interval 1, a value of 1 disables - and a value of 10 disables +.
		if( m_now_value - m_interval < m_min ){
			down = false;
		}
		if( m_now_value + m_interval > m_max ){
			up = false;
		}
		
		m_up_button.isEnabled = up;
		m_down_button.isEnabled = down;
		
		// Each button's child UILabel, if it has one, is tinted white or grey to match.
		UILabel Label = m_up_button.GetComponentInChildren<UILabel>();
		if( Label != null ){
			Label.color = up ? Color.white : Color.gray;
		}
		
		Label = m_down_button.GetComponentInChildren<UILabel>();
		if( Label != null ){
			Label.color = down ? Color.white : Color.gray;
		}
	}
}
