/*
 * Announcement record with empty or current-time defaults; MyType casts the raw Type integer
 * without a check, so values outside 0 to 3 come through unnamed.
 */
using System;

public class Announce
{
    public int Id = 0;
    public int Type = 0;
    public DateTime Time = DateTime.Now;
    public string Title = string.Empty;
    public string Content = string.Empty;
    public AnnounceType MyType {
        get {
            return (AnnounceType)Type;
        }
    }
}

public enum AnnounceType
{
    Normal = 0,
    Maintenance = 1,
    Activity = 2,
    Breakdown = 3,
}
