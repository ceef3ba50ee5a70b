/*
 * Gathers the parent folder and name for a new project. The location comes from a folder browse
 * dialog or SetProjectFileInfo, and the name can also be set by binding. Each real change
 * re-validates and reports through SetOkEnabledAction, which the owner uses to enable OK. Input is
 * valid only when both values are non-blank, free of invalid characters, and the combined project
 * directory does not exist yet. GetProjectFileInfo combines them into a ProjectFileInfo.
 */
namespace Valrozo.ReqMan.Core.Wpf
{
  using System;
  using System.Diagnostics.Contracts;
  using System.Windows.Forms;
  using Valrozo.ReqMan.Infrastructure;
  using Valrozo.ReqMan.Infrastructure.UI;
  using Microsoft.Practices.Prism.Commands;

  public class RequestNewProjectFileViewModel : ViewModelBase
{
    #region Fields

    private string projectLocation;
    private string projectname;

    #endregion

    #region Constructors and Destructors

    public RequestNewProjectFileViewModel()
    {
      this.FileBrowseCommand = new DelegateCommand(this.FileBrowseCommandOnExecute);
    }

    #endregion

    #region Public Properties

    public static string ProjectLocationPropertyLabelText
    {
      get
      {
        return RequestNewProjectFileResource.ProjectLocationPropertyLabelText;
      }
    }

    public static string ProjectLocationPropertyNullText
    {
      get
      {
        return RequestNewProjectFileResource.ProjectLocationPropertyNullText;
      }
    }

    public static string ProjectnamePropertyLabelText
    {
      get
      {
        return RequestNewProjectFileResource.ProjectnamePropertyLabelText;
      }
    }

    public static string ProjectnamePropertyNullText
    {
      get
      {
        return RequestNewProjectFileResource.ProjectnamePropertyNullText;
      }
    }

    public DelegateCommand FileBrowseCommand { get; private set; }

    public string ProjectLocation
    {
      get
      {
        return this.projectLocation;
      }

      private set
      {
        // An unchanged value returns early, so it neither notifies nor re-validates.
        if (this.projectLocation == value)
          return;

        this.projectLocation = value;

        this.NotifyPropertyChanged("ProjectLocation");
        this.CheckIfDataIsValid();
      }
    }

    public string Projectname
    {
      get
      {
        return this.projectname;
      }

      set
      {
        if (this.projectname == value)
          return;

        this.projectname = value;
        this.NotifyPropertyChanged("Projectname");
        this.CheckIfDataIsValid();
      }
    }

    /// <summary>
    /// While this is null, validation is skipped entirely, so values set before it is assigned are
    /// not checked until the next change.
    /// </summary>
    public Action<bool> SetOkEnabledAction { get; set; }
    #endregion

    #region Public Methods

    public ProjectFileInfo GetProjectFileInfo()
    {
      return ProjectFileInfo.FromLocationAndProjectName(
        this.ProjectLocation, this.Projectname);
    }

    public void SetProjectFileInfo(ProjectFileInfo value)
    {
      Contract.Requires(value != null);
      // Each setter validates on its own, so the first check sees the new location with the old
      // name; the second check gives the final result.
      this.ProjectLocation = value.ParentDirectoryPath;
      this.Projectname = value.DirectoryName;
    }
    #endregion

    #region Methods

    private void CheckIfDataIsValid()
    {
      if (this.SetOkEnabledAction == null)
        return;

      bool isValid = false;

      // The cheap text and character checks run first, so ProjectFileInfo is built only from
      // plausible input.
      if (!string.IsNullOrWhiteSpace(this.ProjectLocation)
        && !ProjectFileInfo.ContainsInvalidPathCharacters(this.ProjectLocation)
        && !string.IsNullOrWhiteSpace(this.Projectname)
        && !ProjectFileInfo.ContainsInvalidFileNameCharacters(this.Projectname))
      {
        try
        {
          var projectInfo = ProjectFileInfo.FromLocationAndProjectName(
            this.ProjectLocation, this.projectname);
          // Valid only for a directory that does not exist yet; for example, a name already used
          // in the chosen folder keeps OK disabled.
          isValid = !projectInfo.DirectoryInfo.Exists;
        }
        catch
        {
          isValid = false;
        }
      }

      this.SetOkEnabledAction.Invoke(isValid);
    }

    private void FileBrowseCommandOnExecute()
    {
      var browseDialog = new FolderBrowserDialog();
      browseDialog.Description
        = RequestNewProjectFileResource.FolderBrowseDescription;

      // The dialog starts at PathHelper.ProjectFolder.
      browseDialog.SelectedPath = PathHelper.ProjectFolder;
      var dialogResult = browseDialog.ShowDialog();

      // Cancel leaves the current location unchanged.
      if (dialogResult == DialogResult.OK)
      {
        ProjectLocation = browseDialog.SelectedPath;
      }
    }
    #endregion
  }
}
