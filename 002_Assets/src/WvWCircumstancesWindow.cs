/*
 * Builds a WvW status screen made of a left menu and three panels (force info, occupation info and
 * recent log), and switches which panel is visible. Create loads one of two UI prefabs according
 * to a platform flag. It then wires the button actions in Init, registers cursor focus and hides
 * every panel. Finally it starts a coroutine that fills the log text, waits for the occupation and
 * force controllers to update, and then shows the force panel. SetWindowType is where panel
 * visibility is toggled. Closing restores the main UI and destroys the whole object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// WvW状況画面
/// </summary>
public class WvWCircumstancesWindow : MonoBehaviour
{
	/// <summary>ウィンドウ種類</summary>
	public enum WindowType
	{
		Hidden, // UI非表示
		ForceInfo, // 陣営情報
		Occupation, // 占拠情報
		RecentLog, // 最近のログ
	}

	private const string RESOURCE_PATH = "ui/WvW/WvWCircumstancesWindow";
	private const string RESOURCE_PATH2 = "ui/WvW/WvWCircumstancesWindow2";

	[SerializeField]
	private UISprite m_BackGroundSprite;

	[SerializeField]
	private WvWLeftMenuWindow m_LeftMenuWindow;

	[SerializeField]
	private WvWForceWindow m_ForceWindow;

	[SerializeField]
	private WvWOccupationWindow m_OccupationWindow;

	[SerializeField]
	private WvWInformationWindow m_RecentLogWindow;

	/// <summary> 陣営情報 </summary>
	private WvWForceInfoControler m_Force = new WvWForceInfoControler();

	/// <summary> 占拠情報 </summary>
	private WvWOccupationControler m_Occupation = new WvWOccupationControler();

	// ===========================================================

	public WvWLeftMenuWindow LeftMenuWindow { get { return m_LeftMenuWindow; } }
	public WvWForceWindow ForceWindow { get { return m_ForceWindow; } }
	public WvWOccupationWindow OccupationWindow { get { return m_OccupationWindow; } }
	public WvWInformationWindow RecentLogWindow { get { return m_RecentLogWindow; } }

	/// <summary> 陣営情報 </summary>
	public WvWForceInfoControler Force { get { return m_Force; } }

	/// <summary>
	/// 生成
	/// </summary>
	/// <returns></returns>
	public static WvWCircumstancesWindow Create()
	{
		// Both prefab paths must have this component on their root, because the result of
		// GetComponent is used immediately and Init would throw on null.
		string resPath = AvabelSetting.Instance.GetDataOnPlatform().IsNewVerWvWCircumstancesWindow
			? RESOURCE_PATH2 : RESOURCE_PATH;
		GameObject root = CommonApiBase.CreateUi("UI Root (2D)", resPath);
		WvWCircumstancesWindow window = root.GetComponent<WvWCircumstancesWindow>();
		window.Init();
		// Init must run first so the left menu buttons exist for focus registration. HiddenWindow
		// keeps every panel off until OpenWindowTask has loaded data and calls ShowForceWindow.
		window.SetFocus();
		window.HiddenWindow();
		window.OpenWindow();

		return window;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		// メニュー非表示
		UIManager.MainUIVisible = false;

		// The child windows are initialised before their texts and actions are assigned below.
		m_LeftMenuWindow.Init();
		m_ForceWindow.Init();
		m_OccupationWindow.Init();
		m_RecentLogWindow.Init();

		// 各項目の名前設定
		m_LeftMenuWindow.TitleText = StringTable.GetStringTable(StringTable.TableData.WvWCircumstancesWindow_WvWState);    // WvW状況
		m_LeftMenuWindow.Button1Text = StringTable.GetStringTable(StringTable.TableData.WvWCircumstancesWindow_ForceInfo);	// 陣営情報
		m_LeftMenuWindow.Button2Text = StringTable.GetStringTable(StringTable.TableData.WvWCircumstancesWindow_OcuupationInfo);    // 占拠情報
		m_LeftMenuWindow.Button3Text = StringTable.GetStringTable(StringTable.TableData.WvWCircumstancesWindow_RecentLog);  // 最近のログ

		m_RecentLogWindow.TitleText = StringTable.GetStringTable(StringTable.TableData.WvWCircumstancesWindow_RecentLog);   // 最近のログ

		// ボタン押したときの処理
		LeftMenuWindow.SetAction(WvWLeftMenuWindow.UIEventType.Button1Click, ShowForceWindow);
		LeftMenuWindow.SetAction(WvWLeftMenuWindow.UIEventType.Button2Click, ShowOccupationWindow);
		LeftMenuWindow.SetAction(WvWLeftMenuWindow.UIEventType.Button3Click, ShowRecentLogWindow);
		// On the left menu both the close button and the back key close the whole screen. In the
		// occupation view the back key only returns to the force view.
		LeftMenuWindow.SetAction(WvWLeftMenuWindow.UIEventType.CloseButtonClick, CloseWindow);
		LeftMenuWindow.SetAction(WvWLeftMenuWindow.UIEventType.BackKey, CloseWindow);
		OccupationWindow.SetAction(WvWOccupationWindow.UIEventType.CloseButtonClick, CloseWindow);
		OccupationWindow.SetAction(WvWOccupationWindow.UIEventType.BackKey, ShowForceWindow);
		OccupationWindow.SetAction(WvWOccupationWindow.UIEventType.OccupationMapIcon, OccupationMapIcon);
	}

	/// <summary>
	/// ウィンドウを開く
	/// </summary>
	private void OpenWindow()
	{
		StartCoroutine(OpenWindowTask());
	}

	#region ウィンドウ表示設定

	/// <summary>
	/// ウィンドウを非表示状態にする
	/// </summary>
	private void HiddenWindow()
	{
		SetWindowType(WindowType.Hidden);
	}

	/// <summary>
	/// 陣営情報表示
	/// </summary>
	private void ShowForceWindow()
	{
		SetWindowType(WindowType.ForceInfo);
	}

	/// <summary>
	/// 占拠情報表示
	/// </summary>
	private void ShowOccupationWindow()
	{
		SetWindowType(WindowType.Occupation);
	}

	/// <summary>
	/// 戦場ログ表示
	/// </summary>
	private void ShowRecentLogWindow()
	{
		SetWindowType(WindowType.RecentLog);
	}

	/// <summary>
	/// ウィンドウを閉じる
	/// </summary>
	private void CloseWindow()
	{
		// Undoes the main UI hiding done in Init and clears the invalidGamePlay flag before the
		// object is destroyed.
		UIManager.MainUIVisible = true;
		SceneManager.invalidGamePlay = false;
		Destroy(gameObject);
	}

	/// <summary>
	/// 　占拠情報内のマップアイコンのタップ時の処理
	/// </summary>
	private void OccupationMapIcon()
	{
		// The tapped icon index is resolved against m_Occupation, the same controller passed to
		// SetFieldInfo in OpenWindowTask, so the icons and the field list come from one update.
		var windowButtonClickField = m_Occupation.GetWvWField(m_OccupationWindow.SelectMapIconObjectIndex);
		m_OccupationWindow.SetForce(windowButtonClickField.AreaInfo.Value.force_no);
		// If the field is not found in the master data, the map name label keeps its previous
		// text.
		FieldElement fieldElement = GlobalResources.instance.fieldData.find(windowButtonClickField.AreaInfo.Value.field_no);
		if (fieldElement != null)
		{
			m_OccupationWindow.SetMapName(fieldElement.field_jname);
		}

		WvWObjectElement wvwObjectElement = GlobalResources.instance.wvwObjectData.FindObeliskByFieldID(windowButtonClickField.AreaInfo.Value.field_no);
		if (wvwObjectElement != null)
		{
			// The monster is looked up through the mobNos entry keyed by WvWForceType.NONE, and
			// its name and status_mhp feed the labels below.
			Monster monster = GlobalResources.instance.monsterData.find(wvwObjectElement.mobNos[WvWForceType.NONE]);
			if (monster != null)
			{
				m_OccupationWindow.SetOccupationObjectName(monster.monster_jname);
				if (windowButtonClickField.ObjInfo != null)
				{
					// oBJのmhpが0の場合はmonster_mstのstatus_mhpを使う
					var wvwFieldObject = windowButtonClickField.ObjInfo.Value;
					// For example, mhp 0 with status_mhp 5000 and damege 1200 shows 3800, while
					// mhp 8000 with damege 1200 shows 6800.
					var mhp = wvwFieldObject.mhp > 0 ? wvwFieldObject.mhp : monster.status_mhp;
					m_OccupationWindow.SetHP(mhp - wvwFieldObject.damege);
				}
				else
				{
					// Without object info no damage is known, so the master HP is shown unchanged.
					m_OccupationWindow.SetHP(monster.status_mhp);
				}
			}
			else
			{
				// If either the obelisk entry or its monster is missing, the panel shows "***" and
				// HP 0.
				m_OccupationWindow.SetOccupationObjectName("***");
				m_OccupationWindow.SetHP(0);
			}
		}
		else
		{
			m_OccupationWindow.SetOccupationObjectName("***");
			m_OccupationWindow.SetHP(0);
		}

		// field_pc_numが取得できてない場合占拠情報、パーティー情報更新しない
		if (windowButtonClickField.FieldInfo != null)
		{
			var fieldInfo = windowButtonClickField.FieldInfo.Value;
			// force_no and force_pc_num are parallel arrays: the position of a force's number in
			// force_no selects its player count. FindIndex returns -1 when the number is absent,
			// and an index past the end of force_pc_num also counts as absent, so either case
			// shows 0.
			var redIndex = Array.FindIndex(fieldInfo.force_no, forceNo => forceNo == (int)WvWForceType.RED);
			var blueIndex = Array.FindIndex(fieldInfo.force_no, forceNo => forceNo == (int)WvWForceType.BLUE);
			var greenIndex = Array.FindIndex(fieldInfo.force_no, forceNo => forceNo == (int)WvWForceType.GREEN);
			var fieldInfoCount = fieldInfo.force_pc_num.Length;
			var redExist = redIndex >= 0 && redIndex < fieldInfoCount;
			var blueExist = blueIndex >= 0 && blueIndex < fieldInfoCount;
			var greenExist = greenIndex >= 0 && greenIndex < fieldInfoCount;
			var redForceNum = redExist ? fieldInfo.force_pc_num[redIndex] : 0;
			var blueForceNum = blueExist ? fieldInfo.force_pc_num[blueIndex] : 0;
			var greenForceNum = greenExist ? fieldInfo.force_pc_num[greenIndex] : 0;

			m_OccupationWindow.SetForceNum(redForceNum, blueForceNum, greenForceNum);
		}
		else
		{
			m_OccupationWindow.SetForceNum(0, 0, 0);
		}
	}

	#endregion ウィンドウ表示設定

	// ===========================================================
	/// <summary>
	/// ウィンドウを開く
	/// </summary>
	/// <returns></returns>
	private IEnumerator OpenWindowTask()
	{
		// If the force window reference is missing, the coroutine ends before the connect dialog
		// is created, and every panel stays hidden.
		if (m_ForceWindow == null)
		{
			yield break;
		}

		// 情報を更新中なので通信ブロック設定
		CommonUtilBase.CreateConnectDialog();

		// 最近のログ表示
		if (WvWLog.Instance != null && WvWLog.Instance.Log.Count > 0)
		{
			// Each log line is appended with a trailing newline, so ["a","b"] becomes "a\nb\n". A
			// null or empty log shows the no-log string instead.
			m_RecentLogWindow.InfoText = string.Empty;
			foreach (string val in WvWLog.Instance.Log)
			{
				m_RecentLogWindow.InfoText += val + '\n';
			}
		}
		else
		{
			m_RecentLogWindow.InfoText = StringTable.GetStringTable(StringTable.TableData.WvWCircumstancesWindow_NoRecentLog);
		}

		// 占拠情報更新
		yield return m_Occupation.UpdateInfo();

		// The two updates run one after the other: the occupation panel is filled only once its
		// update finishes, and the force request starts after that.
		m_OccupationWindow.SetFieldInfo(m_Occupation);

		// 陣営情報更新
		yield return m_Force.UpdateForceInfo();

		// The player's team type is cast to int and passed with the force data.
		int myForce = (int)NetManager.inst.mainPlayer.teamType;

		m_ForceWindow.SetForceInfo(m_Force, myForce);

		// 陣営情報表示
		ShowForceWindow();

		// The connect dialog opened at the start is removed only here, after the force panel has
		// been shown.
		CommonUtilBase.DeleteConnectDialog();
		yield break;
	}

	/// <summary>
	/// Every case sets each panel explicitly, so the result does not depend on the previous state.
	/// Only the occupation view hides the left menu and background, takes focus and starts the icon
	/// coroutine. That coroutine runs on this component, so it stops when this object is destroyed.
	/// </summary>
	private void SetWindowType(WindowType windowType)
	{
		switch (windowType)
		{
			case WindowType.Hidden:
				SetLeftMenuActive(false);
				m_ForceWindow.gameObject.SetActive(false);
				m_OccupationWindow.gameObject.SetActive(false);
				m_RecentLogWindow.gameObject.SetActive(false);
				break;
			case WindowType.ForceInfo:
				SetLeftMenuActive(true);
				m_OccupationWindow.gameObject.SetActive(false);
				m_RecentLogWindow.gameObject.SetActive(false);
				m_ForceWindow.gameObject.SetActive(true);
				break;
			case WindowType.Occupation:
				SetLeftMenuActive(false);
				m_ForceWindow.gameObject.SetActive(false);
				m_RecentLogWindow.gameObject.SetActive(false);
				m_OccupationWindow.gameObject.SetActive(true);
				m_OccupationWindow.SetFocus();
				StartCoroutine(m_OccupationWindow.SelectScrollMyMapIcon());
				break;
			case WindowType.RecentLog:
				SetLeftMenuActive(true);
				m_ForceWindow.gameObject.SetActive(false);
				m_OccupationWindow.gameObject.SetActive(false);
				m_RecentLogWindow.gameObject.SetActive(true);
				break;
		}
	}

	/// <summary>
	/// Created on the first SetFocus call and reused; later calls only reset the selection.
	/// </summary>
	private UIFocusableComponent m_FocusCom;

	public void SetFocus()
	{
		if (m_FocusCom == null)
		{
			// フォーカス登録
			m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
					(m_LeftMenuWindow.GetButtons().ToArray())
				, UIFocusableComponent.OperationMode.Cursor, this.gameObject);

			// The cancel key moves the cursor to the close button instead of closing the screen
			// directly.
			m_FocusCom.onCancelKeyAction = () =>
			{
				// BackKeyを押したボタンを選択状態にする
				m_FocusCom.SelectObject(m_LeftMenuWindow.CloseButtonObject, false);
			};
		}

		// フォーカスリセット
		m_FocusCom.SelectReset();
	}

	/// <summary>
	/// 左メニューの表示非表示
	/// </summary>
	/// <param name="isActive">表示非表示</param>
	private void SetLeftMenuActive(bool isActive)
	{
		m_LeftMenuWindow.gameObject.SetActive(isActive);
		m_BackGroundSprite.gameObject.SetActive(isActive);        // BackGroundは固定ビューのときに使わないので左メニューの非表示に併せる
	}
}
