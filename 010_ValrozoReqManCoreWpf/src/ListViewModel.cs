/*
 * Base view model for a grid of items of one type, with create, edit and delete commands. The
 * constructor builds the commands, loads data for the session's current project, and reloads
 * whenever a CurrentProjectChangedEvent arrives. InitModel rebuilds the edit-view factory from the
 * project and calls the subclass's SetData, which feeds SetGridItems. The grid's current item
 * decides whether Delete and Edit are enabled. Create and edit open a modal window around an edit
 * view from the project's service locator, and OK commits the edited values to the item; a new
 * item is also added to the collection.
 */
namespace Valrozo.ReqMan.Core.Wpf
{
  using System;
  using System.Collections;
  using System.Diagnostics.Contracts;
  using System.Windows;
  using System.Windows.Data;
  using Valrozo.ReqMan.Infrastructure;
  using Valrozo.ReqMan.Infrastructure.UI;
  using Valrozo.ReqMan.Model;
  using Microsoft.Practices.Prism.Commands;
  using Microsoft.Practices.Prism.Events;

  public abstract class ListViewModel<T> : ViewModelBase
    where T : class
{
    #region Constants

    private const string STR_CreateNewIconUri = "pack://application:,,,/Valrozo.ReqMan.Core.Wpf;component/source/images/plus.png";

    private const string STR_EditIconUri = "pack://application:,,,/Valrozo.ReqMan.Core.Wpf;component/source/images/pencil.png";
    #endregion

    #region Fields

    /// <summary>
    /// Builds a loaded edit view for an item; null while no project is open, which disables
    /// CreateNewCommand.
    /// </summary>
    private Func<T, IEditItemView<T>> getEditView;

    private ListCollectionView gridItems;
    #endregion

    #region Constructors and Destructors

    protected ListViewModel(IEventAggregator eventAggregator, IUserSession userSession)
    {
      Contract.Requires(eventAggregator != null);
      Contract.Requires(userSession != null);

      // Must come before InitModel: InitModel raises CanExecuteChanged on CreateNewCommand, and
      // the GridItems setter raises it on the Delete and Edit commands, which would still be null.
      this.InitCommands();

      this.InitModel(userSession.CurrentProject);

      // Each project switch clears the factory and data from the previous project and loads the
      // new one the same way as at construction.
      eventAggregator.GetEvent<CurrentProjectChangedEvent>()
        .Subscribe(eventArgs => this.InitModel(eventArgs.Project));
    }
    #endregion

    #region Public Properties

    public DelegateCommand<EmptyCommandParameter> CreateNewCommand { get; private set; }

    public string CreateNewCommandHint
    {
      get
      {
        return string.Format(ListViewModelResource.CreateNewCommandHint, this.GetItemName());
      }
    }

    public string CreateNewCommandName
    {
      get
      {
        return ListViewModelResource.CreateNewCommandName;
      }
    }

    public DelegateCommand<EmptyCommandParameter> DeleteSelectedCommand { get; private set; }

    public string DeleteSelectedCommandHint
    {
      get { return string.Format(ListViewModelResource.DeleteSelectedCommandHint, this.GetItemName()); }
    }

    public string DeleteSelectedCommandName
    {
      get
      {
        return ListViewModelResource.DeleteSelectedCommandName;
      }
    }

    public DelegateCommand<T> EditByDoubleClickCommand { get; private set; }

    public DelegateCommand<EmptyCommandParameter> EditSelectedCommand { get; private set; }

    public string EditSelectedCommandHint
    {
      get { return string.Format(ListViewModelResource.EditSelectedCommandHint, this.GetItemName()); }
    }

    public string EditSelectedCommandName
    {
      get
      {
        return ListViewModelResource.EditSelectedCommandName;
      }
    }

    public T FocussedRow
    {
      // The 'as' cast gives null when there is no collection, no current item or a current item of
      // another type, so Delete and Edit are disabled then.
      get { return this.GridItems == null ? default(T) : this.GridItems.CurrentItem as T; }
    }

    public ListCollectionView GridItems
    {
      get
      {
        return this.gridItems;
      }

      // Moves the CurrentChanged handler from the old collection to the new one, so only the shown
      // collection drives command state. Command state is refreshed even when the collection
      // becomes null.
      private set
      {
        if (this.gridItems == value)
          return;

        if (this.gridItems != null)
          this.gridItems.CurrentChanged -= this.GridItems_CurrentChanged;

        this.gridItems = value;

        this.InternalOnFocusedRowChanged();

        if (this.gridItems != null)
          this.gridItems.CurrentChanged += this.GridItems_CurrentChanged;

        this.NotifyPropertyChanged("GridItems");
      }
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Returns default(RT), null for interfaces, when no project is open, so SetData can clear the
    /// grid instead of failing.
    /// </summary>
    protected static RT GetRepository<RT>(IProject project)
    {
      if (project == null)
        return default(RT);

      var projectServiceLocator = project.ProjectServiceLocator;
      return projectServiceLocator.GetInstance<RT>();
    }    

    /// <summary>
    /// ShowDialog blocks until the window closes, so the OK and Cancel callbacks have run before
    /// this method returns.
    /// </summary>
    protected static void ShowEditWindow(EditWindowModel model)
    {
      var editWindow = new EditWindow(model)
      {
        Owner = Application.Current.MainWindow
      };

      editWindow.ShowDialog();
      editWindow.Close();
    }
    #endregion

    #region Methods

    protected abstract T CreateNewItem();

    /// <summary>
    /// True only while a project is loaded, because InitModel sets the factory only for a non-null
    /// project.
    /// </summary>
    protected virtual bool CreateNewCommandOnCanExecute(EmptyCommandParameter arg)
    {
      return this.getEditView != null;
    }

    protected virtual string GetItemName()
    {
      return "item";
    }

    protected virtual Size GetMinimumSizeOfEditItemWindow()
    {
      return new Size(400, 200);
    }

    protected virtual Size GetMinimumSizeOfListWindow()
    {
      return new Size(600, 400);
    }

    protected abstract Type GetEditItemViewType();

    protected void InitCommands()
    {
      this.CreateNewCommand = new DelegateCommand<EmptyCommandParameter>(this.CreateNewCommandOnExecute, this.CreateNewCommandOnCanExecute);
      this.DeleteSelectedCommand = new DelegateCommand<EmptyCommandParameter>(this.DeleteSelectedCommandOnExecute, this.DeleteSelectedCommandOnCanExecute);
      this.EditSelectedCommand = new DelegateCommand<EmptyCommandParameter>(this.EditSelectedCommandOnExecute, this.EditSelectedCommandOnCanExecute);
      this.EditByDoubleClickCommand = new DelegateCommand<T>(this.EditByDoubleClickCommandOnExecute);
    }

    /// <summary>
    /// A null source clears the grid. A source that is not an IList, for example a plain
    /// IEnumerable, throws ArgumentException, because ListCollectionView is built over an IList
    /// here.
    /// </summary>
    protected void SetGridItems(object itemSource)
    {
      if (itemSource == null)
      {
        this.GridItems = null;
        return;
      }

      if (itemSource is IList)
      {
        this.GridItems = new ListCollectionView(itemSource as IList);
      }
      else
      {
        throw new ArgumentException("itemSource must implement IList", "itemsSource");
      }
    }

    /// <summary>
    /// Called on every collection swap and current-item change, then hands off to the subclass
    /// hook.
    /// </summary>
    private void InternalOnFocusedRowChanged()
    {
      this.DeleteSelectedCommand.RaiseCanExecuteChanged();
      this.EditSelectedCommand.RaiseCanExecuteChanged();
      this.OnFocusedRowChanged();
    }

    protected virtual void OnFocusedRowChanged()
    {
    }

    protected virtual void CreateNewPostProcessItemOnOk(T item)
    {
    }

    /// <summary>
    /// The new item exists before the dialog opens but reaches the grid only on OK; Cancel simply
    /// drops it. On OK the edit view model writes its fields onto newItem, the subclass hook runs,
    /// and AddNewItem followed by CommitNew inserts it into the underlying list.
    /// </summary>
    private void CreateNew()
    {
      var newItem = this.CreateNewItem();
      var editView = this.getEditView(newItem);
      var minSize = this.GetMinimumSizeOfEditItemWindow();

      var editWindowModel
        = new EditWindowModel()
            {
              Title
                = string.Format(ListViewModelResource.NewItemWindoTitle, this.GetItemName()),
              View = editView,
              MinWidth = minSize.Width,
              MinHeight = minSize.Height,
              WindowIconUri = STR_CreateNewIconUri,
              OnOkCallback = () =>
              {
                editView.ViewModel.CommitChanges();
                this.CreateNewPostProcessItemOnOk(newItem);
                this.GridItems.AddNewItem(newItem);
                this.GridItems.CommitNew();
                this.GridItems.Refresh();
              },
              OnCancelCallback = () => { }
            };

      ShowEditWindow(editWindowModel);
    }

    protected virtual void CreateNewCommandOnExecute(EmptyCommandParameter argument)
    {
      // Repeats the CanExecute guard so a direct Execute call with no project loaded does nothing.
      if (!this.CreateNewCommand.CanExecute(argument))
        return;

      this.CreateNew();
    }

    private bool DeleteSelectedCommandOnCanExecute(EmptyCommandParameter argument)
    {
      return this.FocussedRow != null;
    }

    protected virtual void RemoveCurrentItem()
    {
      // Removing through the view also removes the item from the underlying list.
      this.GridItems.Remove(this.GridItems.CurrentItem);
      this.GridItems.Refresh();
    }

    private void DeleteSelectedCommandOnExecute(EmptyCommandParameter argument)
    {
      if (!this.DeleteSelectedCommand.CanExecute(argument))
        return;

      this.RemoveCurrentItem();
    }

    /// <summary>
    /// Edits the row passed as the command parameter rather than FocussedRow, so a double-clicked
    /// row need not be the current one.
    /// </summary>
    protected virtual void EditByDoubleClickCommandOnExecute(T item)
    {
      Contract.Requires(item != null);
      this.EditItem(item);
    }

    /// <summary>
    /// Edits the item in place. The edit view model keeps copies of the values, so the item changes
    /// only when OK calls CommitChanges; closing any other way leaves it unchanged.
    /// </summary>
    private void EditItem(T item)
    {
      Contract.Requires(item != null);
      var editView = this.getEditView(item);
      var minSize = this.GetMinimumSizeOfEditItemWindow();

      var editWindowModel
        = new EditWindowModel()
        {
          Title
            = string.Format(ListViewModelResource.EditItemWindowTitle, this.GetItemName()),
          View = editView,
          MinWidth = minSize.Width,
          MinHeight = minSize.Height,
          WindowIconUri = STR_EditIconUri,
          OnOkCallback = () => { editView.ViewModel.CommitChanges(); }
        };

      ShowEditWindow(editWindowModel);
    }

    private bool EditSelectedCommandOnCanExecute(EmptyCommandParameter argument)
    {
      return this.FocussedRow != null;
    }

    private void EditSelectedCommandOnExecute(EmptyCommandParameter argument)
    {
      if (!this.EditSelectedCommand.CanExecute(argument))
        return;

      this.EditItem(this.FocussedRow);
    }

    private void GridItems_CurrentChanged(object sender, EventArgs e)
    {
      this.InternalOnFocusedRowChanged();
    }

    private void InitModel(IProject project)
    {
      // Cleared first so that a null project leaves no factory tied to a previous project.
      this.getEditView = null;
      if (project != null)
        this.getEditView = item =>
        {
          // Resolves the subclass's edit view type from this project's locator and loads the item
          // into its view model before returning it.
          var editView = project.ProjectServiceLocator.GetInstance(this.GetEditItemViewType()) as IEditItemView<T>;
          editView.ViewModel.SetItem(item);
          return editView;
        };

      this.SetData(project);
      // Raised after the factory changes so that Create becomes enabled or disabled with the
      // project.
      this.CreateNewCommand.RaiseCanExecuteChanged();
    }

    protected abstract void SetData(IProject project);
    #endregion
  }
}
