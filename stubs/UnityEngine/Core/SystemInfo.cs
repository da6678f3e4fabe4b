// Stand-in for Unity's SystemInfo (UnityEngine): what the player knows of the machine.
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public sealed class SystemInfo
    {
        public static string deviceModel { get { return "PC"; } }

        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

        // a desktop machine has no battery to report
        public static BatteryStatus batteryStatus { get { return BatteryStatus.Unknown; } }

        public static float batteryLevel { get { return -1f; } }
    }

    public enum BatteryStatus
    {
        Unknown = 0,
        Charging = 1,
        Discharging = 2,
        NotCharging = 3,
        Full = 4
    }
}
