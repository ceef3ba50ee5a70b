/*
 * Registers the reporting services, data providers and reporter plugins in the Unity container and
 * teaches the project data layer to serialize report options. All of it runs in the constructor,
 * so it is in place as soon as the module is created; Initialize does nothing.
 */
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;
using Valrozo.Serialization.Xml;

namespace Valrozo.ReqMan.Reporting
{
    public class ReportingModule : IModule
    {
        public ReportingModule(IUnityContainer container)
        {
            RegisterServices(container);
            // Resolves the data layer registered under the name ProjectContext; without that
            // registration constructing the module fails.
            RegisterSerializersForProjectData(container.Resolve<IDataLayer>("ProjectContext"));
        }

        public void Initialize()
        {
        }

        private static void RegisterSerializersForProjectData(IDataLayer dataLayer)
        {
            dataLayer.Register<ReportOptions, ReportOptionsSerializer>();
            dataLayer.Register<OptionalBlockData, OptionalBlockDataSerializer>();
        }

        private static void RegisterServices(IUnityContainer container)
        {
            // Data providers and plugins get distinct names, so resolving all of them, or an array
            // of the interface, yields every one. HierarchicalLifetimeManager keeps one repository
            // and one committer per container, while the unnamed ReportService gets a new instance
            // on each resolve.
            container.RegisterType<IReportOptionsRepository, ReportOptionsRepository>(new HierarchicalLifetimeManager())
            .RegisterType<IDataStoreHelper, ReportOptionsRepositoryCommitter>("ReportOptionsRepositoryCommitter", new HierarchicalLifetimeManager())
            .RegisterType<IReportDataProvider, AssessmentReportDataProvider>("AssessmentReportDataProvider")
            .RegisterType<IReportDataProvider, LicenseReportDataProvider>("LicenseReportDataProvider")
            .RegisterType<IReportDataProvider, OptionsReportDataProvider>("OptionsReportDataProvider")
            .RegisterType<IReportDataProvider, AssessmentContextReportDataProvider>("ProductReportDataProvider")
            .RegisterType<IReporterPlugin, GeneralFieldsPlugin>("GeneralFieldsPlugin")
            .RegisterType<IReporterPlugin, TitlePagesPlugin>("TitlePagesPlugin")
            .RegisterType<IReporterPlugin, TocPlugin>("TocPlugin")
            .RegisterType<IReporterPlugin, IntroductionPlugin>("IntroductionPlugin")
            .RegisterType<IReporterPlugin, IdentificationReporterPlugin>("IdentificationReporterPlugin")
            .RegisterType<IReporterPlugin, AssessmentReporterPlugin>("AssessmentReporterPlugin")
            .RegisterType<IReporterPlugin, ConclusionReporterPlugin>("ConclusionReporterPlugin")
            .RegisterType<ReportService>();
        }
    }
}
