/*
 * Spends time-shortening items on the selected production frame, one server call per item, and
 * reports the last server result to a callback. Callers set stock counts, bag and garage unique
 * ids, the wanted amount and the frame manager before calling Shorten, which runs as a coroutine
 * on the supplied MonoBehaviour. Bag stock is spent first, then garage stock. If that falls short,
 * a matching shop mail attachment is claimed and the item is looked up again in the bag inventory
 * to spend the rest.
 */
using System;
using System.Collections;

using UnityEngine;

namespace GuildRoom
{
	public class ShortenManager : IShortenManager
	{
		private MonoBehaviour						m_behaviour				= null;
		private int									m_select_shortening_item= 0;
		private long								m_use_item_uid_bag		= 0;
		private long								m_use_item_uid_garage	= 0;
		private int									m_amount_bag			= 0;
		private int									m_amount_garage			= 0;
		private int									m_use_amount			= 1;
		private ISelectProductionSituationManager	m_select_frame_manager	= null;
		
		public ShortenManager(MonoBehaviour behaviour)
		{
			m_behaviour = behaviour;
		}
		
		public int									select_shortening_item
		{
			get{ return m_select_shortening_item; }
			set{ m_select_shortening_item = value; }
		}
		public long									use_item_uid_bag
		{
			get{ return m_use_item_uid_bag; }
			set{ m_use_item_uid_bag = value; }
		}
		public long									use_item_uid_garage
		{
			get{ return m_use_item_uid_garage; }
			set{ m_use_item_uid_garage = value; }
		}
		public int									amount_bag
		{
			get{ return m_amount_bag; }
			set{ m_amount_bag = value; }
		}
		public int									amount_garage
		{
			get{ return m_amount_garage; }
			set{ m_amount_garage = value; }
		}
		public int									shortage_amount
		{
			get
			{
				// With 5 wanted, 2 in the bag and 1 in the garage, this gives 2; surplus stock is
				// clamped to 0 instead of going negative.
				int result = m_use_amount - (m_amount_bag + m_amount_garage);
				if(result < 0)
				{
					result = 0;
				}
				return result;
			}
		}
		public int									use_amount
		{
			get{ return m_use_amount; }
			set{ m_use_amount = value; }
		}
		public ISelectProductionSituationManager	select_frame_manager
		{
			set{ m_select_frame_manager = value; }
		}
		public UnityEngine.Coroutine				Shorten(Action<ServerApiResult> dst)
		{
			return m_behaviour.StartCoroutine(ShortenTask(dst));
		}
		private IEnumerator							ShortenTask(Action<ServerApiResult> dst)
		{
			ConnectCounter.GetInstance().PlusCount();
			ServerApiResult		result			= ServerApiResult.GAMEAPIRESULT_OK;
			int					use_count		= 0;
			int					item_amount		=  m_amount_bag + m_amount_garage;
			// Stops at the wanted amount or the stock on hand, whichever is smaller; 5 wanted with
			// 2+1 in stock makes three calls.
			while(use_count < m_use_amount && use_count < item_amount)
			{
				long uid = m_use_item_uid_bag;
				// The first m_amount_bag calls spend the bag uid and later calls the garage uid,
				// so each uid stands for a stack that is used one item at a time.
				if(use_count >= m_amount_bag)
				{
					uid = m_use_item_uid_garage;
				}
				yield return CommonApi.GuildRoomHouseTimeItem((ServerApiResult shorten_result) => 
				{
					result = shorten_result;
				}, m_select_frame_manager.situation.frame_index, uid );
				if(result != ServerApiResult.GAMEAPIRESULT_OK)
				{
					break;
				}
				++use_count;
			}
			// Reached only when every call succeeded but local stock was smaller than the wanted
			// amount.
			if(result == ServerApiResult.GAMEAPIRESULT_OK && use_count < m_use_amount)
			{
				MailInfo?	mail_info	= null;
				yield return CommonApi.MailLoadListStart((MailInfo[] mail_infos) => 
				{
					// Takes the first Shop mail whose attachment is the selected item and still
					// has items attached.
					int mail_info_index = Array.FindIndex(mail_infos, info => info.appended_item_count > 0 && info.appended_item_no == m_select_shortening_item);
					if(mail_info_index >= 0)
					{
						mail_info = mail_infos[mail_info_index];
					}
				}, MailGroup.Shop);
				if(mail_info != null)
				{
					// Claims only the remaining need, capped by the attachment count; with 2 still
					// needed and 5 attached, 2 are claimed.
					int amount = m_use_amount - use_count;
					if(amount > mail_info.Value.appended_item_count)
					{
						amount = mail_info.Value.appended_item_count;
					}
					yield return CommonApi.MailGainItemStart((ServerApiResult res) => 
					{
					}, MailGroup.Shop, mail_info.Value.mail_no, amount );
				}
				bool							in_bag				= false;
				InventoryListResponsePacket.Bag	item				= new InventoryListResponsePacket.Bag();
				yield return CommonApi.GetInventoryItemListStart(arg1 =>
				{
					// The inventory is read again so that the newly claimed items can be found by
					// item number, and their unique id can be taken from the bag entry.
					int item_index = Array.FindIndex(arg1.inBag, bag => bag.itemNo == m_select_shortening_item);
					if(item_index >= 0)
					{
						item		= arg1.inBag[item_index];
						in_bag		= true;
					}
				});
				if(in_bag)
				{
					// use_count is not advanced in this loop, so i counts the items spent in this
					// phase against the remaining need.
					for(int i = 0; i < item.itemCount && use_count + i < m_use_amount; ++i)
					{
						yield return CommonApi.GuildRoomHouseTimeItem((ServerApiResult shorten_result) => 
						{
							result = shorten_result;
						}, m_select_frame_manager.situation.frame_index, item.itemUniqueNo );
						if(result != ServerApiResult.GAMEAPIRESULT_OK)
						{
							break;
						}
					}
				}
			}
			// Runs on every path, because the breaks above only leave their loops; the callback
			// then receives the last server result.
			ConnectCounter.GetInstance().MinusCount();
			dst(result);
		}
	}
}
