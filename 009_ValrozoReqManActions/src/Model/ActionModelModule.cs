using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;
using Valrozo.Serialization.Xml;

namespace Valrozo.ReqMan.Actions.Model
{
	/// <summary>
	/// Registers the action and priority repositories, and their serializers on the project's data
	/// layer, so actions and priorities are saved and opened with the project file. The
	/// registration runs in the constructor, so it needs RepositoryModule's "ProjectContext" and
	/// its person serializer already in place.
	/// </summary>
	public class ActionModelModule : IModule
	{
		public ActionModelModule(IUnityContainer container)
		{
			container.RegisterType<IActionRepository, ActionRepository>(new HierarchicalLifetimeManager());
			container.RegisterType<IPriorityRepository, PriorityRepository>(new HierarchicalLifetimeManager());

			IDataLayer projectDataLayer = container.Resolve<IDataLayer>("ProjectContext");
			projectDataLayer.Register<Priority, PrioritySerializer>();
			projectDataLayer.Register<ActionItem, ActionItemSerializer>();
		}

		public void Initialize()
		{
		}
	}
}
