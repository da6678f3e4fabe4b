/*
 * Plain data for one field: controlling force, target object name and remaining HP, and player
 * counts per force.
 */
namespace WvWMenu {
	public class FieldInfo {
		public int field_no;

		public int force_no = 0;

		public string occupation_object_name = "***";

		public int occupation_object_hp;

		public int red_player_count;

		public int blue_player_count;

		public int green_player_count;

		public int player_count;
	}
}
