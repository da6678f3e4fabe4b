/*
 * Holds one settings page and creates its item components lazily, the first time the window shows
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Config.Window
{
    public class ConfigWindow_Page : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect _scrollRect;

        private ScrollRect scrollRect { get { return _scrollRect; } }

        private ConfigPage pageData { get; set; }
        private ConfigComponent[] components { get; set; }

        public bool initialized
        {
            // components stays null until ActivePage runs, so this marks whether the items exist.
            get { return components != null; }
        }

        public void SetInfo(ConfigPage pageInfo)
        {
            pageData = pageInfo;
        }

        /// <summary>
        /// 初回表示時に項目を生成する
        /// </summary>
        public void ActivePage()
        {
            // Runs once: later calls return early, as does a call made before SetInfo. One
            // component per element goes into the scroll content.
            if (initialized || pageData == null) return;

            components = new ConfigComponent[pageData.elements.Length];
            for (int i = 0; i < components.Length; i++)
            {
                components[i] = ConfigComponent.Create(scrollRect.content, pageData.elements[i]);
            }
        }
    }
}
