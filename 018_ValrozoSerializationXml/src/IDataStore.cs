/*
 * Declares a store of named resources: once opened for reading or writing, it checks, loads, saves
 * or removes resources by name as XML documents or raw bytes, and Close ends the session; FileName
 * selects the backing file.
 */
#region Using Directives
using System.Xml.Linq;
#endregion

namespace Valrozo.Serialization.Xml
{
    public interface IDataStore
    {
        #region Public Properties

        bool CanRead { get; }

        bool CanWrite { get; }

        string FileName { get; set; }

        #endregion

        #region Public Methods

        void Close();

        bool Exists(string resourceName);

        byte[] LoadBytes(string resourceName);

        XDocument LoadDocument(string resourceName);

        void OpenForReading();

        void OpenForWriting();

        void Remove(string resourceName);

        void SaveBytes(byte[] data, string resourceName);

        void SaveDocument(XDocument document, string resourceName);

        #endregion
    }
}
