/*
 * Keeps a vertical scroll bar and a scrolled target object in step. Awake hooks the thumb so its
 * presses arrive through OnChildPress, and Init then sizes the thumb from the visible and total
 * bar counts and turns on the per-frame work. On each Update, while the thumb is released the
 * slider follows the target's position, and while it is held the target follows the slider.
 */
using UnityEngine;

public class CalcScrollBar : UiPanelControl
{
	#region field

	// Private..
	[SerializeField]
	private int m_BarMax;

	[SerializeField]
	private GameObject m_TargetObj;

	private int m_BarNum;

	private UISlider m_SliderCom;

	private float m_ScrollRaito;

	#endregion

	#region field

	// Serialize..
	[SerializeField]
	GameObject m_SliderObj;

	[SerializeField]
	GameObject m_SlideBack;

	[SerializeField]
	GameObject m_Thumb;


	// public..
	public float m_BarScaleY;


	// private..
	private bool m_isThumbPush;

	private float m_TargetStartPosY;

	private bool m_isInit;
	#endregion

	protected override void Awake()
	{
		base.Awake();

		this.m_SliderCom = this.m_SliderObj.GetComponent<UISlider>();
		// Sends the thumb's press events back to this panel, so m_isThumbPush tracks whether the
		// thumb is being dragged.
		this.m_Thumb.AddComponent<UiComponentControl>().panelControll = this;
		this.m_isInit = false;
	}

	void Start()
	{

	}


	void Update()
	{
		if ( this.m_isInit )
		{
			this.UpdateThumbPos();
		}
	}


	public override void OnChildPress( GameObject component, bool isPressed )
	{
		switch ( component.name )
		{
			case "Thumb":
				this.m_isThumbPush = isPressed;
				break;
		}
	}


	public void Init( float in_BarScale, int in_BarNum )
	{
		this.m_BarScaleY = in_BarScale;

		this.m_BarNum = in_BarNum;

		this.CalcSlider();
		this.m_isInit = true;
	}


	/*
	 * スライダー計算
	 */
	private void CalcSlider()
	{
		float temp_SliderScaleY = 0.0f;


		// When every bar fits, the thumb fills the whole track and the slider is hidden.
		if ( this.m_BarNum <= this.m_BarMax )
		{
			temp_SliderScaleY = this.m_SlideBack.gameObject.transform.localScale.y;

			this.m_Thumb.transform.localScale = new Vector3( this.m_Thumb.gameObject.transform.localScale.x, temp_SliderScaleY );

			this.m_SliderCom.fullSize = new Vector2( this.m_SliderCom.fullSize.x, 1.0f );

			CommonUtilBase.SetActiveRecursively( this.m_SliderObj, false );

		}
		else
		{
			CommonUtilBase.SetActiveRecursively( this.m_SliderObj, true );

			// The bar scale cancels out, so this equals m_BarMax / m_BarNum. For example, 5 of 10
			// bars gives 0.5, so a track 400 high gets a thumb 200 high and leaves 200 of travel.
			this.m_ScrollRaito = ( this.m_BarScaleY * this.m_BarMax ) / ( this.m_BarScaleY * this.m_BarNum );

			temp_SliderScaleY = this.m_ScrollRaito * this.m_SlideBack.gameObject.transform.localScale.y;

			this.m_Thumb.transform.localScale = new Vector3( this.m_Thumb.gameObject.transform.localScale.x, temp_SliderScaleY );

			this.m_SliderCom.fullSize = new Vector2( this.m_SliderCom.fullSize.x, this.m_SlideBack.transform.localScale.y - temp_SliderScaleY );

			this.m_TargetObj.transform.localPosition = new Vector3( this.m_TargetObj.transform.localPosition.x, this.m_TargetStartPosY, this.m_TargetObj.transform.localPosition.z );

		}

	}


	/*
	 * サムをの位置を更新を
	 */
	void UpdateThumbPos()
	{
		float temp_InScrollVal = 0.0f;

		if ( !this.m_isThumbPush )
		{
			temp_InScrollVal = this.m_TargetStartPosY - this.m_TargetObj.transform.localPosition.y;

			// Takes how far the target has moved from its start, divides it by the slider travel
			// and scales it by the visible fraction.
			this.m_SliderCom.sliderValue = ( -temp_InScrollVal / this.m_SliderCom.fullSize.y ) * this.m_ScrollRaito;
		}
		else
		{
			if ( this.m_TargetObj.GetComponent<SpringPosition>() != null )
			{
				// Stops the spring from pulling the target while the thumb drags it.
				this.m_TargetObj.GetComponent<SpringPosition>().enabled = false;
			}

			float temp_TargetY = this.m_SliderCom.sliderValue * ( this.m_BarNum - this.m_BarMax ) * this.m_BarScaleY + this.m_TargetStartPosY;

			this.m_TargetObj.transform.localPosition = new Vector3( this.m_TargetObj.transform.localPosition.x, temp_TargetY, -2.0f );

		}

	}


}
