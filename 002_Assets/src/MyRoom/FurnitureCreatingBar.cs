/*
 * Bar for a furniture item under construction: metadata names the recipe, and each frame shows the
 * time left until completion, then switches once to a red finished state and stops updating.
 */
using System;
using UnityEngine;

namespace MyRoom
{
	public class FurnitureCreatingBar : BarBase
	{
		[SerializeField]
		private UILabel m_name_label;
		[SerializeField]
		private UILabel m_state_label;
		[SerializeField]
		private UISprite m_hourglassSprite;

		private BarMetaData m_meta_data;

		public override object MetaData
		{
			get
			{
				return m_meta_data;
			}
			set
			{
				// The value must be a BarMetaData; a null value fails on the next line's
				// dereference.
				m_meta_data = (BarMetaData)value;
				var recipe = GlobalResources.instance.myRoomRecipeData.Find(m_meta_data.recipe_id);
				if(recipe != null){
					m_name_label.text = recipe.create_item_name;
				}
			}
		}

		private void Update()
		{
			if(m_meta_data == null){
				return;
			}

			// One minute is added so minutes round up: with 90 s left, time is 150 s and shows 0
			// hours 2 minutes; once finish_time passes, time is at most 60 s and the else branch
			// runs.
			var time = (m_meta_data.finish_time - DateTime.Now) + new TimeSpan(0, 1,0);
			if(time.TotalSeconds > 60){
				m_state_label.text = string.Format(StringTable.GetStringTable( StringTable.TableData.Furniture_SelectMake_TimeNow), (int)time.TotalHours, time.Minutes);
			}else{
				m_state_label.color = Color.red;
				m_state_label.text = StringTable.GetStringTable( StringTable.TableData.Furniture_SelectMake_Ending);
				m_hourglassSprite.enabled = false;
				m_name_label.gameObject.transform.SetLocalPosX(0);
				m_state_label.gameObject.transform.SetLocalPosX(0);
				// Disabling the component stops further Update calls, so the finished state is
				// applied once.
				enabled = false;
			}
		}

		public class BarMetaData
		{
			public int frame_index;                 // 建築対象マイルームフレームのインデックス
			public int recipe_id;
			public DateTime finish_time;

			public BarMetaData() {
			}

			public BarMetaData(int frame_index, int recipe_id, DateTime finish_time) {
				this.frame_index = frame_index;
				this.recipe_id = recipe_id;
				this.finish_time = finish_time;
			}

			public bool is_finished { get { return (finish_time - DateTime.Now).TotalSeconds <= 0.0; } }
		}
	}
}
