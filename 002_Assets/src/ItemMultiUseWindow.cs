/*
 * Asks how many of one inventory item to use and confirms before using them. Create instantiates
 * the window prefab, Init sets the count range and the item display, and the caller's use
 * coroutine later receives the bag entry and the chosen count. The Use button opens a yes/no
 * confirmation and hides the window's children: yes runs the task, and no behaves like Back. Every
 * exit reports WindowResult.OK through the callback and destroys the window, so the result alone
 * does not tell use from cancel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 使用するかどうかを聞く
public class ItemMultiUseWindow : UiPanelControl
{
		// ウィンドウを生成する
	public static ItemMultiUseWindow Create( System.Action<GameConstants.WindowResult> res, System.Func<InventoryListResponsePacket.Bag,int,IEnumerator> useTask, InventoryListResponsePacket.Bag in_Bag )
	{
		GameObject obj = CommonApiBase.CreateUi( "UI Root (2D)", "ui/ItemBag/ItemMultiUseWindow" );

		ItemMultiUseWindow cont = obj.GetComponent<ItemMultiUseWindow>();
		cont.Init(res, in_Bag);
		// The use task is only read after confirmation, so assigning it after Init is enough.
		cont.m_UseTask = useTask;

		return cont;
	}

		// ウィンドウを生成した時に一緒に呼び出す
	private void Init( System.Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag in_Bag )
	{
		m_Result = res;
		m_Bag = in_Bag;

		// The count runs from 1 to the bag's item count and starts at the maximum; a stack of 5
		// allows 1 to 5 and starts at 5.
		m_CountInput.MinCnt = 1;
		m_CountInput.MaxCnt = m_Bag.itemCount;
		m_CountInput.NowCnt = m_Bag.itemCount;
		m_Element = GlobalResources.instance.itemData.find(m_Bag.itemNo);


		m_DispItemBar.NameLabel.text	= m_Element.jpName;
		m_DispItemBar.ParamLabel.text	= string.Empty;
		m_DispItemBar.SetItemIcon( m_Element );
		m_DispItemBar.ElementIconPath	= string.Empty;
        m_DispItemBar.CommonParts.Reset();

		// Turning the bar off and on runs its OnDisable and OnEnable handlers after the values
		// above are in place.
		m_DispItemBar.gameObject.SetActive(false);
		m_DispItemBar.gameObject.SetActive(true);
	}

	[SerializeField]
	private UILabel			m_TitleLabel = null;		// 題名のラベル
	[SerializeField]
	private UILabel			m_UseButtonLabel = null;	// 使用ボタンのラベル
	[SerializeField]
	private UILabel			m_BackButtonLabel = null;	// 戻るボタンのラベル
	[SerializeField]
	private UILabel			m_TextLabel = null;			// 内容のラベル
	[SerializeField]
	private DispItemBarBase	m_DispItemBar = null;		// 対象アイテムの表示
	[SerializeField]
	private CountInput		m_CountInput = null;

		// 持ち物情報
	private InventoryListResponsePacket.Bag	m_Bag;

		// 持っている「モノ」の情報
	private ItemElement			m_Element = null;

		// コールバック
	private System.Action<GameConstants.WindowResult>	m_Result = null;

	System.Func<InventoryListResponsePacket.Bag,int,IEnumerator>	m_UseTask = null;


	private bool isWindowDisp { get; set; } = false;

		// ウィンドウ初期設置
	protected override void Awake()
	{
		base.Awake();
		// The back key is accepted until the confirmation dialog is shown.
		isWindowDisp = true;

			// 文字設定
		m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.Use );
		m_UseButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.DecideButton );
		m_BackButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.Cancel );
		m_TextLabel.text = StringTable.GetStringTable( StringTable.TableData.IsUseMultiItem );

		SetFocus();
	}



		// 使用処理
	private IEnumerator UseTask()
	{
		// Waits for the caller's coroutine to finish with the bag entry and the chosen count
		// before closing.
		yield return m_UseTask( m_Bag, m_CountInput.NowCnt );

			// 処理は呼び出し元でもう一度呼び出したい
		m_Result( GameConstants.WindowResult.OK );
		DestroyImmediate( base.gameObject );
	}
	

		// 使用ボタンが押された
    public override void OnChildClick(GameObject component)
    { 
		// Clicks run as a coroutine on this window; both branches complete without yielding.
		StartCoroutine( OnClickTask( component ) );
	}
	private IEnumerator OnClickTask( GameObject component )
	{
        // Dispatches on the clicked object's name; names other than UseButton and BackButton are
        // ignored.
        switch ( component.name )
        {
                // アイテムを使用する
            case "UseButton":
			{
					// メッセージウィンドウを生成して確認
				YesNoExec.Create(
						( bool res )=>
						{
							// はい
							if( res )
							{
								// Confirming runs the use task on this window; cancelling closes
								// it the same way as Back.
								StartCoroutine( UseTask() );
							}
							// キャンセル
							else
							{
								ClickBackButton();
							}
						}, 
						StringTable.GetStringTable( StringTable.TableData.Use ), 
						string.Format( StringTable.GetStringTable( StringTable.TableData.IsUseItem ), "「" + m_Element.jpName + " × " + m_CountInput.NowCnt + "」" ) + "\n" + 
						StringTable.GetStringTable( StringTable.TableData.NonReversible )
				);

					// 子を非表示にする
				CommonUtilBase.SetChildActiveRecursively( gameObject, false );

					// 戻るが触れないように
				isWindowDisp = false;
			}
            break;
				// 戻る
			case "BackButton":
			{
				ClickBackButton();
			}
			break;
		}

		yield break;
	}

		// 戻るボタンが押された時の処理
	private void ClickBackButton()
	{
			// 処理は呼び出し元でもう一度呼び出したい
		m_Result( GameConstants.WindowResult.OK );
		DestroyImmediate( base.gameObject );
	}
	
		// Androidバックキー対応
	public override void OnBackKey()
	{
		// Ignored while the confirmation dialog is up, so the back key cannot close the window
		// behind it.
		if( !isWindowDisp ) return;

		ClickBackButton();
	}

    //------------------------------------------------------------------
    #region [[パッドフォーカス]]
    private UIFocusableComponent m_FocusCom;
    private void SetFocus()
    {
        // Focus order is the count input's objects first, then the Use and Back buttons.
        this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Default, this.gameObject);
    }

    private List<GameObject> GetFocusObjList()
    {
        var focusObj = new List<GameObject>();
        focusObj.AddRange(this.m_CountInput.GetFocusObjList());
        // Each button is taken as the parent of its label.
        focusObj.Add(this.m_UseButtonLabel.transform.parent.gameObject);
        focusObj.Add(this.m_BackButtonLabel.transform.parent.gameObject);
        return focusObj;
    }
    #endregion
}
