/*
 * Shows one row of guild battle results. Assigning MetaData copies a BarMetaData's rank, name and
 * core-kill count into the labels, stores whether selection may recolor the row, and can switch
 * the row to the guild layout. Setting IsSelected records the flag and recolors the background
 * only if the last MetaData allowed it, so MetaData should be assigned before IsSelected. Clicks
 * go to onClickEvent when one is set, and otherwise to the base handling.
 */
using System;
using UnityEngine;

namespace AsfGuildBattle
{
	public class ResultBar : BarBase
	{
		[SerializeField] private UILabel _rankLabel;
		[SerializeField] private UILabel _nameLabel;
		[SerializeField] private UILabel _coreKillLabel;
		[SerializeField] private UISprite _backGroundSprite;
		[SerializeField] private UISprite _frame1Sprite;
		[SerializeField] private UISprite _frame2Sprite;

		private UILabel rankLabel	{ get { return _rankLabel; } }
		private UILabel nameLabel	{ get { return _nameLabel; } }
		private UILabel coreKillLabel	{ get { return _coreKillLabel; } }
		private UISprite backGroundSprite { get { return _backGroundSprite; } }
		private UISprite frame1Sprite { get { return _frame1Sprite; } }
		private UISprite frame2Sprite { get { return _frame2Sprite; } }

		private BarMetaData m_metaData;
		private bool enableChange { get; set; }
		private bool isSelect { get; set; }

		/// <summary>
		/// The defaults of -1 for rank and coreKill make the MetaData setter leave those labels
		/// blank.
		/// </summary>
		public class BarMetaData {
			public int rank;
			public int coreKill;
			public string name;
			public EventPacketDefine.AsfGuildBattleGuildInfo[] guildData;
			public bool enableChange;
			public bool guildBarStyle;
			
			public BarMetaData() {
				rank = -1;
				coreKill = -1;
				name = string.Empty;
				guildData = null;
				enableChange = false;
				guildBarStyle = false;
			}
		}

		public override object MetaData {
			get { return m_metaData; }
			set {
				m_metaData = (BarMetaData)value;
				// Any rank of zero or below gives empty text, as with the default -1. A rank of 3
				// shows "3".
				rankLabel.text = m_metaData.rank > 0 ? m_metaData.rank.ToString() : string.Empty;
				nameLabel.text = m_metaData.name;
				// A core-kill count of 0 is still shown formatted. Only negative counts, such as
				// the default -1, blank the label.
				coreKillLabel.text = m_metaData.coreKill >= 0 ? string.Format(StringTable.GetStringTable((StringTable.TableData)6025), m_metaData.coreKill) : string.Empty;
				enableChange = m_metaData.enableChange;
				// This only hides frames and moves the name. Nothing here shows them again if a
				// later MetaData has this set to false.
				if (m_metaData.guildBarStyle) {
					SetGuildBarStyle();
				}
			}
		}

		public override bool IsSelected {
			get { return isSelect; }
			set {
				isSelect = value;
				ChangeColor(isSelect);
			}
		}

		public Action<BarBase> onClickEvent { get; set; }

		/// <summary>
		/// A set handler replaces the base click handling rather than adding to it.
		/// </summary>
		protected override void OnClick()
		{
			if (onClickEvent != null) {
				onClickEvent.Invoke(this);
			}
			else {
				base.OnClick();
			}
		}

		private void ChangeColor(bool isSelect) {
			// The flag comes from the last MetaData and defaults to false, so without it selection
			// leaves the background unchanged.
			if (!enableChange) {
				return;
			}

			if (isSelect) {
				backGroundSprite.spriteName = "windowFrameWhite";
				backGroundSprite.color = new Color32(0x54,0xFF,0x00,0x50);
			}
			else {
				backGroundSprite.spriteName = "windowFrameBlack";
				backGroundSprite.color = new Color32(0xFF,0xFF,0xFF,0xFF);
			}
		}

		private void SetGuildBarStyle () {
			frame1Sprite.gameObject.SetActive(false);	
			frame2Sprite.gameObject.SetActive(false);
			nameLabel.gameObject.transform.localPosition = new Vector3(-204.0f, 1.0f, -1.0f);
		}
	}
}
