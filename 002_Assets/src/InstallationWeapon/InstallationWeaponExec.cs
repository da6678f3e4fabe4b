/*
 * Runs the boarding and leaving flows for placed weapons as coroutines and static helpers.
 * BoardingExec checks that the object has a weapon attribute, asks a yes/no question and sends a
 * get-into request. On success it passes the returned seat, weapon ID and lifetime to
 * InitBoarding, which puts player, shortcuts and camera into boarding mode for the mob in that
 * seat. Each failure either shows a message or stops, and restores the main UI. DeplaningExec
 * sends a get-out request, then reverts the same systems whatever the result.
 * UpdateBoardingWeaponWhithFieldPlayer applies server movement to a weapon and moves a remote crew
 * member to its seat.
 */
using UnityEngine;
using System.Collections;
using System;

namespace InstallationWeapon
{
	public class InstallationWeaponExec
	{
		//乗車
		//状態変化のメソッド	
		public static IEnumerator BoardingExec(int objID)
		{
			WvWObjectElement wvwEle = GlobalResources.instance.wvwObjectData.FindByID(objID);
			// The first extra attribute holds the ID sent to the server. Without it, boarding is
			// dropped and the main UI is shown again.
			if(wvwEle == null || string.IsNullOrEmpty(wvwEle.addAttr[0]))
			{
				UIManager.MainUIVisible = true;
				yield break;
			}
			bool isOk = false;
			
			//確認メッセージ。はい：true、いいえ：false
			yield return CommonUtilBase.StartCoroutine(CheckBoading(
				(res) => {isOk = res;} ));
			if(!isOk)
			{
				UIManager.MainUIVisible = true;
				yield break;
			}
			
			CommonUtilBase.CreateConnectDialog();
			// These starting values are replaced by the response callback. If the callback never
			// runs, Max is not OK and the error path runs.
			ServerApiResult result = ServerApiResult.Max;
			SeatNo seatNo = SeatNo.None;
			int uniqueID = 0;
			int lifeTime = 0;
			yield return TransferBoading((response)=>{
				result = response.Result; seatNo = response.MobSeatNo; uniqueID = response.WvWWeaponId; lifeTime = response.LifeTime;
			} ,
			                             int.Parse(wvwEle.addAttr[0]) );
			CommonUtilBase.DeleteConnectDialog();
			if(result != ServerApiResult.GAMEAPIRESULT_OK)
			{
				yield return CommonUtilBase.StartCoroutine(DispBoardingError(result));
				UIManager.MainUIVisible = true;
				yield break;
			}
			
			// True means the seat's mob was found and boarded. Otherwise a generic error window is
			// shown and the flow waits for it to close.
			if(InitBoarding(seatNo, uniqueID, lifeTime))
			{
				yield break;
			}
			
			OkWindowExec wnd = OkWindowExec.Create(((res)=>{}),
			                                       StringTable.GetStringTable(StringTable.TableData.Common188),
			                                       StringTable.GetStringTable(StringTable.TableData.Common205));
			// Unity's object-to-bool check turns false once the window is destroyed, so this waits
			// until the user closes it.
			while(wnd)
			{
				yield return null;
			}
			UIManager.MainUIVisible = true;
		}
		
		//乗車確認メッセージ。はい：true、いいえ：false
		static IEnumerator CheckBoading(Action<bool> dst)
		{
			const UiWindowNameEnum NAME = UiWindowNameEnum.InstallationWeaponExec;
			
			YesNoExec wnd = YesNoExec.Create(((res)=>{dst(res);}),
			                                  StringTable.GetStringTable(StringTable.TableData.TreasureChest03),
			                                  StringTable.GetStringTable(StringTable.TableData.TreasureChest04));
			wnd.SetHelpBookElement(NAME);
			// The answer reaches dst through the window's callback; this loop only waits for the
			// window to go away.
			while(wnd != null)
			{
				yield return null;
			}
		}
		
		//乗船処理
		public static bool InitBoarding(SeatNo seatNo, int weaponUniqueID, int weaponLifeTime)
		{
			FieldPlayerController crew = SceneManager.mobManager.GetMobBySeatId(seatNo);
			if(!crew)
			{
				return false;
			}
			
			InitBoarding(crew, weaponUniqueID, weaponLifeTime);
			return true;
		}
		
		public static void InitBoarding(FieldPlayerController weapon, int weaponUniqueID, int weaponLifeTime)
		{
			// A mob that is not a weapon controller only restores the main UI. Boarding must run
			// before the lines below, because they read weaponInfo, which Boarding sets.
			InstallationWeaponController inInstallationWeapon = weapon as InstallationWeaponController;
			if(!inInstallationWeapon)
			{
				UIManager.MainUIVisible = true;
				return;
			}
			UIManager.MainUIVisible = true;
			
			inInstallationWeapon.Boarding(weaponUniqueID, weaponLifeTime);
			PlayerController.inst.Boarding(inInstallationWeapon);
			ShortCutManager.m_inst.ChangeBoardingMode(
				GlobalResources.instance.wvwWeaponSkillTableData.FindTableList(inInstallationWeapon.weaponInfo.weaponSkillTableId, (team) => team == (int)PlayerController.inst.fieldPlayer.teamType, true));
			PlayerCamera.inst.Boarding(inInstallationWeapon.weaponInfo);

			BoardingIconState();
		}
		
