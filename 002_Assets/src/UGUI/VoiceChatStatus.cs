/*
 * Shows the voice chat button in one of four looks based on VoiceChatManager and PartyManager
 * state: hidden with a loading image while connecting, hidden with no manager and no party, white
 * when in a room, gray otherwise. Every lifecycle hook and public callback just re-runs
 * refreshState, and clicking opens the voice chat window while the main UI is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
	public class VoiceChatStatus : MonoBehaviour
	{
		[SerializeField] private Image _loadingImage;
		[SerializeField] private Button _button;

		private Image loadingImage
		{
			get { return this._loadingImage; }
		}

		private Button button
		{
			get { return this._button; }
		}

		public Button.ButtonClickedEvent onClick
		{
			get { return this.button.onClick; }
		}

		private void Awake( )
		{
			this.onClick.AddListener( this.TransmitOnClick );
		}
		
		private void Start()
		{
			refreshState();
		}

		private void OnEnable()
		{
			refreshState();
		}

		private void refreshState()
		{
			// Unity's overloaded bool check is false for a destroyed component, so callbacks
			// arriving after destruction do nothing.
			if( !this ) return;

			if( VoiceChatManager.Instance != null )
			{
				if( VoiceChatManager.Instance.InRoom == true )
				{
					this.loadingImage.gameObject.SetActive( false );
					this.button.gameObject.SetActive( true );
					this.button.targetGraphic.color = Color.white;
				}
				else if( VoiceChatManager.Instance.IsConnecting == true ) // ボイスチャット接続中
				{
					this.loadingImage.gameObject.SetActive( true );
					this.button.gameObject.SetActive( false );
				}
				else
				{
					this.loadingImage.gameObject.SetActive( false );
					this.button.gameObject.SetActive( true );
					this.button.targetGraphic.color = Color.gray;
				}
			}
			else // ボイスチャットに接続していない
			{
				this.loadingImage.gameObject.SetActive( false );

				if(
					PartyManager.inst == null ||
					PartyManager.inst.memberInfoS == null ||
					PartyManager.inst.memberInfoS.Length == 0
				)
				{
					this.button.gameObject.SetActive( false ); // パーティー状態でない場合は非表示とする
				}
				else
				{
					this.button.gameObject.SetActive( true );
					this.button.targetGraphic.color = Color.gray;
				}
			}
		}

		public void VoiceChatOnInitializedCallback()
		{
			refreshState();
		}
		
		public void VoiceChatOnKillCallback()
		{
			refreshState();
		}

		/// <summary>
		/// The flag is not read; the state is re-read from the managers instead.
		/// </summary>
		public void OnReadyToTalkCallback( bool isReady )
		{
			refreshState();
		}
		
		public void OnRefreshParty()
		{
			refreshState();
		}
		
		private void TransmitOnClick()
		{
			ShortCutManager.m_inst.AllButtonCancel();
			UIManager.MainUIVisible = false;

			// The callback passed to the window puts the main UI back.
			VoiceChatWindow.Create(() =>
			{
				UIManager.MainUIVisible = true;
			});
		}
	}
}
