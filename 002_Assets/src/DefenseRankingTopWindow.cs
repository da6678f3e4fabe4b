/*
 * Builds a defense ranking screen that fills a fixed pool of ranking bars and forwards every user
 * action out through public events, so it holds no ranking data of its own. Awake fills the static
 * labels from the string table, creates the bar pool, routes page changes from the page control to
 * onUpdatePage, and then builds cursor focus. The owning code listens to the events, works out the
 * page's entries, and pushes them back through CalcMaxPage, SetElements, SetCategory and SetWeek.
 * Bars are reused across pages and never destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class DefenseRankingTopWindow : UiPanelControl {
	[SerializeField]
	private UILabel _leftTitleLabel;
	private UILabel leftTitleLabel { get { return _leftTitleLabel; } }
	
	[SerializeField]
	private UILabel _rightTitleLabel;
	private UILabel rightTitleLabel { get { return _rightTitleLabel; } }

	[SerializeField]
	private UILabel _closeButtonLabel;
	private UILabel closeButtonLabel { get { return _closeButtonLabel; } }

	[SerializeField]
	private UILabel _courseLabel;
	private UILabel courseLabel { get { return _courseLabel; } }

	[SerializeField]
	private UILabel _courseValueLabel;
	private UILabel courseValueLabel { get { return _courseValueLabel; } }

	[SerializeField]
	private UILabel _spanLabel;
	private UILabel spanLabel { get { return _spanLabel; } }

	[SerializeField]
	private UILabel _spanValueLabel;
	private UILabel spanValueLabel { get { return _spanValueLabel; } }

	[SerializeField]
	private UILabel _descriptionLabel;
	private UILabel descriptionLabel { get { return _descriptionLabel; } }

	[SerializeField]
	private UILabel _descriptionButtonLabel;
	private UILabel descriptionButtonLabel { get { return _descriptionButtonLabel; } }

	[SerializeField]
	private UILabel _roomNameLabel;
	private UILabel roomNameLabel { get { return _roomNameLabel; } }

	[SerializeField]
	private UILabel _roomScoreLabel;
	private UILabel roomScoreLabel { get { return _roomScoreLabel; } }

	[SerializeField]
	private GameObject _courseButton;
	private GameObject courseButton { get { return _courseButton; } }

	[SerializeField]
	private GameObject _spanButton;
	private GameObject spanButton { get { return _spanButton; } }

	[SerializeField]
	private GameObject _descriptionButton;
	private GameObject descriptionButton { get { return _descriptionButton; } }

	[SerializeField]
	private GameObject _closeButton;
	private GameObject closeButton { get { return _closeButton; } }


	public class ClickEvent : UnityEvent { public ClickEvent() {} }
	private ClickEvent _onClickClose = new ClickEvent();
	public ClickEvent onClickClose { get { return _onClickClose; } }
	private ClickEvent _onClickWeek = new ClickEvent();
	public ClickEvent onClickWeek { get { return _onClickWeek; } }
	private ClickEvent _onClickScale = new ClickEvent();
	public ClickEvent onClickScale { get { return _onClickScale; } }
	private ClickEvent _onClickDetail = new ClickEvent();
	public ClickEvent onClickDetail { get { return _onClickDetail; } }
	public class BarClickEvent : UnityEvent<DefenseElement, DefenseRankingResponsePacket> { public BarClickEvent() {} }
	private BarClickEvent _onClickBar = new BarClickEvent();
	public BarClickEvent onClickBar { get { return _onClickBar; } }
	public class UpdatePageEvent : UnityEvent<int> { public UpdatePageEvent() {} }
	private UpdatePageEvent _onUpdatePage = new UpdatePageEvent();
	public UpdatePageEvent onUpdatePage { get { return _onUpdatePage; } }


	/// <summary>
	/// Virtual so a subclass can change the pool size. CreateBar reads it once for the array
	/// length, and every loop in this class runs up to it.
	/// </summary>
	public virtual int MaxBarCount { get { return 10; } }
	private DefenseRankingKindBar[] roomBars { get; set; }

	[SerializeField]
	private UIGrid _barRoot;
	private UIGrid barRoot { get { return _barRoot; } }

	[SerializeField]
	private UIDraggablePanel _dragCom;
	private UIDraggablePanel dragCom { get { return _dragCom; } }

	[SerializeField]
	private BarPageControl _barPageControl;
	private BarPageControl barPageControl { get { return _barPageControl; } }

	/// <summary>
	/// Passes straight through to the page control, so setting it changes the control's page.
	/// </summary>
	public int currentPage { get { return barPageControl.NowPage; } set { barPageControl.NowPage = value; } }

	public int maxPage { get { return barPageControl.MaxPage; } }

	protected override void Awake() {
		base.Awake();
		
		leftTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)5760);
		rightTitleLabel.text = StringTable.GetStringTable((StringTable.TableData)5712);
		courseLabel.text = StringTable.GetStringTable((StringTable.TableData)5721);
		spanLabel.text = StringTable.GetStringTable((StringTable.TableData)5757);
		descriptionLabel.text = StringTable.GetStringTable((StringTable.TableData)5762);
		descriptionButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)5725);
		roomNameLabel.text = StringTable.GetStringTable((StringTable.TableData)5778);
		roomScoreLabel.text = StringTable.GetStringTable((StringTable.TableData)5779);
		closeButtonLabel.text = StringTable.GetStringTable((StringTable.TableData)0);

		// Must run before SetFocus, because GetFocusObjList converts roomBars and would fail on a
		// null array.
		CreateBar();

		// A page change in the control only raises onUpdatePage; the listener must then call
		// SetElements with that page's slice.
		barPageControl.UpdateFunc = onUpdatePage.Invoke;

		SetFocus();
	}
	public override void OnBackKey() {
		onClickClose.Invoke();
	}
	public override void OnChildClick(GameObject component) {
		if (component == closeButton) {
			onClickClose.Invoke();
		} else if (component == spanButton) {
			// The span button raises onClickWeek and the course button raises onClickScale, so the
			// event names do not match the button names.
			onClickWeek.Invoke();
		} else if (component == courseButton) {
			onClickScale.Invoke();
		} else if (component == descriptionButton) {
			onClickDetail.Invoke();
		}
	}

	private void CreateBar() {
		GameObject prefab = (GameObject)Resources.Load("ui/Defense/DefenseRankingKindBar");
		roomBars = new DefenseRankingKindBar[MaxBarCount];
		for (int i = 0; i < MaxBarCount; i++) {
			roomBars[i] = CommonApiBase.CreatePreUI(prefab, barRoot.transform).GetComponent<DefenseRankingKindBar>();
			roomBars[i].gameObject.SetActive(false);
			// Each bar's own click is forwarded as onClickBar, carrying whatever element and
			// packet the bar holds at that moment.
			roomBars[i].onClick.AddListener(onClickBar.Invoke);
		}
	}
	public void DisableBars() {
		for (int i = 0; i < MaxBarCount; i++) {
			DefenseRankingKindBar bar = roomBars[i];
			// Clearing element and packet keeps a hidden bar from reporting stale data if it is
			// clicked or read later.
			bar.element = null;
			bar.packet = null;
			bar.gameObject.SetActive(false);
		}
	}
	public void CalcMaxPage(int length, int barCount) {
		barPageControl.CalcMaxPage(length, barCount);
	}
	
	/// <summary>
	/// Expects only the current page's entries, and elements must not be null. Entries past
	/// MaxBarCount are ignored. For example, 3 entries activate bars 0 to 2 and hide bars 3 to 9.
	/// </summary>
	public void SetElements(KeyValuePair<DefenseElement, DefenseRankingResponsePacket>[] elements) {
		for (int i = 0; i < MaxBarCount; i++) {
			DefenseRankingKindBar bar = roomBars[i];
			if (i >= elements.Length) {
				bar.element = null;
				bar.packet = null;
				bar.gameObject.SetActive(false);
			}
			else {
				bar.element = elements[i].Key;
				bar.packet = elements[i].Value;
				bar.gameObject.SetActive(true);
			}
		}
		// Asks the grid to lay out again, because the set of active bars may have changed, and
		// then resets the scroll position to its origin.
		barRoot.repositionNow = true;
		dragCom.SetDragAmount(0f, 0f, false);
	}
	public void SetCategory(DefenseElement.Category category) {
		switch (category) {
			case DefenseElement.Category.HellFire:
				courseValueLabel.text = StringTable.GetStringTable((StringTable.TableData)5722);
				break;
			case DefenseElement.Category.BlackFire:
				courseValueLabel.text = StringTable.GetStringTable((StringTable.TableData)5723);
				break;
			case DefenseElement.Category.FieryFire:
				courseValueLabel.text = StringTable.GetStringTable((StringTable.TableData)5724);
				break;
			// An unlisted category leaves the label's previous text as it was; SetWeek behaves the
			// same way.
			default:
				break;
		}
	}
	public void SetWeek(DefenseAcceptanceMode.Week week) {
		switch (week) {
			case DefenseAcceptanceMode.Week.This:
				spanValueLabel.text = StringTable.GetStringTable((StringTable.TableData)5758);
				break;
			case DefenseAcceptanceMode.Week.Last:
				spanValueLabel.text = StringTable.GetStringTable((StringTable.TableData)5759);
				break;
			default:
				break;
		}
	}


	private void SetFocus() {
		UIFocusableComponent focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
		// Focus covers the buttons, the pooled bars and the page control's objects, and starts on
		// the close button.
		focus.SelectObject(closeButton);
	}
	private List<GameObject> GetFocusObjList() {
		var result = new List<GameObject>();
		result.Add(courseButton);
		result.Add(spanButton);
		result.Add(descriptionButton);
		result.Add(closeButton);
		result.AddRange(Array.ConvertAll(roomBars, bar => bar.gameObject));
		result.AddRange(barPageControl.GetFocusObjList());
		return result;
	}
}
