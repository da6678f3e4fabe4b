/*
 * Drives a prefab icon made of three AtlasImage parts: the item sprite, a frame, and a background
 * that is shown only for astra items. Callers build it with Create and then fill it with
 * SetItemInfo, SetPetIcon or one of the fixed-sprite setters. Afterwards they tint it with
 * SetNormalColor or SetDarkColor. The astraColor field keeps the background tint chosen when the
 * info was set, so dimming and restoring can rebuild it instead of reading the already tinted
 * sprite. Both SetIcon overloads copy the item sprite's atlas to the frame, so the frame's sprite
 * names resolve in that atlas.
 */
using UnityEngine;

namespace UGUI
{
    /// <summary>
    /// アイテムアイコン
    /// </summary>
    public class ItemIcon : MonoBehaviour
    {
        // アイコン
        [SerializeField]
        private AtlasImage _itemSprite = null;
        public GameObject itemSpriteObj
        {
            get { return _itemSprite.gameObject; }
        }
        public AtlasImage itemSprite
        {
            set { this._itemSprite = value; }
            get { return this._itemSprite; }
        }

        // 枠
        [SerializeField]
        private AtlasImage _frameSprite = null;
        public AtlasImage frameSprite
        {
            set { this._frameSprite = value; }
            get { return this._frameSprite; }
        }

        [SerializeField]
        private AtlasImage astraBGSprite = null;
        /// <summary>
        /// The background tint for the current item, or white when it is not astra. SetNormalColor
        /// and SetDarkColor derive the background colour from this value, so calling SetDarkColor
        /// twice does not darken it further.
        /// </summary>
        private Color astraColor = Color.white;

        /// <summary>
        /// 生成する
        /// </summary>
        /// <returns></returns>
        public static ItemIcon Create(Transform parent)
        {
            var g = Resources.Load("UGUI/Common/ItemIcon") as GameObject;
            var obj = GameObject.Instantiate(g);
            // Passing false keeps the prefab's local position and scale under the new parent
            // instead of preserving its world placement.
            obj.transform.SetParent(parent, false);
            return obj.GetComponent<ItemIcon>();
        }

        /// <summary>
        /// アイテム情報を設定
        /// </summary>
        /// <param name="itemInfo"></param>
        public void SetItemInfo(ItemElement itemInfo)
        {
            // Re-enables all three images first, since NonItemState may have hidden them. The
            // non-astra branch below then hides the background again.
            NormalState();

            SetIcon(itemInfo.iconPath);

            // アストラアイコン
            if (itemInfo.isAstra)
            {
                AtlasResources.inst.SetItemSpriteAtlas(this.astraBGSprite, "iconbase_astra");
                this.astraBGSprite.enabled = true;
                // Called after enabling so the background is both visible and tinted; it also
                // records the tint in astraColor.
                this.SetAstraElementColor(itemInfo);
            }
            else
            {
                // Reset so that a reused icon's SetNormalColor does not bring back a previous
                // item's astra tint.
                astraColor = Color.white;
                this.astraBGSprite.enabled = false;
            }
            SetFrame(itemInfo.isAvatar);
        }

        /// <summary>
        /// ペットのアイテム情報を設定
        /// </summary>
        /// <param name="petInfo"></param>
        public void SetPetIcon(PetsElement petInfo)
        {
            NormalState();

            SetIcon(petInfo.icon_path);
            astraColor = Color.white;
            this.astraBGSprite.enabled = false;
            SetFrame(false);
        }

        /// <summary>
        /// アイコン設定
        /// </summary>
        /// <param name="iconPath"></param>
        public void SetIcon(string iconPath)
        { 
            AtlasResources.inst.SetItemSpriteAtlas(this._itemSprite, iconPath);
            // Frame sprites are looked up in the same atlas as the item icon, and SetFrame only
            // sets a sprite name, so the atlas must follow here.
            this._frameSprite.atlas = _itemSprite.atlas;
        }

        /// <summary>
        /// Bypasses AtlasResources and uses the given atlas and sprite name directly, still keeping
        /// the frame on the same atlas.
        /// </summary>
        public void SetIcon(UIAtlas atlas, string iconPath)
        {
            this._itemSprite.atlas = atlas;
            this._itemSprite.spriteName = iconPath;
            this._frameSprite.atlas = atlas;
        }

