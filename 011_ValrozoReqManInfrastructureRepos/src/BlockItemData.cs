/*
 * Base type for block items that each render one XAML element.
 */
namespace Valrozo.ReqMan.Infrastructure.Repositories
{
    using System.Xml.Linq;

    public abstract class BlockItemData
    {
        public abstract XElement ToXamlElement();
    }
}
