/*
 * Builds the application's file system paths from three roots: a per-user folder under the roaming
 * application-data directory, the folder holding the entry assembly, and the user's Documents
 * folder. The static constructor resolves the first two once and creates the application-data
 * folder, so the first use of any member may create a directory on disk. The Documents root is
 * looked up on every call, and paths under it or the executable folder are only computed here, not
 * created. Template lookups come in pairs, one under the templates folder beside the executable
 * and one under the user's own templates folder, with the same language and type layout.
 */
namespace Valrozo.ReqMan.Infrastructure
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Threading;

    public class PathHelper
    {
        /// <summary>
        /// Names starting with the versioned folder are combined with the Documents root, the
        /// data-file names with the application-data root, and Data, Help and templates with the
        /// executable folder; Documents and Images are returned as bare folder names.
        /// </summary>
        private const string RelativeAppDataPath = @"ReqWorks\ReqWorks 4.0";
        private const string RelativeHelpPath = @"Help\manual.chm";
        private const string RelativeLicenseFilePath = @"ReqWorks.lic";
        private const string RelativeMainDockingLayoutOfLastSessionPath = @"MainDockingLayoutOfLastSession.dat";
        private const string RelativePathToApplicationTemplates = @"templates";
        private const string RelativePathToDataFolder = @"Data";
        private const string RelativePathToDocumentsFolder = @"Documents";
        private const string RelativePathToImagesFolder = @"Images";
        private const string RelativePathToRecentUsedFiles = @"RecentUsedFiles.dat";
        private const string RelativePathToSettings = @"Settings.xml";
        private const string RelativePathToUserTemplates = @"ReqWorks 4.0\Templates";
        private const string RelativeProjectImagesPath = @"ReqWorks 4.0\Projects\Images";
        private const string RelativeProjectsPath = @"ReqWorks 4.0\Projects";
        private const string RelativeReportOutputPath = @"ReqWorks 4.0\Reports";

        private static readonly string appDataPath;
        private static readonly string exePath;

        static PathHelper()
        {
            // SpecialFolder.ApplicationData is the per-user roaming profile folder.
            appDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), RelativeAppDataPath);
            // Uses the entry assembly, so this is the folder of the launched executable even when
            // this class lives in a library.
            exePath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            // CreateDirectory does nothing when the folder exists and also creates missing
            // parents, so paths from CreatePathRelativeToAppData point into an existing folder.
            Directory.CreateDirectory(ApplicationDataPath);
        }

        public static string DataFolderInApplicationFolder
        {
            get { return CreatePathRelativeToExecutable(RelativePathToDataFolder); }
        }

        public static string ExecutablePath
        {
            get { return exePath; }
        }

        public static string HelpPath
        {
            get { return CreatePathRelativeToExecutable(RelativeHelpPath); }
        }

        public static string LicenseFilePath
        {
            get { return CreatePathRelativeToAppData(RelativeLicenseFilePath); }
        }

        public static string MainDockingLayoutOfLastSessionPath
        {
            get { return CreatePathRelativeToAppData(RelativeMainDockingLayoutOfLastSessionPath); }
        }

        /// <summary>
        /// A bare folder name rather than a full path, unlike the path properties around it;
        /// ProjectImagesFolderName works the same way.
        /// </summary>
        public static string ProjectDocumentFolderName
        {
            get { return RelativePathToDocumentsFolder; }
        }

        public static string ProjectFolder
        {
            get { return CreatePathRelativeToMyDocuments(RelativeProjectsPath); }
        }

        public static string ProjectImagesFolder
        {
            get { return CreatePathRelativeToMyDocuments(RelativeProjectImagesPath); }
        }

        public static string ProjectImagesFolderName
        {
            get { return RelativePathToImagesFolder; }
        }

        public static string RecentUsedFilesPath
        {
            get { return CreatePathRelativeToAppData(RelativePathToRecentUsedFiles); }
        }

        public static string ReportFolder
        {
            get { return CreatePathRelativeToMyDocuments(RelativeReportOutputPath); }
        }

        public static string SettingsPath
        {
            get { return CreatePathRelativeToAppData(RelativePathToSettings); }
        }

        /// <summary>
        /// Reads the calling thread's UI culture on each call, e.g. "de" for German, so different
        /// threads can get different folders.
        /// </summary>
        public static string UiLanguageFolder
        {
            get { return CreatePathRelativeToExecutable(Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName); }
        }

        private static string ApplicationDataPath
        {
            get { return appDataPath; }
        }

        private static string ApplicationTemplatesFolder
        {
            get { return CreatePathRelativeToExecutable(RelativePathToApplicationTemplates); }
        }

        private static string CustomTemplatesFolder
        {
            get { return CreatePathRelativeToMyDocuments(RelativePathToUserTemplates); }
        }

        /// <summary>
        /// Path.Combine returns relativePath unchanged when it is already rooted, so an absolute
        /// argument bypasses the root here and in the two helpers below.
        /// </summary>
        public static string CreatePathRelativeToAppData(string relativePath)
        {
            return Path.Combine(ApplicationDataPath, relativePath);
        }

        public static string CreatePathRelativeToExecutable(string relativePath)
        {
            return Path.Combine(ExecutablePath, relativePath);
        }

        public static string CreatePathRelativeToMyDocuments(string relativePath)
        {
            // SpecialFolder.Personal is the user's Documents folder.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), relativePath);
        }

        /// <summary>
        /// Example: ("en", "report") gives &lt;exe&gt;\templates\en\report\default; the other Get
        /// methods add localization.xml, template.&lt;extension&gt; or resources below such a
        /// folder.
        /// </summary>
        public static string GetApplicationTemplateFolder(string language, string templateType)
        {
            return Path.Combine(ApplicationTemplatesFolder, string.Format(@"{0}\{1}\default", language, templateType));
        }

        public static string GetApplicationTemplateLocalizationPath(string language, string templateType)
        {
            return Path.Combine(ApplicationTemplatesFolder, string.Format(@"{0}\{1}\default\localization.xml", language, templateType));
        }

        /// <summary>
        /// This language-only overload points at the language's shared folder instead of a
        /// template-type folder.
        /// </summary>
        public static string GetApplicationTemplateLocalizationPath(string language)
        {
            return Path.Combine(ApplicationTemplatesFolder, string.Format(@"{0}\shared\localization.xml", language));
        }

        public static string GetApplicationTemplatePath(string language, string templateType, string templateExtension)
        {
            return Path.Combine(ApplicationTemplatesFolder, string.Format(@"{0}\{1}\default\template.{2}", language, templateType, templateExtension));
        }

        public static string GetApplicationTemplateResourceFolder(string language, string templateType)
        {
            return Path.Combine(ApplicationTemplatesFolder, string.Format(@"{0}\{1}\default\resources", language, templateType));
        }

        /// <summary>
        /// Same layout as the application templates, but rooted at the Templates folder under the
        /// versioned folder in Documents.
        /// </summary>
        public static string GetCustomTemplateFolder(string language, string templateType)
        {
            return Path.Combine(CustomTemplatesFolder, string.Format(@"{0}\{1}\default", language, templateType));
        }

        public static string GetCustomTemplateLocalizationPath(string language, string templateType)
        {
            return Path.Combine(CustomTemplatesFolder, string.Format(@"{0}\{1}\default\localization.xml", language, templateType));
        }

        public static string GetCustomTemplateLocalizationPath(string language)
        {
            return Path.Combine(CustomTemplatesFolder, string.Format(@"{0}\shared\localization.xml", language));
        }

        public static string GetCustomTemplatePath(string language, string templateType, string templateExtension)
        {
            return Path.Combine(CustomTemplatesFolder, string.Format(@"{0}\{1}\default\template.{2}", language, templateType, templateExtension));
        }

        public static string GetCustomTemplateResourceFolder(string language, string templateType)
        {
            return Path.Combine(CustomTemplatesFolder, string.Format(@"{0}\{1}\default\resources", language, templateType));
        }
    }
}
