/*
 * Carries the operations and the completion callback to the exchange window builder, which
 * receives this whole factory, and has a director assemble the window.
 */
namespace ItemExchange
{
    using UnityEngine;

    public class UIFactory
    {
        private Operations m_operations;
        private System.Action m_finished;

        public UIFactory(System.Action finished)
        {
            this.m_finished = finished;
        }

        public Operations operations
        {
            get
            {
                return this.m_operations;
            }

            set
            {
                this.m_operations = value;
            }
        }

        public System.Action finished
        {
            get
            {
                return this.m_finished;
            }

            set
            {
                this.m_finished = value;
            }
        }        

        /// <summary>
        /// Assign operations before calling, as UIClient does; the finished callback from the
        /// constructor can still be swapped through its property first.
        /// </summary>
        public ItemExchangeWindow CreateItemExchangeWindow()
        {
            ItemExchangeWindowDirector editor = new ItemExchangeWindowDirector();
            return editor.Create(new ItemExchangeWindowBuilder(this));
        }
    }
}
