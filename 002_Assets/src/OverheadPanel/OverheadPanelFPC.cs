/*
 * Overhead panel for one FieldPlayerController: the own player character, other players or a mob.
 * Create instantiates a prefab chosen by the mob's hp_bar_type and binds the controller. InitAll
 * must follow, because it hands the controller to the lifebar before the lifebar reads it. The
 * display getters combine the character's kind, UI config and PvP room rules into two flags,
 * displayLifebar and displayNameLabel. UpdateDisplay recomputes these flags and pushes them to the
 * lifebar and icon controller, and the icon checks reuse the stored name flag. ResetPanel drops
 * the controller so existOwner turns false.
 */
using UGUI;
using UnityEngine;
using UnityEngine.UI;
using Stamp;

namespace OverheadPanel
{
	public class OverheadPanelFPC : OverheadPanelAbstract
	{
		[SerializeField]
		private OverheadLifebar _lifebar;
		[SerializeField]
		private OverheadIconCtrl _iconCtrl;
		[SerializeField]
		private StampIcon _stampIcon;
		[SerializeField]
		private CanvasGroup _canvasGroup;

		public OverheadLifebar lifebar { get { return this._lifebar; } }
		public OverheadIconCtrl iconCtrl { get { return this._iconCtrl; } }
		public StampIcon stampIcon { get { return this._stampIcon; } }
		private CanvasGroup canvasGroup { get { return this._canvasGroup; } }

		private FieldPlayerController controller;
		private RectTransform rectTra;

		/// <summary>
		/// Uses Unity's object truth test, so this is false once the controller is destroyed or
		/// ResetPanel has nulled it.
		/// </summary>
		public override bool existOwner { get { return (bool)this.controller; } }

		private bool displayLifebar;
		private bool displayNameLabel;
		public override bool dispEnable
		{
			get
			{
				// Every character needs to be rendered, alive, not hiding, and on a current field
				// that allows bar info. Mobs are also hidden while boarding, unless they are
				// within HP-bar view distance or inside their bar show time. The own character is
				// also hidden in camera-man mode or while the player is boarding. Other players
				// have no extra condition.
				bool enable = this.controller.isRendering && !this.controller.IsDead && !this.controller.isHiding && SceneManager.currentField != null && SceneManager.currentField.disp_bar_info;
				if (this.controller.IsMob)
				{
					enable = enable && !this.controller.IsBoarding;
					enable = enable && (this.controller.isInHpBarViewDist || this.controller.isInBarShowTime);
				}
				else if (this.controller.isOwnPC)
				{
					enable = enable && !PlayerController.inst.is_camera_man;
					enable = enable && !PlayerController.inst.IsBoarding;
				}
				return enable;
			}
		}

		/// <summary>
		/// Only the own character's panel is smoothed toward its target position; other panels jump
		/// to it each frame.
		/// </summary>
		public override bool lerpPosition { get { return this.controller.isOwnPC; } }

		public override Vector3 position3D
		{
			get
			{
				Vector3 pos = this.controller.transform.position;
				if (this.controller.fieldPlayer)
				{
					// The anchor is raised by the character's height times (1 + ScaleAdd): tall 2
					// with ScaleAdd 0.5 puts it 3 units above the feet. Without a fieldPlayer the
					// panel sits at the transform's own position.
					pos.y += this.controller.fieldPlayer.tall * (1 + this.controller.ScaleAdd);
				}
				return pos;
			}
		}

		public override RectTransform rectTransform { get { return this.rectTra; } }

