using System.Collections;
using UnityEngine;

/// <summary>
/// 連れているペット（オーナーの後ろを付いて歩く）
/// </summary>
public class PetController : MonoBehaviour
{
	// オーナーから見たペットの位置（左後ろ）
	private static readonly Vector3 FOLLOW_OFFSET = new Vector3(-0.8f, 0.0f, -0.8f);
	// 追従の速さ
	private const float FOLLOW_SPEED = 4.0f;

	private GameObject m_Model = null;
	private bool m_IsVisible = true;

	/// <summary>オーナー</summary>
	public FieldPlayerController OwnerPlayer { get; private set; }
	/// <summary>ペットのデータ</summary>
	public PetsElement Element { get; private set; }
	/// <summary>モデルの品質</summary>
	public Config.GraphicConfig.QualityType ModelQuality { get; private set; }

	/// <summary>表示するか</summary>
	public bool IsVisible
	{
		get { return this.m_IsVisible; }
		set
		{
			this.m_IsVisible = value;
			CommonUtilBase.RenderChange(this.gameObject, value);
		}
	}

	public static PetController Create(FieldPlayerController owner, PetsElement element, Config.GraphicConfig.QualityType quality)
	{
		PetController ctrl = new GameObject("Pet").AddComponent<PetController>();
		ctrl.Init(owner, element, quality);
		return ctrl;
	}

	public void Init(FieldPlayerController owner, PetsElement element, Config.GraphicConfig.QualityType quality)
	{
		this.OwnerPlayer = owner;
		this.Element = element;
		this.ModelQuality = quality;
		this.PosInit();

		this.StopAllCoroutines();
		this.StartCoroutine(this.LoadModel(element.FullModelPath));
	}

	private IEnumerator LoadModel(string modelPath)
	{
		if (this.m_Model)
		{
			Destroy(this.m_Model);
			this.m_Model = null;
		}

		Object resObj = null;
		yield return AssetBundleManager.LoadResourceStart((string err_text, Object obj) => { resObj = obj; }, modelPath);
		if (resObj != null)
		{
			this.m_Model = Instantiate(resObj) as GameObject;
			this.m_Model.transform.SetParent(this.transform, false);
			CommonUtilBase.RenderChange(this.gameObject, this.m_IsVisible);
		}
	}

	/// <summary>
	/// オーナーの後ろに位置を戻す
	/// </summary>
	public void PosInit()
	{
		if (!this.OwnerPlayer)
		{
			return;
		}
		this.transform.position = this.OwnerPlayer.transform.TransformPoint(FOLLOW_OFFSET);
		this.transform.rotation = this.OwnerPlayer.transform.rotation;
	}

	public void Delete()
	{
		Destroy(this.gameObject);
	}

	private void LateUpdate()
	{
		if (!this.OwnerPlayer)
		{
			this.Delete();
			return;
		}

		float rate = Mathf.Clamp01(FOLLOW_SPEED * Time.deltaTime);
		this.transform.position = Vector3.Lerp(this.transform.position, this.OwnerPlayer.transform.TransformPoint(FOLLOW_OFFSET), rate);
		this.transform.rotation = Quaternion.Slerp(this.transform.rotation, this.OwnerPlayer.transform.rotation, rate);
	}
}
