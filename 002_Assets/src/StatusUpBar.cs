/*
 * One row of a stat-allocation panel: its plus and minus buttons move points between a pool shared
 * with the owning StatusUpWindowBase and this row's value. SetValue must run first to set the
 * starting value and reset the buttons. StUpWindow must be assigned before any step, because each
 * step changes the window's currentStatusPt and then calls its UpdateStatusPt. A click steps once,
 * while holding a button makes Update repeat the step.
 */
using UnityEngine;

public class StatusUpBar : UiPanelControl
{
	[SerializeField]
	private GameObject m_PlusButton;

	[SerializeField]
	private GameObject m_MinusButton;

	[SerializeField]
	private UISprite m_PlusButtonBack;

	[SerializeField]
	private UISprite m_MinusButtonBack;

	[SerializeField]
	private UILabel m_PlusButtonLabel;

	[SerializeField]
	private UILabel m_MinusButtonLabel;

	[SerializeField]
	private UILabel m_statusLabel;

	[SerializeField]
	private UILabel m_StatusValueInputLabel;

	[SerializeField]
	private UILabel m_StatusPtInputLabel;

	/// <summary>
	/// Which step Update repeats while a button is held; OnChildPress sets it from the pressed
	/// child's name.
	/// </summary>
	public StatusUpBar.BUTTON_KIND m_ButtonKind;

	private const float INTERVAL_TIME = 0.2f;

	private const float SPD_UP_TIME = 2f;

	/// <summary>
	/// Owner holding the shared point pool and cap; ClickPlus and ClickMinus use it without a null
	/// check.
	/// </summary>
	public StatusUpWindowBase StUpWindow { private get; set; }

	public GameObject PlusButtonObj
	{
		get
		{
			return this.m_PlusButton;
		}
	}

