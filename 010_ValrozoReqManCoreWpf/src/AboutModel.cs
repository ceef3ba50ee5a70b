using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Valrozo.ReqMan.Core.Wpf.Source.Forms.About;
using Valrozo.ReqMan.Infrastructure;

namespace Valrozo.ReqMan.Core.Wpf
{
    /// <summary>
    /// Represents the about form.
    /// </summary>
    public class AboutModel
    {
        #region Constructors

        /// <summary>
        /// Initializes a instance of the <see cref="AboutModel"/> class.
        /// </summary>
        /// <param name="userSession">Represents the user session.</param>
        public AboutModel(IUserSession userSession)
        {
            if (userSession == null)
            {
                throw new ArgumentNullException("userSession", "userSession is null.");
            }

            Assembly assembly = Assembly.GetEntryAssembly();
            Version version = assembly.GetName().Version;

            // An evaluation session shows only the evaluation message. UserName and CompanyName
            // then stay null, and their text blocks render empty.
            if (userSession.UserInfo.IsEvaluating)
            {
                UsageMessage = AboutModelResource.Evaluation;
            }
            else
            {
                UsageMessage = AboutModelResource.Licensed;
                UserName = userSession.UserInfo.UserName;
                CompanyName = userSession.UserInfo.CompanyName;
            }

            // For an entry assembly named App with version 3.1.2045.0, this gives "App 3.1 (build
            // 3.1.2045.0)". The build part is always the full four-part version.
            Version = string.Format(
                "{0} {1}.{2} (build {3})",
                assembly.GetName().Name,
                version.Major,
                version.Minor,
                version.ToString());
            Copyright = ((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(
                assembly, typeof(AssemblyCopyrightAttribute))).Copyright;
            Credits = "The ReqWorks team: Alex Sample (developer), Robin Example (developer), Casey Placeholder (artwork), Jordan Demo (domain expert), Taylor Specimen (documentation).";
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Represents the name of the comapny that belongs to this installation.
        /// </summary>
        public string CompanyName { get; private set; }

        /// <summary>
        /// Represents the copyright of the application.
        /// </summary>
        public string Copyright { get; private set; }

        /// <summary>
        /// Represents the system developers.
        /// </summary>
        public string Credits { get; private set; }

        /// <summary>
        /// Represents the usage warning message.
        /// </summary>
        public string UsageMessage { get; private set; }

        /// <summary>
        /// Gets the name of the user that belongs to this installation.
        /// </summary>
        public string UserName { get; private set; }

        /// <summary>
        /// Represents the version of the application.
        /// </summary>
        public string Version { get; private set; }

        #endregion Properties
    }
}
