/*
 * Exposes the persons stored in the project data context. The root set is fetched once, on first
 * use, and reused for every later call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using Valrozo.ReqMan.Model;
using Valrozo.Serialization.Xml;
using Unity;

namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    public sealed class PersonRepository : IPersonRepository
    {
		private readonly Lazy<ICollection<Person>> persons;

		public PersonRepository([Dependency("ProjectContext")] IDataContext projectContext)
		{
			Contract.Requires(projectContext != null, "projectContext is null.");

		    this.persons = new Lazy<ICollection<Person>>(() => projectContext.GetRootSet<Person>());
		}

		#region IPersonRepository Members

	    public ICollection<Person> GetAll()
	    {
	        return this.persons.Value;
	    }

	    public Person GetById(string id)
	    {
	        // Scans the set in order using ordinal string equality and returns null when no person
	        // has that Id.
	        return this.persons.Value.FirstOrDefault(x => x.Id == id);
	    }

	    #endregion
    }
}
