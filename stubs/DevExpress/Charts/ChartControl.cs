// Stands in for the DevExpress WPF chart (DevExpress.Xpf.Charts): a chart control holding one
// two-dimensional XY diagram whose side-by-side bar series draw the rows of the chart's DataSource,
// each row's ArgumentDataMember field along the axis and its ValueDataMember field as the bar.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/charts", "DevExpress.Xpf.Charts")]

namespace DevExpress.Xpf.Charts
{
    public class ChartControl : Control
    {
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(
            "DataSource", typeof(object), typeof(ChartControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty DiagramProperty = DependencyProperty.Register(
            "Diagram", typeof(XYDiagram2D), typeof(ChartControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public object DataSource
        {
            get { return GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        public XYDiagram2D Diagram
        {
            get { return (XYDiagram2D)GetValue(DiagramProperty); }
            set { SetValue(DiagramProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            IEnumerable rows = DataSource as IEnumerable;
            if (rows == null && DataSource is IListSource)
                rows = ((IListSource)DataSource).GetList();
            if (Diagram == null || rows == null || Diagram.Series.Count == 0)
                return;

            Collection<object> items = new Collection<object>();
            foreach (object row in rows)
                items.Add(row);
            if (items.Count == 0)
                return;

            int seriesCount = Diagram.Series.Count;
            double slotWidth = ActualWidth / items.Count;
            double barWidth = slotWidth / (seriesCount + 1);
            double maximum = 1;
            // Bars scale from zero up to the largest value, which is at least 1. Only the argument
            // labels under the slots are drawn, with no value axis or grid, unlike DevExpress,
            // which draws a labelled value axis by default.
            foreach (BarSideBySideSeries2D series in Diagram.Series)
                foreach (object row in items)
                    maximum = Math.Max(maximum, series.ValueOf(row));

            double axisHeight = 16;
            double plotHeight = Math.Max(0, ActualHeight - axisHeight);
            for (int index = 0; index < items.Count; index++)
            {
                for (int seriesIndex = 0; seriesIndex < seriesCount; seriesIndex++)
                {
                    BarSideBySideSeries2D series = Diagram.Series[seriesIndex];
                    double height = plotHeight * series.ValueOf(items[index]) / maximum;
                    double left = index * slotWidth + (seriesIndex + 0.5) * barWidth;
                    drawingContext.DrawRectangle(series.Brush, null, new Rect(left, plotHeight - height, barWidth, height));
                }
                FormattedText label = new FormattedText(Diagram.Series[0].ArgumentOf(items[index]), CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight, new Typeface("Segoe UI"), 10, Brushes.Gray, 1.0);
                drawingContext.DrawText(label, new Point(index * slotWidth + (slotWidth - label.Width) / 2, plotHeight));
            }
        }
    }

    [ContentProperty("Series")]
    public class XYDiagram2D : FrameworkContentElement
    {
        private readonly SeriesCollection series = new SeriesCollection();

        public SeriesCollection Series
        {
            get { return series; }
        }
    }

    /// <summary>
    /// This collection holds only side-by-side bar series, whereas the DevExpress diagram takes
    /// other series kinds as well.
    /// </summary>
    public class SeriesCollection : Collection<BarSideBySideSeries2D>
    {
    }

    public class BarSideBySideSeries2D : FrameworkContentElement
    {
        public BarSideBySideSeries2D()
        {
            // Every series here starts with the same fixed brush, whereas DevExpress colours
            // series from the chart's palette.
            Brush = Brushes.SteelBlue;
        }

        public string ArgumentDataMember { get; set; }
        public string ValueDataMember { get; set; }
        public Brush Brush { get; set; }

        internal string ArgumentOf(object row)
        {
            return Convert.ToString(FieldOf(row, ArgumentDataMember), CultureInfo.CurrentCulture);
        }

        internal double ValueOf(object row)
        {
            double value;
            return double.TryParse(Convert.ToString(FieldOf(row, ValueDataMember), CultureInfo.InvariantCulture),
                NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        private static object FieldOf(object row, string member)
        {
            if (string.IsNullOrEmpty(member))
                return null;
            PropertyDescriptor property = TypeDescriptor.GetProperties(row)[member];
            return property == null ? null : property.GetValue(row);
        }
    }
}
