/*
 * Describes one siege fort. The three int arrays each hold one slot per rank, DEFENSE_RANK_MAX
 * slots in all, and the debugger shows each instance by fort_no and fort_name.
 */
using System.Diagnostics;
using UnityEngine;

[DebuggerDisplayAttribute("Id = {fort_no}, Name = {fort_name}")]
public class SiegeFortsElement
{
	/// <summary>
	/// 守護者ランク数.
	/// </summary>
	public const int DEFENSE_RANK_MAX		= 5;

	public int fort_no;
	public string fort_name;
	public int[] fort_field_no;
	public int[] box_item_id;
	public int[] released_field_no;
	public int shop_no; //ショップマスターNO

	public string owner_icon_path;
	
	public SiegeFortsElement()
	{
        fort_no = 0;
        fort_name = string.Empty;
        fort_field_no = new int[DEFENSE_RANK_MAX];
		box_item_id = new int[DEFENSE_RANK_MAX];
		released_field_no = new int[DEFENSE_RANK_MAX];
        owner_icon_path = "mmap_rand";
    }
}