        public void SetNonAvatarIcon()
        {
            // Shows the sprite named "skill" with the "waku_blue" frame that SetFrame gives
            // avatars.
            SetIcon("skill");
            SetFrame(true);
        }

        /// <summary>
        /// 魔法石のアイコンを設定
        /// </summary>
        public void SetMagicStone()
        {
            SetIcon("magicstone");
            // Only the background is hidden here; the enabled state of the other images, the frame
            // sprite and astraColor stay as they were.
            this.astraBGSprite.enabled = false;
        }

        public void SetGachaTicket()
        {
            SetIcon("gacha_ticket");
            this.astraBGSprite.enabled = false;
        }


        /// <summary>
        /// 枠の設定
        /// </summary>
        private void SetFrame(bool isAvatar)
        {
            // Avatar items get "waku_blue" and all others get "waku". Both names resolve in
            // whichever atlas SetIcon last assigned to the frame.
            this._frameSprite.spriteName = isAvatar ? "waku_blue" : "waku";
        }
        /// <summary>
        /// アストラ属性を設定する
        /// </summary>
        /// <param name="itemInfo">itemInfo</param>
        private void SetAstraElementColor(ItemElement itemInfo)
        {
            this.astraBGSprite.color = CommonUtil.GetAstraElementColor(itemInfo);
            // Read back from the sprite so the stored tint matches exactly what the background
            // shows.
            astraColor = this.astraBGSprite.color;
        }

        /// <summary>
        /// アイコン表示
        /// </summary>
        /// <param name="isEnable"></param>
        public void SetIconEnable(bool isEnable)
        {
            // Toggles the whole GameObject. NonItemState differs: it keeps the object active and
            // disables each image.
            this.gameObject.SetActive(isEnable);
        }

        /// <summary>
        /// 非アイテム状態にする
        /// </summary>
        public void NonItemState()
        {
            // Puts a placeholder sprite and plain frame in place before hiding, so a later
            // NormalState without new info shows that placeholder rather than the previous item.
            this.SetNonItemIcon();
            this._itemSprite.enabled = false;
            this._frameSprite.enabled = false;
            this.astraBGSprite.enabled = false;
        }

        public void SetNonItemIcon()
        {
            SetIcon("skill");
            // フレームは縁無し
            this._frameSprite.spriteName = "waku";
        }

        /// <summary>
        /// 通常状態
        /// </summary>
        public void NormalState()
        {
            this._itemSprite.enabled = true;
            this._frameSprite.enabled = true;
            // Turns the background on as well; SetItemInfo and SetPetIcon turn it off again when
            // it is not wanted.
            this.astraBGSprite.enabled = true;
        }

        /// <summary>
        /// カラーセット
        /// </summary>
        /// <param name="setColor"></param>
        public void SetColor(ref Color setColor)
        {
            this.itemSprite.color = setColor;
            this.frameSprite.color = setColor;
            // Also re-enables the frame, undoing a NonItemState hide; the item sprite and
            // background keep their enabled state.
            this.frameSprite.enabled = true;
        }

        public void SetColor(Color setColor)
        {
            this.SetColor(ref setColor);
        }

        /// <summary>
        /// 普通の色に戻す
        /// </summary>
        public void SetNormalColor()
        {
            this.SetColor(Color.white);
            // White on item and frame restores their sprites' own colours, while the background
            // goes back to the tint stored when the info was set.
            this.astraBGSprite.color = this.astraColor;
        }

        /// <summary>
        /// 黒くする
        /// </summary>
        public void SetDarkColor()
        {
            this.SetColor(Color.gray);
            // Mixes the stored tint half and half with gray. For example, a white astraColor
            // (1,1,1,1) gives 0.5 of it plus 0.5 of gray (0.5,0.5,0.5,1), which is
            // (0.75,0.75,0.75,1).
            this.astraBGSprite.color = this.astraColor * 0.5f + Color.gray * 0.5f;
        }
    }
}
