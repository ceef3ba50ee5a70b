/*
 * Exposes the current project's report options to a view, together with static captions and the
 * list of item filters. The options come from the project's own service locator, first at
 * construction and again whenever a CurrentProjectChangedEvent is published. They are null while
 * no project is open.
 */
namespace Valrozo.ReqMan.Core.Wpf
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    using Microsoft.Practices.Prism.Events;
    using Valrozo.ReqMan.Infrastructure;
    using Valrozo.ReqMan.Infrastructure.UI;
    using Valrozo.ReqMan.Model;
    using Valrozo.ReqMan.Reporting;

    /// <summary>
    /// The report options of the current project: its optional blocks, titles and item filter,
    /// edited in place and saved with the project.
    /// </summary>
    public class ReportOptionsViewModel : ViewModelBase
    {
        private ReportOptions options;

        public ReportOptionsViewModel(IEventAggregator eventAggregator, IUserSession userSession)
        {
            Contract.Requires(eventAggregator != null, "eventAggregator is null.");
            Contract.Requires(userSession != null, "userSession is null.");

            // Loads the options of the project that is open now, because a project opened before
            // this view model existed raises no event it could catch.
            SetData(userSession.CurrentProject);
            eventAggregator.GetEvent<CurrentProjectChangedEvent>().Subscribe(eventArgs => SetData(eventArgs.Project));
        }

        public static string HeaderInfo
        {
            // Captions are static and read the resource on each get, so they follow the UI culture
            // at the time of binding.
            get { return Resource.ReportOptionsView.Caption; }
        }

        public static string TitleCaption
        {
            get { return Resource.ReportOptionsView.Title; }
        }

        public static string SubtitleCaption
        {
            get { return Resource.ReportOptionsView.Subtitle; }
        }

        public static string StatusCaption
        {
            get { return Resource.ReportOptionsView.Status; }
        }

        public static string IntroductionCaption
        {
            get { return Resource.ReportOptionsView.Introduction; }
        }

        public static string ConclusionCaption
        {
            get { return Resource.ReportOptionsView.Conclusion; }
        }

        public static string ItemsShownCaption
        {
            get { return Resource.ReportOptionsView.ItemsShown; }
        }

        public static string RequirementTextCaption
        {
            get { return Resource.ReportOptionsView.RequirementText; }
        }

        public static string MotivationTextCaption
        {
            get { return Resource.ReportOptionsView.MotivationText; }
        }

        /// <summary>
        /// Null while no project is open.
        /// </summary>
        public ReportOptions Options
        {
            get { return options; }
        }

        public static IEnumerable<AssessmentItemFilter> ItemFilters
        {
            // Enum.GetValues returns an array whose runtime type is AssessmentItemFilter[], so the
            // cast holds; each get builds a new array.
            get { return (AssessmentItemFilter[])Enum.GetValues(typeof(AssessmentItemFilter)); }
        }

        public IEnumerable<OptionalBlock> OptionalBlocks
        {
            // Null when there is no project, so a binding to it shows nothing rather than failing.
            get { return options == null ? null : options.OptionalBlocks; }
        }

        private void SetData(IProject project)
        {
            // A null project clears the options; otherwise the project's own locator supplies its
            // report options repository.
            options = project == null
                ? null
                : project.ProjectServiceLocator.GetInstance<IReportOptionsRepository>().GetReportOptions();
            NotifyPropertyChanged();
        }
    }
}
