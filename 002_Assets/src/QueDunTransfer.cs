/*
 * On start, shows a yes/no dialog; on yes it requests a move to the reception field and saves the
 * current channel field and shop number for this player, and on either answer the object is
 * destroyed.
 */
using UnityEngine;

public class QueDunTransfer : MonoBehaviour{
	int m_shop_no;
	public QueDunTransfer()
	{
	}

	/// <summary>
	/// Read only after a yes answer, so a value never set is saved as 0.
	/// </summary>
	public int ShopNo{ set{ m_shop_no = value;}}

	// Use this for initialization
	void Start () {
		YesNoExec.Create((res)=>{
			if(res){
				var element = GlobalResources.instance.fieldEntranceData.find(FieldSpecialInfo.SystemFieldQueDunReception.fieldId, 0);
				if(element != null){
					GameCommandApi.RequestCommand("mapchange",
					                              element.field_no,
					                              element.position_x,
					                              element.position_y,
					                              element.position_z,
					                              element.angle);
				}else{
					// With no entrance entry, the move goes to the field's origin with angle 0.
					GameCommandApi.RequestCommand("mapchange",
					                              FieldSpecialInfo.SystemFieldQueDunReception.fieldId,
					                              0f, 0f, 0f, 0f);
				}

				if (NetManager.inst != null) {
					// The keys carry the player number, e.g. player 12 writes "QueDunTransfer-12".
					PlayerPrefs.SetInt ("QueDunTransfer-"+NetManager.inst.mainPlayer.playerNo, NetManager.inst.channelFieldNo);
					PlayerPrefs.SetInt ("QueDunTransferEnt-"+NetManager.inst.mainPlayer.playerNo, m_shop_no);
				}
			}
			// This runs for both answers.
			Destroy(this.gameObject);
		}, StringTable.GetStringTable(StringTable.TableData.ST_QUE_DUN_ENTRANCE_DLG_TITLE),
		   StringTable.GetStringTable(StringTable.TableData.ST_QUE_DUN_ENTRANCE_DLG_DESC))
			.SetHelpBookElement(UiWindowNameEnum.QueDunTransfer);
	}
}
