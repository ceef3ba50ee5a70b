namespace Valrozo.ReqMan.App.Wpf.Properties {
    
    
    /// <summary>
    ///   Класс ресурсов со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс был автоматически создан средством построения StronglyTypedResourceBuilder
    // класс с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Valrozo.ReqMan.App.Wpf.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string File {
            get {
                return ResourceManager.GetString("File", resourceCulture);
            }
        }

        public static string New {
            get {
                return ResourceManager.GetString("New", resourceCulture);
            }
        }

        public static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }

        public static string RecentUsedFiles {
            get {
                return ResourceManager.GetString("RecentUsedFiles", resourceCulture);
            }
        }

        public static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }

        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }

        public static string SaveAs {
            get {
                return ResourceManager.GetString("SaveAs", resourceCulture);
            }
        }

        public static string Export {
            get {
                return ResourceManager.GetString("Export", resourceCulture);
            }
        }

        public static string ExportToWord972003 {
            get {
                return ResourceManager.GetString("ExportToWord972003", resourceCulture);
            }
        }

        public static string ExportToWord2007 {
            get {
                return ResourceManager.GetString("ExportToWord2007", resourceCulture);
            }
        }

        public static string ExportToPdf {
            get {
                return ResourceManager.GetString("ExportToPdf", resourceCulture);
            }
        }

        public static string ExportToWebPage {
            get {
                return ResourceManager.GetString("ExportToWebPage", resourceCulture);
            }
        }

        public static string ExportToOther {
            get {
                return ResourceManager.GetString("ExportToOther", resourceCulture);
            }
        }

        public static string Print {
            get {
                return ResourceManager.GetString("Print", resourceCulture);
            }
        }

        public static string PrintPreview {
            get {
                return ResourceManager.GetString("PrintPreview", resourceCulture);
            }
        }

        public static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }

        public static string HelpMenu {
            get {
                return ResourceManager.GetString("HelpMenu", resourceCulture);
            }
        }

        public static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }

        public static string Options {
            get {
                return ResourceManager.GetString("Options", resourceCulture);
            }
        }

        public static string LegalNotices {
            get {
                return ResourceManager.GetString("LegalNotices", resourceCulture);
            }
        }

        public static string Register {
            get {
                return ResourceManager.GetString("Register", resourceCulture);
            }
        }

        public static string About {
            get {
                return ResourceManager.GetString("About", resourceCulture);
            }
        }

        public static string Level1 {
            get {
                return ResourceManager.GetString("Level1", resourceCulture);
            }
        }

        public static string Level2 {
            get {
                return ResourceManager.GetString("Level2", resourceCulture);
            }
        }

        public static string Level3 {
            get {
                return ResourceManager.GetString("Level3", resourceCulture);
            }
        }

        public static string Reset {
            get {
                return ResourceManager.GetString("Reset", resourceCulture);
            }
        }

        public static string SubSections {
            get {
                return ResourceManager.GetString("SubSections", resourceCulture);
            }
        }

        public static string SubSectionsAssessment {
            get {
                return ResourceManager.GetString("SubSectionsAssessment", resourceCulture);
            }
        }

        public static string ResetAllSectionToOpen {
            get {
                return ResourceManager.GetString("ResetAllSectionToOpen", resourceCulture);
            }
        }

        public static string ResetAllSectionToNa {
            get {
                return ResourceManager.GetString("ResetAllSectionToNa", resourceCulture);
            }
        }

        public static string ResetAllSectionToNo {
            get {
                return ResourceManager.GetString("ResetAllSectionToNo", resourceCulture);
            }
        }

        public static string SubSectionsLevels {
            get {
                return ResourceManager.GetString("SubSectionsLevels", resourceCulture);
            }
        }

        public static string NavigatePreviousSection {
            get {
                return ResourceManager.GetString("NavigatePreviousSection", resourceCulture);
            }
        }

        public static string NavigateNextSection {
            get {
                return ResourceManager.GetString("NavigateNextSection", resourceCulture);
            }
        }

        public static string NavigateHomeTopic {
            get {
                return ResourceManager.GetString("NavigateHomeTopic", resourceCulture);
            }
        }

        public static string NavigatePreviousTopic {
            get {
                return ResourceManager.GetString("NavigatePreviousTopic", resourceCulture);
            }
        }

        public static string NavigateNextTopic {
            get {
                return ResourceManager.GetString("NavigateNextTopic", resourceCulture);
            }
        }

        public static string ExpandTree {
            get {
                return ResourceManager.GetString("ExpandTree", resourceCulture);
            }
        }

        public static string CollapseTree {
            get {
                return ResourceManager.GetString("CollapseTree", resourceCulture);
            }
        }

        public static string SettingsFile {
            get {
                return ResourceManager.GetString("SettingsFile", resourceCulture);
            }
        }
    }
}
