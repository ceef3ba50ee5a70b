// Stand-in for Prism 4 (Microsoft.Practices.Prism.UnityExtensions): resolving from a Unity
// container without failing.
namespace Microsoft.Practices.Prism.UnityExtensions
{
    using Unity;

    public static class UnityContainerHelper
    {
        /// <summary>
        /// The resolved instance, or the default of T where the container cannot build one.
        /// </summary>
        public static T TryResolve<T>(this IUnityContainer container)
        {
            try
            {
                return container.Resolve<T>();
            }
            catch (ResolutionFailedException)
            {
                return default(T);
            }
        }
    }
}
