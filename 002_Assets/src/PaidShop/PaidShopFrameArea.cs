/*
 * Builds the paid shop's header bar. It shows a title, gem and ticket counts and a loading
 * indicator, plus one close/back button whose icon and interactivity come from ButtonType. Callers
 * react to the two buttons by subscribing to onClickClose and onClickAddGem. Each setter writes
 * straight to a serialized reference without a null check, so every reference it touches must be
 * assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UGUI;

namespace PaidShop
{
    public class PaidShopFrameArea : MonoBehaviour
    {
        [SerializeField]
        private Button _closeButton = null;
        [SerializeField]
        private Button _killButton = null;
        [SerializeField]
        private Button _addGemButton = null;
        [SerializeField]
        private Text _gemValueText = null;
        [SerializeField]
        private Text _ticketValueText = null;
        [SerializeField]
        private Text _titleText = null;
        [SerializeField]
        private Image _backImage = null;
        [SerializeField]
        private Image _closeImage = null;
        [SerializeField]
        private GameObject _gemRoot = null;
        [SerializeField]
        private GameObject _ticketRoot = null;
        [SerializeField]
        private GameObject _loadingImageRoot = null;

        public Button closeButton { get { return _closeButton; } }
        private Button killButton { get { return _killButton; } }
        private Button addGemButton { get { return _addGemButton; } }
        private Text gemValueText { get { return _gemValueText; } }
        private Text ticketValueText { get { return _ticketValueText; } }
        private Text titleText { get { return _titleText; } }
        private Image backImage { get { return _backImage; } }
        private Image closeImage { get { return _closeImage; } }
        private GameObject gemRoot { get { return _gemRoot; } }
        private GameObject ticketRoot { get { return _ticketRoot; } }
        private GameObject loadingImageRoot { get { return _loadingImageRoot; } }

        /// <summary>
        /// Returns the button's own onClick event, so listeners added here attach directly to the
        /// Unity button and stay there until removed.
        /// </summary>
        public Button.ButtonClickedEvent onClickAddGem { get { return addGemButton.onClick; } }
        public Button.ButtonClickedEvent onClickClose { get { return closeButton.onClick; } }


        /// <summary>
        /// Chooses which icon the single close button shows. Non hides both icons and also disables
        /// the button.
        /// </summary>
        public enum ButtonType
        {
            Non,
            Close,
            Back,
        }

        public void SetTitle(string title)
        {
            titleText.text = title;
        }

        /// <summary>
        /// Close and Back share the same closeButton and only swap the icon. For example, Back
        /// enables backImage, disables closeImage and leaves the button interactable.
        /// </summary>
        public void SetBackButton(ButtonType type)
        {
            closeImage.enabled = (type == ButtonType.Close);
            backImage.enabled = (type == ButtonType.Back);
            closeButton.interactable = (type != ButtonType.Non);
        }

        /// <summary>
        /// Uses plain int.ToString without digit grouping, so a gem count of 12000 is shown as
        /// "12000".
        /// </summary>
        public void SetGem(int gem, int ticket)
        {
            gemValueText.text = gem.ToString();
            ticketValueText.text = ticket.ToString();
        }

        public void SetGemEnable(bool gemEnable, bool ticketEnable)
        {
            gemRoot.gameObject.SetActive(gemEnable);
        }

        /// <summary>
        /// Shows or hides the loading overlay. Nothing else on the bar is disabled while it is
        /// visible.
        /// </summary>
        public void SetLoadingState(bool isLoading)
        {
            loadingImageRoot.SetActive(isLoading);
        }
    }
}
