/*
 * Holds inspector-assigned Text references for a PvP count display and exposes them through
 * read-only properties, so callers can reach the components but cannot replace them. A subclass
 * adds red and blue name labels.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UGUI.DungeonController
{
    public class PvpCountPanel : MonoBehaviour
    {
        [SerializeField]
        private Text _countLabel;

        [SerializeField]
        private Text _redResultCountLabel;

        [SerializeField]
        private Text _blueResultCountLabel;

        public Text countLabel { get { return _countLabel; } }

        public Text redResultCountLabel { get { return _redResultCountLabel; } }

        public Text blueResultCountLabel { get { return _blueResultCountLabel; } }
    }

    /// <summary>
    /// Keeps the three base labels and adds two more; any field left unassigned in the inspector
    /// stays null.
    /// </summary>
    public class PvpCountPanel_Event201502 : PvpCountPanel
    {
        [SerializeField]
        private Text _redResultNameLabel;

        [SerializeField]
        private Text _blueResultNameLabel;

        public Text redResultNameLabel { get { return _redResultNameLabel; } }

        public Text blueResultNameLabel { get { return _blueResultNameLabel; } }
    }
}
