/*
 * Shows the lot count prompt for an application: the owned item, a count input capped at how many
 * whole lots the owned count covers, and apply and cancel buttons. Apply is clickable only while
 * the count is above zero. Both buttons report through Result, apply with the current count and
 * cancel or the back key with 0. Nothing here destroys the window; the caller does so after Result
 * fires.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UnitCampaignCountWindow : UiPanelControl
{
	//-----------------------------------------
	// members (inspector)
	//-----------------------------------------
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_MessageLabel;
	[SerializeField]
	private UILabel m_CountLabel;
	
	[SerializeField]
	private UILabel m_ApplyButtonLabel;
	[SerializeField]
	private UISlicedSprite m_ApplyButtonSprite;
	[SerializeField]
	private BoxCollider m_ApplyButtonCollider;
	[SerializeField]
	private UILabel m_CancelButtonLabel;
	
	[SerializeField]
	private DispItemBarBase m_ItemBar;
	[SerializeField]
	private CountInput m_CountInput;
	
	private UIFocusableComponent m_FocusCom;
	
	//-----------------------------------------
	// properties
	//-----------------------------------------
    public Action<int> Result { get; set; }
	
	//-----------------------------------------
	//static methods
	//-----------------------------------------
    public static UnitCampaignCountWindow Create()
	{
		return CommonApiBase.CreateUi(GameSystemBase.UIRoot.gameObject, null, "ui/UnitCampaign/UnitCampaignCountWindow").GetComponent<UnitCampaignCountWindow>();
	}

    //-----------------------------------------
    // override methods
    //-----------------------------------------
    protected override void Awake()
	{
		base.Awake();
		
		this.SetText();
		// Apply is enabled only while the count is positive, and it starts disabled until
		// CountInput reports a change.
		this.m_CountInput.CountChangeFunc = ((int count)=>
		{
			if(count > 0)
			{
				this.SetApplyButtonActive(true);
			}
			else
			{
				this.SetApplyButtonActive(false);
			}
		});
		this.SetApplyButtonActive(false);
		
		this.SetFocus();
	}
	
	private void SetText()
	{
		this.m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_TITLE);
		this.m_MessageLabel.text = StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_COUNT_MESSAGE);
		this.m_CountLabel.text = StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_COUNT_LABEL);
		this.m_ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_APPLY_BUTTON);
		this.m_CancelButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CANCEL);
	}
	
	/// <summary>
	/// Integer division gives whole lots: 25 owned items at 10 per lot give a maximum of 2, and the
	/// count starts at that maximum. Zero owned items give 0.
	/// </summary>
	public void SetElements(InventoryListResponsePacket.Bag dispItem, int itemAmount)
	{
        //所持アイテム
		this.m_ItemBar.SetItemInfo(dispItem);
        //最小ロット
		this.m_CountInput.MinCnt = 0;
        //最大ロット
		this.m_CountInput.MaxCnt = (dispItem.itemCount / itemAmount);
        //ノードロット
		this.m_CountInput.NowCnt = (dispItem.itemCount / itemAmount); 
	}
	
	//----- NGUI CallBack -----
	public override void OnChildClick(GameObject component)
	{
		// Dispatch goes by the clicked child's GameObject name, so the prefab's button names must
		// match these strings.
		switch(component.name)
		{
			case "ApplyButton":
				this.OnApplyButton();
				break;
			
			case "CancelButton":
				OnCancelButton();
				break;
		}
	}
	
	public override void OnBackKey()
    {
		OnCancelButton();
    }	
	
	private void OnApplyButton()
	{			
        //申請ウィンドウに戻る（数量をわたす）
		if(this.Result != null)
		{
			this.Result(this.m_CountInput.NowCnt);
		}
	}
	
	private void OnCancelButton()
	{		
		if(this.Result != null)
		{
			// 0 is the cancel signal; the controller stops on any count of 0 or less.
			this.Result(0);
		}
	}
	
	private void SetApplyButtonActive(bool isActive)
	{
		// Disabling the collider stops clicks, and the gray colors show the button as unavailable.
		this.m_ApplyButtonCollider.enabled = isActive;
		if(isActive)
		{
			this.m_ApplyButtonLabel.color = Color.yellow;
			this.m_ApplyButtonSprite.color = Color.white;
		}
		else
		{
			this.m_ApplyButtonLabel.color = Color.gray;
			this.m_ApplyButtonSprite.color = Color.gray;
		}
	}
	
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(this.GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
		// The cancel key moves the cursor to the cancel button instead of cancelling directly.
		m_FocusCom.onCancelKeyAction = ()=>{m_FocusCom.SelectObject(m_CancelButtonLabel.transform.parent.gameObject, false);};
	}
	
	private List<GameObject> GetFocusObjList()
	{
		// Focus order is the count input's own objects, then apply, then cancel; each button is
		// its label's parent object.
		List<GameObject> list = new List<GameObject>();
		list.AddRange(m_CountInput.GetFocusObjList());
		list.Add(m_ApplyButtonLabel.transform.parent.gameObject);
		list.Add(m_CancelButtonLabel.transform.parent.gameObject);
		return list;
	}
}
