/*
 * A modal window that lets the user choose an integer between a minimum and a maximum, then passes
 * it to a callback. Create instantiates the prefab and calls Initialize, which clamps the starting
 * value and wires up the text field, the button components and the focus list. Every change goes
 * through UpdateInputLabel, whether it comes from typing, a click or a held button.
 * UpdateInputLabel clamps currentCount, rewrites the field and greys out whichever of the +/-
 * buttons can go no further. Holding + or - sets isHoldPress, and Update then repeats the step
 * every 0.25 s, or every 0.025 s once the hold passes 1.5 s. The decide button or the back key
 * passes currentCount to the callback and destroys the window.
 */
using UnityEngine;
using System;

public class CountSettingWindow : UiPanelControl
{

	#region SerializeField
	/// <summary>
	/// 表示するタイトル
	/// </summary>
	[SerializeField]
	private UILabel		labelTitle;

	/// <summary>
	/// 表示するメッセージ
	/// </summary>
	[SerializeField]
	private UILabel		labelMessage;

	/// <summary>
	/// 表示する回数を設定する対象名のラベル
	/// </summary>
	[SerializeField]
	private UILabel		labelCountingTarget;

	/// <summary>
	/// 入力部分の表示が入るゲームオブジェクト
	/// </summary>
	[SerializeField]
	private UIInput		inputCount;

	/// <summary>
	/// 入力値を+1するボタンが入るゲームオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject	buttonUp;

	/// <summary>
	/// 入力値を+1するボタン用のスプライト
	/// </summary>
	[SerializeField]
	private UISprite	spriteUpButton;

	/// <summary>
	/// 入力値を-1するボタンが入るゲームオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject	buttonDown;

	/// <summary>
	/// 入力値を-1するボタン用のスプライト
	/// </summary>
	[SerializeField]
	private UISprite	spriteDownButton;

	/// <summary>
	/// 決定ボタンが入るゲームオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject	buttonDecide;
	#endregion

	#region ButtonColliderParameter
	/// <summary>
	/// Fetched from buttonUp and buttonDown in Initialize; turning these colliders off is what
	/// makes a greyed button stop taking touches.
	/// </summary>
	private BoxCollider	colliderUpButton;
	private BoxCollider	colliderDownButton;
	private UIButtonColor	colorUpButton;
	private UIButtonColor	colorDownButton;
	#endregion

	#region Private
	/// <summary>
	/// 確定時に実行する処理
	/// </summary>
	private Action<int>	action;

	/// <summary>
	/// 現在の入力数
	/// </summary>
	private int currentCount;

	/// <summary>
	/// 入力の最小値
	/// </summary>
	private int minCount;

	/// <summary>
	/// 入力の最大値
	/// </summary>
	private int maxCount;

	/// <summary>
	/// 長押し中かどうか
	/// </summary>
	private bool	isHoldPress;

	/// <summary>
	/// 増減数値用（今時点では+1/-1固定）
	/// </summary>
	private int addCount;

	/// <summary>
	/// 長押し中であることが確定してからの累積時間
	/// </summary>
	private float	timeHoldPress;

	/// <summary>
	/// 前回の加算処理からの累積時間
	/// </summary>
	private float	timeCountUp;
	#endregion

	#region Constants
	/// <summary>
	/// 加算間隔（通常時）
	/// </summary>
	private const float	CountingInterval = 0.25f;

	/// <summary>
	/// 加算間隔（高速時）
	/// </summary>
	private const float	FastCountingInterval = 0.025f;

	/// <summary>
	/// 加算間隔を速める時点（長押し開始からの時間）
	/// </summary>
	private const float	SwitchFastTime = 1.5f;
	#endregion

	#region PseudoFocus
	/// <summary>
	/// フォーカス機能を利用するための実体
	/// </summary>
	private UIFocusableComponent	focusCom;
	#endregion

	#region StaticMethod

	/// <summary>
	/// CountSettingWindowを作成します
	/// </summary>
	public static CountSettingWindow	Create( Action<int> act, string title, string message, string countingTarget, int initialValue, int minValue, int maxValue )
	{
		// The callback is stored after Initialize, and it is called only from CloseWindow, on
		// decide or the back key.
		CountSettingWindow csw = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/Common/CountSettingWindow").GetComponent<CountSettingWindow>();
		csw.Initialize( title, message, countingTarget, initialValue, minValue, maxValue );
		csw.action = act;

		return csw;
	}

