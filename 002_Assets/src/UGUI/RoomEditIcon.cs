/*
 * A room-edit button built from a prefab by Create, which sets its kind, its label from
 * MenuIcon.GetIconName and a fixed housing sprite. A click passes the kind to
 * MenuIconExec.IconClickAction with false, unless the player is dead.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    /// <summary>
    /// 部屋編集モード専用ボタン
    /// </summary>
    public class RoomEditIcon : MonoBehaviour
    {
        [SerializeField]
        private AtlasImage _image;
        private AtlasImage image
        {
            get { return _image; }
        }

        [SerializeField]
        private Text _label;
        private Text label
        {
            get { return _label; }
        }

        [SerializeField]
        private Button _button;
        private Button button
        {
            get { return _button; }
        }

        public MenuIconDatas.IconKind type { get; private set; }

        public static RoomEditIcon Create(MenuIconDatas.IconKind type)
        {
            var icon = UIUtil.CreateUI<RoomEditIcon>("UGUI/MyRoom/RoomEditIcon", null);
            icon.type = type;
            icon.label.text = UIUtil.GetModifiedMessage(MenuIcon.GetIconName(type));
            // The sprite name is fixed, so every kind shows the same image.
            AtlasResources.inst.SetMainSpriteAtlas(icon.image, "gr_housing");
            return icon;
        }

        private void Awake()
        {
            button.onClick.AddListener(ClickAction);
        }

        private void ClickAction()
        {
            // A click while the player is dead is ignored.
            if (PlayerController.inst.IsDead) return;
            MenuIconExec.IconClickAction(type, false);
        }
    }
}
