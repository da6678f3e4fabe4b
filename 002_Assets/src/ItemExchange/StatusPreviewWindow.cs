/*
 * Builds and drives a status preview window with an OK button and a close button. The director
 * runs a builder's steps in a fixed order, creating the window first and returning it last. The
 * window loads its prefab, wires button commands through ActionCommandComponent and lists its
 * focusable objects in navigation order.
 */
namespace ItemExchange
{
    using System.Collections.Generic;
    using UnityEngine;

    public class StatusPreviewWindowDirector
    {
        public StatusPreviewWindow Create(IStatusPreviewWindowBuilder builder)
        {
            // Window creation comes first because the later builder steps configure the window it
            // creates.
            builder.CreateWindow();
            builder.SetOKButtonText();
            builder.SetCloseButtonText();
            builder.SetItem();
            builder.SetOKButtonCommand();
            builder.SetCloseButtonCommand();
            return builder.GetWindow();
        }
    }

    public class StatusPreviewWindow : CopperCoinGashaStatusWindow
    {
        [SerializeField]
        private UITextButton m_ok_button;

        public static StatusPreviewWindow Create()
        {
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ItemExchange/StatusPreviewWindow").GetComponent<StatusPreviewWindow>();
        }

        protected override void Awake()
        {
            base.Awake();
            // The OK button needs this component before SetOKButtonCommand runs, because that
            // method fetches it with GetComponent.
            this.m_ok_button.gameObject.AddComponent<ActionCommandComponent>();
            this.m_ok_button.label_text = StringTable.GetStringTable(StringTable.TableData.ITEM_EXCHANGE_STATUS_PREVIEW_BUTTON);
        }

        public override GameObject[] GetFocusObjects()
        {
            // Focus order is preview, status, the description panel's own objects, then OK and
            // close.
            List<GameObject> game_objects = new List<GameObject>(new GameObject[] { this.preview_button, this.status_button });
            game_objects.AddRange(this.item_desc_panel.GetFocusObjList().ToArray());
            game_objects.AddRange(new GameObject[] { this.m_ok_button.gameObject, this.close_button });
            return game_objects.ToArray();
        }       

        public void SetOKButtonText(string text)
        {
            this.m_ok_button.label_text = text;
        }

        public void SetCloseButtonText(string text)
        {
            this.close_button_label_text = text;
        }

        public void SetOKButtonCommand(System.Action command)
        {
            this.m_ok_button.GetComponent<ActionCommandComponent>().action = command;
        }

        public void SetCloseButtonCommand(System.Action command)
        {
            this.close_button.GetComponent<ActionCommandComponent>().action = command;
        }

        public void SetOKButtonEnabled(bool enabled)
        {
            this.m_ok_button.is_enabled = enabled;
        }

        public void Delete()
        {
            // Destroys the whole window object, not only this component.
            Destroy(this.gameObject);
        }
    }
}
