/*
 * Spends time-shortening items on the selected guild room farm frame in a coroutine run by the
 * caller's MonoBehaviour. The three manager setters must be assigned before Shorten, since the
 * task reads them throughout. Items are spent one server call at a time, first from bag and garage
 * stock, then, if still short, after claiming Shop mail holding the item. The frame's finish time
 * is then moved forward for each successful use, and the callback receives the last server result.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GuildRoomField {
public class ShortenManager : IShortenManager {
  public ShortenManager(MonoBehaviour behabiour) { m_behavioiur = behabiour; }

  MonoBehaviour m_behavioiur;

  ISelectFrameManager m_select_frame_manager;
  public ISelectFrameManager select_frame_manager { set { m_select_frame_manager = value; } }
  ISelectShorteningItemManager m_select_shortening_item_manager;
  public ISelectShorteningItemManager select_shortening_item_manager { set { m_select_shortening_item_manager = value; } }
  IStatusManager m_status_manager;
  public IStatusManager status_manager { set { m_status_manager = value; } }
  
  /// <summary>
  /// Returns the started Coroutine so a caller can yield on it; dst is invoked once when the task
  /// ends.
  /// </summary>
  public Coroutine Shorten(Action<ServerApiResult> dst) {
    return m_behavioiur.StartCoroutine(ShortenTask(dst));
  }
  IEnumerator ShortenTask(Action<ServerApiResult> dst) {
    ConnectCounter.GetInstance().PlusCount();
    ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
    int use_count = 0;
    // Counts below amount_bag spend the bag uid and later ones the garage uid; e.g. amount_bag 2,
    // amount_garage 3, use_amount 4 spends bag, bag, garage, garage.
    int item_amount = m_select_shortening_item_manager.amount_bag + m_select_shortening_item_manager.amount_garage;
    while ( use_count < m_select_shortening_item_manager.use_amount && use_count < item_amount ) {
      long uid = m_select_shortening_item_manager.uid_bag;
      if ( use_count >= m_select_shortening_item_manager.amount_bag ) uid = m_select_shortening_item_manager.uid_garage;
      yield return CommonApi.GuildRoomFarmTimeItem(shorten_result => { result = shorten_result ; },
                                                   m_status_manager.facility_id,
                                                   m_status_manager.kind,
                                                   m_select_frame_manager.situation.id,
                                                   uid);
      // The first failed call stops spending, so use_count counts only successful uses.
      if ( result != ServerApiResult.GAMEAPIRESULT_OK ) {
        break;
      }
      use_count++;
    }

    // Runs only when every call so far succeeded but stock ran out before use_amount was reached.
    if ( result == ServerApiResult.GAMEAPIRESULT_OK && use_count < m_select_shortening_item_manager.use_amount ) {
      // 受取箱から取り寄せ
      MailInfo? mail_info = null;
      yield return CommonApi.MailLoadListStart(mail_infos => {
        var index = Array.FindIndex(mail_infos, info => info.appended_item_count > 0 && info.appended_item_no == m_select_shortening_item_manager.item_id);
        if ( index >= 0 ) mail_info = mail_infos[index];
      }, MailGroup.Shop);

      if ( mail_info != null ) {
        // Claims the smaller of the remaining need and what the mail holds, e.g. need 3 with 1
        // attached claims 1.
        int amount = m_select_shortening_item_manager.use_amount - use_count;
        if ( amount > mail_info.Value.appended_item_count ) amount = mail_info.Value.appended_item_count;
        yield return CommonApi.MailGainItemStart(res => {// ただのガチャとして受取、失敗は無視
        }, MailGroup.Shop, mail_info.Value.mail_no, amount);
      }

      // バッグから取り寄せ
      bool in_bag = false;
      InventoryListResponsePacket.Bag item = new InventoryListResponsePacket.Bag();
      // Looks up the item's bag entry again after the mail claim and spends up to its itemCount.
      yield return CommonApi.GetInventoryItemListStart(arg1 => {
        var index = Array.FindIndex(arg1.inBag, bag => bag.itemNo == m_select_shortening_item_manager.item_id);
        if ( index >= 0 ) {
          item = arg1.inBag[index];
          in_bag = true;
        }
      });

      if ( in_bag ) {
        for ( int i = 0 ; i < item.itemCount && use_count < m_select_shortening_item_manager.use_amount ; i++ ) {
          yield return CommonApi.GuildRoomFarmTimeItem(shorten_result => { result = shorten_result ; },
                                                       m_status_manager.facility_id,
                                                       m_status_manager.kind,
                                                       m_select_frame_manager.situation.id,
                                                       item.itemUniqueNo);
          if ( result == ServerApiResult.GAMEAPIRESULT_OK ) {
            use_count++;
          } else {
            break; // fall down when roop
          }
        }
      }
    }

    var element = GlobalResources.instance.itemData.find(m_select_shortening_item_manager.item_id);
    if ( element != null ) {
      // Subtracts generalValue1 minutes per successful use even if a later call failed; e.g.
      // generalValue1 10 and use_count 3 moves finish_time 30 minutes earlier.
      m_select_frame_manager.situation.finish_time -= new TimeSpan(0, element.generalValue1 * use_count, 0);
      var controller = GuildRoomFarmController.instance;
      if ( controller != null ) {
        controller.SetSituation(m_select_frame_manager.situation, m_status_manager.kind);
      }
    }

    // Balances the PlusCount at the start before reporting, which is OK or the failing call's
    // result.
    ConnectCounter.GetInstance().MinusCount();
    dst.Invoke(result);
  }
} // class ShortenManager

} // namespace GuildRoomField
