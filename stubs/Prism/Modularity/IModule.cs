// Stand-in for Prism 4 (Microsoft.Practices.Prism.Modularity): a module that the bootstrapper
// creates through the container and initialises once.
namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }
}
