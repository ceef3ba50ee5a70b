// Stand-in for Prism 4 (Microsoft.Practices.Prism.Modularity): the list of modules with the names
// of the modules each depends on, put into the order in which they are initialised.
namespace Microsoft.Practices.Prism.Modularity
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    public class ModuleInfo
    {
        public ModuleInfo(string moduleName, Type moduleType, params string[] dependsOn)
        {
            ModuleName = moduleName;
            ModuleType = moduleType;
            DependsOn = new Collection<string>(dependsOn);
        }

        public string ModuleName { get; private set; }

        public Type ModuleType { get; private set; }

        public Collection<string> DependsOn { get; private set; }
    }

    public class ModularityException : Exception
    {
        public ModularityException(string moduleName, string message)
            : base(message)
        {
            ModuleName = moduleName;
        }

        public string ModuleName { get; private set; }
    }

    public class ModuleCatalog
    {
        private readonly List<ModuleInfo> modules = new List<ModuleInfo>();

        public IEnumerable<ModuleInfo> Modules
        {
            get { return modules; }
        }

        /// <summary>
        /// Adds a module under its type name; the modules it depends on are named the same way.
        /// </summary>
        public ModuleCatalog AddModule(Type moduleType, params string[] dependsOn)
        {
            if (moduleType == null)
            {
                throw new ArgumentNullException("moduleType");
            }

            if (modules.Any(module => module.ModuleName == moduleType.Name))
            {
                throw new ModularityException(moduleType.Name,
                    string.Format("A module named '{0}' is already in the catalog.", moduleType.Name));
            }

            modules.Add(new ModuleInfo(moduleType.Name, moduleType, dependsOn ?? new string[0]));
            return this;
        }

        /// <summary>
        /// Every module comes after the modules it depends on; among the modules that are ready,
        /// the one added first comes first. A dependency on a name not in the catalog, or a cycle,
        /// fails.
        /// </summary>
        public IList<ModuleInfo> GetModulesInInitializationOrder()
        {
            foreach (ModuleInfo module in modules)
            {
                string unknown = module.DependsOn.FirstOrDefault(name => modules.All(other => other.ModuleName != name));
                if (unknown != null)
                {
                    throw new ModularityException(module.ModuleName,
                        string.Format("Module '{0}' depends on '{1}', which is not in the catalog.", module.ModuleName, unknown));
                }
            }

            var ordered = new List<ModuleInfo>();
            var remaining = new List<ModuleInfo>(modules);
            while (remaining.Count > 0)
            {
                ModuleInfo next = remaining.FirstOrDefault(
                    module => module.DependsOn.All(name => ordered.Any(done => done.ModuleName == name)));
                if (next == null)
                {
                    throw new ModularityException(remaining[0].ModuleName,
                        "The dependencies of the modules " + string.Join(", ", remaining.Select(module => module.ModuleName)) +
                        " form a cycle.");
                }

                ordered.Add(next);
                remaining.Remove(next);
            }

            return ordered;
        }
    }
}
