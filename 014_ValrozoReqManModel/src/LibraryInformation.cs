/*
 * Data holder naming a library by id and integer version, with an optional description.
 */
namespace Valrozo.ReqMan.Model
{
    public class LibraryInformation
    {
        public LibraryInformation()
        {
        }

        /// <summary>
        /// Leaves Description null; only the id and version are set.
        /// </summary>
        public LibraryInformation(string id, int version)
        {
            this.Id = id;
            this.Version = version;
        }

        public string Description { get; set; }
        public string Id { get; set; }
        public int Version { get; set; }
    }
}
