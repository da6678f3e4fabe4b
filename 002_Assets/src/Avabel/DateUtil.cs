/*
 * Turns Unix-epoch seconds into a formatted date string in the device's local time zone.
 */
using System;
using UnityEngine;

namespace Avabel
{
    public class DateUtil
    {
        private static readonly DateTime unixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        // UnixDateTimeフォーマットをDateTimeに変換し、出力形式に合わせたテキストを返す
        public static string DateTextFromSeconds(long seconds)
        {
            return DateTextFromSeconds(seconds, "yyyy/MM/dd");
        }
        public static string DateTextFromSeconds(long seconds, string format)
        {
            // Adds the seconds to a UTC epoch and then converts to local time. For example, 86400
            // gives 1970/01/02 in UTC, but the local date can differ.
            var time = unixEpoch.AddSeconds(seconds).ToLocalTime();
            return time.ToString(format);
        }
    }
}
