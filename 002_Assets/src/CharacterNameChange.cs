/*
 * Runs a character rename by item as a coroutine on its own helper GameObject. It first asks the
 * server whether a rename is allowed. It then loops a name input window until the player cancels
 * or the server accepts a new name, and passes the outcome to the callback. ShowErrorDialog turns
 * each server result into an OK dialog, and every dialog is awaited by polling until its
 * GameObject goes inactive. On success, the local player's name, life bar and character select
 * entry are updated.
 */
using UnityEngine;
using System;
using System.Collections;

public class CharacterNameChange : MonoBehaviour
{
	/// <summary>
	/// A bare GameObject exists only to host the coroutine.
	/// </summary>
	private static CharacterNameChange Create()
	{
		GameObject go = new GameObject();
		return go.AddComponent<CharacterNameChange>();
	}

	/// <summary>
	/// Returns the Coroutine so callers can yield on it; dest receives whether the name changed and
	/// the name.
	/// </summary>
	public static Coroutine CharacterNameChangeTask(Action<bool,string> dest ,InventoryListResponsePacket.Bag bagItem)
	{
		var instance = CharacterNameChange.Create();
		return instance.StartCoroutine(instance.CharacterNameChangeTaskInternal(dest, bagItem));
	}

	private IEnumerator ShowOkWindow(string title, string body, string button)
	{
		var okWindow = OKWindow.Create();
		okWindow.SetModal();
		okWindow.SetText(title,body);
		okWindow.SetButtonText(button);

		// Polls each frame until the window's GameObject is inactive, then destroys it.
		while(okWindow.gameObject.activeSelf) { yield return null;}

		GameObject.Destroy(okWindow.gameObject);
	}

