/// <summary>
/// Shortcut entries are modeled as a base type whose kind field and two virtual properties let
/// callers tell entries apart without casting. Each subclass constructor sets kind, and each
/// subclass overrides id with its own key and reports its own type tag. Skill, emotion and special
/// entries can be built from a numeric ID or a trigger that is looked up in global resource tables.
/// Skill entries also hold temporary equip-list and force-disable state, each set and cleared
/// through a matching pair of methods.
/// </summary>
public class ShortcutData{
	//どのタイプのデータのサブクラスかを持つ
	public ShortcutKind kind;

	/// <summary>
	/// The base returns 0 and the tag NONE; each subclass overrides both.
	/// </summary>
	public virtual long id { get {return 0;} }

	public virtual ShortCutDataType shortCutClassType { get { return ShortCutDataType.NONE; } }
}

public class ItemShortcutData : ShortcutData{
	public long itemUniqueID;
	public ItemInfo itemInfo;

	public float coolStartTime;
	public float coolEndTime;

	/// <summary>
	/// Only the ID is stored here; itemInfo stays null.
	/// </summary>
	public ItemShortcutData(long uniqueID){
		kind = ShortcutKind.Item;
		itemUniqueID = uniqueID;
	}

	public ItemShortcutData(ItemInfo info){
		kind = ShortcutKind.Item;
		itemInfo = info;
		// A null info leaves itemUniqueID at 0, so id then returns 0.
		if (itemInfo != null)
		{
			itemUniqueID = itemInfo.m_itemUniqueID;
		}
	}

	public override long id{ get{ return itemUniqueID; }}

	public override ShortCutDataType shortCutClassType { get { return ShortCutDataType.ITEM; } }
};

public class SkillShortcutData : ShortcutData{
	public SkillInstance skill;
	public SkillInfo skillInfo;
	public EquipListResponsePacket eqListPacket;
	public InventoryListResponsePacket.Bag[] eqListbags;
	public float eqPacketUseTime;
	public float forceNotUseSkillTime;

	public SkillShortcutData(SkillInstance in_skill){
		kind = ShortcutKind.Skill;
		skill = in_skill;
	}

	public SkillShortcutData(SkillInstance in_skill,  SkillInfo info){
		kind = ShortcutKind.Skill;
		skill = in_skill;
		skillInfo = info;
	}

	public SkillShortcutData(int skill_item_id){
		SkillItemElement item_e = GlobalResources.instance.skillItemData.find(skill_item_id);
		// The skill row is found through the item's charge0 normal skill ID, and it supplies the
		// skill point cost and the skill number.
		SkillElement skill_e = GlobalResources.instance.skillData.find(item_e.charge0_normal_skill_id);
		kind = ShortcutKind.Skill;
		skill = new SkillInstance(item_e);
		skillInfo = new SkillInfo(item_e.japanese_name, item_e.limitLv, skill_e.consume_skill_point, item_e.icon_texture_name);
		skillInfo.skillNo = skill_e.skill_no;
		skillInfo.skillItemNo = item_e.skill_item_no;
	}

	public override ShortCutDataType shortCutClassType {get {return ShortCutDataType.SKILL;}}
	/// <summary>
	/// Reads skillInfo, so it needs an entry built with a SkillInfo; the single-argument
	/// SkillInstance constructor leaves skillInfo null.
	/// </summary>
	public override long id{get{return skillInfo.skillItemNo;}}

	public void UsedWeaponCheckEqlistInfo(EquipListResponsePacket eqListPacket, 
	                                      InventoryListResponsePacket.Bag[] eqListbags,
	                                      float eqPacketUseTime)
	{
		this.eqListPacket = eqListPacket;
		this.eqListbags = eqListbags;
		this.eqPacketUseTime = eqPacketUseTime;
	}

	/// <summary>
	/// Undoes UsedWeaponCheckEqlistInfo, nulling both references and putting the time back to 0.
	/// </summary>
	public void ResetUsedWeaponCheckEqlistInfo()
	{
		eqListPacket = null;
		eqListbags = null;
		eqPacketUseTime = 0;
	}

	public void ForceNotUseSkill(float forceNotUseSkillTime)
	{
		this.forceNotUseSkillTime = forceNotUseSkillTime;
	}

	public void ResetForceNotUseSkill()
	{
		// Zero is also the value a new entry starts with.
		forceNotUseSkillTime = 0;
	}
};

public class EmotionShortcutData : ShortcutData{
	public EmotionElement emotionEle;

	/// <summary>
	/// Looks up the emotion row by ID and passes it to the element constructor below.
	/// </summary>
	public EmotionShortcutData(int id) : this(GlobalResources.instance.emotionData.find(id)){
	}

	public EmotionShortcutData(EmotionElement in_emotionEle){
		kind = ShortcutKind.Emotion;
		emotionEle = in_emotionEle;
	}

	public override ShortCutDataType shortCutClassType {get {return ShortCutDataType.EMOTION;}}
	public override long id{get{return emotionEle.emotion_no;}}
};

public class SpecialShortcutData : ShortcutData{
	public SkillItemElement ele;

	public SpecialShortcutData(SkillItemElement.SkillTrigger trigger) : this(GlobalResources.instance.skillItemData.FindSkill(trigger)){
	}

	/// <summary>
	/// A null element, or a trigger outside ATTACK, JUMP, STEP and SKILL_BOOST, gives kind Non; for
	/// example, a STEP trigger gives Step.
	/// </summary>
	public SpecialShortcutData(SkillItemElement in_ele){
		ele = in_ele;
		if (ele == null)
		{
			kind = ShortcutKind.Non;
		}else if (ele.trigger == (int)SkillItemElement.SkillTrigger.ATTACK)
		{
			kind = ShortcutKind.Attack;
		}else if (ele.trigger == (int)SkillItemElement.SkillTrigger.JUMP)
		{
			kind = ShortcutKind.Jump;
		}else if (ele.trigger == (int)SkillItemElement.SkillTrigger.STEP)
		{
			kind = ShortcutKind.Step;
		}
		else if (ele.trigger == (int)SkillItemElement.SkillTrigger.SKILL_BOOST)
		{
			kind = ShortcutKind.SkillBoost;
		}
		else
		{
			kind = ShortcutKind.Non;
		}
	}

	public override ShortCutDataType shortCutClassType {get {return ShortCutDataType.SPECIAL;}}
	/// <summary>
	/// Reads ele, so it needs a non-null element even when kind is Non.
	/// </summary>
	public override long id{get{return ele.skill_item_no;}}
};
