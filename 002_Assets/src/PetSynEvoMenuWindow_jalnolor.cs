/*
 * A Unity window that lets the player pick one pet for synthesis or for evolution, listing
 * candidates ten per page. Create instantiates the prefab and then calls Init. Awake has already
 * built the reusable bar pool, the candidate lists and the page and click callbacks, and Init
 * filters the given pets into the two lists and applies the current mode. SetMode switches lists,
 * resets paging and refills the bars. Clicking a bar hides this window and opens a status or
 * evolution window, whose callbacks either show this window again or report RESULT_OK through
 * m_Result and destroy it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PetSynEvoMenuWindow : UiPanelControl
{
	// ラベル
	[SerializeField]
	private UILabel m_LeftTitleLabel;
	[SerializeField]
	private UILabel m_RightTitleLabel;
	[SerializeField]
	private UILabel m_SynthesisButtonLabel;
	[SerializeField]
	private UILabel m_EvolutionButtonLabel;
	[SerializeField]
	private UILabel m_BackButtonLabel;
	[SerializeField]
	private UILabel m_TextLabel;

	[SerializeField]
	private UISprite m_SynthesisButtonBack;
	[SerializeField]
	private UISprite m_EvolutionButtonBack;

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;
	[SerializeField]
	private BarPageControl m_BarPageCtrl;
	
	/// <summary>
	/// A fixed pool of MAX_BAR_COUNT bars created once in CreateBar; paging only changes which
	/// PetData each bar shows.
	/// </summary>
	private List<PetBar> m_PetBarList;
	private GameObject m_BarPrefab;
	
	/// <summary>
	/// The unfiltered array passed to Create; SynthesisTask picks material pets from it, not from
	/// the candidate lists.
	/// </summary>
	private PetData[] m_PetDatas;
	/// <summary>
	/// A pet can appear in both lists when it is below max level and also has a next rank.
	/// </summary>
	private List<PetData> m_SynthesisList;
	private List<PetData> m_EvolutionList;
	
	// ボタン表示数
	private readonly int MAX_BAR_COUNT = 10;
	
	
	/// <summary>
	/// Highlight for the active mode button; SetMode sets the other button back to white.
	/// </summary>
	private readonly Color32 BUTTON_SELECT_COLOR = new Color32(0x99, 0xff, 0x33, 0xff);

	UIFocusableComponent m_FocusCom;
	
	// モード
	enum MenuMode
	{
		Synthesis,	// 合成
		Evolution,	// 進化
	}

	private Action<GameConstants.WindowResult> m_Result = null;
	
	private MenuMode m_SelectMode = MenuMode.Synthesis;

	public static PetSynEvoMenuWindow Create(Action<GameConstants.WindowResult> result, PetData[] datas)
    {		
        PetSynEvoMenuWindow pf = CommonApiBase.CreateUi("UI Root (2D)","ui/PetWindow/PetSynEvoMenuWindow").GetComponent<PetSynEvoMenuWindow>();

		// Init adds to lists that Awake creates, so Awake must have run by this point.
		pf.Init(result, datas);
		
		return pf;
	}
	
	void Init (Action<GameConstants.WindowResult> result, PetData[] datas)
	{
		m_Result = result;
		m_PetDatas = datas;
        // 進化･合成できるペットのリスト化
		foreach (PetData data in datas)
		{
			PetsElement ele = GlobalResources.instance.petsData.find(data.pet_no);
			if (ele == null)
			{
				continue;
			}
			// Pets held by the current player stay selectable; only those held by another
			// character are skipped.
			if (data.taking_mode != PetData.TakingMode.None && data.taking_character_no != PlayerController.inst.fieldPlayer.playerNo)
			{
				// 他キャラの取得状態は非選択
				continue;
			}

			// レベルによる合成対象判別
			if (data.st_lv < ele.max_lv)
			{
				// For example, a pet at level 5 with max_lv 10 is added, while one at level 10 is
				// not.
				m_SynthesisList.Add(data);
			}

			// 種別による進化対象判別
			if (GlobalResources.instance.petsData.FindNextRankPet(ele) != null)
			{
				// Only pets whose element has a next-rank pet can evolve.
				m_EvolutionList.Add(data);
			}
		}
		// モード切り替え
		SetMode(m_SelectMode);
    }
	
	// アウエイク
	protected override void Awake()
	{
		base.Awake();
		
		m_PetBarList = new List<PetBar>();
		// Loaded once here and cloned MAX_BAR_COUNT times in CreateBar.
		m_BarPrefab = Resources.Load("ui/PetWindow/PetBar") as GameObject;
		
		m_SynthesisList = new List<PetData>();
		m_EvolutionList = new List<PetData>();
		
		//文字列をｾｯﾄ
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_WORD_27);
		m_SynthesisButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_WORD_37);
		m_EvolutionButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_WORD_38);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_WRD_1);
		
		// バーの作成
		CreateBar();
		
		// ボタンページコントロールの更新関数
		m_BarPageCtrl.UpdateFunc = (int page) =>
		{
			// A page change only redraws the bars; mode and lists stay as they are.
			UpdateBar();
		};
		
		// ボタンの更新関数
		m_ScrollBarPanel.BarClickFunc = (GameObject bar) =>
		{
			ClickBar(bar);
		};
		
		// The focus list includes the bars, so this must run after CreateBar.
		SetFocus();
	}
	
	/// <summary>
	/// Rebuilds both candidate lists from PetManageWindow.GetPetList with the same filter as Init,
	/// then redraws through SetMode.
	/// </summary>
	private IEnumerator InfoUpdate()
	{
		// Cleared first so that a refresh doesn't add each pet a second time.
		m_SynthesisList.Clear();
		m_EvolutionList.Clear();
		
		yield return PetManageWindow.GetPetList((List<PetData> pets, PetData? pickup) =>
		{
			// 説明の更新用リストを生成

			foreach (PetData data in pets)
			{
				PetsElement ele = GlobalResources.instance.petsData.find(data.pet_no);
				if (ele == null)
				{
					continue;
				}
				if (data.taking_mode != PetData.TakingMode.None && data.taking_character_no != PlayerController.inst.fieldPlayer.playerNo)
				{
					// 他キャラの取得状態は非選択
					continue;
				}
				
				// レベルによる合成対象判別
				if (data.st_lv < ele.max_lv)
				{
					m_SynthesisList.Add(data);
				}
				
				// 種別による進化対象判別
				if (GlobalResources.instance.petsData.FindNextRankPet(ele) != null)
				{
					m_EvolutionList.Add(data);
				}
			}
		});
		
		SetMode(m_SelectMode);
	}

	//==== バーの作成 ====
	private void CreateBar()
	{
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			//作成してボタンに追加
			PetBar petBar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<PetBar>();
			// Lets a drag that starts on a bar scroll the shared draggable panel.
			UIDragPanelContents uidpc = petBar.gameObject.AddComponent<UIDragPanelContents>();
			uidpc.draggablePanel = m_ScrollBarPanel.draggablePanel;
			
			m_ScrollBarPanel.AddBar(petBar.gameObject);
			
			// Bars stay hidden until UpdateBar gives them data.
			petBar.gameObject.SetActive(false);
			//リストに追加
			m_PetBarList.Add(petBar);
		}
		m_ScrollBarPanel.BarRoot.Reposition();
	}
	
	//==== バーの更新 ====
	private void UpdateBar()
	{
		//選択しているペットの配列の開始番号
		int start_idx = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
		
		// NowPage starts at 1. On page 2 with 13 entries, start_idx is 10, so bars 0 to 2 show
		// entries 10 to 12 and bars 3 to 9 are hidden.
		List<PetData> petatas = m_SelectMode == MenuMode.Synthesis ? m_SynthesisList : m_EvolutionList;
		
		for (int i = 0; i < MAX_BAR_COUNT; i++)
		{
			int bar_no = start_idx + i;
			
			if (bar_no < petatas.Count)
			{
				m_PetBarList[i].gameObject.SetActive(true);
				m_PetBarList[i].PetData = petatas[bar_no];
			}
			else
			{
				m_PetBarList[i].gameObject.SetActive(false);
			}
		}
		// Scrolls back to the top after the bars are refilled.
		m_ScrollBarPanel.ScrollReset();
	}
	
	private void ClickBar(GameObject obj)
	{
		// obj==nulのときは何もしない(上下端部分をクリックした場合)
		if (obj == null)
		{
			return;
		}

		PetBar petBar = obj.GetComponent<PetBar>();
		
		if (petBar == null)
		{
			// Clicks on objects without a PetBar are ignored.
			return;
		}
		
		if (m_SelectMode == MenuMode.Synthesis)
		{
			SynthesisTask(petBar);
		}
		else
		{
			// This window is hidden while the evolution window is open. RESULT_CANCEL shows it
			// again; any other result reports RESULT_OK to the caller and destroys this window.
			PetEvolutionWindow.Create((GameConstants.WindowResult res) => 
			{
				// はいならペット管理に戻る
				if (res == GameConstants.WindowResult.RESULT_CANCEL)
				{
					gameObject.SetActive(true);
				}
				// いいえなら全ウィンドウ消して戻る
				else
				{
					m_Result(GameConstants.WindowResult.RESULT_OK);
					Destroy(this.gameObject);
				}
			}, petBar.PetData, petBar.Element);
			gameObject.SetActive(false);
		}
	}
	
	// モード切り替え
	private void SetMode(MenuMode mode)
	{
		// Stored first because the branch below and UpdateBar both read m_SelectMode.
		m_SelectMode = mode;
		
		int count = 0;
		// 合成モード
		if (m_SelectMode == MenuMode.Synthesis)
		{
			m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_WORD_39);
			m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_RISP_WORD_41);
			m_SynthesisButtonBack.color = BUTTON_SELECT_COLOR;
			m_EvolutionButtonBack.color = Color.white;
			count = m_SynthesisList.Count;
		}
		else
		{
			m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_WORD_40);
			m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_RISP_WORD_42);
			m_SynthesisButtonBack.color = Color.white;
			m_EvolutionButtonBack.color = BUTTON_SELECT_COLOR;
			count = m_EvolutionList.Count;
		}
		// ページ更新
		m_BarPageCtrl.CalcMaxPage(count, MAX_BAR_COUNT);
		// Switching mode always returns to the first page of the new list.
		m_BarPageCtrl.NowPage = 1;
		
		UpdateBar();
	}
	
	void SynthesisTask(PetBar select_bar)
	{
		// Declared before the call so the callback can reach the created window through this
		// variable.
		PetStatusWindow state = null;
		state = PetStatusWindow.Create((string action) =>
		{
			switch (action)
			{
				case "OkButton":
				{
					// ステータスを閉じる
					Destroy(state.gameObject);
					
					// 選択したペットと現在表示中のペットを除いたリストを生成
					List<PetData> petDatas = new List<PetData>();
					// The material list leaves out locked pets, every pet held by any character
					// (the current player included) and the selected pet itself, matched by
					// pet_uid.
					foreach (PetData data in m_PetDatas)
					{
						if (!data.lock_flg && data.taking_mode == PetData.TakingMode.None)
						{
							if (data.pet_uid != select_bar.PetData.pet_uid)
							{
								petDatas.Add(data);
							}
						}
					}
					
					// リストを元にペット合成画面を呼ぶ
					PetSynthesisMenu menu = null;
					// Same pattern as the status window: cancel destroys the synthesis menu and
					// shows this window again, and any other result reports RESULT_OK and destroys
					// both.
					menu = PetSynthesisMenu.Create((GameConstants.WindowResult arg1) =>
					{
						// はいならペット管理に戻る
						if (arg1 == GameConstants.WindowResult.RESULT_CANCEL)
						{
							Destroy(menu.gameObject);
							gameObject.SetActive(true);
						}
						// いいえなら全ウィンドウ消して戻る
						else
						{
							m_Result(GameConstants.WindowResult.RESULT_OK);
							Destroy(menu.gameObject);
							Destroy(this.gameObject);
						}
					}, petDatas, select_bar.PetData);
				}
				break;
					
				// キャンセル
				case "CancelButton":
				{
					Destroy(state.gameObject);
					gameObject.SetActive(true);
				}
				break;
			}
		}, select_bar.PetData, select_bar.Element);
		
		// The status window's default texts are overwritten after Create, and its feed button is
		// hidden for this use.
		state.OkButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_WORD_37);
		state.CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UI_WRD_2);
		state.TextLabel.text = StringTable.GetStringTable(StringTable.TableData.PET_RISP_WORD_43);
		state.ToFeedButtonObj.SetActive(false);
		state.SetFocus();
		
		// Hidden until the status window's callback shows it again or destroys it.
		gameObject.SetActive(false);
	}
	
	// ボタン入力
	public override void OnChildClick (GameObject component)
	{
		// OnClickTask contains no yield that waits, so the whole switch runs during this
		// StartCoroutine call.
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
			// 合成モードに切り替え
		case "SynthesisButton":
			SetMode(MenuMode.Synthesis);
			break;
			
			// 進化モードに切り替え
		case "EvolutionButton":
			SetMode(MenuMode.Evolution);
			break;
			
			// 閉じる
		case "BackButton":
			// 合成を閉じて前の画面に戻る
			m_Result(GameConstants.WindowResult.RESULT_CANCEL);
			// The caller is notified before this window is destroyed.
			Destroy(this.gameObject);
			break;
		}

		yield break;
	}
	
	// バックキー入力
	public override void OnBackKey ()
	{
		// オーバーレイUIが出ているときは無視
		if (OverlayUiPanelControl.isExist)
		{
			// The back key does nothing while an overlay panel is shown.
			return;
		}
		
		// 合成を閉じて前の画面に戻る
		m_Result(GameConstants.WindowResult.RESULT_CANCEL);
		Destroy(this.gameObject);
	}

	private void SetFocus()
	{
		// Cursor-mode focus covers the objects in the order GetFocusObjList returns them.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		m_FocusCom.onCancelKeyAction = () =>
				{
					// The cancel key moves the cursor to the back button instead of closing the
					// window.
					m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject, false);
				};
	}

	private List<GameObject> GetFocusObjList()
	{
		// The order is the three mode and back buttons, then all pooled bars (hidden ones
		// included), then the page control's own objects.
		List<GameObject> res = new List<GameObject>();

		// 左側
		res.Add(m_SynthesisButtonLabel.transform.parent.gameObject);
		res.Add(m_EvolutionButtonLabel.transform.parent.gameObject);
		res.Add(m_BackButtonLabel.transform.parent.gameObject);

		// 右側
		foreach (PetBar petBar in m_PetBarList)
		{
			res.Add(petBar.gameObject);
		}
		res.AddRange(m_BarPageCtrl.GetFocusObjList());
		return res;
	}
}
