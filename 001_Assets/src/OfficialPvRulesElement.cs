/*
 * Holds one match rule read by OfficialPvRulesData. The constructor defaults are the values that
 * the version-gated fields keep when older data does not carry them.
 */
using UnityEngine;

public class OfficialPvRulesElement
{

	public int rule_no;
	public int	mapNo;
	public string  description;
	public int     game_time;
	public byte    team_max_num;
	public byte    join_team_max;
	public string  game_start_time;
	public string  game_end_time;
	/// <summary>
	/// Read only from data of version 1 or later.
	/// </summary>
	public short   battle_number_possible;
	/// <summary>
	/// The portal positions are read only from data of version 2 or later.
	/// </summary>
	public Vector3 portal1_pop_pos;
	public Vector3 portal2_pop_pos;

	public OfficialPvRulesElement()
	{
		this.rule_no = 0;
		this.mapNo = 0;
		this.description = string.Empty;
		this.game_time = 0;
		this.team_max_num = 0;
		this.join_team_max = 0;
		this.game_start_time = string.Empty;
		this.game_end_time = string.Empty;
		this.battle_number_possible = 0;
		portal1_pop_pos = Vector3.zero;
		portal2_pop_pos = Vector3.zero;
	}
}
