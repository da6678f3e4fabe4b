/*
 * Stores the facility id and kind. The level is read live from the farm controller's section info
 * for that kind, and it falls back to 1 when no controller instance exists.
 */
namespace GuildRoomField {
public class StatusManager : IStatusManager {
  public StatusManager() {}
    
  int m_facility_id;
  public int facility_id { 
    get { return m_facility_id; }
    set { m_facility_id = value; }
  }
  int m_kind;
  public int kind {
    get { return m_kind; }
    set { m_kind = value; }
  }
  public int level {
    get {
      var controller = GuildRoomFarmController.instance;
      if ( controller != null ) {
        return controller.section_info.GetLevel(m_kind);
      }

      return 1;
    }
  }
} // class StatusManager
 } // namespace GuildRoomField
