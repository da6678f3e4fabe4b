using System.Collections.Generic;
using UnityEngine;

public class DefenseCreateWindow : UiPanelControl {

	/// <summary>
	/// Gets or sets the left title label.
	/// 左タイトルラベル
	/// </summary>
	[SerializeField] private UILabel _leftTitleLabel;
	private UILabel leftTitleLabel { get { return _leftTitleLabel; } }

	/// <summary>
	/// Gets or sets the right title label.
	/// 右タイトルラベル
	/// </summary>
	[SerializeField] private UILabel _rightTitleLabel;
	private UILabel rightTitleLabel { get { return _rightTitleLabel; } }

	/// <summary>
	/// Gets or sets the scale button label.
	/// スケールボタンラベル
	/// </summary>
	[SerializeField] private UILabel _scaleButtonLabel;
	private UILabel scaleButtonLabel { get { return _scaleButtonLabel; } }

	/// <summary>
	/// Gets or sets the close button label.
	/// 閉じるボタンラベル
	/// </summary>
	[SerializeField] private UILabel _closeButtonLabel;
	private UILabel closeButtonLabel { get { return _closeButtonLabel; } }

	/// <summary>
	/// Gets or sets the create button label.
	/// 作成ボタンラベル
	/// </summary>
	[SerializeField] private UILabel _createButtonLabel;
	private UILabel createButtonLabel { get { return _createButtonLabel; } }

	/// <summary>
	/// Gets or sets the scale label.
	/// スケールラベル
	/// </summary>
	[SerializeField] private UILabel _scaleLabel;
	private UILabel scaleLabel { get { return _scaleLabel; } }

	/// <summary>
	/// Gets or sets the description label.
	/// 説明ラベル
	/// </summary>
	[SerializeField] private UILabel _descriptionLabel;
	private UILabel descriptionLabel { get { return _descriptionLabel; } }

	/// <summary>
	/// Gets or sets the member label.
	/// メンバーラベル
	/// </summary>
	[SerializeField] private UILabel _memberLabel;
	private UILabel memberLabel { get { return _memberLabel; } }

	/// <summary>
	/// Gets or sets the member value label.
	/// メンバー数ラベル
	/// </summary>
	[SerializeField] private UILabel _memberValueLabel;
	private UILabel memberValueLabel { get { return _memberValueLabel; } }

	/// <summary>
	/// Gets or sets the play time label.
	/// プレイ時間ラベル
	/// </summary>
	[SerializeField] private UILabel _playTimeLabel;
	private UILabel playTimeLabel { get { return _playTimeLabel; } }

	/// <summary>
	/// Gets or sets the play time value label.
	/// プレイ時間数ラベル
	/// </summary>
	[SerializeField] private UILabel _playTimeValueLabel;
	private UILabel playTimeValueLabel { get { return _playTimeValueLabel; } }

	/// <summary>
	/// Gets or sets the level label.
	/// 参加条件ラベル
	/// </summary>
	[SerializeField] private UILabel _levelLabel;
	private UILabel levelLabel { get { return _levelLabel; } }

	/// <summary>
	/// Gets or sets the level value label.
	/// 参加条件数ラベル
	/// </summary>
	[SerializeField] private UILabel _levelValueLabel;
	private UILabel levelValueLabel { get { return _levelValueLabel; } }

	/// <summary>
	/// Gets or sets the 必要アイテムラベル
	/// </summary>
	[SerializeField] private UILabel _needItemLabel;
	private UILabel needItemLabel { get { return _needItemLabel; } }

	/// <summary>
	/// Gets or sets the 必要アイテム数ラベル
	/// </summary>
	[SerializeField] private UILabel _needItemValueLabel;
	private UILabel needItemValueLabel { get { return _needItemValueLabel; } }

	/// <summary>
	/// Gets or sets the 準推薦度ラベル
	/// </summary>
	[SerializeField] private UILabel _supInspectionLabel;
	private UILabel supInspectionLabel { get { return _supInspectionLabel; } }

	/// <summary>
	/// Gets or sets the 準推薦度ラベル
	/// </summary>
	[SerializeField] private UILabel _supInspectionValueLabel;
	private UILabel supInspectionValueLabel { get { return _supInspectionValueLabel; } }

