/// <summary>
/// Creates a PvP room: three constructors fill the same set of fields, and WriteRequestBody sends
/// all of them in one fixed order, so a new field needs a place in the writer and in every
/// constructor. The constructors differ in what they fix: the short one applies defaults, while of
/// the two long ones, one sets partyOnly to false and the other sets roomName to empty.
/// </summary>
public class PvpMakeRoomRequest : RequestPacket
{
	/// <summary>
	/// Defaults: maximum_jon 16, a 180-second limit, 30 seconds of waiting, comment Simple, no
	/// password, the PvM rule, levels 1 to 255, reincarnation bounds 0 and -1, and campaign 0.
	/// </summary>
	public PvpMakeRoomRequest(int map_no, PvpRoomMode mode, int mission_no)
	{
		this.map_no = map_no;
		this.maximum_jon = 16;
		this.timeLimit_sec = 180;
		this.waitTime_sec = 30;
		this.comment = "Simple";
		this.password = string.Empty;
		this.rule = FieldVsRule.PvM;
		this.rule_option = 0;
		this.mode = mode;
		this.mission_no = mission_no;
		this.limit_lv_min = 1;
		this.limit_lv_max = 255;
		this.inspection_ok = true;
		this.teamSplitType = PvRuleElement.TeamType.FREE;
		this.countMode = false;
		this.partyOnly = false;
		this.limit_reincarnation_count_min = 0;
		this.limit_reincarnation_count_max = -1;
		this.roomName = string.Empty;
		this.guildOnly = false;
		this.campaign_id = 0;
	}

	/// <summary>
	/// Takes roomName and guildOnly but no partyOnly, which it sets to false.
	/// </summary>
	public PvpMakeRoomRequest(int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, PvpRoomMode mode, int mission_no, int limit_lv_min, int limit_lv_max, bool inspection_ok, PvRuleElement.TeamType teamSplitType, bool countMode, int limit_rein_min, int limit_rein_max, string roomName, bool guildOnly, int campaignId)
	{
		this.map_no = map_no;
		this.maximum_jon = maximum_jon;
		this.timeLimit_sec = timeLimit_sec;
		this.waitTime_sec = waitTime_sec;
		this.comment = comment;
		this.password = password;
		this.rule = rule;
		this.rule_option = rule_option;
		this.mode = mode;
		this.mission_no = mission_no;
		this.limit_lv_min = limit_lv_min;
		this.limit_lv_max = limit_lv_max;
		this.inspection_ok = inspection_ok;
		this.teamSplitType = teamSplitType;
		this.countMode = countMode;
		this.partyOnly = false;
		this.limit_reincarnation_count_min = limit_rein_min;
		this.limit_reincarnation_count_max = limit_rein_max;
		this.roomName = roomName;
		this.guildOnly = guildOnly;
		this.campaign_id = campaignId;
	}

	/// <summary>
	/// Takes partyOnly and guildOnly but no room name, so roomName is sent as an empty string.
	/// </summary>
	public PvpMakeRoomRequest(int map_no, int maximum_jon, int timeLimit_sec, int waitTime_sec, string comment, string password, FieldVsRule rule, int rule_option, PvpRoomMode mode, int mission_no, int limit_lv_min, int limit_lv_max, bool inspection_ok, PvRuleElement.TeamType teamSplitType, bool countMode, bool partyOnly, bool guildOnly, int limit_rein_min, int limit_rein_max, int campaignId)
	{
		this.map_no = map_no;
		this.maximum_jon = maximum_jon;
		this.timeLimit_sec = timeLimit_sec;
		this.waitTime_sec = waitTime_sec;
		this.comment = comment;
		this.password = password;
		this.rule = rule;
		this.rule_option = rule_option;
		this.mode = mode;
		this.mission_no = mission_no;
		this.limit_lv_min = limit_lv_min;
		this.limit_lv_max = limit_lv_max;
		this.inspection_ok = inspection_ok;
		this.teamSplitType = teamSplitType;
		this.countMode = countMode;
		this.partyOnly = partyOnly;
		this.limit_reincarnation_count_min = limit_rein_min;
		this.limit_reincarnation_count_max = limit_rein_max;
		this.roomName = string.Empty;
		this.guildOnly = guildOnly;
		this.campaign_id = campaignId;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_PVP_MAKE_ROOM;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(this.map_no);
		request.WriteInt(this.maximum_jon);
		request.WriteInt(this.timeLimit_sec);
		request.WriteInt(this.waitTime_sec);
		request.WriteStdString(this.comment, true);
		request.WriteStdString(this.password, false);
		// rule is sent as its full int value, while mode, a different enum, is only one byte.
		request.WriteInt((int)this.rule);
		request.WriteInt(this.rule_option);
		// mode and teamSplitType are cast to one byte each, so their enum values must fit in 0 to
		// 255.
		request.WriteByte((byte)this.mode);
		request.WriteInt(this.mission_no);
		// Level and reincarnation limits are narrowed to shorts; the default maximum of -1 goes
		// out as -1 and 255 stays 255.
		request.WriteShort((short)this.limit_lv_min);
		request.WriteShort((short)this.limit_lv_max);
		request.WriteBool(this.inspection_ok);
		request.WriteByte((byte)this.teamSplitType);
		request.WriteBool(this.countMode);
		request.WriteBool(this.partyOnly);
		request.WriteShort((short)this.limit_reincarnation_count_min);
		request.WriteShort((short)this.limit_reincarnation_count_max);
		request.WriteStdString(this.roomName, true);
		request.WriteBool(this.guildOnly);
		// campaign_id is the last field; the short constructor sends 0 here.
		request.WriteInt(this.campaign_id);
	}

	private int map_no;

	private int maximum_jon;

	private int timeLimit_sec;

	private int waitTime_sec;

	private string comment;

	private string password;

	private FieldVsRule rule;

	private int rule_option;

	private PvpRoomMode mode;

	private int mission_no;

	private int limit_lv_min;

	private int limit_lv_max;

	private bool inspection_ok;

	private PvRuleElement.TeamType teamSplitType;

	private bool countMode;

	private bool partyOnly;

	private int limit_reincarnation_count_min;

	private int limit_reincarnation_count_max;

	private string roomName;

	private bool guildOnly;

	private int campaign_id;
}
