/*
 * Shows the pet collection as pages of ten bars, marking which catalogue pets the player has
 * registered and showing a model and stat bonuses for the selected one. Awake wires bar clicks and
 * page changes and hides the main UI. Start sets labels, then Init fetches the registered pets
 * from the server into a dictionary keyed by pet number before bars are created, filled and given
 * cursor focus. Each page change refills the bars from the global catalogue and auto-selects the
 * first registered pet on that page. Closing destroys the viewer model and this object and shows
 * the main UI again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PetCollectionMenu : UiPanelControl
{
	const int PAGE_BAR_MAX = 10;

	[SerializeField] UILabel				m_LeftTitleLabel;
	[SerializeField] UILabel				m_RightTitleLabel;
	[SerializeField] UILabel				m_CloseButtonLabel;
	[SerializeField] PetViewer				m_PetViewer;
	[SerializeField] ItemDescPanel			m_PetDesc;
	[SerializeField] BarPageControl			m_BarPageCtrl;
	[SerializeField] ScrollBarPanel_lambda	m_ScrollBarPanel;
	[SerializeField] GameObject				m_helpBookButton;

	/// <summary>
	/// Stays null when no enabled content invite points to a help book; the help button is then
	/// hidden and OnClickHelpBook does nothing.
	/// </summary>
	HelpBookElement							helpBookElement;

	List<PetCollectionBar>					m_BarList;
	/// <summary>
	/// Keyed by pet_no; only key presence is used, through IsPetOpen, to decide whether a bar shows
	/// the pet.
	/// </summary>
	CompactDictionary<int, PetCollectionData>m_PetOpenCollectDic;
	List<PetCollectsElement>				m_PetCollectsDataList;

	/// <summary>
	/// Holds the highlighted bar; ClickTask un-highlights it before switching, so it must be set
	/// before the first click is processed.
	/// </summary>
	PetCollectionBar						m_NowSelectBar;

	UIFocusableComponent					m_FocusCom;

	protected override void Awake()
	{
		base.Awake();
		m_BarList						= new List<PetCollectionBar>();
		m_PetOpenCollectDic				= new CompactDictionary<int, PetCollectionData>();
		m_PetCollectsDataList			= GlobalResources.instance.petCollectsData.AllData();
		m_IsClick						= false;

		//--------------
		m_ScrollBarPanel.BarClickFunc = (bar) =>
		{
			PetCollectionBar collectionBar = bar.GetComponent<PetCollectionBar>();
			ClickBar(collectionBar);
		};

		m_BarPageCtrl.UpdateFunc = (page) =>
		{
			UpdateBar();
		};
		ContentInviteElement? contentInvite = GlobalResources.instance.contentInviteData.Find(UiWindowNameEnum.PetCollectionMenu);
		if (contentInvite.HasValue)
		{
			if (contentInvite.Value.isEnable)
			{
				helpBookElement = GlobalResources.instance.helpBookData.find(contentInvite.Value.help_book_id);
			}
		}
		// The button is still given a UiComponentControl below so its clicks reach OnChildClick
		// under the name "HelpBookButton".
		if (null == helpBookElement)
		{
			m_helpBookButton.SetActive(false);
		}
		m_helpBookButton.AddComponent<UiComponentControl>().panelControll = this;
		UIManager.MainUIVisible = false;
		m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
	}

	public static PetCollectionMenu Create()
	{
		PetCollectionMenu	 menu = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PetWindow/PetCollectionMenu").GetComponent<PetCollectionMenu>();
		CommonApiBase.AddDeleteUIObject(menu.gameObject);

		return menu;
	}

	IEnumerator Start()
	{
		SetText();
		yield return Init();
	}

	void SetText()
	{
		m_LeftTitleLabel.text		= StringTable.GetStringTable(StringTable.TableData.PET_COLLECTION_TITLE);
		m_CloseButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE);
	}

	IEnumerator Init()
	{
		//データ取得
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.PetCollectionListingStart(
			(data) =>
			{
				// Cleared first so a repeated listing keeps no stale entries; a duplicate pet_no
				// keeps the last record received.
				m_PetOpenCollectDic.Clear();
				foreach (PetCollectionData d in data)
				{
					m_PetOpenCollectDic[d.pet_no]= d;
				}
			});
		CommonUtilBase.DeleteConnectDialog();

		// Page count comes from the full catalogue, not from the registered pets, so unregistered
		// pets still take up slots.
		m_BarPageCtrl.CalcMaxPage(m_PetCollectsDataList.Count, PAGE_BAR_MAX);
		CreateBar();
		UpdateBar();
		SetFocus();
	}

	void CreateBar()
	{
		// The per-bar callback is empty; bar contents are set later by UpdateBar.
		System.Action<PetCollectionBar, int> updateFunc = (bar, idx) =>
		{
		};

		m_ScrollBarPanel.CreateAndSetBar(updateFunc,
							  (list) =>
		{
			m_BarList = list;
		},
			PAGE_BAR_MAX, PetCollectionBar.BAR_RES_PATH);
	}
	void UpdateBar()
	{
		// Bars map to consecutive catalogue indices starting at page times ten, e.g. page index 2
		// covers entries 20 to 29; with 25 entries the last five bars are hidden.
		int petIdx = m_BarPageCtrl.NowPageAsIdx * PAGE_BAR_MAX;
		foreach (PetCollectionBar bar in m_BarList)
		{
			if (petIdx < m_PetCollectsDataList.Count)
			{
				bar.ChangeColor(false);
				bar.ChangeNormal();
				bar.gameObject.SetActive(true);

				PetCollectsElement collectEle = m_PetCollectsDataList[petIdx];
				PetsElement petEle = GlobalResources.instance.petsData.find(collectEle.pet_no);
				// A catalogue entry with no pet definition, or a pet not yet registered, still
				// shows a bar, but as an empty placeholder with a null Element.
				if (null != collectEle && null != petEle  && IsPetOpen(petEle.pet_no))
				{
					bar.Element = petEle;
				}
				else
				{
					bar.Element = null;
					bar.ChangeNoneBar();
				}
			}
			else
			{
				bar.gameObject.SetActive(false);
				bar.Element = null;
			}

			petIdx++;
		}


		// Auto-selects the first filled bar on the page; m_NowSelectBar is set beforehand so
		// ClickTask has a bar to un-highlight. If the page has no registered pet, the previous
		// selection and viewer stay as they were.
		foreach (PetCollectionBar bar in m_BarList)
		{
			if (bar.gameObject.activeSelf && null != bar.Element)
			{
				m_NowSelectBar = bar;
				ClickBar(bar);
				break;
			}
		}

		m_ScrollBarPanel.ScrollReset();
	}
	bool IsPetOpen(int petNo)
	{
		PetCollectionData colData = new PetCollectionData();
		// The out value is discarded; only whether the key exists matters.
		return m_PetOpenCollectDic.TryGetValue(petNo, out colData);
	}
	void ClickBar(PetCollectionBar bar)
	{
		// Placeholder bars are ignored, and so are clicks while a previous selection is still
		// loading.
		if (null == bar.Element || m_IsClick)
		{
			return;
		}
		StartCoroutine(ClickTask(bar));
	}

	bool m_IsClick;
	IEnumerator ClickTask(PetCollectionBar bar)
	{
		m_IsClick = true;

		//選択色の変更
		m_NowSelectBar.ChangeColor(false);
		m_NowSelectBar = bar;
		m_NowSelectBar.ChangeColor(true);

		if (null != m_NowSelectBar.Element)
		{
			// The model loads before the description, and m_IsClick stays set until both finish,
			// which blocks further selection meanwhile.
			yield return m_PetViewer.InitTask(m_NowSelectBar.Element);
			yield return SetDesc(m_NowSelectBar.Element);
		}

		m_IsClick = false;
	}
	IEnumerator SetDesc(PetsElement petEle)
	{
		string descText	= string.Empty;


		// Each nonzero bonus adds one "label:value" line, e.g. add_hp 5 and add_str 2 give two
		// lines; if info is null no bonus lines are added and only the description is shown.
		yield return CommonApi.PetGetStatusEffectStart((info)=>
			{
				if (info != null)
				{
					if (info.Value.add_hp != 0)
					{
						descText	+= string.Format(StringTable.GetStringTable(StringTable.TableData.GROWTH_HP) + ":{0}\n", info.Value.add_hp);
					}

					if (info.Value.add_sp != 0)
					{
						descText	+= string.Format(StringTable.GetStringTable(StringTable.TableData.GROWTH_SP) + ":{0}\n", info.Value.add_sp);
					}

					if (info.Value.add_str != 0)
					{
						descText	+= string.Format(StringTable.GetStringTable(StringTable.TableData.GROWTH_STR) + ":{0}\n", info.Value.add_str);
					}

					if (info.Value.add_vit != 0)
					{
						descText	+= string.Format(StringTable.GetStringTable(StringTable.TableData.GROWTH_VIT) + ":{0}\n", info.Value.add_vit);
					}

					if (info.Value.add_int != 0)
					{
						descText	+= string.Format(StringTable.GetStringTable(StringTable.TableData.GROWTH_INT) + ":{0}\n", info.Value.add_int);
					}

					if (info.Value.add_men != 0)
					{
						descText	+= string.Format(StringTable.GetStringTable(StringTable.TableData.GROWTH_MEN) + ":{0}\n", info.Value.add_men);
					}

					if (info.Value.add_dex != 0)
					{
						descText	+= string.Format(StringTable.GetStringTable(StringTable.TableData.GROWTH_DEX) + ":{0}\n", info.Value.add_dex);
					}
				}
			}, 
			petEle.pet_no,
			1);

		// A blank line separates the bonus lines from the pet's text description.
		descText		+= "\n";
		descText		+= petEle.pet_desc;
		m_PetDesc.DescText	= descText;
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "CloseButton":
				ClickClose();
				break;
			case "HelpBookButton":
				OnClickHelpBook();
				break;
		}
	}

	public override void OnBackKey()
	{
		// Back is ignored while a connecting dialog is open, so the menu cannot close during a
		// server request.
		if (!ConnectingDialogBase.IsExist)
		{
			ClickClose();
		}
	}

	void OnClickHelpBook()
	{
		if (null == helpBookElement)
		{
			return;
		}
		// The menu hides while the help content is open and reappears from the help window's
		// result callback.
		gameObject.SetActive(false);
		HelpContentExec execObj = HelpContentExec.Create((res) =>
		{
			gameObject.SetActive(true);
		}, helpBookElement);
	}

	void ClickClose()
	{
		m_PetViewer.DestroyModel();
		Destroy(gameObject);
		UIManager.MainUIVisible = true;
	}

	void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
				GetFocusObjList().ToArray(),
				UIFocusableComponent.OperationMode.Cursor,
				gameObject);
		m_FocusCom.onCancelKeyAction = () =>
		{
			// Cancel moves the cursor to the close button instead of closing the menu directly.
			m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
		};
	}

	/// <summary>
	/// Order is the cursor order: bars, page controls, close button, then description panel.
	/// </summary>
	List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusObjList = new List<GameObject>();
		foreach (PetCollectionBar bar in m_BarList)
		{
			focusObjList.Add(bar.gameObject);
		}

		focusObjList.AddRange(m_BarPageCtrl.GetFocusObjList());
		focusObjList.Add(m_CloseButtonLabel.transform.parent.gameObject);
		focusObjList.AddRange(m_PetDesc.GetFocusObjList());

		return focusObjList;
	}

}
