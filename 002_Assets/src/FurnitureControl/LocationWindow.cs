/*
 * Runs a furniture-edit window where the user picks one of a piece of furniture's placement slots
 * and then places or rotates an accessory in it. Awake sets the labels, attaches button behaviour,
 * builds one LocationBarCommand shared with the bar list, and creates a preview camera under a
 * pivot object. The Set methods inject the factory and managers after that. They must follow
 * Awake, because they read the command and the components Awake creates. SetFurniture fills the
 * bar list from the furniture's slots, points the camera and a marker effect at the furniture, and
 * rebuilds cursor focus. OnDestroy releases the pivot and the marker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FurnitureControl
{
    public class LocationWindow : UiPanelControl
    {
        public static readonly string kResourcePath = "ui/FurnitureControl/LocationWindow";

        [SerializeField] private UILabel m_left_title_label;
        [SerializeField] private UILabel m_rest_amount_label;
        [SerializeField] private UILabel m_close_button_label;
        [SerializeField] private UILabel m_right_title_label;
        [SerializeField] private BarListManager m_bar_list;
        [SerializeField] private GameObject m_camera_prefab;
        [SerializeField] private Transform m_top_left;
        [SerializeField] private Transform m_bottom_right;
        [SerializeField] private UILabel m_placement_button_label;
        [SerializeField] private UILabel m_rotation_button_label;

        private Camera m_camera;
        private GameObject m_camera_pivot;
        /// <summary>
        /// Holds the placement and rotation buttons, the managers and the rest amount, so the bar
        /// list can act on them when a slot is chosen.
        /// </summary>
        private LocationBarCommand m_bar_command;
        /// <summary>
        /// Created once by the first SetFurniture call and reused after that; it is not
        /// auto-destroyed, so OnDestroy must remove it.
        /// </summary>
        private EffectController m_target_effect;

        private UIFocusableComponent m_focus;

        private ISelectAccessoryManager m_select_accessory_manager = null;

        protected override void Awake()
        {
            base.Awake();

            m_close_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, (int)Window.FurnitureEdit_Top);
            m_left_title_label.text = StringTable.GetStringTable(StringTable.TableData.Placement_Title);
            // Stays blank until SetFurniture supplies a count.
            m_rest_amount_label.text = string.Empty;
            m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.Button_Close);
            m_placement_button_label.text = StringTable.GetStringTable(StringTable.TableData.Placement_Placement);
            m_rotation_button_label.text = StringTable.GetStringTable(StringTable.TableData.Placement_Rotation);

            m_placement_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(gameObject, (int)Window.FurnitureEdit_FurnitureChoiceWindow);
            // Its action is empty until SetRotateAccessoryManager assigns RotateAccessory.
            m_rotation_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>();

            m_bar_command = new LocationBarCommand();
            m_bar_command.placement_buttom = m_placement_button_label.transform.parent.GetComponent<UIButton>();
            m_bar_command.placement_buttom_label = m_placement_button_label;
            m_bar_command.rotation_buttom = m_rotation_button_label.transform.parent.GetComponent<UIButton>();
            m_bar_command.rotation_buttom_label = m_rotation_button_label;

            m_bar_list.bar_command = m_bar_command;

            // The camera is parented to a pivot, so SetFurniture can move and turn the pivot to
            // the furniture while the camera keeps its local offset.
            m_camera = Instantiate(m_camera_prefab).GetComponent<Camera>();
            m_camera_pivot = new GameObject("PreviewCameraPivot");
            m_camera.transform.parent = m_camera_pivot.transform;

            // If the prefab has no UIViewport, the screen rectangle between the two corner
            // transforms is never applied.
            UIViewport viewport = m_camera.GetComponent<UIViewport>();
            if (viewport != null)
            {
                viewport.topLeft = m_top_left;
                viewport.bottomRight = m_bottom_right;

                // If no UI camera exists at this path, sourceCamera is left unset.
                GameObject ui_camera = GameObject.Find(GameConstants.UI_ROOT_PATH + "/Camera");
                if (ui_camera) { viewport.sourceCamera = ui_camera.GetComponent<Camera>(); }
            }
        }

        public void SetWindowFactory(IWindowFactory factory)
        {
            // Both lookups need the ChangeWindowComponents added in Awake.
            m_close_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
            m_placement_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
        }

        public void SetSelectAccessoryManager(ISelectAccessoryManager select_accessory_manager)
        {
            m_select_accessory_manager = select_accessory_manager;

            m_bar_command.select_accessory_manager = select_accessory_manager;
            // Clears any earlier selection, so the window opens with no slot chosen.
            select_accessory_manager.transform = null;
            select_accessory_manager.accessory = null;
        }

        public void SetRotateAccessoryManager(IRotateAccessoryManager rotate_accessory_manager)
        {
            m_bar_command.rotate_accessory_manager = rotate_accessory_manager;

            m_rotation_button_label.transform.parent.gameObject.GetComponent<ActionCommandComponent>().action = rotate_accessory_manager.RotateAccessory;
            rotate_accessory_manager.accessory = null;
        }

        public void SetFurniture(GuildRoomEdit.FurnitureObject furniture_object, int rest_amount)
        {
            // The command keeps its own copy of the count, not only the label.
            m_bar_command.rest_amount = rest_amount;
            m_rest_amount_label.text = String.Format(StringTable.GetStringTable(StringTable.TableData.Placement_RestAmount), rest_amount);

            FurnitureElement element = furniture_object.furniture_element;
            if (element != null) { m_right_title_label.text = element.name; }

            Transform[] locations = furniture_object.locations;
            // One bar entry per location transform, so the list length always equals the slot
            // count.
            LocationBar.BarMetaData[] meta_data = new LocationBar.BarMetaData[locations.Length];

            // Each slot first gets an empty accessory (furniture id 0, uid 0). Its placement_no is
            // one-based, so location index 2 gets placement_no 3.
            for (int i = meta_data.Length - 1; i >= 0; i--)
            {
                meta_data[i] = new LocationBar.BarMetaData();
                meta_data[i].accessory = new GuildRoom.Accessory() { furniture = new GuildRoom.Furniture() { id = 0, uid = 0 }, placement_no = i + 1, angle = 0 };
                meta_data[i].transform = locations[i];
            }

            if (furniture_object.furniture.accessorys != null)
            {
                foreach (GuildRoom.Accessory accessory in furniture_object.furniture.accessorys)
                {
                    // Saved accessories replace the defaults by one-based slot number. With 4
                    // locations, placement_no 4 fills meta_data[3], while placement_no 5 gives
                    // index 4 and is skipped.
                    int index = accessory.placement_no - 1;
                    if (index >= meta_data.Length) { continue; }

                    meta_data[index].accessory = accessory;
                }
            }

            m_bar_list.meta_datas = meta_data;

            PreviewSettingElement preview_element = (element != null) ? element.preview_element : null;
            if (preview_element != null) { preview_element.PreviewSetting(m_camera); }

            // Scales the camera's current offset from the pivot. For example, (0, 2, -4) becomes
            // (0, 3, -6). It multiplies whatever value is present, whether PreviewSetting set it
            // or an earlier call left it.
            m_camera.transform.localPosition *= 1.5f;
            m_camera_pivot.transform.position = furniture_object.transform.position;
            m_camera_pivot.transform.eulerAngles = furniture_object.transform.eulerAngles;

            // The marker is created asynchronously. The callback stores it and places it, and
            // later calls only move it to the new furniture's target position.
            if (!m_target_effect)
            {
                Action<EffectController> sub = delegate (EffectController effect)
                {
                    m_target_effect = effect;
                    m_target_effect.autoDestroy = false;
                    m_target_effect.transform.position = furniture_object.target_effect_position;
                };

                EffectManager.StartEffect(sub, "MARKER_W", -1.0f);
            }
            else
            {
                m_target_effect.transform.position = furniture_object.target_effect_position;
            }

            // The bar entries have changed, so the focus set must be rebuilt.
            UpdateFocus();
        }

        private void Start()
        {
            m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_placement_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_rotation_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

            // Start runs after Awake. If the command has no selection, both action buttons are
            // greyed and disabled until a slot is selected.
            if (!m_bar_command.is_selected)
            {
                m_placement_button_label.color = Color.gray;
                m_placement_button_label.transform.parent.GetComponent<UIButton>().isEnabled = false;

                m_rotation_button_label.color = Color.gray;
                m_rotation_button_label.transform.parent.GetComponent<UIButton>().isEnabled = false;
            }

            UpdateFocus();
        }

        /// <summary>
        /// A click does something only if the clicked object carries a ButtonCommandComponent;
        /// other objects are ignored.
        /// </summary>
        public override void OnChildClick(GameObject component)
        {
            ButtonCommandComponent command_component = component.GetComponent<ButtonCommandComponent>();
            if (command_component != null) { command_component.Execute(); }
        }

        /// <summary>
        /// The back key does the same thing as clicking Close.
        /// </summary>
        public override void OnBackKey()
        {
            OnChildClick(m_close_button_label.transform.parent.gameObject);
        }

        /// <summary>
        /// Cursor order is the bar entries first, then Close. The old focus object is destroyed
        /// before a new one is made, so only one exists at a time.
        /// </summary>
        private void UpdateFocus()
        {
            List<GameObject> focus_objects = new List<GameObject>();
            focus_objects.AddRange(m_bar_list.GetFocusObjects());
            focus_objects.Add(m_close_button_label.transform.parent.gameObject);

            if (m_focus != null)
            {
                Destroy(m_focus.gameObject);
            }

            m_focus = UIFocusableComponent.CreateAndSetFocus(focus_objects.ToArray(), UIFocusableComponent.OperationMode.Cursor, gameObject);
        }

        private void OnDestroy()
        {
            // Destroying the pivot also destroys the camera parented under it.
            Destroy(m_camera_pivot);
            if (m_target_effect != null) { EffectManager.inst.RemoveEffect(m_target_effect); }
        }
    }
}
