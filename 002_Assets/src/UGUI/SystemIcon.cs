/*
 * Shows the device clock, battery level and an optional channel number. Update polls unscaled time
 * against two deadlines, so neither refresh slows down with Time.timeScale: the clock is redrawn
 * just after each minute turns over and the battery once every 60 seconds. Both are also refreshed
 * in Awake and when the application is paused.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class SystemIcon : MonoBehaviour
    {
        [SerializeField] private Image _batteryGauge;
        [SerializeField] private Text _batteryText;
        [SerializeField] private Text _channelText;
        [SerializeField] private Text _timeText;

        private const float batteryUpdateInterval = 60;
        private readonly Color batteryNormalColor = Color.white;
        private readonly Color batteryWarningColor = new Color(1f, 1f, 0f);
        private readonly Color batteryEmptyColor = new Color(1f, 0.6f, 0f);

        private Image batteryGauge
        {
            get { return _batteryGauge; }
        }

        private Text batteryText
        {
            get { return _batteryText; }
        }

        private Text channelText
        {
            get { return _channelText; }
        }

        private Text timeText
        {
            get { return _timeText; }
        }

        private float nextBatteyUpdateTime
        {
            get;
            set;
        }

        private float nextTimeUpdateTime
        {
            get;
            set;
        }

        private void Awake()
        {
            this.UpdateTimeState();
            this.UpdateBatteryState();
        }

        private void Update()
        {
            if (Time.unscaledTime > this.nextTimeUpdateTime)
            {
                this.UpdateTimeState();
            }

            if (Time.unscaledTime > this.nextBatteyUpdateTime)
            {
                this.UpdateBatteryState();
            }
        }

        private void OnApplicationPause( bool pauseStatus )
        {
            // Only the pause transition (pauseStatus true) refreshes; resuming returns here and
            // leaves the deadlines to Update.
            if (pauseStatus == false)
            {
                return;
            }

            this.UpdateTimeState();
            this.UpdateBatteryState();
        }

        private void UpdateTimeState()
        {
            var now = DateTime.Now;

            this.timeText.text = string.Format("{0:00}:{1:00}", now.Hour, now.Minute);
            // Waiting 61 minus the current second lands one second past the next minute: at
            // 12:34:31 the next redraw is 30 seconds later, near 12:35:01.
            this.nextTimeUpdateTime = Time.unscaledTime + ((60 + 1) - now.Second); // 切り上げて 0:31 なら、31/60 => 1分表示(59秒経ったら2分表示になると)
        }

        private void UpdateBatteryState()
        {
            var batteryState = SystemInfo.batteryStatus;
            var batteryLevel = SystemInfo.batteryLevel;

            batteryLevel = (batteryLevel < 0) ? 1.0f : batteryLevel; // エディタでは負の値が来るので、1 に丸め
            this.batteryGauge.fillAmount = batteryLevel;

            // Above 20% the gauge is white, above 10% yellow, otherwise orange; exactly 0.2
            // already counts as warning.
            if (batteryLevel > 0.2f)
            {
                this.batteryGauge.color = this.batteryNormalColor;
            }
            else if (batteryLevel > 0.1f)
            {
                this.batteryGauge.color = this.batteryWarningColor;
            }
            else
            {
                this.batteryGauge.color = this.batteryEmptyColor;
            }
            // The percentage is read back from the gauge, so 0.456 shows as 46%.
            this.batteryText.text = Mathf.RoundToInt(this.batteryGauge.fillAmount * 100) + "%";

            this.nextBatteyUpdateTime = Time.unscaledTime + batteryUpdateInterval;
        }

        public void OnUpdateChannelDisp(int? channelNo)
        {
            // A null channel hides the label; 3 shows as "ch3".
            this.channelText.gameObject.SetActive(channelNo.HasValue);
            if (channelNo.HasValue)
            {
                this.channelText.text = "ch" + channelNo.Value;
            }
        }
    }
}
