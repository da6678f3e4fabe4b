/*
 * Keeps static, app-wide touch-button and analog-stick state. During a frame, callers mark held
 * buttons with SetNow; ButtonRefresh then turns those raw bits into the edge flags that On, Off
 * and Press read. Analog vectors are stored per stick slot and cleared by AnalogRefresh or Reset.
 */
using UnityEngine;

public class TouchButtonManager : MonoBehaviour
{
	public enum ButtonType
	{
		ShortCutChange	,
		ShortCut1		,
		ShortCut2		,
		ShortCut3		,
		ShortCut4		,
		ShortCut5		,
		ShortCut6		,
		CameraReset		,
	}

	public enum StyckTipe
	{
		Styck0			,
		Styck1			,
		Styck2			,
		MAX				,
	}

	public enum AnalogType
	{
		/// <summary>
		/// These values reuse the StyckTipe numbering. BoardingSubMove equals MAX, so SetAnalogData
		/// ignores it and GetAnalogData returns zero for it.
		/// </summary>
		CameraAnalog		= StyckTipe.Styck1,
		CameraAnalogSave	= StyckTipe.Styck2,
		BoardingSubMove		= StyckTipe.MAX,
	}

	/// <summary>
	/// ButtonType ordinal i selects entry i here. The table is longer than the enum, so the last
	/// entries are never reached through ButtonType.
	/// </summary>
	private static uint[] button_bitmasks = new uint[] {
		1 << 0, 1 << 1, 1 << 2,
		1 << 3, 1 << 4, 1 << 5,
		1 << 6, 1 << 7, 1 << 8,
		1 << 9,
		1u << 31,
	};

	private struct ButtonSwitch
	{
		public uint on;
		public uint off;
		public uint press;
		public uint now;
		public uint before;
	};

	private static ButtonSwitch m_Button = new ButtonSwitch();
	private static Vector2[] m_analog = new Vector2[(int)StyckTipe.MAX];


	public static bool On( ButtonType inNo)
	{
		return ((m_Button.on & button_bitmasks[(int)inNo]) != 0)? true : false;
	}

	public static bool Off( ButtonType inNo)
	{
		return ((m_Button.off & button_bitmasks[(int)inNo]) != 0)? true : false;
	}

	public static bool Press( ButtonType inNo)
	{
		return ((m_Button.press & button_bitmasks[(int)inNo]) != 0)? true : false;
	}

	public static void SetNow( ButtonType inNo)
	{
		m_Button.now |= button_bitmasks[(int)inNo];
	}

	public static void SetAnalogData(int index, Vector2 v2)
	{
		// An index at or above MAX is dropped without effect.
		if ( index < (int)StyckTipe.MAX )
		{
			m_analog[index] = v2;
		}
	}

	public static Vector2 GetAnalogData(int index)
	{
		Vector2 v2 = Vector2.zero;
		// An index at or above MAX yields Vector2.zero instead of a stored value.
		if ( index < (int)StyckTipe.MAX )
		{
			v2 = m_analog[index];
		}
		return v2;
	}

	public static Vector2 GetAnalogData()
	{
		return GetAnalogData((int)StyckTipe.Styck0);
	}

	public static Vector2 GetAnalogData(AnalogType type)
	{
		return GetAnalogData((int)type);
	}

	public static void Reset()
	{
		m_Button.on = 0;
		m_Button.off = 0;
		m_Button.press = 0;

		m_Button.now = 0;
		m_Button.before = 0;

		for (int i = 0; i < (int)StyckTipe.MAX; i++)
		{
			m_analog[i] = new Vector2();
		}
	}

    public static void ButtonRefresh()
    {
	    // press keeps bits held in both frames, off keeps bits only in before (released), and on
	    // keeps bits only in now (newly pressed). For example, before=0b011 and now=0b110 give
	    // press=0b010, off=0b001 and on=0b100. now is then cleared, so a held button needs SetNow
	    // again every frame or it reads as released.
	    m_Button.press = (m_Button.before & m_Button.now);
	    m_Button.off = (m_Button.before ^ m_Button.press);
	    m_Button.on = (m_Button.now ^ m_Button.press);
	    m_Button.before	= m_Button.now;
	    m_Button.now = 0;
    }

	public static void AnalogRefresh(int index)
	{
		if ( index < (int)StyckTipe.MAX )
		{
			m_analog[index] = new Vector2();
		}
	}

	public static void AnalogRefresh(AnalogType type)
	{
		AnalogRefresh((int)type);
	}
}
