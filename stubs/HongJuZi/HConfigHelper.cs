// Stand-in for the maker's HongJuZi.FileSystem settings helper: the appSettings of the program's own .config file.
using System;
using System.Configuration;

namespace HongJuZi.FileSystem
{
    public static class HConfigHelper
    {
        // One Configuration object for the whole run: Mono's ConfigurationManager.AppSettings
        // goes stale after a save, this object does not.
        private static Configuration config;

        private static KeyValueConfigurationCollection Settings
        {
            get
            {
                if (config == null)
                {
                    ExeConfigurationFileMap map = new ExeConfigurationFileMap();
                    map.ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
                    config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
                }
                return config.AppSettings.Settings;
            }
        }

        public static string Read(string key)
        {
            KeyValueConfigurationElement item = Settings[key];
            return item == null ? "" : item.Value;
        }

        public static void update(string key, string value)
        {
            if (Settings[key] == null)
            {
                Settings.Add(key, value);
                return;
            }
            Settings[key].Value = value;
        }

        public static void Save()
        {
            config.Save(ConfigurationSaveMode.Modified);
        }
    }
}
