/*
 * Shows a confirmation window for moving to another challenge dungeon floor with a judge item.
 * Create builds the prefab and calls Init, which stores the callback and item data and fills the
 * labels according to whether the player holds the item. Clicks run as a coroutine. With the item
 * held, it asks the server to start the judge; without it, it opens a purchase dialog for the item
 * number and target floor. Paths that close the window invoke the result callback and then destroy
 * it, while a cancelled purchase only shows the window again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チャレンジダンジョン階層移動（見切りオンリー）
/// </summary>
public class ChallengeDungeonJudgeWindow : UiPanelControl
{
	// タイトルラベル
	[SerializeField]
	private UILabel m_TitleLabel;
	// メッセージラベル
	[SerializeField]
	private UILabel m_MessageLabel;
	// 確認ラベル
	[SerializeField]
	private UILabel m_ConfirmationLabel;
	// 見切りボタン　ラベル
	[SerializeField]
	private UILabel m_JudgeButtonLabel;
	// 戻るボタン　ラベル
	[SerializeField]
	private UILabel m_CancelButtonLabel;

	// 見切り
	[SerializeField]
	private GameObject m_JudgeButtonObject;

	// 見切りアイテム所持
	//　true  = 持ってる
	//  false = 持ってない
	private bool m_IsJudgeItemPossession;

	// 見切りアイテム
	private ItemElement m_JudgeItemEle;

	// 見切りアイテムID
	private long m_JudgeItemUID;
	// to_floor_id
	private int m_ToFloorNo;

	// コールバック
	private Action<GameConstants.WindowResult> m_Result ;

	/// <summary>
	/// Init runs right after the prefab is built. The callback must be non-null, because every
	/// closing path invokes m_Result without checking it.
	/// </summary>
	public static ChallengeDungeonJudgeWindow Create(Action<GameConstants.WindowResult> in_result, bool in_jItemPossession, ItemElement in_judgeEle, long in_jItemUID, int in_floor_id)
	{
		GameObject obj = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ChallengeDungeon/ChallengeDungeonJudgeWindow");

		ChallengeDungeonJudgeWindow in_window = obj.GetComponent<ChallengeDungeonJudgeWindow>();
		in_window.Init(in_result, in_jItemPossession, in_judgeEle, in_jItemUID, in_floor_id);

		return in_window;
	}

	protected override void Awake()
	{
		base.Awake();

		// クリックするボタン設定
		SetFocus();
	}

	/// <summary>
	/// m_Result is stored first so the error dialog's closure can use it even when the item element
	/// is null.
	/// </summary>
	private void Init(Action<GameConstants.WindowResult> in_result, bool in_jItemPossession, ItemElement in_judgeEle, long in_jItemUID, int in_floor_id)
	{
		m_Result					= in_result;
		// アイテム所持有無
		m_IsJudgeItemPossession		= in_jItemPossession;

		////////////////////////////////////////////////////////////////////
		// 言語設定
		////////////////////////////////////////////////////////////////////

		// 確認
		m_TitleLabel.text			= StringTable.GetStringTable(StringTable.TableData.ST_3802);
		// メッセージ
		m_MessageLabel.text			= StringTable.GetStringTable(StringTable.TableData.ST_3806);
		// 戻る
		m_CancelButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.ST_2);

		////////////////////////////////////////////////////////////////////
		// アイテム
		////////////////////////////////////////////////////////////////////
		m_JudgeItemEle				= in_judgeEle;
		m_JudgeItemUID				= in_jItemUID;
		m_ToFloorNo					= in_floor_id;

		// アイテム無い
		if ( m_JudgeItemEle == null )
		{
			// アイテム情報が取得できませんでした。

			OkWindowExec.Create( ( bool res ) =>
			{
				// エラー
				m_Result.Invoke( GameConstants.WindowResult.ERROR );
				Destroy(this.gameObject);
			} , StringTable.ErrorUI1 , StringTable.ErrorUI2 );

			// Returning here leaves the confirmation and judge-button labels unset. The error
			// dialog's callback then reports ERROR and destroys the window.
			return ;
		}

		// When the item is held, the button reuses the title string ST_3802. Otherwise the message
		// and button use ST_3808 and ST_3805, both formatted with the item's name.
		if ( m_IsJudgeItemPossession == true )
		{
			m_ConfirmationLabel.text	= string.Format(StringTable.GetStringTable(StringTable.TableData.ST_3807),m_JudgeItemEle.jpName);
			m_JudgeButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.ST_3802);
		}
		else
		{
			m_ConfirmationLabel.text	= string.Format(StringTable.GetStringTable(StringTable.TableData.ST_3808),m_JudgeItemEle.jpName);
			m_JudgeButtonLabel.text		= StringTable.GetStringTable(StringTable.TableData.ST_3805);
		}

	}

	public override void OnChildClick(GameObject component)
	{
		// Running the click as a coroutine lets the server request be awaited with yield return.
		StartCoroutine(OnClickTask(component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		string name = component.name;
		switch (name)
		{
			case "JudgeButton":
			{
				// 見切り
				if ( m_IsJudgeItemPossession == true )
				{
					// result stays OK unless the server callback assigns a different value.
					ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
					// 見切り開始
					yield return CommonApi.ChallengeItemExpertStart((ServerApiResult arg1) =>
					{
						result = arg1;
					}, m_JudgeItemUID);

					// 次のオブジェクトの表示中は、このオブジェクトを非表示にしておく
					gameObject.SetActive(false);


					// アイテム数
					if ( result == ServerApiResult.GAMEAPIRESULT_OK )
					{
						m_Result.Invoke( GameConstants.WindowResult.OK );
						Destroy(this.gameObject);
					}
					else if ( result == ServerApiResult.CHALLENGE_ITEM_NUM_ERR )
					{
						// 不足してるよダイアログ
						OkWindowExec.Create( ( bool res ) =>
						{
							// 見切りアイテム数不足
							m_Result.Invoke( GameConstants.WindowResult.OK );
							// A shortage of the item still reports OK to the caller, but only
							// after the player closes the dialog.
							Destroy(this.gameObject);
						} , StringTable.GetStringTable(StringTable.TableData.ST_3820) 	, 
							StringTable.GetStringTable(StringTable.TableData.ST_3821) );

					}
					else
					{
						// 失敗しました
						OkWindowExec.Create( ( bool res ) =>
						{
							// Any other server result is reported as CANCEL once the failure
							// dialog is closed.
							m_Result.Invoke( GameConstants.WindowResult.CANCEL );
							Destroy(this.gameObject);
						} , StringTable.GetStringTable(StringTable.TableData.ST_3822) ,
							StringTable.GetStringTable(StringTable.TableData.ST_3823) );
					}
				}
				else
				{
					// 次のオブジェクトの表示中は、このオブジェクトを非表示にしておく
					gameObject.SetActive(false);

					// 見切り購入ダイアログ表示
						ChallengeDungeonJudgeItemBuyDialog.Create(
						( GameConstants.WindowResult res ) =>
						{
							// The window stays inactive while the purchase dialog is open. OK
							// closes it with OK, CANCEL makes it visible again so the player can
							// choose again, and any other value reports ERROR.
							switch ( res )
							{
								// 購入成功しました
								case GameConstants.WindowResult.OK:
								{
									// はい
									m_Result.Invoke( GameConstants.WindowResult.OK );
									Destroy(this.gameObject);
									break;
								}
								// キャンセル
								case GameConstants.WindowResult.CANCEL:
								{
									// このオブジェクト再表示
									gameObject.SetActive(true);

									break;
								}
								// その他エラー
								default:
								{
									// エラー
									m_Result.Invoke( GameConstants.WindowResult.ERROR );
									Destroy(this.gameObject);
									break;
								}
							}
						}
						, m_JudgeItemEle.itemNo, m_ToFloorNo);

				}

				break;
			}
			// Cases match the clicked GameObject's name. A name that matches neither case does
			// nothing, and the window stays open.
			case "CancelButton":
			{
				// 戻る
				m_Result.Invoke( GameConstants.WindowResult.CANCEL );
				Destroy(this.gameObject);
				break;
			}
		}

		yield break;
	}

	public override void OnBackKey()
	{
		// オーバーレイウィンドウ
		if (OverlayUiPanelControl.isExist)
		{
			// The back key is ignored while an overlay panel exists, so it cannot close this
			// window from underneath the overlay.
			return;
		}
		// 戻る
		m_Result.Invoke( GameConstants.WindowResult.CANCEL );
		Destroy(this.gameObject);
	}

	/// <summary>
	/// クリックするボタン設定
	/// </summary>
	private void SetFocus()
	{
		// メッセージウィンドウはコールバックできるだけにする
		UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Cursor, base.gameObject);
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> objList = new List<GameObject>();

		// The focus targets are the parents of the two button labels, added judge first and then
		// cancel.
		objList.Add( m_JudgeButtonLabel.transform.parent.gameObject );
		objList.Add( m_CancelButtonLabel.transform.parent.gameObject );

		return objList;
	}
}
