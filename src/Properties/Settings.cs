/*
 * Typed access to user-scoped application settings: a Shortcuts table, the registration name and
 * product key that LicenceChecker reads and writes, and a last-checked version string. Each
 * property reads or writes the base class indexer by its name. Changes are persisted only when
 * Save is called.
 */
namespace BelraFen.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Wrapped with Synchronized so that the single shared instance can be used from several
        /// threads.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }
        
        /// <summary>
        /// Unlike the three string settings, this one declares no default value.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Hashtable Shortcuts {
            get {
                return ((global::System.Collections.Hashtable)(this["Shortcuts"]));
            }
            set {
                this["Shortcuts"] = value;
            }
        }
        
        /// <summary>
        /// An empty default means an unregistered install reads "" rather than null, which the
        /// ToUpper and Trim calls in LicenceChecker depend on.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string RegName
        {
            get
            {
                return ((string)(this["RegName"]));
            }
            set
            {
                this["RegName"] = value;
            }
        }

        /// <summary>
        /// Stored exactly as given; LicenceChecker normalises case, spaces and dashes only when it
        /// reads the key.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProductKey
        {
            get
            {
                return ((string)(this["ProductKey"]));
            }
            set
            {
                this["ProductKey"] = value;
            }
        }

        /// <summary>
        /// Also defaults to the empty string.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastCheckedVersion
        {
            get
            {
                return ((string)(this["LastCheckedVersion"]));
            }
            set
            {
                this["LastCheckedVersion"] = value;
            }
        }
    }
}
