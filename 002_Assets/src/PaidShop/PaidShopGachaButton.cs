/*
 * Drives one gacha spin button that is free, paid in gems or paid in tickets. SetGachaSet stores
 * the set and assigns the spin type, whose setter shows only the matching currency icon. It then
 * fills the label and price text and finishes with SetAvailable, which tints both icons and
 * toggles whether the button can be pressed. Free spins hide the price and are available only when
 * the set allows purchase. Paid spins are always marked available here.
 */
using UnityEngine;
using UnityEngine.UI;
using UGUI;

namespace PaidShop
{
    public class PaidShopGachaButton : ButtonControlBase<PaidShopGachaButton>
    {
        [SerializeField]
        private Text _spinText = null;
        [SerializeField]
        private GameObject _priceRoot = null;
        [SerializeField]
        private Text _priceText = null;
        [SerializeField]
        private Image _gemImage = null;
        [SerializeField]
        private Image _ticketImage = null;

        private SpinType _spinType;

        public Text spinText { get { return _spinText; } }
        private GameObject priceRoot { get { return _priceRoot; } }
        public Text priceText { get { return _priceText; } }
        public Image gemImage { get { return _gemImage; } }
        public Image ticketImage { get { return _ticketImage; } }

        public SpinType spinType
        {
            get
            {
                return _spinType;
            }
            private set
            {
                _spinType = value;
                // A Free type matches neither comparison, so both currency icons are hidden.
                gemImage.gameObject.SetActive(_spinType == SpinType.Gem);
                ticketImage.gameObject.SetActive(_spinType == SpinType.Ticket);
            }
        }
        
        public GachaSet gachaSet { get; private set; }

        public void SetAvailable(bool isAvailable)
        {
            Color availableColor = (isAvailable ? UGUI.UIUtil.DefaultAvailableColor : UGUI.UIUtil.DefaultUnavailableColor);
            gemImage.color = availableColor;
            ticketImage.color = availableColor;
            button.interactable = isAvailable;
        }

        public void SetGachaSet(SpinType type, GachaSet set)
        {
            gachaSet = set;
            // This must run before the branch below, because the branch reads spinType rather than
            // the parameter.
            spinType = type;
            // Only the Free branch can clear this, so paid spins always end up interactable.
            bool available = true;
            if (spinType == SpinType.Free)
            {
                spinText.text = set.is_purchase_available ? StringTable.GetStringTable(2660) : StringTable.GetStringTable(5939);
                priceText.text = string.Empty;
                priceRoot.SetActive(false);
                available = set.is_purchase_available;
            }
            else
            {
                // The string table entry is used as a format pattern, with the set's stack count
                // filled into its first placeholder.
                spinText.text = string.Format(StringTable.GetStringTable(5928), set.stack);
                // Any non-Gem type reaching this branch shows price_gacha_point; only Gem shows
                // price.
                priceText.text = (spinType == SpinType.Gem ? set.price.ToString() : set.price_gacha_point.ToString());
                priceRoot.SetActive(true);
            }
            SetAvailable(available);
        }
    }
}
