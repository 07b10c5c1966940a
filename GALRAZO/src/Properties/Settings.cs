using System.Configuration;

namespace GALRAZO.Properties
{
    /// <summary>
    /// User settings, stored by the default settings provider between runs.
    /// </summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized lets the one shared instance be used from several threads.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// A new settings version starts with this default, which makes Program.upgradeSettings
        /// copy the earlier values.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool UpgradeRequired
        {
            get { return (bool)this["UpgradeRequired"]; }
            set { this["UpgradeRequired"] = value; }
        }

        /// <summary>
        /// The default lies within the 1..65534 range accepted by the settings form.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("9000")]
        public int TCPPORT
        {
            get { return (int)this["TCPPORT"]; }
            set { this["TCPPORT"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string NVRIP
        {
            get { return (string)this["NVRIP"]; }
            set { this["NVRIP"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string NVRUSER
        {
            get { return (string)this["NVRUSER"]; }
            set { this["NVRUSER"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string NVRPASS
        {
            get { return (string)this["NVRPASS"]; }
            set { this["NVRPASS"] = value; }
        }
    }
}