	/// <summary>
	/// Gets or sets the 条件推薦度ラベル
	/// </summary>
	[SerializeField] private UILabel _limitInspectionLabel;
	private UILabel limitInspectionLabel { get { return _limitInspectionLabel; } }

	/// <summary>
	/// Gets or sets the 条件推薦度ラベル
	/// </summary>
	[SerializeField] private UILabel _limitInspectionValueLabel;
	private UILabel limitInspectionValueLabel { get { return _limitInspectionValueLabel; } }

	/// <summary>
	/// Gets or sets the create button.
	/// 作成ボタン
	/// </summary>
	[SerializeField] private GameObject _createButton;
	private GameObject createButton { get { return _createButton; } }

	/// <summary>
	/// Gets or sets the close button.
	/// 閉じるボタン
	/// </summary>
	[SerializeField] private GameObject _closeButton;
	private GameObject closeButton { get { return _closeButton; } }

	/// <summary>
	/// Gets or sets the scale button.
	/// スケールボタン
	/// </summary>
	[SerializeField] private GameObject _scaleButton;
	private GameObject scaleButton { get { return _scaleButton; } }

	/// <summary>
	/// Gets or sets the on click bar.
	/// バークリックイベント
	/// </summary>
	private BarClickEvent _onClickBar = new BarClickEvent();
	public BarClickEvent onClickBar { get { return _onClickBar; } }
	public class BarClickEvent : UnityEngine.Events.UnityEvent<DefenseElement> {}

	/// <summary>
	/// Gets or sets the on create button.
	/// 作成ボタンクリックイベント
	/// </summary>
	private ClickEvent _onClickCreate = new ClickEvent();
	public ClickEvent onClickCreate { get { return _onClickCreate; } }

	/// <summary>
	/// Gets or sets the on scale button.
	/// スケールボタンクリックイベント
	/// </summary>
	private ClickEvent _onClickScale = new ClickEvent();
	public ClickEvent onClickScale { get { return _onClickScale; } }

	/// <summary>
	/// Gets or sets the on close button.
	/// 閉じるボタンクリックイベント
	/// </summary>
	private ClickEvent _onClickClose = new ClickEvent();
	public ClickEvent onClickClose { get { return _onClickClose; } }
	public class ClickEvent : UnityEngine.Events.UnityEvent {}

	/// <summary>
	/// Gets or sets the 必要アイテムルート
	/// </summary>
	[SerializeField] private GameObject _needItemPanelRoot;
	private GameObject needItemPanelRoot { get { return _needItemPanelRoot; } }

	/// <summary>
	/// Gets or sets the bar root.
	/// バーのルート
	/// </summary>
	[SerializeField] private UIGrid _barRoot;
	private UIGrid barRoot { get { return _barRoot; } }

	/// <summary>
	/// Gets or sets the drag panel.
	/// ドラッグパネル
	/// </summary>
	[SerializeField] private UIDraggablePanel _dragPanel;
	private UIDraggablePanel dragPanel { get { return _dragPanel; } }

