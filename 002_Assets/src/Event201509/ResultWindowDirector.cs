/*
 * Creates a result window by calling a builder's steps in a fixed order, then returns the
 * builder's window. Which data fills the window depends only on the builder passed in.
 */
using UnityEngine;


namespace Event201509
{
    /// <summary>
    /// 大会用:Result の生成を行う director クラス
    /// </summary>
    public class ResultWindowDirector
    {
        public ResultWindowDirector()
        {
        }
        
        /// <summary>
        /// Window を生成する
        /// </summary>
        public ResultWindow CreateWindow(ResultWindowBuilder builder)
        {
            builder.Init();
            // Must come before the setters below, since they write into the window it creates.
            builder.CreateWindow();
            builder.SetBattleResult();
            builder.SetRank();
            builder.SetName();
            builder.SetLevel();
            builder.SetKill();
            builder.SetBattleResultTop10();
            builder.SetCloseButtonCommand();
            
            return builder.result_window;
        }
    }
}
