// Stand-in for the Aspose.Words document engine's tables and their formatting: Table, Row, Cell,
// CellFormat, RowFormat, borders and shading. Widths, paddings and heights are in points.
using System.Drawing;

using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    /// <summary>
    /// Table, row and cell formats here are plain property holders, each copied field by field
    /// through CopyFrom. A Border marks itself through IsCleared when ClearFormatting runs, and any
    /// setter removes that mark again.
    /// </summary>
    public enum HeightRule
    {
        AtLeast,
        Exactly,
        Auto
    }

    /// <summary>
    /// Only three orientations exist in this stub, while the Aspose.Words TextOrientation also has
    /// far-east variants such as VerticalFarEast.
    /// </summary>
    public enum TextOrientation
    {
        Horizontal,
        Upward,
        Downward
    }

    /// <summary>
    /// Only six line styles exist in this stub, while the Aspose.Words LineStyle has many more,
    /// such as triple and wave lines.
    /// </summary>
    public enum LineStyle
    {
        None,
        Single,
        Thick,
        Double,
        Dot,
        DashSmallGap
    }

    /// <summary>
    /// One border line. A border cleared with ClearFormatting is drawn as no line even where the
    /// table has lines; a border never set takes the table's line.
    /// </summary>
    public class Border
    {
        private Color color = Color.Empty;
        private double distanceFromText;
        private LineStyle lineStyle;
        private double lineWidth;
        private bool shadow;

        internal Border()
        {
        }

        public Color Color
        {
            get { return color; }
            set { color = value; IsCleared = false; }
        }

        public double DistanceFromText
        {
            get { return distanceFromText; }
            set { distanceFromText = value; IsCleared = false; }
        }

        public LineStyle LineStyle
        {
            get { return lineStyle; }
            set { lineStyle = value; IsCleared = false; }
        }

        /// <summary>A width set on a border without a line gives it a single line.</summary>
        public double LineWidth
        {
            get { return lineWidth; }
            set
            {
                lineWidth = value;
                IsCleared = false;
                if (value > 0 && lineStyle == LineStyle.None)
                {
                    lineStyle = LineStyle.Single;
                }
            }
        }

        public bool Shadow
        {
            get { return shadow; }
            set { shadow = value; IsCleared = false; }
        }

        internal bool IsCleared { get; private set; }

        public void ClearFormatting()
        {
            color = Color.Empty;
            distanceFromText = 0;
            lineStyle = LineStyle.None;
            lineWidth = 0;
            shadow = false;
            IsCleared = true;
        }

        internal void CopyFrom(Border source)
        {
            color = source.color;
            distanceFromText = source.distanceFromText;
            lineStyle = source.lineStyle;
            lineWidth = source.lineWidth;
            shadow = source.shadow;
            IsCleared = source.IsCleared;
        }
    }

    /// <summary>
    /// The four borders of a cell or row. Setting a property sets it on all four; reading it reads
    /// the top border.
    /// </summary>
    public class BorderCollection
    {
        internal BorderCollection()
        {
            Top = new Border();
            Left = new Border();
            Bottom = new Border();
            Right = new Border();
        }

        public Border Top { get; private set; }

        public Border Left { get; private set; }

        public Border Bottom { get; private set; }

        public Border Right { get; private set; }

        public Color Color
        {
            get { return Top.Color; }
            set { foreach (Border border in All) border.Color = value; }
        }

        public double DistanceFromText
        {
            get { return Top.DistanceFromText; }
            set { foreach (Border border in All) border.DistanceFromText = value; }
        }

        public LineStyle LineStyle
        {
            get { return Top.LineStyle; }
            set { foreach (Border border in All) border.LineStyle = value; }
        }

        public double LineWidth
        {
            get { return Top.LineWidth; }
            set { foreach (Border border in All) border.LineWidth = value; }
        }

        public bool Shadow
        {
            get { return Top.Shadow; }
            set { foreach (Border border in All) border.Shadow = value; }
        }

        internal Border[] All
        {
            get { return new[] { Top, Left, Bottom, Right }; }
        }

        public void ClearFormatting()
        {
            foreach (Border border in All)
            {
                border.ClearFormatting();
            }
        }

        internal void CopyFrom(BorderCollection source)
        {
            for (int index = 0; index < 4; index++)
            {
                All[index].CopyFrom(source.All[index]);
            }
        }
    }

    /// <summary>
    /// Cell shading: the background colour fills the cell.
    /// </summary>
    public class Shading
    {
        internal Shading()
        {
            ClearFormatting();
        }

        public Color BackgroundPatternColor { get; set; }

        public Color ForegroundPatternColor { get; set; }

        public void ClearFormatting()
        {
            BackgroundPatternColor = Color.Empty;
            ForegroundPatternColor = Color.Empty;
        }

        internal void CopyFrom(Shading source)
        {
            BackgroundPatternColor = source.BackgroundPatternColor;
            ForegroundPatternColor = source.ForegroundPatternColor;
        }
    }
}