	#endregion

	#region Initialize

	/// <summary>
	/// 初期化
	/// </summary>
	private void Initialize( string title, string message, string countingTarget, int initialValue, int minValue, int maxValue )
	{
		// 最初はこんな値を入れたい
		this.currentCount = initialValue;

		// 上限下限値の設定
		this.minCount = minValue;
		// Max is checked before min. For example, initialValue 12 with a range of 1..10 starts at
		// 10. If minValue were above maxValue, the value would end at minValue.
		this.maxCount = maxValue;

		// 初期値調整
		if( this.currentCount > this.maxCount )
		{
			this.currentCount = this.maxCount;
		}
		if( this.currentCount < this.minCount )
		{
			this.currentCount = this.minCount;
		}

		// 入力欄の編集時の処理を登録
		this.inputCount.eventReceiver = this.gameObject;
		// The field reports edits by method name, so renaming OnInputCount silently breaks the
		// link without a compile error.
		this.inputCount.functionName = "OnInputCount";

		// + ボタン
		this.colliderUpButton = this.buttonUp.GetComponent<BoxCollider>();
		this.colorUpButton = this.buttonUp.GetComponent<UIButtonColor>();

		// - ボタン
		this.colliderDownButton = this.buttonDown.GetComponent<BoxCollider>();
		this.colorDownButton = this.buttonDown.GetComponent<UIButtonColor>();

		// - ボタンの有効状態
		this.EnableDownButton( this.currentCount > this.minCount );

		// + ボタンの有効状態
		this.EnableUpButton( this.currentCount < this.maxCount );


		// 読み込んだ文字列を使う
		this.labelTitle.text			= title;                  
		this.labelMessage.text			= message;                
		this.labelCountingTarget.text	= countingTarget;
		// The field shows the clamped value, not the raw initialValue.
		this.inputCount.text				= this.currentCount.ToString();

		// フォーカスを設定する
		this.SetFocus();
	}

	#endregion


	#region MonoBehaviourMethod

	/// <summary>
	/// Auto-repeat while + or - is held: both timers grow by the frame time, timeHoldPress picks
	/// the interval and timeCountUp counts up to it. Holding for 1 s at 60 fps adds about 4. After
	/// 1.5 s the 0.025 s interval means one step every second frame at 60 fps, because timeCountUp
	/// is reset to 0 and only one step is taken per call.
	/// </summary>
	void Update()
	{
		if( this.isHoldPress )
		{
			float delta = Time.deltaTime;

			timeHoldPress	+= delta;
			timeCountUp	+= delta;

			// 数値の増減判定
			float	interval = (this.timeHoldPress >= SwitchFastTime)? FastCountingInterval: CountingInterval;

			if( this.timeCountUp >= interval )
			{
				this.timeCountUp = 0;
				// UpdateInputLabel clamps the new value, so holding a button past a limit keeps
				// the value at that limit.
				this.UpdateInputLabel( this.currentCount + this.addCount );
			}
		}
	}

	#endregion

	#region EventProcess

	/// <summary>
	/// 入力欄での編集時の処理
	/// </summary>
	private void OnInputCount( string strValue )
	{
		// 文字列を数値に変換
		char[]	charValues = strValue.ToCharArray();

		// Empty input leaves the value unchanged but still rewrites the field.
		if( charValues.Length > 0 )
		{
			// 文字列に数値でない文字が入っていたらボツとする
			for( int i = 0; i < charValues.Length; ++i )
			{
				// Any character outside '0'..'9', including a minus sign, replaces the whole input
				// with minCount. For example, "5a" becomes the minimum, not 5.
				if( charValues[i] < '0' || charValues[i] > '9' )
				{
					strValue = this.minCount.ToString();
					break;
				}
			}

			// Only digits reach this point, and UpdateInputLabel still clamps the result. With a
			// max of 99, "250" shows as 99.
			int	intValue = int.Parse(strValue);
			this.UpdateInputLabel( intValue );
		}
		else
		{
			// なんかおかしかったら変更無しとする
			this.UpdateInputLabel( this.currentCount );
		}
	}

