/*
 * Where a property's value goes in XML: attribute, element or content.
 */
#region Using Directives
using System;
#endregion

namespace Valrozo.Serialization.Xml
{
    public enum SerializerXmlNodeType
    {
        Attribute,

        Element,

        Content
    }
}
