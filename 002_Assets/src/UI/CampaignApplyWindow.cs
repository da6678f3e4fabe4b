/*
 * The campaign-application panel. It lists campaigns as clickable bars, shows the selected one's
 * name and detail text, and turns clicks on bars, buttons and the back key into events.
 * CampaignApplyControl listens to those events. Bars come from a prefab and are pooled:
 * SetElements creates only as many more as the new data needs, and hides any surplus instead of
 * destroying it. SetDetailElement keeps the bar highlight, the apply and URL buttons and the
 * detail labels matched to one selection.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using CampaignApplyBarData = UI.CampaignApplyControl.CampaignApplyBarData;

namespace UI
{
	public class CampaignApplyWindow : UiPanelControl {

		/// <summary>
		/// Events raised by the panel. CampaignApplyControl adds and removes its handlers on them.
		/// </summary>
		public class ButtonClickEvent : UnityEvent { }
		public class BarClickEvent : UnityEvent<CampaignApplyBarData>{ }

		[SerializeField]
		private UILabel _leftTitleLabel;
		[SerializeField]
		private UILabel _rightTitleLabel;
		[SerializeField]
		private UILabel _urlButtonLabel;
		[SerializeField]
		private UILabel _applyButtonLabel;
		[SerializeField]
		private UILabel _closeButtonLabel;
		[SerializeField]
		private UILabel _detailLabel;
		[SerializeField]
		private GameObject _urlButton;
		[SerializeField]
		private GameObject _applyButton;
		[SerializeField]
		private GameObject _closeButton;
		[SerializeField]
		private BoxCollider _applyButtonCollider;
		[SerializeField]
		private UISprite _applyButtonSprite;

		[SerializeField]
		private UIGrid _barRoot;

		private UIFocusableComponent focus;

		/// <summary>
		/// Grey applied to the apply button's label and sprite when applying is unavailable.
		/// </summary>
		private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

		private UILabel leftTitleLabel { get{ return _leftTitleLabel; }}
		private UILabel rightTitleLabel { get{ return _rightTitleLabel; }}
		private UILabel urlButtonLabel { get{ return _urlButtonLabel; }}
		private UILabel applyButtonLabel { get{ return _applyButtonLabel; }}
		private UILabel closeButtonLabel { get{ return _closeButtonLabel; }}
		private UILabel detailLabel { get{ return _detailLabel; }}
		private GameObject urlButton { get{ return _urlButton; }}
		private GameObject applyButton { get{ return _applyButton; }}
		private GameObject closeButton { get{ return _closeButton; }}
		private BoxCollider applyButtonCollider{ get{ return _applyButtonCollider; }}
		private UISprite applyButtonSprite{ get{ return _applyButtonSprite; }}
		private UIGrid barRoot { get{ return _barRoot; }}

		private ButtonClickEvent _onClickUrl = new ButtonClickEvent();
		private ButtonClickEvent _onClickApply = new ButtonClickEvent();
		private ButtonClickEvent _onClickClose = new ButtonClickEvent();
		private BarClickEvent _onClickBar = new BarClickEvent();

		/// <summary>
		/// Pool of bar instances. It grows in CreateBars and is never shrunk.
		/// </summary>
		private List<CampaignApplyBar> barList { get; set; }

		protected override void Awake()
		{
			barList = new List<CampaignApplyBar>();

			base.Awake();

			leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_1006_DUMMY);
			urlButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_1021_DUMMY);
			applyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_1010_DUMMY);
			closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_0_DUMMY);

			// The apply and URL buttons stay hidden until a campaign is selected.
			SetButtonsActive(false);
		}

		/// <summary>
		/// Maps a clicked child to its event. Bars are not matched here because each bar raises
		/// onClickBar itself.
		/// </summary>
		public override void OnChildClick(GameObject component)
		{
			if (component == closeButton) {
				onClickClose.Invoke();
			} else if (component == urlButton) {
				onClickUrl.Invoke();
			} else if (component == applyButton) {
				onClickApply.Invoke();
			}
		}

		/// <summary>
		/// The back key acts as the close button.
		/// </summary>
		public override void OnBackKey()
		{
			onClickClose.Invoke();
		}

		public virtual ButtonClickEvent onClickUrl{ get { return _onClickUrl; } }
		public virtual ButtonClickEvent onClickApply{ get { return _onClickApply; } }
		public virtual ButtonClickEvent onClickClose{ get { return _onClickClose; } }
		public virtual BarClickEvent onClickBar{ get { return _onClickBar; } }

		public void SetElements(CampaignApplyBarData[] datas)
		{
			// With no data, at least one bar is kept, cleared and deselected, and every other
			// pooled bar is hidden.
			if (datas.Length == 0)
			{
				if (barList.Count == 0)
				{
					CreateBars(1);
				}
				barList[0].data = null;
				barList[0].NonSelect();
				for (int i = 1; i < barList.Count; ++i)
				{
					barList[i].gameObject.SetActive(false);
				}

				rightTitleLabel.text = string.Empty;
				detailLabel.text = string.Empty;

				SetDetailElement(null);
			}
			else
			{
				// Creates only the shortfall. For example, 3 pooled bars and 5 entries create 2
				// more. With 2 entries, bars 2 and up are hidden instead.
				int createCount = datas.Length - barList.Count;

				if (createCount > 0)
				{
					CreateBars(createCount);
				}
				for (int i = 0; i < barList.Count; ++i)
				{
					if (datas.Length > i)
					{
						barList[i].data = datas[i];
						barList[i].gameObject.SetActive(true);
						barList[i].NonSelect();
					}
					else
					{
						barList[i].gameObject.SetActive(false);
					}
				}
				// Makes the grid re-lay out its visible bars and rebuilds keyboard or pad focus
				// for the new set.
				barRoot.repositionNow = true;
				SetFocus();
			}
		}

		public void SetDetailElement(CampaignApplyBarData data)
		{
			for (int i = 0; i < barList.Count; ++i)
			{
				// Bars are matched by reference, so only the same CampaignApplyBarData instance
				// given to SetElements is highlighted.
				if (data != null && data == barList[i].data)
				{
					barList[i].Select();
				}
				else
				{
					barList[i].NonSelect();
				}
			}

			if (data == null)
			{
				SetButtonsActive(false);
				SetApplyButtonActive(false);

				rightTitleLabel.text = string.Empty;
				detailLabel.text = string.Empty;
			}
			else
			{
				SetButtonsActive(true);
				// An already-applied campaign keeps the buttons visible but disables apply.
				SetApplyButtonActive(!data.isApplied);

				rightTitleLabel.text = data.element.name;
				detailLabel.text = CampaignApplyControl.CreateDetailText(data.element);
			}
		}

		/// <summary>
		/// Disabling the collider blocks clicks. The grey colours and the alternate label show the
		/// disabled state.
		/// </summary>
		private void SetApplyButtonActive(bool isActive)
		{
			applyButtonCollider.enabled = isActive;
			if (isActive)
			{
				applyButtonLabel.color = Color.white;
				applyButtonSprite.color = Color.white;

				applyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_1010_DUMMY);
			}
			else
			{
				applyButtonLabel.color = OFF_BUTTON_COLOR;
				applyButtonSprite.color = OFF_BUTTON_COLOR;

				applyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_1018_DUMMY);
			}
		}

		/// <summary>
		/// Loads the bar prefab once per call. SetParent with false keeps the prefab's local
		/// transform under the grid.
		/// </summary>
		private void CreateBars(int createCount)
		{
			GameObject barObj = (GameObject)Resources.Load("ui/CampaignApply/CampaignApplyBar");
			for (int i = 0; i < createCount; ++i)
			{
				GameObject obj = Instantiate(barObj);
				obj.transform.SetParent(barRoot.transform, false);

				CampaignApplyBar bar = obj.GetComponent<CampaignApplyBar>();
				// Every bar forwards its click straight to onClickBar.
				bar.onClick.AddListener(onClickBar.Invoke);

				barList.Add(bar);
			}
		}

		/// <summary>
		/// Shows or hides only apply and URL. Close stays visible.
		/// </summary>
		public void SetButtonsActive(bool isActive)
		{
			applyButton.gameObject.SetActive(isActive);
			urlButton.gameObject.SetActive(isActive);
		}

		private void SetFocus()
		{
			focus = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Default, gameObject);
		}

		/// <summary>
		/// Focus order is every pooled bar, including hidden ones, then close, apply and URL.
		/// </summary>
		private List<GameObject> GetFocusObjList()
		{
			List<GameObject> list = new List<GameObject>();

			for (int i = 0; i < barList.Count; ++i)
			{
				list.Add(barList[i].gameObject);
			}
			list.Add(closeButton);
			list.Add(applyButton);
			list.Add(urlButton);

			return list;
		}
	}
}
