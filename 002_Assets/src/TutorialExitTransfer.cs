/*
 * Asks whether to leave the tutorial and, on yes, moves the player's home to the post-tutorial
 * field through a server call made behind the connect dialog. After the call it re-enables login
 * notifications and marks the tutorial complete. A TutorialNotYet result sends the player to that
 * field by mapchange. Any other result shows an OK window and then closes. Declining only closes.
 */
using UnityEngine;
using System.Collections;

public class TutorialExitTransfer : MonoBehaviour {
	
	void Start () {
		
		StartCoroutine(InitInfo());
	}
	
	IEnumerator InitInfo () {
		
		// Overwritten by the ChangeHomeStart callback.
		ServerApiResult result = ServerApiResult.Wait;
		
		bool yes = false;
		YesNoExec ynw = YesNoExec.Create((	bool _res) => {
			yes = _res;
		}, StringTable.GetStringTable(StringTable.TableData.TUTORIAL_DEPARTURE_TITLE),
						StringTable.GetStringTable(StringTable.TableData.TUTORIAL_DEPARTURE_QUESTION));
			
		while (ynw) {
			yield return null;
		}
		
		if (yes) {
			
			CommonUtil.CreateConnectDialog();
			int fieldNo;
			int entranceNo;
			GetTutorialAfterHomeInfo(out fieldNo, out entranceNo);
			yield return CommonApi.ChangeHomeStart((ServerApiResult obj) => {
                                                       result                  = obj;
                                                   }, fieldNo, entranceNo);
			CommonUtil.DeleteConnectDialog();
			// The key is per player number, so only this player's notification setting is cleared.
			PlayerPrefs.DeleteKey(GameConstants.LOGIN_NOTIFY_DISABLE + PlayerController.inst.fieldPlayer.playerNo);
			SceneManager.inst.NotifyEnable = true;

			NetManager.inst.isCompleteTutorial = true;
			
			// 失敗、チュートリアルから抜けて普通にターンチェンジ
			if( result == ServerApiResult.TutorialNotYet ){
				NetManager.inst.homeFieldNo = fieldNo;
				// Looks up entrance 1 of the field. If it is missing, mapchange receives only the
				// field number.
				FieldEntranceElement e = GlobalResources.instance.fieldEntranceData.find(fieldNo, 1);
				if (e != null) {
					GameCommandApi.RequestCommand("mapchange", e.field_no, e.position_x, e.position_y, e.position_z, e.angle);
				} else {
					GameCommandApi.RequestCommand("mapchange", fieldNo);
				}
			}else{
				OkWindowExec _okw = OkWindowExec.Create((bool res ) => {}, StringTable.GetStringTable(StringTable.TableData.TUTORIAL_DEPARTURE_TITLE),
																			StringTable.SystemUI1);
				while (_okw) {
					yield return null;
				}
				WindowClose();
			}
		} else {
			WindowClose();
			yield break;
		}
	}
	
	/// <summary>
	/// Re-allows gameplay and shows the main UI before removing this object.
	/// </summary>
	private void WindowClose () {
		
		SceneManager.invalidGamePlay = false;
		UIManager.MainUIVisible = true;
		Destroy(gameObject);
	}
	
	private void GetTutorialAfterHomeInfo (out int fieldNo, out int entranceNo) {
		
		// value[0] is parsed as the field number and value[1] as the entrance; int.Parse throws on
		// non-numeric text. Without the constant, the literal defaults are used.
		ConstElement c = GlobalResources.instance.constData.Find(GameConstants.TUTORIAL_AFTER_HOME);
		fieldNo = (c != null) ? int.Parse(c.value[0]) : 10002;	/// レヴィア
		entranceNo = (c != null) ? int.Parse(c.value[1]) : 1;	/// 拠点エントランス１
	}
	
}
