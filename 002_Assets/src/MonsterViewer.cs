/*
 * Extends PetViewer to load a monster model from an asset bundle and place it under the model
 * root, with a set height offset and scale. InitModelNoWait runs the load on a child
 * CoroutineManager object, which replaces any earlier one and is destroyed with the viewer.
 * SetYCorrection and SetScale affect only models loaded afterward. Particle systems are scaled by
 * the current scale divided by SCALE_RATE.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class MonsterViewer : PetViewer
{
	private float m_YCorrection;
	private float m_Scale;
	private MonoBehaviour m_CoroutineObj;	///< コルーチンを動かす為のオブジェクト
	
	protected override void Awake()
	{
		base.Awake();
		
		//オリジン位置オブジェクトを低い位置へ移動
		m_ModelRoot.transform.parent.position = new Vector3(0.0f,-6553600.0f,0.0f);
		
		m_YCorrection = 0.0f;
		m_Scale = SCALE_RATE;
	}
	
	public void InitModelNoWait(string modelPath)
	{
		//	JP:コルーチン用のオブジェクトがすでに存在していたら削除
		if(m_CoroutineObj!=null){
			// Destroying the old runner's GameObject also stops any InitTask still running on it,
			// since its coroutines end with it.
			Destroy(m_CoroutineObj.gameObject);
			m_CoroutineObj = null;
		}

		//	JP:コルーチン用のオブジェクトを作成
		GameObject obj = new GameObject("MonsterViewerCoroutineManager");
		m_CoroutineObj = obj.AddComponent<CoroutineManager>();
		m_CoroutineObj.transform.parent = transform;
		
		//	JP:コルーチン開始
		m_CoroutineObj.StartCoroutine(InitTask(modelPath));
		
	}
	
	public IEnumerator InitTask(string modelPath)
	{
		bool visible = true;
		
		//	JP:ゲームオブジェクトが存在していたら削除
		if (m_Model != null)
		{
			// The new model takes over the old model's active state; with no earlier model it
			// defaults to visible.
			visible = m_Model.gameObject.activeSelf;
			Destroy(m_Model);
			//	JP:マテリアルが存在していたら削除
			if(m_Mat!=null){	
				Destroy(m_Mat);
			}
		}
		
		m_Model = null;
		m_Mat = null;

		//	JP:モデルへのパスを保存
		m_ModelPath = modelPath;

		//	JP:失敗時にエラーテキストが入ります
		string err_text = string.Empty;
		
		//	JP:モデルリソース読み込み用
		UnityEngine.Object modelRes = null;
		
		//	JP:リソースの読み込みを開始し、終了するまでYIELD
		yield return AssetBundleManager.LoadResourceStart(
				(arg1, arg2) =>
				{
					err_text = arg1;
					modelRes = arg2;
				},
				modelPath,
				AssetBundleManager.UnloadTiming.SceneLoad,
				AssetBundleManager.LOAD_PRIORITY.NORMAL);

		//	JP:　null参照防止
		if (modelRes != null)
		{
			//	JP:Instantiate…Objectのクローンを作る関数。プレファブをコピーして子要素に入れるために使う。
			m_Model = Instantiate(modelRes) as GameObject;
		}
		
		// If loading failed, modelRes is null and m_Model stays null, so nothing is placed.
		if (m_Model)
		{
			EnableModel = visible;
			m_Model.transform.parent = m_ModelRoot.transform;
			m_Model.transform.localEulerAngles	= new Vector3(0.0f, 20.0f, 0.0f);
			m_Model.transform.localPosition		= new Vector3(0.0f, m_YCorrection, 0.0f);
			m_Model.transform.localScale		= new Vector3(m_Scale, m_Scale, m_Scale);
			
			// For example, SetScale(200) gives a sizeRate of 0.5, which halves start size, gravity
			// and start speed; the default scale gives 1.
			float sizeRate = m_Scale / SCALE_RATE;
			
			//	JP:　エフェクトのパーティクルシステムをスケーリングする。
			//		※本当はモデルごとになるべきだが設定方法をパパッと用意出来ないので一律適用に。
			//		※新ペット舎では表示がデカ過ぎて大小差が分かりづらいので通常の倍率として運用する為の計算式。
			ParticleSystem[] partileSys = m_Model.GetComponentsInChildren<ParticleSystem>();
			if ( partileSys != null )
			{
				for ( int i = 0; i < partileSys.Length; i++ )
				{
					partileSys[i].startSize		*= sizeRate;
					partileSys[i].gravityModifier *= sizeRate;
					partileSys[i].startSpeed *= sizeRate;
				}
			}
			
			//	JP:アニメーション
			m_AnimCom = m_Model.GetComponent<Animation>();
			
			//	JP:シェーダーを研究施設('16年追加イベント)仕様へ変更する
			ShaderChange();
		}
	}
	
	
	public void SetYCorrection(float y)
	{
		m_YCorrection = y;
	}
	public void SetScale(float s)
	{
		m_Scale = s;
	}
	
	private void OnDestroy()
	{
		if ( m_CoroutineObj != null ) {
			Destroy(m_CoroutineObj.gameObject);
		}
	}
	
	/// <summary>
	/// This is the default scale and also the reference scale for particle scaling.
	/// </summary>
	private readonly float SCALE_RATE = 400.0f;
}
