/*
 * Holds the frame situation selected in the guild room field as a plain read-write value, with no
 * checks.
 */
namespace GuildRoomField {
public class FrameSelectManager : ISelectFrameManager {
  public FrameSelectManager() {} 
  
  FrameSituation m_situation;
  public FrameSituation situation { 
    get { return m_situation; }
    set { m_situation = value; }
  }
} // FrameSelectManager
} // namespace GuildRoomField
