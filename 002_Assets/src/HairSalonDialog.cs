/*
 * Runs the hair salon entry as a coroutine: asks the server whether this is the first visit, shows
 * an explanation once, then opens the salon manager and destroys itself once it closes.
 */
using UnityEngine;
using System.Collections;

public class HairSalonDialog : MonoBehaviour {
	public static HairSalonDialog Create(){
		GameObject obj = new GameObject("hairSalonDialog");
		return obj.AddComponent<HairSalonDialog>();
	}
	
	private IEnumerator Start(){
		bool isFirst = false;
		// サーバーに問い合わせ中
		CommonUtilBase.CreateConnectDialog();
		if(CommonApi.LoadSalonIsFirst() == 0 ){
			isFirst = true;
		}
		CommonUtilBase.DeleteConnectDialog();
		
		if(isFirst){
			// 美容院の説明
			OkWindowExec okw = OkWindowExec.Create(delegate(bool res){
				
			}, StringTable.GetStringTable(StringTable.TableData.HAIR_SALON_DESCTITLE),
			                          StringTable.GetStringTable(StringTable.TableData.HAIR_SALON_DESC));
			// Unity objects compare as false once destroyed, so this waits until the window is
			// gone.
			while( okw ){
				yield return null;
			}
			PlayerPrefs.SetInt("HairSalonIsFirst",1);
		}
		
		HairSalonManager mane = HairSalonManager.Create();
		while( mane ){
			yield return null;
		}
		Destroy (gameObject);
	}
}
