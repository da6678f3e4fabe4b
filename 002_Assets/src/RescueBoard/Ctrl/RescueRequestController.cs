/*
 * Creates a rescue-request button under the player's overhead panel and, on its first press, asks
 * the server to enable rescue for the room passed to Create. Awake fills the label text and hooks
 * the click, and Create stores the room UID after instantiation. The request coroutine sends the
 * packet, shows a confirmation window and waits for it to close, then greys out the label and
 * background to show the request was made.
 */
using System.Collections;
using UnityEngine;

namespace RescueBoard.Ctrl {

	/// <summary>
	/// 救助要請処理
	/// </summary>
	public class RescueRequestController : MonoBehaviour {
		private UnityEngine.UI.Button button {
			get { return _button; }
		}
		[SerializeField]
		private UnityEngine.UI.Text rescueIconLabel;
		[SerializeField]
		private UnityEngine.UI.Image backSprite;
		[SerializeField]
		private UnityEngine.UI.Button _button;

		/// <summary>
		/// ボタン押下後か
		/// </summary>
		private bool done;

		/// <summary>
		/// ルームUID
		/// </summary>
		private long roomUid;

		/// <summary>
		/// 生成
		/// </summary>
		/// <returns></returns>
		public static RescueRequestController Create( long room_uid ) {
			var ctrl = UGUI.UIUtil.CreateUI<RescueRequestController>(
				"UGUI/OverheadPanel/RescueRequestButton", PlayerController.inst.overheadPanel.rectTransform );
			// ルームUID
			ctrl.roomUid = room_uid;
			return ctrl;
		}

		private void Awake() {
			// 文字
			rescueIconLabel.text = StringTable.GetStringTable( StringTable.TableData.SosRescueRequestMakeButtonLabel );
			// 設定
			button.onClick.AddListener( OnClick );
		}

		/// <summary>
		/// クリック時処理
		/// </summary>
		private void OnClick() {
			// 既に済んでいない？
			if( done ) {
				return;
			}

			// 救助要請
			StartCoroutine( RequestRescue() );
		}

		/// <summary>
		/// 救助要請実行通信
		/// </summary>
		private IEnumerator RequestRescue() {
			// Set before the first yield so that clicks during the exchange or the dialog are
			// ignored by OnClick; it is never reset, so each instance sends at most one request.
			done = true;

			// パケット実行
			yield return NetManager.inst.ExchangePacket<ReliefSetingsResponsePacket>(
				( ReliefSetingsResponsePacket res ) => { }, new ReliefSetingsRequestPacket( roomUid, true ) );

			// The wait below uses the Unity object's bool conversion, which turns false once the
			// window is destroyed.
			var okw = OkWindowExec.Create( ( bool result ) => { },
				StringTable.GetStringTable( StringTable.TableData.SosRescueRequestMakeButtonLabel ),
				StringTable.GetStringTable( StringTable.TableData.SosMakeRescueOkWindowLabel ) );

			// クローズ待ち
			yield return new WaitWhile( () => okw );

			// グレーアウトする
			rescueIconLabel.color = Color.gray;
			backSprite.color = Color.gray;
			yield break;
		}
	}
}
