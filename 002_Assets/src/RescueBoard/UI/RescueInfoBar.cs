/*
 * Holds the serialized label references for one rescue-list row and exposes them read-only, along
 * with a settable position in that list.
 */
using UnityEngine;

namespace RescueBoard.UI {
	public class RescueInfoBar : MonoBehaviour {
		/// <summary>
		/// ルーム名ラベル
		/// </summary>
		[SerializeField]
		private UILabel roomNameLabel;

		/// <summary>
		/// 人数ラベル
		/// </summary>
		[SerializeField]
		private UILabel numLabel;

		/// <summary>
		/// 作成者名ラベル
		/// </summary>
		[SerializeField]
		private UILabel roomCreatorNameLabel;

		/// <summary>
		/// 救助情報リストの先頭から何件目かを表す値
		/// </summary>
		public int Index { get; set; }

		public UILabel RoomNameLabel {
			get { return roomNameLabel; }
		}

		public UILabel NumLabel {
			get { return numLabel; }
		}

		/// <summary>
		/// Returns the creator-name label.
		/// </summary>
		public UILabel RoomCreateNameLabel {
			get { return roomCreatorNameLabel; }
		}
	}
}
