using System;
using UnityEngine;

namespace UGUI.DungeonController {
	/// <summary>
	/// PvP のステージに置く演出。試合の状態に合わせて、その状態用のオブジェクトだけを表示する
	/// </summary>
	public class PvpStageEffect : MonoBehaviour {
		[Serializable]
		public class StateObjects {
			public PvController.PvState state;
			public GameObject[] objects = new GameObject[0];
		}

		[SerializeField]
		private StateObjects[] _stateObjects = new StateObjects[0];

		/// <summary>
		/// 試合の状態が更新された（countTime は状態の残り秒数）
		/// </summary>
		public void UpdatePvState(PvController.PvState state, int countTime) {
			foreach (StateObjects stateObjects in _stateObjects) {
				bool active = (stateObjects.state == state);
				foreach (GameObject obj in stateObjects.objects) {
					if (obj && obj.activeSelf != active) {
						obj.SetActive(active);
					}
				}
			}
		}
	}
}
