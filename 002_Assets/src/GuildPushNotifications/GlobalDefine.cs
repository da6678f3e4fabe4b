/*
 * Loads a player's guild and its alliance partners, shows a panel for typing a push message, and
 * sends that message to a chosen set of guild ids. AllianceManager and PushNotificationsManager
 * each run their network work as coroutines on a MonoBehaviour passed in by the caller. Each
 * raises ConnectCounter before its requests and lowers it after them, then invokes the caller's
 * callback. The guild list from AllianceManager feeds GuildBar rows, where is_must_select keeps
 * the player's own guild selected. GuildWindow supplies the filtered text that goes into
 * PushNotificationsManager.message before Transmission is started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GuildPushNotifications
{
	/// <summary>
	/// 同盟情報管理クラス
	/// </summary>
	public class AllianceManager
	{
		//---------------------------------------
		// 同盟情報管理クラス変数
		//---------------------------------------
		int m_alliance_no;			// 同盟No

		// プライベート変数
		UnityEngine.MonoBehaviour m_behaviour;
		/// <summary>
		/// Stays an empty entry until the guild info callback replaces it during UpdateTask.
		/// </summary>
		FriendPushNotifications.FriendBar.BarMetaData m_my_guild_info
												   = new FriendPushNotifications.FriendBar.BarMetaData();
		/// <summary>
		/// When the guild is in an alliance, the first entry is the player's own guild and the
		/// others are partner guilds.
		/// </summary>
		List<GuildBar.BarMetaData> m_guild_infos   = new List<GuildBar.BarMetaData>();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="behaviour"></param>
		public AllianceManager( UnityEngine.MonoBehaviour behaviour )
		{
			m_behaviour = behaviour;
		}

		/// <summary>
		/// 自身の情報を返す
		/// </summary>
		public FriendPushNotifications.FriendBar.BarMetaData my_guild_info
		{
			get{ return m_my_guild_info; }
		}

		/// <summary>
		/// 同盟を結んでいるか
		/// </summary>
		public bool is_fromed_alliance
		{
			// UpdateTask resets the number to 0 first, so this reads false until the alliance
			// request has answered.
			get{ return m_alliance_no > 0; }
		}

		/// <summary>
		/// 同盟ギルド情報一覧
		/// </summary>
		public GuildBar.BarMetaData[] guild_infos
		{
			// ToArray returns a new array, so callers cannot change the internal list through it.
			get{ return m_guild_infos.ToArray(); }
		}

		// 情報更新処理
		public UnityEngine.Coroutine Update( Action dst )
		{
			// The caller may yield the returned Coroutine, or wait for dst, which runs once all
			// requests are done.
			return m_behaviour.StartCoroutine( UpdateTask( dst ) );
		}

		/// <summary>
		/// 更新処理
		/// </summary>
		/// <param name="dst"></param>
		/// <returns></returns>
		public System.Collections.IEnumerator UpdateTask( System.Action dst )
		{
			// 通信開始
			ConnectCounter.GetInstance().PlusCount();

			// 情報の初期化
			m_alliance_no = 0;
			// Clearing old results first means nothing from an earlier update survives if a
			// request gives no data.
			m_my_guild_info = new FriendPushNotifications.FriendBar.BarMetaData();
			m_guild_infos.Clear();

			// This request has to finish first, because the alliance list below reads
			// m_my_guild_info.id to add the player's guild and to skip its duplicate.
			yield return CommonApi.GetGuildInfoStart( (guild_info, member_infos) => {
				m_my_guild_info
					= new FriendPushNotifications.FriendBar.BarMetaData()
						{
							id = guild_info.guild_no, name = guild_info.name,
						};
			} );
			
			// 同盟番号の更新
			yield return CommonApi.SiegeGetAllianceInfo( (arg1) => {
				// A value of zero or below means no alliance, and the guild list request is then
				// skipped.
				m_alliance_no = arg1.alli_no;
			} );

			if( m_alliance_no > 0 )
			{
				// Example: with alliance members 10 (the player's own guild), 20 and 30, the list
				// becomes [10 must-select, 20, 30].
				yield return CommonApi.SiegeGetAllianceGuild( (alliance_infos) =>
				{
					// 自プレイヤー情報を追加
					m_guild_infos.Add(
						new GuildBar.BarMetaData()
						{
							id             = m_my_guild_info.id,
							name           = m_my_guild_info.name,
							is_must_select = true,		// 自分のギルドは必ず選択させる
						}
					);
					// 他の同盟メンバーギルド情報を追加
					foreach( var alliance_info in alliance_infos )
					{
						// The server list can include the player's own guild, which was already
						// added first with is_must_select set.
						if( alliance_info.guild_no == m_my_guild_info.id )
						{
							// 先ほど追加した自分の情報と被る場合は追加しない
							continue;
						}
						var info = new GuildBar.BarMetaData()
						{
							id             = alliance_info.guild_no,
							name           = alliance_info.guild_name,
							is_must_select = false,
						};
						m_guild_infos.Add( info );
					}
				}, m_alliance_no );
			}

			// Pairs with PlusCount above and runs only after every request has completed.
			ConnectCounter.GetInstance().MinusCount();

			// Runs whether or not the guild is in an alliance, and is not checked for null.
			dst();
		}
	}

	/// <summary>
	/// ギルドプッシュ通知警告ウインドウ
	/// </summary>
	public class ConfirmationWindow : FriendPushNotifications.ConfirmationWindow
	{
		/// <summary>
		/// インスタンス生成
		/// </summary>
		public static ConfirmationWindow Create()
		{
			// Creates the prefab under the UI root and returns its ConfirmationWindow component.
			return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/GuildWindow/PushNotificationsWindow/ConfirmationWindow", false ).GetComponent<ConfirmationWindow>();
		}

		protected void Awake()
		{
			base.Awake();
			// Replaces the message inherited from the friend version with the guild text.
			message_text = StringTable.GetStringTable( (StringTable.TableData)5141 );
		}
	}

	/// <summary>
	/// ギルドプッシュ通知バー
	/// </summary>
	public class GuildBar : FriendPushNotifications.FriendBar
	{
		/// <summary>
		/// バーのメタデータ
		/// </summary>
		public class BarMetaData : FriendPushNotifications.FriendBar.BarMetaData
		{
			/// <summary>
			/// When true, the bar counts as selected and cannot be cleared.
			/// </summary>
			public bool is_must_select;
		}

		BarMetaData m_meta_data;

		/// <summary>
		/// A value assigned here must be a GuildBar.BarMetaData, or the cast below throws. The base
		/// class still gets the value as well.
		/// </summary>
		public override object MetaData
		{
			set
			{
				base.MetaData = value;
				m_meta_data   = (BarMetaData)value;
			}
			get
			{
				return m_meta_data;
			}
		}

		public override bool IsSelected
		{
			get
			{
				// A must-select bar reads as selected even if the base class says otherwise.
				return m_meta_data.is_must_select || base.IsSelected;
			}
			set
			{
				// Forces selection on for must-select bars, and keeps the indent display matching
				// the resulting state.
				var enabled = m_meta_data.is_must_select || value;
				base.IsSelected = enabled;
				indent.SetIndentEnabled( enabled );
			}
		}
	}

	/// <summary>
	/// ギルドプッシュ通知対象ギルド選択ウインドウ
	/// </summary>
	public class GuildWindow : UiPanelControl
	{
		[SerializeField]
		UILabel m_title_label;
		[SerializeField]
		UILabel m_guild_name_label;
		[SerializeField]
		UIInput m_text_input;
		[SerializeField]
		UILabel m_send_button_label;
		[SerializeField]
		UILabel m_back_button_label;

		UIFocusableComponent m_focus;

		/// <summary>
		/// インスタンスの生成
		/// </summary>
		public static GuildWindow Create()
		{
			return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/GuildWindow/PushNotificationsWindow/GuildWindow", false ).GetComponent<GuildWindow>();
		}

		/// <summary>
		/// 送信ボタン時のアクション
		/// </summary>
		public System.Action send_button_action
		{
			set
			{
				// The button is the label's parent. Its ActionCommandComponent is added in Awake,
				// so this setter works only after Awake has run.
				m_send_button_label.transform.parent.gameObject.
					GetComponent<ActionCommandComponent>().action = value;
			}
		}

		/// <summary>
		/// 戻るボタン時のアクション
		/// </summary>
		public System.Action back_button_action
		{
			set
			{
				// Same as the send button: it needs the component that Awake adds to the label's
				// parent.
				m_back_button_label.transform.parent.gameObject.
					GetComponent<ActionCommandComponent>().action = value;
			}
		}

		/// <summary>
		/// 入力された文章
		/// </summary>
		public string input_text
		{
			get
			{
				// The text is run through the NG-word filter and then ReplaceInvalidChars, both
				// when read and when written.
				return MailMakeWindow.ReplaceInvalidChars(
					GlobalResources.instance.wordNGChatData.changeString( m_text_input.text ));
			}
			set
			{
				m_text_input.text = MailMakeWindow.ReplaceInvalidChars(
					GlobalResources.instance.wordNGChatData.changeString( value ));
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			// These components must exist before send_button_action and back_button_action are
			// set.
			m_send_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>();
			m_back_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>();

			m_title_label.text       = StringTable.GetStringTable((StringTable.TableData)5129);
			// The send button uses the same string entry as the title.
			m_send_button_label.text = StringTable.GetStringTable((StringTable.TableData)5129);
			m_back_button_label.text = StringTable.GetStringTable((StringTable.TableData)1);
		}

		/// <summary>
		/// ギルド名の設定
		/// </summary>
		/// <param name="name"></param>
		public void SetGuildName( string name )
		{
			m_guild_name_label.text = name;
		}

		void Start()
		{
			// Focus is built in Start so that the serialized references and the Awake setup are
			// already in place.
			UpdateFocus();
		}

		/// <summary>
		/// [Child]クリック時のアクション
		/// </summary>
		/// <param name="component"></param>
		public override void OnChildClick( GameObject component )
		{
			ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
			// Clicks on objects with no ButtonCommandComponent are ignored.
			if( command != null ) command.Execute();
		}

		/// <summary>
		/// [Child]入力時のアクション
		/// </summary>
		/// <param name="component"></param>
		public override void OnChildSubmit( GameObject component )
		{
			// The input is filtered again on submit so the field shows the cleaned text at once.
			if( component == m_text_input.gameObject )
			{
				m_text_input.text = MailMakeWindow.ReplaceInvalidChars(
														 GlobalResources.instance.wordNGChatData.changeString(
																			  m_text_input.text ) );
			}
		}

		/// <summary>
		/// [BackKey]バックキーが押されたときのアクション
		/// </summary>
		public override void OnBackKey()
		{
			// The back key goes through the same click handling as the back button.
			OnChildClick( m_back_button_label.transform.parent.gameObject );
		}

		/// <summary>
		/// フォーカス対象の修正
		/// </summary>
		void UpdateFocus()
		{
			// The focus component receives the targets in this order: input, send, back.
			var targets = new GameObject[3]
			{
				this.m_text_input.gameObject,
				this.m_send_button_label.transform.parent.gameObject,
				this.m_back_button_label.transform.parent.gameObject,
			};

			// Any earlier focus object is destroyed so that repeated calls leave only one.
			if( m_focus != null )
				GameObject.Destroy( m_focus.gameObject );

			m_focus = UIFocusableComponent.CreateAndSetFocus( targets, UIFocusableComponent.OperationMode.Cursor, this.gameObject );
		}
	}

	/// <summary>
	/// ギルドプッシュ通知管理クラス
	/// </summary>
	public class PushNotificationsManager : FriendPushNotifications.IPushNotificationsManager
	{
		UnityEngine.MonoBehaviour m_behaviour;
		/// <summary>
		/// Starts empty, so a transmission with no targets sends nothing and still reports success.
		/// </summary>
		int[] m_target_ids = new int[ 0 ];
		string m_message   = string.Empty;

		/// <summary>
		/// インスタンスの生成
		/// </summary>
		public PushNotificationsManager( UnityEngine.MonoBehaviour behaviour )
		{
			m_behaviour = behaviour;
		}

		/// <summary>
		/// ターゲットIDの設定と取得
		/// </summary>
		public int[] target_ids
		{
			set
			{
				m_target_ids = value;
			}
			get
			{
				return m_target_ids;
			}
		}

		/// <summary>
		/// 入力された文章の設定
		/// </summary>
		public string message
		{
			set
			{
				m_message = value;
			}
			get
			{
				return m_message;
			}
		}

		/// <summary>
		/// 送信
		/// </summary>
		/// <param name="dst"></param>
		/// <returns></returns>
		public UnityEngine.Coroutine Transmission( System.Action<ServerApiResult> dst )
		{
			return m_behaviour.StartCoroutine( TransmissionTask( dst ) );
		}

		/// <summary>
		/// 送信処理
		/// </summary>
		/// <param name="dst"></param>
		/// <returns></returns>
		public System.Collections.IEnumerator TransmissionTask( System.Action<ServerApiResult> dst )
		{
			// メッセージの生成
			var message_text = string.Format( StringTable.GetStringTable( (StringTable.TableData)5143 ),
											  PlayerController.inst.guildName, m_message );

			// 通信開始
			ConnectCounter.GetInstance().PlusCount();
			// The requests go out one after another, each waiting for the one before it to finish.
			foreach( var id in m_target_ids )
			{
				// The response callback is empty, so no response is inspected.
				yield return CommonApi.SendPushNotificationsToGuilds( (response) => {
				}, message_text, id, StringTable.GetStringTable( (StringTable.TableData)5142 ) );

			}
			ConnectCounter.GetInstance().MinusCount();

			// dst always gets GAMEAPIRESULT_OK after the loop, whatever the responses were.
			dst( ServerApiResult.GAMEAPIRESULT_OK );
		}
	}
}
