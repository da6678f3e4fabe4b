/*
 * Stores a chat type and command index through write-only properties, then Remark posts the index
 * as text to chat of that type.
 */
using UnityEngine;

namespace WvWMenu
{
    public class SimpleCommandManager : ISimpleCommandManager
    {
        int m_command_index = 0;
        int m_chat_type = 0;

        public int command_index { set { m_command_index = value; } }
        public int chat_type { set { m_chat_type = value; } }

        public SimpleCommandManager()
        {
        }

        public void Remark()
        {
            CommonApi.ChatSay((ChatType)m_chat_type, m_command_index.ToString(), 0);
        }
    }
}
