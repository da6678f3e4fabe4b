/*
 * Shows a buff's description and its time as HH:MM:SS after a localized prefix. The time is
 * reformatted every frame from the seconds given to SetParameter and is not counted down here.
 * TimeHide blanks the time label.
 */
using UnityEngine;

public class MyPageBuffEffectBar : MonoBehaviour
{
	[SerializeField]
	UILabel	m_EffectLabel;			//	効果

	[SerializeField]
	UILabel	m_EffectTimeLabel;		//	効果時間

	private int			m_Time;			//	効果時間(秒)
	private bool		m_TimeHide;		//	時間の非表示フラグ

	//	プロパティセット
	public bool TimeHide
	{
		get{return m_TimeHide;}
		set{m_TimeHide = value;}
	}

	void Update()
	{
		//	タイマー処理
		int time = m_Time;
		
		//	時
		int h;
		// For example, 3725 seconds gives 1 hour, then 2 minutes, then 5 seconds, shown as
		// 01:02:05. Hours above 99 print more digits.
		h	= time / 3600;
		time %= 3600;

		//	分
		int m;
		m	= time / 60;
		time %= 60;

		//	秒
		int s;
		s	= time;

		//	表示
		if(!m_TimeHide)
		{
			m_EffectTimeLabel.text = StringTable.GetStringTable(StringTable.TableData.STU_PAGE_EFFECT_LIMIT_TIME) + " " + h.ToString("D2") + ":" + m.ToString("D2") + ":" + s.ToString("D2");
		}
		else
		{
			m_EffectTimeLabel.text = string.Empty;
		}
	}

	//	パラメータをセット
	public void SetParameter(string _buffEffectString, int _time)
	{
		m_EffectLabel.text = _buffEffectString;
		m_Time = _time;
	}
}
