using System.Diagnostics.Contracts;
using System.IO;
using System.Reflection;
using Microsoft.Practices.Prism.Commands;
using Valrozo.ReqMan.Core.Wpf.Resources;
using Valrozo.ReqMan.Infrastructure;

namespace Valrozo.ReqMan.Core.Wpf
{
    /// <summary>
    /// Represents the view model to displaying the legal notices form.
    /// </summary>
    public class LegalNoticesViewModel
    {
        #region Constants

        /// <summary>
        /// The {0} placeholder takes the resource name. Embedded resource names follow the default
        /// namespace plus the folder path joined by dots, so moving the Content folder changes
        /// them.
        /// </summary>
        private const string ResourcePath = "Valrozo.ReqMan.Core.Wpf.Source.Forms.LegalNoticesView.Content.{0}";

        #endregion Constants

        #region Variables

        /// <summary>
        /// Represents the message box service.
        /// </summary>
        private readonly IMessageBoxService messageBoxService;

        #endregion Variables

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LegalNoticesViewModel"/> class.
        /// </summary>
        /// <param name="messageBoxService">Represents the message box service.</param>
        public LegalNoticesViewModel(IMessageBoxService messageBoxService)
        {
            Contract.Requires(messageBoxService != null, "messageBoxService is null.");
            
            // Store values
            this.messageBoxService = messageBoxService;

            // Read html from the embedded resources
            Eula = GetHtml(LegalNotices.EulaResourceName);
            // Both texts are read once at construction. Later changes to the resources are not
            // picked up by an existing instance.
            ThirdPartyLicenses = GetHtml(LegalNotices.ThirdPartyLicencesResourceName);

            // Create commands
            ShowAsPdfCommand = new DelegateCommand(OnShowAsPdfCommandExecute);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Represents the copyright, trademark and usage and warranties agreement.
        /// </summary>
        public static string EulaHeader
        {
            get
            {
                return LegalNotices.EulaHeader;
            }
        }

        /// <summary>
        /// Show the text as PDF format.
        /// </summary>
        public static string ShowAsPdfCaption
        {
            get
            {
                return LegalNotices.ShowAsPdfCaption;
            }
        }

        /// <summary>
        /// Represents the header for the third-party licenses.
        /// </summary>
        public static string ThirdPartyLicensesHeader
        {
            get
            {
                return LegalNotices.ThirdPartyLicensesHeader;
            }
        }

        /// <summary>
        /// Represents the copyrights, trademarks, usage and warranties agreement. 
        /// </summary>
        public string Eula { get; private set; }

        /// <summary>
        /// Represents the command to show the licenses as a pdf.
        /// </summary>
        public DelegateCommand ShowAsPdfCommand { get; private set; }

        /// <summary>
        /// Represents the licenses of the third-party componets that is part applications. 
        /// </summary>
        public string ThirdPartyLicenses { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Gets the full resource name from the given parameter.
        /// </summary>
        /// <param name="name">Represents a name of a resource.</param>
        /// <returns>Represents the full name of the resource.</returns>
        private static string GetFullResourceName(string name)
        {
            Contract.Requires(!string.IsNullOrEmpty(name), "name is null or empty.");

            return string.Format(ResourcePath, name);
        }

        /// <summary>
        /// Gets the html from the given parameter.
        /// </summary>
        /// <param name="resourceName">Represents a name of a resource.</param>
        /// <returns>Represents the html of the resource.</returns>
        private string GetHtml(string resourceName)
        {
            Contract.Requires(!string.IsNullOrEmpty(resourceName), "resourceName is null or empty.");
            
            string html;
            try
            {
                // GetManifestResourceStream returns null for an unknown name, and StreamReader
                // then throws ArgumentNullException. Any such failure falls through to the catch
                // below.
                html = new StreamReader(GetResource(GetFullResourceName(resourceName))).ReadToEnd();
            }
            catch
            {
                // Every failure produces a single paragraph of the cannot-open text, so the view
                // always receives HTML.
                html = string.Format("<p>{0}</p>", LegalNotices.CanNotOpenFile);
            }

            return html;
        }

        /// <summary>
        /// Return the specified resource stream from the given parameter.
        /// </summary>
        /// <param name="resourceName">Represents a name of a resource.</param>
        /// <returns>Represents the stream of the resource.</returns>
        private Stream GetResource(string resourceName)
        {
            Contract.Requires(!string.IsNullOrEmpty(resourceName), "resourceName is null or empty.");
            
            // The name must match exactly, including case, a resource embedded in the assembly
            // that defines this view model.
            return GetType().Assembly.GetManifestResourceStream(resourceName);
        }

        #endregion Methods

        #region Event handlers

        /// <summary>
        /// Handles the execution of the <see cref="ShowAsPdfCommand"/>.
        /// </summary>
        private void OnShowAsPdfCommandExecute()
        {
            // Get file path
            string key = PathHelper.UiLanguageFolder;
            // The PDF is looked up in the folder of the current UI language, so each language
            // needs its own copy.
            string filePath = Path.Combine(key, LegalNotices.EulaPdfFileName);

            // Display error if file was not found
            if (!File.Exists(filePath))
            {
                messageBoxService.ShowError(LegalNotices.CanNotOpenFile);
                return;
            }

            // Start process
            using (var process = new System.Diagnostics.Process())
            {
                // On .NET Framework, UseShellExecute defaults to true, so the file opens in
                // whatever application is associated with its extension.
                process.StartInfo.FileName = filePath;
                try
                {
                    // Disposing the Process object only releases the handle. The started viewer
                    // keeps running after this method returns.
                    process.Start();
                }
                catch
                {
                    // Start throws, for example, when no application is associated with the file
                    // type. The user gets the same message as for a missing file.
                    messageBoxService.ShowError(LegalNotices.CanNotOpenFile);
                }
            }
        }

        #endregion Event handlers
    }
}
