/*
 * Shows one bar per guild guardian facility type, each set to the level the guild can work on
 * next. The selected bar fills in a description, a progress percentage and a delivery button.
 * ReloadInfo fetches the guild's facility records and guild info, then rebuilds the bars through
 * BarInit and force-selects the first one. The OK button opens the delivery window and, once it
 * closes, reloads everything and rebuilds the cursor list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildGuardianFacilitiesWindow : UiPanelControl
{
	[SerializeField]
	UILabel m_LeftTitleLabel;
	[SerializeField]
	UILabel m_RightTitleLabel;
	[SerializeField]
	UILabel m_LeftDescLabel;
	[SerializeField]
	UILabel m_CloseButtonLabel;
	[SerializeField]
	UILabel m_OKButtonLabel;
	[SerializeField]
	ScrollBarPanel m_BarScrollPanel;
	[SerializeField]
	ItemDescPanel m_ItemDescPanel;
	[SerializeField]
	UILabel m_RightBarNameLabel;
	[SerializeField]
	UILabel m_RightBarExpLabel;
	[SerializeField]
	UISprite m_OKButtonSprite;
	[SerializeField]
	BoxCollider m_OKButtonCol;


	bool m_IsClickDisable;
	/// <summary>
	/// Facility records owned by the guild, replaced on each ReloadInfo and matched against the
	/// facility table by facility_no.
	/// </summary>
	FacilityData[] m_FacilityDatas;
	List<GuildGuardianFacilitiesBar> m_BarList;
	GuildGuardianFacilitiesBar m_SelectBar;
	UIFocusableComponent m_FocusCom;

	public static GuildGuardianFacilitiesWindow Create()
	{
		GameObject window_obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGuardianFacilitiesWindow");
		return window_obj.GetComponent<GuildGuardianFacilitiesWindow>();
	}

	protected override void Awake()
	{
		base.Awake();

		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_FACILITY_TITLE);
		m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_FACILITY_DETAIL_TITLE);
		m_LeftDescLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_FACILITY_SELECT_DESC);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_FACILITY_DELIVER);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.CLOSE);
		
		// 選択ボタンを押下不可
		m_IsClickDisable = true;
	}

	void Delete()
	{
		// リストにあるオブジェクトを全部破棄
		m_BarScrollPanel.AllBarDestroy();
		m_BarList = null;
		
		Destroy(this.gameObject);
	}

	IEnumerator Start()
	{
		yield return ReloadInfo();
		
		// クリックコンポーネントをセット
		(m_OKButtonLabel.transform.parent.gameObject).AddComponent<UiComponentControl>().panelControll = this;
		(m_CloseButtonLabel.transform.parent.gameObject).AddComponent<UiComponentControl>().panelControll = this;
		
		m_IsClickDisable = false;

		SetFocus();
	}
	
	public override void OnBackKey()
	{
		if(m_IsClickDisable){
			return;
		}
		
		Delete();
	}
	
	public override void OnChildClick(GameObject component)
	{
		if(m_IsClickDisable){
			return;
		}

		CommonUtilBase.StartCoroutine(OnClickTask(component));
	}
	
	IEnumerator OnClickTask(GameObject component)
	{
		m_IsClickDisable = true;
		
		switch(component.name)
		{
			// ×ボタン：消去して終了
			case "CloseButton":
			Delete();
			yield break;

			case "OKButton":
			// Unlike a bar click, this case waits, so clicks stay blocked until the delivery
			// window is closed and the bars are rebuilt.
			yield return CommonUtilBase.StartCoroutine(ClickOkButton());
			break;

			case "Bar":
			var bar = component.GetComponent<GuildGuardianFacilitiesBar>();
			if(bar != null)
			{
				SelectBar_Set(bar, false);
			}
			break;
		}
		
		m_IsClickDisable = false;
	}

	void SelectBar_Set(GuildGuardianFacilitiesBar bar, bool force)
	{
		// 同じバーなら何もしない
		if(force == false && m_SelectBar == bar){
			return;
		}
		
		// 古いバーは色をもどす
		if(m_SelectBar != null){
			m_SelectBar.ChangeNormalColor();
		}
		
		// 新しいバーを選択中にして色を変える
		m_SelectBar = bar;
		m_ItemDescPanel.DescText = string.Empty;
		
		if(m_SelectBar != null){
			m_SelectBar.ChangeSelectColor();
			m_RightBarNameLabel.text = m_SelectBar.NameLabel.text;
			m_ItemDescPanel.DescText = m_SelectBar.FacilityElem.text;
			m_RightBarExpLabel.text = string.Empty;
			if(m_SelectBar.FacilityElem.exp_long > 0) {
				// Integer percent capped at 100: ExpLong 150 of exp_long 200 gives 75%. A zero
				// exp_long leaves the label empty.
				long per = System.Math.Min(100, 100 *  m_SelectBar.ExpLong / m_SelectBar.FacilityElem.exp_long);
				m_RightBarExpLabel.text = per.ToString() + "%";
			}

			// 最大値に達しているかチェック
			if(m_FacilityDatas != null){
				bool isMaxLevel = false;
				foreach(var facilityData in m_FacilityDatas){
					var facilityElem = GlobalResources.instance.guildGuardianFacilityData.find(facilityData.facility_no);
					if(facilityElem == null){
						continue;
					}

					if(facilityElem.no == m_SelectBar.FacilityElem.no)
					{
						isMaxLevel = m_SelectBar.ExpLong >= facilityElem.exp_long;
						break;
					}
				}

				if(isMaxLevel){
					m_OKButtonCol.enabled = false;
					m_OKButtonSprite.color = new Color32(121,121,121,255);
					m_OKButtonLabel.color = new Color32(121,121,121,255);
				}else{
					m_OKButtonCol.enabled = true;
					m_OKButtonSprite.color = Color.white;
					m_OKButtonLabel.color = Color.white;
				}
			}
		}
	}

	// ガードン情報を再読込する
	IEnumerator ReloadInfo()
	{
		// Bars are rebuilt on every reload, because each bar's level depends on fresh facility
		// data.
		m_BarScrollPanel.AllBarDestroy();
		if(m_BarList != null){
			m_BarList.Clear();
		}

		// 接続ダイアログを表示する
		CommonUtilBase.CreateConnectDialog();
		
		yield return CommonApi.GuildGuardianGetFacilityInfo(datas => m_FacilityDatas = datas);

		GuildInfo? guildInfo = null;
		yield return CommonApi.GetGuildInfoStart((info, menbers) => guildInfo = info, 0, false, false, true);

		// 接続完了
		CommonUtilBase.DeleteConnectDialog();

		// One bar per key of the type dictionary, in its key order; idx in the callback indexes
		// this array.
		int[] types = new int[GlobalResources.instance.guildGuardianFacilityData.elementsTypeDictionary.Keys.Count];
		GlobalResources.instance.guildGuardianFacilityData.elementsTypeDictionary.Keys.CopyTo(types, 0);

		m_BarScrollPanel.CreateAndSetBar<GuildGuardianFacilitiesBar>((bar, idx) => {
			BarInit(bar, types[idx], guildInfo);
		}, (list) => m_BarList = list, types.Length, GuildGuardianFacilitiesBar.ResPath, this);

		if(m_BarList.Count > 0){
			SelectBar_Set(m_BarList[0], true);
		}
	}
	
	IEnumerator ClickOkButton()
	{
		// Unity's bool conversion also treats a destroyed bar as no selection.
		if(!m_SelectBar){
			yield break;
		}

		// 入力を無効にする
		gameObject.SetActive(false);

		GuildGuardianDeliverWindow deliverWindow = GuildGuardianDeliverWindow.Create(m_SelectBar.FacilityElem, m_SelectBar.ExpLong);
		while(deliverWindow != null){
			yield return null;
		}

		// 入力を有効にする
		gameObject.SetActive(true);

		// ガードン情報のリロード
		yield return CommonUtilBase.StartCoroutine(ReloadInfo());

		// Repeated because ReloadInfo created new bar objects; an existing focus component takes
		// the new list through SetParts.
		SetFocus();
	}

	/// <summary>
	/// The owned facility of this type counts only once its exp reaches exp_long; the bar then
	/// targets the element after it. Example with elements A, B, C: a complete B gives C, an
	/// incomplete B gives A, and a complete C has no successor, so it shows C.
	/// </summary>
	void BarInit(GuildGuardianFacilitiesBar bar, int type, GuildInfo? guildInfo)
	{
		bar.name = "Bar";
		var elems = GlobalResources.instance.guildGuardianFacilityData.GetListFromType(type);
		long addExp = 0;

		GuildGuardianFacilityElement currentElem = null;
		if(m_FacilityDatas != null){
			foreach(var data in m_FacilityDatas){
				var elem = GlobalResources.instance.guildGuardianFacilityData.find(data.facility_no);
				if(elem == null){
					continue;
				}
	
				if(elem.type == type)
				{
					currentElem = elem;
					addExp = data.exp_long;
					break;
				}
			}
		}

		if(currentElem!=null && addExp < currentElem.exp_long){
			currentElem = null;
		}

		GuildGuardianFacilityElement nextElem = elems[0];
		if(currentElem != null){
			nextElem = null;
			for(var i = 0; i < elems.Count - 1; i++) {
				if(currentElem.no == elems[i].no) {
					nextElem = elems[i + 1];
				}
			}
		}

		// The next element is dropped when the guild level is below its rank, or when
		// check_skill_lv is positive and the skill level is lower. Without guild info, both checks
		// are skipped.
		if(nextElem != null && guildInfo != null) {
			if(guildInfo.Value.lv < nextElem.rank) {
				nextElem = null;
			} else {
				int level = GuildSkillMenu.GetGuildSkillLevel(guildInfo.Value, nextElem.check_skill_type);
				if(nextElem.check_skill_lv > 0 && level < nextElem.check_skill_lv) {
					nextElem = null;
				}
			}
		}

		if(currentElem != null && nextElem == null){
			nextElem = currentElem;
		}

		if(nextElem != null){
			bar.SetParameter(nextElem, addExp);
		}else{
			// Nothing reachable: the bar keeps the first element's data but is hidden.
			bar.SetParameter(elems[0], addExp);
			bar.gameObject.SetActive(false);
		}
	}

	private void SetFocus()
	{
		if(m_FocusCom == null){
			m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, this.gameObject);
		}else{
			m_FocusCom.SetParts(GetFocusObjList(), true);
		}
		m_FocusCom.onCancelKeyAction = () => m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false);
	}
	
	List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();
		for(var i = 0; i < m_BarList.Count; i++){
			objList.Add(m_BarList[i].gameObject);
		}
		objList.Add(m_CloseButtonLabel.transform.parent.gameObject);
		objList.Add(m_OKButtonLabel.transform.parent.gameObject);
		return objList;
	}
}
