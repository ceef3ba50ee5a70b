/*
 * Plain data holder describing an application: its id, name, build version and project file
 * version number.
 */
namespace Valrozo.ReqMan.Model
{
    public class ApplicationInformation
    {
        public ApplicationInformation()
        {
        }

        /// <summary>
        /// Sets only the id and the project file version; ApplicationBuild and ApplicationName stay
        /// null.
        /// </summary>
        public ApplicationInformation(string applicationId, int projectFileVersionNumber)
        {
            this.ApplicationId = applicationId;
            this.ProjectFileVersionNumber = projectFileVersionNumber;
        }

        public BuildVersion ApplicationBuild { get; set; }
        public string ApplicationId { get; set; }
        public string ApplicationName { get; set; }
        public int ProjectFileVersionNumber { get; set; }
    }
}
