// Stand-in for the Aspose.Words document engine's Document, Section, Body, PageSetup, ControlChar
// and built-in document properties. A document opens a Word template (.docx content) and saves a
// .docx through DocumentFormat.OpenXml; see DocxReader and DocxWriter.
using System;
using System.Drawing.Printing;
using System.IO;

using Aspose.Words.Properties;
using Aspose.Words.Rendering;
using Aspose.Words.Reporting;

namespace Aspose.Words
{
    public static class ControlChar
    {
        public const string PageBreak = "\f";

        internal const string LineBreak = "\v";
    }

    public enum BreakType
    {
        LineBreak
    }

    public class Document : CompositeNode
    {
        /// <summary>
        /// A new document: one section whose body holds one empty paragraph.
        /// </summary>
        public Document()
            : base(null)
        {
            Initialize();
            var section = new Section(this);
            var body = new Body(this);
            body.AppendChild(new Paragraph(this));
            section.AppendChild(body);
            AppendChild(section);
        }

        /// <summary>
        /// Opens a Word document in Office Open XML form (as .docx, or under any other name).
        /// A Word 97-2003 binary file or any other content fails to open.
        /// </summary>
        public Document(string fileName)
            : base(null)
        {
            Initialize();
            DocxReader.Read(this, fileName);
        }

        public override NodeType NodeType
        {
            get { return NodeType.Document; }
        }

        public BuiltInDocumentProperties BuiltInDocumentProperties { get; private set; }

        public MailMerge MailMerge { get; private set; }

        public NodeCollection Sections
        {
            get { return GetChildNodes(NodeType.Section, false); }
        }

        /// <summary>The template's style definitions, carried into the saved document.</summary>
        internal string StylesXml { get; set; }

        /// <summary>The template's list definitions, carried into the saved document.</summary>
        internal string NumberingXml { get; set; }

        /// <summary>
        /// Prints the document's text on the given printer (the default printer when null).
        /// </summary>
        public void Print(PrinterSettings printerSettings)
        {
            using (var printDocument = new AsposeWordsPrintDocument(this))
            {
                if (printerSettings != null)
                {
                    printDocument.PrinterSettings = printerSettings;
                }

                printDocument.Print();
            }
        }

        /// <summary>
        /// Saves as a Word document in Office Open XML form. A .doc file name gets the same content
        /// as a .docx (Word opens it by content); a .pdf or any other file name is not supported.
        /// </summary>
        public void Save(string fileName)
        {
            string extension = Path.GetExtension(fileName).ToLowerInvariant();
            if (extension != ".docx" && extension != ".doc")
            {
                throw new NotSupportedException(String.Format("Saving a document as '{0}' is not supported.", extension));
            }

            DocxWriter.Write(this, fileName);
        }

        private void Initialize()
        {
            BuiltInDocumentProperties = new BuiltInDocumentProperties();
            MailMerge = new MailMerge(this);
        }
    }

    public class Section : CompositeNode
    {
        /// <summary>
        /// A new section has no body.
        /// </summary>
        public Section(Document document)
            : base(document)
        {
            PageSetup = new PageSetup();
        }

        public override NodeType NodeType
        {
            get { return NodeType.Section; }
        }

        public Body Body
        {
            get { return (Body)GetChild(NodeType.Body, 0, false); }
        }

        public PageSetup PageSetup { get; private set; }

        /// <summary>The template's section properties (page size, margins, columns).</summary>
        internal DocumentFormat.OpenXml.Wordprocessing.SectionProperties Properties { get; set; }

        /// <summary>
        /// Moves the body content of the other section to the end of this section's body.
        /// </summary>
        public void AppendContent(Section sourceSection)
        {
            if (sourceSection.Body == null)
            {
                return;
            }

            if (Body == null)
            {
                AppendChild(new Body(Document));
            }

            foreach (Node node in sourceSection.Body.ChildNodes.ToArray())
            {
                Body.AppendChild(node);
            }
        }
    }

    public class Body : CompositeNode
    {
        internal Body(Document document)
            : base(document)
        {
        }

        public override NodeType NodeType
        {
            get { return NodeType.Body; }
        }

        public Paragraph FirstParagraph
        {
            get { return (Paragraph)GetChild(NodeType.Paragraph, 0, false); }
        }
    }

    /// <summary>
    /// Page size and margins in points; an A4 page with 72 point margins unless the template sets
    /// them.
    /// </summary>
    public class PageSetup
    {
        internal PageSetup()
        {
            PageWidth = 595.3;
            PageHeight = 841.9;
            LeftMargin = 72;
            RightMargin = 72;
        }

        public double PageWidth { get; internal set; }

        public double LeftMargin { get; internal set; }

        public double RightMargin { get; internal set; }

        internal double PageHeight { get; set; }
    }
}

namespace Aspose.Words.Properties
{
    public class BuiltInDocumentProperties
    {
        internal BuiltInDocumentProperties()
        {
            Author = Company = Keywords = NameOfApplication = Subject = Title = String.Empty;
        }

        public string Author { get; set; }

        public string Company { get; set; }

        public string Keywords { get; set; }

        public string NameOfApplication { get; set; }

        public string Subject { get; set; }

        public string Title { get; set; }
    }
}
