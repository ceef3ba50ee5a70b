/*
 * Contract that returns application information for the running instance or for a project, and
 * sets the project's copy.
 */
namespace Valrozo.ReqMan.Model
{
    public interface IApplicationInformationRespository
    {
        ApplicationInformation GetInstanceApplicationInformation();
        ApplicationInformation GetProjectApplicationInformation();
        void SetProjectApplicationInformation();
    }
}