		/// <summary>OPCライフバー表示状態判定</summary>
		private bool displayLifebarOPC
		{
			get
			{
				//イベントスタッフは設定に応じて表示。
				if (this.controller.EventstaffType > 0 && NetManager.inst.mapSpcState.show_staff_hitpoint)
				{
					return true;
				}

				//常時表示。
				if (this.controller.IsPartyMember)
				{
					return true;
				}

				//PvP（指定ルール）
				if (SceneManager.roomDetailInfo.HasValue)
				{
					if (SceneManager.roomDetailInfo.Value.roomMode == PvpRoomMode.Pvp
						|| SceneManager.roomDetailInfo.Value.rule == FieldVsRule.Ranking_All_MVP
						|| SceneManager.roomDetailInfo.Value.rule.IsRankingRule())
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>OPC名前表示判定</summary>
		private bool displayNameOPC
		{
			get
			{
				//常時表示
				if (this.controller.EventstaffType > 0)
				{
					return true;
				}

				// Event staff always show their name. Otherwise the UI setting All shows every
				// name, and Party shows only party members.
				return (SceneManager.inst.uiConfig.dispOpcName == Config.UIConfig.NameDispType.All
					|| (SceneManager.inst.uiConfig.dispOpcName == Config.UIConfig.NameDispType.Party && this.controller.IsPartyMember));
			}
		}

		/// <summary>PCライフバー表示状態判定</summary>
		private bool displayLifebarPC
		{
			get
			{
				// The own character's lifebar and name label both follow the single dispOwnHpBar
				// setting.
				return SceneManager.inst.uiConfig.dispOwnHpBar;
			}
		}

		/// <summary>PC名前表示判定</summary>
		private bool displayNamePC
		{
			get
			{
				return SceneManager.inst.uiConfig.dispOwnHpBar;
			}
		}

		/// <summary>Mobライフバー表示判定</summary>
		private bool displayLifebarMob { get { return true; } }

		/// <summary>Mob名前表示判定</summary>
		private bool displayNameMob { get { return true; } }

		/// <summary>アイコン表示判定</summary>
		private bool IconEnableCheck(OverheadIconCtrl.IconType type)
		{
			// Icons follow the name label's visibility, which means displayNameLabel must already
			// be computed. The NICO event icon is always enabled.
			return this.displayNameLabel || type == OverheadIconCtrl.IconType.NICO_EVENT;
		}

		/// <summary>アイコン表示判定(自キャラ用)</summary>
		private bool IconEnableCheckPC(OverheadIconCtrl.IconType type)
		{
			// On the own character, WvW, team deathmatch and NICO event icons stay enabled even
			// when dispOwnIcon is off.
			return SceneManager.inst.uiConfig.dispOwnIcon || type == OverheadIconCtrl.IconType.NICO_EVENT || type == OverheadIconCtrl.IconType.WVW || type == OverheadIconCtrl.IconType.TEAMDEATHMATCH;
		}

		private void SetAutoEnable(bool enable)
		{
			// Characters with autoEnabled set are drawn at half opacity.
			this.canvasGroup.alpha = enable ? 0.5f : 1f;
		}

		/// <summary>初期設定と色設定を行います</summary>
		public void InitAll()
		{
			// The controller must be handed to the lifebar first, and InitLifebar must run before
			// InitIcon so IconEnableCheck reads the fresh name flag.
			this.lifebar.parentCtrl = this.controller;
			this.InitLifebar();
			this.InitIcon();
		}

		/// <summary>
		/// アイコン表示を初期化します。
		/// </summary>
		public void InitIcon()
		{
			// Mobs get element and type icons. Other characters get event, ranking, siege,
			// deathmatch, WvW and leader icons, but only while logged in. Every character gets the
			// NICO event icon.
			if (this.controller.IsMob)
			{
				this.iconCtrl.AddElementIcon(this.controller);
				this.iconCtrl.AddTypeIcon(this.controller);
			}
			else if (NetManager.inst.isLogin)
			{
				//イベント報酬アイコン
				this.iconCtrl.Ev201509RewardIconUpdate(this.controller);

				//PvP ランキングアイコン
				this.iconCtrl.PvPRankingIconUpdate(this.controller);

				//攻城戦
				this.iconCtrl.SiegeIconUpdate(this.controller);

				//チームデスマッチ
				this.iconCtrl.TeamDeathMatchIconUpdate(this.controller);

				//WvW 陣営アイコン
				this.iconCtrl.WvWForceIconUpdate(this.controller);

				//PvP指揮官アイコン
				this.iconCtrl.PvpLeaderIconUpdate(this.controller);
			}

			//NICOイベントアイコン
			this.iconCtrl.UpdateNicoEventIcon(this.controller);

			if (this.controller.isOwnPC)
				this.iconCtrl.SetAllEnable(IconEnableCheckPC);
			else
				this.iconCtrl.SetAllEnable(IconEnableCheck);

			this.iconCtrl.initialized = true;
		}
		/// <summary>ライフバーのイベントの設定を行います。</summary>
		public void InitLifebar()
		{
			// The kind is checked in order: own character, then other player (IsOPC), otherwise
			// mob rules.
			this.displayLifebar = this.controller.isOwnPC ? this.displayLifebarPC : (this.controller.IsOPC ? this.displayLifebarOPC : this.displayLifebarMob);
			this.displayNameLabel = this.controller.isOwnPC ? this.displayNamePC : (this.controller.IsOPC ? this.displayNameOPC : this.displayNameMob);
			this.lifebar.InitDisplay(this.displayLifebar, this.displayNameLabel);
		}

		public void UpdateDisplay()
		{
			this.displayNameLabel = this.controller.isOwnPC ? this.displayNamePC : (this.controller.IsOPC ? this.displayNameOPC : this.displayNameMob);
			// Unlike InitLifebar, this also hides the lifebar whenever the name is hidden. For
			// example, a party member has its lifebar flag set, but if the name display setting is
			// neither All nor Party, it shows neither bar nor name.
			this.displayLifebar = (this.controller.isOwnPC ? this.displayLifebarPC : (this.controller.IsOPC ? this.displayLifebarOPC : this.displayLifebarMob)) && this.displayNameLabel;
			this.lifebar.UpdateDisplay(this.displayLifebar, this.displayNameLabel);
			if (this.controller.isOwnPC)
				this.iconCtrl.SetAllEnable(IconEnableCheckPC);
			else
			{
				this.iconCtrl.SetAllEnable(IconEnableCheck);
				// The half-transparency from autoEnabled is applied only to other characters'
				// panels, never to the own character's.
				this.SetAutoEnable(this.controller.autoEnabled);
			}

			this.stampIcon.UpdateDisplay();
		}

		public void ResetPanel()
		{
			// Nulling the controller makes existOwner false, which leads the root to destroy this
			// panel.
			this.controller = null;

			this.iconCtrl.ClearIcon();

			this.lifebar.ResetDisplay();

			this.stampIcon.Dispose();
		}

		public static OverheadPanelFPC Create(FieldPlayerController controller, RectTransform parent)
		{
			OverheadPanelFPC panel = null;

			// Mobs with hp_bar_type 1 use the large prefab, 2 the multi-bar prefab, and any other
			// value the standard one. Player characters always use the standard prefab.
			if (controller.IsMob)
			{
				//MOB処理
				switch (controller.monster.hp_bar_type)
				{
					case 1:
					{
						panel = UGUI.UIUtil.CreateUI<OverheadPanelFPC>("UGUI/OverheadPanel/OverheadPanelFPC_Large", parent);
						break;
					}
					case 2:
					{
						panel = UGUI.UIUtil.CreateUI<OverheadPanelFPC>("UGUI/OverheadPanel/OverheadPanelFPC_Multi", parent);
						break;
					}
					default:
					{
						panel = UGUI.UIUtil.CreateUI<OverheadPanelFPC>("UGUI/OverheadPanel/OverheadPanelFPC", parent);
						break;
					}
				}
			}
			else
			{
				//PC処理
				panel = UGUI.UIUtil.CreateUI<OverheadPanelFPC>("UGUI/OverheadPanel/OverheadPanelFPC", parent);
			}

			// The panel is named after its controller and caches its RectTransform for the
			// rectTransform override.
			panel.name = controller.name;
			panel.controller = controller;
			panel.rectTra = panel.RectTransform();

			return panel;
		}
	}
}
