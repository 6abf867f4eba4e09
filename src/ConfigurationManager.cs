namespace NurEmrMaintain
{
    /// <summary>
    /// Reads the appSettings of the program's config file (NurEmrMaintain.exe.config).
    /// </summary>
    public static class ConfigurationManager
    {
        public static string AppSetting(string key)
        {
            return System.Configuration.ConfigurationManager.AppSettings[key];
        }
    }
}
