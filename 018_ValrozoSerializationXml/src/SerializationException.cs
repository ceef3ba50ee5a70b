namespace Valrozo.Serialization.Xml
{
    using System;

    /// <summary>
    /// Raised when items cannot be serialized or deserialized by the data layer.
    /// </summary>
    [Serializable]
    public class SerializationException : Exception
    {
        public SerializationException(string message)
            : base(message)
        {
        }
    }
}
