/*
 * Contract for listing all persons or looking one up by id.
 */
using System.Collections.Generic;

namespace Valrozo.ReqMan.Model
{
    public interface IPersonRepository
    {
        ICollection<Person> GetAll();
        Person GetById(string id);
    }
}
