/*
 * Presents the manufacturer from the current project's assessment context for editing, with field
 * captions read from resources. At construction, and again on every CurrentProjectChanged event of
 * the user session, the project's IAssessmentContextRepository is resolved and its context's
 * Manufacturer company is held. Each editable string property reads and writes that company
 * directly and raises a change notification for its own name. When there is no project, or the
 * repository resolves to null, the company is null and every read returns null.
 */
namespace Valrozo.ReqMan.Core.Wpf.Views
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Infrastructure;
    using Infrastructure.UI;
    using Model;
    using Source.Views.ProductInformation.Manufacturer;

    public class ManufacturerViewModel : ViewModelBase
    {
        /// <summary>
        /// Replaced by SetData whenever the project changes; null when there is no current project.
        /// </summary>
        private Company manufacturer;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ManufacturerViewModel"/> class.
        /// </summary>
        /// <param name="userSession">The user session.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="userSession"/> is null.</exception>
        public ManufacturerViewModel(IUserSession userSession)
        {
            if (userSession == null)
                throw new ArgumentNullException("userSession", "userSession is null.");

            this.InitData(userSession);
        }

        public static string HeaderInfo
        {
            get
            {
                return ManufacturerViewModelResource.Manufacturer;
            }
        }

        public static string BusinessNameCaption
        {
            get { return ManufacturerViewModelResource.BusinessName; }
        }

        public static string AddressCaption
        {
            get { return ManufacturerViewModelResource.Address; }
        }

        public static string TelephoneCaption
        {
            get { return ManufacturerViewModelResource.Telephone; }
        }

        public static string FaxCaption
        {
            get { return ManufacturerViewModelResource.Fax; }
        }

        public static string EmailCaption
        {
            get { return ManufacturerViewModelResource.Email; }
        }

        public static string WebsiteCaption
        {
            get { return ManufacturerViewModelResource.Website; }
        }

        /// <summary>
        /// The getter handles a missing manufacturer by returning null, but the setter dereferences
        /// it, so writes need a loaded manufacturer.
        /// </summary>
        public string Address 
        {
            get
            {
                if (this.manufacturer == null)
                    return null;

                return this.manufacturer.Address;
            }
            set
            {
                // Writes straight into the Company, so the change is visible to anyone holding
                // Manufacturer.
                this.manufacturer.Address = value;
                this.NotifyPropertyChanged("Address");
            }
        }

        public string BusinessName
        {
            get
            {
                if (this.manufacturer == null)
                    return null;

                return this.manufacturer.BusinessName;
            }
            set
            {
                this.manufacturer.BusinessName = value;
                this.NotifyPropertyChanged("BusinessName");
            }
        }

        public string EmailAddress
        {
            get
            {
                if (this.manufacturer == null)
                    return null;

                return this.manufacturer.EmailAddress;
            }
            set
            {
                this.manufacturer.EmailAddress = value;
                this.NotifyPropertyChanged("EmailAddress");
            }
        }

        public string FaxNumber
        {
            get
            {
                if (this.manufacturer == null)
                    return null;

                return this.manufacturer.FaxNumber;
            }
            set
            {
                this.manufacturer.FaxNumber = value;
                this.NotifyPropertyChanged("FaxNumber");
            }
        }

        /// <summary>
        /// The live Company instance, not a copy; edits made through the string properties show up
        /// here.
        /// </summary>
        public Company Manufacturer
        {
            get { return this.manufacturer; }
        }
        
        public string TelephoneNumber
        {
            get
            {
                if (this.manufacturer == null)
                    return null;

                return this.manufacturer.TelephoneNumber;
            }
            set
            {
                this.manufacturer.TelephoneNumber = value;
                this.NotifyPropertyChanged("TelephoneNumber");
            }
        }

        public string Website
        {
            get
            {
                if (this.manufacturer == null)
                    return null;

                return this.manufacturer.Website;
            }
            set
            {
                this.manufacturer.Website = value;
                this.NotifyPropertyChanged("Website");
            }
        }

        private static IAssessmentContextRepository GetProductInformationRepository(IProject project)
        {
            if (project == null)
                return null;

            // Each project resolves the repository from its own service locator, so switching
            // projects also switches repositories.
            return project.ProjectServiceLocator.GetInstance<IAssessmentContextRepository>();
        }

        private void InitData(IUserSession userSession)
        {
            // Loads from whatever project is current at construction, which may be none.
            this.SetData(GetProductInformationRepository(userSession.CurrentProject));
            
            // Later project switches reload the manufacturer from e.Project, and through this
            // handler the session's event keeps a reference to this view model.
            userSession.CurrentProjectChanged +=
                (sender, e) => this.SetData(GetProductInformationRepository(e.Project));
        }

        private void SetData(IAssessmentContextRepository repository)
        {
            // For example, a project whose context has a Manufacturer makes every string property
            // read from that company, and switching to no project sets the field to null so the
            // getters return null.
            this.manufacturer = repository == null ? null : repository.GetAssessmentContext().Manufacturer;
            this.NotifyPropertyChanged();
        }
    }
}
