using UnityEngine;

namespace UGUI {
    /// <summary>
    /// メイン画面UI（UIManager が持つ）
    /// </summary>
    public interface IMainUI {
        bool active { get; set; }
        bool pvpPanelActive { get; set; }
        bool menuActive { get; set; }
        bool mainMenuActive { get; set; }
        bool skillActive { get; set; }
        bool stickActive { get; set; }
        bool touchScreenActive { get; set; }
        bool controlPadEnable { get; set; }
        bool chatActive { get; set; }
        bool portraitEnable { get; set; }
        bool exitButtonExist { get; }

        void CreateExitButton(string label, UnityEngine.Events.UnityAction clickAction);
        void DestroyExitButton();
        void RegistEventIcon(EventIconGridType grid, GameObject icon);
        void DestroyEventIcon();
        void RegistPvpPanel(GameObject panel);
        void DestroyPvpPanel();
        void StartButterySafe();
        void EndButterySafe();
        void CheckMenuButtonEnable();
        void RegistEvent();
        void UpdateSetting(Config.MainUIConfig setting);
        void UpdateMap(GameObject mapObject);
        void UpdateChannel(int? channel);
        void UpdateField(global::FieldElement element);
        void SetMainMenuGuideFocus(object parameter);
        void SetMainMenuGuideFocus(object parameter, System.Action callBack);
        void SetShortcutMenuGuideFocus(object parameter);
        void SetShortcutMenuGuideFocus(object parameter, System.Action callBack);
        void DestroyGuideFocus();
        void SetMainMenuVisible(byte mask);
        void SetSubMenuVisible(int pageIndex, int mask);
        void SetShopMenuVisible(int mask);
        GameObject GetFirstFocusObject();
        UnityEngine.Vector2? GetMenuIconScreenPosition(global::MenuIconDatas.IconKind type);
    }
}
