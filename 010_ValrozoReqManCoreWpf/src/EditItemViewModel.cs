/*
 * Base for view models that edit one item. SetItem keeps the item and copies its values into the
 * view model's own properties. CommitChanges copies them back onto that same object, and
 * subclasses supply both copy steps.
 */
namespace Valrozo.ReqMan.Core.Wpf
{
  using System.Diagnostics.Contracts;
  using Valrozo.ReqMan.Infrastructure.UI;

  public abstract class EditItemViewModel<T> : ViewModelBase, IEditItemViewModel<T>
{
    #region Fields

    protected T editedObject;
    #endregion

    #region Public Methods

    public void CommitChanges()
    {
      this.SetItemFromModel(this.editedObject);
    }

    public void SetItem(T item)
    {
      Contract.Requires(item != null);
      this.InitializeModel(item);
    }

    protected virtual void InitializeModel(T item)
    {
      this.editedObject = item;
      this.SetModelFromItem(this.editedObject);
      this.NotifyPropertyChanged();
    }

    protected abstract void SetItemFromModel(T item);

    protected abstract void SetModelFromItem(T item);

    #endregion
  }
}
