/*
 * Shows a count picker for one inventory bag entry, then either discards that many items on the
 * server or moves that many out of storage, depending on the Type passed to Create. Create builds
 * the prefab and calls Init, which sets the title and OK labels, places the window at the left or
 * right edge and calls SetInfo. SetInfo relies on m_itemIcon and m_FocusCom, which Awake creates,
 * so Awake must have run before Init. The chosen amount lives in m_NowCount and stays between 1
 * and the bag's itemCount: taps step it through NumberChange, held buttons repeat it through
 * Update, and typed text is clamped by CountCheck. OK runs the destroy or drawer coroutine; each
 * result dialog's close handler, the cancel button and the back key all report to m_Result and
 * destroy the window.
 */
using UnityEngine;
using System.Collections;

public class EvolutionItemCountWindow : UiPanelControl
{
	[SerializeField]
	private UILabel m_TitleLabel;		//タイトルラベル
	[SerializeField]
	private UILabel m_OkButtonLabel;	//OKボタンのラベル
	[SerializeField]
	private UILabel m_CancelButtonLabel;//キャンセルボタンのラベル

	[SerializeField]
	private UILabel m_NumberTextLabel;	//個数ラベル
	[SerializeField]
	private UILabel m_ItemNameLabel;	//アイテム名ラベル
	[SerializeField]
	private UILabel m_ItemDetailLabel;	//詳細説明ラベル
	[SerializeField]
	private UILabel m_ItemEffectLabel;	//効果ラベル
	[SerializeField]
	private UISprite m_ElementIcon;		//属性アイコン
	[SerializeField]
	private UIGrid m_RankRoot;			//レアリティ
	[SerializeField]
	private UILabel m_SlashLabel;		//スラッシュラベル
	[SerializeField]
	private InputCheck m_CountInput;	//個数入力欄
	[SerializeField]
	private GameObject m_UpButton;		//増減ボタン上
	[SerializeField]
	private GameObject m_DownButton;	//増減ボタン下
	[SerializeField]
	private Transform m_itemIconRoot;	//ItemIconRoot

	/// <summary>
	/// Holding a button steps every 0.25 s at first; once it has been held 1.5 s, CountPress
	/// switches to 0.05 s. That gives about six steps before the speed-up, then about twenty per
	/// second.
	/// </summary>
	private readonly float COUNT_INTERVAL_TIME_NORMAL = 0.25f;//長押し時のカウントする間隔
	private readonly float COUNT_INTERVAL_TIME_FAST = 0.05f;//カウントアップ時の間隔
	private readonly float COUNT_INTERVAL_CHANGE_TIME = 1.5f;//長押し時カウント間隔　変化するまでの時間
	/// <summary>
	/// m_CountTime counts time since the last step, m_SpeadUpTime counts time since the press
	/// began, and m_IntervalTime is the current step interval.
	/// </summary>
	private float m_CountTime;
	private float m_SpeadUpTime;
	private float m_IntervalTime;
	/// <summary>
	/// Set only while an up or down button is held, through OnPressTask; Update polls it every
	/// frame.
	/// </summary>
	private bool m_PressFlag;
	private bool m_UpDownFlag;//false:下 true :上
	/// <summary>
	/// The amount shown in m_CountInput and sent to the server, kept between 1 and m_Bag.itemCount.
	/// </summary>
	private int m_NowCount;
	private UIFocusableComponent m_FocusCom;
	[SerializeField]
	private GameObject m_BarWindow;

	/// <summary>
	/// Holds the open confirmation or result window; OnBackKey ignores the back key while it refers
	/// to a live object.
	/// </summary>
	private GameObject dialog {get; set;}
	private InventoryListResponsePacket.Bag m_Bag;
	private ItemElement element;
	private System.Action<GameConstants.WindowResult> m_Result;
	protected ItemBarCommonParts CommonParts;
	private ItemIcon m_itemIcon;
	private Type m_WindowType;

	public enum Type
	{
		Destroy, //進化アイテム破棄ウィンドウ
		Drawer, //進化アイテム取り出しウィンドウ
	}