	/// <summary>
	/// Awake this instance.
	/// 起動処理
	/// </summary>
	protected override void Awake() {
		base.Awake();

		barList = new List<DefenseKindBar>();

		// 表示テキスト設定
		leftTitleLabel.text			= StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_0);
		rightTitleLabel.text		= StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_6);
		scaleLabel.text				= StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_1);
		memberLabel.text			= StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_7);
		playTimeLabel.text			= StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_8);
		levelLabel.text				= StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_10);
		needItemLabel.text			= StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_12);
		createButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_13);
		closeButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.COMMON_1);

		supInspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_77);
		limitInspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_78);

		// イベント登録
		createButton.AddComponent<UiDelegateComponent>().OnClickEvent += onClickCreate.Invoke;
		closeButton.AddComponent<UiDelegateComponent>().OnClickEvent += onClickClose.Invoke;
		scaleButton.AddComponent<UiDelegateComponent>().OnClickEvent += onClickScale.Invoke;
	}

	public override void OnBackKey() {
		onClickClose.Invoke();
	}

	private List<DefenseKindBar> barList { get; set; }

	public void SetElements(DefenseElement[] elements) {
		int barDiff = elements.Length - barList.Count;
		if(barDiff > 0) {
			//　不足分のバーを作成しておく
			GameObject loadGameObject = (GameObject)Resources.Load("ui/Defense/DefenseKindBar");
			for(int i = 0; i < barDiff; ++i) {
				GameObject instantiateGameObject = Instantiate(loadGameObject);
				instantiateGameObject.transform.SetParent(barRoot.transform, false);
				var bar = instantiateGameObject.GetComponent<DefenseKindBar>();
				bar.onClick.AddListener(onClickBar.Invoke);
				barList.Add(bar);
			}
		}
		
		// バーの情報設定
		for(int i = 0; i < barList.Count; ++i) {
			if(elements.Length > i) {
				barList[i].element = elements[i];
				barList[i].gameObject.SetActive(true);
				barList[i].NonSelect();
			}else {
				barList[i].gameObject.SetActive(false);
			}
		}
		
		// ドラッグパネルをリセットしておかないと、魑魅魍魎の原因になる
		barRoot.repositionNow = true;
		dragPanel.SetDragAmount(0.0f, 0.0f, false);

		SetFocus();
	}

	public void SetCategory(DefenseElement.Category cate) {
		switch(cate) {
		case DefenseElement.Category.SCALE_SMALL:
			scaleButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_2);
			break;
		case DefenseElement.Category.SCALE_MIDDLE:
			scaleButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_3);
			break;
		case DefenseElement.Category.SCALE_LARGE:
			scaleButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_4);
			break;
		default:
			break;
		}
	}

	public void SetDetail(DefenseElement element) {
		if(element == null) {
			memberValueLabel.text			= string.Empty;
			playTimeValueLabel.text			= string.Empty;
			levelValueLabel.text			= string.Empty;
			needItemPanelRoot.SetActive(false);
			descriptionLabel.text			= string.Empty;

			supInspectionValueLabel.text	= string.Empty;
			limitInspectionValueLabel.text	= string.Empty;
			return;
		}

		memberValueLabel.text		= string.Format(
			StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_35),
			1,
			element.join_num
			);
		playTimeValueLabel.text		= string.Format(
			StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_53),
			element.limit_time_sec / 60
			);
		levelValueLabel.text		= string.Format(
			StringTable.GetStringTable(StringTable.TableData.DEFENSE_LIMIT_35),
			element.LimitLevelMin,
			element.LimitLevelMax
			);
		if(element.key_item == 0) {
			needItemPanelRoot.SetActive(false);
		}else {
			ItemElement item = GlobalResources.instance.itemData.find(element.key_item);
			needItemValueLabel.text = item.jpName;
			needItemPanelRoot.SetActive(true);
		}
		descriptionLabel.text		= element.description;

		supInspectionValueLabel.text = element.supInspection > 0 ? element.supInspection.ToString() : StringTable.GetStringTable(StringTable.TableData.COMMON_2977);
		supInspectionValueLabel.color = PlayerController.inst.playerStatus.Inspection >= element.supInspection ? Color.white : Color.yellow;
		limitInspectionValueLabel.text = element.limitInspection > 0 ? element.limitInspection.ToString() : StringTable.GetStringTable(StringTable.TableData.COMMON_2977);
		limitInspectionValueLabel.color = PlayerController.inst.playerStatus.Inspection >= element.limitInspection ? Color.white : Color.red;
	}

	public void SetSelect(DefenseElement element) {
		for(int i = 0; i < barList.Count; ++i) {
			if(barList[i].element == element) {
				barList[i].Select();
			}else {
				barList[i].NonSelect();
			}
		}
	}

	private UIFocusableComponent currentFocusCom { get; set; }

	private void SetFocus() {
		if(currentFocusCom) {
			currentFocusCom.SetParts(GetFocusObjList());
		}else {
			currentFocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
			currentFocusCom.SelectObject(closeButton);
		}
	}

	private List<GameObject> GetFocusObjList() {
		List<GameObject> result = new List<GameObject>();

		result.Add(scaleButton);
		result.AddRange(barList.ConvertAll(bar => bar.gameObject));
		result.Add(closeButton);
		result.Add(createButton);
		return result;
	}
}
