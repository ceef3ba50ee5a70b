/*
 * Contract for getting the assessment context and for creating or deleting attached file entries.
 */
namespace Valrozo.ReqMan.Model
{
    public interface IAssessmentContextRepository
    {
        AttachedFileInfo CreateNewAttachedFileInfo(string fileName);
        void DeleteAttachedFileInfo(string id);
        AsessementContext GetAssessmentContext();
    }
}
