/*
 * Holds a file name together with an XML document; the constructor sets both once, and the two
 * getters return them unchanged.
 */
using System.Xml.Linq;

namespace Valrozo.Document.Presentation
{
    public class ChunkInfo
    {
        private XDocument document;
        private string fileName;

        public ChunkInfo(string fileName, XDocument document)
        {
            this.fileName = fileName;
            this.document = document;
        }

        public XDocument Document
        {
            get
            {
                return this.document;
            }
        }

        public string FileName
        {
            get
            {
                return this.fileName;
            }
        }
    }
}
