/*
 * Runs the guild push-notification flow as a chain of windows. Awake creates the alliance and push
 * managers and reads the alliance-mode flag. CreateMainWindow refreshes alliance data and then
 * opens either the alliance picker or the own-guild window. Sending stores the targets and the
 * message in the push manager and opens a confirmation window. Transmitting shows a result window
 * that reports Close, while Back on either main window reports CANCEL, and both of these destroy
 * the controller. The push manager keeps the targets and the message between windows, so going
 * back from confirmation reopens the main window with the earlier choices.
 */
using System;
using FriendPushNotifications;

namespace GuildPushNotifications
{
	public class WindowController : UnityEngine.MonoBehaviour
	{
		private AllianceManager m_alliance_manager;
		private IPushNotificationsManager m_push_notifications_manager;
		private bool m_send_push_notifications_alliance = false;
		/// <summary>
		/// Null is allowed, and each invoke site checks it before calling.
		/// </summary>
		private Action<GameConstants.WindowResult> m_callback;

		/// <summary>
		/// Unity runs Awake during AddComponent, so both managers exist before the caller sets the
		/// callback or calls CreateMainWindow.
		/// </summary>
		public static WindowController Create()
		{
			return new UnityEngine.GameObject("WindowController").AddComponent<WindowController>();
		}

		public Action<GameConstants.WindowResult> callback
		{
			set
			{
				this.m_callback = value;
			}
		}

		private void Awake()
		{
			this.m_alliance_manager = new AllianceManager(this);
			this.m_push_notifications_manager = new PushNotificationsManager(this);

			ConstElement data = GlobalResources.instance.constData.Find("SendPushNotificationsAlliance");
			if(data != null)
			{
				// Only the exact string "1" turns alliance mode on; a missing constant or any
				// other value leaves it false.
				this.m_send_push_notifications_alliance = (data.value[0] == "1");
			}
		}

		public void CreateMainWindow()
		{
			// The window is chosen inside the completion callback because my_guild_info and
			// is_fromed_alliance are read only after Update has finished.
			this.m_alliance_manager.Update(()=>
			{
				// Targets are seeded with the own guild id only when they are empty, so a return
				// from confirmation keeps the previous selection.
				if(this.m_push_notifications_manager.target_ids.Length == 0)
				{
					this.m_push_notifications_manager.target_ids = new int[]{this.m_alliance_manager.my_guild_info.id};
				}
				
				if(this.m_alliance_manager.is_fromed_alliance && this.m_send_push_notifications_alliance)
				{
					this.CreateAllianceWindow();
				}
				else
				{
					this.CreateGuildWindow();
				}
			});
		}
		
		private void CreateGuildWindow()
		{
			GuildWindow window = GuildWindow.Create();
			window.SetGuildName(this.m_alliance_manager.my_guild_info.name);
			window.send_button_action = ()=>
			{
				// The guild path always targets only the own guild and overwrites any earlier
				// alliance selection.
				this.m_push_notifications_manager.target_ids = new int[]{this.m_alliance_manager.my_guild_info.id};
				this.m_push_notifications_manager.message = window.input_text;
				
				UnityEngine.Object.Destroy(window.gameObject);
				this.CreateConfirmationWindow(new FriendPushNotifications.FriendBar.BarMetaData[]{this.m_alliance_manager.my_guild_info});
			};
			window.back_button_action = ()=>
			{
				UnityEngine.Object.Destroy(window.gameObject);
				if(this.m_callback != null)
				{
					this.m_callback(GameConstants.WindowResult.CANCEL);
				}
				UnityEngine.Object.Destroy(this.gameObject);
			};
		}
		
		private void CreateAllianceWindow()
		{
			FriendPushNotifications.MainWindow window = FriendPushNotifications.MainWindow.Create("ui/GuildWindow/PushNotificationsWindow/AllianceWindow");
			window.input_text = this.m_push_notifications_manager.message;
			// Restoring the message and preselecting target_ids lets a return from confirmation
			// show the earlier input.
			window.SetFriendInfos(this.m_alliance_manager.guild_infos, this.m_push_notifications_manager.target_ids);
			window.send_button_action = ()=>
			{
				FriendPushNotifications.FriendBar.BarMetaData[] friend_infos = window.selected_friends;
				// Each selected bar's id is copied in the same order. An empty selection gives an
				// empty array, and the next CreateMainWindow then reseeds it with the own guild
				// id.
				int[] target_ids = new int[friend_infos.Length];
				for(int i = target_ids.Length-1; 0 <= i; i--)
				{
					target_ids[i] = friend_infos[i].id;
				}
			
				this.m_push_notifications_manager.target_ids = target_ids;
				this.m_push_notifications_manager.message = window.input_text;
			
				UnityEngine.Object.Destroy(window.gameObject);
				this.CreateConfirmationWindow(friend_infos);
			};
			window.back_button_action = ()=>
			{
				UnityEngine.Object.Destroy(window.gameObject);
				if(this.m_callback != null)
				{
					this.m_callback(GameConstants.WindowResult.CANCEL);
				}
				UnityEngine.Object.Destroy(this.gameObject);
			};
		}
		
		private void CreateConfirmationWindow(FriendPushNotifications.FriendBar.BarMetaData[] selected_friends)
		{
			ConfirmationWindow window = ConfirmationWindow.Create();
			string[] target_names = new string[selected_friends.Length];
			for(int i = target_names.Length-1; 0 <= i; i--)
			{
				target_names[i] = selected_friends[i].name;
			}
			
			window.SetTargetNames(target_names);
			window.SetInputText(this.m_push_notifications_manager.message);
			window.transmission_button_action = ()=>
			{
				UnityEngine.Object.Destroy(window.gameObject);
				this.m_push_notifications_manager.Transmission(this.CreateTransmissionResultWindow);
			};
			window.back_button_action = ()=>
			{
				UnityEngine.Object.Destroy(window.gameObject);
				// Going back runs the alliance update again and chooses the window again, while
				// the message and targets stay in the push manager.
				this.CreateMainWindow();
			};
		}
		
		private void CreateTransmissionResultWindow(ServerApiResult result)
		{
			FriendPushNotifications.TransmissionResultWindow.Create(()=>
			{
				if(this.m_callback != null)
				{
					this.m_callback(GameConstants.WindowResult.Close);
				}
				// Close is reported whatever the transmission result was; the result itself goes
				// only to the result window.
				UnityEngine.Object.Destroy(this.gameObject);
			}, result);
		}
	}
}