	//生成
	public static EvolutionItemCountWindow Create(System.Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag in_bag, Type type)
	{
		// The prefab root must carry this component, because Init is called on the GetComponent
		// result straight away.
		GameObject root = CommonApiBase.CreateUi("UI Root (2D)", "ui/EvolutionDungeonController/EvolutionItemCountWindow");
		EvolutionItemCountWindow window = root.GetComponent<EvolutionItemCountWindow>();
		window.Init(res, in_bag, type);

		return window;
	}

	//初期化
	private void Init(System.Action<GameConstants.WindowResult> res, InventoryListResponsePacket.Bag in_bag, Type type)
	{
		m_Result = res;
		m_Bag = in_bag;
		m_WindowType = type;

		//タイトルとボタンのラベル設定
		switch(m_WindowType)
		{
		case Type.Destroy:
			m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_015_316);
			m_OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_023_354);
			Vector3 tmpDest = this.transform.localPosition;
			// Places the window's centre 265 units right of the root's left edge. For example,
			// with UIRootWidth 1280 the x position becomes -640 + 265 = -375; the Drawer case
			// mirrors this to +375.
			this.transform.localPosition = new Vector3(-GameSystemBase.UIRootWidth * 0.5f + 265f, tmpDest.y, tmpDest.z);
			break;
		case Type.Drawer:
			m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_008_2002);
			// Looked up here because the OK label depends on isPet; SetInfo looks the element up
			// again for the same bag.
			element = GlobalResources.instance.itemData.find(m_Bag.itemNo);
			if(element.isPet == true)
			{
				m_OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_026_3041);
			}
			else
			{
				m_OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_008_2004);
			}
			Vector3 tmpDrw = this.transform.localPosition;
			this.transform.localPosition = new Vector3(GameSystemBase.UIRootWidth * 0.5f - 265f, tmpDrw.y, tmpDrw.z);
			break;
		}

		SetInfo(m_Bag);//情報の設定
	}

	protected override void Awake()
	{
		base.Awake();

		//ボタンとビューのラベル設定
		m_CancelButtonLabel.text =  StringTable.GetStringTable(StringTable.TableData.STRING_028_838);
		m_NumberTextLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_027_831);

		m_itemIcon = ItemIcon.Create(m_itemIconRoot);
		CommonParts.GetRankIcon(m_RankRoot,m_SlashLabel);

		//フォーカスの設定
		SetFocus();
	}

	//表示内容の設定
	public void SetInfo(InventoryListResponsePacket.Bag in_Bag)
	{
		// The connect dialog stays up until the description callback below finishes and closes it.
		CommonUtilBase.CreateConnectDialog();

		m_Bag = in_Bag;
		element = GlobalResources.instance.itemData.find(m_Bag.itemNo);
		m_itemIcon.SetItemInfo(element);
		// The description loads as a coroutine, so the labels are filled in the callback, while
		// the count fields further down are set at once, before the description arrives.
		StartCoroutine(ItemDescription.SetDescription(m_Bag, 0, (ItemDescription.ItemDescInfo dec) => 
		{
			if(element.isPet == false)
			{
				m_ItemDetailLabel.text = dec.desc;
			}
			else
			{
				// Pets show their raw jpDescription followed by two line breaks instead of the
				// generated description text.
				m_ItemDetailLabel.text = element.jpDescription + "\n\n";				
			}
			m_ItemNameLabel.text = dec.name;
			m_ItemEffectLabel.text = dec.param;
			CommonParts.SetDescription(dec);

			//属性アイコンの設定
			if(dec.attIconName != string.Empty)
			{
				m_ElementIcon.enabled = true;		
				m_ElementIcon.spriteName = dec.attIconName;
			}
			else
			{
				m_ElementIcon.enabled = false;
			}

			//説明文が上限、下限を超えているときはスクロールさせる
			if(m_ItemDetailLabel.relativeSize.y * m_ItemDetailLabel.transform.localScale.y <= m_BarWindow.transform.localScale.y - 10)
			{
				m_BarWindow.GetComponent<Collider>().enabled = false;
			}
			else
			{
				m_BarWindow.GetComponent<Collider>().enabled = true;
			}
			CommonUtilBase.DeleteConnectDialog();
		}));

		//初期化
		m_NowCount = m_Bag.itemCount;
		m_CountInput.text = m_NowCount.ToString();
		CommonUtilBase.SetActiveRecursively(m_UpButton, false);
		if(m_NowCount > 1)
		{
			CommonUtilBase.SetActiveRecursively(m_DownButton, true);
		}
		else
		{
			CommonUtilBase.SetActiveRecursively(m_DownButton, false);
		}
		m_CountTime = 0.0f;
		m_SpeadUpTime = 0.0f;

		// The focus parts are set again from the same list after the buttons have been shown or
		// hidden.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	//個数、選択アイテムの情報から[アイテム破棄]
	private IEnumerator ItemDestroy()
	{
		//破棄確認のYesNoWindowの表示
		dialog = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
		YesNoWindow ynw = dialog.AddComponent<YesNoWindow>();
		ynw.SetModal();
		ynw.SetText(StringTable.GetStringTable(StringTable.TableData.STRING_015_316), string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_015_322) + "\n" + StringTable.GetStringTable(StringTable.TableData.STRING_015_323), element.jpName + " x" + m_NowCount));
		ynw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.STRING_010_12), StringTable.GetStringTable(StringTable.TableData.STRING_010_13));

		//何かが選ばれるまでループ
		while (dialog.activeSelf) {
			yield return null;
		}
		bool isFlag = ynw.m_result;
		// DestroyImmediate makes the dialog field compare as null at once, so OnBackKey can close
		// the window again.
		DestroyImmediate(dialog);

		//上記で指定した個数、※数量の変更がない前提※アイテムを破棄する
		if (isFlag) {
			CommonUtilBase.CreateConnectDialog();
			InventoryDumpResponsePacket resPacket = null;
			// The count is sent as a short, so it keeps its value only up to 32767.
			yield return NetManager.inst.ExchangePacket<InventoryDumpResponsePacket>((InventoryDumpResponsePacket obj) => { resPacket = obj; },
				new InventoryDumpRequestPacket(m_Bag.itemUniqueNo, (short)m_NowCount)
			);
			// Shortcuts are refreshed by item number for usable items and by unique number for
			// equipment; other kinds skip this refresh.
			if(element.itemKind == (int)ItemElementBase.NewItemKind.USE)
			{
				yield return ShortCutManager.m_inst.ItemShortCutUpdate(m_Bag.itemNo);
			}
			else if(element.isEquipItem == true)
			{
				yield return ShortCutManager.m_inst.ItemShortCutUpdate(m_Bag.itemUniqueNo);
			}
			CommonUtilBase.DeleteConnectDialog();
			// The window is only hidden here, so the result dialog shows alone; that dialog's
			// close handler destroys it.
			CommonUtilBase.SetActiveRecursively(gameObject, false);

			//受信結果に応じて処理分岐
			switch(resPacket.inResult)
			{
			case InventoryDumpResponsePacket.Result.SUCCESS:
				dialog = OkWindowExec.Create(
					(bool res) => {
						m_Result(GameConstants.WindowResult.DECIDE);
						Destroy(gameObject);
					},
					StringTable.GetStringTable(StringTable.TableData.STRING_015_316),
					string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_016_358),"「" + element.jpName + " x" + m_NowCount + "」\n")).gameObject;
				break;
			case InventoryDumpResponsePacket.Result.FAILED:
				dialog = OkWindowExec.Create(
					(bool res) => {
						m_Result(GameConstants.WindowResult.DECIDE);
						Destroy(gameObject);
					},
					StringTable.GetStringTable(StringTable.TableData.STRING_015_316),
					StringTable.GetStringTable(StringTable.TableData.STRING_016_327)).gameObject;
				break;
			case InventoryDumpResponsePacket.Result.DONT_ENOUGH_ITEM:
				dialog = OkWindowExec.Create(
					(bool res) => {
						m_Result(GameConstants.WindowResult.DECIDE);
						Destroy(gameObject);
					},
					StringTable.GetStringTable(StringTable.TableData.STRING_015_316),
					StringTable.GetStringTable(StringTable.TableData.STRING_016_328)).gameObject;
				break;
			case InventoryDumpResponsePacket.Result.NO_EXIST:
				dialog = OkWindowExec.Create(
					(bool res) => {
						m_Result(GameConstants.WindowResult.DECIDE);
						Destroy(gameObject);
					},
					StringTable.GetStringTable(StringTable.TableData.STRING_015_316),
					StringTable.GetStringTable(StringTable.TableData.STRING_016_329)).gameObject;
				break;
			}
		}
		yield break;
	}
	
	//個数、選択アイテムの情報から[アイテム取り出し]
	private IEnumerator ItemDrawer()
	{
		//受け取り処理
		CommonUtilBase.CreateConnectDialog();
		ServerApiResult result = ServerApiResult.UNKNOWN;
		// result starts as UNKNOWN, which matches no case below, so no dialog opens unless the
		// callback sets a listed value.
		yield return CommonApi.MoveFromGarageStart((ServerApiResult obj) => { result = obj; },
			InventoryType.TYPE_13_EVOLUTION_ITEM,
			m_Bag.itemUniqueNo,
			m_NowCount
		);
		CommonUtilBase.DeleteConnectDialog();

		// Looked up again so the success message can use the item's name.
		element = GlobalResources.instance.itemData.find(m_Bag.itemNo);


		//受信結果の取得
		switch (result)
		{
		// The errors are handled in two pairs, and each pair shares a message.
		case ServerApiResult.INVENTORY_STORAGE_OVER_ITEM:
		case ServerApiResult.CLOSED_GATEWAY:
			dialog = OkWindowExec.Create(
				(bool res) => {
					m_Result(GameConstants.WindowResult.DECIDE);
					Destroy(gameObject);
				}, 
				StringTable.GetStringTable(StringTable.TableData.STRING_008_2006), 
				StringTable.GetStringTable(StringTable.TableData.STRING_008_2008)).gameObject;
			break;
		case ServerApiResult.INVENTORY_STORAGE_NG:
		case ServerApiResult.CLOSED_PET:
			dialog = OkWindowExec.Create(
				(bool res) => {
					m_Result(GameConstants.WindowResult.DECIDE);
					Destroy(gameObject);
				}, 
				StringTable.GetStringTable(StringTable.TableData.STRING_008_2006), 
				StringTable.GetStringTable(StringTable.TableData.STRING_008_2009)).gameObject;
			break;
		case ServerApiResult.GAMEAPIRESULT_OK:
			// Non-pet items get a message built from the name and the count; pets get a message
			// built from the name only.
			string textEffect = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_019_3032), element.jpName, m_NowCount);
			if(element.isPet == true)
			{
				textEffect = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_021_3042), element.jpName);
			}
			dialog = OkWindowExec.Create(
				(bool res) => {
					m_Result(GameConstants.WindowResult.DECIDE);
					Destroy(gameObject);
				}, 
				StringTable.GetStringTable(StringTable.TableData.STRING_008_2006), 
				textEffect).gameObject;
			break;
		}
	}
	
	//数値の増減
	public void NumberChange(bool in_UpDownFlag)
	{
		// Any step away from a limit makes the other direction possible again, so that button is
		// shown first. For example, with itemCount 3 and count 2, Up makes the count 3 and hides
		// Up; from 2, Down makes the count 1 and hides Down. A step that is already at the limit
		// only hides its button.
		if(in_UpDownFlag == true)
		{
			//表示されていなければ表示
			if(m_DownButton.activeInHierarchy == false)
			{
				CommonUtilBase.SetActiveRecursively(m_DownButton, true);
			}

			//アイテム所持数から溢れた数に行かない
			if(m_NowCount < m_Bag.itemCount)
			{
				m_NowCount ++;
				m_CountInput.text = m_NowCount.ToString();

				if(m_NowCount == m_Bag.itemCount)
				{
					CommonUtilBase.SetActiveRecursively(m_UpButton, false);
				}
			}else if(m_UpButton.activeInHierarchy == true)
			{
				CommonUtilBase.SetActiveRecursively(m_UpButton, false);
			}
		}else{
			//表示されていなければ表示
			if(m_UpButton.activeInHierarchy == false)
			{
				CommonUtilBase.SetActiveRecursively(m_UpButton, true);
			}

			//アイテム所持数から溢れた数に行かない
			if(m_NowCount > 1)
			{
				m_NowCount --;
				m_CountInput.text = m_NowCount.ToString();

				if(m_NowCount == 1)
				{
					CommonUtilBase.SetActiveRecursively(m_DownButton, false);
				}
			}else if(m_DownButton.activeInHierarchy == true)
			{
				CommonUtilBase.SetActiveRecursively(m_DownButton, false);
			}
		}
	}

	//数値の数チェック
	public void CountCheck()
	{
		// Clamps typed text to the range 1..itemCount and sets the buttons to match. For example,
		// with itemCount 5, typing "9" gives 5 (Up hidden, Down shown), and typing "0" or "-3"
		// gives 1.
		int tmpInt;
		if(int.TryParse(m_CountInput.text, out tmpInt) == true)
		{
			if(tmpInt < m_Bag.itemCount && tmpInt > 1)
			{
				if(m_UpButton.activeInHierarchy == false)
				{
					CommonUtilBase.SetActiveRecursively(m_UpButton, true);
				}
				if(m_DownButton.activeInHierarchy == false)
				{
					CommonUtilBase.SetActiveRecursively(m_DownButton, true);				
				}
			}else
			{
				if(tmpInt >= m_Bag.itemCount)
				{
					tmpInt = m_Bag.itemCount;
					if(m_UpButton.activeInHierarchy)
					{
						CommonUtilBase.SetActiveRecursively(m_UpButton, false);
					}
					if(m_DownButton.activeInHierarchy == false && tmpInt > 1)
					{
						CommonUtilBase.SetActiveRecursively(m_DownButton, true);
					}
				}
				// When itemCount is 1, a value clamped to itemCount above also lands here, and
				// both buttons end up hidden.
				if(tmpInt <= 1)
				{
					tmpInt = 1;
					if(m_DownButton.activeInHierarchy)
					{
						CommonUtilBase.SetActiveRecursively(m_DownButton, false);
					}
					if(m_UpButton.activeInHierarchy == false && tmpInt < m_Bag.itemCount)
					{
						CommonUtilBase.SetActiveRecursively(m_UpButton, true);
					}
				}
		
			}

			m_NowCount = tmpInt;
			m_CountInput.text = m_NowCount.ToString();

		}else{
			// Text that does not parse as a number resets the count to 1.
			m_NowCount = 1;
			m_CountInput.text = m_NowCount.ToString();
			if(m_DownButton.activeInHierarchy == true)
			{
				CommonUtilBase.SetActiveRecursively(m_DownButton, false);
			}
			if(m_UpButton.activeInHierarchy == false)
			{
				CommonUtilBase.SetActiveRecursively(m_UpButton, true);
			}
		}
	}

	/// <summary>
	/// 子供のクリックイベント
	/// </summary>
	/// <param name="component">イベントが発生したコンポーネント</param>
	public override void OnChildClick(GameObject component)
	{
		// Runs as a coroutine so the OK flow can wait for dialogs and network replies.
		StartCoroutine(OnClickTask(component));
	}
	private IEnumerator OnClickTask(GameObject component)
	{
		
		// The match is made on GameObject names, so the prefab's buttons must use exactly these
		// names.
		switch(component.name)
		{
		case "OkButton":
			if(m_WindowType == Type.Destroy)
			{
				//進化アイテム破棄
				yield return ItemDestroy();
			}
			else
			{
				//進化アイテム取り出し
				yield return ItemDrawer();
			}
			yield break;
			
		case "CancelButton":
			m_Result(GameConstants.WindowResult.CANCEL);
			Destroy(gameObject);
			yield break;
			
		case "UpButton":
			// A tap resets the hold state and steps once; continued stepping while held comes from
			// Update.
			m_PressFlag = false;
			m_UpDownFlag = true;
			m_CountTime = 0.0f;
			m_SpeadUpTime = 0.0f;
			m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
			NumberChange(m_UpDownFlag);
			yield break;
			
		case "DownButton":
			m_PressFlag = false;
			m_UpDownFlag = false;
			m_CountTime = 0.0f;
			m_SpeadUpTime = 0.0f;
			m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
			NumberChange(m_UpDownFlag);
			yield break;
		}
	}

	/// <summary>
	/// Backキー
	/// </summary>
	public override void OnBackKey()
	{
		// Unity's bool conversion is false for null and for destroyed objects, so only a live
		// dialog blocks the back key.
		if(dialog) {
			return;
		}
		//バックキーorハードキー
		m_Result(GameConstants.WindowResult.CANCEL);
		Destroy(gameObject);
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
		if(m_PressFlag == true)
		{
			CountPress(m_UpDownFlag);
		}
	}

	/// <summary>
	/// 子供の長押しイベント
	/// </summary>
	/// <param name="component">イベントが発生したコンポーネント</param>
	/// <param name="isPressed">長押ししているならtrue</param>
	public override void OnChildPress(GameObject component, bool isPressed)
	{
		OnPressTask(component, isPressed);
	}
	private void OnPressTask(GameObject component, bool isPressed)
	{
		switch(component.name)
		{
		case "UpButton":
			if(isPressed == true)
			{
				m_PressFlag = true;
				m_UpDownFlag = true;
				m_CountTime = 0.0f;
				m_SpeadUpTime = 0.0f;
				m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
			}
			else
			{
				m_PressFlag = false;
			}
			break;

		case "DownButton":
			if(isPressed == true)
			{
				m_PressFlag = true;
				m_UpDownFlag = false;
				m_CountTime = 0.0f;
				m_SpeadUpTime = 0.0f;
				m_IntervalTime = COUNT_INTERVAL_TIME_NORMAL;
			}
			else
			{
				m_PressFlag = false;
			}
			break;
		}
	}

	/// <summary>
	/// The step timer resets to 0 instead of keeping the remainder. At 60 fps (about 0.0167 s per
	/// frame), the normal interval steps about every 15 frames and the fast interval about every 3.
	/// </summary>
	private void CountPress(bool in_UpDownFlag)
	{
		m_CountTime += Time.deltaTime;
		m_SpeadUpTime += Time.deltaTime;

		if(m_CountTime >= m_IntervalTime)
		{
			NumberChange(in_UpDownFlag);
			m_CountTime = 0.0f;
		}

		if(m_SpeadUpTime >= COUNT_INTERVAL_CHANGE_TIME)
		{
			m_IntervalTime = COUNT_INTERVAL_TIME_FAST;
		}
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), 
			UIFocusableComponent.OperationMode.Cursor, gameObject);
	}

	private System.Collections.Generic.List<GameObject> GetFocusObjList()
	{
		// The list order is the focus order: info window, Up, input field, Down, OK, Cancel. The
		// OK and Cancel entries are the parents of their labels. transform.Find needs the children
		// to exist at these exact paths.
		System.Collections.Generic.List<GameObject> objList = new System.Collections.Generic.List<GameObject>();
		objList.Add(transform.Find("Disp/InfoWindow").gameObject);
		objList.Add(transform.Find("UpButton").gameObject);
		objList.Add(m_CountInput.gameObject);
		objList.Add(transform.Find("DownButton").gameObject);
		objList.Add(m_OkButtonLabel.transform.parent.gameObject);
		objList.Add(m_CancelButtonLabel.transform.parent.gameObject);
		
		return objList;
	}
}
