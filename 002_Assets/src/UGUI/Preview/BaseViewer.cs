/*
 * Base for a component that shows a model preview on a PreviewPanel; subclasses only supply
 * spacePath. The PreviewSpace is created on first use, and enabling the preview connects it to the
 * panel.
 */
using UnityEngine;

namespace UGUI.Preview
{
	public abstract class BaseViewer : MonoBehaviour
	{
		#region fields
		[SerializeField]
		private PreviewPanel _previewPanel;

		[SerializeField]
		private PreviewSpace.PreviewSetting _previewSetting;

		private PreviewSpace _space;

		/// <summary>アバター表示</summary>
		private bool _enablePreview = false;
		#endregion

		#region properties
		public GameObject previewModelObj { get; set; }
		private PreviewPanel previewPanel{ get { return _previewPanel; } }

		/// <summary>プレビュー用のRawImageの設定情報</summary>
		public PreviewSpace.PreviewSetting previewSetting
		{
			get { return _previewSetting; }
			private set { _previewSetting = value; }
		}

		/// <summary>ここで扱うPreviewSpace</summary>
		protected PreviewSpace space
		{
			get
			{
				if (!_space)
				{
					// The panel's current rect size is written into the setting before Create, so
					// the space is built at the panel's size as of first access.
					previewSetting.previewSize = previewPanel.rectTransform.Size();
					_space = PreviewSpace.Create(spacePath, previewSetting);
					// Creating the space lazily inherits the flag already stored.
					_space.enablePreview = enablePreview;
				}
				return _space;
			}
		}

		protected abstract string spacePath { get; }

		/// <summary>アバター表示</summary>
		public bool enablePreview
		{
			get { return _enablePreview; }
			set
			{
				_enablePreview = value;
				// Only enabling wires the panel to the space; disabling leaves them assigned.
				if (value)
				{
					previewPanel.controlViwer = space;
					previewPanel.renderImage.texture = space.renderTexture;
				}
				// This checks the field, not the property, so disabling never creates a space.
				if (_space)
				{
					_space.enablePreview = value;
				}
			}
		}
		#endregion

		#region function
		protected virtual void OnDestroy()
		{
			if (_space)
			{
				Destroy(_space.gameObject);
			}
		}

		protected virtual void Reset()
		{
			_previewPanel = GetComponent<PreviewPanel>();
			_previewSetting = new PreviewSpace.PreviewSetting();
		}
		#endregion
	}
}
