/*
 * Loads a list of shortening item ids from constant data once, then refreshes per-item metadata on
 * demand. Update starts a coroutine that rebuilds the list, adds up garage and bag holdings, and
 * then calls back. The items and item properties reflect the last refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GuildRoomField {
public class ShorteningItemManager : IShorteningItemManager
{
  int[] m_item_ids = new int[0];
  public ShorteningItemManager(string const_id, MonoBehaviour behaviour) {
    m_behaviour = behaviour;
    // Only the first value of each constant element is read, and the order of the elements is
    // kept.
    var elements = GlobalResources.instance.constData.FindList(const_id).ToArray();
    m_item_ids = new int[elements.Length];
    for ( int i = m_item_ids.Length - 1 ; i >= 0 ; i-- ) {
      // Empty values leave 0 in that slot. A failed TryParse also writes 0, so every bad entry
      // becomes id 0.
      if ( string.IsNullOrEmpty(elements[i].value[0])) {
        continue;
      }
      if ( !int.TryParse(elements[i].value[0], out m_item_ids[i]) ) {
        // invide cast
      }
    }
  }
  
  public int[] item_ids {
    get { return m_item_ids; }
  }

  List<ShorteningBar.BarMetaData> m_items = new List<ShorteningBar.BarMetaData>();
  public ShorteningBar.BarMetaData[] items {
    // Each call returns a new array, but the elements are the same objects held in the list.
    get { return m_items.ToArray(); }
  }
  public ShorteningBar.BarMetaData item {
    get {
      // Before any refresh, or with no configured ids, callers get a zeroed, unlocked placeholder.
      if ( m_items.Count < 1) return new ShorteningBar.BarMetaData(){ item_id = 0, uid_bag = 0, uid_garage = 0, amount_bag = 0, amount_garage = 0, locked = false };
      return m_items[0];
    }
  }

  MonoBehaviour m_behaviour;

  public Coroutine Update(Action dst) {
    return m_behaviour.StartCoroutine(UpdateTask(dst));
  }
  public IEnumerator UpdateTask(Action dst) {
    ConnectCounter.GetInstance().PlusCount();
    m_items.Clear();
    // Seeding one entry per configured id means every id is listed even when the player holds none
    // of it.
    m_items.AddRange( Array.ConvertAll(m_item_ids, item => new ShorteningBar.BarMetaData() { item_id = item } ));
    yield return CommonApi.ListupGarageStart((items_, amount) => {
      foreach (var item in items_ ) {
        var index = Array.FindIndex(m_item_ids, id => id == item.itemNo);
        if ( index < 0 ) continue;
        // If an id is configured twice, only the first matching entry receives the counts.
        index = m_items.FindIndex(meta_data => meta_data.item_id == item.itemNo);
        if ( index >= 0 ) {
          m_items[index].uid_garage = item.itemUniqueNo;
          m_items[index].amount_garage += item.itemCount;
          // The locked flag is taken from the last record seen. Because the bag pass runs second,
          // its flag wins.
          m_items[index].locked = item.locked;
        } else {
          m_items.Add(new ShorteningBar.BarMetaData() {
            item_id = item.itemNo,
            uid_garage = item.itemUniqueNo,
            amount_garage = item.itemCount,
          });
        }
      }
    });


    yield return CommonApi.GetInventoryItemListStart((packet) => {
      foreach (var item in packet.inBag) {
        var index = Array.FindIndex(m_item_ids, id => id == item.itemNo);
        if ( index < 0 ) continue;
        index = m_items.FindIndex(meta_data => meta_data.item_id == item.itemNo);
        if ( index >= 0 ) {
          m_items[index].uid_bag = item.itemUniqueNo;
          // Amounts add up across repeated records of the same item. The uid comes from the last
          // record.
          m_items[index].amount_bag += item.itemCount;
          m_items[index].locked = item.locked;
        } else {
          m_items.Add(new ShorteningBar.BarMetaData() {
            item_id = item.itemNo,
            uid_bag = item.itemUniqueNo,
            amount_bag = item.itemCount,
          });
        }
      }
    });
    ConnectCounter.GetInstance().MinusCount();
    dst.Invoke();
  }
} // class ShorteningItemManager
} // namespace GuildRoomField
