/*
 * Declares a contract that returns the collection of reference types.
 */
using System.Collections.Generic;

namespace Valrozo.ReqMan.References.Model
{
	public interface IReferenceTypeRepository
	{
		ICollection<ReferenceType> GetAll();
	}
}
