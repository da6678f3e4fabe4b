/*
 * A Unity UI row that shows one status effect: an index, a name, a remaining-time countdown and a
 * selected or unselected frame. Callers fill it through one of the SetParameter overloads or the
 * course and bonus setters. These set the buff id, which also loads its effect list, the labels
 * and two pairs of end and elapsed times. Update then advances both elapsed counters every frame
 * and shows whichever remaining time is longer. The course and bonus setters also build a list of
 * bonus strings for non-zero bonuses, read through SpecialEffectList.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyPageStatusEffectBar : MonoBehaviour
{
	//----------------------
	// 定数.
	//----------------------
	private const string NON_SELECT_SPRITE = "windowFrameBlack";
	private const string SELECT_SPRITE = "windowFrameWhite";

	private readonly Color32 NON_SELECT_COLOR = new Color32( 255, 255, 255, 255 );	// 選択していない時の色.
	/// <summary>
	/// Alpha 80 of 255 makes the selected frame tint partly transparent, while the unselected tint
	/// is opaque white.
	/// </summary>
	private readonly Color32 SELECT_COLOR = new Color32( 84, 255, 0, 80 );			// 選択している時の色.


	//----------------------
	// 変数
	//----------------------
	[SerializeField] private UILabel m_IndexLabel;		// 番号.
	[SerializeField] private UILabel m_EffectLabel;		// 効果名.
	[SerializeField] private UILabel m_EffectTimeLabel;	// 効果時間.
	[SerializeField] private UISlicedSprite m_BackSprite;		// 背景画像.

	/// <summary>
	/// Only the first SetParameter overload sets this, and it uses the value to look up the item
	/// whose name goes on the effect label.
	/// </summary>
	private int m_ItemNo = 0;			// 効果を出しているアイテム番号.
	private int m_BuffId = 0;			// バフ付与状態としてのID.

	/* 制限時間部分. */
	private int m_TimeEnd = 0;			// 効果時間.
	/// <summary>
	/// Elapsed counters are doubles so the fractional Time.deltaTime added each frame accumulates;
	/// Update clamps each one to its matching end value.
	/// </summary>
	private double m_TimeUse = 0.0;		// 効果経過時間.
	private int m_TimeAbsEnd = 0;		// 絶対効果時間.
	private double m_TimeAbsUse = 0.0;	// 絶対効果経過時間.
	private bool m_TimeHide = false;	// 時間非表示.


	/// <summary>
	/// Set only through the BuffId setter, so it is null whenever the buff id is zero or negative.
	/// </summary>
	private BuffExElementList m_EffectList;									// バフ付与の効果タイプ、数値リスト

	// 特殊な文字列でアイコンの表示.
	private List<string> m_SpecialEffectList = new List<string>();			// アイコン表示したいものの文字列表示する リスト化
	/// <summary>
	/// Selects which group of constant keys SetShopCourseParameter reads; CourseAll alone also
	/// reads the shortcut page constant and adds the ticket line.
	/// </summary>
	public enum SetShopCourseParameterType
	{
		Course300 = 0,
		Course500,
		Course700,
		CourseAll,
	}

	//----------------------
	// プロパティ.
	//----------------------
	public double TimeUse {
		get { return m_TimeUse; }
	}
	public int TimeAbsEnd {
		get { return m_TimeAbsEnd; }
	}
	public double TimeAbsUse {
		get { return m_TimeAbsUse; }
	}
	public int BuffId {
		get { return m_BuffId; }
		set {
			m_BuffId = value;
			// Ids of zero or below skip the lookup and clear the list; SetShopCourseParameter
			// relies on this by passing 0.
			m_EffectList = value > 0 ? GlobalResources.instance.buffExData.find(value) : null;
		}
	}

	public BuffExElementList EffectList
	{
		get { return m_EffectList; }
	}
	public List<string> SpecialEffectList
	{
		get { return m_SpecialEffectList; }
	}
	public bool TimeHide {
		get { return m_TimeHide; }
		set { m_TimeHide = value; }
	}
	public bool isTotal
	{
		// Not read anywhere in this class; the value is only stored for callers.
		get; set;
	}

	//----------------------
	// メソッド.
	//----------------------

	/**
	 * 更新前処理.
	 */
	private void Awake()
	{
		// 選択状態のリセット.
		this.SetSelect( false );
	}

	/**
	 * 更新処理.
	 */
	private void Update()
	{
		// 効果時間の経過時間を加算.
		m_TimeUse += Time.deltaTime;
		// もし経過時間が効果時間を超えていたら.
		if( (int)m_TimeUse >= m_TimeEnd ) {
			// 経過時間を効果時間と等しい値にする.
			m_TimeUse = m_TimeEnd;
		}

		// 絶対効果時間の経過時間を加算.
		m_TimeAbsUse += Time.deltaTime;
		// もし経過時間が絶対効果時間を超えていたら.
		if( (int)m_TimeAbsUse >= m_TimeAbsEnd ) {
			// 経過時間を効果時間と等しい値にする.
			m_TimeAbsUse = m_TimeAbsEnd;
		}

		//--------------------------
		// 時間の更新.
		//--------------------------
		// 効果時間.
		int zanRestTimeUse = m_TimeEnd - (int)m_TimeUse;
		// 絶対効果時間.
		int absZanRestTimeUse = m_TimeAbsEnd - (int)m_TimeAbsUse;

		// 長い方に合わせる.
		if( zanRestTimeUse < absZanRestTimeUse ) {
			// Because each elapsed value was clamped at its end above, neither remaining value
			// drops below zero when the end is non-negative. The longer one wins, so a regular
			// timer of 600 with 100 used (500 left) beside an absolute one of 3600 with none used
			// shows 3600.
			zanRestTimeUse = absZanRestTimeUse;
		}

		// Splits seconds into h:m:s; for example 3725 gives 1 hour, 3725 % 3600 = 125, then 2
		// minutes and 5 seconds, shown as "01:02:05". D2 pads to at least two digits, so 100 or
		// more hours print three digits.
		int hourse = zanRestTimeUse / ( 3600 );
		zanRestTimeUse %= ( 3600 );
		int minutes = zanRestTimeUse / (60);
		zanRestTimeUse %= ( 60 );
		int second = zanRestTimeUse;
		// 時間表示ON.
		if( m_TimeHide == false ) {
			m_EffectTimeLabel.text = StringTable.GetStringTable( StringTable.TableData.RESTRICTED_RIGHT ) + " " + hourse.ToString( "D2" ) + ":" + minutes.ToString( "D2" ) + ":" + second.ToString( "D2" );
		// 時間表示OFF.
		} else {
			// Hiding only blanks the label; both elapsed counters keep advancing, so the countdown
			// is correct if TimeHide is turned off again.
			m_EffectTimeLabel.text = string.Empty;
		}
	}

	/**
	 * パラメータの設定.
	 */
	public void SetParameter( int _index, int _buffId, int _timeEnd, int _timeUse, int _itemNo, int _timeAbsEnd, int _timeAbsUse )
	{
		// BuffId is assigned through the property, not the field, so the effect list is refreshed
		// together with the id.
		this.BuffId = _buffId;
		m_TimeEnd = _timeEnd;
		// Elapsed seconds from the caller seed the counters, and Update keeps counting on from
		// these values.
		m_TimeUse = (float)_timeUse;
		m_TimeAbsEnd = _timeAbsEnd;
		m_TimeAbsUse = (float)_timeAbsUse;
		m_ItemNo = _itemNo;
		
		// 番号設定.
		m_IndexLabel.text = _index.ToString();

		// アイテムデータの取得.
		var item_data = GlobalResources.instance.itemData.find(m_ItemNo);
		// アイテムがあったら.
		if( item_data != null ) {
			// 名称設定.
			m_EffectLabel.text = item_data.jpName;
		} else {
			// ツイート時効果時の場合.
			int tweet_buff_id = int.Parse( GlobalResources.instance.constData.Find(GameConstants.BUFFEX_TWEET_BUFF_ID).value[0] );
			// When no item matches, the name falls back to the tweet effect text only if the buff
			// id equals the first value of the tweet constant. Otherwise the effect label keeps
			// whatever text it already had.
			if( m_BuffId == tweet_buff_id ) {
				// 名称設定.
				m_EffectLabel.text = StringTable.GetStringTable( StringTable.TableData.TWEET_EFFECT );
			}
		}
	}

	/**
	 * パラメータの設定.
	 */
	public void SetParameter(string _name, int _buffId , int _timeAbsEnd, int _timeAbsUse)
	{		
		// This overload has no regular timer: with end and elapsed both at 0, the regular
		// remaining time is 0, so the countdown follows the absolute pair alone.
		this.BuffId = _buffId;
		m_TimeEnd = 0;
		m_TimeUse = 0;
		m_TimeAbsEnd = _timeAbsEnd;
		m_TimeAbsUse = (float)_timeAbsUse;
		// 番号をブランク.
		m_IndexLabel.text = string.Empty;

		// 名称設定.
		m_EffectLabel.text = _name;
	}

	/**
	 * パラメータの設定.
	 */
	public void SetParameter(string _name, int _buffID)
	{
		// All end times are set to 0 and TimeHide is set to true, so no countdown is shown. The
		// other overloads do not reset TimeHide; it stays true until it is set back through the
		// property.
		this.BuffId = _buffID;
		m_TimeEnd = 0;
		m_TimeUse = 0;
		m_TimeAbsEnd = 0;

		// 名称設定.
		m_EffectLabel.text = _name;

		// 残り時間非表示.
		this.TimeHide = true;
	}

	/**
	 * 選択状態の設定.
	 */
	public void SetSelect( bool _enable )
	{
		// 選択状態にする場合.
		if( _enable ) {
			// フレーム画像.
			m_BackSprite.spriteName = SELECT_SPRITE;
			// 画像の色.
			m_BackSprite.color = SELECT_COLOR;
			// 未選択.
		} else {
			// フレーム画像.
			m_BackSprite.spriteName = NON_SELECT_SPRITE;
			// 画像の色.
			m_BackSprite.color = NON_SELECT_COLOR;
		}
	}

	/// <summary>
	/// 課金コース専用のパラメータを設定
	/// </summary>
	/// <param name="type"></param>
	/// <param name="_name"></param>
	/// <param name="_timeAbsEnd"></param>
	/// <param name="_timeAbsUse"></param>
	public void SetShopCourseParameter(SetShopCourseParameterType type, string _name, int _timeAbsEnd, int _timeAbsUse)
	{
		// Each key starts as null, so anything a course does not look up is skipped below;
		// shortcutPageMax is looked up only for CourseAll.
		ConstElement dropRate = null;
		ConstElement expRate = null;
		ConstElement bagLimitNum = null;
		ConstElement jobExpRate = null;
		ConstElement auctionAddNum = null;
		ConstElement tradeAddNum = null;
		ConstElement mailAppendAddNum = null;
		ConstElement bagItemStackAdd = null;
		ConstElement warehouseItemStackAdd = null;
		ConstElement shortcutPageMax = null;

		switch(type)
		{
			case SetShopCourseParameterType.Course300:
				dropRate = GlobalResources.instance.constData.Find(GameConstants.DROP_RATE_COURSE_300);
				expRate = GlobalResources.instance.constData.Find(GameConstants.EXP_RATE_COURSE_300);
				bagLimitNum = GlobalResources.instance.constData.Find(GameConstants.BAG_LIMIT_NUM_COURSE_300);
				jobExpRate = GlobalResources.instance.constData.Find(GameConstants.JOBEXP_RATE_COURSE_300);
				auctionAddNum = GlobalResources.instance.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_300);
				tradeAddNum = GlobalResources.instance.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_300);
				mailAppendAddNum = GlobalResources.instance.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_300);
				bagItemStackAdd = GlobalResources.instance.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_300);
				warehouseItemStackAdd = GlobalResources.instance.constData.Find(GameConstants.WAREHOUSE_ITEM_STACK_ADD_COURSE_300);
				break;

			case SetShopCourseParameterType.Course500:
				dropRate = GlobalResources.instance.constData.Find(GameConstants.DROP_RATE_COURSE_500);
				expRate = GlobalResources.instance.constData.Find(GameConstants.EXP_RATE_COURSE_500);
				bagLimitNum = GlobalResources.instance.constData.Find(GameConstants.BAG_LIMIT_NUM_COURSE_500);
				jobExpRate = GlobalResources.instance.constData.Find(GameConstants.JOBEXP_RATE_COURSE_500);
				auctionAddNum = GlobalResources.instance.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_500);
				tradeAddNum = GlobalResources.instance.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_500);
				mailAppendAddNum = GlobalResources.instance.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_500);
				bagItemStackAdd = GlobalResources.instance.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_500);
				warehouseItemStackAdd =GlobalResources.instance.constData.Find(GameConstants.WAREHOUSE_ITEM_STACK_ADD_COURSE_500);
				break;

			case SetShopCourseParameterType.Course700:
				dropRate = GlobalResources.instance.constData.Find(GameConstants.DROP_RATE_COURSE_700);
				expRate = GlobalResources.instance.constData.Find(GameConstants.EXP_RATE_COURSE_700);
				bagLimitNum = GlobalResources.instance.constData.Find(GameConstants.BAG_LIMIT_NUM_COURSE_700);
				jobExpRate = GlobalResources.instance.constData.Find(GameConstants.JOBEXP_RATE_COURSE_700);
				auctionAddNum = GlobalResources.instance.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_700);
				tradeAddNum = GlobalResources.instance.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_700);
				mailAppendAddNum = GlobalResources.instance.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_700);
				bagItemStackAdd = GlobalResources.instance.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_700);
				warehouseItemStackAdd = GlobalResources.instance.constData.Find(GameConstants.WAREHOUSE_ITEM_STACK_ADD_COURSE_700);
				break;

			case SetShopCourseParameterType.CourseAll:
				dropRate = GlobalResources.instance.constData.Find(GameConstants.DROP_RATE_COURSE_ALL);
				expRate = GlobalResources.instance.constData.Find(GameConstants.EXP_RATE_COURSE_ALL);
				bagLimitNum = GlobalResources.instance.constData.Find(GameConstants.BAG_LIMIT_NUM_COURSE_ALL);
				jobExpRate = GlobalResources.instance.constData.Find(GameConstants.JOBEXP_RATE_COURSE_ALL);
				auctionAddNum = GlobalResources.instance.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_ALL);
				tradeAddNum = GlobalResources.instance.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_ALL);
				mailAppendAddNum = GlobalResources.instance.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_ALL);
				bagItemStackAdd = GlobalResources.instance.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_ALL);
				warehouseItemStackAdd = GlobalResources.instance.constData.Find(GameConstants.WAREHOUSE_ITEM_STACK_ADD_COURSE_ALL);
				shortcutPageMax = GlobalResources.instance.constData.Find("ShortcutPageMax");
				break;
		}

		// Buff id 0 clears the effect list. The course name and the absolute timer drive the row,
		// and the index label is blanked.
		SetParameter(_name, 0, _timeAbsEnd, _timeAbsUse);

		// Clearing first means a repeat call replaces the bonus lines instead of appending to
		// them.
		m_SpecialEffectList.Clear();
		if (dropRate != null)
		{
			// Each constant's first value is parsed as an int and any non-zero value, negatives
			// included, adds a line. The lines follow a fixed order: drop, exp, job exp, bag,
			// auction, trade, mail, bag stack, warehouse stack, shortcut pages, then ticket.
			int value = int.Parse(dropRate.value[0]);
			if (value != 0)
			{
				// For the drop line the string table entry itself is used as the format string, so
				// it must contain {0}. The other lines append " +{0}%" or " +{0}" to their table
				// text.
				string result = string.Format( StringTable.GetStringTable( StringTable.TableData.GOOD_DROP_ITEM ),value);
				m_SpecialEffectList.Add(result);
			}
		}

		if (expRate != null)
		{
			int value = int.Parse(expRate.value[0]);
			if (value != 0)
			{
				string result = string.Format( StringTable.GetStringTable( StringTable.TableData.EXTENTION_GET_EXP_GROW )+" +{0}%",value);
				m_SpecialEffectList.Add(result);
			}
		}

		if (jobExpRate != null)
		{
			int value = int.Parse(jobExpRate.value[0]);
			if (value != 0)
			{
				string result = string.Format( StringTable.GetStringTable( StringTable.TableData.EXTENTION_GET_JOBEXP_GROW )+" +{0}%",value);
				m_SpecialEffectList.Add(result);
			}
		}

		if (bagLimitNum != null)
		{
			int value = int.Parse(bagLimitNum.value[0]);
			if (value != 0)
			{
				string result = string.Format( StringTable.GetStringTable( StringTable.TableData.ITEM_BAG_INCREASE )+" +{0}",value);
				m_SpecialEffectList.Add(result);
			}
		}

		if (auctionAddNum != null)
		{
			int value = int.Parse(auctionAddNum.value[0]);
			if (value != 0)
			{
				string result = string.Format( StringTable.GetStringTable( StringTable.TableData.AUCTION_INCREASE )+" +{0}",value);
				m_SpecialEffectList.Add(result);
			}
		}

		if (tradeAddNum != null)
		{
			int value = int.Parse(tradeAddNum.value[0]);
			if (value != 0)
			{
				string result = string.Format( StringTable.GetStringTable( StringTable.TableData.TRADE_INCREASE )+" +{0}",value);
				m_SpecialEffectList.Add(result);
			}
		}

		if (mailAppendAddNum != null)
		{
			int value = int.Parse(mailAppendAddNum.value[0]);
			if (value != 0)
			{
				string result = string.Format( StringTable.GetStringTable( StringTable.TableData.MAIL_INCREASE) + " +{0}" , value);
				m_SpecialEffectList.Add(result);
			}
		}

		if (bagItemStackAdd != null)
		{
			int value = int.Parse(bagItemStackAdd.value[0]);
			if (value != 0)
			{
				string result = string.Format( StringTable.GetStringTable( StringTable.TableData.ITEM_BAG_STACK) + " +{0}" , value);
				m_SpecialEffectList.Add(result);
			}
		}

		if (warehouseItemStackAdd != null)
		{
			int value = int.Parse(warehouseItemStackAdd.value[0]);
			if (value != 0)
			{
				string result = string.Format( StringTable.GetStringTable( StringTable.TableData.ITEM_WARE_HOUSE_STACK) + " +{0}" , value);
				m_SpecialEffectList.Add(result);
			}
		}

		if (shortcutPageMax != null)
		{
			// The bonus is the second value minus the first; for example values "3" and "5" give a
			// line ending in "+2".
			int value = int.Parse(shortcutPageMax.value[1]) - int.Parse(shortcutPageMax.value[0]);
			if(value != 0)
			{
				string result = string.Format(StringTable.GetStringTable(StringTable.TableData.SHORTCUT_PAGE_INCREASE)+" +{0}",value);
				m_SpecialEffectList.Add(result);
			}
		}

		if (type == SetShopCourseParameterType.CourseAll)
		{
			// This line has no number and is added only for CourseAll, whatever the constants
			// hold.
			string result = StringTable.GetStringTable( StringTable.TableData.TICKET_SERIAL_CODE_INCREASE);
			m_SpecialEffectList.Add(result);
		}
	
	}

	/// <summary>
	/// パーティーボーナスのパラメータを設定
	/// </summary>
	public void SetPartyBonusParameter(int expPercentage, int jobExpPercentage, int dropPercentage)
	{
		// Lines are appended without clearing the list first, so calling this again, or after a
		// course setter, adds to the existing lines. Only values above zero add a line.
		if(expPercentage > 0)
		{
			string result = string.Format(StringTable.GetStringTable(StringTable.TableData.EXTENTION_GET_EXP_GROW)+" +{0}%",expPercentage);
			m_SpecialEffectList.Add(result);
		}

		if(jobExpPercentage > 0)
		{
			string result = string.Format(StringTable.GetStringTable(StringTable.TableData.EXTENTION_GET_JOBEXP_GROW)+" +{0}%", jobExpPercentage);
			m_SpecialEffectList.Add(result);
		}

		if(dropPercentage > 0)
		{
			string result = string.Format( StringTable.GetStringTable(StringTable.TableData.GOOD_DROP_ITEM), dropPercentage);
			m_SpecialEffectList.Add(result);
		}
	}

	/// <summary>
	/// Builds the combined bonus list in the order exp, job exp, drop, then the capacity lines;
	/// this order differs from the course setter, which lists drop first. Each value adds a line
	/// only when above zero, and the list is not cleared first.
	/// </summary>
	public void SetTotalBonusParameter(int expPercentage, int jobExpPercentage, int dropPercentage, int bagCap, int auctionCap,
	int trade, int mail, int bagStack, int warehouseStack, int shortCutMaxPage, bool isAllCourse)
	{
		// The first three percentages go through the party bonus setter so that their wording
		// matches the party bonus lines.
		SetPartyBonusParameter(expPercentage, jobExpPercentage, dropPercentage);

		if(bagCap > 0)
		{
			m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable( StringTable.TableData.ITEM_BAG_INCREASE )+ " +{0}",bagCap));
		}

		if(auctionCap > 0)
		{
			m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable( StringTable.TableData.AUCTION_INCREASE )+ " +{0}",auctionCap));
		}

		if(trade > 0)
		{
			m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable( StringTable.TableData.TRADE_INCREASE )+ " +{0}",trade));
		}

		if(mail > 0)
		{
			m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable(StringTable.TableData.MAIL_INCREASE)+ " +{0}",mail));
		}
		if(bagStack > 0)
		{
			m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable( StringTable.TableData.ITEM_BAG_STACK )+ " +{0}",bagStack));
		}
		if(warehouseStack > 0)
		{
			m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable( StringTable.TableData.ITEM_WARE_HOUSE_STACK)+ " +{0}",warehouseStack));
		}

		if(shortCutMaxPage > 0)
		{
			m_SpecialEffectList.Add(string.Format(StringTable.GetStringTable(StringTable.TableData.SHORTCUT_PAGE_INCREASE) + " +{0}",shortCutMaxPage));
		}

		// The flag adds the unnumbered ticket line, the same line SetShopCourseParameter adds for
		// CourseAll.
		if(isAllCourse)
		{
			m_SpecialEffectList.Add(StringTable.GetStringTable( StringTable.TableData.TICKET_SERIAL_CODE_INCREASE));
		}
	}
}
