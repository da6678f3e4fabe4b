/*
 * Builds a numbered command list from string-table entries. Initialize copies the name, chat type
 * and dialog message from the subclass hooks, then looks up keys made from the wordings ID plus 1,
 * 2, 3… until a key is undefined, and turns each string it finds into a bar entry. The getters
 * return defaults, with an empty commands array, until Initialize has run.
 */
using System.Collections.Generic;

namespace WvWMenu
{
    public abstract class SimpleCommandListAcquisition : ISimpleCommandListAcquisition
    {
        string m_name;
        int m_chat_type = 0;
        string m_dialog_message;

        SimpleCommandBar.BarMetaData[] m_commands = new SimpleCommandBar.BarMetaData[0];

        public string name { get { return m_name; } }
        public int chat_type { get { return m_chat_type; } }
        public string dialog_message { get { return m_dialog_message; } }
        public SimpleCommandBar.BarMetaData[] commands { get { return m_commands; } }


        protected SimpleCommandListAcquisition()
        {
        }

        public void Initialize()
        {
            m_name = GetName();
            m_chat_type = (int)GetChatType();
            m_dialog_message = GetDialogMessage();

            int num = 0;
            List<string> label_list = new List<string>();

            while (true)
            {
                // The number is appended as text, so an ID "X" is looked up as "X1", then "X2",
                // and so on.
                StringTable.TableData tableData_num = StringTable.GetDefined(GetWordingsID() + (num + 1));

                // The first undefined key ends the list, so any entries numbered after a gap are
                // never read.
                if (tableData_num == StringTable.TableData.NONE_DATA)
                {
                    break;
                } 

                label_list.Add(StringTable.GetStringTable(tableData_num));
                num++;
            }

            m_commands = new SimpleCommandBar.BarMetaData[num];
            for (int i = 0; i < num; i++)
            {
                // Entries are numbered from 1, matching their keys: three labels found give
                // entries 1, 2 and 3.
                m_commands[i] = new SimpleCommandBar.BarMetaData(i + 1, label_list[i]);
            }
        }

        protected abstract string GetName();
        protected abstract ChatType GetChatType();
        protected abstract string GetWordingsID();
        protected abstract string GetDialogMessage();
    }
}
