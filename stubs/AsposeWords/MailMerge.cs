// Stand-in for the Aspose.Words document engine's mail merge: fills the document's MERGEFIELD
// fields with values by field name, calling the field-merging callback for each field merged.
using System;

using Aspose.Words.Fields;

namespace Aspose.Words.Reporting
{
    public interface IFieldMergingCallback
    {
        void FieldMerging(FieldMergingArgs args);

        void ImageFieldMerging(ImageFieldMergingArgs args);
    }

    public abstract class FieldMergingArgsBase
    {
        internal FieldMergingArgsBase(Document document, string fieldName, object fieldValue)
        {
            Document = document;
            FieldName = fieldName;
            FieldValue = fieldValue;
        }

        public Document Document { get; private set; }

        /// <summary>The merge field's name, without the "Image:" prefix of an image field.</summary>
        public string FieldName { get; private set; }

        public object FieldValue { get; set; }
    }

    public class FieldMergingArgs : FieldMergingArgsBase
    {
        internal FieldMergingArgs(Document document, string fieldName, object fieldValue)
            : base(document, fieldName, fieldValue)
        {
        }
    }

    public class ImageFieldMergingArgs : FieldMergingArgsBase
    {
        internal ImageFieldMergingArgs(Document document, string fieldName, object fieldValue)
            : base(document, fieldName, fieldValue)
        {
        }
    }

    public class MailMerge
    {
        private readonly Document document;

        internal MailMerge(Document document)
        {
            this.document = document;
        }

        public IFieldMergingCallback FieldMergingCallback { get; set; }

        /// <summary>
        /// Merges each merge field whose name (case ignored) is among the names with the value at the
        /// same index. A text field is replaced by the value's text in the field result's formatting.
        /// An "Image:Name" field is handed to the callback's ImageFieldMerging, which may put a
        /// picture in its place; the field is then removed. Fields of other names stay.
        /// </summary>
        public void Execute(string[] fieldNames, object[] values)
        {
            foreach (FieldStart fieldStart in document.GetChildNodes(NodeType.FieldStart, true).ToArray())
            {
                string mergeFieldName = FieldCode.GetMergeFieldName(fieldStart);
                int index = Array.FindIndex(fieldNames, name => FieldCode.HasName(mergeFieldName, name));
                if (fieldStart.ParentNode == null || index < 0)
                {
                    continue;
                }

                if (mergeFieldName.StartsWith(FieldCode.ImagePrefix, StringComparison.OrdinalIgnoreCase))
                {
                    if (FieldMergingCallback != null)
                    {
                        FieldMergingCallback.ImageFieldMerging(new ImageFieldMergingArgs(document, fieldNames[index], values[index]));
                    }

                    if (fieldStart.ParentNode != null)
                    {
                        FieldCode.Remove(fieldStart);
                    }

                    continue;
                }

                var args = new FieldMergingArgs(document, fieldNames[index], values[index]);
                if (FieldMergingCallback != null)
                {
                    FieldMergingCallback.FieldMerging(args);
                }

                CompositeNode parent = fieldStart.ParentNode;
                if (parent != null)
                {
                    var run = new Run(document, Convert.ToString(args.FieldValue) ?? String.Empty);
                    Inline format = FieldCode.GetResultFormat(fieldStart);
                    run.Font.CopyFrom(format.Font);
                    run.Properties = format.Properties;
                    parent.InsertBefore(run, FieldCode.Remove(fieldStart));
                }
            }
        }
    }
}
