/*
 * Gathers guild room material counts into one shared MaterialInfo: bag items, warehouse items, and
 * the stone and wood amounts. The three server requests run one after another inside a coroutine
 * on the supplied MonoBehaviour, and the callback fires only once all three are done. Stone and
 * wood item ids are read from const data at construction.
 */
using System;
using System.Collections;

using UnityEngine;

namespace GuildRoom
{
	public class MaterialItemManager : IMaterialIteamManager
	{
		private int				m_stone_item_id			= 0;
		private int				m_wood_item_id			= 0;
		private MonoBehaviour	m_behaviour				= null;
		private MaterialInfo	m_mateiral_info			= new MaterialInfo();
		
		public MaterialItemManager(MonoBehaviour behaviour)
		{
			m_behaviour = behaviour;
			ConstElement element = GlobalResources.instance.constData.Find("StoneItemID");
			// A missing entry leaves the id at 0; int.Parse throws if the first value is not
			// numeric.
			if(element != null)
			{
				m_stone_item_id = int.Parse(element.value[0]);
			}
			element = GlobalResources.instance.constData.Find("WoodItemID");
			if(element != null)
			{
				m_wood_item_id = int.Parse(element.value[0]);
			}
		}
		
		public MaterialInfo material_info
		{
			get{ return m_mateiral_info; }
		}
		public Coroutine UpdateMaterialInfo(Action dst)
		{
			// The coroutine lives on the given behaviour, so it stops if that object is
			// deactivated or destroyed.
			return m_behaviour.StartCoroutine(UpdateMaterialInfoTask(dst));
		}
		public IEnumerator UpdateMaterialInfoTask(Action dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			yield return CommonApi.GetInventoryItemListStart((InventoryListResponsePacket obj) => 
			{
				// The loop runs backwards but writes each entry to its own index, so bag order
				// matches the response.
				m_mateiral_info.bag_items = new Key[obj.inBag.Length];
				for(int i = obj.inBag.Length - 1; i >= 0; i--)
				{
					InventoryListResponsePacket.Bag item = obj.inBag[i];
					m_mateiral_info.bag_items[i] = new Key 
					{
						item_id		= item.itemNo,
						amount		= item.itemCount,
					};
				}
			});
			yield return CommonApi.ListupGarageStart((InventoryListResponsePacket.Bag[] obj, int num) => 
			{
				m_mateiral_info.warehouse_items = new Key[obj.Length];
				for(int i = obj.Length - 1; i >= 0; i--)
				{
					InventoryListResponsePacket.Bag item = obj[i];
					m_mateiral_info.warehouse_items[i] = new Key 
					{
						item_id		= item.itemNo,
						amount		= item.itemCount,
					};
				}
			});
			yield return CommonApi.GuildRoomMaterialInfoGet((GuildRoomMaterialInfo[] infos) =>
			{
				int info_index = Array.FindIndex(infos, info => info.item_id == m_stone_item_id);
				// An absent item keeps the previous amount rather than resetting it to zero.
				if(info_index >= 0)
				{
					m_mateiral_info.stone_amount = infos[info_index].item_count;
				}
				info_index = Array.FindIndex(infos, info => info.item_id == m_wood_item_id);
				if(info_index >= 0)
				{
					m_mateiral_info.wood_amount = infos[info_index].item_count;
				}
			});
			ConnectCounter.GetInstance().MinusCount();
			dst();
		}
	}
}
