using System;

namespace Valrozo.ReqMan.Model
{
    public class Product : ModelBase
    {
        /// <summary>
        /// A new product gets its own id, which other records use to refer to it.
        /// </summary>
        public Product()
        {
            Id = Guid.NewGuid().ToString();
        }

        public string CommercialName { get; set; }
        public string Function { get; set; }
        public string Model { get; set; }
        public AttachedFileInfo ProductImage { get; set; }
        public string ProductName { get; set; }
        public string SerialNumber { get; set; }
        public string Serie { get; set; }
        public int YearOfManufacturing { get; set; }
    }
}
