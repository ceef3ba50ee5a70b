// Stand-in for Unity 2's UnityServiceLocator (not served for Unity 5): an IServiceLocator over a
// Unity 5 container, built on CommonServiceLocator's ServiceLocatorImplBase.
namespace Unity
{
    using System;
    using System.Collections.Generic;
    using CommonServiceLocator;

    public class UnityServiceLocator : ServiceLocatorImplBase
    {
        private readonly IUnityContainer container;

        public UnityServiceLocator(IUnityContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            this.container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            return container.Resolve(serviceType, key);
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return container.ResolveAll(serviceType);
        }
    }
}
