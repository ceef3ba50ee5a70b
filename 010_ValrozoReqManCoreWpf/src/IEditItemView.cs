/*
 * Gives a view access to the view model that edits its item of type T.
 */
namespace Valrozo.ReqMan.Core.Wpf
{
    public interface IEditItemView<T>
    {
        IEditItemViewModel<T> ViewModel { get; }
    }
}
