/*
 * Starts the monster book. It builds the operation set, gives it to a UIFactory created with the
 * dst callback, and resets the connection counter. The full monster list is loaded first. Only in
 * that load's completion callback are the field, race and element lists updated and the menu
 * window created.
 */
using System;
using UnityEngine;

namespace MobBook
{
    // モブ図鑑UIクライアント
    public class UIClient
    {
        public UIClient()
        {
        }
        
        // 図鑑開始
        public void Start( Action dst )
        {
            Operations operations = new Operations();
            operations.CreateOperations( new OperationFactory() );
            var factory = new UIFactory( dst );
            factory.operations = operations;

            ConnectCounter.GetInstance().ResetCount();

            // モンスターリスト取得開始
            // モンスターリスト取得完了まで、メニュー表示を待つ
            operations.mob_list_acquisition.UpdateStart( () =>
            {
                // 絞り込みリスト取得開始
                operations.field_list_acquisition.Update();
                operations.race_list_acquisition.Update();
                operations.element_list_acquisition.Update();
                
                // メニュー作成開始
                factory.CreateMenuWindow();
            } );
        }
    }
}
