/*
 * Drives one cell of a login-bonus grid. SetBonusInfo fills in the count and reward icon from a
 * bonus element, and shows the stamp with greyed labels once the day is within the gained total.
 * Select_Set turns on a frame highlight that Update fades back and forth every frame.
 * StartLoginBonusAnimation shrinks the stamp from five times its stored scale; OnTweenScaleFinish
 * then shows the effect and plays a sound, and Update counts down the remaining effect time before
 * calling the supplied end callback. OpenLoginBonusMessageWindow reuses the stored bonus and cycle
 * flag to show a modal reward window, and waits until that window is gone.
 */
using System.Collections;
using UnityEngine;

public class LoginBonusTotalChip : MonoBehaviour
{
//--------------------------------------------------
#region params

	private const string NON_SELECT_SPRITE = "windowFrameBlack";
	private const string SELECT_SPRITE = "windowFrameWhite";

	[SerializeField]
	protected UILabel		m_DayLabel;
	[SerializeField]
	private		UILabel		m_CountLabel;

	[SerializeField]
	private		GameObject	m_Icon;

	[SerializeField]
	private		UISprite	m_FrameSprite;

	[SerializeField]
	private		TweenScale	m_iconTweenScale;

	[SerializeField]
	private		Transform	m_itemIconRoot;

	private	bool		m_SelectEnable		= false;		//!< 選択されて状態であるかのフラグ
	private	float		m_SelectAnmTime		= 0.0f;			//!< 選択されているアニメーションの再生時間
	private readonly	Color32		NON_SELECT_COLOR	= new Color32(255,255,255,255);
	/// <summary>
	/// While selected, the frame colour runs from this start colour to the end colour and back; see
	/// Update.
	/// </summary>
	private readonly	Color32		SELECT_COLOR_START	= new Color32(128,128,  0,255);
	private readonly	Color32		SELECT_COLOR_END	= new Color32(  0,  0,  0,255);
	private readonly	float		SELECT_ANM_TIME		= 1.0f;

	private LoginBonussElement	m_TotalBonusInfo	= null;

	// 演出用
	Vector3 m_baseIconScale;				// 演出に利用する元スケール状態
	GameObject m_effectObject = null;		// 演出エフェクトを格納するオブジェクト
	/// <summary>
	/// Kept so that OpenLoginBonusMessageWindow asks GetBonusDetailInfo for the same cycle's reward
	/// as SetBonusInfo did.
	/// </summary>
	bool m_is2ndCycle = false;
	protected int m_day = 0;				//!< ログインした日数

	private	System.Action m_animationEndProc;
	/// <summary>
	/// Seconds left before the end callback fires; zero means no countdown is running.
	/// OnTweenScaleFinish sets it to 0.75.
	/// </summary>
	private	float		m_effectTime = 0.0f;

	/// <summary>
	/// Created in Awake under m_itemIconRoot. SetBonusInfo, StampIcon_SetHide and ChangeColorImage
	/// all call into it, so they must run after Awake.
	/// </summary>
	ItemIcon itemIcon;

#endregion
//--------------------------------------------------
#region accesser

	public virtual int Day
	{
		get { return m_day; }
		set
		{
			// The label is optional, but m_day is always stored, because the message window's day
			// text is formatted from it.
			if(m_DayLabel != null) {
				m_DayLabel.text = value.ToString();
			}
			m_day = value;
		}
	}
	public virtual int Count
	{
		set
		{
			if(m_CountLabel != null)
			{
				m_CountLabel.text	= value.ToString();
			}
			// Hides the count label for amounts of 0 or 1, so a single reward shows only its icon.
			// For example, Count = 3 shows "3", while Count = 1 hides the label.
			m_CountLabel.gameObject.SetActive(value>1);
		}
	}

#endregion
//--------------------------------------------------
#region public\protected method

	/**
	 * 起動時の処理
	 */
	void Awake()
	{
		// アイコン状態の保存
		if (m_Icon != null )
		{
			// Stored once so that the stamp animation can start from a multiple of the authored
			// size and return to it.
			m_baseIconScale = m_Icon.transform.localScale;
		}
		else
		{
			m_baseIconScale = Vector3.one;
		}

		itemIcon = ItemIcon.Create(m_itemIconRoot);
	}

