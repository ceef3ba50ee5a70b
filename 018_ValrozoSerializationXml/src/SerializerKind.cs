/*
 * Kinds a serializer reports: collection, entity object or value object.
 */
#region Using Directives
#endregion

namespace Valrozo.Serialization.Xml
{
    public enum SerializerKind
    {
        Collection,

        EntityObject,

        ValueObject
    }
}
