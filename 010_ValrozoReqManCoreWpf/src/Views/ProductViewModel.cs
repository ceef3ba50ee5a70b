/*
 * Keeps the product of the currently open project for the product view. The constructor loads it
 * from the session's project and subscribes to project switches; each switch replaces the product
 * and raises a change notification for all properties. The static captions read the localized
 * strings.
 */
namespace Valrozo.ReqMan.Core.Wpf.Views
{
    using System;
    using Infrastructure;
    using Infrastructure.UI;
    using Model;

    /// <summary>
    /// Exposes the current project's product for editing in place and follows project switches.
    /// </summary>
    public class ProductViewModel : ViewModelBase
    {
        /// <summary>
        /// Assigned only by SetData.
        /// </summary>
        private Product product;

        public ProductViewModel(IUserSession userSession)
        {
            if (userSession == null)
                throw new ArgumentNullException("userSession", "userSession is null.");

            this.SetData(userSession.CurrentProject);
            // The lambda captures this, so the session's event keeps the view model reachable for
            // as long as the session is.
            userSession.CurrentProjectChanged += (sender, e) => this.SetData(e.Project);
        }

        public static string HeaderInfo
        {
            get { return ProductInformationViewResource.Product; }
        }

        public static string ProductNameCaption
        {
            get { return ProductInformationViewResource.ProductName; }
        }

        public static string CommercialNameCaption
        {
            get { return ProductInformationViewResource.CommercialName; }
        }

        public static string ModelCaption
        {
            get { return ProductInformationViewResource.Model; }
        }

        public static string SeriesCaption
        {
            get { return ProductInformationViewResource.Series; }
        }

        public static string SerialNumberCaption
        {
            get { return ProductInformationViewResource.SerialNumber; }
        }

        public static string FunctionCaption
        {
            get { return ProductInformationViewResource.Function; }
        }

        public static string YearOfManufacturingCaption
        {
            get { return ProductInformationViewResource.YearOfManufacturing; }
        }

        /// <summary>
        /// Null while no project is open.
        /// </summary>
        public Product Product
        {
            get { return this.product; }
        }

        private void SetData(IProject project)
        {
            // The product comes from the new project's own service locator, so each project
            // supplies its own assessment context repository.
            this.product = project == null
                ? null
                : project.ProjectServiceLocator.GetInstance<IAssessmentContextRepository>().GetAssessmentContext().Product;
            // The null property name makes bindings to Product and to its members read their
            // values again.
            this.NotifyPropertyChanged();
        }
    }
}
