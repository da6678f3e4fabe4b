/*
 * Extends OkDialog with an item name, a count and an icon. Create instantiates the prefab on the
 * dialog layer, fills in the inherited title, message, callback, button label and background, then
 * selects the button. SetItem fills in the item fields and can be called once the instance exists.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace UGUI {
    public class OkDialogWithItem: OkDialog {

        [SerializeField]
        private Text _itemNameText = null;
        private Text itemNameText { get { return _itemNameText; } }

        [SerializeField]
        private Text _numText = null;
        private Text numText { get { return _numText; } }

        [SerializeField]
        private AtlasImage _iconImage = null;
        private AtlasImage iconImage { get { return _iconImage; } }

        public void SetItem( string sptiteName, string name, int num ) {
            // The name goes through GetModifiedMessage and is then fitted to the text area over
            // several lines if needed.
            UIUtil.SetTextWithMultiLineBestFit(
                itemNameText,
                UIUtil.GetModifiedMessage(name)
                );
            numText.text = string.Format(
                    StringTable.GetStringTable( StringTable.TableData.COM_TEXT_ITEM_NUMBER_X ),
                    num
                    );
            // With no sprite name the icon is hidden rather than left showing an old sprite.
            if (string.IsNullOrEmpty(sptiteName)) {
                iconImage.gameObject.SetActive(false);
            } else {
                iconImage.gameObject.SetActive(true);
                AtlasResources.inst.SetItemSpriteAtlas(iconImage, sptiteName); 
            }
        }

        /// <summary>
        /// アイテム付きのダイアログを生成します。
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="bgType">Bg type.</param>
        public static OkDialogWithItem Create(System.Action<bool> resultAction,
            string title,
            string message,
            BackgroundType bgType = BackgroundType.BlurButton)
        {
            // This overload uses the localized back text as the button label.
            return Create(
                resultAction,
                title,
                message,
                StringTable.GetStringTable(StringTable.TableData.COM_TEXT_BACK),
                bgType
                );
        }
        
        /// <summary>
        /// アイテム付きのダイアログを生成します。
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="buttonText">Button text.</param>
        /// <param name="bgType">Bg type.</param>
        public static OkDialogWithItem Create(System.Action<bool> resultAction,
            string title,
            string message,
            string buttonText,
            BackgroundType bgType = BackgroundType.BlurButton)
        {
            OkDialogWithItem instance = UIUtil.CreatePanelUI<OkDialogWithItem>("UGUI/Dialog/OkDialogWithItem", CanvasManager.Layer.Dialog);
            instance.titleText.text = UIUtil.GetModifiedMessage(title);
            instance.messageText.text = UIUtil.GetModifiedMessage(message);
            instance.resultAction = resultAction;
            instance.buttonText.text = buttonText;
            instance.SetBackgroundType(bgType);
            // Selecting the button puts input focus on it as soon as the dialog opens.
            instance.button.Select();

            return instance;
        }
    }
}