	public GameObject MinusButtonObj
	{
		get
		{
			return this.m_MinusButton;
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}

	private void Start()
	{
		this.MinusOff();
		// Color tag placed in the point label, white while nothing is allocated.
		this.m_ValueColor = "[FFFFFF]";
		this.m_isPress = false;
	}

	/// <summary>
	/// Current and origin values both start at in_value; a nonzero view_value changes only the
	/// displayed number, e.g. SetValue(40, 45) shows 45 while steps count from 40.
	/// </summary>
	public void SetValue(int in_value, int view_value = 0)
	{
		this.m_NowValue = (this.m_OriginValue = in_value);
		this.m_StatusValueInputLabel.text = ((view_value == 0) ? this.m_NowValue.ToString() : view_value.ToString());
		this.m_statusPtValue = 0;
		this.m_StatusPtInputLabel.text = string.Format("+{0}", this.m_statusPtValue);
		this.PlusOn();
		this.MinusOff();
	}

	private void Update()
	{
		if (this.m_isPress)
		{
			// m_UpDeltaTime counts toward the next repeated step, and m_StartDeltaTime counts the
			// whole hold.
			this.m_UpDeltaTime += Time.deltaTime;
			this.m_StartDeltaTime += Time.deltaTime;
			if (this.m_UpTime <= this.m_UpDeltaTime)
			{
				switch (this.m_ButtonKind)
				{
				case StatusUpBar.BUTTON_KIND.UP:
					this.ClickPlus();
					break;
				case StatusUpBar.BUTTON_KIND.DOWN:
					this.ClickMinus();
					break;
				}
				this.m_UpDeltaTime = 0f;
			}
			// After SPD_UP_TIME (2 s) held, the interval drops from 0.2 to 0.08 s, about 5 steps
			// per second becoming 12.5.
			if (2f <= this.m_StartDeltaTime)
			{
				this.m_UpTime = 0.08f;
			}
		}
	}

	public override void OnChildClick(GameObject component)
	{
		string name = component.name;
		if (name != null)
		{
			if (name == "StatusPlusButton")
			{
				this.ClickPlus();
				return;
			}
			if (name == "StatusMinusButton")
			{
				this.ClickMinus();
				return;
			}
		}
	}

	public override void OnChildPress(GameObject component, bool isPressed)
	{
		// Each press or release resets the timers, so a new hold starts at the slow interval; a
		// release also stops repeating.
		this.m_UpDeltaTime = 0f;
		this.m_StartDeltaTime = 0f;
		this.m_UpTime = INTERVAL_TIME;
		this.m_isPress = isPressed;
		string name = component.name;
		if (name != null)
		{
			if (!(name == "StatusPlusButton"))
			{
				if (name == "StatusMinusButton")
				{
					this.m_ButtonKind = StatusUpBar.BUTTON_KIND.DOWN;
				}
			}
			else
			{
				this.m_ButtonKind = StatusUpBar.BUTTON_KIND.UP;
			}
		}
	}

	private void ClickPlus()
	{
		// A step needs a free point in the pool and a value below the cap; otherwise nothing
		// changes.
		if (0 < this.StUpWindow.currentStatusPt && this.m_NowValue < this.StUpWindow.STATUS_CAP)
		{
			// The first allocated point enables minus and switches the label to the highlight
			// color.
			if (this.m_statusPtValue <= 0)
			{
				this.MinusOn();
				this.m_ValueColor = "[4CCCFF]";
			}
			this.m_NowValue++;
			this.m_statusPtValue += 1;
			this.m_StatusPtInputLabel.text = string.Format("+{0}{1}", this.m_ValueColor, this.m_statusPtValue);
			if (this.m_NowValue >= this.StUpWindow.STATUS_CAP)
			{
				this.PlusOff();
			}
			// The point leaves the shared pool, then the window refreshes so it can update other
			// bars.
			StatusUpWindowBase stUpWindow = this.StUpWindow;
			stUpWindow.currentStatusPt -= 1;
			this.StUpWindow.UpdateStatusPt();
		}
	}

	private void ClickMinus()
	{
		// Only points added since SetValue can be removed, so the value never drops below
		// m_OriginValue.
		if (0 < this.m_statusPtValue)
		{
			// Stepping down from the cap makes plus usable again.
			if (this.m_NowValue >= this.StUpWindow.STATUS_CAP)
			{
				this.PlusOn();
			}
			this.m_NowValue--;
			this.m_statusPtValue--;
			if (this.m_statusPtValue <= 0)
			{
				this.MinusOff();
				this.m_ValueColor = "[FFFFFF]";
			}
			this.m_StatusPtInputLabel.text = string.Format("+{0}{1}", this.m_ValueColor, this.m_statusPtValue);
			StatusUpWindowBase stUpWindow = this.StUpWindow;
			stUpWindow.currentStatusPt += 1;
			this.StUpWindow.UpdateStatusPt();
		}
	}

	/// <summary>
	/// Turning off the collider blocks clicks and presses; half alpha and a gray label mark the
	/// button inactive, and the other toggles follow the same pattern.
	/// </summary>
	public void MinusOff()
	{
		this.m_MinusButton.GetComponent<BoxCollider>().enabled = false;
		Color color = this.m_MinusButtonBack.color;
		this.m_MinusButtonBack.color = new Color(color.r, color.g, color.b, 0.5f);
		this.m_MinusButtonLabel.color = Color.gray;
	}

	public void MinusOn()
	{
		this.m_MinusButton.GetComponent<BoxCollider>().enabled = true;
		Color color = this.m_MinusButtonBack.color;
		this.m_MinusButtonBack.color = new Color(color.r, color.g, color.b, 1f);
		this.m_MinusButtonLabel.color = Color.white;
	}

	public void PlusOff()
	{
		this.m_PlusButton.GetComponent<BoxCollider>().enabled = false;
		Color color = this.m_PlusButtonBack.color;
		this.m_PlusButtonBack.color = new Color(color.r, color.g, color.b, 0.5f);
		this.m_PlusButtonLabel.color = Color.gray;
	}

	public void PlusOn()
	{
		this.m_PlusButton.GetComponent<BoxCollider>().enabled = true;
		Color color = this.m_PlusButtonBack.color;
		this.m_PlusButtonBack.color = new Color(color.r, color.g, color.b, 1f);
		this.m_PlusButtonLabel.color = Color.white;
	}

	/// <summary>
	/// Hides the labels and grays the status name without touching the colliders.
	/// </summary>
	public void FontOff()
	{
		this.m_PlusButtonLabel.gameObject.SetActive(false);
		this.m_MinusButtonLabel.gameObject.SetActive(false);
		this.m_StatusValueInputLabel.gameObject.SetActive(false);
		this.m_StatusPtInputLabel.gameObject.SetActive(false);
		this.m_statusLabel.color = Color.gray;
	}

	public void FontOn()
	{
		this.m_PlusButtonLabel.gameObject.SetActive(true);
		this.m_MinusButtonLabel.gameObject.SetActive(true);
		this.m_StatusValueInputLabel.gameObject.SetActive(true);
		this.m_StatusPtInputLabel.gameObject.SetActive(true);
		this.m_statusLabel.color = Color.white;
	}

	/// <summary>
	/// Clears the held state so repeating doesn't resume when the object is enabled again.
	/// </summary>
	private void OnDisable()
	{
		this.m_isPress = false;
	}

	/// <summary>
	/// Value including allocated points, compared with STATUS_CAP by this bar and the window.
	/// </summary>
	public int m_NowValue;

	public int m_OriginValue;

	/// <summary>
	/// Points allocated in this bar since SetValue, always m_NowValue minus m_OriginValue.
	/// </summary>
	public short m_statusPtValue;

	private string m_ValueColor;

	private float m_UpDeltaTime;

	private float m_StartDeltaTime;

	private float m_UpTime;

	private bool m_isPress;

	public enum BUTTON_KIND
	{
		UP,
		DOWN
	}

	public bool m_isChangeValue;
}
