/*
 * Drives a pet detail popup with two tabs: one shows the pet's 3D model, the other shows a text
 * description of its level, stat bonuses and flavour text. A static Create overload instantiates
 * the prefab under the 2D UI root, then starts the Init coroutine, which stores the pet, fills the
 * title, starts the status-text fetch and waits for the model viewer. Start applies the default
 * tab and builds keyboard/pad focus. Button clicks switch tabs locally and forward every other
 * button name to the caller's Action callback. The static text helpers can also be used without a
 * window instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PetStatusWindow : UiPanelControl
{
	// ラベル
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_PreviewButtonLabel;
	[SerializeField]
	private UILabel m_StatusButtonLabel;
	[SerializeField]
	private UILabel m_OkButtonLabel;
	[SerializeField]
	private UILabel m_CancelButtonLabel;
	[SerializeField]
	private UILabel m_ToFeedButtonLabel;
	[SerializeField]
	private UILabel m_TextLabel;

    [SerializeField]
    private GameObject m_ToFeedButtonObj;

	[SerializeField]
	private UISprite m_PreviewButtonBack;
	[SerializeField]
	private UISprite m_StatusButtonBack;

	[SerializeField]
	private GameObject m_PreviewModeObj;
	[SerializeField]
	private PetViewer m_PetViewer;

	[SerializeField]
	private GameObject m_StatusModeObj;
	[SerializeField]
	private ItemDescPanel m_StateDescPanel;

	/// <summary>
	/// When true, SetFocus creates no focus component, so the panel gets no cursor navigation.
	/// </summary>
	[SerializeField]
	private bool dontCreateFocus = false;

	private readonly string NON_SELECT_SPRITE = "windowFrameBlack";
	private readonly string SELECT_SPRITE = "windowFrameWhite";
	/// <summary>
	/// Green tint with alpha 80 of 255, applied to the background of the selected tab.
	/// </summary>
	private readonly Color32 BUTTONSELECT_COLOR = new Color32(0x54, 0xff, 0x00, 80);
	
	private PetData m_SelectPetData;
	private PetsElement m_SelectPetEle = null;
	/// <summary>
	/// Starts at the enum's default value; SetWindowMode compares every request against it and
	/// returns early when they match.
	/// </summary>
	private PetManageWindow.WindowMode m_SelectMode;
	/// <summary>
	/// Read by Start and by Init, so the four-argument Create assigns it right after instantiation,
	/// before either of them runs.
	/// </summary>
	private PetManageWindow.WindowMode m_DefaultMode = PetManageWindow.WindowMode.Preview;

	UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Lets only the first click in a frame through; LateUpdate clears it at the end of each frame.
	/// </summary>
	private bool m_isAlreadyClick = false;
	
	/// <summary>
	/// Receives the GameObject name of any non-tab button, and "CancelButton" on the back key.
	/// </summary>
	private Action<string> m_Action = null;
	public Action<string> Action
	{
		set
		{
			m_Action = value;
		}
	}

	/// <summary>
	/// Called once at the end of the Init coroutine, after the model viewer has finished
	/// initializing.
	/// </summary>
	private Action m_InitAction = null;
	public Action InitAction
	{
		set
		{
			m_InitAction = value;
		}
	}

	// ペット名ラベル
	public UILabel TitleLabel
	{
		get { return m_TitleLabel; }
	}
	// OKボタンラベル
	public UILabel OkButtonLabel
	{
		get { return m_OkButtonLabel; }
	}
	// Cancelボタンラベル
	public UILabel CancelButtonLabel
	{
		get { return m_CancelButtonLabel; }
	}
	// えさ箱に入れるボタンラベル
	public UILabel ToFeedButtonLabel
	{
		get { return m_ToFeedButtonLabel; }
	}
	// テキストラベル
	public UILabel TextLabel
	{
		get { return m_TextLabel; }
	}
    // えさ箱に入れるボタンObj
    public GameObject ToFeedButtonObj
	{
		get { return m_ToFeedButtonObj; }
	}

    // 表示モード
	public PetManageWindow.WindowMode WindowMode
	{
		get { return m_SelectMode; }
	}

	public bool IsPetViewEnable
	{
		get { return m_PetViewer.EnableModel; }
		set { m_PetViewer.EnableModel = value; }
	}

	public bool ModelEnable
	{
		set { m_PetViewer.EnableModel = value; }
	}

	// 選択中のペットELE
	public PetsElement SelectPetEle
    {
        get{ return m_SelectPetEle; }
    }

#region パブリック関数
	
	// ペットステータス画面の生成
	public static PetStatusWindow Create(Action<string> action)
	{
		// Only stores the callback; no pet data is loaded, so the caller must call an Init
		// overload afterwards.
		PetStatusWindow pf = CommonApiBase.CreateUi("UI Root (2D)", "ui/PetWindow/PetStatusWindow").GetComponent<PetStatusWindow>();
		pf.Action = action;

		return pf;
	}

	// ペットステータス画面の生成
	public static PetStatusWindow Create(Action<string> action, PetData data)
	{
		PetStatusWindow pf = CommonApiBase.CreateUi("UI Root (2D)", "ui/PetWindow/PetStatusWindow").GetComponent<PetStatusWindow>();
		pf.Init(action, data);

		return pf;
	}

	// ペットステータス画面の生成
	public static PetStatusWindow Create(Action<string> action, PetData data, PetsElement ele)
	{
		PetStatusWindow pf = CommonApiBase.CreateUi("UI Root (2D)", "ui/PetWindow/PetStatusWindow").GetComponent<PetStatusWindow>();
		// Init is a coroutine, so the window comes back before its data and model are ready; use
		// InitAction to learn when they are.
		pf.StartCoroutine(pf.Init(action, data, ele));

		return pf;
	}

    // ペットステータス画面の生成
	public static PetStatusWindow Create(Action<string> action, PetData data, PetsElement ele,PetManageWindow.WindowMode def_mode)
	{
		PetStatusWindow pf = CommonApiBase.CreateUi("UI Root (2D)", "ui/PetWindow/PetStatusWindow").GetComponent<PetStatusWindow>();
		pf.m_DefaultMode = def_mode;
        pf.StartCoroutine(pf.Init(action, data, ele));

		return pf;
	}

	// ペットステータス画面の初期化
	public void Init(Action<string> action, PetData data)
	{
		// Resolves the master data row from pet_no; the element may be null, which leaves the
		// title empty.
		PetsElement ele = GlobalResources.instance.petsData.find(data.pet_no);

		StartCoroutine(Init(action, data, ele));
	}

	public IEnumerator Init(Action<string> action, PetData data, PetsElement ele)
	{
		// The connecting dialog stays up until the model viewer has initialized and is removed
		// below.
		CommonUtilBase.CreateConnectDialog();
		
		// メンバ変数へのデータ保存
		m_Action = action;
		m_SelectPetData = data;
		m_SelectPetEle = ele;
        m_TitleLabel.text = GetPetNameText(m_SelectPetData, ele);

		// The status text is fetched in parallel and not awaited, so the description panel may
		// fill in after the model is ready.
		StartCoroutine(GetStatus());

		yield return m_PetViewer.InitTask(m_SelectPetEle);
		
		// フード画面のときはペットを表示しない
		if( m_DefaultMode == PetManageWindow.WindowMode.Status )
		{
			// Runs after the viewer task because the viewer's initialization could otherwise reset
			// the model's visibility.
			m_PetViewer.EnableModel = false;
		}

		CommonUtilBase.DeleteConnectDialog();

		// コールバックを呼ぶ
		if(m_InitAction != null)
		{
			m_InitAction();
		}
	}
	
	/// <summary>
	/// Reuses the stored callback; GetPetInfoTask calls this to refresh the window with updated
	/// data.
	/// </summary>
	public void Init(PetData petData)
	{
        Init(m_Action, petData);
	}

	// アウエイク
	protected override void Awake()
	{
		base.Awake();

		//文字列をｾｯﾄ
		m_PreviewButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_WORD_3);
		m_StatusButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_WORD_4);
		
	}

	private void Start()
	{
		// モード切り替え
		SetWindowMode(m_DefaultMode);

		SetFocus();
	}

	// 表示モードの切り替え
	private void SetWindowMode(PetManageWindow.WindowMode mode)
	{
		// 選択中のモードだったら無視
		if (m_SelectMode == mode)
		{
			// Skips redundant work such as reactivating objects and re-enabling the model when the
			// tab is clicked twice.
			return;
		}

		// モードを更新
		m_SelectMode = mode;
		// 情報表示のときはモデル表示の必要なし
		if (m_SelectMode == PetManageWindow.WindowMode.Preview)
		{
			// 表示設定
			m_StatusModeObj.SetActive(false);
			m_PreviewModeObj.SetActive(true);
			// ペットのviewerの有効化
			m_PetViewer.EnableModel = true;

			// ボタン表示更新
			m_PreviewButtonBack.color = BUTTONSELECT_COLOR;
			m_PreviewButtonBack.spriteName = SELECT_SPRITE;
			m_StatusButtonBack.color = Color.white;
			m_StatusButtonBack.spriteName = NON_SELECT_SPRITE;
		}
		else
		{
			// 表示設定
			m_PreviewModeObj.SetActive(false);
			m_StatusModeObj.SetActive(true);
			// ペットのviewerの有効化
			m_PetViewer.EnableModel = false;

			// ボタン表示更新
			m_PreviewButtonBack.color = Color.white;
			m_PreviewButtonBack.spriteName = NON_SELECT_SPRITE;
			m_StatusButtonBack.color = BUTTONSELECT_COLOR;
			m_StatusButtonBack.spriteName = SELECT_SPRITE;
		}
	}

	// ペット情報を再取得
	public Coroutine GetPetInfo(long uid)
	{
		return StartCoroutine(GetPetInfoTask(uid));
	}
	// ここに情報取得のアクションを渡す
	public IEnumerator GetPetInfoTask(long uid)
	{
		CommonUtilBase.CreateConnectDialog();

		// The callback scans the fetched list for the matching uid and reinitializes with the
		// first match; if none matches, the window keeps its current data.
		yield return PetManageWindow.GetPetList((List<PetData> arg1, PetData? arg2) =>
		{
			foreach (PetData data in arg1)
			{
				if (data.pet_uid == uid)
				{
					Init(data);
					break;
				}
			}
		});

		CommonUtilBase.DeleteConnectDialog();
	}

#endregion

#region 入力受け取りの関数

	// ボタン入力
	public override void OnChildClick (GameObject component)
	{
		// Stops several buttons, or a repeated event, from firing more than one action in the same
		// frame.
		if (m_isAlreadyClick)
		{
			return;
		}
		m_isAlreadyClick = true;

		// Dispatches on the clicked object's name, so renaming button objects in the prefab
		// changes the behaviour.
		switch (component.name)
		{
			case "PreviewButton":
				SetWindowMode(PetManageWindow.WindowMode.Preview);
				break;

			case "StatusButton":
				SetWindowMode(PetManageWindow.WindowMode.Status);
				break;

			default:
				if (m_Action != null)
				{
					m_Action(component.name);
				}
				break;
		}
	}

	// バックキー入力
	public override void OnBackKey ()
	{
		// オーバーレイUIが出ているときは無視
		if (OverlayUiPanelControl.isExist)
		{
			// An overlay panel on top owns the back key, so this window ignores it.
			return;
		}

		if (m_Action != null)
		{
			m_Action("CancelButton");
		}
	}
#endregion
	

#region 静的情報関係
	public static string GetPetNameText(PetData data)
	{
		// エレメント情報取得
		PetsElement ele = GlobalResources.instance.petsData.find(data.pet_no);

		return GetPetNameText(data,ele);
	}

	public static string GetPetNameText(PetData data,PetsElement ele)
	{
		string ret = string.Empty;
	    //いないケースがあるかも
	    if (ele == null)
	    {
	        return ret;
	    }
 		
		// For example, pet_name "Foo" at st_lv 5 gives "Foo Lv5".
		ret += ele.pet_name + " Lv" + data.st_lv;

        return ret;
	}

	public static string GetStatusText(PetData data)
	{
		// エレメント情報取得
		PetsElement ele = GlobalResources.instance.petsData.find(data.pet_no);

		return GetStatusText(data, ele);
	}

	public static string GetStatusText(PetData data, PetsElement ele)
	{
		string ret = string.Empty;
		if (ele == null)
		{
			return ret;
		}

		// レベル情報取得
		PetLevelsElement lv_ele = GlobalResources.instance.petLevelsData.find(ele.exp_table_no, (short)(data.st_lv + 1));

		// レベル開始経験値・終了経験値
		if (lv_ele == null)
		{
			// For example st_lv 10 gives " Lv10" followed by a newline.
			ret += string.Format(" Lv{0}\n", data.st_lv);
		}
		else
		{
		    int per = GetLvPer(data);
            // For example st_lv 5 at 40 percent gives " Lv 5 40%" followed by a newline.
            ret += string.Format(" Lv {0} {1}%\n", data.st_lv, per);
		}

		ret += "\n";

		return ret;
	}

	// ステータス情報を取得
	IEnumerator GetStatus()
	{
		CommonUtilBase.CreateConnectDialog();

		// The delegate writes the finished text into the description panel once the coroutine has
		// built it.
		yield return GetStatusText (delegate (string text) {
			m_StateDescPanel.DescText = text;
		}, m_SelectPetData);

		CommonUtilBase.DeleteConnectDialog();
	}

	/// <summary>
	/// Builds the level line, the stat bonus lines and the description, then passes the text to
	/// desc once; if pet_no has no master row, desc receives an empty string.
	/// </summary>
	public static IEnumerator GetStatusText(Action<string> desc, PetData petData)
	{
		// エレメント情報取得
		PetsElement ele = GlobalResources.instance.petsData.find(petData.pet_no);

		string ret = string.Empty;

		if (ele != null)
		{
			// レベル情報取得
			PetLevelsElement lv_ele = GlobalResources.instance.petLevelsData.find(ele.exp_table_no, (short)(petData.st_lv + 1));

			// レベル開始経験値・終了経験値
			if (lv_ele == null)
			{
				ret += string.Format(" Lv{0}\n", petData.st_lv);
			}
			else
			{
				int per =GetLvPer (petData);
                ret += string.Format(" Lv {0} {1}%\n", petData.st_lv, per);
			}

			ret += "\n";

			// 特性効果を表示
			if (petData.pet_uid > 0)
			{
				// ステータス効果を取得
				yield return CommonApi.PetGetStatusEffectStart(delegate (PetGetStatusEffectResponse.Info? info)
				{
					if (info != null)
					{
						// Each non-zero bonus adds a "label:value" line, zero bonuses are left
						// out, and a null response adds nothing.
						if (info.Value.add_hp != 0) { ret += string.Format(StringTable.GetStringTable(StringTable.TableData.UI_WRD_119) + ":{0}\n", info.Value.add_hp); }
						if (info.Value.add_sp != 0) { ret += string.Format(StringTable.GetStringTable(StringTable.TableData.UI_WRD_120) + ":{0}\n", info.Value.add_sp); }
						if (info.Value.add_str != 0) { ret += string.Format(StringTable.GetStringTable(StringTable.TableData.UI_WRD_73) + ":{0}\n", info.Value.add_str); }
						if (info.Value.add_vit != 0) { ret += string.Format(StringTable.GetStringTable(StringTable.TableData.UI_WRD_75) + ":{0}\n", info.Value.add_vit); }
						if (info.Value.add_int != 0) { ret += string.Format(StringTable.GetStringTable(StringTable.TableData.UI_WRD_74) + ":{0}\n", info.Value.add_int); }
						if (info.Value.add_men != 0) { ret += string.Format(StringTable.GetStringTable(StringTable.TableData.UI_WRD_76) + ":{0}\n", info.Value.add_men); }
						if (info.Value.add_dex != 0) { ret += string.Format(StringTable.GetStringTable(StringTable.TableData.UI_WRD_77) + ":{0}\n", info.Value.add_dex); } 
					}
				}, petData.pet_uid);
			}
			else
			{
				// トレド画面ではpet_noとレベルから、ステータス効果を取得
				yield return CommonApi.PetGetStatusEffectStart(delegate (PetGetStatusEffectResponse.Info? info)
					{
						if (info != null)
						{
							if (info.Value.add_hp != 0) { ret += string.Format(StringTable.GetStringTable(StringTable.TableData.UI_WRD_119) + ":{0}\n", info.Value.add_hp); }
							if (info.Value.add_sp != 0) { ret += string.Format(StringTable.GetStringTable(StringTable.TableData.UI_WRD_120) + ":{0}\n", info.Value.add_sp); }
							if (info.Value.add_str != 0) { ret += string.Format(StringTable.GetStringTable(StringTable.TableData.UI_WRD_73) + ":{0}\n", info.Value.add_str); }
							if (info.Value.add_vit != 0) { ret += string.Format(StringTable.GetStringTable(StringTable.TableData.UI_WRD_75) + ":{0}\n", info.Value.add_vit); }
							if (info.Value.add_int != 0) { ret += string.Format(StringTable.GetStringTable(StringTable.TableData.UI_WRD_74) + ":{0}\n", info.Value.add_int); }
							if (info.Value.add_men != 0) { ret += string.Format(StringTable.GetStringTable(StringTable.TableData.UI_WRD_76) + ":{0}\n", info.Value.add_men); }
							if (info.Value.add_dex != 0) { ret += string.Format(StringTable.GetStringTable(StringTable.TableData.UI_WRD_77) + ":{0}\n", info.Value.add_dex); } 
						}
					}, ele.pet_no, petData.st_lv);
			}

			// A blank line separates the bonus block from the pet's description text.
			ret += "\n";

				ret += ele.pet_desc;
				
			
		}

		desc(ret);
	}

    static public int GetLvPer(PetData petData)
    {
        int res = 0;
        // エレメント情報取得
        PetsElement ele = GlobalResources.instance.petsData.find(petData.pet_no);
        if (ele != null)
        {
            // レベル情報取得
            PetLevelsElement lvEle = GlobalResources.instance.petLevelsData.find(ele.exp_table_no, (short)petData.st_lv);
            PetLevelsElement nextLvEle = GlobalResources.instance.petLevelsData.find(ele.exp_table_no, (short)(petData.st_lv+1));

            if(lvEle !=null&& nextLvEle !=null)
            {
                int nowExp = nextLvEle.total_exp - lvEle.total_exp;
                // Progress is st_exp over the experience span between the two levels, truncated:
                // total_exp 100 and 300 with st_exp 80 gives 80/200*100 = 40.
                res = (int)((petData.st_exp / (float)nowExp) * 100);                
            }
        }
        return res;
    }
#endregion

	// フォーカスのセット
	public void SetFocus()
	{
		if (!dontCreateFocus)
		{
			// Builds cursor focus over the list from GetFocusObjList, attached to this panel's
			// GameObject.
			m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
			// okボタンをデフォルトフォーカスに指定
			m_FocusCom.selectedObject = (m_OkButtonLabel.transform.parent).gameObject;
		}
	}

	/// <summary>
	/// Order is the two tabs, the description panel's items, feed, OK, then Cancel; each button is
	/// the parent of its label, and optional ones that are null are skipped.
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		List<GameObject> res = new List<GameObject>();

		res.Add(m_PreviewButtonLabel.transform.parent.gameObject);
		res.Add(m_StatusButtonLabel.transform.parent.gameObject);

		res.AddRange(m_StateDescPanel.GetFocusObjList());

		if (m_ToFeedButtonObj != null)
		{
			res.Add(m_ToFeedButtonObj);
		}

		if (m_OkButtonLabel != null)
		{
			res.Add(m_OkButtonLabel.transform.parent.gameObject);
		}

		if (m_CancelButtonLabel != null)
		{
			res.Add(m_CancelButtonLabel.transform.parent.gameObject);
		}

		return res;
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();
		// Clearing here re-enables clicks for the next frame once all input for this frame has
		// been handled.
		m_isAlreadyClick = false;
	}

	public void SetOneButton()
	{
		m_ToFeedButtonObj.SetActive(false);
		m_CancelButtonLabel.transform.parent.gameObject.SetActive(false);

		// With the feed and Cancel buttons hidden, the OK button is moved to x = 0 to centre it.
		m_OkButtonLabel.transform.parent.transform.SetLocalPosX(0);
	}
}
