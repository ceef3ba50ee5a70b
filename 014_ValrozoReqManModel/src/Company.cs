using System;

namespace Valrozo.ReqMan.Model
{
    public class Company : ModelBase
    {
        /// <summary>
        /// A new company gets its own id, which other records use to refer to it.
        /// </summary>
        public Company()
        {
            Id = Guid.NewGuid().ToString();
        }

        public string Address { get; set; }
        public string BusinessName { get; set; }
        public string EmailAddress { get; set; }
        public string FaxNumber { get; set; }
        public string TelephoneNumber { get; set; }
        public string Website { get; set; }
    }
}
