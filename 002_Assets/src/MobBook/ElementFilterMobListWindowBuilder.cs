/*
 * Builds the mob list window filtered to one element type, step by step. CreateWindow must run
 * first, since every other step uses m_window. SetMobs filters the acquisition object supplied by
 * the factory before reading its mobs. The back button deletes this window and asks the factory
 * for the element select window.
 */
using UnityEngine;

namespace MobBook
{
    public class ElementFilterMobListWindowBuilder : IMobListWindowBuilder
    {
        private MobListWindow m_window = null;
        private UIFactory m_factory = null;
        private ElementType m_element_type;

        public ElementFilterMobListWindowBuilder(UIFactory factory, ElementType element_type)
        {
            m_factory = factory;
            m_element_type = element_type;
        }

        public void CreateWindow()
        {
            m_window = MobListWindow.Create();
        }

        public void SetLeftTitleText()
        {
            // The title format comes from a string table entry, and the element's display name is
            // inserted into it.
            string left_title = string.Format(
                StringTable.GetStringTable((StringTable.TableData)4113),
                CommonUtil.GetElementTypeName(m_element_type, false));
            m_window.SetLeftTitleText(left_title);
        }

        public void SetMobs()
        {
            var acquisition = m_factory.operations.filtering_element_mob_list_acquisition;
            // The filter is applied before acquisition.mobs is read, so the list passed to the
            // window holds only this builder's element type.
            acquisition.FilteringElement(m_element_type);
            m_window.SetMobs(acquisition.mobs);
        }

        public void SetBackButtonCommand()
        {
            m_window.SetBackButtonCommand
            (
                () =>
                {
                    if (m_window != null)
                    {
                        // The list window is deleted rather than hidden. Control then goes back
                        // through the factory to a new element select window.
                        m_window.Delete();
                    }
                    m_factory.CreateElementSelectWindow();
                }
            );
        }

        public MobListWindow GetWindow()
        {
            return m_window;
        }
    }
}
