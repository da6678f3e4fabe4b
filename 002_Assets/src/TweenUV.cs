/*
 * Scrolls the main texture offset of materials over time, with one animation curve per entry. Each
 * frame, Update advances every entry in the serialized list. An entry adds the frame time to its
 * own clock, stops or wraps that clock at the curve's last key, and then sets the offset to its to
 * vector scaled by the curve value.
 */
using UnityEngine;
using System.Collections.Generic;

public class TweenUV : MonoBehaviour {

	// Inspecter上に表示される情報 =================================
	[System.Serializable]
	public class TweenUVData {
		public enum Style {
			Once,
			Loop,
		}

		public bool enabled = true;
		public Style style = Style.Loop;

		public Material	targetMat;			// シェーダのパラメータを変える対象のマテリアル
		public Vector2	from;					// FromからToの値へ変化したい
		public Vector2	to;
		public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0, 0, 0, 1.0f), new Keyframe(1, 1, 1, 0));

		//-----------------------
		float deltaTime = 0f;

		// ================================================
		// Updateから呼ばれる
		internal void Update() {
			// enableじゃなかったら、ここで終わり
			if (!enabled) {
				return;
			}

			// deltaTimeを加算して補完する
			deltaTime += Time.deltaTime;

			// 最後まで進んだら
			switch (style) {
				// once
			case Style.Once:
				// 最終calueまで来たか確認
				if (animationCurve[animationCurve.length-1].time < deltaTime) {
					// 止める
					enabled = false;
				}
				// On the call that passes the end, enabled turns false, but the offset below is
				// still written in that frame. Later calls return early.
				break;

				// Loop
			case Style.Loop:
				// 最終calueまで来たか確認
				if (animationCurve[animationCurve.length-1].time < deltaTime) {
					// 初期値からスタート
					deltaTime = animationCurve[0].time;
				}
				// Wrapping drops the overshoot. With keys at 0 and 1, a clock of 1.02 restarts at
				// 0, not at 0.02.
				break;
			}

			// targetMatが無効だったら終了
			if (targetMat == null) {
				return;
			}

			 // Vector2の変化量を一旦取得
			float amountParameta = animationCurve.Evaluate(deltaTime);

			// toに変化量を掛ける
			Vector2 tmp_texOffset = to  * amountParameta;

			// UVの値を代入する
			targetMat.mainTextureOffset = tmp_texOffset;
		}
	}
	// ==============================================

	public List<TweenUVData> TweenUVDataList {
		get{
			return m_DataList;
		}
	}

	[SerializeField] List<TweenUVData> m_DataList = new List<TweenUVData> ();

	// Update is called once per frame
	void Update () {
		foreach (TweenUVData data in m_DataList) {
			data.Update ();
		}
	}
}
