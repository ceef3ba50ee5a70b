/*
 * States of an attached image relative to the saved project file.
 */
namespace Valrozo.ReqMan.Model
{
    public enum AttachedImageStatusEnum
    {
        NotAssigned = 0,
        FileNameAssigned = 1,
        SavedInProjectFile = 2,
        SetToBeRemovedFromProjectFileWhenSaving = 3
    }
}
