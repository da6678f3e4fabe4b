/*
 * Builds and runs the consecutive-login bonus panel. Create loads the prefab and stores the server
 * response. Start then lists up to seven daily reward bars, marks the ones already gained, and
 * waits a frame for the scroll layout. Update steps through a chain of flags: it focuses the
 * current bar, plays that bar's stamp animation after 0.5 s, and opens the notify window when the
 * animation finishes. The back key stays blocked until the notify window's OK callback clears
 * m_backEventSkip; closing the panel destroys both the panel and the notify window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NotifyLoginContinueWindow : UiPanelControl
{
	[SerializeField]
	private UILabel					m_titleLabel;

	[SerializeField]
	private UILabel					m_okButtonLabel;

	[SerializeField]
	private UILabel					m_skipButtonLabel;

	[SerializeField]
	ScrollBarPanel_lambda			m_scrollBarPanel;

	[SerializeField]
	private GameObject				m_skipButton;

	[SerializeField]
	private ItemDescPanel			m_MassegePanel;

	private LoginBonusGetResponsePacket	m_responsePacket;

	private	GameObject[]			m_rewardBars;
	private GameObject				m_selectBar		= null;
	private UIFocusableComponent	m_focusCom		= null;

	private bool					m_scrollUpdate		= false;		// スクロール位置がやっと出来たのでActiveを戻す
	/// <summary>
	/// The three stage flags run in the order scroll, animation, then window display; each one is
	/// set by the stage before it.
	/// </summary>
	private bool					m_animationStart	= false;		// アニメーションスタートまで
	private float					m_animationStartDelay;
	/// <summary>
	/// Starts as true so that the back key and the OK button are ignored until the notify window's
	/// OK is pressed.
	/// </summary>
	private bool					m_backEventSkip		= true;
	private bool					m_windowDispStart	= false;		// ウィンドウ表示開始まで
	private float					m_windowDispStartDelay;
	private	GameObject				m_barPrefab	= null;

	private OkWindowLoginBonusNotify m_notifyWindow;

	public static NotifyLoginContinueWindow Create(LoginBonusGetResponsePacket response)
	{
		GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/LoginBonus/NotifyLoginContinueWindow");
		NotifyLoginContinueWindow instance = obj.GetComponent<NotifyLoginContinueWindow>();

		// Start and Update read this response, so it must be set before the next frame.
		instance.m_responsePacket = response;

		return instance;
	}

	protected override void Awake()
	{
		base.Awake();

		m_barPrefab = Resources.Load("ui/LoginBonus/LoginRewardBar") as GameObject;

		m_titleLabel.text		= StringTable.GetStringTable((StringTable.TableData)382);
		m_okButtonLabel.text	= StringTable.GetStringTable((StringTable.TableData)11);
		m_skipButtonLabel.text	= StringTable.GetStringTable((StringTable.TableData)405);
		
		m_MassegePanel.SetTextNonScroll(StringTable.GetStringTable((StringTable.TableData)393) + "\n"+StringTable.GetStringTable((StringTable.TableData)406));
	}
	
	/// Use this for initialization
	IEnumerator Start()
	{
		int gainNum = LoginBonusUtil.GetGainCount(m_responsePacket.dailyLoginBonusInfo.chainGainCount);

		// リストアップ
		m_rewardBars = new GameObject[7];

		m_selectBar = null;
		for (int i = 0; i < m_rewardBars.Length; ++i)
		{
			// Slot i stands for day i+1. For example, with gainNum 3, days 1 to 3 are marked
			// cleared and day 3 becomes the selected bar.
			bool clearFlag = (gainNum >= (i + 1));
			int		gift = GlobalResources.instance.constData.GetEverydayLoginBonus(i + 1);

			// A day with no configured gift gets no bar, and its slot in m_rewardBars stays null.
			if(gift <= 0 )
			{
				continue;
			}

			ItemElement itemData = GlobalResources.instance.itemData.find(gift);
			GameObject obj = CommonApiBase.CreatePreUI(m_barPrefab, m_scrollBarPanel.BarRoot.transform);

			if( obj != null )
			{
				LoginRewardBar bar = obj.GetComponent<LoginRewardBar>();
				bar.SetInfo(i + 1,	itemData.jpName, 1, clearFlag);
				m_rewardBars[i] = obj;
				m_scrollBarPanel.AddBar(obj);
				
				// 今回ゲット可能な場所だった
				if (gainNum == (i + 1))
				{
					m_selectBar = m_rewardBars[i];
					// The icon is hidden here so that the stamp animation can reveal it.
					bar.Icon.gameObject.SetActive(false);	// 今はアイコンを見せるタイミングじゃない
				}
			}
		}
		// スクロールバーリセット
		m_scrollBarPanel.ScrollReset();

		// Waiting one frame lets the scroll panel lay out the bars before focus is placed on the
		// selected one.
		yield return null;

		// スクロール位置が出来たのでアニメーションを開始する
		m_scrollUpdate = true;
		m_MassegePanel.ScrollReset();

		SetFocus();
	}

	void Update()
	{
		if (m_windowDispStart)
		{
			m_windowDispStartDelay -= Time.deltaTime;
			if (m_animationStartDelay <= 0)
			{
				// ウィンドウの表示開始
				m_windowDispStart = false;
				// The current reward uses the gained count and the next reward uses the count plus
				// one, each as a single item.
				LoginBonussElement nowBonus = new LoginBonussElement();
				nowBonus.item_no = GlobalResources.instance.constData.GetEverydayLoginBonus(LoginBonusUtil.GetGainCount(m_responsePacket.dailyLoginBonusInfo.chainGainCount));
				nowBonus.item_num = 1;

				LoginBonussElement nextBonus = new LoginBonussElement();
				nextBonus.item_no = GlobalResources.instance.constData.GetEverydayLoginBonus(LoginBonusUtil.GetGainCount(m_responsePacket.dailyLoginBonusInfo.chainGainCount + 1));
				nextBonus.item_num = 1;

				// メッセージ閉じるまで各ステップへ進まない
				// BackEvent 無効
				m_backEventSkip = true;
				OkWindowLoginBonusNotify window = LoginBonusUtil.CreateOkWindowLoginBonusNotify(
					(bool ret) =>
				{
					// OKが押された
					// BackEvent 有効
					m_backEventSkip = false;
					// SkipButton動かす
					m_skipButton.transform.localPosition += new Vector3(0, 0, 610);
				},
				StringTable.GetStringTable((StringTable.TableData)382),
				m_responsePacket.dailyLoginBonusInfo.isSendMailBonus,
				nowBonus,
				nextBonus,
				false,
				m_responsePacket.dailyLoginBonusInfo.chainGainCount,
				false,
				false
				);
				window.transform.localPosition -= new Vector3(0, 30, 0);
				// Kept so that closing the panel also destroys the notify window. The skip button
				// is then shifted by 610 on z, and the OK callback shifts it back by the same
				// amount.
				m_notifyWindow = window;
				// SkipButton動かす
				m_skipButton.transform.localPosition -= new Vector3(0, 0, 610);
			}
		}
		if (m_animationStart)
		{
			m_animationStartDelay -= Time.deltaTime;
			if (m_animationStartDelay <= 0)
			{
				// アニメーションの開始
				m_animationStart = false;
				// Without a selected bar, the notify window opens without waiting for an
				// animation.
				if (m_selectBar != null)
				{
					LoginRewardBar selectBar = m_selectBar.GetComponent<LoginRewardBar>();
					if (selectBar != null)
					{
						selectBar.StartLoginBonusAnimation(() =>
						{
							// ウィンドウの表示開始
							m_windowDispStart = true;
							m_windowDispStartDelay = 0;
						});
					}
				}
				else
				{
					// ウィンドウの表示開始
					m_windowDispStart = true;
					m_windowDispStartDelay = 0;
				}
			}
		}
		if (m_scrollUpdate)
		{
			// Runs once after Start's frame wait: it focuses the selected bar first, then arms a
			// 0.5 s delay before the animation.
			m_scrollUpdate = false;

			// 座標取れているので、フォーカスを当てる
			m_focusCom.SelectObject(m_selectBar, true);
			// アニメーションスイッチオン
			m_animationStart = true;
			m_animationStartDelay = 0.5f;
		}
	}

	public override void OnChildClick(GameObject component)
	{
		switch( component.name )
		{
		// Both buttons end in CreateCloseProcessSkip, but OK goes through OnBackKey and so is
		// ignored while m_backEventSkip is set.
		case "OKButton":
			OnBackKey();
			break;

		case "SkipButton":
			CreateCloseProcessSkip();
			break;
		}
	}
	
	public override void OnBackKey()
	{
		if (m_backEventSkip)
		{
			// スキップさせない
			return;
		}

		CreateCloseProcessSkip();
	}

	private void CreateCloseProcessSkip()
	{
		// Destroy takes effect at the end of the frame, so the notify window reference below can
		// still be read.
		Destroy(this.gameObject);
		if (m_notifyWindow != null)
		{
			Destroy(m_notifyWindow.gameObject);
		}
	}

	private void SetFocus()
	{
		m_focusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		// Cancel moves the cursor to the OK button rather than closing the panel.
		m_focusCom.onCancelKeyAction = () => {
			m_focusCom.SelectObject(m_okButtonLabel.transform.parent.gameObject, false);
		};
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		// The focus order is the day slots in day order, then the OK button, then the skip button.
		foreach( var obj in m_rewardBars )
		{
			list.Add( obj );
		}
		list.Add(m_okButtonLabel.transform.parent.gameObject);
		list.Add(m_skipButton);
		return list;
	}
}
