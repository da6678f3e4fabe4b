/*
 * Base class of overridable text properties and methods. Here each of them returns an empty
 * string, so a subclass supplies whatever text it needs. The two methods take a seed id, which
 * lets an override build a different message for each seed; this base ignores it.
 */
namespace GuildRoomField
{
    public class ITextManager
    {
        public ITextManager() { }
        public virtual string mightiness_info { get { return string.Empty; } }
        public virtual string mightiness_name { get { return string.Empty; } }
        public virtual string item_select_text { get { return string.Empty; } }
        public virtual string item_buy_title { get { return string.Empty; } }
        public virtual string item_detail { get { return string.Empty; } }
        public virtual string GetItemCheckMessage(int seed_id) { return string.Empty; }
        public virtual string GetItemSetSuceesMessage(int seed_id) { return string.Empty; }
        public virtual string item_set_filure_message { get { return string.Empty; } }
        public virtual string not_item_message { get { return string.Empty; } }
        public virtual string shortening_title { get { return string.Empty; } }
    }
}
