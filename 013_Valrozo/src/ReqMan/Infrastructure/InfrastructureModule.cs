/*
 * Registers the application's infrastructure services in the Unity container as a Prism module.
 * The work happens in the constructor, so the registrations exist as soon as the container creates
 * the module, and Initialize adds nothing.
 */
namespace Valrozo.ReqMan.Infrastructure
{
	using Microsoft.Practices.Prism.Modularity;
	using Microsoft.Practices.Prism.Regions;
	using Unity;
	using Unity.Lifetime;

	// =============

	public class InfrastructureModule : IModule
	{
		// ---------

		public InfrastructureModule(IUnityContainer container)
		{
			RegisterServices(container);
		}

		// ---------

		public void Initialize()
		{}

		// ---------

		private static void RegisterServices(IUnityContainer container)
		{
			// ContainerControlledLifetimeManager makes the container hand out one shared instance
			// per registration, so every consumer of IUserSession sees the same session.
			container.RegisterType<IUserSession, UserSession>(new ContainerControlledLifetimeManager());
			container.RegisterType<Model.IAssessmentStrategy, AssessmentStrategy>(new ContainerControlledLifetimeManager());
			// This is a named registration: Unity keeps it beside any others for the same
			// interface and returns it from ResolveAll or when resolving with this name.
			container.RegisterType<Model.IChangeSectionCheckLevelHandler, RequirementChangeSectionCheckLevelHandler>("RequirementChangeSectionCheckLevelHandler", new ContainerControlledLifetimeManager());
			// The repository reads and writes the file at PathHelper.RecentUsedFilesPath. The
			// service object is built immediately, once, and the same instance is returned on
			// every resolve.
			container.RegisterInstance(new RecentUsedFilesService(new RecentUsedFilesAppDataRepository(PathHelper.RecentUsedFilesPath), 10));

			// HierarchicalLifetimeManager gives one VersioningService per container, so a child
			// container gets its own, unlike the shared singletons around it.
			container.RegisterType<IVersioningService, VersioningService>(new HierarchicalLifetimeManager());
			container.RegisterType<IConversionService, ConversionService>(new ContainerControlledLifetimeManager());
			// The three converters are named so they can coexist under IProjectFileConverter, and
			// each reports its own InputVersion and OutputVersion.
			container.RegisterType<IProjectFileConverter, ProjectFileConverterOneToTwo>("ProjectFileConverterOneToTwo", new ContainerControlledLifetimeManager());
			container.RegisterType<IProjectFileConverter, ProjectFileConverterTwoToThree>("ProjectFileConverterTwoToThree", new ContainerControlledLifetimeManager());
			container.RegisterType<IProjectFileConverter, ProjectFileConverterThreeToFour>("ProjectFileConverterThreeToFour", new ContainerControlledLifetimeManager());
			
			container.RegisterType<ILibraryCatalogProvider, LibraryCatalogProvider>(new ContainerControlledLifetimeManager());
		}
	}
}
