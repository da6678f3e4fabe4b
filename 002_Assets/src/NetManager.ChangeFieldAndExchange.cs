/*
 * Changes the player to another field and provides coroutines that send a request packet and wait
 * for a typed reply. ChangeField resets per-field state and loads the Unity scene. It then
 * collects extra resource paths from guild-room, my-room and PvP defense setup, loads the map
 * object and its resources, and runs the room tasks. If a map object was produced, it sets BGM,
 * portals, NPCs, player position, camera and UI; otherwise it starts a logout. The three exchange
 * helpers share one pattern: subscribe a handler to packetRecieveEvent, call SendPacket, wait,
 * then unsubscribe. They differ in timeout handling: retries, a dialog, or a match predicate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using Newtonsoft.Json;

//==============================================================
/// ネットの管理クラス・シングルトン

public partial class NetManager : MonoBehaviour
{
	IEnumerator ChangeField(string levelName, MobfieldInResponse mobfieldin, PvpRoomDetailInfo? roomDetailInfo)
	{
		int fieldNo = mobfieldin.inFieldNumber;
		startMobSeatNo = mobfieldin.startMobSeatNo;
		FieldElement currentField = GlobalResources.instance.fieldData.find(mobfieldin.inFieldGeometryNumber);
		string fieldres = currentField.landscape;

		// When FriendManager exists and GuildChangeMasterForceNoAnswer returns true, the coroutine
		// waits an extra 0.35 seconds before doing anything else.
		if (FriendManager.m_inst && FriendManager.m_inst.GuildChangeMasterForceNoAnswer())
		{
			yield return new WaitForSeconds(0.35f);
		}

		yield return DiscardSpecialDefeat(fieldNo);

		AppMovieSystem.GetInstance().HandleRequest(MovieSystem.Phenomenon.QuestStart, fieldNo);
		// duringFieldChange is set back to false only at the end of the branch where a map object
		// was loaded; the logout branch leaves it true.
		duringFieldChange = true;

		SoundManager.inst.BgmAudioSource.clip = null;

		// The async order queue and both paging flags are reset before the old scene is left.
		ClearAsycnOrderProcess();
		CommonApi.isGetInventryItemListByPageStart = false;
		CommonApi.isListupGarageStartByPage = false;

		SceneManager.Reset();
		// The rotation saved here is restored by PlayerCamera.LoadRotate after the new map is
		// placed.
		PlayerCamera.inst.SaveCurrentRotate();

		// マップ読み込み
		yield return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(levelName);

		yield return SceneManager.serverTimeManager.UpdateSeverTimeChace();

		NetManager.inst.CreateLoadingWindow(true);
		// The loading progress starts at 0 of 1 and is set to 1 of 1 once the map resources have
		// finished loading.
		NetManager.inst.progress_current = 0;
		NetManager.inst.progress_max = 1;

		PlayerController.inst.SetRunBaseSpeed(GlobalResources.instance.fixedCameraSettingsData.GetPlayerRunSpeed(fieldNo));
		playerGameObject.transform.position = mobfieldin.inPos;
		// LastEnteredFieldNo only takes the previous field when it is below instanceDungeonNo. For
		// example, with instanceDungeonNo 100, leaving field 5 stores 5, while leaving field 120
		// keeps the old value.
		if (channelFieldNo < instanceDungeonNo) {
			LastEnteredFieldNo = channelFieldNo;
		}
		channelFieldNo = fieldNo;
		SceneManager.switchConditionManager.SetMapNo(fieldNo);

		// resList collects extra resource paths from the room tasks and the defense BGM, and is
		// passed to LoadMapResourceStart so those assets load together with the map.
		List<string> resList = new List<string>();

        GuildRoom.GuildRoomInTask gr_roominTask = null;
		GuildRoomEdit.LayoutMapInTask gre_layoutMapInTask = null;
		GuildRoomEdit.GuildRoomEditManager.GetInstance().Clear();
		bool using_gre = false;

		ConstElement constgrr = GlobalResources.instance.constData.Find("GuildRoomMapNo");
		// The constant's first value is parsed with int.Parse, which throws on non-numeric text.
		// The guild-room check and the layout-map check are independent, so both tasks are created
		// if both constants match the field.
		if(constgrr != null && int.Parse(constgrr.value[0]) == mobfieldin.inFieldNumber)
		{
			gr_roominTask = new GuildRoom.GuildRoomInTask();
			yield return gr_roominTask.Init();
			resList.AddRange( gr_roominTask.GetLoadResourcePaths() );
		}

		ConstElement constgr =  GlobalResources.instance.constData.Find("LayoutMapNo");
		if( constgr != null && int.Parse(constgr.value[0]) == mobfieldin.inFieldNumber )
		{
			gre_layoutMapInTask = new GuildRoomEdit.LayoutMapInTask();
			yield return gre_layoutMapInTask.Init();
			resList.AddRange( gre_layoutMapInTask.GetLoadResourcePaths() );
			using_gre = true;
		}

		MyRoomEdit.MyRoomEditManager mre_mgr = MyRoomEdit.MyRoomEditManager.GetInstance();
		MyRoomEdit.LayoutMapInTask mre_layoutinTask = null;
		MyRoomEdit.MyRoomInTask mre_roominTask = null;
		// For a my-room field exactly one of the two tasks is created, chosen by is_layout_room.
		// Init runs now, and Execute runs only after resources are loaded.
		if (mre_mgr.IsMyRoom(mobfieldin.inFieldNumber))
		{
			if (mre_mgr.is_layout_room)
			{
				mre_layoutinTask = new MyRoomEdit.LayoutMapInTask();
				yield return mre_layoutinTask.Init();
				resList.AddRange(mre_layoutinTask.GetLoadResourcePaths());
			}
			else
			{
				mre_roominTask = new MyRoomEdit.MyRoomInTask();
				yield return mre_roominTask.Init();
				resList.AddRange(mre_roominTask.GetLoadResourcePaths());
			}
		}

		string overrideBgmName_orNull = null;
		// A Defense-mode PvP room adds its BGM names to resList and may supply a BGM name that
		// takes precedence over the field's own BGM.
		if (roomDetailInfo.HasValue)
		{
			PvpRoomDetailInfo d = roomDetailInfo.Value;
			if (d.roomMode == PvpRoomMode.Defense)
			{
				var def = GlobalResources.instance.defenseData.find(d.any_master_id);
				def.AddUniqueBgmNamesToList(resList, currentField);

				overrideBgmName_orNull = DefenseController.GetInitialBgmNameOrNull(d, def);
			}
		}

		CompactDictionary<string, UnityEngine.Object> mapResList = null;
    	GameObject currentMapObj = null;
		// マップ読み込み開始
		yield return CommonApi.LoadMapScene(mapObj => currentMapObj = mapObj, fieldres, this);
		SoundManager.inst.MainCameraListenerDelete();
		yield return CommonApi.LoadMapResourceStart(obj => mapResList = obj, mobfieldin, false, resList.ToArray());	//Map内に存在するPrefabをロードしておく


		NetManager.inst.progress_current = 1;
		NetManager.inst.progress_max = 1;

        // The layout-map tasks' Execute calls are awaited; the guild-room and my-room Execute
        // calls are not.
        if (gr_roominTask != null)
        {
            gr_roominTask.Execute();
        }
		if( gre_layoutMapInTask != null)
		{
			yield return gre_layoutMapInTask.Execute();
		}
		 
		if (mre_layoutinTask != null)
		{
			yield return mre_layoutinTask.Execute();
		}
		if (mre_roominTask != null)
		{
			mre_roominTask.Execute();
		}


        if (EffectManager.needChangeEffectQuality)
        {
            playerCtrl.ChangeShadowObject();
        }

		if (currentMapObj != null)
		{
			SceneManager.inst.SyncMapAnimation(currentMapObj);

			// BGM開始 (Pvpルーム構築フェーズで指定されたものがあればそれを優先する)
			string bgmName = overrideBgmName_orNull ?? currentField.bgm_name;
			if (string.IsNullOrEmpty(bgmName))
			{
				SoundManager.inst.BgmFadeOut(0.0f);
			}
			else
			{
				// The lookup and cast happen before the try; only GetComponent and PlayBgm are
				// inside it, and any exception they throw is swallowed.
				var bgmObj = (UnityEngine.GameObject) mapResList[bgmName];
				try{
					SoundManager.inst.PlayBgm(bgmObj.GetComponent<AudioSource>().clip, true);
				}catch (System.Exception){
					// KeyNotFoundException出力ログあるため握り潰し
				}
			}

			SceneManager.hasWater = CommonUtilBase.HasLayer(currentMapObj, AvabelLayerMask.inst.WATER);
			SceneManager.hasMoveFloor = CommonUtilBase.HasLayer(currentMapObj, AvabelLayerMask.inst.MOVE_FLOOR);
			PlayerController.inst.UpdateMoveFloorController(SceneManager.hasMoveFloor);

			// タッチカメラのカリングマスク設定
			Camera.main.cullingMask &= cameraCullingMask;
			Camera.main.useOcclusionCulling = false;

			// ポータル追加
			FieldPortalElement[] fieldPortals = GlobalResources.instance.fieldPortalData.elements;
			// Portals are filtered by field number and locale permission. UnlockCheck is awaited
			// for each added portal in turn, so portal setup is sequential.
			for (int i = 0; i < fieldPortals.Length; i++)
			{
				FieldPortalElement portalElem = fieldPortals[i];

				if (portalElem.field_no != mobfieldin.inFieldNumber) continue;
				if (!portalElem.isPermitLocale) continue;

				PortalController newPortal = portalManager.AddNewPortal(portalElem);
				if (!newPortal) continue;

				yield return newPortal.UnlockCheck();
			}

			// NPCの作成
			NPCElement[] NPCElements = GlobalResources.instance.npcData.elements;
			var npcManager = SceneManager.npcManager;
			// Each matching NPC is created empty and initialised by a coroutine on npcManager. Its
			// CheckDisp coroutine is then queued on asyncProcessOrderQueue rather than run
			// directly.
			for (int i = 0; i < NPCElements.Length; i++)
			{
				NPCElement npcElem = NPCElements[i];

				if (fieldNo != npcElem.fieldNo) continue;

				NPCController npc = npcManager.CreateEmptyNPC(npcElem);
				if (!npc) continue;

				npcManager.StartCoroutine(npcManager.InitEmptyNPCTask(
					(npcParam) => {
						IEnumerator asynch = npcManager.CheckDisp(npcParam);
						asyncProcessOrderQueue.Enqueue(asynch);
					}, npc));
			}

			//@GUI背景その他を新しく作って入れ替え
			SceneManager.objectManager.AddObject(currentMapObj);

			//Playerの位置を初期とする位置に
			SetCharacterPosition(mobfieldin.inPos, true);

			// 地面の高さに合わせる
			Vector3 pos = playerGameObject.transform.position;
			// The height fix uses a fallback chain: adjust within 1000 units, else the nearest
			// ground, else the nearest field entrance, which is then height-adjusted again.
			if (!CommonUtilBase.AdjustHeight(ref pos, 1000f)) {
				if (!CommonUtilBase.GetNearGroundPosition(ref pos)) {
					pos = CommonUtil.GetNearFieldEntrancePosition(fieldNo, pos);
				}
				// GetNearFieldEntrancePosition 先の地面にコライダーが無い事もあるので、AdjustHeight を行う
				CommonUtilBase.AdjustHeight(ref pos, 1000f);
			}
			playerGameObject.transform.position = pos;

			playerGameObject.transform.localRotation = Quaternion.Euler(mobfieldin.inRot);

			// カメラのポジション位置回転復旧
			if( PlayerCamera.inst )
			{
				PlayerCamera.inst.LoadRotate();
				PlayerCamera.inst.CheckFixedCameraMode(fieldNo);
			}
			if (playerCtrl && playerCtrl.PetCtrl)
				playerCtrl.PetCtrl.PosInit();

			// Unread mail is fetched only when mailWaitCheck is false.
			if (!mailWaitCheck) {
				StartCoroutine(MailMenuWindow.GetNotYetReadMail());
			}
			SceneManager.currentField = currentField;
			SceneManager.roomDetailInfo = roomDetailInfo;

			SceneManager.inst.CheckChannelDisp();

			UIManager.inst.mainUI.UpdateMap(currentMapObj);
			UIManager.inst.mainUI.UpdateChannel(SceneManager.inst.IsChannelDisp ? NetManager.inst.channelNo : null);
			UIManager.inst.mainUI.UpdateField(currentField);

			UIManager.MainUIVisible = true;
			
			// 消費する予定だった 次回起動時にガイドラインUIを作成する を処理する
			asyncProcessOrderQueue.Enqueue(GameSystem.inst.guideLineManager.CheckGuideLineCreate());

			// マップ切り替え終了後にPlayerモデルの太陽の向きを更新
			playerCtrl.fieldPlayer.FieldPlayerCtrl.SetLightDirection();

			// Waiting one frame lets the new scene settle before the field's asset bundle is
			// released and a full garbage collection runs.
			yield return null;

			AssetBundleManager.inst.removeResource(fieldres, false);
			System.GC.Collect();

			// マップ切り替え完了
			duringFieldChange = false;

			// The RETURN and RAND branches differ only in the message text. Each hides the main
			// UI, shows a one-button dialog and resumes once Unity reports the dialog object
			// destroyed.
			if (channelLoginState == NetManager.ChannelLoginState.RETURN)
			{
				DestroyLoadingWindowNow();
				UIManager.MainUIVisible = false;
				GameObject obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/YesNoDialog");
				YesNoDialogControl dialog = obj.GetComponent<YesNoDialogControl>();
				dialog.title = "チャンネル接続失敗";
				dialog.message = "接続チャンネルがいっぱいです。\nch" + channelNo + "に戻りました。";
				dialog.buttonCount = 1;
				dialog.SetButtonText("OK", string.Empty);
				dialog.UpdateButtonPosition();
				dialog.Centering();
				yield return new WaitWhile(() => obj != null);
				UIManager.MainUIVisible = true;
			}
			else if (channelLoginState == NetManager.ChannelLoginState.RAND)
			{
				DestroyLoadingWindowNow();
				UIManager.MainUIVisible = false;
				GameObject obj = CommonApiBase.CreateUi("UI Root (2D)", "ui/YesNoDialog");
				YesNoDialogControl dialog = obj.GetComponent<YesNoDialogControl>();
				dialog.title = "チャンネル接続失敗";
				dialog.message = "接続チャンネルがいっぱいです。\nch" + channelNo + "に移動しました。";
				dialog.buttonCount = 1;
				dialog.SetButtonText("OK", string.Empty);
				dialog.UpdateButtonPosition();
				dialog.Centering();
				yield return new WaitWhile(() => obj != null);
				UIManager.MainUIVisible = true;
			}
		}
		else
		{
			StartCoroutine(LogoutInternal());
		}
	}

	// パケットを送信して応答を待つ（タイムアウト時は指定回数まで再送）
	IEnumerator ExchangePacketInternal<T>(Action<T> dest, RequestPacket requestPaket, float? timeOut = null, int retryCount = 0) where T : ResponsePacket
	{
		if (dest == null)
		{
			dest = res => { };
		}
		if (requestPaket == null) yield break;

		int tryCount = 0;
		T responsPacket = null;
		do
		{
			// If socketWapper is null at the start of any attempt, the coroutine ends without
			// calling dest.
			if (socketWapper == null) yield break;

			float? waitLimitTime = null;
			PacketRecieveHandler handler = (packetType, packet) =>
			{
				T recieved = packet as T;
				if (recieved != null) responsPacket = recieved;
			};
			waitLimitTime = timeOut.HasValue ? Time.time + timeOut.Value : null;
			packetRecieveEvent += handler;
			SendPacket(requestPaket, true);
			yield return new WaitUntil(() => responsPacket != null || (waitLimitTime.HasValue && Time.time > waitLimitTime.Value));
			packetRecieveEvent -= handler;
			tryCount++;
		} while (responsPacket == null && tryCount <= retryCount);

		if (responsPacket != null)
		{
			dest(responsPacket);
		}
	}

	// パケットを送信して応答を待つ（タイムアウト時は待機延長かキャンセルかを確認する）
	IEnumerator SendPacketAndWaitWithDialog<T>(RequestPacket requestPaket, Action<T> destSuccess, Action destCancel, float? timeOut, float? waitAddTime) where T : ResponsePacket
	{
		// Null callbacks become no-ops, and both timeOut and waitAddTime default to 15 seconds.
		if (destSuccess == null)
		{
			destSuccess = res => { };
		}
		if (destCancel == null)
		{
			destCancel = () => { };
		}
		float waitTime = timeOut.HasValue ? timeOut.Value : 15f;
		float addTime = waitAddTime.HasValue ? waitAddTime.Value : 15f;
		if (requestPaket == null) yield break;

		YesNoExec yesNo = null;
		OkWindowExec okWindow = null;
		bool isCancel = false;
		T responsPacket = null;

		while (true)
		{
			if (socketWapper == null) yield break;

			float limitTime;
			bool? isAddWait = null;
			PacketRecieveHandler handler = (packetType, packet) =>
			{
				T recieved = packet as T;
				if (recieved != null) responsPacket = recieved;
			};
			// waitTime grows by addTime each time the user chooses to keep waiting. With the
			// defaults the waits are 15, 30 and then 45 seconds, and the request is resent each
			// round.
			limitTime = Time.time + waitTime;
			packetRecieveEvent += handler;
			SendPacket(requestPaket, true);
			yield return new WaitUntil(() => responsPacket != null || Time.time > limitTime || isCancel);
			packetRecieveEvent -= handler;

			// Any dialog left from the previous round is destroyed immediately once the wait ends.
			if (okWindow) UnityEngine.Object.DestroyImmediate(okWindow.gameObject);
			if (yesNo) UnityEngine.Object.DestroyImmediate(yesNo.gameObject);

			if (responsPacket != null) break;
			if (isCancel)
			{
				// On cancel a default T is created with Activator, destCancel runs, and because
				// responsPacket is then non-null, destSuccess also receives that default instance
				// after the loop.
				responsPacket = Activator.CreateInstance<T>();
				destCancel();
				break;
			}

			// 待機を延長するか確認
			isAddWait = null;
			// isAddWait stays null until the user answers, which holds the coroutine at the
			// WaitUntil below.
			yesNo = YesNoExec.Create(res => isAddWait = res,
				StringTable.GetStringTable(StringTable.TableData.CONNECT_TIMEOUT_TITLE),
				StringTable.GetStringTable(StringTable.TableData.CONNECT_TIMEOUT_MESSAGE));
			TransformExtend.SetLocalPosZ(yesNo.transform, -599f);
			if (ConnectingDialogBase.Inst != null)
			{
				TransformExtend.SetLocalPosY(ConnectingDialogBase.Inst.transform, 225f);
			}
			yield return new WaitUntil(() => isAddWait.HasValue);

			if (!isAddWait.Value)
			{
				responsPacket = Activator.CreateInstance<T>();
				destCancel();
				break;
			}

			waitTime += addTime;
			limitTime = Time.time + waitTime;
			// Pressing the window's button sets isCancel, which ends the next wait early and leads
			// to the cancel path.
			okWindow = OkWindowExec.Create(res => isCancel = true,
				StringTable.GetStringTable(StringTable.TableData.CONNECT_WAIT_TITLE),
				StringTable.GetStringTable(StringTable.TableData.CONNECT_WAIT_MESSAGE));
			TransformExtend.SetLocalPosZ(okWindow.transform, -599f);
			okWindow.SetButtonLabelText(StringTable.GetStringTable(StringTable.TableData.CONNECT_WAIT_CANCEL));

			if (responsPacket != null) break;
		}

		if (yesNo) UnityEngine.Object.Destroy(yesNo.gameObject);
		if (okWindow) UnityEngine.Object.Destroy(okWindow.gameObject);

		if (responsPacket != null)
		{
			destSuccess(responsPacket);
		}
	}

	// パケットを送信して条件に合う応答を受け取るまで待つ
	IEnumerator ExchangePacketWithTrapInternal<T>(Action<T> dest, RequestPacket requestPaket, Predicate<T> match) where T : ResponsePacket
	{
		if (dest == null)
		{
			dest = res => { };
		}
		if (match == null)
		{
			match = packet => true;
		}
		if (requestPaket == null) yield break;
		if (socketWapper == null) yield break;

		bool isTraped = false;
		PacketRecieveHandler handler = (packetType, packet) =>
		{
			T recieved = packet as T;
			if (recieved != null && match(recieved))
			{
				isTraped = true;
				// dest runs inside the handler, so it can run more than once if several matching
				// packets arrive before the WaitUntil resumes and the handler is removed.
				dest(recieved);
			}
		};
		packetRecieveEvent += handler;
		SendPacket(requestPaket, true);
		yield return new WaitUntil(() => isTraped);
		packetRecieveEvent -= handler;
	}
}
