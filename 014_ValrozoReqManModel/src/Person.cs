namespace Valrozo.ReqMan.Model
{
    public class Person : ModelBase
    {
        public string CompanyName { get; set; }
        public string FirstName { get; set; }

        /// <summary>
        /// First and last name with a space between; a missing part is left out.
        /// </summary>
        public string FullName
        {
            get { return string.Join(" ", new[] { FirstName, LastName }).Trim(); }
        }

        public string LastName { get; set; }
    }
}
