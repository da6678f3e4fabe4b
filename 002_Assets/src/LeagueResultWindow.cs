/*
 * Shows one character's league standing and rank-match records in a modal window. Create
 * instantiates the prefab and stores the close callback, character number and name. Awake fills
 * the fixed captions and puts cursor focus on the close button, and Start launches InitInfo.
 * InitInfo hides the window behind a connect dialog, fetches league status and then league results
 * for that character, fills the labels and reveals the window. m_isBackKey stays false while
 * loading, so the back key cannot close a half-filled window, and closing always runs the stored
 * callback before destroying the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeagueResultWindow : UiPanelControl
{
	[SerializeField]
	private UILabel		m_nameTitleLabel;
	[SerializeField]
	private UILabel		m_resultTitleLabel;

	[SerializeField]
	private UILabel		m_leagueStatusRankTitleLabel;
	[SerializeField]
	private UILabel		m_leagueStatusRankNoneLabel;
	[SerializeField]
	private UILabel		m_leagueStatusPointTitleLabel;
	[SerializeField]
	private UILabel		m_leagueStatusPointLabel;

	[SerializeField]
	private UILabel		m_rankMatchTitleLabel;
	[SerializeField]
	private UILabel		m_rankMatchTotalResultTitleLabel;
	[SerializeField]
	private UILabel		m_rankMatchTotalResultLabel;
	[SerializeField]
	private UILabel		m_rankMatchWeekResultTitleLabel;
	[SerializeField]
	private UILabel		m_rankMatchWeekResultLabel;
	
	[SerializeField]
	private UILabel		m_closeButtonLabel;

	[SerializeField]
	private UISprite	m_leagueStatusRankIconSprite;

	/// <summary>
	/// Invoked from CloseWindow just before the window object is destroyed, whether the close came
	/// from the button or the back key.
	/// </summary>
	private System.Action			result			= null;
	private int						m_character_no	= 0;		// 検査対象のキャラクタNo
	private string					m_name			= string.Empty;
	private bool					m_isBackKey		= false;

	/// <summary>
	/// The fields are assigned after the prefab is instantiated; InitInfo, begun from Start, is
	/// what reads them.
	/// </summary>
	public static LeagueResultWindow Create(System.Action result, int character_no, string name)
	{
		LeagueResultWindow instance	= CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/League/LeagueResultWindow").GetComponent<LeagueResultWindow>();
		instance.result				= result;
		instance.m_character_no		= character_no;
		instance.m_name				= name;
		return instance;
	}

	protected override void Awake()
	{
		base.Awake();

		m_nameTitleLabel.text			= string.Empty;
		m_resultTitleLabel.text			= StringTable.GetStringTable(StringTable.TableData.League5074);
		m_leagueStatusRankTitleLabel.text	= StringTable.GetStringTable(StringTable.TableData.League5058);
		m_leagueStatusPointTitleLabel.text	= StringTable.GetStringTable(StringTable.TableData.League5079);
		m_leagueStatusPointLabel.text		= string.Empty;
		m_rankMatchTitleLabel.text		= StringTable.GetStringTable(StringTable.TableData.League5024);
		m_rankMatchTotalResultTitleLabel.text	= StringTable.GetStringTable(StringTable.TableData.League5029);
		m_rankMatchWeekResultTitleLabel.text	= StringTable.GetStringTable(StringTable.TableData.League5032);
		m_closeButtonLabel.text			= StringTable.GetStringTable(StringTable.TableData.SYS_COMMON_CLOSE);

		m_leagueStatusRankNoneLabel.enabled	= false;

		SetFocus();
	}

	private void Start()
	{
		// This goes through CommonUtilBase rather than this component's own StartCoroutine,
		// because InitInfo deactivates this GameObject, and in Unity that halts coroutines owned
		// by its components.
		CommonUtilBase.StartCoroutine(InitInfo());
	}

	private System.Collections.IEnumerator	InitInfo()
	{
		m_isBackKey	= false;
		gameObject.SetActive(false);

		// ローディング.
		CommonUtilBase.CreateConnectDialog();

		// These are the values used if the status callback never sets them; a rank of 1 would draw
		// the lowest-rank icon.
		int rankPoint			= 0;
		int rank				= 1;

		// The two requests run one after the other, and each yield resumes only when its request
		// coroutine ends, so both responses are in hand before any label is written.
		yield return CommonApi.LeagueStatusGetStart((LeagueStatusGetResponse res) =>
		{
			rankPoint	= res.rank_point;
			rank		= res.rank;
		}, m_character_no);
		LeagueResultGetResponse	resultRes	= null;
		yield return CommonApi.LeagueResultGetStart((LeagueResultGetResponse response) =>
		{
			resultRes		= response;
		}, m_character_no);

		// 【キャラクタ名】.
		m_nameTitleLabel.text		= m_name;

		// ランク.
		m_leagueStatusPointLabel.text	= string.Format(StringTable.GetStringTable(StringTable.TableData.League5026), rankPoint);
		// Rank 0 is treated as unranked: the icon is hidden and the none label shown, since
		// SetRankSprite would otherwise draw the lowest-rank sprite for 0.
		if (rank == 0)
		{
			m_leagueStatusRankIconSprite.enabled	= false;
			m_leagueStatusRankNoneLabel.enabled	= true;
		}
		else
		{
			m_leagueStatusRankIconSprite.enabled	= true;
			LeagueUtil.SetRankSprite(m_leagueStatusRankIconSprite, rank);
			m_leagueStatusRankNoneLabel.enabled	= false;
		}

		// トータル戦績.
		float win		= resultRes.rankMatchTotalWin;
		// Counts are held as floats so the ratio is not integer division. For example, 3 wins, 1
		// loss and 0 draws give 0.75, shown as " (75%)"; the int cast truncates, so 2 wins out of
		// 3 shows 66%.
		float lose		= resultRes.rankMatchTotalLose;
		float draw		= resultRes.rankMatchTotalDraw;
		float winRate		= 0.0f;
		// With no games at all the rate stays 0 rather than dividing by zero.
		if (win + lose + draw > 0)
		{
			winRate		= win / (win + lose + draw);
		}

		m_rankMatchTotalResultLabel.text	=  string.Empty;
		m_rankMatchTotalResultLabel.text	+= string.Format(StringTable.GetStringTable(StringTable.TableData.League5031), win, lose, draw);
		m_rankMatchTotalResultLabel.text	+= string.Format(" ({0}%)", (int)(winRate * 100));

		// 今週の戦績.
		win		= resultRes.rankMatchSeasonWin;
		// Same computation again, using the season counters, for the weekly label.
		lose		= resultRes.rankMatchSeasonLose;
		draw		= resultRes.rankMatchSeasonDraw;
		winRate		= 0.0f;
		if (win + lose + draw > 0)
		{
			winRate		= win / (win + lose + draw);
		}

		m_rankMatchWeekResultLabel.text	=  string.Empty;
		m_rankMatchWeekResultLabel.text	+= string.Format(StringTable.GetStringTable(StringTable.TableData.League5031), win, lose, draw);
		m_rankMatchWeekResultLabel.text	+= string.Format(" ({0}%)", (int)(winRate * 100));

		// ロード終了.
		CommonUtilBase.DeleteConnectDialog();
		gameObject.SetActive(true);
		// The back key is enabled only here, once every label is filled and the window is visible.
		m_isBackKey	= true;
	}
	/// <summary>
	/// Treats rank as 1-based into the array, so rank 3 reads index 2. It returns -1 for a
	/// non-positive rank, a null array or a rank past the end, for example rank 3 with a
	/// two-element array.
	/// </summary>
	private int	GetMatchRankCount(int[] freeDeathMatchMatchRankS, int rank)
	{
		return (rank > 0) && (freeDeathMatchMatchRankS != null) && (freeDeathMatchMatchRankS.Length >= rank) ? freeDeathMatchMatchRankS[rank - 1] : -1;
	}

	//クリック.
	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
		case "CloseButton":
			this.CloseWindow();
			break;
		}
	}

	private void CloseWindow()
	{
		// Runs the caller's callback first, then destroys the whole window object.
		result();
		Destroy(this.gameObject);
	}

	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			CloseWindow();
		}
	}

	private void SetFocus()
	{
		UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}

	private GameObject[] GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();

		// The focus target is the button object that owns the label, not the label itself.
		list.Add(m_closeButtonLabel.transform.parent.gameObject);

		return list.ToArray();
	}
}
