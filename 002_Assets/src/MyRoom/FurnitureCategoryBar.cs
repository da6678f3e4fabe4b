/*
 * Category bar base whose nested metadata carries only the category id that a bar represents.
 */
using UnityEngine;

namespace MyRoom
{
	public class FurnitureCategoryBar : HighlightBarBase
	{
		public class BarMetaData
		{
			public int category_id;

			public BarMetaData() {
			}

			public BarMetaData(int category_id) {
				this.category_id = category_id;
			}

		}
	}
}
