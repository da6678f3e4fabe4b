/*
 * Each frame, finds the nearest furniture object within 5 units of the player and marks it by
 * setting its name_active flag and moving a hidden marker effect to it. Objects parented under a
 * "PedestalLocation"-tagged transform are skipped. When the player taps the marked piece, the
 * component hides the main UI, builds a UIClient through UIClientDirector and the injected
 * builder, and disables itself. The UIClient keeps a reference and re-enables the sensor when it
 * is destroyed, so the builder must be set through Create before any tap.
 */
using System;
using UnityEngine;
using GuildRoomEdit;

namespace FurnitureControl
{
    public class FurnitureSensor : MonoBehaviour
    {
        public static readonly string kGameObjectName = "FurnitureSensor";

        /// <summary>
        /// Furniture currently marked; its name_active stays true only while it is held here and is
        /// cleared when it is replaced, lost, or the component is disabled.
        /// </summary>
        private GuildRoomEdit.FurnitureObject m_active_furniture;
        /// <summary>
        /// Stays null until the StartEffect callback runs, which is why every use checks it first.
        /// </summary>
        private GameObject m_marker_effect;
        private SphereSensor m_sensor;
        private UIClientBuilder m_ui_client_builder;

        public static FurnitureSensor Create(UIClientBuilder builder)
        {
            GameObject gameobject = new GameObject(kGameObjectName);
            FurnitureSensor effect = gameobject.AddComponent<FurnitureSensor>();
            effect.ui_client_builder = builder;
            return effect;
        }

        public UIClientBuilder ui_client_builder { set { m_ui_client_builder = value; } }

        private void Start()
        {
            // Radius is fixed at 5; Update moves the centre to the player every frame.
            m_sensor = new SphereSensor(PlayerController.inst.transform.position, 5f);

            Action<EffectController> sub = delegate (EffectController result)
            {
                // The effect is copied and the managed original handed back to the manager, so
                // this component owns the copy; it stays hidden until furniture is sensed.
                m_marker_effect = Instantiate(result.gameObject);
                EffectManager.inst.RemoveEffect(result);
                m_marker_effect.SetActive(false);
            };

            EffectManager.StartEffect(sub, "MARKER_W");
        }

        private void Update()
        {
            if (!UIManager.MainUIVisible) { return; }

            m_sensor.position = PlayerController.inst.transform.position;

            GuildRoomEdit.FurnitureObject furniture_object = null;
            // The filter accepts objects carrying a FurnitureObject whose parent is missing or not
            // tagged "PedestalLocation", so items sitting in pedestal slots are never marked.
            GameObject sensed_object = m_sensor.GetObject(delegate (UnityEngine.GameObject hit_object)
            {
                GuildRoomEdit.FurnitureObject obj = hit_object.GetComponent<GuildRoomEdit.FurnitureObject>();
                if (obj == null) { return false; }

                Transform parent = obj.transform.parent;
                if (parent != null) { return parent.tag != "PedestalLocation"; }

                return true;
            });
            if (sensed_object != null) { furniture_object = sensed_object.GetComponent<GuildRoomEdit.FurnitureObject>(); }

            // When the mark moves straight from one piece to another, the old piece's flag must be
            // cleared here, because the code below only sets the new one.
            if (m_active_furniture != null && furniture_object != null && m_active_furniture.gameObject != furniture_object.gameObject)
            { m_active_furniture.name_active = false; }

            if (furniture_object != null)
            {
                m_active_furniture = furniture_object;
                m_active_furniture.name_active = true;

                if (m_marker_effect != null)
                {
                    m_marker_effect.SetActive(true);
                    m_marker_effect.transform.position = furniture_object.target_effect_position;
                }
            }
            else
            {
                if (m_active_furniture != null)
                {
                    m_active_furniture.name_active = false;
                    m_active_furniture = null;
                }

                if (m_marker_effect != null) { m_marker_effect.SetActive(false); }
            }

            if (m_active_furniture != null)
            {
                // A tap counts only if it lands on the marked piece's own game object.
                GameObject tap_object = TapManager.GetTapObject(32f, delegate (GameObject candidate) { return candidate == m_active_furniture.gameObject; });
                if (tap_object != null)
                {
                    // The main UI is hidden, which also stops this Update from sensing. Gameplay
                    // is flagged invalid and the player is set idling while editing.
                    UIManager.MainUIVisible = false;
                    SceneManager.invalidGamePlay = true;
                    PlayerController.inst.DoIdling();

                    UIClientDirector director = new UIClientDirector();
                    UIClient client = director.Create(m_ui_client_builder);
                    client.SetFurnitureObject(m_active_furniture);
                    // The client re-enables this sensor from its OnDestroy.
                    client.furniture_sensor = this;

                    // Disabling triggers OnDisable, which clears the mark and hides the marker.
                    enabled = false;
                }
            }
        }

        private void OnDisable()
        {
            if (m_active_furniture != null)
            {
                m_active_furniture.name_active = false;
                m_active_furniture = null;
            }

            if (m_marker_effect != null) { m_marker_effect.SetActive(false); }
        }

        private void OnDestroy()
        {
            // The marker copy belongs to this component, so it is destroyed along with it.
            if (m_marker_effect != null) { Destroy(m_marker_effect); }
        }
    }
}
