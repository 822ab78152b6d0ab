namespace TelviVia.Properties
{
    /// <summary>
    /// The app's settings (Settings.settings), read from the application configuration, with
    /// these defaults where it has none.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ForceExceptionDisplay
        {
            get { return ((bool)(this["ForceExceptionDisplay"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LogDebugMessages
        {
            get { return ((bool)(this["LogDebugMessages"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ForceSync_LocalUpdateRemoteUpdate
        {
            get { return ((bool)(this["ForceSync_LocalUpdateRemoteUpdate"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SoldarixServerDB
        {
            get { return ((string)(this["SoldarixServerDB"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ProcessEventLogs
        {
            get { return ((bool)(this["ProcessEventLogs"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("12")]
        public double MaxWorkingHours
        {
            get { return ((double)(this["MaxWorkingHours"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("%LOCALAPPDATA%\\TelviVia\\EventLogs")]
        public string MA_EventLogPath
        {
            get { return ((string)(this["MA_EventLogPath"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("24")]
        public int ReaderSyncFreqHrs
        {
            get { return ((int)(this["ReaderSyncFreqHrs"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("40")]
        public int FP_CompositeQualityThreshold
        {
            get { return ((int)(this["FP_CompositeQualityThreshold"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public int FP_AverageCompositeQualityThreshold
        {
            get { return ((int)(this["FP_AverageCompositeQualityThreshold"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int FP_LiveQualityThreshold
        {
            get { return ((int)(this["FP_LiveQualityThreshold"])); }
        }
    }
}
