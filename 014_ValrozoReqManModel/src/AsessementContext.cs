using System;

namespace Valrozo.ReqMan.Model
{
    /// <summary>
    /// What is assessed: the manufacturer, the product and the scope of the assessment.
    /// </summary>
    public class AsessementContext : ModelBase
    {
        public AsessementContext()
        {
            Id = Guid.NewGuid().ToString();
        }

        public Company Manufacturer { get; set; }
        public Product Product { get; set; }
        public string Scope { get; set; }

        /// <summary>
        /// A shallow copy: the copy's manufacturer and product are the same objects.
        /// </summary>
        public AsessementContext Clone()
        {
            return (AsessementContext)MemberwiseClone();
        }
    }
}
