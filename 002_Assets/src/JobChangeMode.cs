/*
 * Runs a job-change screen as a Unity component. It instantiates a window prefab, fills it with
 * candidate jobs chosen by the mode, and previews the selected job on an avatar that loops its
 * default skills. On confirmation it calls the server job-change APIs. The caller uses Create,
 * then Init before the object's first Start, because Start reads mode and currentJobNo. Start
 * builds the window, registers listeners and selects the first job. The shared isExecuting flag
 * blocks input while previews load, dialogs are open or server calls run. The outcome goes back
 * through resultAction, after which the object destroys itself, and OnDestroy tears down the
 * window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JobChangeMode : MonoBehaviour
{
	/// <summary>
	/// Decides which jobs GetDispJobList returns and what the OK button does. In SecondPreview the
	/// OK button is hidden and OK handling does nothing.
	/// </summary>
	public enum Mode {
	    FirstChange,
	    ReChange,
	    SecondPreview, // 2次解放プレビュー
	    Second,       // 2次解放
	}

	/// <summary>
	/// Seconds a skill keeps replaying before LoopSkillUpdate moves on to the next skill in
	/// currentSkillList.
	/// </summary>
	private const float changeIntervalOfSkillPreview = 10.0f;
	/// <summary>
	/// Grows by Time.deltaTime only while nothing is executing. It is reset on job selection, on a
	/// skill click and on each automatic advance.
	/// </summary>
	private float previewElapsedTime;

	/// <summary>
	/// Assigned in CreateWindow. Every panel property below reads through it, so they are only
	/// usable after Start has called CreateWindow.
	/// </summary>
	private PreviewJobChangeWindow window { get; set; }
	protected virtual SkillAvatarPreview avatarPreview { get { return window.avatarPreview; } }
	protected virtual JobChangeButtonPanel buttonPanel { get { return window.buttonPanel; } }
	protected virtual JobSkillSelectPanel skillPanel { get { return window.skillPanel; } }
	protected virtual JobDescriptionPanel descriptionPanel { get { return window.descriptionPanel; } }
	protected virtual JobSelectPanel selectPanel { get { return window.selectPanel; } }
	public Mode mode { get; private set; }
	public FeaturesElement currentJobElement { get; private set; }
	/// <summary>
	/// Reads currentJobElement, so it depends on Init having found an element for the given job
	/// number.
	/// </summary>
	public int currentJobNo { get { return currentJobElement.id; } }
	public FeaturesElement selectedJobElement { get; private set; }
	public int selectedJobNo { get { return selectedJobElement.id; } }
	/// <summary>
	/// Default skills of the selected job, in display order. LoopSkillUpdate cycles through this
	/// list.
	/// </summary>
	private List<SkillTreeNodeElement> currentSkillList { get; set; }
	/// <summary>
	/// Set only by InvokeSkill. LoopSkillUpdate finds its position in currentSkillList to decide
	/// what plays next.
	/// </summary>
	private SkillTreeNodeElement lastInvokeSkill { get; set; }
	private HelpBookElement helpBookElement { get; set; }
	/// <summary>
	/// Skills whose effect prefabs have finished loading. The shown code only ever adds to it, so a
	/// skill is loaded once and replayed from cache afterwards.
	/// </summary>
	private List<SkillTreeNodeElement> effectLoadedSkillList { get; set; }
	/// <summary>
	/// Handle of the running SkillEffectLoadAndInvoke coroutine. While it is non-null,
	/// LoopSkillUpdate starts nothing new.
	/// </summary>
	private Coroutine effectLoadTask { get; set; }
	/// <summary>
	/// The first argument reports whether a job change succeeded. The second reports the
	/// equipment-removed flag from the server. Cancel sends (false, false).
	/// </summary>
	private Action<bool, bool> resultAction { get; set; }
	private JobWindowManager jobWindowManager { get { return JobWindowManager.instance; } }
	private EffectManager effectManager { get { return SceneManager.effectManager; } }

	private bool visible
	{
		get
		{
			return window.visible;
		}
		set
		{
			window.visible = value;
		}
	}

	/// <summary>
	/// Busy flag shared by all handlers and coroutines. Each entry point returns early while it is
	/// set.
	/// </summary>
	private bool isExecuting { get; set; }

	/// <summary>
	/// The component only exists after this call; Init must follow before the next frame, when
	/// Start runs.
	/// </summary>
	public static JobChangeMode Create()
	{
		var gameObject = new GameObject("JobChageMode");
		gameObject.transform.SetParent(GameSystemBase.UIRoot.transform, false);
		return gameObject.AddComponent<JobChangeMode>();
	}

	public void Init(Action<bool, bool> resultAction, Mode mode, int currentJobNo)
	{
		this.resultAction = resultAction;
		this.mode = mode;
		this.currentJobElement = GlobalResources.instance.featuresData.FindByJobID(currentJobNo);
	}

	private void Awake()
	{
		this.currentSkillList = new List<SkillTreeNodeElement>();
		this.effectLoadedSkillList = new List<SkillTreeNodeElement>();
		CommonApiBase.AddDeleteUIObject(this.gameObject);
	}

	/// <summary>
	/// CreateWindow must come first because SetHelpBookElement, RegistEvent and the preview camera
	/// all reach the window through the panel properties.
	/// </summary>
	private void Start()
	{
	    this.CreateWindow();
	    this.SetHelpBookElement();
	    this.RegistEvent();

		// プレビュー用カメラ初期化
		this.avatarPreview.ResetPreviewCamera(new Rect(0.0f, 0.0f, 1.0f, 1.0f));

		// When the list is null or empty, no job is selected and no skill ever plays, because
		// lastInvokeSkill stays null.
		var jobList = this.GetDispJobList(this.mode, this.currentJobNo);
		if(jobList != null && jobList.Length > 0)
		{
			this.selectPanel.SetJobList(jobList);
			this.OnSelectJob(jobList[0]);
		}

		this.window.SetFocus();
	}

	/// <summary>
	/// Drives the automatic skill cycle every frame.
	/// </summary>
	private void Update()
	{
		this.LoopSkillUpdate();
	}

	/// <summary>
	/// The window was parented to the UI root, not to this object, so it must be destroyed
	/// explicitly or it would outlive this component.
	/// </summary>
	private void OnDestroy()
	{
		this.UnregistEvent();

		Destroy(this.window.gameObject);
	}

	/// <summary>
	/// ウインドウ作成
	/// </summary>
	protected virtual void CreateWindow()
	{
		var prefab = Resources.Load("ui/JobChange/JobChangeWindow");
		var obj = (GameObject)Instantiate(prefab);
		prefab = null;
		obj.transform.SetParent(GameSystemBase.UIRoot.transform, false);
		this.window = obj.GetComponent<PreviewJobChangeWindow>();
	}

	/// <summary>
	/// イベント登録
	/// </summary>
	protected virtual void RegistEvent()
	{
		// 職一覧
		this.selectPanel.onSelectJob.AddListener(this.OnSelectJob);
		// 技能
		this.skillPanel.onClickSkillIcon.AddListener(this.OnClickSkillButton);
		// キャンセル
		this.buttonPanel.onBackButtonClick.AddListener(this.OnClickCancelButton);
		// ヘルプ
		this.buttonPanel.onHelpButtonClick.AddListener(this.OnClickHelpButton);
		// The back key routes to the same handler as the cancel button.
		this.window.onBackKey.AddListener(this.OnClickCancelButton);

		// With no OK button in preview mode, the back button is moved to x = 0 and the OK listener
		// is never added.
		if (this.mode == Mode.SecondPreview){
		    // プレビューの場合は決定ボタンがない
		    Vector3 tmpV = this.buttonPanel.backButton.transform.localPosition;
		    tmpV.x = 0;
		    this.buttonPanel.backButton.transform.localPosition = tmpV;
		    this.buttonPanel.okayButton.SetActive(false);
		} else{
            // OK
            this.buttonPanel.onOkayButtonClick.AddListener(this.OnClickOkayButton);
        }
    }

	/// <summary>
	/// イベント削除
	/// </summary>
	protected virtual void UnregistEvent()
	{
		// 今はエラー回避
		if (!this.window) {
			// Unity's overloaded bool check also catches a window that was already destroyed.
			return;
		}

		// 職一覧
		if (this.selectPanel) {
			this.selectPanel.onSelectJob.RemoveListener(this.OnSelectJob);
		}

		// 技能
		if (this.skillPanel) {
			this.skillPanel.onClickSkillIcon.RemoveListener(this.OnClickSkillButton);
		}

		// ボタン
		if(this.buttonPanel)
		{
		    this.buttonPanel.onOkayButtonClick.RemoveListener(this.OnClickOkayButton);
		    this.buttonPanel.onBackButtonClick.RemoveListener(this.OnClickCancelButton);
		    this.buttonPanel.onHelpButtonClick.RemoveListener(this.OnClickHelpButton);
		}

		// プレビュー
		if(this.avatarPreview)
		{
			// The preview is stopped and destroyed here, before OnDestroy destroys the window
			// itself.
			this.avatarPreview.PreviewEnd();
			Destroy(this.avatarPreview.gameObject);
		}

		this.window.onBackKey.RemoveListener(this.OnClickCancelButton);
	}

    /**
    選択用の職一覧取得
    mode 職変更モード
    currentJobNo 現在の職ナンバー
    */
	private FeaturesElement[] GetDispJobList(Mode mode, int currentJobNo)
	{
		// Example for ReChange: current job 5 with former job 1 returns every job derived from 1
		// except 5, i.e. its siblings.
		switch (mode) {
		case Mode.FirstChange:
		    return GlobalResources.instance.featuresData.FindElementsByFormer(currentJobNo);

		case Mode.ReChange:
		    var jobInfo = GlobalResources.instance.featuresData.FindByJobID(currentJobNo);
			int formerJobNumber = 0;
			if (jobInfo != null)
			{
				formerJobNumber = jobInfo.formerJobId;
			}
		    var elementArray = GlobalResources.instance.featuresData.FindElementsByFormer(formerJobNumber);
            // Drops the current job so only alternatives are listed.
            return Array.FindAll(elementArray, element => element.id != jobInfo.id); // 表示しない職業を取り除く

		case Mode.SecondPreview:	// 2次解放プレビュー
            var preFindData = GlobalResources.instance.featuresData.FindByJobID(currentJobNo);
		    var secondJobs = GlobalResources.instance.featuresData.FindElementsByFormer(currentJobNo);
		    // Lists jobs derived from the current one, with the current job's own id filtered out.
		    return Array.FindAll(secondJobs, element => element.id != preFindData.id);    // 表示しない職業を取り除く

        case Mode.Second:	        // 2次解放
		    var currentJobData = GlobalResources.instance.featuresData.FindByJobID(currentJobNo);
            var jobs = new List<FeaturesElement>();
            // A rank-1 job is listed together with the jobs derived from it. For any other rank,
            // its former job and that job's derived jobs are listed. Example for rank 2 id 12 with
            // former 10 and derived jobs 11, 12 and 13: the list [10, 11, 12, 13] becomes [10, 11,
            // 13] after the filter.
            if (currentJobData.jobRank == 1)    // 1次職に付いている場合
            {
                jobs.Add(GlobalResources.instance.featuresData.FindByJobID(currentJobNo));  // 現在の職
                jobs.AddRange(GlobalResources.instance.featuresData.FindElementsByFormer(currentJobNo));   // 現在の職の派生職
            }
            else
            {
                jobs.Add(GlobalResources.instance.featuresData.FindByJobID(currentJobData.formerJobId));  // 1次職
                jobs.AddRange(GlobalResources.instance.featuresData.FindElementsByFormer(currentJobData.formerJobId));   // 1次職の派生職
            }
            return Array.FindAll(jobs.ToArray(), element => element.id != currentJobData.id); // 表示しない職業を取り除く

		default:
			return null;
		}
	}

	/// <summary>
	/// Ignored while busy or while the avatar model is still loading. Setting isExecuting here
	/// blocks input until PreviewLoadTask clears it.
	/// </summary>
	private void OnSelectJob(FeaturesElement element)
    {
        if (this.isExecuting)
        {
            return;
        }
        if (!this.avatarPreview.ModelLoadEnd)
        {
            return;
        }
        this.isExecuting = true;

        // 実行中の演出ロードタスクをキャンセル
        if (this.effectLoadTask != null)
        {
            this.StopCoroutine(effectLoadTask);
            this.effectLoadTask = null;
        }

        this.selectedJobElement = element;
		this.descriptionPanel.SetJobInfo(element);		// 職情報

        // The skill cycle restarts from zero for the new job's skills. The panel is refilled
        // before PreviewLoadTask reads its selected skill.
        this.previewElapsedTime = 0.0f;
        this.currentSkillList = this.GetDispSkillList(element.id);
        this.skillPanel.SetSkills(this.currentSkillList);
        this.selectPanel.SetSelect(element);

        this.StartCoroutine(this.PreviewLoadTask(element, this.currentSkillList));

        // Only Second mode goes on to change the description and the OK label.
        if (this.mode != Mode.Second)
        {
            return;
        }

        // An unlocked job shows the select label and no description. A locked one shows the
        // release label and its description.
        if (this.jobWindowManager.isUnlock(element.id))
        {
            // 既に解放されている場合は、次の職の情報を表示しない
            this.window.RemoveDesc();
            this.buttonPanel.okayLabel.text = StringTable.GetStringTable(StringTable.TableData.JOB_CHANGE_BUTTON_SELECT); // 選択
        }
        else
        {
            this.window.SetDesc(element);
            this.buttonPanel.okayLabel.text = StringTable.GetStringTable(StringTable.TableData.JOB_CHANGE_BUTTON_RELEASE); // 解放
        }

        // 現在の職の場合
        if(element.id == this.currentJobNo){
            // 選択ボタンをグレー表示にする
            this.buttonPanel.okayLabel.color = Color.gray;
        }else{
            this.buttonPanel.okayLabel.color = Color.white;
        }
	}

	private void OnClickOkayButton()
    {
        if (this.isExecuting)
        {
            return;
        }
        
        // The coroutines set isExecuting themselves. ChangeUnlock handles a locked job entirely
        // within jobWindowManager.
        switch (this.mode)
        {
        case Mode.FirstChange:
            this.StartCoroutine(this.JobFirstChangeExec());
            break;
        case Mode.ReChange:
            this.StartCoroutine(this.JobRechangeExec());
            break;
        case Mode.Second:
            if (this.jobWindowManager.isUnlock(this.selectedJobNo))
            {
                // 解放済み
                this.StartCoroutine(this.SecondJobChange());
            }
            else
            {
                // 未解放
                this.jobWindowManager.ChangeUnlock(this.selectedJobElement);
            }

            break;
        case Mode.SecondPreview:
            break;
        default:
            break;
        }
	}

	/// <summary>
	/// キャンセルボタンクリック時
	/// </summary>
	private void OnClickCancelButton()
	{
		if (this.isExecuting) {
			return;
		}
		// Setting the flag blocks any further input before destruction. Destroy then triggers
		// OnDestroy, which removes listeners and the window.
		this.isExecuting = true;

		resultAction.Invoke(false, false);
		Destroy(gameObject);
	}

	/// <summary>
	/// ヘルプボタンクリック時
	/// </summary>
	private void OnClickHelpButton()
	{
		if (this.isExecuting) {
			return;
		}

		// Help opens only if SetHelpBookElement found an entry. The window is hidden while help is
		// shown and restored by the close callback.
		if(this.helpBookElement == null)
		{
			return;
		}
		this.isExecuting = true;

		this.window.visible = false;
		HelpContentExec.Create((bool res)=>{
			this.isExecuting = false;
			this.window.visible = true;
		}, this.helpBookElement);
	}

	/// <summary>
	/// スキル選択ボタンクリック時
	/// </summary>
	/// <param name="element">Element.</param>
	private void OnClickSkillButton(SkillTreeNodeElement element)
	{
		if (this.isExecuting) {
			return;
		}

        // Resetting the timer gives the clicked skill a full interval before auto-advance.
        this.skillPanel.SetSelect(element);
        this.previewElapsedTime = 0;
		this.StartSkillPreview(element);
	}

	/// <summary>
	/// Cancels any pending effect load. Cached skills play immediately; others load first and play
	/// when loading completes. LoopSkillUpdate calls this every frame once the previous animation
	/// ends, which is what makes a skill repeat.
	/// </summary>
	private void StartSkillPreview(SkillTreeNodeElement element)
	{
		if (this.isExecuting) {
			return;
		}

		// 実行中の演出ロードタスクをキャンセル
		if (this.effectLoadTask != null) {
			this.StopCoroutine(this.effectLoadTask);
			this.effectLoadTask = null;
		}

		// 演出のロードを行う
		if (!this.effectLoadedSkillList.Contains(element)) {
			this.effectLoadTask = this.StartCoroutine(this.SkillEffectLoadAndInvoke(element));
		} else {
			this.InvokeSkill(element);
		}
	}

	/// <summary>
	/// 一次職への転職実行
	/// </summary>
	private IEnumerator JobFirstChangeExec()
	{
		// The window is hidden, then a yes/no dialog is polled until it closes. On yes the server
		// change runs. Success plays the success task, reports back and destroys this object.
		// Failure restores the player's look and shows an error dialog, after which the window
		// reappears and input unlocks.
		if (isExecuting) {
			yield break;
		}
		isExecuting = true;

		// 確認
		var result = false;
		this.visible = false;
		var obj = this.CreateFirstChangeConfirmDialog((res)=>{result = res;});
		// The loop ends when the dialog is destroyed or deactivated; result holds the dialog's
		// answer by then.
		while(obj && obj.activeSelf){
			yield return null;
		}
		Destroy(obj);

		if (result) {
			// ロード中表示
			var equipStripped = false;	// アクセサリのはずした判定
			// Starts as NG, so the change counts as a failure unless the callback reports the OK
			// result.
			var changeResult = ServerApiResult.NG;
			CommonUtilBase.CreateConnectDialog();
			yield return CommonApi.JobChangeStart((apiResult, takeOff)=>{
				changeResult = apiResult;
				equipStripped = takeOff == 1;
			}, selectedJobNo);

			if(changeResult == ServerApiResult.GAMEAPIRESULT_OK)
			{
				// 転職成功
				jobWindowManager.jobName = selectedJobElement.name;
				yield return CommonUtilBase.StartCoroutine(jobWindowManager.JobChangeSuccessTask(selectedJobNo));
				CommonUtilBase.DeleteConnectDialog();
				resultAction.Invoke(true, equipStripped);	// 表示の更新
				// Destroying here and breaking out skips the visible and isExecuting reset at the
				// end.
				Destroy(this.gameObject);
				yield break;
			}
			else
			{
				// 転職失敗
				yield return CommonUtilBase.StartCoroutine(this.JobChangeFailureTask(selectedJobNo));
				CommonUtilBase.DeleteConnectDialog();

				// ダイアログ表示
				var okWindow = this.CreateFirstChangeFailDialog ();
				while(okWindow.activeSelf){
					yield return null;
				}
				Destroy(okWindow);
			}
		}

		visible = true;
		isExecuting = false;
	}

	/// <summary>
	/// 一次職への転職実行: 確認のダイアログ
	/// </summary>
	private GameObject CreateFirstChangeConfirmDialog(Action<bool> res)
	{
		var dialog = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
		var dialogCompo = dialog.AddComponent<YesNoWindow>();
		dialogCompo.ResFunc = res;
		dialogCompo.SetModal();
		// The message fills the selected job's name into a dictionary template. Bracketed hex
		// codes show the note in red, then switch back to white.
		var message = String.Format(jobWindowManager.textDictionary[12], this.selectedJobElement.name);
		dialogCompo.SetText(jobWindowManager.textDictionary[10], message + "\n\n[FF0000]" + jobWindowManager.textDictionary[13] + "[FFFFFF]");
		dialogCompo.SetButtonText(jobWindowManager.textDictionary[11], jobWindowManager.textDictionary[35]);	// はい・いいえ
		return dialog;
	}

	/// <summary>
	/// 一次職への転職実行: 転職失敗表示
	/// </summary>
	private GameObject CreateFirstChangeFailDialog()
	{
		var dialog = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
		var dialogCompo = dialog.AddComponent<OKWindow>();
		dialogCompo.SetModal();
		dialogCompo.SetText(jobWindowManager.textDictionary[14], jobWindowManager.textDictionary[15]); // エラー
		return dialog;
	}

	/// <summary>
	/// 転職（既に一次職に就いている）
	/// </summary>
	private IEnumerator JobRechangeExec()
	{
		// Same flow as JobFirstChangeExec, but the server call is BeginnerJobChangeStart.
		if (this.isExecuting) {
			yield break;
		}
		this.isExecuting = true;

		// 確認
		var result = false;
		this.visible = false;
		var dialog = CreateRechangeConfirmDialog((res)=>{result = res;});
		while (dialog && dialog.activeSelf){
			yield return null;
		}
		Destroy (dialog);

		if(result) {
			// 転職開始
			var isTakeOff = false;
			var changeResult = ServerApiResult.NG;
			CommonUtilBase.CreateConnectDialog();
			yield return CommonApi.BeginnerJobChangeStart((r, t)=>{
				changeResult = r;
				isTakeOff = t == 1;
			}, selectedJobNo);

			if(changeResult == ServerApiResult.GAMEAPIRESULT_OK) {
				// 転職成功
				jobWindowManager.jobName = selectedJobElement.name;
				yield return CommonUtilBase.StartCoroutine(jobWindowManager.JobChangeSuccessTask(selectedJobNo));
				CommonUtilBase.DeleteConnectDialog();
				resultAction.Invoke(true, isTakeOff);	// 表示を更新するためにコールバック
				Destroy(this.gameObject);
				yield break;
			} else {
				// 転職失敗
				yield return CommonUtilBase.StartCoroutine(this.JobChangeFailureTask(selectedJobNo));
				CommonUtilBase.DeleteConnectDialog();

				// 失敗ダイアログ
				var okWindow = CreateRechangeFailDialog ();
				while(okWindow.activeSelf) {
					yield return null;
				}
				Destroy(okWindow);
			}
		}

		visible = true;
		this.isExecuting = false;
	}

	/// <summary>
	/// 転職（既に一次職に就いている）: 確認のダイアログ
	/// </summary>
	private GameObject CreateRechangeConfirmDialog(Action<bool> res)
	{
		var dialog = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
		var dialogCompo = dialog.AddComponent<YesNoWindow>();
		dialogCompo.ResFunc = res;
		dialogCompo.SetModal();

		// The current name here comes from jobWindowManager.jobNo, not from this.currentJobNo.
		var currentJobName = GlobalResources.instance.featuresData.GetFullName (jobWindowManager.jobNo);
		var selectedJobName = GlobalResources.instance.featuresData.GetFullName (selectedJobNo);
		var message = String.Format(jobWindowManager.textDictionary[31], currentJobName, selectedJobName);
		dialogCompo.SetText(jobWindowManager.textDictionary[10], message + "\n\n[FF0000]" + jobWindowManager.textDictionary[32] + "[FFFFFF]");
		dialogCompo.SetButtonText(jobWindowManager.textDictionary[11], jobWindowManager.textDictionary[35]);	// はい・いいえ
		return dialog;
	}

	/// <summary>
	/// 転職（既に一次職に就いている）: 失敗ダイアログ
	/// </summary>
	private GameObject CreateRechangeFailDialog()
	{
		var dialog = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
		var dialogCompo = dialog.AddComponent<OKWindow>();
		dialogCompo.SetModal();
		dialogCompo.SetText(jobWindowManager.textDictionary[14], jobWindowManager.textDictionary[15]);
		return dialog;
	}

	/// <summary>
	/// 2次職へ転職
	/// </summary>
	private IEnumerator SecondJobChange()
	{
		// Same flow as the other change coroutines, using JobChangeStart with the selected id and
		// reusing the rechange error dialog.
		if (this.isExecuting) {
			yield break;
		}
		isExecuting = true;

		// 確認
		var result = false;
		this.visible = false;
		var obj = this.CreateSecondConfirmDialog((res)=>{result = res;});
		while(obj && obj.activeSelf){
			yield return null;
		}
		Destroy(obj);

		if (result) {
			// ロード中表示
			var equipStripped = false;	// アクセサリのはずした判定
			var changeResult = ServerApiResult.NG;
			CommonUtilBase.CreateConnectDialog();
			yield return CommonApi.JobChangeStart((apiResult, takeOff)=>{
				changeResult = apiResult;
				equipStripped = takeOff == 1;
			}, this.selectedJobElement.id);

			if(changeResult == ServerApiResult.GAMEAPIRESULT_OK)
			{
				// 転職成功
				jobWindowManager.jobName = selectedJobElement.name;
				yield return CommonUtilBase.StartCoroutine(jobWindowManager.JobChangeSuccessTask(selectedJobNo));
				CommonUtilBase.DeleteConnectDialog();
				resultAction.Invoke(true, equipStripped);	// 表示の更新
				Destroy(this.gameObject);
				yield break;
			}
			else
			{
				// 転職失敗
				yield return CommonUtilBase.StartCoroutine(this.JobChangeFailureTask(selectedJobNo));
				CommonUtilBase.DeleteConnectDialog();

				// ダイアログ表示
				var okWindow = CreateRechangeFailDialog ();
				while(okWindow.activeSelf){
					yield return null;
				}
				Destroy(okWindow);
			}
		}

		this.visible = true;
		this.isExecuting = false;
	}

	/// <summary>
	/// 2次職への転職実行: 確認のダイアログ
	/// </summary>
	private GameObject CreateSecondConfirmDialog(Action<bool> res)
	{
		var dialog = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
		var dialogCompo = dialog.AddComponent<YesNoWindow>();
		dialogCompo.ResFunc = res;
		dialogCompo.SetModal();

		var currentJobName = GlobalResources.instance.featuresData.GetFullName(this.currentJobNo);
		var selectedJobName = GlobalResources.instance.featuresData.GetFullName(this.selectedJobNo);
		// Texts come from StringTable rather than jobWindowManager.textDictionary.
		var message = String.Format(StringTable.GetStringTable(StringTable.TableData.JOB_CHANGE_CONFIRM_MESSAGE), currentJobName, selectedJobName);
		dialogCompo.SetText(StringTable.GetStringTable(StringTable.TableData.JOB_CHANGE_CONFIRM_TITLE), message + "\n\n[FF0000]" + StringTable.GetStringTable(StringTable.TableData.JOB_CHANGE_CONFIRM_NOTE) + "[FFFFFF]");
		dialogCompo.SetButtonText(StringTable.GetStringTable(StringTable.TableData.JOB_CHANGE_CONFIRM_YES), StringTable.GetStringTable(StringTable.TableData.JOB_CHANGE_CONFIRM_NO));	// はい・いいえ
		return dialog;
	}

	/// <summary>
	/// 転職が失敗したときに、元の見た目に戻す
	/// </summary>
	/// <returns>The failure task.</returns>
	/// <param name="jobNo">元の職業</param>
	private IEnumerator JobChangeFailureTask(int jobNo)
	{
		// 装備状態取得
		EquipListResponsePacket eqResPacket = null;
		// The equipment list and the inventory are fetched one after the other. Both are then
		// reapplied to the player avatar, with inventoryListResPacket.inBag, to restore its look.
		yield return CommonUtil.GetEquipList((listResult) => {
			eqResPacket = listResult;
		});

		// アイテムリストの取得
		InventoryListResponsePacket inventoryListResPacket = null;
		yield return CommonApi.GetInventoryItemListStart((listResult)=>{inventoryListResPacket=listResult;});
		yield return AvatarUtil.SetAvatarTask(PlayerController.inst, eqResPacket, inventoryListResPacket.inBag);
	}

	private void InvokeSkill(SkillTreeNodeElement element)
    {
        // Does nothing while the model is loading or when element is null. lastInvokeSkill then
        // keeps its previous value.
        if (this.avatarPreview.ModelLoadEnd)
        {
            if (element != null)
            {
                this.avatarPreview.StartSkill(element.skillItem, 0);
                this.lastInvokeSkill = element;
            }
        }
	}

	private void LoopSkillUpdate()
	{
		if (isExecuting) {
			return;
		}
		previewElapsedTime += Time.deltaTime;

		// Waits while an animation plays or effects load, so each skill finishes before it
		// restarts.
		if (avatarPreview.isAttacking || effectLoadTask != null) {
			return;
		}
		// The cycle only begins once InvokeSkill has played a first skill.
		if (currentSkillList == null || currentSkillList.Count == 0 || lastInvokeSkill == null) {
			return;
		}

		var index = currentSkillList.IndexOf (lastInvokeSkill);
		// A last skill from a previous job's list is not found here, so nothing plays until a new
		// invocation.
		if (index < 0){
			return;
		}
		var changeIndex = index;
		// Example: 3 skills, last index 2, elapsed 10.2 s gives changeIndex 0, resets the timer
		// and moves the panel selection to the first skill.
		if (previewElapsedTime >= changeIntervalOfSkillPreview) {
		    previewElapsedTime = 0;
			changeIndex = index + 1 == currentSkillList.Count ? 0 : index + 1;
			skillPanel.SetSelect (currentSkillList [changeIndex]);
		}
		StartSkillPreview(currentSkillList[changeIndex]);
	}

	private List<SkillTreeNodeElement> GetDispSkillList(int jobNo)
	{
		// スキル
		var allSkillList = GlobalResources.instance.skillTreeNodeList.FindAll(ele => ele.jobNo == jobNo);
		var skillList = new List<SkillTreeNodeElement>();
		// The lookup key is jobNo cast to byte, so only its low 8 bits count.
		var defaultSkills = GlobalResources.instance.featuresDefaultSkillData.Find((byte)jobNo);
		if (defaultSkills != null)
		{
			for (var y = 0; y < defaultSkills.Length; y++)
			{
				int itemNo = defaultSkills[y];
				var element = allSkillList.Find(ele => ele.skillItem.skill_item_no == itemNo);
				if (element != null)
				{
					skillList.Add(element);
				}
			}
		}
		return skillList;
	}

	/// <summary>
	/// モデルとスキルのプレビュー用データ読み込みタスク
	/// </summary>
	/// <returns>The load task.</returns>
	/// <param name="element">Element.</param>
	/// <param name="skillList">Skill list.</param>
	private IEnumerator PreviewLoadTask(FeaturesElement element, List<SkillTreeNodeElement> skillList)
	{
		// 実行不可能にする
		isExecuting = true;
		// ロード中表示をしておく
		CommonUtilBase.CreateConnectDialog();
		// avatarの取得
		FeaturesExampleAvatarElement avatarElement = GlobalResources.instance.featuresExampleAvatarData.Find((byte)element.id);
		// Starts from the job's example avatar, or an empty one if none is found. The player's
		// sex, face, hair and body colours are copied over it so the preview resembles the player.
		AvatarDisplay avatarDisplay = avatarElement == null ? new AvatarDisplay() : avatarElement.avatarDisplay;
		AvatarDisplay playerData = PlayerController.inst.GetAvatar;
		avatarDisplay.sex_no = playerData.sex_no;
		avatarDisplay.faceId = playerData.faceId;
		avatarDisplay.hairId = playerData.hairId;
		avatarDisplay.hairColor = playerData.hairColor;
		avatarDisplay.hairColorId = playerData.hairColorId;
		avatarDisplay.bodyColor = playerData.bodyColor;
		avatarDisplay.bodyColorId = playerData.bodyColorId;
		// アバターモデルのロード開始
		avatarPreview.PreviewStart(avatarDisplay);
		window.previewVisible = false;

		// スキル演出のロード
		if (skillList.Count > 0 && !effectLoadedSkillList.Contains(skillList[0])) {
			yield return this.SkillEffectLoadTask (skillList[0]);
		}

		// アバターモデルのロード待ち
		yield return new WaitUntil(()=>(this.avatarPreview.ModelLoadEnd));

		// 表示
		this.window.previewVisible = true;

		// ロード中表示を消しておく
		CommonUtilBase.DeleteConnectDialog();

		// スキル発動
		this.InvokeSkill(this.skillPanel.selectedSkillElement);

		this.isExecuting = false;
	}

	/// <summary>
	/// スキル申請の演出のロードと、スキル発動をする
	/// </summary>
	private IEnumerator SkillEffectLoadAndInvoke(SkillTreeNodeElement element)
	{
		this.isExecuting = true;

		// スキルの演出をロードする
		yield return this.SkillEffectLoadTask (element);

		// スキルの発動
		this.InvokeSkill (element);

		this.isExecuting = false;
		// Clearing the handle lets LoopSkillUpdate resume.
		this.effectLoadTask = null;
	}

	/// <summary>
	/// スキルの演出のロードを行う
	/// </summary>
	private IEnumerator SkillEffectLoadTask(SkillTreeNodeElement element)
	{
		var rightWeaponEle = GlobalResources.instance.itemData.find(avatarPreview.PreviewModel.GetAvatar.rightWeaponId);
		var leftWeaponEle = GlobalResources.instance.itemData.find(avatarPreview.PreviewModel.GetAvatar.leftWeaponId);
		// A missing weapon item counts as category 0.
		var rightWeaponCategory = rightWeaponEle != null ? rightWeaponEle.ItemSubKindId : 0;
		var leftWeaponCategory = leftWeaponEle != null ? leftWeaponEle.ItemSubKindId : 0;
		var effectList = JobChangeMode.GetEffectElementsFromSkillTree(element, rightWeaponCategory, leftWeaponCategory);
		var quality = SceneManager.inst.graphicConfig.GetEffectQualityType(PlayerController.inst);
		// Effects load one after another at the player's configured quality. The skill is marked
		// loaded only after all of them finish, so a stopped load is redone next time.
		for (var i = 0; i < effectList.Count; i++) {
			yield return this.effectManager.LoadEffectPrehabStart(effectList[i], quality);
		}
		this.effectLoadedSkillList.Add(element);
	}

	/// <summary>
	/// 指定された武器種での、技能ツリーのスキルの演出リストを取得する
	/// </summary>
	/// <returns>The effect list.</returns>
	/// <param name="skill">Skill tree node.</param>
	/// <param name="right_weapon_type">Right weapon type.</param>
	/// <param name="left_weapon_type">Left weapon type.</param>
	private static List<EffectElement> GetEffectElementsFromSkillTree(SkillTreeNodeElement skill,
		int right_weapon_type, int left_weapon_type)
	{
		// The skill item's ids are expanded with derived skills for the weapon categories, then
		// mapped to their effects.
		var skillidList = skill.skillItem.GetSkillIds();
		var skillList = SkillElement.GetSkillElementsAddDeriveSkills(skillidList, right_weapon_type, left_weapon_type);
		return SkillElement.GetEffectsBySkills(skillList);
	}

	private static List<EffectElement> GetEffectElementsFromSkillTreeList(List<SkillTreeNodeElement> skillList,
		int right_weapon_type, int left_weapon_type)
	{
		// Collects every skill item's ids without duplicates, so each effect is requested once for
		// the whole list.
		var skillIds = new List<string>();
		for (var i = 0; i < skillList.Count; i++)
		{
			var skillItem = skillList[i].skillItem;
			AddRangeUnique(skillIds, skillItem.GetSkillIds());
		}
		var skillElements = SkillElement.GetSkillElementsAddDeriveSkills(skillIds, right_weapon_type, left_weapon_type);
		return SkillElement.GetEffectsBySkills(skillElements);
	}

	private void SetHelpBookElement()
	{
        // The help entry is looked up by window name, which depends on whether this is the
        // second-job screen.
        var id = this.mode == Mode.Second ? UiWindowNameEnum.SecondJobChangeMenu : UiWindowNameEnum.JobChangeWindow;

		var contentData = GlobalResources.instance.contentInviteData.Find(id);
		if(contentData.HasValue){
			if(contentData.Value.isEnable){
				this.helpBookElement = GlobalResources.instance.helpBookData.find(contentData.Value.help_book_id);
			}
		}
		// The help button is hidden when there is no content entry, the entry is disabled, or no
		// book is found.
		if(this.helpBookElement == null){
			this.buttonPanel.helpButton.SetActive(false);
		}
	}

	/// <summary>
	/// Appends items not already present and keeps their order. Because it checks inst after each
	/// add, duplicates inside target are skipped too. Example: inst [a] with target [a, b, b] gives
	/// [a, b].
	/// </summary>
	private static void AddRangeUnique<T>(List<T> inst, IList<T> target)
	{
		for (var i = 0; i < target.Count; i++)
		{
			if (inst.Contains(target[i]))
			{
				continue;
			}
			inst.Add(target[i]);
		}
	}
}
