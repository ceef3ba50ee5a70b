/*
 * Gives the program typed access to one application-scoped setting, the address of a web service,
 * through a single shared Default instance. When the configuration file does not set the value,
 * the address in the attribute is used.
 */
namespace TelServer.Properties
{


    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {

        /// <summary>
        /// Synchronized wraps the instance so that reads from several threads are serialized.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://telreject.example/WSTelReject/Service.asmx")]
        public string TelServer_Net_WSTelRejectRef_Service1
        {
            get
            {
                // This setting is application-scoped, so it has a getter only and no setter.
                return ((string)(this["TelServer_Net_WSTelRejectRef_Service1"]));
            }
        }
    }
}
