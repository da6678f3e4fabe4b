/*
 * Scrolls a material's main texture offset with separate curves and clocks for U and V, while each
 * entry shares one Once or Loop style. Each frame, every entry in the serialized array advances
 * each axis that is still enabled, stops or wraps it at its curve's last key, and stores that axis
 * value in result_uv. A stopped axis leaves its last value in result_uv, so the other axis keeps
 * scrolling while it stays put.
 */
using UnityEngine;

public class TweenUV2 : MonoBehaviour {


	bool init_status = false;
	// Inspecter上に表示される情報 =================================
	[System.Serializable]
	public class TweenUVData {
		public enum Style {
			Once,
			Loop,
		}
		public bool enabled_texu = true;
		public bool enabled_texv = true;

		public Material	targetMat;// シェーダのパラメータを変える対象のマテリアル
		/// <summary>
		/// x scales the U curve value and y scales the V curve value. The default (1,1) uses the
		/// curve values directly.
		/// </summary>
		public Vector2	to = new Vector2(1.0f,1.0f);// Toの値へ変化したい

		//-----------------------
		float deltaTime_texu = 0f;
		float deltaTime_texv = 0f;
		/// <summary>
		/// Kept across calls. Each axis overwrites only its own component, and only while that axis
		/// is enabled and a material is set.
		/// </summary>
		Vector2 result_uv = new Vector2(0.0f,0.0f);
		public Style style = Style.Loop;

		public AnimationCurve animationCurveTexU = new AnimationCurve(new Keyframe(0, 0, 0, 1.0f), new Keyframe(1, 1, 1, 0));
		public AnimationCurve animationCurveTexV = new AnimationCurve(new Keyframe(0, 0, 0, 1.0f), new Keyframe(1, 1, 1, 0));
		// ================================================
		// Updateから呼ばれる
		internal void Update() {
            if (enabled_texu) {
                 // deltaTimeを加算して補完する
                 deltaTime_texu += Time.deltaTime;

                 // 最後まで進んだら
                 switch (style) {
				   // once
                 case Style.Once:
                    // 最終calueまで来たか確認
                     if (animationCurveTexU[animationCurveTexU.length-1].time < deltaTime_texu) {
                       // 止める
                       enabled_texu = false;
                    }
                    // The axis is switched off here, but its value is still computed below in the
                    // same call.
                    break;

				    // Loop
                 case Style.Loop:
                    // 最終calueまで来たか確認
                    if (animationCurveTexU[animationCurveTexU.length-1].time < deltaTime_texu) {
                        // 初期値からスタート
                         deltaTime_texu = animationCurveTexU[0].time;
                    }
                    // The clock restarts at the first key's time, and any time past the last key
                    // is dropped.
                    break;
                }

                // For example, with to = (2, 0.5), a U curve value of 0.25 and a V curve value of
                // 1, the offset becomes (0.5, 0.5).
                if (targetMat != null) {
                    // Vector2の変化量を一旦取得
                     float amountParameta_texu = animationCurveTexU.Evaluate(deltaTime_texu);
                    // toに変化量を掛ける
                     result_uv.x = to.x  * amountParameta_texu;
                }
            }
            if (enabled_texv) {
                 // deltaTimeを加算して補完する
                 deltaTime_texv += Time.deltaTime;
                 // 最後まで進んだら
                 switch (style) {
				   // once
                 case Style.Once:
                    // 最終calueまで来たか確認
                     if (animationCurveTexV[animationCurveTexV.length-1].time < deltaTime_texv) {
                       // 止める
                       enabled_texv = false;
                    }
                    break;

				    // Loop
                 case Style.Loop:
                    // 最終calueまで来たか確認
                     if (animationCurveTexV[animationCurveTexV.length-1].time < deltaTime_texv) {
                       // 初期値からスタート
                      deltaTime_texv = animationCurveTexV[0].time;
                    }
                    break;
                 }

                if (targetMat != null) {
                     // Vector2の変化量を一旦取得
                     float amountParameta_texv = animationCurveTexV.Evaluate(deltaTime_texv);
                     // toに変化量を掛ける
                     result_uv.y = to.y  * amountParameta_texv;
                }
            }
            // The offset is written only while at least one axis is still enabled after this
            // call's updates. Once both axes have stopped, the material keeps whatever was last
            // written.
            if (enabled_texu || enabled_texv) {
                // targetMatが無効だったら代入しない
                if (targetMat != null) {
                         // UVの値を代入する 代入するのはTEX_OFFSETとする
                        targetMat.mainTextureOffset = result_uv;
                }
            }
		}
	}
	// ==============================================


	[SerializeField] TweenUVData[] m_DataList = new TweenUVData[1];
	void Update () {
		foreach (TweenUVData data in m_DataList) {
            data.Update ();
		}
	}
}
