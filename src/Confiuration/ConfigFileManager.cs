using System.Configuration;
using System.Linq;
using Testing.Helpers.Assertion;

namespace Testing.Helpers.Confiuration
{
    /// <summary>
    /// Relatively simple class to get and set config settings.
    /// </summary>
    public class ConfigFileManager
    {
        /// <summary>
        /// A collection with current config settings.
        /// </summary>
        private readonly KeyValueConfigurationCollection _appSettings;

        /// <summary>
        /// The opened configuration.
        /// </summary>
        private readonly Configuration _appConfiguration;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigFileManager"/> class.
        /// </summary>
        /// <param name="configFilePath">A path to a config file.</param>
        /// <param name="userLevel">The configuration user level to open.</param>
        public ConfigFileManager(string configFilePath, ConfigurationUserLevel userLevel)
        {
            // Opens an arbitrary file as an exe configuration, so the path does not need to belong
            // to a running executable.
            var fileMap = new ExeConfigurationFileMap { ExeConfigFilename = configFilePath };
            _appConfiguration = ConfigurationManager.OpenMappedExeConfiguration(fileMap, userLevel);
            _appSettings = _appConfiguration.AppSettings.Settings;
        }

        /// <summary>
        /// Initializes a new instance of the ConfigFileManager class.
        /// </summary>
        /// <param name="exePath">A path to exe file.</param>
        public ConfigFileManager(string exePath)
        {
            // OpenExeConfiguration reads the file named exePath plus ".config".
            _appConfiguration = ConfigurationManager.OpenExeConfiguration(exePath);
            _appSettings = _appConfiguration.AppSettings.Settings;
        }

        /// <summary>
        /// Gets a value by a key.
        /// </summary>
        /// <param name="key">A setting key.</param>
        /// <returns>A setting value.</returns>
        public string GetAppSettingValue(string key)
        {
            const string message = "Failed to find setting key - {0} - in config file.";
            string failureMessage = string.Format(System.Globalization.CultureInfo.CurrentCulture, message, key);

            // Both lookups fail on a missing key, so a setter can never create a new setting.
            if (!_appSettings.AllKeys.Contains(key))
            {
                throw new TestExecutionException(failureMessage);
            }

            // The key comparison follows KeyValueConfigurationCollection, which matches keys
            // without regard to case.
            return _appSettings[key].Value;
        }

        /// <summary>
        /// Sets a value by a key.
        /// </summary>
        /// <param name="key">A setting key.</param>
        /// <param name="value">A setting value.</param>
        public void SetAppSettingValue(string key, string value)
        {
            const string message = "Failed to find setting key - {0} - in config file.";
            string failureMessage = string.Format(System.Globalization.CultureInfo.CurrentCulture, message, key);

            if (!_appSettings.AllKeys.Contains(key))
            {
                throw new TestExecutionException(failureMessage);
            }

            _appSettings[key].Value = value;
            // Every call writes to disk; Minimal mode saves only the properties that have changed.
            _appConfiguration.Save(ConfigurationSaveMode.Minimal);
        }
    }
}
