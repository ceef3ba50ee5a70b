/*
 * Saves and loads a flat key/value configuration as setup.xml, in the folder that GetCurrPath
 * finds for the executing assembly's first module. WriteXml writes each Hashtable entry as one
 * element under a Configuration root, named by the key's ToString and holding the value's
 * ToString. ReadXml collects each element whose next node is text, so keys and values always come
 * back as strings.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Text;
using System.Xml;
using System.IO;

namespace TelServer
{
    class SetupXml
    {
        public int WriteXml(Hashtable ht)
        {
            IDictionaryEnumerator en = ht.GetEnumerator();
            XmlTextWriter xmlWr = null;

            // The writer creates setup.xml and replaces any earlier file before anything is
            // written.
            xmlWr = new XmlTextWriter(string.Format(@"{0}\setup.xml", GetCurrPath()), Encoding.UTF8);
            xmlWr.Formatting = Formatting.Indented;
            xmlWr.WriteStartDocument();
            xmlWr.WriteStartElement("Configuration");

            while (en.MoveNext())
            {
                xmlWr.WriteElementString(en.Key.ToString(), en.Value.ToString());
            }

            xmlWr.WriteEndElement();
            xmlWr.WriteEndDocument();

            xmlWr.Flush();
            xmlWr.Close();
            return 0;
        }
        public string GetCurrPath()
        {
            string path = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
            // Cutting at the last separator leaves the folder with no trailing separator, so
            // callers add their own backslash.
            int pos = path.LastIndexOf(Path.DirectorySeparatorChar);
            path = path.Substring(0, pos);
            return path;
        }
        public Hashtable ReadXml()
        {
            try
            {
                string elemKey, elemValue;
                Hashtable ht = new Hashtable();

                using (XmlTextReader xmlRdr = new XmlTextReader(string.Format(@"{0}\setup.xml", GetCurrPath())))
                {
                    xmlRdr.XmlResolver = null;
                    while (xmlRdr.Read())
                    {
                        if (xmlRdr.NodeType == XmlNodeType.Element)
                        {
                            elemKey = xmlRdr.LocalName;
                            // Reads the node after the start tag and keeps it only if it is text.
                            // Whitespace after the indented root makes the root skip itself; empty
                            // elements are skipped.
                            xmlRdr.Read();
                            if (xmlRdr.NodeType == XmlNodeType.Text)
                            {
                                elemValue = xmlRdr.Value;
                                // A repeated element name makes Add throw, and the catch below
                                // does not handle that.
                                ht.Add(elemKey, elemValue);
                            }
                        }
                    }
                    xmlRdr.Close();
                }
                return ht;
            }
            catch (FileNotFoundException)
            {
                return null;
            }
        }
    }
}
