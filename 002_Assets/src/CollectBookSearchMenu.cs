/*
 * Search screen for the collection book. Awake fills in the labels and restores the last search
 * word from PlayerPrefs. It enables the search button only when that word is non-empty, then
 * registers the focus targets. Button clicks are routed by object name: back asks the manager to
 * return to the main menu, and search filters the manager's items by name. The search result list,
 * this screen's object and a result title are then handed to the manager.
 */
using System.Collections.Generic;
using UnityEngine;

// ショップコレクションブック検索画面
public class CollectBookSearchMenu : UiPanelControl
{
	/// <summary>
	/// PlayerPrefs key that ClickSearch writes and SetText reads back, so the last search word
	/// persists between visits.
	/// </summary>
	private const string COLLECT_BOOK_SEARCH_WORD_LOG = "CollectBookSearchWordLog";

	// ラベル
	[SerializeField]
	private UILabel m_TitleLabel = null;
	[SerializeField]
	private UILabel m_MsgLabel = null;
	[SerializeField]
	private UILabel m_BackButtonLabel = null;
	[SerializeField]
	private UILabel m_SearchButtonLabel = null;
	[SerializeField]
	private UIInput m_Input = null;
	[SerializeField]
	private UISprite m_SearchButtonSprite = null;

	// マネージャ
	private CollectBookMenuManager m_Mane = null;

	/// <summary>
	/// OnBackKey acts only while this is true; Awake sets it to true and no shown code clears it.
	/// </summary>
	private bool m_IsBackKey = true;

	// フォーカスコンポーネント
	private UIFocusableComponent m_FocusCom = null;

	// 初期化
	protected override void Awake()
	{
		base.Awake();

		// テキストの設定
		SetText();

		// マネージャ取得
		m_Mane = CollectBookMenuManager.Inst;

		SetFocus();

		m_IsBackKey = true;
	}

	// インスタンス生成
	static public CollectBookSearchMenu Create()
	{
		CollectBookSearchMenu menu =
			CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CollectBook/CollectBookSearchMenu").GetComponent<CollectBookSearchMenu>();

		//プレファブ取得
		CommonApiBase.AddDeleteUIObject(menu.gameObject);
		return menu;
	}

	// テキストの設定
	private void SetText()
	{
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);
		m_SearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SEARCH);
		m_MsgLabel.text = StringTable.GetStringTable(StringTable.TableData.COLLECT_BOOK_SEARCH_MSG);
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SEARCH);

		m_Input.label.text = StringTable.GetStringTable(StringTable.TableData.SEARCH_INPUT_HINT);

		string lastInputWord = PlayerPrefs.GetString(COLLECT_BOOK_SEARCH_WORD_LOG, string.Empty);

		// The default empty string means nothing was saved, so the button starts disabled.
		if(lastInputWord != string.Empty)
		{
			// 前回入力したものがあればセット
			m_Input.text = lastInputWord;

			SearchButtonVisible(true);
		}
		else
		{
			SearchButtonVisible(false);
		}
	}

	/* -------------------- クリック関連 -------------------- */

	// UIクリック
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "BackButton": ClickBack(); break;
			case "SearchButton": ClickSearch(); break;
		}
	}

	// バックキー
	public override void OnBackKey()
	{
		if (m_IsBackKey)
			ClickBack();
	}

	// 戻る
	private void ClickBack()
	{
		// Runs the transition as a coroutine on the manager, not on this panel.
		m_Mane.StartCoroutine(m_Mane.ChangeMainMenu());
	}

	// 検索クリック
	private void ClickSearch()
	{
		// Saved before searching, so the word is restored next time even when nothing matches.
		PlayerPrefs.SetString(COLLECT_BOOK_SEARCH_WORD_LOG, m_Input.text);

		// 検索した内容を取得して、リストを作る
		List<CollectBookUI.CollectBookItemInfo> seachList = new List<CollectBookUI.CollectBookItemInfo>();

		// 入力したキーワードから探し出す
		foreach (var typeDic in m_Mane.AssortItemDic.Values)
		{
			foreach (var itemList in typeDic.Values)
			{
				foreach (var itemInfo in itemList)
				{
					// Items that have no entry in the item data are skipped.
					ItemElement element = GlobalResources.instance.itemData.find(itemInfo.itemNo);
					if (element != null)
					{
						// string.Contains matches every name for an empty query; the button is
						// disabled for empty text at load and on submit.
						if (element.jpName.Contains(m_Input.text))
						{
							// In paper mode an item with analysisVal 99 is left out and one with
							// 100 is kept; outside paper mode every name match is kept.
							if (m_Mane.IsUsePaperMode)
							{
								// 印刷物の場合は100%完全解析しなければ対象からはずす
								if(100 <= itemInfo.analysisVal)
								{
									seachList.Add(itemInfo);
								}
							}
							else
							{
								seachList.Add(itemInfo);
							}
						}
					}
				}
			}
		}

		// 見つかったキーワードから画面移動させる(今の要素は破棄させる)
		string leftTitle = StringTable.GetStringTable(StringTable.TableData.SEARCH_RESULT) + "「" + m_Input.text + "」";
		// The title is the search-result text followed by the query in 「」 brackets.
		m_Mane.ChangeRegistListMenu(seachList, this.gameObject,leftTitle);
	}

	// 入力確定時
	private void OnSubmit()
	{
		if(m_Input.text != string.Empty)
		{
			// 中身に何か打っていれば検索キー表示
			SearchButtonVisible(true);
		}
		else
		{
			// 値入ってなかったら非表示
			SearchButtonVisible(false);
		}
	}

	// 検索ボタンの表示切り替え
	private void SearchButtonVisible(bool isVisible)
	{
		// 表示切替！！
		if (isVisible)
		{
			// ボタンを押せる状態に
			m_SearchButtonLabel.color = Color.white;
			m_SearchButtonSprite.color = Color.white;
			// The collider sits on the label's parent, the button object itself, so disabling it
			// stops clicks while the grey colour shows the state.
			m_SearchButtonLabel.transform.parent.GetComponent<Collider>().enabled = true;
		}
		else
		{
			// ボタンを押せない状態に
			m_SearchButtonLabel.color = Color.gray;
			m_SearchButtonSprite.color = Color.gray;
			m_SearchButtonLabel.transform.parent.GetComponent<Collider>().enabled = false;
		}
	}

	// フォーカスの設定
	private void SetFocus()
	{
		// Cursor focus moves over the list in the order input, search button, back button.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),UIFocusableComponent.OperationMode.Cursor, gameObject);
	}

	// フォーカス対象物を取得
	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> retList = new List<GameObject>();

		retList.Add(m_Input.gameObject);
		retList.Add(m_SearchButtonLabel.transform.parent.gameObject);

		retList.Add(m_BackButtonLabel.transform.parent.gameObject);

		return retList;
	}
}