	private IEnumerator ShowErrorDialog(string title,ServerApiResult result,int restTime = 0)
	{
		switch(result)
		{
		// An OK result shows no dialog.
		case ServerApiResult.GAMEAPIRESULT_OK:
			break;
		case ServerApiResult.NAME_CHANGE_NOT_CHANGED_ITEM:
			yield return ShowOkWindow(title, StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_NOT_CHANGED_ITEM),StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_OK_BUTTON));
			break;
		case ServerApiResult.NAME_CHANGE_USED:
			yield return ShowOkWindow(title, StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_USED),StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_OK_BUTTON));
			break;
		case ServerApiResult.NAME_CHANGE_NAME_USED:
			yield return ShowOkWindow(title, StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_NAME_USED),StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_OK_BUTTON));
			break;
		case ServerApiResult.NAME_CHANGE_REST_COOL_TIME:
			// Remaining seconds are shown as days, rounded up: 90000 s is about 1.04 days, which
			// shows as 2.
			yield return ShowOkWindow(title, string.Format(StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_REST_COOL_TIME),Mathf.CeilToInt(restTime / 60f / 60f / 24f)),StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_OK_BUTTON));
			break;
		case ServerApiResult.OLD_AND_NEW_NAMES_ARE_SAME:
			yield return ShowOkWindow(title, StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_SAME_NAME),StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_OK_BUTTON));
			break;
		default:
			yield return ShowOkWindow(title, StringTable.GetStringTable(StringTable.TableData.COMMON_ERROR),StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_OK_BUTTON));
			break;
		}
	}

	private IEnumerator CharacterNameChangeTaskInternal(Action<bool,string> dest ,InventoryListResponsePacket.Bag bagItem)
	{
		if(dest == null)
		{
			// A null callback becomes a no-op, so the later calls need no null check.
			dest = (bool result,string name) =>{};
		}

		CanChangeNameResponse canChangeNameResponse = null;

		yield return NetManager.inst.ExchangePacket<CanChangeNameResponse>((CanChangeNameResponse res) => {
			canChangeNameResponse = res;
		},new CanChangeNameRequest());

		if(canChangeNameResponse.result != ServerApiResult.GAMEAPIRESULT_OK)
		{
			// When a rename is not allowed, the error dialog is shown, dest gets false and an
			// empty name, and the input window is never opened.
			yield return ShowErrorDialog(bagItem.itemElement.jpName,canChangeNameResponse.result,canChangeNameResponse.rest_sec);
			dest(false,string.Empty);
			yield break;
		}

		string currentName = NetManager.inst.mainPlayer.playerName;
		bool isChange = false;
		string changeName = string.Empty;
		bool isFinish = false;
		var nameInputWindow = NameInputWindow.Create(true);
		nameInputWindow.SetText(StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_INPUT_TITLE),StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_INPUT_BODY),StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_INPUT_APPLY),StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_OK_BUTTON));
		nameInputWindow.DefaultText = StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_INPUT_DEFAULT);
		nameInputWindow.SetModal();

		int? nameChangeInterval = GlobalResources.instance.constData.GetIntValueTry("CharacterNameChangeInterval");
		// Falls back to 30 days in seconds (2,592,000) when the constant is missing, which shows
		// as 30 days.
		if(nameChangeInterval == null) nameChangeInterval = 30 * 24 * 60 * 60;
		int showRestTime = Mathf.CeilToInt(nameChangeInterval.Value / 60f / 60f / 24f);

		while(!isFinish)
		{
			// isInputName is reset and the callback is replaced on every pass, so a stale result
			// cannot carry over.
			bool isInputName = false;
			nameInputWindow.gameObject.SetActive(true);
			nameInputWindow.OnPushButtonFunc = (bool res, string inputName) =>{
				isInputName = res;
				changeName = inputName;
			};

			while(nameInputWindow.gameObject.activeSelf)
			{
				yield return null;
			}
			nameInputWindow.gameObject.SetActive(false);

			// Cancelling ends the loop with no change. An empty name or the current name shows a
			// message and loops back to input.
			if(!isInputName)
			{
				isFinish = true;
				isChange = false;
			}
			else if(string.IsNullOrEmpty(changeName))
			{
				yield return ShowOkWindow(bagItem.itemElement.jpName, StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_EMPTY_NAME),StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_OK_BUTTON));
			}
			else if(changeName == currentName)
			{
				yield return ShowOkWindow(bagItem.itemElement.jpName, StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_SAME_NAME),StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_OK_BUTTON));
			}
			else
			{
				bool? isConfirm = null;
				var confirmWindow = NameChangeConfirmWindow.Create((bool res)=>{
					isConfirm = res;
				});
				confirmWindow.windowTitleLabelText = bagItem.itemElement.jpName;
				confirmWindow.beforeTextLabelText = currentName;
				confirmWindow.afterTextLabelText = changeName;
				confirmWindow.infoTextLabelText = string.Format(StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_CONFIRM_INFO),showRestTime);
				confirmWindow.applyButtonTextLabelText = StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_CONFIRM_APPLY);
				confirmWindow.cancelButtonTextLabelText = StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_CONFIRM_CANCEL);
				while(isConfirm == null)
				{
					yield return null;
				}
				GameObject.Destroy(confirmWindow.gameObject);
				// Declining the confirmation returns to the input window.
				if(!isConfirm.Value) {continue;}
				ChangeNameByItemResponse changeNameResponse = null;
				yield return NetManager.inst.ExchangePacket<ChangeNameByItemResponse>((ChangeNameByItemResponse res) => {
					changeNameResponse = res;
				},new ChangeNameByItemRequest(bagItem.itemUniqueNo,changeName));
				if(changeNameResponse.result != ServerApiResult.GAMEAPIRESULT_OK)
				{
					// A server error shows its dialog and loops back for another name.
					yield return ShowErrorDialog(bagItem.itemElement.jpName,changeNameResponse.result,changeNameResponse.rest_sec);
				}
				else
				{
					// Only the local copies are updated here: the field player's name, the life
					// bar and the character select entry.
					var targetPlayerCtrler = PlayerController.inst.fieldPlayer.FieldPlayerCtrl;
					targetPlayerCtrler.fieldPlayer.playerName = changeName;
					targetPlayerCtrler.LifeBarUpdate(true, false);
					CharacterSelectWindow.UpdateCharacterName(targetPlayerCtrler.fieldPlayer.playerNo, changeName);

					var resultWindow = OKWindow.Create();
					resultWindow.SetModal();
					resultWindow.SetText(bagItem.itemElement.jpName,StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_COMPLETE));
					resultWindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData.COMMON_OK));
					while(resultWindow.gameObject.activeSelf) {yield return null;}
					GameObject.Destroy(resultWindow.gameObject);
					isChange = true;
					isFinish = true;
				}
			}
		}

		GameObject.Destroy(nameInputWindow.gameObject);

		// After a cancel, changeName still holds the last text passed by the input callback, but
		// isChange is false.
		dest(isChange, changeName);
		GameObject.Destroy(gameObject);
	}
}
