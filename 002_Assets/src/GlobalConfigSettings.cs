/*
 * Keeps equipped skill choices per player number in a list that loads from
 * GlobalConfigSettings.xml. saveSkillInfo records a player's current skill buttons, and
 * affectSkillInfo applies the stored skill item numbers back to that player.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class GlobalConfigSettings
{
	/// <summary>
	/// Its fields are written as XML attributes; the constructor keeps only the item's
	/// skill_item_no.
	/// </summary>
	public struct EquipedSkillInfo
	{
		[XmlAttribute]
		public int playerNo;

		[XmlAttribute]
		public int skillItemNo;

		[XmlAttribute]
		public int uiButtonIndex;

		public EquipedSkillInfo(int playerNo, SkillItemElement skillItem, int uiButtonIndex)
		{
			this.playerNo = playerNo;
			skillItemNo = skillItem.skill_item_no;
			this.uiButtonIndex = uiButtonIndex;
		}
	}

	/// <summary>
	/// Stays null until Load runs.
	/// </summary>
	public static GlobalConfigSettings Inst;

	public List<EquipedSkillInfo> equipedSkillInfoS = new List<EquipedSkillInfo>();

	public static void Load()
	{
		Inst = CommonUtilBase.LoadFromXml<GlobalConfigSettings>("GlobalConfigSettings.xml");
	}

	private void save()
	{
	}

	public void affectSkillInfo(PlayerController playerctrl)
	{
		// Numbers are taken in list order; uiButtonIndex is not used when applying them.
		int[] skillitemNos = equipedSkillInfoS.FindAll((EquipedSkillInfo item) => item.playerNo == playerctrl.fieldPlayer.playerNo).ConvertAll((EquipedSkillInfo item) => item.skillItemNo).ToArray();
		playerctrl.SetSkillItem(-1, skillitemNos);
	}

	public void saveSkillInfo(PlayerController playerctrl)
	{
		// Old entries for the player are removed first, so saving twice does not duplicate them;
		// empty slots are skipped but keep their index.
		equipedSkillInfoS.RemoveAll((EquipedSkillInfo item) => item.playerNo == playerctrl.fieldPlayer.playerNo);
		for (int i = 0; i < playerctrl.skillButtonSkillItems.Length; i++)
		{
			if (playerctrl.skillButtonSkillItems[i] != null)
			{
				equipedSkillInfoS.Add(new EquipedSkillInfo(playerctrl.fieldPlayer.playerNo, playerctrl.skillButtonSkillItems[i], i));
			}
		}
		save();
	}
}
