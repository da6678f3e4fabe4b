/*
 * A Unity component that keeps an Inspector-assigned Text label and exposes it read-only.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI.DungeonController
{
    public class CountPanel : MonoBehaviour
    {
        [SerializeField]
        private Text _countLabel;

        /// <summary>
        /// Getter only: callers can change the label's contents but not reassign the reference.
        /// </summary>
        public Text countLabel
        {
            get
            {
                return _countLabel;
            }
        }
    }
}
