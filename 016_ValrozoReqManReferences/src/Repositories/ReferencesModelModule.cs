namespace Valrozo.ReqMan.References.Repositories
{
    using Microsoft.Practices.Prism.Modularity;
    using Unity;
    using Unity.Lifetime;
    using Valrozo.ReqMan.Infrastructure;
    using Valrozo.ReqMan.Model;
    using Valrozo.ReqMan.References.Model;
    using Valrozo.Serialization.Xml;

    /// <summary>
    /// Registers the reference repositories, their serializers on the project's data layer and
    /// the check-level handler of the references. Like the other model modules it registers in its
    /// constructor, so the services exist before any module's Initialize runs.
    /// </summary>
    public class ReferencesModelModule : IModule
    {
        public ReferencesModelModule(IUnityContainer container)
        {
            RegisterServices(container);
            RegisterSerializersForProjectData(container.Resolve<IDataLayer>("ProjectContext"));
        }

        public void Initialize()
        {
        }

        private static void RegisterServices(IUnityContainer container)
        {
            container.RegisterType<IReferenceItemRepository, ReferenceItemRepository>(new HierarchicalLifetimeManager());
            container.RegisterType<IReferenceTypeRepository, ReferenceTypeRepository>(new HierarchicalLifetimeManager());

            // Named beside the requirement handler, so a level change runs both. The handler is
            // resolved where the application resolves its tasks; it works on the references of
            // the project open at that moment.
            container.RegisterFactory<IChangeSectionCheckLevelHandler>(
                "ReferenceItemChangeSectionCheckLevelHandler",
                c => new ReferenceItemChangeSectionCheckLevelHandler(
                    c.Resolve<IUserSession>().CurrentProject.ProjectServiceLocator.GetInstance<IReferenceItemRepository>()));
        }

        /// <summary>
        /// Categories and cited requirements are registered before the references that use them.
        /// </summary>
        private static void RegisterSerializersForProjectData(IDataLayer dataLayer)
        {
            dataLayer.Register<ReferenceType, ReferenceTypeSerializer>();
            dataLayer.Register<RequirementReference, RequirementReferenceSerializer>();
            dataLayer.Register<ReferenceItem, ReferenceItemSerializer>();
        }
    }
}