	// 指定の日にちのアイテム情報を設定する
	public virtual void SetBonusInfo(LoginBonussElement bonus, int day, int totalLoginGainCnt, bool is2ndCycle )
	{
		m_TotalBonusInfo = bonus;
		m_is2ndCycle = is2ndCycle;

		int itemNo = 0;
		int itemNum = 0;
		int goldNum = 0;
		int gemNum = 0;
		ItemElement itemInfo = null;
		// Resetting to zero hides the count label until one of the reward branches below sets a
		// real amount.
		Count = 0;

		// Days beyond the gained total hide the stamp and keep white labels. For example, day 5
		// with a total of 3 hides the stamp, and day 3 with a total of 3 shows it greyed.
		StampIcon_SetHide(day > totalLoginGainCnt );

		if (bonus != null)
		{
			bonus.GetBonusDetailInfo(is2ndCycle, out itemNo, out itemNum, out goldNum, out gemNum );

			// Only the first positive value among item number, gold and gem is shown, in that
			// order. An item number with no matching item data leaves the icon unchanged and Count
			// at zero.
			if( itemNo > 0)
			{
				itemInfo = GlobalResources.instance.itemData.find(itemNo);
				if( itemInfo != null)
				{
					itemIcon.SetItemInfo(itemInfo);
					this.Count = itemNum;
				}
			}
			else
			if (goldNum > 0)
			{
				itemIcon.SetMagicStone();
				this.Count = goldNum;
			}
			else
			if (gemNum > 0)
			{
				itemIcon.SetGachaTicket();
				this.Count = gemNum;
			}
			else
			{
				ItemIcon_SetHide(true);
			}
		}
		else
		{
			ItemIcon_SetHide(true);
		}
	}

	/*
	 * スタンプ部分の表示・非表示切り替え
	 */
	public virtual void StampIcon_SetHide(bool _hide)
	{
		// Showing the stamp greys the labels and the item icon to mark the day as gained; hiding
		// the stamp restores white.
		m_Icon.SetActive(_hide == false);

		Color color = Color.white;
		if (_hide == false)
		{
			color = Color.gray;
		}
		if (m_DayLabel != null)
		{
			m_DayLabel.color = color;
		}
		if (m_CountLabel != null)
		{
			m_CountLabel.color = color;
		}

		itemIcon.SetColor(color);
	}

	/*
	 * アイテム部分の表示・非表示切り替え
	 */
	public void ItemIcon_SetHide(bool _hide)
	{
		itemIcon.SetIconEnable(_hide == false);
	}

	/* 
	 * 色変更
	 */
	public virtual void ChangeColorImage(bool isDark)
	{
		// Uses the same colouring as StampIcon_SetHide but leaves the stamp's visibility alone.
		Color color = Color.white;

		if(isDark)
		{	
			color = Color.gray;
		}
		
		if(m_DayLabel != null)
		{
			m_DayLabel.color = color;
		}
		if(m_CountLabel != null)
		{
			m_CountLabel.color = color;
		}
		itemIcon.SetColor(color);
	}

	public void Select_Set(bool _enable)
	{
		// Update reads this flag to run the fade. Resetting the time to zero restarts the fade at
		// SELECT_COLOR_START.
		m_SelectEnable = _enable;
		if (_enable)
		{
			m_FrameSprite.spriteName = SELECT_SPRITE;
			m_FrameSprite.color = SELECT_COLOR_START;
			m_SelectAnmTime = 0.0f;
		}
		else
		{
			m_FrameSprite.spriteName = NON_SELECT_SPRITE;
			m_FrameSprite.color = NON_SELECT_COLOR;
		}
	}

	/// <summary>
	/// Yields every frame while the window exists, then calls dst. It calls dst even when there is
	/// no reward to show, so callers can chain on it either way.
	/// </summary>
	public IEnumerator OpenLoginBonusMessageWindow( System.Action dst )
	{
		int		itemNo;
		int		itemNum;
		int		goldNum;
		int		gemNum;
		itemNo = itemNum = goldNum = gemNum = 0;

		if (m_TotalBonusInfo != null)
		{
			m_TotalBonusInfo.GetBonusDetailInfo(m_is2ndCycle, out itemNo, out itemNum, out goldNum, out gemNum);
		}

		// An item reward counts only with a positive amount, while gold or gem needs just a
		// positive value.
		if ((m_TotalBonusInfo != null) &&
			(
			 ((itemNo>0) && (itemNum>0))
		  || (goldNum>0)
		  || (gemNum>0)
		   )
		   )
		{
			OKWindowWithItemBar window = OKWindowWithItemBar.Create();
			window.SetModal();
			window.SetMsg(
				StringTable.GetStringTable((StringTable.TableData)397),		// タイトル
				string.Empty,												// 挨拶文は入れない
				string.Format(StringTable.GetStringTable((StringTable.TableData)401), m_day)		// 「累計ログイン○日目」
				);
			window.SetButtonText(StringTable.GetStringTable((StringTable.TableData)(11)));			// OKの文字

			// When this lookup finds no item, the gold and gem branches are tried instead.
			ItemElement itemInfo = GlobalResources.instance.itemData.find(itemNo);
			// アイテム
			if(itemInfo != null)
			{
				InventoryListResponsePacket.Bag itemInfoTemp;
				itemInfoTemp = new InventoryListResponsePacket.Bag(); ;
				itemInfoTemp.itemNo = itemNo;
				itemInfoTemp.itemCount = itemNum;

				window.SetItemInfo(itemInfoTemp);
			}
			//ショップコイン
			else if(goldNum > 0)
			{
				window.SetShopCoinInfo(goldNum);
			}
			//ガチャチケット
			else if(gemNum > 0)
			{
				window.SetGachaTicketInfo(gemNum);
			}

			// Relies on Unity's destroyed-object comparison with null: the loop ends once the
			// window has been destroyed.
			while (window != null)
			{
				yield return null;
			}
		}

		dst();
	}

#endregion
//--------------------------------------------------
#region pricate method

