/*
 * Reuses the rank window as a rank info view: it sets its own title, hides the description panel
 * and shows the get panel.
 */
using UnityEngine;

namespace WvWMenu
{
    public class RankInfoWindow : WvWRank.RankGetWindow
    {
		public static RankInfoWindow Create() {
			return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/WvW/WvWMenu/RankInfoWindow").GetComponent<RankInfoWindow>();
		}

		protected override void Awake() {
			base.Awake();
			select_title_label_text = StringTable.GetStringTable(StringTable.TableData.WVWMENU_RANK_INFO_TITLE);
			description_window_active = false;
			get_window_active = true;
		}

		public override void SetRanks(WvWRank.IRankListAcquisition rank_list_acquisition) {
			this.rank_list_acquisition = rank_list_acquisition;
			GameObject game_object = this.gameObject;
			this.rank_list_acquisition.UpdateStart(() => {
				// The window may be destroyed before the update finishes; the captured object
				// compares equal to null then, so the UI work is skipped.
				if (game_object == null) {
					return;
				}
				rank_list_meta_datas = this.rank_list_acquisition.ranks;

				// Selects the first enabled bar once the ranks are in, then rebuilds focus over
				// the new bars.
				FirstEnabledBarClick();

				UpdateFocus();
			});
		}
	}
}
