/*
 * Shows the skill list for a job and keeps a linked detail window in step with the selected bar.
 * On start it fetches the character status from the server to learn the current job. When that job
 * is rank 2 or higher, it also collects master skills from stored jobs. It then fills a scrolling
 * list of skill bars. Bars are pooled: each refresh reuses existing bars by index, creates new
 * ones when the pool runs out and hides the leftovers. The job button steps the displayed job back
 * through former jobs and a master category. Closing reports through the callback and destroys
 * both windows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillMenuWindow : UiPanelControl 
{
	[SerializeField] private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField] private UILabel m_TitleLabel;

	[SerializeField] private UILabel m_CloseButtonLabel;

	[SerializeField] private UILabel m_SaveLoadButtonLabel;

	[SerializeField] private UILabel m_JexpPointLabel;

	[SerializeField] private UILabel m_JobTitleLabel;

	[SerializeField] private UILabel m_JobButtonLabel;

	[SerializeField] private UISlicedSprite m_JobButtonBack;
	[SerializeField] private UISlicedSprite m_ArrowSprite;

	[SerializeField] private GameObject m_JobButtonObj;

	[SerializeField] private UIViewport m_effectCameraVP;

	[SerializeField] private UILabel m_JexpTextLabel;

	// ヘルプ情報ボタンＧＯ
	[SerializeField] private GameObject m_helpBookButton;

	/// <summary>
	/// Pool of bars in display order; after InfoUpdate, indices below the filled count are active
	/// and the rest are hidden.
	/// </summary>
	List<SkillItemBar> m_BarList;
	GameObject m_BarPrefab;
	/// <summary>
	/// Null means nothing is selected yet, so BarUpdate and CreateBar will select the next bar they
	/// fill.
	/// </summary>
	SkillItemElement m_SelectSkill;
	/// <summary>
	/// Master skill item numbers from stored jobs other than the base job, filled once in Start and
	/// shown when the master category is displayed.
	/// </summary>
	List<int> m_MasterSkillsId;
	SkillItemData m_SkillItemData;
	SkillItemBar m_SelectSkillBar;
	SkillDetailWindow m_SkillDetailWindow;
	System.Action<GameConstants.WindowResult> m_Result;
	private	UIFocusableComponent	m_FocusCom		= null;
	// ヘルプブックエレメント
	private HelpBookElement helpBookElement;
	/// <summary>
	/// Job experience from the latest status response, passed to every bar when it shows next-level
	/// info.
	/// </summary>
	int jobExp;

	readonly int NOVICE_JOB_ID = 1;
	/// <summary>
	/// m_BaseJobNo is the job reported by the server; m_JobNo is the job currently displayed, where
	/// 0 or below means the master category.
	/// </summary>
	int m_BaseJobNo = 1;
	int m_JobNo = 1;

	public bool IsJobNovice { get { return m_JobNo == NOVICE_JOB_ID; } }
	/// <summary>
	/// True for the -1 that JobSkillChange sets when it moves from novice into the master category.
	/// </summary>
	public bool IsMastarCategory { get { return m_JobNo <= 0; } }

	/// <summary>
	/// Instantiates the window prefab under the 2D UI root and stores the callback that
	/// ClickCloseButton invokes.
	/// </summary>
	public static SkillMenuWindow Create( System.Action<GameConstants.WindowResult> result )
	{
		var obj = CommonApiBase.CreateUi ("UI Root (2D)", "ui/SkillWindow/SkillMenuWindow" );
		var ui = obj.GetComponent<SkillMenuWindow>();
		ui.m_Result = result ;
		return ui;
	}

	/// <summary>
	/// When the focus component reports cursor movement, the focused bar becomes the selection with
	/// the same steps as ClickBar, so the detail window follows the cursor.
	/// </summary>
	protected override	void LateUpdate()
	{
		base.LateUpdate ();
		if( m_FocusCom == null ) {
			return;
		}
		if( ! m_FocusCom.CurAxis ) {
			return ;
		}
		foreach (var bar in m_BarList) {
			if(m_FocusCom.selectedObject != bar.gameObject) {
				continue;
			}
			if (m_SelectSkillBar != null)
				m_SelectSkillBar.ChangeColor(false);
			bar.ChangeColor (true);
			m_SelectSkillBar = bar;
			m_SelectSkill = bar.Element;
			m_SkillDetailWindow.InfoUpdate (m_SelectSkill, bar.IsMaster);
			break;
		}
	}
	/// <summary>
	/// Order matters here: m_BarList must exist before SetFocus, which iterates it. The detail
	/// window must exist before any bar is filled, since ClickBar updates it.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake();

		m_BarList = new List<SkillItemBar> ();
		m_BarPrefab = (GameObject)Resources.Load ("ui/SkillWindow/SkillBar");
		m_MasterSkillsId = new List<int> ();

		m_TitleLabel.text = StringTable.GetStringTable (StringTable.TableData.SkillMenuTitle);
		m_CloseButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.SkillMenuCloseButtonLabel);
		m_SaveLoadButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.SkillMenShortcutSaveLoad);
		m_JexpTextLabel.text = StringTable.GetStringTable (StringTable.TableData.SkillMenuJexp);

		//非習得のスキル
		m_JobButtonLabel.text = string.Empty;
		m_JobTitleLabel.text = StringTable.GetStringTable (StringTable.TableData.SkillMenuJobSkillTitle);

		m_SkillItemData = GlobalResources.instance.skillItemData;
		
		//カメラサイズ調整
		CameraSetting();

		m_SkillDetailWindow = SkillDetailWindow.Create(this);

		m_ScrollBarPanel.BarClickFunc = (GameObject bar) => 
		{
			ClickBar(bar);
		};

		RegistSkillBoostEvent();

		jobExp = 0;

		// ヘルプページ情報取得
		var helpdata = GlobalResources.instance.contentInviteData.Find( UiWindowNameEnum.SkillMenuWindow );
		// The help button stays visible only when the invite entry exists, is enabled and its help
		// book id resolves to an element.
		if( helpdata != null ) {
			if( helpdata.Value.isEnable ) {
				helpBookElement = GlobalResources.instance.helpBookData.find( helpdata.Value.help_book_id );
			}
		}
		if( helpBookElement == null ) {
			m_helpBookButton.SetActive( false );
		}

		// フォーカス初期化
		SetFocus();
	}

	/// <summary>
	/// Runs under a connect dialog. GetStatus sets both the displayed and base job, the master list
	/// is gathered, learned skills are refreshed, and only then is the list built.
	/// </summary>
	IEnumerator Start()
	{
		CommonUtilBase.CreateConnectDialog ();
		//ステータスから表示生成(職業initの中でジョブナンバーUP）
		yield return GetStatus (job_no => 
		{
			m_JobNo = job_no;
			SkillWindowManager.m_inst.NumJobNo = m_JobNo;

			m_BaseJobNo = job_no;
		});

		// jobrank で、テーブルからskillitemnoを取って、マスターしかないスキルから生成という風に。
		// ランク２以上で表示
		var jobInfo = GlobalResources.instance.featuresData.FindByJobID(m_BaseJobNo);
		if (jobInfo.jobRank >= 2) {
			//現在の転生回数時の職業をサーバから取る
			yield return CommonApi.GetJobStrageList(res => {
				//マスタースキルの一覧
				foreach (var data in res) {
					// Jobs with no master skill (0) and the current base job are skipped, so the
					// master category lists only other jobs' skills.
					if (data.master_skillitem_no > 0 && m_BaseJobNo != data.job_no) {
						m_MasterSkillsId.Add (data.master_skillitem_no);
					}
				}
			});
		}

		yield return SkillWindowManager.m_inst.LearnSkillUpdate ();

		InfoUpdate ();

		//先頭に戻す
		m_ScrollBarPanel.ScrollReset ();

		CommonUtilBase.DeleteConnectDialog ();
	}

	/// <summary>
	/// Rebuilds the list through Init whenever the manager reports that a skill was learned.
	/// </summary>
	void Update()
	{
		//スキル習得した時だけ更新
		if(SkillWindowManager.m_inst.IsRefreshSkillUpdate)
		{
			StartCoroutine(Init ());
		}
	}

	void OnDestroy()
	{
		TermRegistSkillBoostEvent();
	}

	//初期化
	public IEnumerator Init()
	{
		CommonUtilBase.CreateConnectDialog ();

		yield return GetStatus (job_no => 
		{

		});

		yield return SkillWindowManager.m_inst.LearnSkillUpdate ();

		//ブーストリストを取りなおす
		yield return PlayerController.inst.LoadSkillBoostList();

		InfoUpdate ();

		CommonUtilBase.DeleteConnectDialog ();
	}
	
	/// <summary>
	/// Uses the current UI camera, falling back to the Camera child of the UI root. fullSize
	/// divides orthographic size by viewport height, e.g. 1 / 0.5 = 2.
	/// </summary>
	private void CameraSetting()
	{
		//カメラ
		Camera cam = UICamera.currentCamera;
		//UICameraから取得
		if (cam == null) {
			GameObject goUIRoot = GameObject.Find ("UI Root (2D)");
			if (goUIRoot != null) {
				Transform camera = goUIRoot.transform.Find ("Camera");
				if (camera != null) {
					cam = camera.gameObject.GetComponent<Camera> ();
				}
			}
		}
		m_effectCameraVP.sourceCamera = cam;
		m_effectCameraVP.fullSize = cam.orthographicSize / cam.rect.height;
	}

	/// <summary>
	/// l_count is the next pool slot, advanced by every CheckCreateBar call; the final count
	/// decides which bars stay visible.
	/// </summary>
	public void InfoUpdate()
	{
		CommonUtilBase.CreateConnectDialog ();

		int l_count = 0;
		var nodeList = GlobalResources.instance.skillTreeNodeList;
		// Novice (1) and master (0 or below) cannot both hold, so a novice also falls into one of
		// the later branches.
		if (IsJobNovice) {
			var defaultSkillList = m_SkillItemData.FindDefaultSkill ();
			//スキルの順番でソートする
			defaultSkillList.Sort ((a, b) => {
				// Ascending by skill item number, e.g. 30, 10, 20 becomes 10, 20, 30.
				return a.skill_item_no - b.skill_item_no;
			});

			//スキルをバーに登録
			foreach (var ele in defaultSkillList) 
			{
				CheckCreateBar (ref l_count, ele);
			}
		}
		if (IsMastarCategory) {
			//マスタースキル（　あらかじめ取ったスキルを登録）
			foreach (var masterId in m_MasterSkillsId) {
				var skillItem = m_SkillItemData.find (masterId);
				if (skillItem != null) {
					CheckCreateBar (ref l_count, skillItem, true);
				}
			}
		} else if (ShortCutManager.m_inst.DebugSkillFlag == false) {
			//スキル習得済スキル
			foreach (var jobdata in nodeList) {
				if (jobdata == null)
					continue;
				if (m_JobNo != jobdata.jobNo)
					continue;
				if (jobdata.skillItem == null)
					continue;
				SkillItemElement ele = jobdata.skillItem;
				// A node is hidden when it needs a precondition that is not met, a quest that is
				// not cleared, or more reincarnations than the player has.
				if ((ele.condition_display == 1) &&
				    (!SkillWindowManager.m_inst.IsPreconditionSkill (ele.precondition_skill_item_no))) {
					continue;
				}
				if ((ele.clear_quest_no != 0) &&
					(!SkillWindowManager.m_inst.IsClearQuest(ele.clear_quest_no))) {
					continue;
				}
				if (PlayerController.inst.playerStatus.reincarnationCount < ele.limit_reincarnation_count_min)
				{
					continue;
				}
				if (SkillWindowManager.m_inst.GetIsLearn (ele.skill_item_no)) {
					// Learned skills show the highest learned level; unlearned ones are shown with
					// isTreeLearn false.
					CheckCreateBar (ref l_count, SkillWindowManager.m_inst.GetLernMaxLevelSkill(ele));	// マスターしたさで、一番いいレベルのスキルを引っ張る
				} else {
					CheckCreateBar (ref l_count, ele, false, false);
				}
			}
		} else {
			// ツリー習得済スキルはスキルアイテムを表示させる。
			var sekiItems = new List<ReincarnationBonusSkillElement>();
			// Debug mode lists every skill the manager returns for each node. Any linked
			// reincarnation bonus skills are appended after all node skills.
			foreach(var skillnode in nodeList) {
				if (skillnode == null) {
					continue;
				}
				if (m_JobNo != skillnode.jobNo) {
					continue;
				}
				if (skillnode.skillItem == null) {
					continue;
				}
				List<SkillItemElement> ele_list = SkillWindowManager.m_inst.GetSkillTreeNodeSkill( skillnode.skillItem.skill_item_no );
				foreach(SkillItemElement ele in ele_list ) {
					CheckCreateBar (ref l_count, ele);
					var sekiItem = GlobalResources.instance.reincarnationBonusSkillData.find(ele.skill_item_no);
					if(sekiItem != null) {
						sekiItems.Add(sekiItem);
					}
				}
			}
			// 現在のツリーにある関連付け済みのスキルアイテムも表示させる。
			foreach(var sekiItem in sekiItems) {
				SkillItemElement ele = GlobalResources.instance.skillItemData.find(sekiItem.bonus_skillitem_no);
				if(ele != null) {
					CheckCreateBar(ref l_count, ele);
				}
			}

		}

		// Novices also get the skills granted by reincarnation bonuses and by equipped slots, in
		// array order; unknown ids are skipped.
		if (IsJobNovice) {
			//転生ボーナスでスキルアイテムをゲット
			int[] skillIds = SkillWindowManager.m_inst.LearnSkillsFromReinBonus;
			if (skillIds != null && skillIds.Length > 0) {
				for (int i = 0; i < skillIds.Length; i++) {
					SkillItemElement ele = GlobalResources.instance.skillItemData.find (skillIds [i]);
					if (ele != null) {
						CheckCreateBar (ref l_count, ele);
					}
				}
			}

			// レリック装備で増えたスキルアイテムを追加する
			int[] skillIds2 = SkillWindowManager.m_inst.LearnSkillsFromSlot;
			if (skillIds2 != null && skillIds2.Length > 0) {
				for (int i = 0; i < skillIds2.Length; i++) {
					SkillItemElement ele = GlobalResources.instance.skillItemData.find (skillIds2 [i]);
					if (ele != null) {
						CheckCreateBar (ref l_count, ele);
					}
				}
			}
		}


		//余ったのは非表示にしていく
		while (l_count < m_BarList.Count) {
			m_BarList [l_count++].gameObject.SetActive (false);
		}

		//Position CountBarsを呼び出したときに暴れるのであえてPositionを呼ぶ

		//再配置
		m_ScrollBarPanel.BarRoot.Reposition ();

		CommonUtilBase.DeleteConnectDialog ();

		// Focus parts are rebuilt from the current pool so that newly created bars become
		// reachable with the cursor.
		m_FocusCom.SetParts( GetFocusObjList(), true );

		ReqFocus ();
	}

	/// <summary>
	/// Check create bar.
	/// </summary>
	/// <param name="_index">Index.</param>
	/// <param name="ele">Ele.</param>
	/// <param name="isMaster">If set to <c>true</c> is master.</param>
	/// <param name="isTreeLearn">If set to <c>true</c> is tree learn.</param>
	void CheckCreateBar(ref int _index, SkillItemElement ele, bool isMaster = false, bool isTreeLearn = true)
	{
		if(_index >= m_BarList.Count)
		{
			CreateBar( ele, isMaster, isTreeLearn );
		}
		else
		{
			BarUpdate( ele, m_BarList[_index], isMaster, isTreeLearn );
		}
		_index++;
	}

	/// <summary>
	/// Refills a bar and reactivates it if it was hidden. The equip mark shows whether the skill is
	/// on a shortcut. Next-level info uses job experience, the precondition and player level.
	/// </summary>
	void BarUpdate(SkillItemElement ele, SkillItemBar itemBar, bool isMaster, bool isTreeLearn)
	{
		if(!itemBar.gameObject.activeSelf)
		{
			itemBar.gameObject.SetActive(true);
		}
		//小数点対策
		itemBar.transform.SetLocalPosZ (0.0f);
		//情報入れる
		itemBar.Element = ele;
		itemBar.IsMaster = isMaster;
		itemBar.IsTreeLearn = isTreeLearn;
		itemBar.SetEquipMark (ShortCutManager.m_inst.myCharaShortcut.IsShortCut (ele.skill_item_no));

		//次のスキル情報
		itemBar.SetNextSkillInfo (SkillWindowManager.m_inst.FindNextLevelSkill (ele.skill_item_no), 
			isTreeLearn,
			jobExp,
			SkillWindowManager.m_inst.IsPreconditionSkill (ele.precondition_skill_item_no),
			PlayerController.inst.playerStatus.level);

		//初期選択バーセット
		if (m_SelectSkill == null || m_SkillDetailWindow.SelectSkill == null || m_SkillDetailWindow.SelectSkill == ele) 
		{
			ClickBar (itemBar.gameObject);
		}
	}

	/// <summary>
	/// The bar is filled through BarUpdate before it joins m_BarList, and the same selection test
	/// is applied again afterwards.
	/// </summary>
	void CreateBar(SkillItemElement ele, bool isMaster, bool isTreeLearn)
	{
		//セットなければ抜ける
		if (m_BarPrefab == null)
			return;

		var barGo = CommonApiBase.CreateUi (m_ScrollBarPanel.BarRoot.gameObject, m_BarPrefab, true);
		if(barGo == null)
		{
			return;
		}

		//一個作って
		m_ScrollBarPanel.AddBar( barGo );

		var bar		= barGo.GetComponent<SkillItemBar> ();
		
		BarUpdate(ele, bar , isMaster, isTreeLearn);

		m_BarList.Add (bar);

		//初期選択バーセット
		if (m_SelectSkill == null || m_SkillDetailWindow.SelectSkill == null || 
			m_SkillDetailWindow.SelectSkill == ele) 
		{
			ClickBar (barGo);
		}
	}

	/// <summary>
	/// Destroys every pooled bar through the scroll panel and empties the pool.
	/// </summary>
	void DeleteBar()
	{
		if(m_BarList != null)
		{
			for(int i = 0; i < m_BarList.Count; ++i)
			{
				m_ScrollBarPanel.DestroyBar( m_BarList[i].gameObject );
			}
			//クリア
			m_BarList.Clear();
		}
	}

	/// <summary>
	/// Also the scroll panel's click handler. It unhighlights the previous bar, highlights this one
	/// and refreshes the detail window with its master flag.
	/// </summary>
	void ClickBar(GameObject obj)
	{
		var bar			= obj.GetComponent<SkillItemBar>();
		if (m_SelectSkillBar != null)
						m_SelectSkillBar.ChangeColor (false);
		bar.ChangeColor (true);
		m_SelectSkillBar	= bar;
		m_SelectSkill		= bar.Element;
		m_SkillDetailWindow.InfoUpdate(m_SelectSkill, bar.IsMaster);
	}

	/// <summary>
	/// ステータスを取得（必ず職業セットする）
	/// </summary>
	/// <returns>The status.</returns>
	IEnumerator GetStatus(System.Action<int> job_no)
	{
		//ステータス
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket> (res => 
		{
			PlayerController.inst.playerStatus.UpdateStatus(res);

			m_JexpPointLabel.text = res.inJobNowExp.ToString();
			jobExp = res.inJobNowExp;

			// The callback runs before m_BaseJobNo is assigned, so callers see the new job number
			// through the argument.
			job_no (res.inJobNo);

			//自分の情報保存
			m_BaseJobNo = res.inJobNo;
		}, new ChrStatRequestPacket());

		JobButtonUpdate ();

		if (m_BaseJobNo == 1 && ShortCutManager.m_inst.DebugSkillFlag == false) {
			//ノービスの場合
			Color32	color = new Color32 (141, 141, 141, 255);
			m_JobButtonLabel.color = color;
			m_JobButtonBack.color = color;
			m_JobButtonObj.GetComponent<Collider> ().enabled = false;
			m_ArrowSprite.enabled = false;
		}
	}

	/// <summary>
	/// 職業、スキルの表示を変える
	/// </summary>
	/// <param name="pageNum">Page number.</param>
	void JobSkillChange(int pageNum = 1)
	{
		if (ShortCutManager.m_inst.DebugSkillFlag) {
			int count = GlobalResources.instance.featuresData.GetElementCount ();
			var index = GlobalResources.instance.featuresData.GetJobIndex (m_JobNo);
			if (index < 0)
				index = 0;
			index += pageNum;
			if (index >= count)
				index = 0;
			m_JobNo = GlobalResources.instance.featuresData.FindByIndex (index).id;
		} else if (m_JobNo <= 0) {
			m_JobNo = m_BaseJobNo;
		} else {
			//一つ前の職業を
			var featuresEle = GlobalResources.instance.featuresData.FindByJobID (m_JobNo);
			if (featuresEle != null) {
				// A non-novice job goes to its former job. From novice it goes to -1 (master) when
				// master skills exist, otherwise back to the base job.
				m_JobNo = featuresEle.id != NOVICE_JOB_ID ? featuresEle.formerJobId : (m_MasterSkillsId.Count > 0 ? -1 : m_BaseJobNo);
			} else {
				m_JobNo = m_BaseJobNo;
			}
		}
		SkillWindowManager.m_inst.NumJobNo = m_JobNo;

		// Clearing the selection makes the first bar of the new list selected during InfoUpdate.
		m_SelectSkill = null;
		//先頭に戻す
		m_ScrollBarPanel.ScrollReset ();

		JobButtonUpdate ();

		InfoUpdate ();
	}

	/// <summary>
	/// ジョブボタンの変更（現在の転生回数の職業とかも変更すればおｋ）
	/// </summary>
	void JobButtonUpdate()
	{
		// The master category has no features entry, so it gets the fixed master label instead of
		// a job short name.
		if (m_JobNo <= 0) {
			m_JobButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.MasterSkill);
		} else {
			m_JobButtonLabel.text = GlobalResources.instance.featuresData.GetShortName (m_JobNo);
		}
	}

	//***************************
	//UI
	//***************************
	public override void OnChildClick (GameObject component)
	{
		// Dispatches on the clicked child's GameObject name; other names are ignored.
		switch(component.name)
		{
		case "JobButton":	
			{
				JobSkillChange();
				break;
			}
		case "CloseButton":	
			{
				//Close
				ClickCloseButton();
				break;
			}
		case "SaveLoadButton":
			{
				ClickSaveLoadButton();
				break;
			}
		case "HelpBookButton":
			{
				OnClickHelpBook();
				break;
			}

		default:		
			break;
		}
	}

	public override	void OnBackKey()
	{
		// The back key does nothing while an overlay panel exists.
		if( OverlayUiPanelControl.isExist ) {
			return ;
		}
		ClickCloseButton ();
	}

	//********************
	//Help一覧
	void OnClickHelpBook()
	{
		// Both windows are hidden while the help window is open and are shown again from its
		// result callback.
		if( helpBookElement == null ) {
			return ;
		}
		m_SkillDetailWindow.gameObject.SetActive (false);
		gameObject.SetActive (false);
		var helpWindow = HelpContentExec.Create ( (res) => {
			m_SkillDetailWindow.gameObject.SetActive (true);
			gameObject.SetActive (true);
		}, helpBookElement);
	}

	//****************************************
	//セーブ＆ロード
	void ClickSaveLoadButton()
	{
		// Same hide-and-restore pattern as the help book, restored by the save/load menu's
		// callback.
		m_SkillDetailWindow.gameObject.SetActive (false);
		gameObject.SetActive (false);

		var saveLoadMenu = SkillShortcutSaveLoadMenu.Create (() => {
				m_SkillDetailWindow.gameObject.SetActive (true);
				gameObject.SetActive (true);
			});
	}

	/// <summary>
	/// 閉じるボタンを押したとき
	/// </summary>
	void ClickCloseButton()
	{
		// The callback runs first, then boost info is saved and the detail window's events are
		// released. The detail window is destroyed deferred and this window immediately, which
		// runs OnDestroy.
		m_Result.Invoke(GameConstants.WindowResult.Close);

		//ブースト状態を保存
		m_SkillDetailWindow.SaveSkillBoostInfo();
		m_SkillDetailWindow.TermRegistEvent();
		
		//メンテナンス
		CommonApi.ActionInspectionNotifyStart();

		GameObject.Destroy (m_SkillDetailWindow.gameObject);
		GameObject.DestroyImmediate (gameObject);
	}

	void SetFocus()
	{
		// Cursor-mode focus over the job button, bars, close and save/load buttons.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray()
			, UIFocusableComponent.OperationMode.Cursor
			, gameObject
		);
		// Submitting on an object named SkillBar passes focus to the detail window.
		m_FocusCom.onSubmitKeyAction = (obj) => {
			if( obj != null  && obj.name == "SkillBar"  &&  m_SkillDetailWindow != null) {
				m_SkillDetailWindow.ReqFocus();
			}
		};
		// The close button is set as the cancel target, and default left/right movement is turned
		// off.
		m_FocusCom.SetCancelButtonChange( m_CloseButtonLabel.transform.parent.gameObject );
		m_FocusCom.disableDefaultLRMove			= true;
	}

	// 丸がけして取得
	List<GameObject> GetFocusObjList()
	{
		// Order is job button, bars in pool order, close button, save/load button.
		List<GameObject> returnList = new List<GameObject>();
		returnList.Add( m_JobButtonObj );
		foreach (var bar in m_BarList) {
			returnList.Add(bar.gameObject);
		}
		returnList.Add(m_CloseButtonLabel.transform.parent.gameObject);
		returnList.Add(m_SaveLoadButtonLabel.transform.parent.gameObject);

		return returnList;
	}

	// フォーカス受け付け要求
	public void ReqFocus()
	{
		UIFocusManager.RequestFocus( m_FocusCom );
	}

	/// <summary>
	/// スキルブースト関連処理
	/// </summary>
	//スキルブースト上昇状態変わった時に呼ばれる処理登録
	private void RegistSkillBoostEvent()
	{
		// Subscribed in Awake and removed in OnDestroy.
		PlayerController.inst.ChangeSkillBoostCoolTimeState += ChangeSkillBoostCoolState;
	}

	//スキルブースト実行に呼ばれる処理登録解除
	private void TermRegistSkillBoostEvent() 
	{
		PlayerController.inst.ChangeSkillBoostCoolTimeState -= ChangeSkillBoostCoolState;
	}

	/// <summary>
	/// スキルブースト上昇状態で呼ばれる処理
	/// </summary>
	private void ChangeSkillBoostCoolState()
	{
		//効果の変化タイミングでエフェクトを消し
		for (int i = 0 ; i < m_BarList.Count ; i++) 
		{
			// Each time the boost cool-time state changes, the boost effect is removed from every
			// pooled bar, hidden ones included.
			m_BarList[i].DeleteBoostEffect( );
		}
	}
}