	/**
	 * 更新処理
	 */
	private void Update()
	{
		// 選択されている場合は、アニメーションの更新を行う
		if (m_SelectEnable)
		{
			m_SelectAnmTime += Time.deltaTime;
			// PingPong followed by the division maps elapsed time to 0..1..0 over one-second legs.
			// For example, at 1.5 s the value is 0.5, so the frame is halfway between the two
			// colours and heading back to the start colour.
			float _time = Mathf.PingPong(m_SelectAnmTime, SELECT_ANM_TIME);
			_time = _time / SELECT_ANM_TIME;
			m_FrameSprite.color = Color.Lerp(SELECT_COLOR_START, SELECT_COLOR_END, _time);
		}
		
		// Counts down the time set by OnTweenScaleFinish and calls the stored callback when it
		// reaches zero. Clamping to zero keeps the callback from being called again.
		if (m_effectTime > 0f) {
			m_effectTime -= Time.deltaTime;
			if (m_effectTime <= 0f) {
				m_effectTime = 0f;
				
				// 押したボタンの終了処理
				if (m_animationEndProc != null) {
					m_animationEndProc();
				}
			}
		}
	}

	public void StartLoginBonusAnimation(System.Action animationEndProc)
	{
		// Without the icon or the tween, the animation is skipped and the callback runs at once,
		// so the caller's sequence still continues.
		if (m_Icon != null && m_iconTweenScale != null) {
			// 演出エフェクト作成
			m_effectObject = EffectManager.GetLoginBonusStampEffectObject();
			if (m_effectObject != null) {
				m_effectObject.SetActive(false);
				m_effectObject.transform.parent = this.transform;
				m_effectObject.transform.localScale = Vector3.one;
				m_effectObject.transform.localPosition = m_Icon.transform.localPosition;
				
				// Only the effect root and its direct children are moved to the UI layer; deeper
				// descendants keep their own layer.
				m_effectObject.layer = AvabelLayerMask.inst.UI;
				for (int i = 0; i < m_effectObject.transform.childCount; ++i) {
					m_effectObject.transform.GetChild(i).gameObject.layer = AvabelLayerMask.inst.UI;
				}
			}
			
			// アイコン演出
			m_Icon.gameObject.SetActive(true);
			// The icon starts at five times its base scale and shrinks back to it over 0.25 s. For
			// example, a base scale of 1 starts at 5. The curve is read before Begin and written
			// back afterwards.
			var start = m_baseIconScale * 5.0f;
			var end = m_baseIconScale;
			var animationCurve = m_iconTweenScale.animationCurve;
			 
			m_Icon.transform.localScale = start;
			TweenScale.Begin( m_iconTweenScale.gameObject, 0.25f, end );
			m_iconTweenScale.eventReceiver = this.gameObject;
			// This name must match OnTweenScaleFinish on the event receiver object.
			m_iconTweenScale.callWhenFinished = "OnTweenScaleFinish";
			m_iconTweenScale.animationCurve = animationCurve;

			// Stored so that Update can call it once the effect time runs out.
			m_animationEndProc = animationEndProc;
			
		} else if (animationEndProc != null) {
			animationEndProc();
		}
	}

	
	/// Tween Scale の演出が終わった時に実行されます。
	protected virtual void OnTweenScaleFinish()
	{
		// ログボ押した時のエフェクトを表示
		if (m_effectObject != null) {
			// The effect stays hidden until the stamp lands, then appears together with the sound.
			// About 0.75 s later, Update calls the end callback.
			m_effectObject.SetActive(true);
		}
		UISoundManager.PlaySound(UISoundManager.SoundType.LoginBonus);
		
		// 残り終了時間
		m_effectTime = 0.75f;
	}
#endregion
//--------------------------------------------------
}
