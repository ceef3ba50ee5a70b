/*
 * Registers the repository layer's services in a Unity container and attaches XML serializers to
 * its two named data layers. All of the work happens in the constructor, and Initialize does
 * nothing. The constructor must register services before it resolves anything, because the data
 * layers it resolves by name exist only after those registrations. The names "LibraryContext" and
 * "ProjectContext" each group a data layer, a data store and a data context, so library data and
 * project data are kept apart.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using Microsoft.Practices.Prism.Modularity;
    using Unity;
    using Unity.Injection;
    using Unity.Lifetime;
    using Valrozo.ReqMan.Model;
    using Valrozo.Serialization.Xml;

    /// <summary>
    /// Class RepositoryModule.
    /// </summary>
    public class RepositoryModule : IModule
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RepositoryModule" /> class.
        /// </summary>
        /// <param name="container">The unity container. </param>
        public RepositoryModule(IUnityContainer container)
        {
            // This call has to come first, because the Resolve calls below fail unless the named
            // IDataLayer registrations already exist.
            RegisterServices(container);

            // The data layer is registered with ContainerControlledLifetimeManager, so this
            // resolve creates the single instance for that name. Serializers registered on it
            // therefore stay attached to the instance that later resolves of "ProjectContext"
            // return from this container.
            IDataLayer projectDataLayer = container.Resolve<IDataLayer>("ProjectContext");
            RegisterSerializersForProjectData(projectDataLayer);

            IDataLayer libraryDataLayer = container.Resolve<IDataLayer>("LibraryContext");
            RegisterSerializersForLibraryData(libraryDataLayer);
        }

        /// <summary>
        /// Registers the services.
        /// </summary>
        /// <param name="container">The unity container.</param>
        public static void RegisterServices(IUnityContainer container)
        {
            // One DataLayer instance is kept per registration name, so the library and project
            // layers are separate objects with separate serializer sets.
            container.RegisterType<IDataLayer, 
                DataLayer>(
                    "LibraryContext", 
                    new ContainerControlledLifetimeManager());

            // The library store receives two constructor strings and an injected CryptoService
            // property. The CryptoService object is created once, when RegisterServices runs, and
            // that one object is injected into the stores the container builds.
            container.RegisterType<IDataStore, LibraryZipPackageDataStore>(
                "LibraryContext",
                new InjectionConstructor("content", "http://schemas.valrozo.com"),
                new InjectionProperty(
                    "CryptoService",
                    new CryptoService(
                        "ENCRYPTION_KEY_PLACEHOLDER", 
                        "ENCRYPTION_IV_PLACEHOLDER")));

            // HierarchicalLifetimeManager gives one LibraryContext per container and per child
            // container, so each child scope gets its own context.
            container.RegisterType<IDataContext, LibraryContext>(
                "LibraryContext", new HierarchicalLifetimeManager());

            container.RegisterType<IDataLayer, DataLayer>(
                "ProjectContext", new ContainerControlledLifetimeManager());

            // The project store gets the same constructor strings as the library store but no
            // CryptoService property.
            container.RegisterType<IDataStore, ProjectZipPackageDataStore>(
                "ProjectContext", 
                new InjectionConstructor("content", "http://schemas.valrozo.com"));

            container.RegisterType<IDataContext, ProjectContext>(
                "ProjectContext", new HierarchicalLifetimeManager());

            // These unnamed repositories also use hierarchical lifetimes, so each child container
            // shares one instance of each repository.
            container.RegisterType<IPersonRepository, PersonRepository>(
                new HierarchicalLifetimeManager());

            container.RegisterType<IAssessmentContextRepository, AssessmentContextRepository>(
                new HierarchicalLifetimeManager());
            container.RegisterType<ITableOfContentsRepository, TableOfContentRepository>(
                new HierarchicalLifetimeManager());

            container.RegisterType<IDocumentRepository, VisualDocumentRepository>(
                new HierarchicalLifetimeManager());
            container.RegisterType<ITitleRepository, TitleRepository>(
                new HierarchicalLifetimeManager());

            container.RegisterType<ILibraryInformationRepository, LibraryInformationRepository>(
                new HierarchicalLifetimeManager());

            // The committers share the IDataStoreHelper interface, so each one needs its own name
            // to be registered. A second registration under the same name would replace the first,
            // and a name-based resolve must use these exact strings.
            container.RegisterType<IDataStoreHelper, LibraryInformationRepositoryComitter>(
                "LibraryInformationRepositoryComitter", 
                new HierarchicalLifetimeManager());

            container.RegisterType<IApplicationInformationRespository, ApplicationInformationRespository>(new HierarchicalLifetimeManager());

            container.RegisterType<IDataStoreHelper, ApplicationInformationRespositoryComitter>(
                "ApplicationInformationRespositoryComitter", 
                new HierarchicalLifetimeManager());

            container.RegisterType<IRequirementRepository, AssessmentTreeRepository>(new HierarchicalLifetimeManager());

            // The registration name is spelled differently from the type name, so resolving by
            // name must use this string, not the class name.
            container.RegisterType<IDataStoreHelper, AssessmentTreeRepositoryCommitter>(
                "AssessmentTreeRepositoryComitter",
                new HierarchicalLifetimeManager());

            container.RegisterType<ILibraryMetaInformationRepository, LibraryMetaInformationRepository>(new HierarchicalLifetimeManager());
        }

        /// <summary>
        /// Initializes the module.
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// Registers the serializers for data.
        /// </summary>
        private static void RegisterSerializersForLibraryData(IDataLayer dataLayer)
        {
            // These library content types are registered only on the LibraryContext layer, so the
            // project layer cannot serialize them.
            dataLayer.Register<ExtractTranslationData, ExtractTranslationSerializer>();
            dataLayer.Register<ListExtractItemData, ListExtractItemSerializer>();
            dataLayer.Register<ListExtractData, ListExtractSerializer>();
            dataLayer.Register<ListItemData, ListItemSerializer>();
            dataLayer.Register<ListData, ListSerializer>();
            dataLayer.Register<ParagraphData, ParagraphSerializer>();
            dataLayer.Register<QuestionData, QuestionSerializer>();
            dataLayer.Register<QuestionTranslationData, QuestionTranslationSerializer>();
            dataLayer.Register<SectionData, SectionSerializer>();
            dataLayer.Register<TextExtractData, TextExtractSerializer>();
            dataLayer.Register<TitleData, TitleSerializer>();

            dataLayer.Register<Model.LibraryManifest, LibraryManifestSerializer>();
        }

        /// <summary>
        /// Registers the serializers for data.
        /// </summary>
        private static void RegisterSerializersForProjectData(IDataLayer dataLayer)
        {
            // Project entities such as people, companies, verdicts and library information are
            // registered only on the ProjectContext layer.
            dataLayer.Register<Person, PersonSerializer>();
            dataLayer.Register<Company, CompanySerializer>();
            dataLayer.Register<AttachedFileInfo, AttachedFileInfoSerializer>();
            dataLayer.Register<Product, ProductSerializer>();
            dataLayer.Register<AsessementContext, AsessementContextSerializer>();
            dataLayer.Register<RequirementData, RequirementDataSerializer>();
            dataLayer.Register<VerdictData, VerdictDataSerializer>();
            dataLayer.Register<Model.BuildVersion, BuildVersionSerializer>();
            dataLayer.Register<LibraryInformation, LibraryInformationSerializer>();
            dataLayer.Register<ApplicationInformation, ApplicationInformationSerializer>();
        }
    }
}
