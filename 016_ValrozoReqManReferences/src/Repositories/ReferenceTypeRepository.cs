using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.Contracts;
using System.Linq;
using Unity;
using Valrozo.ReqMan.References.Model;
using Valrozo.Serialization.Xml;

namespace Valrozo.ReqMan.References.Repositories
{
    /// <summary>
    /// The document categories of a project, kept in the project file. A category that is deleted
    /// is taken off the references that had it, since a reference can only name a saved category.
    /// </summary>
    public sealed class ReferenceTypeRepository : IReferenceTypeRepository
    {
        private readonly IDataContext projectContext;
        private readonly Lazy<ICollection<ReferenceType>> referenceTypes;

        public ReferenceTypeRepository([Dependency("ProjectContext")] IDataContext projectContext)
        {
            Contract.Requires(projectContext != null, "projectContext is null.");

            this.projectContext = projectContext;
            this.referenceTypes = new Lazy<ICollection<ReferenceType>>(Load);
        }

        public ICollection<ReferenceType> GetAll()
        {
            return referenceTypes.Value;
        }

        private ICollection<ReferenceType> Load()
        {
            var items = projectContext.GetRootSet<ReferenceType>();
            items.CollectionChanged += ReferenceTypesChanged;
            return items;
        }

        private void ReferenceTypesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems == null)
                return;

            foreach (var referenceItem in projectContext.GetRootSet<ReferenceItem>().Where(x => e.OldItems.Contains(x.ReferenceType)))
                referenceItem.ReferenceType = null;
        }
    }
}
