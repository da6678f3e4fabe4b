/*
 * Keeps one pending-mail flag per notification type in static state. When any flag is set, it pops
 * up a window at the mail menu icon with one bar per flagged type. Create builds nothing if a
 * window already exists, no flag is set, or the icon position cannot be mapped; otherwise it
 * slides the bar grid in from the left. Clicking a bar opens the matching mail menu, clears that
 * flag, removes the mail icon once no flags remain and closes the window. Clicking the background
 * plays the slide in reverse, then destroys the window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using UGUI;

public class MailNotifyWindow :
					MonoBehaviour
{
	//	現状３パターン
	public	enum NotifyType
	{
		Friend = 0,
		GM,
		Guild,

		/// <summary>
		/// Count is not a notification type; it sizes the flag and text arrays, so new types go
		/// before it.
		/// </summary>
		Count
	}
	/// <summary>
	/// Static, so flags set while no window exists are kept and read when Create runs.
	/// </summary>
	private	static	bool[]
					NotifyFlags = new bool[(int)NotifyType.Count];
	public	static	void	SetNotifyFlag(
							NotifyType	type,
							bool		flag
						)
	{
		int		index = (int)type;
		// Out-of-range values, including Count, are ignored.
		if( index >= NotifyFlags.Length
		||	index < 0
		)	return;

		NotifyFlags[index] = flag;
	}

	public	static	void	InitNotifyFlag()
	{
		for( int i = 0; i < (int)NotifyType.Count; i++ )
		{
			NotifyFlags[i] = false;
		}
	}
	
	public	static	int		GetNotifyTrueCount()
	{
		int		findNum = 0;
		for( int i = 0; i < NotifyFlags.Length; i++ )
		{
			if( NotifyFlags[i] )
			{
				findNum++;
			}
		}

		return findNum;
	}

	public	static	GameObject
					Create()
	{
		//	既存のオブジェクトがあれば作らない
		if( inst )
		{	return null;	}

		//	Flagが全部false
		if( false == System.Array.Exists<bool>( NotifyFlags, (flg) => flg ) )
		{	return null;	}

		// UIの表示位置
		Vector2? screenPos
						= UIManager.inst.mainUI
												.GetMenuIconScreenPosition(
													MenuIconDatas.IconKind.Mail
												);
		Vector2 notifyWindowPos = Vector2.zero;

		if( false == screenPos.HasValue )
		{	return null;	}

		MailNotifyWindow	notifyWindow
						= UGUI.UIUtil.CreateUI<MailNotifyWindow>(
							"UGUI/MailWindow/MailNotifyWindow",
							CanvasManager.Layer.Notify
						);
		// Maps the mail icon's screen point into the window's local space. If that fails, the
		// window just created is destroyed and null is returned.
		if( false == RectTransformUtility.ScreenPointToLocalPointInRectangle(
												notifyWindow.RectTransform(),
												screenPos.Value,
												CanvasManager.instance.uiCamera,
												out notifyWindowPos
							)
		)
		{
			Object.Destroy( notifyWindow.gameObject );
			return null;
		}

		notifyWindow.gridRoot.anchoredPosition = notifyWindowPos;

		uTools.TweenPosition tw = notifyWindow.gridRoot.GetComponent<uTools.TweenPosition>();
		if( tw )
		{
			tw.from = tw.to = notifyWindowPos;
			// The tween starts one grid width left of the icon and ends at it, so the bars slide
			// in from the left.
			tw.from.x -= notifyWindow.gridRoot.sizeDelta.x;
		}

		uTools.Tweener[]	tweens
						= notifyWindow.gridRoot
										.GetComponents<uTools.Tweener>();
		// Every Tweener on the grid plays forward, including any other than the position tween.
		System.Array.ForEach( tweens, (tween) => tween.PlayForward() );

		return notifyWindow.gameObject;
	}


	[SerializeField]	RectTransform	_gridRoot;
						RectTransform	gridRoot
	{
		get{	return _gridRoot;	}
	}
	[SerializeField]	MailNotifyBar	_barPrefab;
						MailNotifyBar	barPrefab
	{
		get{	return _barPrefab;	}
	}
	[SerializeField]	Button	_backgroundButton;
						Button	backgroundButton
	{
		get{	return _backgroundButton;	}
	}

	//	通知ウィンドウのテキスト
	string[]		NotifyTextArray =
	new string[(int)NotifyType.Count]
	{
		//	通知ウィンドウのテキスト
		StringTable.GetStringTable( StringTable.TableData.MAIL_NOTIFY_FRIEND ),
		StringTable.GetStringTable( StringTable.TableData.MAIL_NOTIFY_GM ),
		StringTable.GetStringTable( StringTable.TableData.MAIL_NOTIFY_GUILD ),
	};

	private	List<MailNotifyBar>	barList;
	private	bool	isDeleting	= false;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; Create returns null while it is set.
	/// </summary>
	public	static	MailNotifyWindow	inst;

	//-----------------------------------------------------------------------------------------------------------------
	// MARK:フォーカス管理
	//-----------------------------------------------------------------------------------------------------------------
	private UIFocusableComponent	m_FocusCom;

	void Awake()
	{
		inst = this;
		barList = new List<MailNotifyBar>((int)NotifyType.Count);
		backgroundButton.onClick.AddListener( this.Delete );

		// Bars are built before selection, and the first bar is selected only if at least one was
		// made.
		InfoUpdate();
		//	一番目のthumb(とりあえず)を選択しておく
		if( barList.Count > 0 )
		{
			barList[0].button.Select();
		}
	}


	//-----------------------------------------------------------------------------------------------------------------
	// MARK:情報更新
	//-----------------------------------------------------------------------------------------------------------------
	private void InfoUpdate()
	{
		// Bars are made in NotifyType order from the flags as they stand now; later flag changes
		// do not add or remove bars.
		for( int i = 0; i < NotifyFlags.Length; i++ )
		{
			//	Flagが立ってなかったらボタン作成しない
			if( NotifyFlags[i] == false )
			{	continue;	}

			var notifyBar	= Instantiate<MailNotifyBar>(
										barPrefab,
										gridRoot
									);
			notifyBar.gameObject.SetActive(true);
			// Text is looked up by the same index, so NotifyTextArray must stay in NotifyType
			// order.
			notifyBar.SetInfo( (NotifyType)i, NotifyTextArray[i] );

			notifyBar.onClick.AddListener( OnClickBar );

			barList.Add( notifyBar );
		}
	}

	void OnDestroy()
	{
		inst = null;
	}

	private	void OnClickBar( MailNotifyBar bar )
	{
		SelectExec( bar.notifyType );
	}

	private	void	SelectExec( NotifyType type )
	{
		switch( type )
		{
		case NotifyType.Friend:
			{	MailMenuWindow.Create( ( GameConstants.WindowResult res ) =>
							{
							} );	}
			break;

		case NotifyType.GM:
			{	NoticeMailMenuWindow.Create( ( GameConstants.WindowResult res ) =>
							{
							} );	}
			break;

		case NotifyType.Guild:
			{	MailMenuWindow.Create( ( GameConstants.WindowResult res ) =>
							{
							},
							MailMenuWindow.MailType.Guild
						);	}
			break;
		}
		// The flag is cleared after the menu opens; when none remain, the mail menu icon is
		// removed too.
		SetNotifyFlag( type, false );

		if( 0 >= GetNotifyTrueCount() )
		{
			MenuIconExec.DeleteIcon( MenuIconDatas.IconKind.Mail );
		}

		// Destroyed at once, without the reverse slide that Delete plays.
		Object.Destroy( gameObject );
	}

	public	void	Delete()
	{
		var canvasGroup = this.CanvasGroup();

		//	終了演出中に連続で何度も呼べる関数じゃなかったので、
		//	確実に抜けるように blocksRaycastsをチェック
		if( !canvasGroup.blocksRaycasts )
		{	return;	}

		// Turning raycasts off marks closing as started, so a second call returns at the check
		// above.
		canvasGroup.blocksRaycasts = false;
		backgroundButton.onClick.RemoveAllListeners();
		backgroundButton.enabled = false;

		var tweenList
					= this.gridRoot.GetComponents<uTools.Tweener>();

		// Without tweens there is nothing to wait for, so the window is destroyed at once.
		if( tweenList.Length <= 0 )
		{	Destroy( gameObject );	return;	}

		// Only the first tweener's finish triggers destruction, even when several play in reverse.
		tweenList[0].onFinished.AddListener(DestroyObject);

		//	終わったあとにオブジェクトを消すと、正しく再生されないから、
		//	終了時に反転してアニメーションさせて、終わったらオブジェクトを消しておく
		System.Array.ForEach( tweenList, (tw) => tw.PlayReverse() );
	}

	private void DestroyObject()
	{
		Destroy( gameObject );
	}
}
