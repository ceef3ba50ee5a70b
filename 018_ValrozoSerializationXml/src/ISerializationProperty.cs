/*
 * Describes one serializable property of T: its name, item type, collection and primitive flags,
 * constructor parameter index, and whether it maps to an XML attribute, element or content. Its
 * methods read values from XML and write them to XML.
 */
#region Using Directives
using System;
using System.Diagnostics.Contracts;
using System.Xml.Linq;
#endregion

namespace Valrozo.Serialization.Xml
{
    public interface ISerializationProperty<T>
    {
        #region Public Properties

        int ConstructorParameterIndex { get; }

        bool IsCollection { get; }

        bool IsPrimative { get; }

        Type ItemType { get; }

        string Name { get; }

        SerializerXmlNodeType XmlNodeType { get; }

        #endregion

        #region Public Methods

        object GetDefaultPropertyValue();

        object ReadXml(XObject xobject);

        void ReadXmlAndSetPropertyOnTarget(XObject xobject, T target);

        XObject WriteValueOfPropertyToXml(T sourceObject, Type currentRootType);

        #endregion
    }
}
