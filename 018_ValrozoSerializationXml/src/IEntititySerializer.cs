/*
 * Extends ISerializer with two parameterless steps: setting referred items and checking items
 * saved as references.
 */
#region Using Directives
using System.Diagnostics.Contracts;
#endregion

namespace Valrozo.Serialization.Xml
{
    public interface IEntititySerializer : ISerializer
    {
        #region Public Methods

        void CheckIfAllItemsSavedAsReferenceAreSerialized();

        void SetReferedItems();

        #endregion
    }
}
