/*
 * Sets the my page label text and removes the button on platforms flagged to ignore the shop.
 */
using UnityEngine;

public class MyPageButton : MonoBehaviour
{
	[SerializeField]
	UILabel MypageLabel;

	private void Awake() 	
	{
		if(MypageLabel != null){
			MypageLabel.text	= StringTable.GetStringTable(StringTable.TableData.MES_WB_MY_PAGE);
		}
		if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreACShop) {
			Destroy (gameObject);
		}
	}
}
