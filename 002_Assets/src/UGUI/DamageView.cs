/*
 * Shows floating damage and heal numbers above field players. AddDamageDisp turns a hit packet
 * into a type, font, scale and critical sprite. It places a pooled or newly instantiated
 * DamageLabel at a world point above the target and appends it to dispLabelList. Each Update
 * projects every label to the screen, converts that point to canvas-local coordinates and applies
 * the scale and alpha curves over viewTime (0.8 s of unscaled time). Labels off screen are hidden.
 * Expired labels go back to a pool capped at 10, or are destroyed once the pool is full. Instance
 * creates the view through UIUtil on first access.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


namespace UGUI
{
    public class DamageView : MonoBehaviour
    {
        /// <summary>
        /// ダメージ種別
        /// </summary>
        public enum DamageType
        {
            /// <summary>
            /// 敵へのダメージ
            /// </summary>
            EnemyDamage,

            /// <summary>
            /// 自身へのダメージ
            /// </summary>
            OwnDamage,

            /// <summary>
            /// 回復（敵味方共通）
            /// </summary>
            Heal,
        }

        /// <summary>
        /// 自分のダメージとクリチカル表現の高さオフセット
        /// </summary>
        private const float showSelfDamageOffsetScale = 0.5f;

        /// <summary>
        /// 通常拡大率
        /// </summary>
        private const float showDefaultDamageScale = 2.7f;

        /// <summary>
        /// 有利属性拡大率
        /// </summary>
        private const float showEffectiveDamageScale = 3.24f;

        /// <summary>
        /// 不利属性拡大率
        /// </summary>
        private const float showIneffectiveDamageScale = 2.16f;

        /// <summary>
        /// 表示時間
        /// </summary>
        private const float viewTime = 0.8f;

        /// <summary>
        /// プールの最大サイズ
        /// </summary>
        private const int DamagePoolMax = 10;

        /// <summary>
        /// 表示用原型プレハブ
        /// </summary>
        [SerializeField]
        private DamageLabel _labelPrefab = null;

        /// <summary>
        /// ダメージ時背景画像
        /// </summary>
        [SerializeField]
        private Sprite _damageCriticalSprite = null;

        /// <summary>
        /// 回復時背景画像
        /// </summary>
        [SerializeField]
        private Sprite _healCreaticalSprite = null;

        /// <summary>
        /// 通常ダメージ用フォント
        /// </summary>
        [SerializeField]
        private Font _damageFont = null;

        /// <summary>
        /// 自分へのダメージ用フォント
        /// </summary>
        [SerializeField]
        private Font _ownDamageFont = null;

        /// <summary>
        /// 回復用フォント
        /// </summary>
        [SerializeField]
        private Font _healFont = null;

        /// <summary>
        /// スケーリングカーブ
        /// </summary>
        [SerializeField]
        private AnimationCurve _scaleCurve = null;

        /// <summary>
        /// アルファチャンネルのカーブ設計
        /// </summary>
        [SerializeField]
        private AnimationCurve _alphaCurve = null;

        /// <summary>
        /// 表示中インスタンス
        /// </summary>
        private List<DamageLabel> dispLabelList = new List<DamageLabel>();

        /// <summary>
        /// スクリーン座標計算用RectTransform
        /// </summary>
        private RectTransform rectTransform = null;

        /// <summary>
        /// プール用インスタンス
        /// </summary>
        private List<DamageLabel> poolLabelList = new List<DamageLabel>();

        private bool createdThisFrame = false;

        /// <summary>
        /// Screen size is cached once per Update, so the bounds check in RemoveCheckOrUpdate reads
        /// fields instead of querying Screen for each label.
        /// </summary>
        private float screenWidth = 0;

        private float screenHeight = 0;

        /// <summary>
        /// Scratch vectors are reused for every label and frame; tempRectTransPos receives the out
        /// value of ScreenPointToLocalPointInRectangle.
        /// </summary>
        private Vector3 tempScreenPos = new Vector3();

        private Vector2 tempRectTransPos = new Vector2();

        /// <summary>
        /// Both cameras are refreshed in Update before the label pass, and RemoveCheckOrUpdate
        /// relies on them being set.
        /// </summary>
        private Camera mainCamera = null;

        private Camera uiCamera = null;

        //------------------------------------------------------------
        // ParticalInspector

        private DamageLabel labelPrefab { get { return _labelPrefab; } }

        private Sprite damageCriticalSprite { get { return _damageCriticalSprite; } }

        private Sprite healCreaticalSprite { get { return _healCreaticalSprite; } }

        private Font damageFont { get { return _damageFont; } }

        private Font ownDamageFont { get { return _ownDamageFont; } }

        private Font healFont { get { return _healFont; } }

        private AnimationCurve scaleCurve { get { return _scaleCurve; } }

        private AnimationCurve alphaCurve { get { return _alphaCurve; } }

        public static DamageView Instance { get { return instance ?? (instance = Create()); } }

        //------------------------------------------------------------
        // Static Methods

        private static DamageView instance = null;

        private static DamageView Create()
        {
            // Builds the view from the given prefab path on the ConditionEffect canvas layer.
            return UIUtil.CreateUI<DamageView>("UGUI/DamageView/DamageView", CanvasManager.Layer.ConditionEffect);
        }

        //------------------------------------------------------------
        // Unity Methods

        private void Awake()
        {
            // Cached as the target rectangle for converting screen points to canvas-local
            // positions.
            rectTransform = this.RectTransform();
        }

        private void Update()
        {
            if (dispLabelList.Count <= 0)
            {
                return;
            }
            mainCamera = Camera.main;
            // Without a main camera nothing can be projected, so the method returns before the
            // pass and no label ages this frame.
            if (mainCamera == null)
            {
                return;
            }
            uiCamera = CanvasManager.instance.uiCamera;
            screenWidth = Screen.width;
            screenHeight = Screen.height;

            createdThisFrame = false;
            // RemoveAll calls RemoveCheckOrUpdate on each label and drops those that return true,
            // after DestroyLabel has already pooled or destroyed them.
            dispLabelList.RemoveAll(RemoveCheckOrUpdate);
        }

        /// <summary>
        /// 寿命が尽きている要素の削除。生存中の要素の更新
        /// </summary>
        /// <param name="disp"></param>
        /// <returns></returns>
        private bool RemoveCheckOrUpdate(DamageLabel disp)
        {
            if (disp.lifeTime > viewTime)
            {
                // 削除
                DestroyLabel(disp);
                return true;
            }
            // A negative lifeTime skips positioning but still advances below, so it acts as a
            // delay before the label first appears.
            if (disp.lifeTime >= 0f)
            {
                tempScreenPos = mainCamera.WorldToScreenPoint(disp.position);
                // A label is placed only when it is in front of the camera, inside the screen and
                // convertible into the canvas; otherwise it is deactivated but keeps ageing.
                if (tempScreenPos.z > 0
                    && 0 <= tempScreenPos.x && tempScreenPos.x <= screenWidth
                    && 0 <= tempScreenPos.y && tempScreenPos.y <= screenHeight
                    && RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, tempScreenPos, uiCamera, out tempRectTransPos))
                {
                    // Example: a lifeTime of 0.4 gives percent 0.5, so the scale is disp.scale ×
                    // scaleCurve(0.5); with the default 2.7 and a curve value of 1.0, that is 2.7.
                    float percent = disp.lifeTime / viewTime;
                    float scale = disp.scale * scaleCurve.Evaluate(percent);
                    disp.critical.rectTransform.localScale = new Vector3(scale, scale, 1f);
                    disp.critical.rectTransform.anchoredPosition = tempRectTransPos;
                    float alpha = alphaCurve.Evaluate(percent);
                    disp.canvasGroup.alpha = alpha;
                    // The label is activated only after its scale, position and alpha are set, so
                    // a reused label shows its new values.
                    if (!disp.gameObject.activeSelf)
                    {
                        disp.gameObject.SetActive(true);
                    }
                }
                else if (disp.gameObject.activeSelf)
                {
                    // 非表示
                    disp.gameObject.SetActive(false);
                }
            }
            // Unscaled time keeps the label timing independent of Time.timeScale; hidden labels
            // age as well.
            disp.lifeTime += Time.unscaledDeltaTime;
            return false;
        }

        //------------------------------------------------------------
        // Private Methods
        private void DestroyLabel(DamageLabel label)
        {
            // At most 10 labels stay pooled; any further expiring label is destroyed outright.
            if (poolLabelList.Count >= DamagePoolMax)
            {
                Destroy(label.gameObject);
            }
            else
            {
                // Dispose runs before the label is pooled, so CreateLabel can hand it out again.
                label.Dispose();
                poolLabelList.Add(label);
            }
        }

        /// <summary>
        /// 表示用インスタンス生成
        /// </summary>
        /// <returns></returns>
        private DamageLabel CreateLabel()
        {
            DamageLabel instance = null;
            if (poolLabelList.Count > 0)
            {
                // Takes the last pooled element, so removing it shifts no other items.
                instance = poolLabelList[poolLabelList.Count - 1];
                poolLabelList.RemoveAt(poolLabelList.Count - 1);
            }
            else
            {
                instance = Instantiate(labelPrefab, this.transform);
            }
            return instance;
        }

        /// <summary>
        /// 文字表現のスケーリング計算
        /// </summary>
        /// <param name="damageType"></param>
        /// <param name="attackElementNo">攻撃者属性</param>
        /// <param name="defenceElementNo">防御者属性</param>
        /// <param name="isSelf"></param>
        /// <returns></returns>
        private float GetShowDamageScale(DamageType damageType, byte attackElementNo, byte defenceElementNo, bool isSelf)
        {
            float result = showDefaultDamageScale;
            // 自分へのダメージ、回復では属性を見ない
            if (!isSelf && damageType != DamageType.Heal)
            {
                // The rate is compared with a small tolerance. For example, 1.2 gives 3.24, 0.8
                // gives 2.16, and 1.0 stays at 2.7.
                float rate = GlobalResources.instance.elementData.get_damage_rate(attackElementNo, defenceElementNo);
                if (rate > 1.001f)
                {
                    // 有利属性
                    result = showEffectiveDamageScale;
                }
                else if (rate < 0.999f)
                {
                    // 不利属性
                    result = showIneffectiveDamageScale;
                }
            }
            return result;
        }

        /// <summary>
        /// ダメージ種別取得
        /// </summary>
        /// <param name="damageValue"></param>
        /// <param name="isSelf"></param>
        /// <returns></returns>
        private DamageType GetDamageType(int damageValue, bool isSelf)
        {
            // Only negative values count as healing; zero is shown as damage.
            if (damageValue < 0)
            {
                return DamageType.Heal;
            }
            return isSelf ? DamageType.OwnDamage : DamageType.EnemyDamage;
        }

        /// <summary>
        /// ダメージ種別からフォントを取得
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private Font GetFont(DamageType type)
        {
            switch (type)
            {
                case DamageType.OwnDamage:
                    return ownDamageFont;

                case DamageType.Heal:
                    return healFont;

                case DamageType.EnemyDamage:
                default:
                    return damageFont;
            }
        }

        /// <summary>
        /// クリティカルマークスプライト取得
        /// </summary>
        /// <param name="isCritical"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private Sprite GetBackgroundSprite(bool isCritical, DamageType type)
        {
            // A non-critical hit returns null, and AddDamageDisp then disables the critical image.
            if (!isCritical)
            {
                return null;
            }
            if (type == DamageType.Heal)
            {
                return healCreaticalSprite;
            }
            return damageCriticalSprite;
        }

        //------------------------------------------------------------
        // Public Methods

        /// <summary>
        /// ダメージ表示を追加（流し込むだけ。表示はUpdateで自動処理）
        /// </summary>
        /// <param name="packet"></param>
        /// <param name="targetFieldPlayer"></param>
        /// <param name="isSelf"></param>
        public void AddDamageDisp(HitSkillResponsePacket packet, FieldPlayerController targetFieldPlayer, bool isSelf)
        {
            DamageType damageType = GetDamageType(packet.inDamage, isSelf);
            // Throttling applies only to enemy damage, and only once 10 or more labels are on
            // display.
            if (damageType == DamageType.EnemyDamage)
            {
                if (dispLabelList.Count >= DamagePoolMax)
                {
                    // The list is in creation order, so scanning back from the end meets the
                    // youngest labels first; the scan stops at the first label older than 0.08 s.
                    for (int i = dispLabelList.Count - 1; i >= 0; i--)
                    {
                        var d = dispLabelList[i];
                        if (d.lifeTime > 0.08f)
                        {
                            break;
                        }
                        // Another hit on the same seat within 0.08 s drops this packet without
                        // showing it.
                        if (packet.inHitSeatNumber == d.packet.inHitSeatNumber)
                        {
                            // 1フレームで1箇所に付き1つのスキルしか当たらなくするなら出さない。
                            return;
                        }
                    }
                }
            }
            // The most recent label younger than 0.17 s with the same owner and hit seats jumps to
            // 0.17 s of age, leaving about 0.63 s of its 0.8 s life.
            for (int i = dispLabelList.Count - 1; i >= 0; i--)
            {
                // 複数スキルが1体にヒットした場合、ダメージ表示を縮める
                var d = dispLabelList[i];
                if (d.lifeTime > 0.17f)
                {
                    break;
                }
                if (packet.res_owner_seat_no == d.packet.res_owner_seat_no
                    && packet.inHitSeatNumber == d.packet.inHitSeatNumber)
                {
                    d.lifeTime = 0.17f;		// 予定残り寿命が0.15sぐらいだとガクッとなる。1表示/フレームの限界は0.08sぐらい。5/32fps
                    break;
                }
            }
            // Healing arrives as a negative value, so -120 is shown as "120" in the heal font.
            int absDamageValue = Mathf.Abs(packet.inDamage);
            var sprite = GetBackgroundSprite(packet.criticaled, damageType);
            var dispLabel = CreateLabel();
            dispLabel.packet = packet;
            dispLabel.scale = GetShowDamageScale(damageType, packet.atkElementNo, packet.defElementNo, isSelf);
            dispLabel.label.font = GetFont(damageType);
            dispLabel.label.text = absDamageValue.ToString();
            dispLabel.critical.enabled = sprite != null;
            dispLabel.critical.sprite = sprite;
            var pos = targetFieldPlayer.transform.position;
            // Self damage sits at half the target's height. For example, with tall 2.0 it is
            // raised 1.0 for self and 2.0 otherwise.
            pos.y += targetFieldPlayer.fieldPlayer.tall * (isSelf ? showSelfDamageOffsetScale : 1.0f);
            dispLabel.position = pos;
            // Appending keeps the list in creation order, which the backward scans above rely on.
            dispLabelList.Add(dispLabel);
        }

        /// <summary>
        /// 表示中ダメージ全削除
        /// </summary>
        public void DestroyAll()
        {
            if (dispLabelList.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < dispLabelList.Count; i++)
            {
                // Each label is pooled up to the cap or destroyed, and only then is the list
                // cleared.
                DestroyLabel(dispLabelList[i]);
            }
            dispLabelList.Clear();
        }
    }
}
