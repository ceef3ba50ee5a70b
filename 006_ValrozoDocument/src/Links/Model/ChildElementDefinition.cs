/*
 * Pairs an XML element name with a factory; DocumentLinks.ReadXElement matches each child node's
 * name against Name and calls Create on the first match.
 */
namespace Valrozo.Document.Links.Model
{
    using System;

    public class ChildElementDefinition<T> 
        where T : LinksCompositeBase
    {
        #region Construction / Destruction

        public ChildElementDefinition(string name, Func<T> create)
        {
            this.Create = create;
            this.Name = name;
        }
        #endregion

        #region Properties

        public Func<T> Create { get; private set;}

        public string Name { get; private set; }

        #endregion
    }
}
