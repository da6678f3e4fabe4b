using UnityEngine;
using System.Collections.Generic;

namespace FF3
{
	/// <summary>
	/// モデルのスケールが0になった(隠された)とき、登録したエフェクトの子オブジェクトも隠す.
	/// </summary>
	public class ZeroScaleAction : MonoBehaviour
	{
		private List<GameObject> targetObjects = new List<GameObject>();

		private bool isZeroScale;

		/// <summary>
		/// スケールに合わせて表示を切り替えるオブジェクトを登録.
		/// </summary>
		public void AddTargetObject(GameObject target)
		{
			if (target != null && !targetObjects.Contains(target))
			{
				targetObjects.Add(target);
			}
		}

		void LateUpdate()
		{
			Vector3 scale = transform.lossyScale;
			bool zero = (scale.x == 0f || scale.y == 0f || scale.z == 0f);
			if (zero == isZeroScale)
			{
				return;
			}
			isZeroScale = zero;

			for (int i = 0; i < targetObjects.Count; ++i)
			{
				if (targetObjects[i] != null)
				{
					targetObjects[i].SetActive(!zero);
				}
			}
		}
	}
}
