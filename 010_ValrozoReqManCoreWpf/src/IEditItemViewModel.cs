/*
 * A view model for one item of type T, received through SetItem, with CommitChanges as its commit
 * step.
 */
namespace Valrozo.ReqMan.Core.Wpf
{
    public interface IEditItemViewModel<T>
    {
        void CommitChanges();

        void SetItem(T item);
    }
}
