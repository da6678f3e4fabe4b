/*
 * Displays the player's HP and SP bars with their numbers, the level, an EXP gauge and an
 * inspection amount, and raises onStatusBarSelect with PROFILE when the profile button is pressed.
 * SetStatus writes the HP, SP and amount texts at once, but only stores the target level and EXP
 * ratio in reserveLevel and reserveExpRate. Update then eases the EXP gauge toward them each
 * frame, filling it to full first when the level rose. UpdateStatus applies the values at once for
 * new data or a level drop, and the public SetStatus always does.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UGUI
{
    public class StatusBar : MonoBehaviour
    {
        /// <summary>
        /// Carries the menu kind to open. Only PROFILE is sent here.
        /// </summary>
        public class StatusBarSelectEvent : UnityEvent<MainMenuExec.UIManagerKind> { }

        [SerializeField] private Image _hpImage;
        [SerializeField] private Image _spImage;
        [SerializeField] private Image _expImage;
        [SerializeField] private Text _hpText;
        [SerializeField] private Text _maxHpText;
        [SerializeField] private Text _spText;
        [SerializeField] private Text _maxSpText;
        [SerializeField] private Text _lvText;
        [SerializeField] private Text _inspectionTitleText;
        [SerializeField] private Text _inspectionIndexText;
        [SerializeField] private Button _profileButton;

        /// <summary>
        /// Multiplies deltaTime as the Lerp factor. At 60 fps each frame closes 3/60, or 5%, of the
        /// remaining gap.
        /// </summary>
        private const float ExpAnimationSpeed = 3f;

        private readonly string slash = "/";

        private StatusBarSelectEvent _onStatusBarSelect = new StatusBarSelectEvent();

        private Image hpImage
        {
            get { return _hpImage; }
        }

        private Image spImage
        {
            get { return _spImage; }
        }

        private Image expImage
        {
            get { return _expImage; }
        }

        private Text hpText
        {
            get { return _hpText; }
        }

        private Text maxHpText
        {
            get { return _maxHpText; }
        }

        private Text spText
        {
            get { return _spText; }
        }

        private Text maxSpText
        {
            get { return _maxSpText; }
        }

        private Text lvText
        {
            get { return _lvText; }
        }

        private Text inspectionTitleText
        {
            get { return _inspectionTitleText; }
        }

        private Text inspectionIndexText
        {
            get { return _inspectionIndexText; }
        }

        private Button profileButton
        {
            get { return _profileButton; }
        }

        /// <summary>
        /// reserveLevel is the level from the latest status, and currentLevel is the level lvText
        /// shows. The gauge animation runs while the first is higher than the second.
        /// </summary>
        private short reserveLevel
        {
            get;
            set;
        }

        private short currentLevel
        {
            get;
            set;
        }

        private float reserveExpRate
        {
            get;
            set;
        }

        /// <summary>
        /// Full bar width, used to scale both the HP bar and the SP bar.
        /// </summary>
        private float hpBarWidth
        {
            get;
            set;
        }

        public virtual StatusBarSelectEvent onStatusBarSelect
        {
            get { return this._onStatusBarSelect; }
        }

        private void Awake()
        {
            this.profileButton.onClick.AddListener(this.OnClickProfileButton);
            // Read once in Awake, so the width the HP image has at that moment counts as 100% for
            // every later resize.
            this.hpBarWidth = this.hpImage.rectTransform.sizeDelta.x;
            this.inspectionTitleText.text = StringTable.GetStringTable(StringTable.TableData.StatusBar_Inspection_Title);
        }

        private void Update()
        {
            this.UpdateExpAnimation();
        }

        /// <summary>
        /// Lerp with a factor of deltaTime * 3 only approaches its target, so both branches snap
        /// once they are close. On a level-up the gauge first rises to 0.99, then jumps to the new
        /// level in one step however many levels were gained, empties, and on later frames eases to
        /// reserveExpRate.
        /// </summary>
        private void UpdateExpAnimation()
        {
            if (reserveLevel > currentLevel)
            {
                if (expImage.fillAmount >= 0.99f)
                {
                    currentLevel = reserveLevel;
                    lvText.text = currentLevel.ToString();
                    expImage.fillAmount = 0;
                }
                else
                {
                    // レベルアップ時は先にゲージを満たしてから
                    expImage.fillAmount = Mathf.Lerp(expImage.fillAmount, 1f, Time.deltaTime * ExpAnimationSpeed);
                }

            }
            else if (reserveExpRate != expImage.fillAmount)
            {
                // For example, a fill of 0.50 with a target of 0.80 at deltaTime 1/60 moves by
                // 0.05 of the gap, to 0.515. Within 0.01 of the target it snaps exactly.
                if (Mathf.Abs(reserveExpRate - expImage.fillAmount) > 0.01f)
                {
                    expImage.fillAmount = Mathf.Lerp(expImage.fillAmount, reserveExpRate, Time.deltaTime * ExpAnimationSpeed);
                }
                else
                {
                    expImage.fillAmount = reserveExpRate;
                }
            }
        }

        /// <summary>
        /// Skips the animation: the level text and the gauge jump straight to the stored values.
        /// </summary>
        private void UpdateExpImmediate()
        {
            currentLevel = reserveLevel;
            lvText.text = reserveLevel.ToString();
            expImage.fillAmount = reserveExpRate;
        }

        public void UpdateStatus(PlayerStatus status, bool isNewSet)
        {
            // The animation only handles a rising level. A lower level would leave lvText showing
            // the old number, so it is applied at once, as are new sets.
            var needImmediateUpdate = (isNewSet || status.level < reserveLevel);
            this.SetStatus(status, needImmediateUpdate);
        }

        public void SetStatus(PlayerStatus status)
        {
            this.SetStatus(status, true);
        }

        private void SetStatus(PlayerStatus status, bool immediate)
        {
            // Clamp01 keeps the bar between zero and full width even if hp is above maxHp or
            // negative.
            hpImage.rectTransform.SetSizeDeltaX(this.hpBarWidth * Mathf.Clamp01(status.hp / (float)status.maxHp));
            hpText.text = status.hp.ToString();
            maxHpText.text = slash + status.maxHp.ToString();

            spImage.rectTransform.SetSizeDeltaX(this.hpBarWidth * Mathf.Clamp01(status.sp / (float)status.maxSp));
            spText.text = status.sp.ToString();
            maxSpText.text = slash + status.maxSp.ToString();

            reserveLevel = status.level;
            // For example, 250 of 1000 needed gives 0.25. The ratio is stored as the animation
            // target and is not clamped.
            reserveExpRate = status.experience / (float)status.needExperience;

            inspectionIndexText.text = CommonUtil.GetTextOfMoneyAmount(status.Inspection, false);

            // When not immediate, Update moves the gauge and the level text on later frames.
            if (immediate == true)
            {
                this.UpdateExpImmediate();
            }
        }

        private void OnClickProfileButton()
        {
            if (onStatusBarSelect != null)
            {
                onStatusBarSelect.Invoke(MainMenuExec.UIManagerKind.PROFILE);
            }
        }
    }
}
