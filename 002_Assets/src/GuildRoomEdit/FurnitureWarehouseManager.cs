/*
 * Keeps the in-memory list of furniture held outside the room. UpdateFurnitures replaces the list
 * with the garage manager's contents once its refresh completes, then passes a copy to the
 * callback. Add, Remove, Find and FindAll work on whatever the list holds at the time.
 */
using System;
using System.Collections.Generic;
using GuildRoom;

namespace GuildRoomEdit
{
	public class FurnitureWarehouseManager : IFurnitureWarehouseManager
	{
		private List<Furniture> m_furnitures = new List<Furniture>();
		private IGarageFurnitureManager m_garage_furniture_manager = new GarageFurnitureManager();

		public FurnitureWarehouseManager()
		{
		}

		public Furniture[] furnitures
		{
			get
			{
				// Returns a copy, so callers cannot change the list through it.
				return m_furnitures.ToArray();
			}
		}

		protected IGarageFurnitureManager garage_furniture_manager
		{
			get
			{
				return this.m_garage_furniture_manager;
			}
			set
			{
				this.m_garage_furniture_manager = value;
			}
		}

		/// <summary>
		/// Does not check for duplicates.
		/// </summary>
		public void Add(Furniture furniture)
		{
			this.m_furnitures.Add(furniture);
		}

		public void Remove(Furniture furniture)
		{
			if (furniture == null)
			{
				return;
			}
			// Removes only the first entry that matches on both uid and id. A null or unmatched
			// argument changes nothing.
			int num = this.m_furnitures.FindIndex(new Predicate<Furniture>(delegate(Furniture temp)
			{
				return temp.uid == furniture.uid && temp.id == furniture.id;
			}));
			if (0 <= num)
			{
				this.m_furnitures.RemoveAt(num);
			}
		}

		public UnityEngine.Coroutine UpdateFurnitures(Action<Furniture[]> dst)
		{
			return this.m_garage_furniture_manager.UpdateFurniture(delegate ()
			{
				m_furnitures.Clear();
				m_furnitures.AddRange(m_garage_furniture_manager.furnitures);
				dst.Invoke(m_furnitures.ToArray());
			});
		}

		public Furniture Find(Predicate<Furniture> dst)
		{
			using (List<Furniture>.Enumerator enumerator = this.m_furnitures.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Furniture furniture = enumerator.Current;
					if (dst(furniture))
					{
						return furniture;
					}
				}
			}
			return null;
		}

		public Furniture[] FindAll(Predicate<FurnitureElement> dst)
		{
			List<Furniture> list = new List<Furniture>();
			// Entries without a furniture_element are never matched.
			foreach (Furniture furniture in this.m_furnitures)
			{
				FurnitureElement furniture_element = furniture.furniture_element;
				if (furniture_element != null)
				{
					if (dst(furniture_element))
					{
						list.Add(furniture);
					}
				}
			}
			return list.ToArray();
		}
	}
}
