// Stand-in for the Aspose.Words document engine's shapes: a picture inserted by DocumentBuilder
// (saved as an inline PNG picture) or a text box. Sizes are in points.
namespace Aspose.Words.Drawing
{
    public enum ShapeType
    {
        Image,
        TextBox
    }

    public class Shape : CompositeNode
    {
        internal Shape(Document document, ShapeType shapeType)
            : base(document)
        {
            ShapeType = shapeType;
            TextBox = new TextBox();
        }

        public override NodeType NodeType
        {
            get { return NodeType.Shape; }
        }

        public ShapeType ShapeType { get; private set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public TextBox TextBox { get; private set; }

        /// <summary>The picture of an image shape, as PNG.</summary>
        internal byte[] ImageData { get; set; }
    }

    public class TextBox
    {
        internal TextBox()
        {
        }

        public double InternalMarginTop { get; set; }

        public double InternalMarginLeft { get; set; }

        public double InternalMarginBottom { get; set; }

        public double InternalMarginRight { get; set; }
    }
}
