/*
 * Shows the game logo on the scene UI layer. MoveLogo shrinks it and slides it into the
 * bottom-right corner over half a second.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	public class GameLogoPanel : UIPanel 
	{
		[SerializeField]
		Image _gameLogoImage;

		Image gameLogoImage { get { return _gameLogoImage; } } 

		public static GameLogoPanel Create()
		{
			return UIUtil.CreatePanelUI<GameLogoPanel>( "UGUI/GameLogo/GameLogoPanel", CanvasManager.Layer.SceneUI );
		}

		void Awake()
		{
			gameLogoImage.gameObject.SetActive(true);
		}

		public void MoveLogo()
		{
			var localPos = gameLogoImage.transform.localPosition;
			gameLogoImage.rectTransform.anchorMin = new Vector2(1.0f, 0.0f);
			gameLogoImage.rectTransform.anchorMax = new Vector2(1.0f, 0.0f);
			// The anchors move to the bottom-right, and the saved local position is put back so
			// the logo does not jump. It then tweens to 0.3 scale and an anchored offset of (-16,
			// 16) from that corner.
			gameLogoImage.transform.localPosition = localPos;
			uTools.TweenScale.Begin(gameLogoImage.gameObject, new Vector3(1f, 1f, 1f), new Vector3(0.3f, 0.3f, 0.3f), 0.5f);
			uTools.TweenPosition.Begin(gameLogoImage.gameObject, gameLogoImage.rectTransform.anchoredPosition, new Vector3(-16.0f, 16.0f, 0f), 0.5f);
		}
	}
}