		//GW乗船通信
		static Coroutine TransferBoading(Action<WvWWeapon.WvWWeaponGetIntoResponsePacket> dst, int objID)
		{
			return NetManager.inst.ExchangePacket(
				(WvWWeapon.WvWWeaponGetIntoResponsePacket response) => dst(response), 
				new WvWWeapon.WvWWeaponGetIntoRequestPacket(objID));
		}
		
		//乗車エラーの表示
		static IEnumerator DispBoardingError(ServerApiResult result)
		{		
			string title = string.Empty;
			string msg = string.Empty;
			// Both named codes show the same message. Any other code shows the generic message
			// that a missing seat also uses.
			switch(result)
			{
			case ServerApiResult.MonsterActiveLimit:
				title = StringTable.GetStringTable(StringTable.TableData.Common188);
				msg = StringTable.GetStringTable(StringTable.TableData.Common206);
				break;
			case ServerApiResult.NotExistCharacter:
				title = StringTable.GetStringTable(StringTable.TableData.Common188);
				msg = StringTable.GetStringTable(StringTable.TableData.Common206);

				break;

			default:
				title = StringTable.GetStringTable(StringTable.TableData.Common188);
				msg = StringTable.GetStringTable(StringTable.TableData.Common205);
				break;
			}
			
			OkWindowExec okwnd = OkWindowExec.Create(
				((res)=>{}),
			 	title,
			 	msg);
			
			while(okwnd)
			{
				yield return null;
			}
		}
		
		//下車
		public static IEnumerator DeplaningExec(Action dst)
		{
			if(dst == null)
			{
				dst = () => {} ;//null呼び出しが嫌なだけ微妙
			}
			
			CommonUtilBase.CreateConnectDialog();
			WvWWeapon.WvWWeaponGetOutResponsePacket response = null;
			yield return TransferDeplaning((res) => response = res);
			CommonUtilBase.DeleteConnectDialog();
			if(response.Result != ServerApiResult.GAMEAPIRESULT_OK)
			{
				//エラーにあたる処理なし
			}
			
			// Local state is reverted and dst is called whatever result the server returned.
			Depianing();
			dst();
		}
		
		public static void Depianing()
		{
			UIManager.mainMenuActive = true;
			ShortCutManager.m_inst.ChangeDeplaning();
			// The weapon is reached through PlayerController, so its own Deplaning runs before the
			// player's.
			PlayerController.inst.boardingWeapon.Deplaning();
			PlayerController.inst.Deplaning();
			PlayerCamera.inst.Deplaning();
		}
		
		//GW下船通信
		static Coroutine TransferDeplaning(Action<WvWWeapon.WvWWeaponGetOutResponsePacket> dst)
		{
			return NetManager.inst.ExchangePacket(
				(WvWWeapon.WvWWeaponGetOutResponsePacket response) => dst(response),
				new WvWWeapon.WvWWeaponGetOutRequestPacket());
		}

		/// <summary>
		/// This overload reverts player, shortcuts, camera and main menu without touching a weapon
		/// or the server.
		/// </summary>
		public static void InitBoarding()
		{
			PlayerController.inst.Deplaning();
			ShortCutManager.m_inst.ChangeDeplaning();
			PlayerCamera.inst.Deplaning();
			UIManager.mainMenuActive = true;
		}

		/// <summary>
		/// MoveWvWWeaponResponsePacket受け取った時の兵器とFieldPlayerの同期させます
		/// Update()に入りたかったですが、勝手にfiledPlayerの方から実行しちゃって切ないので。
		/// フィールドに居る乗車前は兵器の方にFieldPlayerManagerから自動実行される。
		/// 乗車後は乗員(FieldPlayer)の方から
		/// </summary>
		/// <param name="response">Response.</param>
		/// <param name="crewPlayer">Crew player.</param>
		public static void UpdateBoardingWeaponWhithFieldPlayer(MoveWvWWeaponResponsePacket response, FieldPlayerController crewPlayer)
		{
			// The weapon is found by the packet's seat number; if none is found, the update is
			// ignored.
			FieldPlayerController boardingWeaponObj = SceneManager.fieldPlayerManager.GetFieldPlayerBySeatId(response.mobSeatNumber);
			if(!boardingWeaponObj)
			{
				return;
			}

			boardingWeaponObj.SetPositionImmediate(response.inPos, new Vector3(response.inRotX, response.inRotY, 0));
			boardingWeaponObj.ResetAliveTime();

			// Only remote crew are moved here; the local player's position is never overwritten.
			if(!crewPlayer || crewPlayer.isOwnPC)
			{
				return;
			}
			InstallationWeaponController installationWeapon = boardingWeaponObj as InstallationWeaponController;
			if(!installationWeapon)
			{
				return;
			}
			// The crew member is placed on the seat bone and given the weapon body's rotation.
			crewPlayer.transform.position = installationWeapon.seatTrans.position;
			crewPlayer.transform.rotation = installationWeapon.transform.rotation;
			
			//乗船中のプレーヤーが乗る兵器は消失しないように
			crewPlayer.ResetAliveTime();
			crewPlayer.IsBoarding = true;
		}

		/// <summary>
		/// 乗車時メインメニューの非表示
		/// </summary>
		public static void BoardingIconState()
		{
			// The main menu hidden here is shown again by Depianing, the parameterless
			// InitBoarding and the weapon's OnDestroy.
			UIManager.mainMenuActive = false;
			ShortCutManager.m_inst.DispBoardingShortcutChangeButton();
		}
	}

}
