/*
 * A Unity UI row for one shop lineup entry, holding serialized references to an icon, a name text,
 * a count text and a button, plus the product's type, ID, gacha prize and item element. Awake
 * hides the icon, clears the prize, resets the colors and routes the button's clicks to OnTap,
 * which hands the bar itself to TapFunc. Assigning a non-null ItemElement shows the icon and fills
 * it from that element. The color methods switch both texts between the select, non-select and
 * unavailable shades from UIUtil.
 */
using PaidShop;
using UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace ShopLineup {

    public class ShopLineupItemBar : MonoBehaviour {
        /// <summary>
        /// The numeric values are fixed explicitly, so converting to and from int gives stable
        /// codes.
        /// </summary>
        public enum PRODUCT_TYPE {
            GACHA = 0,
            ITEM = 1,
            COURSE = 2,
            PET = 3,
            WEBVIEW = 4,
        }

        [SerializeField]
        private ItemIcon itemIcon;

        [SerializeField]
        private Text itemNameText;

        [SerializeField]
        private Text numberText;

        [SerializeField]
        private Button button;

        private PRODUCT_TYPE productType;

        private int productID;

        private GachaPrize prizeData;

        private ItemElement itemElement;

        public ItemIcon ItemIcon {
            get { return this.itemIcon; }
            set { itemIcon = value; }
        }

        public Text ItemNameText {
            get { return this.itemNameText; }
            set { itemNameText = value; }
        }

        public Text NumberText {
            get { return this.numberText; }
            set { numberText = value; }
        }

        public PRODUCT_TYPE ProductType {
            get { return this.productType; }
            set { productType = value; }
        }

        public int ProductID {
            get { return this.productID; }
            set { productID = value; }
        }

        public GachaPrize PrizeData {
            get { return this.prizeData; }
            set { prizeData = value; }
        }

        public ItemElement ItemElement {
            get { return this.itemElement; }
            set {
                itemElement = value;
                // The icon is shown only when both the element and the icon reference exist;
                // assigning null leaves the icon as it was.
                if ( itemElement != null && itemIcon ) {
                    this.itemIcon.gameObject.SetActive( true );
                    itemIcon.SetItemInfo( itemElement );
                }
            }
        }

        /// <summary>
        /// The getter is private, so outside code can set the callback but only this bar reads and
        /// invokes it.
        /// </summary>
        public System.Action< ShopLineupItemBar > TapFunc { private get; set; }

        void Awake() {
            if ( itemIcon ) {
                this.itemIcon.gameObject.SetActive( false );
            }

            this.prizeData = null;
            this.ResetSelectColor();

            // The listener is added once here, so each click calls OnTap once.
            this.button.onClick.AddListener( this.OnTap );
        }

        public void ChangeColor( bool isSelect ) {

            if ( isSelect ) {
                itemNameText.color = UGUI.UIUtil.DefaultSelectColor;
                numberText.color = UGUI.UIUtil.DefaultSelectColor;
            } else {
                itemNameText.color = UGUI.UIUtil.DefaultNonSelectColor;
                numberText.color = UGUI.UIUtil.DefaultNonSelectColor;
            }
        }

        /// <summary>
        /// Darkens the icon and greys both texts; ResetSelectColor restores the icon and the
        /// non-select text color.
        /// </summary>
        public void SetCloseItem() {
            itemIcon.SetDarkColor();
            itemNameText.color = UGUI.UIUtil.DefaultUnavailableColor;
            numberText.color = UGUI.UIUtil.DefaultUnavailableColor;
        }

        public void ResetSelectColor() {
            itemIcon.SetNormalColor();
            itemNameText.color = UGUI.UIUtil.DefaultNonSelectColor;
            numberText.color = UGUI.UIUtil.DefaultNonSelectColor;
        }

        private void OnTap() {

            // With no callback assigned, a tap does nothing.
            if ( TapFunc != null ) {
                TapFunc( this );
            }
        }
    }
}
