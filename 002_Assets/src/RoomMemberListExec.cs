/*
 * Lists online characters so the player can open their profiles, with sorting and paging. Awake
 * pre-builds a fixed pool of bars and wires the page and click callbacks. Start sets up the sort
 * pulldown and focus, then runs InfoUpdate to fetch, filter, sort and page the list. UpdateBar
 * maps the current page onto the bar pool. Clicking a bar hides this window and opens a profile
 * built from friend data when the player matches a friend, otherwise from the online data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// フレンド検索／オンラインキャラ一覧
/// </summary>
public class RoomMemberListExec : UiPanelControl
{
	/// <summary>最大バー数</summary>
	const int MAX_BAR_COUNT		= 10;

	[SerializeField]
	private	UILabel					m_TitleLabel			= null;		// タイトルラベル
	[SerializeField]
	private	UILabel					m_BackButtonLabel		= null;		// もどるボタン
	[SerializeField]
	private	UILabel					m_SortTextLabel			= null;		// 並び替えラベル
	[SerializeField]
	private	UILabel					m_MessageLabel			= null;		// メッセージラベル
	[SerializeField]
	private	PullDownListButton		m_PullDownButton		= null;		// リストボタン
	[SerializeField]
	private ScrollBarPanel_lambda	m_ScrollBarPanel		= null;		// バーの親
	[SerializeField]
	private BarPageControl			m_BarPageCtrl			= null;		// ページ管理
	private	List<NearCharacterInfoResponse.NearCharacterInfo>	m_OpcList				= null;		// オンラインキャラ情報
	private	List<FriendSearchBar>		m_BarList				= null;		// バー制御
	private	GameObject					m_BarPrefab				= null;		// バープレハブ

	private FriendAddressBar	m_SelectBar			= null;		// 選択中のバー
	private Category			m_SelectCategory	= Category.Name;
	private	int					m_NowSelectNo		= 0;
	private List<FriendInfo>	m_FriendInfos		= null;		// フレンド情報
	private CompactDictionary<Category, string> m_CatNameDic;
	private UIFocusableComponent m_FocusCom;
	private System.Action<GameConstants.WindowResult> m_Result;

	// カテゴリ
	enum Category
	{
		Name,		// 名前
		Descend,	// レベル
		Ascend,		// レベル
		Job,		// 職業
	};

	// 生成
	public static RoomMemberListExec Create( System.Action<GameConstants.WindowResult> result, FriendInfo[] infos ) 
	{
		GameObject obj = CommonApiBase.CreateUi( "UI Root (2D)", "ui/PvController/MemberListWindow" );

		// コンポーネント
		RoomMemberListExec script = obj.GetComponent<RoomMemberListExec>();
		// Init copies infos into a new list, so a null array throws here.
		script.Init(result, infos);
		return script;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Init( System.Action<GameConstants.WindowResult> result, FriendInfo[] infos )
	{
		m_Result = result;
		m_FriendInfos = new List<FriendInfo>( infos );
	}

	protected override void Awake() 
	{
		base.Awake();

		m_BarList = new List<FriendSearchBar>();
		m_OpcList = new List<NearCharacterInfoResponse.NearCharacterInfo>();
		m_BarPrefab				= (GameObject)Resources.Load("ui/FriendWindow/FriendSearchBar");
		m_TitleLabel.text		= StringTable.GetStringTable(StringTable.TableData.ROOMMEMBERLIST_TITLE);
		m_MessageLabel.text		= StringTable.GetStringTable(StringTable.TableData.ROOMMEMBERLIST_MESSAGE_1);
		m_SortTextLabel.text	= StringTable.GetStringTable(StringTable.TableData.SORT_SORT);
		m_BackButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);

		// Lets the pulldown callback turn a selected label back into a Category.
		m_CatNameDic = new CompactDictionary<Category, string>();
		m_CatNameDic.Add(Category.Name, StringTable.GetStringTable(StringTable.TableData.SORT_NAME));
		m_CatNameDic.Add(Category.Ascend, StringTable.GetStringTable(StringTable.TableData.SORT_LEVEL_DESCEND));
		m_CatNameDic.Add(Category.Descend, StringTable.GetStringTable(StringTable.TableData.SORT_LEVEL_ASCEND));
		m_CatNameDic.Add(Category.Job, StringTable.GetStringTable(StringTable.TableData.SORT_JOB));

		// バーの生成
		CreateBar();
		// The page number passed in is ignored because UpdateBar reads NowPage itself.
		m_BarPageCtrl.UpdateFunc = (int page) =>
		{
			UpdateBar();
		};
		m_ScrollBarPanel.BarClickFunc = (GameObject bar) =>
		{
			ClickBar(bar);
		};
	}


	private IEnumerator Start()
	{
		List<string> catNameList = new List<string>();
		catNameList.Add(StringTable.GetStringTable(StringTable.TableData.SORT_NAME));
		catNameList.Add(StringTable.GetStringTable(StringTable.TableData.SORT_LEVEL_DESCEND));
		catNameList.Add(StringTable.GetStringTable(StringTable.TableData.SORT_LEVEL_ASCEND));
		catNameList.Add(StringTable.GetStringTable(StringTable.TableData.SORT_JOB));
		// The label is matched against m_CatNameDic; the last matching entry wins, and an
		// unmatched label falls back to sorting by name.
		m_PullDownButton.Init(catNameList, (string name) => 
		{
			Category c = Category.Name;
			foreach(var kvp in m_CatNameDic.GetEnumerable())
			{
				if(kvp.Value == name)
				{
					c = kvp.Key;
				}
			}
			SortExec(c);
		});

		SetFocus();

		// ネットワーク情報更新
		yield return InfoUpdate();
	}


	/// <summary>
	/// 情報更新
	/// </summary>
	public IEnumerator InfoUpdate()
	{
		// The connect dialog stays up until the fetched list has been filtered, paged and drawn.
		CommonUtilBase.CreateConnectDialog();
		// リストクリア
		m_OpcList.Clear();

		yield return CommonApi.NearCharacterListStart((NearCharacterInfoResponse.NearCharacterInfo[] info) =>
		{
			// Names starting with "GM" in half-width or full-width letters are dropped, as are
			// blacklisted player numbers, before paging is calculated.
			foreach (NearCharacterInfoResponse.NearCharacterInfo data in info)
			{
				// GM(ＧＭ)という名前の人を弾く
				if (data.name.StartsWith("GM") || data.name.StartsWith("ＧＭ"))
				{
					continue;
				}

				// ブラックリストならスキップ
				if (BlackListManager.Contains(data.player_no))
				{
					continue;
				}

				m_OpcList.Add(data);
			}
		});

		// The page count is computed from the filtered list, for example 14 entries at 10 per
		// page.
		m_BarPageCtrl.CalcMaxPage(m_OpcList.Count,MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;
		SortExec(Category.Name);
		UpdateBar();

		CommonUtilBase.DeleteConnectDialog();
	}


	/// <summary>
	/// バーの生成
	/// </summary>
	private void CreateBar()
	{
		// Exactly MAX_BAR_COUNT bars are made once and reused for every page. Each bar gets a drag
		// component tied to the scroll panel so dragging a bar scrolls the list. Bars start
		// hidden.
		for(int i = 0; i < MAX_BAR_COUNT; i++)
		{
			FriendSearchBar bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<FriendSearchBar>();
			UIDragPanelContents drag = bar.gameObject.AddComponent<UIDragPanelContents>();
			drag.draggablePanel = m_ScrollBarPanel.draggablePanel;
			m_ScrollBarPanel.AddBar(bar.gameObject);
			bar.gameObject.SetActive(false);
			m_BarList.Add(bar);
		}
		m_ScrollBarPanel.BarRoot.Reposition();
	}


	/// <summary>
	/// バーの更新
	/// </summary>
	private void UpdateBar()
	{
		// Page 2 gives iStart 10; with 14 entries, bars 0 to 3 show entries 10 to 13 and bars 4 to
		// 9 are hidden.
		int iStart = (m_BarPageCtrl.NowPage-1) * MAX_BAR_COUNT;

		for(int i = 0; i < MAX_BAR_COUNT; i++)
		{
			int j = iStart + i;
			if( j < m_OpcList.Count)
			{
				m_BarList[i].gameObject.SetActive(true);

				m_BarList[i].CharInfo = m_OpcList[j];
			}
			else
			{
				m_BarList[i].gameObject.SetActive(false);
			}
		}

		m_ScrollBarPanel.ScrollReset();
	}

	private void ClickBar(GameObject obj)
	{
		if (!obj)
		{
			return;
		}

		FriendSearchBar bar = obj.GetComponent<FriendSearchBar>();
		if (!bar)
		{
			return;
		}

		// Back re-shows this window; any other result clears FriendManager and destroys this
		// window without calling m_Result.
		System.Action<FriendManager.Result> result = (res) =>
		{
			if (res == FriendManager.Result.Back)
			{
				gameObject.SetActive(true);
			}
			else
			{
				FriendManager.m_inst.AllDelete();
				Destroy(gameObject);
			}
		};

		// A friend whose inCharaNo equals the bar's player_no, with a positive value, selects the
		// friend-data profile.
		FriendInfo info = m_FriendInfos.Find((i) => { return bar.CharInfo.player_no == i.inCharaNo;  });
		if (info.inCharaNo > 0)
		{
			// フレンドなら
			FriendProfileExec.Create(result, info);
		}
		else
		{
			// オンラインデータを設定しプロフィールを作る
			FriendProfileExec.Create(result, bar.CharInfo);
		}
		base.gameObject.SetActive(false);
	}


	/// <summary>
	/// ソート
	/// </summary>
	private void SortExec( Category cat )
	{
		m_SelectCategory = cat;

		switch (m_SelectCategory)
		{
		case Category.Name:
			// Level sorts use subtraction: with levels 30 and 12, Descend returns 12 - 30 = -18,
			// so level 30 comes first.
			m_OpcList.Sort((a, b) => { return string.CompareOrdinal(a.name, b.name); });
			break;
		case Category.Descend:
			m_OpcList.Sort((a, b) => { return b.level - a.level; });
			break;
		case Category.Ascend:
			m_OpcList.Sort((a, b) => { return a.level - b.level; });
			break;
		case Category.Job:
			m_OpcList.Sort((a, b) => { return a.job_no - b.job_no; });
			break;
		}

		// Every sort returns to page 1 and redraws.
		m_BarPageCtrl.NowPage = 1;
		UpdateBar();
    }

    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    IEnumerator OnClickTask(GameObject component)
    {

        // Only the object named "BackButton" is handled; clicks on other objects do nothing here.
        switch (component.name)
        {
            case "BackButton":
                m_Result(GameConstants.WindowResult.Back);
                Destroy(gameObject);
                break;

        }

        yield break;
    }

	public override void OnBackKey()
	{
		m_Result(GameConstants.WindowResult.Back);
		GameObject.Destroy(gameObject);
	}

	private void SetFocus() {
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject
		);
		AddFocusEle();
		// Cancel moves the cursor to the back button, the label's parent object, instead of
		// closing the window.
		m_FocusCom.onCancelKeyAction = () =>
		{
			m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject, false);
		};
	}

	private List<GameObject> GetFocusObjList() {
		List<GameObject> objList = new List<GameObject>();
		objList.AddRange(m_PullDownButton.GetFocusObjList());
		foreach(FriendSearchBar bar in m_BarList) {
			objList.Add(bar.gameObject);
		}
		objList.AddRange(m_BarPageCtrl.GetFocusObjList());
		objList.Add(m_BackButtonLabel.transform.parent.gameObject);
		return objList;
	}

	public void AddFocusEle() {
		// Left and right run along the bars: the first bar's left goes to the pulldown button and
		// the last bar's right goes to the page-left arrow.
		m_FocusCom.disableDefaultLRMove = true;
		for(int i = 0; i < m_BarList.Count; ++i) {
			GameObject left = i > 0?
				m_BarList[i - 1].gameObject : m_PullDownButton.ButtonObj;
			GameObject right = i < m_BarList.Count - 1?
				m_BarList[i + 1].gameObject : m_BarPageCtrl.LeftArrowObject;
			m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
				m_BarList[i].gameObject, left, right, null, null
			));
		}
		// Each page control links first to m_BarList[9] and then to the back button, with the
		// other two page controls as its remaining links; index 9 relies on the ten bars CreateBar
		// makes.
		m_FocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem(
				m_BarPageCtrl.LeftArrowObject, m_BarList[9].gameObject,
				m_BackButtonLabel.transform.parent.gameObject, m_BarPageCtrl.PageInputObject,
				m_BarPageCtrl.RightArrowObject
			)
		);
		m_FocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem(
				m_BarPageCtrl.PageInputObject, m_BarList[9].gameObject,
				m_BackButtonLabel.transform.parent.gameObject, m_BarPageCtrl.RightArrowObject,
				m_BarPageCtrl.LeftArrowObject
			)
		);
		m_FocusCom.AddItemLinkElem(
			new UIFocusableItemLinkElem(
				m_BarPageCtrl.RightArrowObject, m_BarList[9].gameObject,
				m_BackButtonLabel.transform.parent.gameObject, m_BarPageCtrl.LeftArrowObject,
				m_BarPageCtrl.PageInputObject
			)
		);
	}
}
