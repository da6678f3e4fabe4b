/*
 * Shows one field character's name label, guild label and HP gauges above its head. UpdateDisplay
 * is the entry point. It works out a NameSettingType from the character's mob status, the camera
 * target, the dungeon room and the server. It looks up that type's colour and guild-name flag in
 * NameSettingDict, but rewrites the labels only when the type differs from the cached nameType. It
 * then colours the bar by team and fills it from the character's HP rate. parentCtrl must be
 * assigned before any call that shows the label or the bar, because those steps read it;
 * InitDisplay and ResetDisplay clear the cached type so the next update rewrites the labels.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace OverheadPanel
{
	/// <summary>
	/// OverheadPanel内のライフバー。
	/// </summary>
	public class OverheadLifebar : MonoBehaviour
	{
		/// <summary>HPゲージ1（メイン）</summary>
		[SerializeField]
		private Image gauge1;

		/// <summary>HPゲージ2（サブ）</summary>
		[SerializeField]
		private Image gauge2;

		/// <summary>プレイヤーネーム</summary>
		[SerializeField]
		private Text nameLabel;

		/// <summary>ギルド名</summary>
		[SerializeField]
		private Text guildLabel;

		/// <summary>
		/// 表示されているネームラベルの種類。
		/// </summary>
		private NameSettingType nameType { get; set; }

		/// <summary>親コントローラー</summary>
		public FieldPlayerController parentCtrl { get; set; }

		/// <summary>味方時のライフバー色</summary>
		public static readonly Color AllyLifebarColor = Color.green;

		/// <summary>敵対時のライフバー色</summary>
		public static readonly Color EnemyLifebarColor = Color.red;

		//マルチバー用色
		public static readonly Color MultibarColor0to25per = Color.red;
		/// <summary>
		/// Orange, full red with half green; together with the red, yellow and yellow-green entries
		/// these are the per-quarter colours SetHpRate uses when a second gauge is present.
		/// </summary>
		public static readonly Color MultibarColor25to50per = new Color(1f, 0.5f, 0f);
		public static readonly Color MultibarColor50to75per = Color.yellow;
		public static readonly Color MultibarColor75to100per = new Color(0.5f, 1f, 0f);

		//ネームラベルの状態遷移
		public enum NameSettingType
		{
			/// <summary>
			/// Acts as a "nothing applied yet" marker: it has no entry in NameSettingDict and
			/// GetSettingType never returns it, so setting nameType to None forces the next
			/// UpdateDisplay to rewrite the labels.
			/// </summary>
			None,
			Normal,		//OPC（名前・ギルド名表示、白）
			Party,		//OPC（名前・ギルド名表示、緑）
			Mob,		//MOB（名前のみ表示、白）
			MobRein,	//ReinMOB（名前のみ表示、黄）
			MobTargeting,	//TargetMOB（名前のみ表示、赤）
			MobPvAlly,	   //PvMOB（名前のみ表示、緑）
			MobPvEnemy,	   //PvMOB（名前のみ表示、赤）
			PvpAlly,	//PvP味方（名前・ギルド名表示、緑）
			PvpEnemy,	//PvP敵（名前・ギルド名表示、赤）
			PvpWatching,//PvG観戦対象（名前・ギルド名表示、白）
			SiegeAlly,	//攻城戦時の味方（名前・ギルド名表示、緑）
			SiegeFortOwner,	//攻城戦時のチーム未所属（名前・ギルド名表示、赤）
			SiegeEnemy,	//攻城戦時の敵（名前・ギルド名表示、白）
		};

		/// <summary>
		/// Immutable set of label options per NameSettingType: the name colour, whether the guild
		/// label is filled, and whether GetNameColor may switch to yellow for event staff.
		/// </summary>
		public class NameLabelSetting
		{
			public readonly Color nameColor;
			public readonly bool dispGuildName;
			public readonly bool enableEventStaffColor;

			protected NameLabelSetting() { }

			public NameLabelSetting(Color nameColor, bool dispGuildName, bool enableEventStaffColor)
			{
				this.nameColor = nameColor;
				this.dispGuildName = dispGuildName;
				this.enableEventStaffColor = enableEventStaffColor;
			}
		}

		/// <summary>
		/// Holds an entry for every type GetSettingType can return, so the indexer lookup in
		/// UpdateDisplay finds a key. The colour (1, 0.33, 0.33) is a lighter red, shared by
		/// targeted mobs, PvP enemies and siege fort owners. Only Normal, Party and PvpWatching
		/// allow the event-staff colour.
		/// </summary>
		public static readonly Dictionary<NameSettingType, NameLabelSetting> NameSettingDict = new Dictionary<NameSettingType, NameLabelSetting>()
		{
			{ NameSettingType.Normal, new NameLabelSetting(Color.white, true, true) },
			{ NameSettingType.Party, new NameLabelSetting(Color.green, true, true) },
			{ NameSettingType.Mob, new NameLabelSetting(Color.white, false, false) },
			{ NameSettingType.MobRein, new NameLabelSetting(Color.yellow, false, false) },
			{ NameSettingType.MobTargeting, new NameLabelSetting(new Color(1f, 0.33f, 0.33f), false, false) },
			{ NameSettingType.MobPvAlly, new NameLabelSetting(Color.green, false, false) },
			{ NameSettingType.MobPvEnemy, new NameLabelSetting(Color.red, false, false) },
			{ NameSettingType.PvpAlly, new NameLabelSetting(Color.green, true, false) },
			{ NameSettingType.PvpEnemy, new NameLabelSetting(new Color(1f, 0.33f, 0.33f), true, false) },
			{ NameSettingType.PvpWatching, new NameLabelSetting(Color.white, true, true) },
			{ NameSettingType.SiegeAlly, new NameLabelSetting(Color.green, true, false) },
			{ NameSettingType.SiegeFortOwner, new NameLabelSetting(new Color(1f, 0.33f, 0.33f), true, false) },
			{ NameSettingType.SiegeEnemy, new NameLabelSetting(Color.white, true, false) },
		};

		/// <summary>表示状態のみを設定</summary>
		public void InitDisplay(bool dispLifebar, bool dispNameLabel)
		{
			// Clearing the cached type means the name label is rebuilt on this call whenever
			// dispNameLabel is true, even if the character's type is unchanged.
			this.nameType = NameSettingType.None;	//種類を初期化
			UpdateDisplay(dispLifebar, dispNameLabel);
		}

		/// <summary>表示状態を更新</summary>
		public void UpdateDisplay(bool dispLifebar, bool dispNameLabel)
		{
			if (dispNameLabel)
			{
				// The type is recomputed on every call, but SetNameSetting runs only on a change.
				// If the type stays the same, the name, level text and guild text are not
				// refreshed.
				NameSettingType type = GetSettingType();	//種類を取得
				if (this.nameType != type)
				{
					NameLabelSetting setting = NameSettingDict[type];
					this.SetNameSetting(type, setting);	//表示状態設定
					this.nameType = type;
				}
			}

			if (dispLifebar)
			{
				this.LifeBarColorChange();	//味方敵判別
				this.UpdateHpRate();	//HP割合更新
			}

			//表示状態をアクティブに反映
			this.nameLabel.enabled = dispNameLabel;
			this.guildLabel.enabled = dispNameLabel;
			// The lifebar is toggled through gauge1's parent GameObject, so both gauges hide
			// together. The labels are only disabled and keep their text for the next time they
			// are shown.
			this.gauge1.transform.parent.gameObject.SetActive(dispLifebar);
		}

		/// <summary>表示状態をリセット</summary>
		public void ResetDisplay()
		{
			this.nameType = NameSettingType.None;
			this.parentCtrl = null;
			this.nameLabel.text = string.Empty;
			this.guildLabel.text = string.Empty;
		}

		/// <summary>外部から参照している状態に基づいた、表示状態を取得</summary>
		private NameSettingType GetSettingType()
		{
			// For mobs, being the camera's current target wins over the reincarnation flag, so a
			// targeted reincarnation mob shows as MobTargeting.
			if (this.parentCtrl.IsMob)
			{
				if (PlayerController.inst.playerCamera.TargetCameraWork.target == this.parentCtrl)
					return NameSettingType.MobTargeting;

				if (this.parentCtrl.monster.is_reincarnation_mob)
					return NameSettingType.MobRein;

				return NameSettingType.Mob;
			}
			else
			{
				// Only PvGv, OfficialPv and TowerAttack rooms return here; any other room type, or
				// a dungeon with name colour change disabled, falls through to the server check
				// below.
				if (GameSystem.inst.dungeonController && GameSystem.inst.dungeonController.enableNameColorChange)
				{
					switch (GameSystem.inst.dungeonRoomType)
					{
						case DungeonControllerSuperClass.RoomType.PvGv:
						case DungeonControllerSuperClass.RoomType.OfficialPv:
						{
							if (GameSystem.inst.dungeonController.isWatching)
							{
								return NameSettingType.PvpWatching;
							}
							else
							{
								return PlayerController.inst.fieldPlayer.teamType == this.parentCtrl.fieldPlayer.teamType ? NameSettingType.PvpAlly : NameSettingType.PvpEnemy;
							}
						}
						// The same-team test comes first. If both the own player and this
						// character have TeamType.Empty, the result is SiegeAlly rather than
						// SiegeFortOwner.
						case DungeonControllerSuperClass.RoomType.TowerAttack:
						{
							if (PlayerController.inst.fieldPlayer.teamType == this.parentCtrl.fieldPlayer.teamType)
							{
								return NameSettingType.SiegeAlly;
							}
							else if (this.parentCtrl.fieldPlayer.teamType == GameConstants.TeamType.Empty)
							{
								return NameSettingType.SiegeFortOwner;
							}
							else
							{
								return NameSettingType.SiegeEnemy;
							}
						}
					}
				}

                // On WvW or sport servers, players are split by team alone, so party membership
                // below never applies there.
                if (GameConstants.IsWvWServer(ServerInfo.currentServerInfo.serverGroupNo) || GameConstants.IsSportServer(ServerInfo.currentServerInfo.serverGroupNo))
				{
					return PlayerController.inst.fieldPlayer.teamType == this.parentCtrl.fieldPlayer.teamType ? NameSettingType.PvpAlly : NameSettingType.PvpEnemy;
				}

				// Party colouring needs both isOPC and IsPartyMember; everyone else falls back to
				// Normal.
				if (this.parentCtrl.isOPC && this.parentCtrl.IsPartyMember)
				{
					return NameSettingType.Party;
				}

				return NameSettingType.Normal;
			}
		}

		/// <summary>HPゲージを更新</summary>
		public void UpdateHpRate()
		{
			// stHpRate is scaled by 0.01, so a stored 80 becomes 0.8 before clamping.
			SetHpRate(this.parentCtrl.stHpRate * 0.01f);
		}

		/// <summary>HPゲージを設定</summary>
		private void SetHpRate(float hpRate)
		{
			hpRate = Mathf.Clamp01(hpRate);

			// The second gauge's presence selects the two-layer display; without it one gauge
			// fills directly and gets its colour from LifeBarColorChange instead.
			if (this.gauge2)
			{
				//マルチバー有効な時
				if (hpRate > 0.5f)
				{
					this.gauge1.fillAmount = 1;
					// Above half HP gauge1 stays full and gauge2 shows the upper half. For hpRate
					// 0.8, gauge2 fills (0.8 - 0.5) * 2 = 0.6 and uses the 75–100% colour.
					this.gauge2.fillAmount = (hpRate - 0.5f) * 2;

					if (hpRate > 0.75f)
					{
						this.gauge2.color = MultibarColor75to100per;
					}
					else
					{
						this.gauge2.color = MultibarColor50to75per;
					}
					gauge1.color = MultibarColor25to50per;
				}
				else
				{
					// At or below half HP only gauge1 fills, at double rate. For hpRate 0.3 the
					// fill is 0.6 in orange; for 0.2 it is 0.4 in red.
					this.gauge1.fillAmount = hpRate * 2;
					this.gauge2.fillAmount = 0;

					if (hpRate > 0.25f)
					{
						this.gauge1.color = MultibarColor25to50per;
					}
					else
					{
						this.gauge1.color = MultibarColor0to25per;
					}
				}
			}
			else
			{
				//マルチバー無効な時
				this.gauge1.fillAmount = hpRate;
			}
		}

		/// <summary>ライフバー色を設定</summary>
		private void SetLifebarColor(Color color)
		{
			//マルチバー無効の時のみ
			if (!this.gauge2)
			{
				// With a second gauge this call does nothing, because SetHpRate colours both
				// gauges by HP rather than by team.
				this.gauge1.color = color;
			}
		}

		/// <summary>ネームラベルの表示状態を更新</summary>
		private void SetNameSetting(NameSettingType type, NameLabelSetting setting)
		{
			this.nameLabel.color = GetNameColor(type, setting);

			// Mobs with a known base level show it after the name, e.g. "Slime Lv12"; other
			// characters and mobs without a level show the bare name.
			if (this.parentCtrl.IsMob && this.parentCtrl.stBaseLevel.HasValue)
			{
				this.nameLabel.text = string.Format("{0} Lv{1}", this.parentCtrl.fieldPlayer.playerName, this.parentCtrl.stBaseLevel.Value);
			}
			else
			{
				this.nameLabel.text = this.parentCtrl.fieldPlayer.playerName;
			}

			// The guild label is cleared both when the setting hides guild names and when the
			// character's guild name is null or empty.
			if (setting.dispGuildName && !string.IsNullOrEmpty(this.parentCtrl.guildName))
			{
				this.guildLabel.text = this.parentCtrl.guildName;
			}
			else
			{
				this.guildLabel.text = string.Empty;
			}
		}

		/// <summary>ネームラベルの色を取得</summary>
		private Color GetNameColor(NameSettingType type, NameLabelSetting setting)
		{
			// Any positive EventstaffType turns the name yellow, but only for settings that allow
			// it; PvP, siege and mob settings keep their own colour.
			if (this.parentCtrl.EventstaffType > 0 && setting.enableEventStaffColor)
			{
				return Color.yellow;
			}

			return setting.nameColor;
		}

		/// <summary>ライブバー色を味方敵に応じて変更</summary>
		public void LifeBarColorChange()
		{
			//敵の場合ライフバー色を変更

			if (PlayerController.inst.fieldPlayer.teamType != this.parentCtrl.fieldPlayer.teamType)
			{
				//敵
				this.SetLifebarColor(EnemyLifebarColor);
			}
			else
			{
				//味方
				this.SetLifebarColor(AllyLifebarColor);
			}
		}
	}
}
