/*
 * Test doubles for the controller's collaborators: a session whose current project is a plain
 * field, user info and a project that hold settable properties only, and a shell and region
 * manager whose members do nothing or return null. Only the session reacts to a call: setting its
 * project raises CurrentProjectChanged with the new value.
 */
namespace Valrozo.ReqMan.Infrastructure.UI.Tests
{
    using System;
    using System.ComponentModel;
    using System.Windows.Input;
    using CommonServiceLocator;
    using Microsoft.Practices.Prism.Regions;
    using Valrozo.ReqMan.Model;

    internal sealed class TestSession : IUserSession
    {
        private IProject currentProject;

        public event EventHandler<CurrentProjectChangedEventArgs> CurrentProjectChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public IProject CurrentProject
        {
            get
            {
                return currentProject;
            }

            // Raises the event on every assignment without checking that the value changed, and a
            // null project is passed on as it is.
            set
            {
                currentProject = value;
                CurrentProjectChanged?.Invoke(this, new CurrentProjectChangedEventArgs(value));
            }
        }

        /// <summary>
        /// Each session gets its own user-info instance, made when the session is.
        /// </summary>
        public IUserInfo UserInfo { get; } = new TestUserInfo();
    }

    internal sealed class TestUserInfo : IUserInfo
    {
        public string CompanyName { get; set; }

        public int DaysLeftInEvaluationPeriod { get; set; }

        public int DaysLeftInExtendedEvaluationPeriod { get; set; }

        public bool IsEvaluating { get; set; }

        public string LicenseKey { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// Save keeps nothing, so values set on this object last only as long as the object does.
        /// </summary>
        public void Save()
        {
        }
    }

    internal sealed class TestProject : IProject
    {
        public LibraryCatalogEntry ChecklistInfo { get; set; }

        public string ProjectDataConnectionString { get; set; }

        public IServiceLocator ProjectServiceLocator { get; set; }
    }

    internal sealed class TestShell : IShell
    {
        public bool MainViewVisible { get; set; }

        public void BindCommandToBarItem(string barItemName, ICommand command, object commandParameter = null)
        {
        }

        /// <summary>
        /// Returns null, so the code under test gets no bar manager from this shell.
        /// </summary>
        public object GetBarManager()
        {
            return null;
        }

        public void Show()
        {
        }
    }

    internal sealed class TestRegionManager : IRegionManager
    {
        public RegionCollection Regions
        {
            // The controller is given no region collection.
            get { return null; }
        }
    }
}
