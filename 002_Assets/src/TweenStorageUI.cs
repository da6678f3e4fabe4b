/*
 * Moves a panel between two states through one UITweener, toggled by a storage button. Awake wires
 * the button to ClickStorageButton and the tween's finish callback to OnFinishedTween, then calls
 * that handler once to apply the starting state. m_is_forward holds the direction the next play
 * will use, and each play flips it. Each finish updates the button's on state, raises
 * OnFinishedTweenEvent and shows or hides the tween object according to DisplayType. ForceChange
 * jumps straight to an end state without animating.
 */
using UnityEngine;

/// <summary>
/// ストレージスタイルのUIクラスです
/// </summary>
public class TweenStorageUI : UiPanelControl
{
	public enum DisplayType
	{
		ShowAllways,	// 常時表示.
		ForwardIsHide,	// tweenプレイ時に非表示.
		ForwardIsShow,	// tweenプレイ時に表示.
	}

	public delegate void OnFinishedEvent();

	public event OnFinishedEvent OnFinishedTweenEvent;

	[SerializeField] private CustomButton						m_storage_button;					// ストレージボタン.
	[SerializeField] private UITweener							m_tween;							// UITweener.
	[SerializeField] private bool								m_default_is_forward;				// tweenForward実行フラグの初期値.
	[SerializeField] private DisplayType						m_display_type;						// tweenForward実行時のオブジェクトの挙動.
	
	/// <summary>
	/// tweenFowordフラグのプロパティ
	/// </summary>
	/// <value><c>true</c>Forward; otherwise, <c>false</c>Reverse.</value>
	public bool is_forward {get{ return m_is_forward; }}
	private bool						m_is_forward = true;				// tweenForward実行フラグ.

	/// <summary> tweenの有効状態プロパティ </summary>
	public bool tween_enable
	{
		get { return m_tween.enabled; }
		protected set { m_tween.enabled = value; }
	}

	/// <summary> ストレージボタン </summary>
	public CustomButton storage_button{get{return m_storage_button;}}

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
    {
		base.Awake();

		// 親パネルを設定
		m_storage_button.SetPanelControl( this );

		// ボタンのコマンドコンポーネント追加
		m_storage_button.gameObject.AddComponent<ActionCommandComponent>().action = ClickStorageButton;

		// The serialized default replaces the field initializer. The direct OnFinishedTween call
		// then makes the button state and visibility match it before any tween plays.
		m_is_forward = m_default_is_forward;
		m_tween.onFinished = OnFinishedTween;

		OnFinishedTween( m_tween );
    }

	/// <summary>
	/// 子要素がクリックされた時に呼ばれる処理
	/// </summary>
	/// <param name="component">クリック要素</param>
	public override void OnChildClick( GameObject component )
    {
		ButtonCommandComponent buttonCom = component.GetComponent<ButtonCommandComponent>();
		Collider collider = component.GetComponent<Collider>();

		// ボタンのコマンドが存在する時
		if( buttonCom != null && collider != null && collider.enabled )
		{
			buttonCom.Execute();
		}
	}

	/// <summary> ストレージボタンが押された時の処理 </summary>
	public void ClickStorageButton()
	{
		m_tween.gameObject.SetActive( true );

		m_tween.Play( m_is_forward );
		m_tween.Reset( false );

		// The flag flips as soon as the play starts, so during the tween it already holds the
		// direction of the next click, and a click mid-tween plays the other way.
		m_is_forward = !m_is_forward;
	}

	/// <summary>
	/// Tweenの終了時に呼び出される処理
	/// </summary>
	protected void OnFinishedTween( UITweener t )
	{
		// This runs after the flag was flipped, so m_is_forward here is the next direction, not
		// the one just played.
		m_storage_button.is_on = m_is_forward;

		if( OnFinishedTweenEvent != null ) OnFinishedTweenEvent();

		bool is_display = true;

		// ShowAllways has no case and keeps is_display true. With ForwardIsHide, a finished
		// forward play leaves m_is_forward false, so the object stays active. A finished reverse
		// play hides it.
		switch ( m_display_type )
		{
			// tweenプレイ時に非表示.
			case DisplayType.ForwardIsHide:
				is_display = !m_is_forward;
				break;

			// tweenプレイ時に表示.
			case DisplayType.ForwardIsShow:
				is_display = m_is_forward;
				break;
		}
		
		m_tween.gameObject.SetActive( is_display );
	}

	/// <summary> 強制的に状態を書き換える </summary>
	public void ForceChange( bool is_forward )
	{
		// Samples the start (0) for forward and the end (1) otherwise as finished, then disables
		// the tween so it does not go on. The finish handler then applies the button state and
		// visibility for the new flag.
		float dist = ( is_forward ) ? 0 : 1;
		m_tween.Sample( dist, true );
		m_tween.enabled = false;
		m_is_forward = is_forward;

		OnFinishedTween( m_tween );
	}

	/// <summary> アニメーションを開始する </summary>
	/// <para> 引数は始める動作方向 </para>
	/// <para> アニメーションが開始された場合はtrue 開始されなかった場合はfalse </para>
	public bool StartAnimation( bool is_forward_animation )
	{
		// Starts only when the requested direction equals the stored next direction. Otherwise the
		// panel is already at, or moving toward, that state and false is returned.
		if( m_is_forward != is_forward_animation ) return false;

		m_tween.gameObject.SetActive( true );
		m_tween.Play( is_forward_animation );
		m_is_forward = !is_forward_animation;

		return true;
	}
}
