// Stand-in for the Aspose.Words document engine's fields. A field is a run of nodes inside a
// paragraph: FieldStart, runs holding the field code, FieldSeparator, runs holding the result,
// FieldEnd. MERGEFIELD fields are merge fields; "Image:Name" names an image merge field.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Aspose.Words.Fields
{
    public enum FieldType
    {
        FieldNone,
        FieldMergeField,
        FieldHyperlink
    }

    public abstract class FieldChar : Inline
    {
        internal FieldChar(Document document, FieldType fieldType)
            : base(document)
        {
            FieldType = fieldType;
        }

        public FieldType FieldType { get; internal set; }
    }

    public class FieldStart : FieldChar
    {
        internal FieldStart(Document document, FieldType fieldType)
            : base(document, fieldType)
        {
        }

        public override NodeType NodeType
        {
            get { return NodeType.FieldStart; }
        }
    }

    public class FieldSeparator : FieldChar
    {
        internal FieldSeparator(Document document, FieldType fieldType)
            : base(document, fieldType)
        {
        }

        public override NodeType NodeType
        {
            get { return NodeType.FieldSeparator; }
        }
    }

    public class FieldEnd : FieldChar
    {
        internal FieldEnd(Document document, FieldType fieldType)
            : base(document, fieldType)
        {
        }

        public override NodeType NodeType
        {
            get { return NodeType.FieldEnd; }
        }
    }

    /// <summary>
    /// Reads, inserts and removes fields in the node tree.
    /// </summary>
    internal static class FieldCode
    {
        internal const string ImagePrefix = "Image:";

        /// <summary>The field code: the text of the runs that follow the field start.</summary>
        internal static string GetCode(FieldStart fieldStart)
        {
            string code = String.Empty;
            for (var run = fieldStart.NextSibling as Run; run != null; run = run.NextSibling as Run)
            {
                code += run.Text;
            }

            return code;
        }

        internal static FieldType GetFieldType(string code)
        {
            string keyword = Tokens(code).FirstOrDefault() ?? String.Empty;
            if (keyword.Equals("MERGEFIELD", StringComparison.OrdinalIgnoreCase))
            {
                return FieldType.FieldMergeField;
            }

            return keyword.Equals("HYPERLINK", StringComparison.OrdinalIgnoreCase) ? FieldType.FieldHyperlink : FieldType.FieldNone;
        }

        /// <summary>The name of a merge field, e.g. "Title" for " MERGEFIELD  Title  \* MERGEFORMAT ".</summary>
        internal static string GetMergeFieldName(FieldStart fieldStart)
        {
            return fieldStart.FieldType == FieldType.FieldMergeField ? GetMergeFieldName(GetCode(fieldStart)) : null;
        }

        internal static string GetMergeFieldName(string code)
        {
            if (GetFieldType(code) != FieldType.FieldMergeField)
            {
                return null;
            }

            string name = Tokens(code).Skip(1).FirstOrDefault();
            return name == null ? null : name.Trim('"');
        }

        /// <summary>
        /// True when the merge field has the name, or is the image merge field of that name.
        /// </summary>
        internal static bool HasName(string mergeFieldName, string name)
        {
            if (mergeFieldName == null)
            {
                return false;
            }

            if (mergeFieldName.StartsWith(ImagePrefix, StringComparison.OrdinalIgnoreCase))
            {
                mergeFieldName = mergeFieldName.Substring(ImagePrefix.Length);
            }

            return mergeFieldName.Equals(name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Inserts a whole field (start, code, separator, result, end) before the reference node.
        /// </summary>
        internal static void Insert(CompositeNode paragraph, Node refNode, string code, string result, Font font)
        {
            Document document = paragraph.Document;
            FieldType fieldType = GetFieldType(code);
            var nodes = new List<Inline>
                            {
                                new FieldStart(document, fieldType),
                                new Run(document, code),
                                new FieldSeparator(document, fieldType),
                                new Run(document, result),
                                new FieldEnd(document, fieldType)
                            };
            foreach (Inline node in nodes)
            {
                node.Font.CopyFrom(font);
                paragraph.InsertBefore(node, refNode);
            }
        }

        /// <summary>
        /// Removes the field from its start to its end (nested fields included) and returns the
        /// node that followed it.
        /// </summary>
        internal static Node Remove(FieldStart fieldStart)
        {
            int depth = 0;
            Node node = fieldStart;
            while (node != null)
            {
                Node next = node.NextSibling;
                if (node.NodeType == NodeType.FieldStart)
                {
                    depth++;
                }
                else if (node.NodeType == NodeType.FieldEnd)
                {
                    depth--;
                }

                node.Remove();
                node = next;
                if (depth == 0)
                {
                    break;
                }
            }

            return node;
        }

        /// <summary>
        /// The node whose formatting merged text takes over: the first run of the field's result,
        /// else the field start.
        /// </summary>
        internal static Inline GetResultFormat(FieldStart fieldStart)
        {
            for (Node node = fieldStart.NextSibling; node != null && node.NodeType != NodeType.FieldEnd; node = node.NextSibling)
            {
                if (node.NodeType == NodeType.FieldSeparator && node.NextSibling is Run)
                {
                    return (Run)node.NextSibling;
                }
            }

            return fieldStart;
        }

        /// <summary>
        /// The paragraph's child nodes, each with whether it stands in a field code (between a field
        /// start and its separator or end).
        /// </summary>
        internal static IEnumerable<KeyValuePair<Node, bool>> MarkFieldCodes(CompositeNode paragraph)
        {
            var inCode = new Stack<bool>();
            foreach (Node node in paragraph.ChildNodes.ToArray())
            {
                if (node.NodeType == NodeType.FieldSeparator && inCode.Count > 0)
                {
                    inCode.Pop();
                    inCode.Push(false);
                }
                else if (node.NodeType == NodeType.FieldEnd && inCode.Count > 0)
                {
                    inCode.Pop();
                }

                yield return new KeyValuePair<Node, bool>(node, inCode.Contains(true));
                if (node.NodeType == NodeType.FieldStart)
                {
                    inCode.Push(true);
                }
            }
        }

        private static IEnumerable<string> Tokens(string code)
        {
            return code.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
