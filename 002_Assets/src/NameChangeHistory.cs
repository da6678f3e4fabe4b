/*
 * Shows a player's name-change history. StartTask creates a temporary GameObject to host this
 * component, whose coroutine shows a connect dialog during the server request. It then shows an OK
 * window if the history is empty, or a NameChangeHistoryWindow otherwise, and waits until that
 * window is deactivated. Finally it destroys the window, calls dest and destroys its own
 * GameObject.
 */
using Avabel;
using UGUI;
using System;
using System.Collections;
using UnityEngine;
using System.Runtime.CompilerServices;

public class NameChangeHistory : MonoBehaviour
{
	public static Coroutine StartTask( Action dest, int playerNo )
	{
		var ins_obj = new GameObject();
		var comp = ins_obj.AddComponent< NameChangeHistory >();
		return comp.ShowNameChangeHistory( dest, playerNo );
	}
	
	/// <summary>
	/// 名前の履歴を表示します。
	/// </summary>
	/// <param name="dest">処理終了後のアクション</param>
	/// <returns>コルーチン</returns>
	protected virtual Coroutine ShowNameChangeHistory( Action dest, int playerNo )
	{
		return StartCoroutine( ShowNameChangeHistoryInternal( dest, playerNo ) );
	}

	protected virtual IEnumerator ShowNameChangeHistoryInternal( Action dest, int playerNo )
	{
		// A null dest is replaced with an empty delegate so the dest() call at the end does not
		// throw.
		if( dest == null ) { dest = delegate(){}; }
		
		CommonUtilBase.CreateConnectDialog();

		ChangeNameGetHistoryResponse response = null;
		yield return Avabel.ServerAPI.ChangeNameGetHistory(delegate(ChangeNameGetHistoryResponse res) { response = res; }, playerNo);
		
		CommonUtilBase.DeleteConnectDialog();

		if( response.count <= 0 )
		{
			OKWindow okWindow = OKWindow.Create();
			okWindow.SetText( StringTable.GetStringTable( StringTable.TableData.NAME_CHANGE_HISTORY_TITLE ), StringTable.GetStringTable( StringTable.TableData.NAME_CHANGE_HISTORY_EMPTY ) );
			// The wait ends once the window's GameObject is deactivated; the condition is checked
			// every frame.
			yield return new WaitUntil(()=> okWindow.gameObject.activeSelf == false);
			UnityEngine.Object.Destroy( okWindow );
			okWindow = null;
		}
		else
		{
			// 閲覧ウィンドウを表示
			NameChangeHistoryWindow historyWindow = NameChangeHistoryWindow.Create(response);

			// 閲覧ウィンドウが閉じられるまで待つ
			yield return new WaitUntil(()=> historyWindow.gameObject.activeSelf == false);	// 閲覧ウィンドウ削除まで待つ

			UnityEngine.Object.Destroy( historyWindow.gameObject );
			historyWindow = null;

		}

		// 終了時はdestを呼んでから自分アクターを消す
		dest();
		Destroy(gameObject);
	}
}