	#region Collider_Methods
	/// <summary>
	/// クリックされたときのオブジェクトに応じた処理を行います。
	/// </summary>
	public override void OnChildClick( GameObject _component )
	{
		// Matches on the child GameObject's name, so the prefab objects must be named
		// DecideButton, UpButton and DownButton; any other name does nothing.
		switch( _component.name )
		{
			case "DecideButton":
				this.CloseWindow();
				break;

			case "UpButton":
				// currentCount is stepped first, then UpdateInputLabel clamps it back into range.
				this.UpdateInputLabel( ++this.currentCount );
				break;

			case "DownButton":
				this.UpdateInputLabel( --this.currentCount );
				break;
		}
	}

	/// <summary>
	/// 押されているボタンに応じて長押し状態を設定する
	/// </summary>
	public override void OnChildPress( GameObject _component, bool _isPressed )
	{
		// 長押しフラグ設定
		this.isHoldPress = _isPressed;

		// 加算間隔
		this.timeCountUp = this.timeHoldPress = 0.0f;

		// Both timers reset on every press and release, so each hold starts at the slow interval.
		// Only UpButton and DownButton start a hold; pressing any other child clears isHoldPress.
		switch( _component.name )
		{
			case "UpButton":
				this.addCount = 1;
				break;

			case "DownButton":
				this.addCount = -1;
				break;

			default:
				this.isHoldPress = false;
				break;
		}
	}

	/// <summary>
	/// バックキー処理
	/// </summary>
	public override void OnBackKey()
	{
		// このウィンドウを消す
		this.CloseWindow();
	}

	/// <summary>
	/// ウィンドウを閉じて値を返す
	/// </summary>
	private void	CloseWindow()
	{
		// 確定時の処理呼び出し
		this.action( this.currentCount );

		// ウィンドウを消す
		Destroy( this.gameObject );
	}

	/// <summary>
	/// 「数値を1上げる/下げる」ボタンが機能するかを切り替える
	/// </summary>
	private void	EnableUpButton( bool _enable )
	{
		// The sprite colour and the collider are switched together, so how a button looks always
		// matches whether it can be clicked.
		this.spriteUpButton.color = _enable? Color.white: Color.gray;
		this.colliderUpButton.enabled = _enable;
	}
	/// <summary>
	/// Same as EnableUpButton, but for the - button, which is enabled while currentCount &gt;
	/// minCount.
	/// </summary>
	private void	EnableDownButton( bool _enable )
	{
		this.spriteDownButton.color = _enable? Color.white: Color.gray;
		this.colliderDownButton.enabled = _enable;
	}

	/// <summary>
	/// 表示する数値を更新する
	/// </summary>
	private void	UpdateInputLabel( int inputValue )
	{
		// Clamps to maxCount, then to minCount, shows the result and toggles both buttons. With a
		// range of 1..10, an input of 0 becomes 1 and disables -; an input of 10 stays 10 and
		// disables +.
		this.currentCount = inputValue;

		// 値が大きすぎる場合に置き換える
		if( this.currentCount > this.maxCount )
		{
			this.currentCount = this.maxCount;
		}

		// 値が小さすぎる場合に置き換える
		if( this.currentCount < this.minCount )
		{
			this.currentCount = this.minCount;
		}

		// 数値表示
		this.inputCount.text = this.currentCount.ToString();

		// ボタンの機能を切り替える
		this.EnableDownButton( this.currentCount > this.minCount );
		this.EnableUpButton( this.currentCount < this.maxCount );
	}
	#endregion

	#endregion

	#region PseudoFocus

	/// <summary>
	/// フォーカスを設定する
	/// </summary>
	private void SetFocus()
	{
		// Registers the -, + and decide buttons, in that array order, for cursor-style focus, with
		// this window as the owner.
		this.focusCom = UIFocusableComponent.CreateAndSetFocus( this.GetFocusObjList(), UIFocusableComponent.OperationMode.Cursor, this.gameObject );
	}

	/// <summary>
	/// フォーカスの入ったオブジェクトのリストを取得
	/// </summary>
	/// <returns>The focus object list.</returns>
	private GameObject[] GetFocusObjList()
	{
		return new GameObject[3]{ this.buttonDown, this.buttonUp, this.buttonDecide };
	}
	#endregion
}
