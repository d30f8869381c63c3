/*
 * Keeps a settings section in the running executable's configuration file, stored under
 * SectionName. Load must run first: it creates and saves the section if it is absent, then copies
 * the stored values into this instance. Save copies them back and writes the file.
 */
using System;
using System.Configuration;

namespace AlbeNex.LR.Common
{
    public abstract class AppConfigPrefs : ConfigurationSection
    {
        #region Properties
        /// <summary>
        /// Defaults to the subclass's full type name, so each subclass gets its own section unless
        /// it overrides this.
        /// </summary>
        protected virtual string SectionName
        {
            get { return GetType().FullName; }
        }
        #endregion

        #region Public methods
        public void Load()
        {
            Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            AppConfigPrefs configSection = configuration.Sections[SectionName] as AppConfigPrefs;
            if (configSection == null)
            {
                // The subclass needs a public parameterless constructor; the new instance's
                // defaults are written out at once.
                configSection = Activator.CreateInstance(GetType()) as AppConfigPrefs;
                configuration.Sections.Add(SectionName, configSection);
                configSection.SectionInformation.ForceSave = true;
                configuration.Save(ConfigurationSaveMode.Full);
            }
            foreach (ConfigurationProperty prop in Properties)
            {
                this[prop.Name] = configSection[prop.Name];
            }
        }

        public void Save()
        {
            Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            AppConfigPrefs configSection = configuration.Sections[SectionName] as AppConfigPrefs;
            foreach (ConfigurationProperty prop in Properties)
            {
                configSection[prop.Name] = this[prop.Name];
            }
            configSection.SectionInformation.ForceSave = true;
            configuration.Save(ConfigurationSaveMode.Full);
        }
        #endregion
    }
}