namespace Aspose.Words.Tables
{
    public enum CellMerge
    {
        None,
        First,
        Previous
    }

    public enum CellVerticalAlignment
    {
        Top,
        Center,
        Bottom
    }

    public class Table : CompositeNode
    {
        /// <summary>
        /// The constructor is internal in this stub, unlike Aspose.Words, where callers may create
        /// a Table, Row or Cell with new.
        /// </summary>
        internal Table(Document document)
            : base(document)
        {
        }

        public override NodeType NodeType
        {
            get { return NodeType.Table; }
        }

        /// <summary>The template's table properties; null for a table built by DocumentBuilder.</summary>
        internal W.TableProperties Properties { get; set; }

        internal W.TableGrid Grid { get; set; }
    }

    public class Row : CompositeNode
    {
        internal Row(Document document)
            : base(document)
        {
            RowFormat = new RowFormat();
        }

        public override NodeType NodeType
        {
            get { return NodeType.Row; }
        }

        public RowFormat RowFormat { get; private set; }

        internal W.TableRowProperties Properties { get; set; }
    }

    public class Cell : CompositeNode
    {
        internal Cell(Document document)
            : base(document)
        {
            CellFormat = new CellFormat();
        }

        public override NodeType NodeType
        {
            get { return NodeType.Cell; }
        }

        public CellFormat CellFormat { get; private set; }

        public Row ParentRow
        {
            get { return ParentNode as Row; }
        }

        internal W.TableCellProperties Properties { get; set; }
    }

    /// <summary>
    /// Cell formatting. A width of 0 lets the cell size itself to its content.
    /// </summary>
    public class CellFormat
    {
        internal CellFormat()
        {
            Borders = new BorderCollection();
            Shading = new Shading();
            LeftPadding = 5.4;
            RightPadding = 5.4;
            WrapText = true;
        }

        public BorderCollection Borders { get; private set; }

        public Shading Shading { get; private set; }

        public double Width { get; set; }

        public double LeftPadding { get; set; }

        public double TopPadding { get; set; }

        public double RightPadding { get; set; }

        public double BottomPadding { get; set; }

        public TextOrientation Orientation { get; set; }

        public CellVerticalAlignment VerticalAlignment { get; set; }

        public CellMerge HorizontalMerge { get; set; }

        public CellMerge VerticalMerge { get; set; }

        public bool FitText { get; set; }

        public bool WrapText { get; set; }

        internal void CopyFrom(CellFormat source)
        {
            Borders.CopyFrom(source.Borders);
            Shading.CopyFrom(source.Shading);
            Width = source.Width;
            LeftPadding = source.LeftPadding;
            TopPadding = source.TopPadding;
            RightPadding = source.RightPadding;
            BottomPadding = source.BottomPadding;
            Orientation = source.Orientation;
            VerticalAlignment = source.VerticalAlignment;
            HorizontalMerge = source.HorizontalMerge;
            VerticalMerge = source.VerticalMerge;
            FitText = source.FitText;
            WrapText = source.WrapText;
        }
    }

    /// <summary>
    /// Row formatting. The borders of a built table's first row are its grid lines.
    /// </summary>
    public class RowFormat
    {
        internal RowFormat()
        {
            Borders = new BorderCollection();
            AllowAutoFit = true;
            AllowBreakAcrossPages = true;
            HeightRule = HeightRule.Auto;
        }

        public BorderCollection Borders { get; private set; }

        public bool AllowAutoFit { get; set; }

        public bool AllowBreakAcrossPages { get; set; }

        /// <summary>A heading row repeats at the top of each page the table spans.</summary>
        public bool HeadingFormat { get; set; }

        public double Height { get; set; }

        public HeightRule HeightRule { get; set; }

        internal void CopyFrom(RowFormat source)
        {
            Borders.CopyFrom(source.Borders);
            AllowAutoFit = source.AllowAutoFit;
            AllowBreakAcrossPages = source.AllowBreakAcrossPages;
            HeadingFormat = source.HeadingFormat;
            Height = source.Height;
            HeightRule = source.HeightRule;
        }
    }
}
