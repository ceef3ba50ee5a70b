using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using Unity;
using Valrozo.ReqMan.References.Model;
using Valrozo.Serialization.Xml;

namespace Valrozo.ReqMan.References.Repositories
{
    /// <summary>
    /// The document categories of a project, kept in the project file.
    /// </summary>
    public sealed class ReferenceTypeRepository : IReferenceTypeRepository
    {
        private readonly Lazy<ICollection<ReferenceType>> referenceTypes;

        public ReferenceTypeRepository([Dependency("ProjectContext")] IDataContext projectContext)
        {
            Contract.Requires(projectContext != null, "projectContext is null.");

            this.referenceTypes = new Lazy<ICollection<ReferenceType>>(() => projectContext.GetRootSet<ReferenceType>());
        }

        public ICollection<ReferenceType> GetAll()
        {
            return referenceTypes.Value;
        }
    }
}
