/*
 * Drives the look of one skill button: icon, cooldown overlay and percentage, charge gauge, sealed
 * mark, count label, boost frame and effects. The set calls choose an atlas and sprite for a
 * skill, item or emotion, falling back to the "skill" sprite when no name is kept. The toggle
 * calls show overlays and dim the icon. Charge and cooldown share the dimmed color, so each toggle
 * checks the other overlay before restoring white. The tap effect and boost effect are created on
 * first need and reused afterwards.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI {
    /// <summary>
    /// スキル名やスキル画像を変更できるタッチボタンクラス
    /// バフブーストの対象になる
    /// </summary>
    public class SkillTouchButton : TouchButton {

        [SerializeField]
        private AtlasImage buttonImage;

        [SerializeField]
        private AtlasImage coolTimeImage;

        [SerializeField]
        private Image coolTimeMask;

        [SerializeField]
        private Image chargeImage;

        [SerializeField]
        private Image boostFrameImage;

        [SerializeField]
        private Image sealedSkillImage;

        [SerializeField]
        private Text coolTimeText;

        [SerializeField]
        private Text itemCountText;

        [SerializeField]
        private Transform effectParent;

        [SerializeField]
        private TapEffect tapEffect;

        /// <summary>
        /// Obtained on the first boost by CreateBoostEffect and afterwards only deactivated, so one
        /// instance serves later boosts.
        /// </summary>
        private GameObject boostEffect;

        private static readonly Color ITEM_COUNT_COLOR = new Color(0f, 0.8f, 1f, 1f);  // 水色
        private static readonly Color ITEM_COUNT_OUTLINE_COLOR = new Color(0f, 0f, 1f, 1f);  // 青色
        private static readonly Color CHARGE_COLOR = new Color(0.6f, 0.6f, 0.6f, 0.7f);  // チャージ時に表示するカラー
        private static readonly Color COOLING_BACK_COLOR = new Color(1f, 1f, 1f, 0.4f);  // 使用不可時に表示するカラー ※完全に透明だと影も消えるのでアルファ入れている

        /// <summary>
        /// スキル情報に応じてアイコンを変える
        /// </summary>
        public void SetSkill(SkillInstance skillInstance) {
            // スキル名に応じてアイコンを変える
            string spriteName = skillInstance.skillitem.icon_texture_name;
            // The atlas is looked up from the sprite name, whereas the SkillItemElement overload
            // always uses novice_atlas1.
            UIAtlas skillAtlas = AtlasResources.inst.GetSkillSpriteAtlas(spriteName);
            buttonImage.atlas = skillAtlas;
            buttonImage.spriteName = spriteName;
            buttonImage.color = Color.white;
            coolTimeImage.atlas = skillAtlas;
            coolTimeImage.spriteName = spriteName;

            // The name is read back from buttonImage; when it is null or empty, both the icon and
            // the cooldown image fall back to the "skill" sprite.
            if (string.IsNullOrEmpty(buttonImage.spriteName)) {
                buttonImage.spriteName = "skill";
                coolTimeImage.spriteName = "skill";
            }
        }

        public void SetSkill(SkillItemElement skillItemElement) {
            // スキル名に応じてアイコンを変える
            string spriteName = skillItemElement.icon_texture_name;
            UIAtlas skillAtlas = AtlasResources.inst.novice_atlas1;
            buttonImage.atlas = skillAtlas;
            buttonImage.spriteName = spriteName;
            buttonImage.color = Color.white;
            coolTimeImage.atlas = skillAtlas;
            coolTimeImage.spriteName = spriteName;

            if (string.IsNullOrEmpty(buttonImage.spriteName)) {
                buttonImage.spriteName = "skill";
                coolTimeImage.spriteName = "skill";
            }
        }

        /// <summary>
        /// スキルのチャージの表示非表示を切り替える
        /// </summary>
        /// <param name="isOn"></param>
        public void SetChargeEnable(bool isOn) {
            chargeImage.enabled = isOn;
            // The icon stays dimmed while either the charge or the cooldown overlay is on; e.g.
            // turning charge off while cooldown shows keeps COOLING_BACK_COLOR.
            buttonImage.color = isOn || coolTimeImage.enabled ? COOLING_BACK_COLOR : Color.white;
        }

        /// <summary>
        /// スキルのチャージゲージの更新
        /// </summary>
        public void SetChargeTime(int lv, float val01) {
            // val01 is the gauge fill, from 0 (empty) to 1 (full).
            chargeImage.fillAmount = val01;
        }

        public void SetSealed(bool isOn) {
            sealedSkillImage.enabled = isOn;
        }

        public void SetButtonIndex(string itemNum) {
            // A null or empty string hides the label. Otherwise the label shows in cyan with a
            // blue Outline, which GetOrAddComponent adds on the first call, and its scale is reset
            // to one. SetChangeSetIndex and SetItemCount behave the same.
            if (string.IsNullOrEmpty(itemNum)) {
                itemCountText.enabled = false;
            } else {
                itemCountText.enabled = true;
                itemCountText.text = itemNum;
                itemCountText.color = ITEM_COUNT_COLOR;
                itemCountText.GetOrAddComponent<Outline>().effectColor = ITEM_COUNT_OUTLINE_COLOR;
                itemCountText.rectTransform.localScale = Vector3.one;
            }
        }


        public void SetChangeSetIndex(string itemNum) {
            if (string.IsNullOrEmpty(itemNum)) {
                itemCountText.enabled = false;
            } else {
                itemCountText.enabled = true;
                itemCountText.text = itemNum;
                itemCountText.color = ITEM_COUNT_COLOR;
                itemCountText.GetOrAddComponent<Outline>().effectColor = ITEM_COUNT_OUTLINE_COLOR;
                itemCountText.rectTransform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// ボタンにアイテムをセットする
        /// </summary>
        public void SetItem(ItemInfo in_info) {
            // アイテム名に応じてアイコンを変える
            string spriteName = in_info.m_itemTexture;
            // Item sprites use an atlas chosen by the texture name, and the same "skill" fallback
            // follows.
            UIAtlas itemAtlas = AtlasResources.inst.GetItemSpriteAtlas(spriteName);
            buttonImage.atlas = itemAtlas;
            buttonImage.spriteName = spriteName;
            buttonImage.color = Color.white;
            coolTimeImage.atlas = itemAtlas;
            coolTimeImage.spriteName = spriteName;

            if (string.IsNullOrEmpty(buttonImage.spriteName)) {
                buttonImage.spriteName = "skill";
                coolTimeImage.spriteName = "skill";
            }
        }

        public void SetItemCount(string itemNum) {
            if (string.IsNullOrEmpty(itemNum)) {
                itemCountText.enabled = false;
            } else {
                itemCountText.enabled = true;
                itemCountText.text = itemNum;
                itemCountText.color = ITEM_COUNT_COLOR;
                itemCountText.GetOrAddComponent<Outline>().effectColor = ITEM_COUNT_OUTLINE_COLOR;
                itemCountText.rectTransform.localScale = Vector3.one;
            }
        }

        public void SetEmotion(EmotionElement emotionElement) {
            string imagename = emotionElement.iconPath;
            UIAtlas emotionAtlas = AtlasResources.inst.emotion_atlas1;
            buttonImage.atlas = emotionAtlas;
            buttonImage.spriteName = imagename;
            buttonImage.color = Color.white;
            // Cooldown, charge and cooldown text are hidden here; coolTimeImage keeps its earlier
            // sprite, and only the icon gets the fallback.
            coolTimeImage.enabled = false;
            chargeImage.enabled = false;
            coolTimeText.enabled = false;

            if (string.IsNullOrEmpty(buttonImage.spriteName)) {
                buttonImage.spriteName = "skill";
            }
        }
        /// <summary>
        /// 空いているボタンセットにする
        /// </summary>
        public void SetNone() {
            // coolTimeMask and sealedSkillImage are left as they were; only the listed overlays,
            // boost frame and icon are reset.
            coolTimeImage.enabled = false;
            chargeImage.enabled = false;
            coolTimeText.enabled = false;
            boostFrameImage.enabled = false;
            buttonImage.atlas = AtlasResources.inst.novice_atlas1;
            buttonImage.spriteName = "skill";
            buttonImage.color = Color.white;
        }

        /// <summary>
        /// スキルを使用可能にする
        /// エフェクトをかける
        /// </summary>
        public void SetUse(bool isUseable) {
            // UIEffect is on when the skill is not usable; SetCoolTimeEnable writes the same flag,
            // so whichever call runs last decides.
            buttonImage.GetComponent<UIEffect>().enabled = !isUseable;
        }

        /// <summary>
        /// クールタイムの表示非表示を切り替える
        /// </summary>
        public void SetCoolTimeEnable(bool isOn) {
            coolTimeMask.enabled = isOn;
            coolTimeImage.enabled = isOn;
            coolTimeText.enabled = isOn;
            // Mirrors SetChargeEnable: the icon turns white only when both cooldown and charge are
            // off.
            buttonImage.color = isOn || chargeImage.enabled ? COOLING_BACK_COLOR : Color.white;
            buttonImage.GetComponent<UIEffect>().enabled = isOn;
        }

        /// <summary>
        /// クールタイムのゲージを更新
        /// </summary>
        public void SetCoolTime(float val01) {
            coolTimeMask.fillAmount = val01;
            // The cast truncates toward zero, so 0.375 gives fill 0.375 and text "37%", and 0.999
            // shows "99%".
            int perecen = (int)(val01 * 100f);
            coolTimeText.text = perecen.ToString("D") + "%";
        }

        public void StartCoolTimeDoneEffect() {
            // The effect comes from the serialized field or, if that is empty, is created once
            // under this button from the UGUI/Common/TapEffect resource; later calls reuse it.
            if (!tapEffect) {
                tapEffect = UIUtil.CreateUI<TapEffect>("UGUI/Common/TapEffect", transform);
            }
            tapEffect.Emit();
        }

        /// <summary>
        /// スキルブーストの表示非表示を切り替える
        /// </summary>
        public void SetSkillBoostEnable(bool isBoost) {
            // The frame is shown before the effect is requested, so it appears even when no effect
            // object can be obtained.
            boostFrameImage.enabled = isBoost;
            if (isBoost) {
                CreateBoostEffect();
            } else {
                DeleteBoostEffect();
            }
        }

        /// <summary>
        /// スキルブーストのゲージを更新
        /// </summary>
        public void SetSkillBoost(float val01) {
            boostFrameImage.fillAmount = val01;
        }

        private void CreateBoostEffect() {
            // The effect is built only once; if EffectManager returns none, the method returns and
            // tries again on the next call.
            if (!boostEffect) {
                boostEffect = EffectManager.GetBurstLightObject(7, 100f);
                if (!boostEffect) {
                    return;
                }

                // With worldPositionStays false the effect keeps its local offset under
                // effectParent. It is then moved to the UGUI layer and given sorting order -1, and
                // its particles switch to Hierarchy scaling so they follow the UI's scale.
                boostEffect.transform.SetParent(effectParent, false);
                CommonApiBase.SetLayer(boostEffect.transform, AvabelLayerMask.inst.UGUI);
                GachaDirection.GachaDirection.SetSortingOrder(boostEffect, -1);
                Array.ForEach(boostEffect.GetComponentsInChildren<ParticleSystem>(), (ParticleSystem ps) => {
                    ParticleSystem.MainModule main = ps.main;
                    main.scalingMode = ParticleSystemScalingMode.Hierarchy;
                });
            }
            boostEffect.SetActive(true);
        }

        private void DeleteBoostEffect() {
            // The object is deactivated rather than destroyed, so CreateBoostEffect can reactivate
            // the same instance.
            if (boostEffect) {
                boostEffect.SetActive(false);
            }
        }
    }
}
