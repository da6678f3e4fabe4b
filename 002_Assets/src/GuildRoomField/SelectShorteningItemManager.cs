/*
 * Holds the chosen shortening item together with its bag and garage uids and counts, plus how many
 * are needed, so the shortfall can be derived.
 */
namespace GuildRoomField {
public class SelectShorteningItemManager : ISelectShorteningItemManager
{
  public SelectShorteningItemManager() {}

  int m_item_id;
  public int item_id { 
    get { return m_item_id; }
    set { m_item_id = value; }
  }

  long m_uid_bag;
  public long uid_bag {
    get { return m_uid_bag; }
    set { m_uid_bag = value; }
  }
  long m_uid_garage;
  public long uid_garage {
    get { return m_uid_garage; }
    set { m_uid_garage = value; }
  }
  int m_amount_bag;
  public int amount_bag {
    get { return m_amount_bag; }
    set { m_amount_bag = value; }
  }
  int m_amount_garage;
  public int amount_garage {
    get { return m_amount_garage; }
    set { m_amount_garage = value; }
  }
  public int shortage_amount {
    get { 
      // This is the need minus everything held, clamped at zero. For example, use 5 with bag 2 and
      // garage 1 gives 2, while use 3 with bag 4 gives 0.
      int result = m_use_amount - (m_amount_bag + m_amount_garage);
      if ( result < 0 ) result = 0;
      return result;
    }
  }
  int m_use_amount;
  public int use_amount {
    get { return m_use_amount; }
    set { m_use_amount = value; }
  }
} // class SelectShorteningItemManager
} // namespace GuildRoomField
