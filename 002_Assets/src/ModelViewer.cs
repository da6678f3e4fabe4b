using UnityEngine;

/// <summary>
/// NGUI のウインドウの中（左上・右下のオブジェクトで囲んだ範囲）にモデルを表示するビューワー。
/// 表示と操作は uGUI のモデルビューワー（UGUI.Preview.ModelViewer）に任せ、その表示範囲を毎フレーム NGUI 側の範囲に合わせる。
/// </summary>
public class ModelViewer : MonoBehaviour
{
	private const string VIEWER_PATH = "UGUI/Preview/ModelViewer";

	private Transform m_top_left;
	private Transform m_bottom_right;
	private UGUI.Preview.ModelViewer m_viewer;

	/// <summary>
	/// parent の子に作る。collider はプレビューを操作する範囲（uGUI 側のパネルがドラッグを受ける）
	/// </summary>
	public static ModelViewer Create(GameObject parent, Transform top_left, Transform bottom_right, GameObject collider)
	{
		GameObject obj = new GameObject("ModelViewer");
		obj.transform.SetParent(parent.transform, false);
		ModelViewer viewer = obj.AddComponent<ModelViewer>();
		viewer.m_top_left = top_left;
		viewer.m_bottom_right = bottom_right;
		viewer.m_viewer = UGUI.UIUtil.CreateUI<UGUI.Preview.ModelViewer>(VIEWER_PATH, UGUI.CanvasManager.Layer.SceneUI);
		viewer.is_enabled_preview = false;
		return viewer;
	}

	/// <summary>
	/// プレビューを表示するか（ウインドウのプレビュータブ）
	/// </summary>
	public bool is_enabled_preview
	{
		set
		{
			m_viewer.gameObject.SetActive(value);
			m_viewer.enablePreview = value;
		}
	}

	public void PreviewStart(UGUI.Preview.IPreviewStarter preview_starter)
	{
		m_viewer.PreviewStart(preview_starter);
	}

	public void Clear()
	{
		m_viewer.Clear();
	}

	/// <summary>
	/// カメラ・向きを最初の状態に戻す（表示中のモデルを出し直す）
	/// </summary>
	public void ResetViewer()
	{
		if (m_viewer.currentPreviewStarter != null)
		{
			m_viewer.PreviewStart(m_viewer.currentPreviewStarter);
		}
	}

	void LateUpdate()
	{
		// NGUI の範囲をスクリーン座標にして、uGUI のビューワーをその範囲に置く
		Camera nguiCamera = UICamera.mainCamera;
		RectTransform rect = m_viewer.transform as RectTransform;
		RectTransform parentRect = (rect != null) ? rect.parent as RectTransform : null;
		if (nguiCamera == null || parentRect == null)
		{
			return;
		}

		Camera canvasCamera = UGUI.CanvasManager.instance.uiCamera;
		Vector2 min;
		Vector2 max;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, nguiCamera.WorldToScreenPoint(m_top_left.position), canvasCamera, out min);
		RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, nguiCamera.WorldToScreenPoint(m_bottom_right.position), canvasCamera, out max);

		rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 0.5f);
		rect.anchoredPosition = (min + max) * 0.5f;
		rect.sizeDelta = new Vector2(Mathf.Abs(max.x - min.x), Mathf.Abs(max.y - min.y));
	}

	void OnDestroy()
	{
		if (m_viewer)
		{
			Destroy(m_viewer.gameObject);
		}
	}
}
