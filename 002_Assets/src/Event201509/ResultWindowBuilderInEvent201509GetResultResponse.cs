/*
 * Fills a ResultWindow from an event result response. The constructor keeps the response.
 * CreateWindow must run before any setter, because every setter writes into m_window, which stays
 * null until then. The player's own rank, name, level and kills come from myInfo. The ranking rows
 * come from InfoS, each mapped to a ResultBar.BarMetaData.
 */
using UnityEngine;


namespace Event201509
{
    /// <summary>
    /// 大会用:ResultWindow の内容を設定する
    /// </summary>
    public class ResultWindowBuilderInEvent201509GetResultResponse : ResultWindowBuilder
    {
        private ResultWindow m_window;
        
        private Event201509GetResultResponse m_response;
        
        public ResultWindowBuilderInEvent201509GetResultResponse(Event201509GetResultResponse response)
        {
            m_response = response;
        }
        
        /// <summary>
        /// Left empty, but the director still calls it as part of its fixed sequence.
        /// </summary>
        public void Init()
        {
        }
        
        public void CreateWindow()
        {
            m_window = ResultWindow.Create();
        }
        
        public void SetBattleResult()
        {
        }
        
        public void SetRank()
        {
            m_window.SetRank(m_response.myInfo.rank);
        }
        
        public void SetName()
        {
            m_window.SetName(m_response.myInfo.name);
        }
        
        public void SetLevel()
        {
            m_window.SetLevel(m_response.myInfo.level);
        }
        
        public void SetKill()
        {
            m_window.SetKill(m_response.myInfo.kill_cnt);
        }
        
        public void SetBattleResultTop10()
        {
            var meta_datas = new ResultBar.BarMetaData[m_response.InfoS.Length];
            
            // Runs backward, yet index i always maps to index i, so the rows keep InfoS order. For
            // example, three entries fill slots 2, 1, 0 with InfoS[2], InfoS[1], InfoS[0]. An
            // empty InfoS yields an empty array.
            for (int i = meta_datas.Length - 1; i >= 0; --i)
            {
                meta_datas[i] = new ResultBar.BarMetaData
                {
                    rank = m_response.InfoS[i].rank,
                    name = m_response.InfoS[i].name,
                    level = m_response.InfoS[i].level,
                    kill = m_response.InfoS[i].kill_cnt
                };
            }
            
            m_window.SetBattleResultTop10(meta_datas);
        }
        
        public void SetCloseButtonCommand()
        {
            // The lambda reads the m_window field when the button is pressed, not when it is
            // assigned.
            m_window.close_button_command = () =>
            {
                Object.Destroy(m_window.gameObject);
                // The main UI is shown again only after the window object has been destroyed.
                UIManager.MainUIVisible = true;
            };
        }
        
        public ResultWindow result_window
        {
            get
            {
                return m_window;
            }
        }
    }
}
