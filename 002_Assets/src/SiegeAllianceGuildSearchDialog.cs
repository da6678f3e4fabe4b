/*
 * Shows a modal keyword dialog for alliance search and reports the chosen action through a
 * callback. The caller calls Init right after creating it, passing the callback, the current
 * keyword and a z value. Start then fills the labels, applies the modal layout again and reruns
 * OnEnable so the Search button matches the prefilled text. Search, Reset, Back and the back key
 * each call the callback once and then destroy the dialog, so the caller sees the action before
 * the object is gone.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using System.Collections;

public class SiegeAllianceGuildSearchDialog : UiPanelControl {

	[SerializeField] private UIInput m_NameInput;
	[SerializeField] private GameObject m_SearchButton;

	[SerializeField] private UILabel m_TitleLabel;
	[SerializeField] private UILabel m_TapMessageLabel;
	[SerializeField] private UILabel m_SearchButtonLabel;
	[SerializeField] private UILabel m_ResetButtonLabel;
	[SerializeField] private UILabel m_BackButtonLabel;

	[SerializeField] private GameObject m_BackGround;

	private UISlicedSprite m_SearchButtonBack;

	public enum ButtonAction {
		Back,		//戻る→同盟一覧
		Search,		//検索 →同盟検索
		Reset,		//リセット→同盟一括
	}

	private float modalPosZ;
	/// <summary>
	/// Null until Init runs; each close path checks it, so the dialog still closes without one.
	/// </summary>
	private Action<ButtonAction, string> btnAction;

	public void Init(Action<ButtonAction, string> btnAct, string selectedKeyword, float z) {
		btnAction = btnAct;
		m_NameInput.text = selectedKeyword;
		modalPosZ = z;
		SetModal(z);
	}

	protected override void Awake() {
		base.Awake();

		// Cached here because OnEnable recolours it, and Unity runs OnEnable right after Awake, so
		// this lookup has to come first.
		m_SearchButtonBack = m_SearchButton.transform.Find("Background").GetComponent<UISlicedSprite>();

		this.SetFocus();
	}

	private IEnumerator Start() {
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_SEARCH_TITLE);
		m_TapMessageLabel.text = StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_SEARCH_TAP_MESSAGE);
		m_SearchButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_SEARCH_BUTTON);
		m_ResetButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_SEARCH_RESET);

		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_WORD_BACK);

		SetModal(modalPosZ);

		this.OnEnable();

		yield break;
	}

	/// <summary>
	/// Unity also calls this on activation, before Init has set the keyword. With non-empty text,
	/// the hint is hidden and Search is white and clickable. With empty or null text, the hint
	/// shows, Search is greyed and its collider is off.
	/// </summary>
	private void OnEnable() {
		if(!string.IsNullOrEmpty(m_NameInput.text)) {
			m_TapMessageLabel.enabled = false;
			m_SearchButtonLabel.color = Color.white;
			m_SearchButtonBack.color = Color.white;
			m_SearchButton.GetComponent<BoxCollider>().enabled = true;
		} else {
			m_TapMessageLabel.enabled = true;
			m_SearchButtonLabel.color = Color.gray;
			m_SearchButtonBack.color = Color.black;
			m_SearchButton.GetComponent<BoxCollider>().enabled = false;
		}
	}

	public override void OnChildClick(GameObject component) {
		switch(component.name) {
			case "NameInput":
				// Hides the hint while the user types; OnChildSubmit later recomputes it from the
				// text.
				m_TapMessageLabel.enabled = false;
				break;
			case "SearchButton": {
					if(btnAction != null) {
						btnAction(ButtonAction.Search, m_NameInput.text);
					}
					UnityEngine.Object.DestroyImmediate(this.gameObject,true);
				}
				break;
			case "ResetButton": {
					if(btnAction != null) {
						btnAction(ButtonAction.Reset, null);
					}
					UnityEngine.Object.DestroyImmediate(this.gameObject, true);
				}
				break;
			case "BackButton": {
					if(btnAction != null) {
						btnAction(ButtonAction.Back, null);
					}
					UnityEngine.Object.DestroyImmediate(this.gameObject, true);
				}
				break;
		}
	}

	public override void OnBackKey() {
		if(btnAction != null) {
			btnAction(ButtonAction.Back, null);
		}
		UnityEngine.Object.DestroyImmediate(this.gameObject, true);
	}

	public override void OnChildSubmit(GameObject component) {
		// Re-evaluates the button state after input is submitted; for example, clearing the text
		// disables Search again.
		this.OnEnable();
	}

	private void SetFocus() {
		List<GameObject> list = this.GetFocusObjList();
		UIFocusableComponent.CreateAndSetFocus(list.ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
	}

	private List<GameObject> GetFocusObjList() {
		List<GameObject> list = new List<GameObject>();
		//① 名称入力
		list.Add(this.m_NameInput.gameObject);
		//② 検索ボタン
		list.Add(this.m_SearchButton);
		//③ リセットボタン
		list.Add(this.m_ResetButtonLabel.transform.parent.gameObject);
		//④ 戻るボタン
		list.Add(this.m_BackButtonLabel.transform.parent.gameObject);
		return list;
	}

	public void SetModal(float modalPosZ) {
		float height = GameSystemBase.UIRootHeight;
		float width = GameSystemBase.UIRootWidth;

		// Sizes the background collider to 1.5 times the UI root in the background's local units,
		// so it spans the screen and catches taps. For example, a root height of 640 and scale.y
		// of 2 gives 640 / 2 × 1.5 = 480.
		float modalHeight = (height / m_BackGround.transform.localScale.y) * 1.5f;
		float modalWidth = (width / m_BackGround.transform.localScale.x) * 1.5f;
		m_BackGround.GetComponentInChildren<BoxCollider>().size = new Vector3(modalWidth, modalHeight, 1f);

		Vector3 pos = this.gameObject.transform.position;
		// Target z is scaled by world scale, and the object moves only when the target is smaller
		// than its current z, so repeat calls never push it back.
		pos.z = modalPosZ * this.gameObject.transform.lossyScale.z;
		if(pos.z < this.gameObject.transform.position.z) {
			this.gameObject.transform.position = pos;
		}
	}
}
