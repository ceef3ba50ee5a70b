using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

using Valrozo;
using Valrozo.ReqMan.Model;

namespace Valrozo.ReqMan.Infrastructure.UI
{
    /// <summary>
    /// This convertor translates the provided value to a verdict color.
    /// </summary>
    public class VerdictColorConvertor : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param><param name="targetType">The type of the binding target property.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value.If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values that are not a VerdictValue become null here, match none of the verdicts
            // below and get white.
            VerdictValue val = value as VerdictValue;
            if (val == VerdictValue.Open)
            {
                return Brushes.LightGray;
            }

            if (val == VerdictValue.No)
            {
                return new SolidColorBrush(Color.FromRgb(196, 72, 52));
            }

            if (val == VerdictValue.Yes)
            {
                return new SolidColorBrush(Color.FromRgb(135, 171, 45));
            }

            if (val == VerdictValue.NA)
            {
                return new SolidColorBrush(Color.FromRgb(115, 164, 249));
            }

            if (val == VerdictValue.Informative)
            {
                // Informative repeats the NA blue with a white stripe: stops at 0.8 make a hard
                // edge, and the absolute 0..1 mapping scaled by 4 gives a 4-unit diagonal tile
                // that repeats, about 80% blue and 20% white.
                return new LinearGradientBrush
                {
                    MappingMode = BrushMappingMode.Absolute,
                    SpreadMethod = GradientSpreadMethod.Repeat,
                    StartPoint = new Point(0, 0),
                    EndPoint = new Point(1, 1),
                    GradientStops =
                        new GradientStopCollection()
                        {
                            new GradientStop(Color.FromRgb(115, 164, 249), 0.0),
                            new GradientStop(Color.FromRgb(115, 164, 249), 0.8),
                            new GradientStop(Colors.White, 0.8),
                            new GradientStop(Colors.White, 1.0)
                        },
                    Transform = new ScaleTransform(4.0, 4.0)
                };
            }

            // Null, unknown values and verdicts without their own colour are shown white.
            return Brushes.White;
        }

        /// <summary>
        /// Converts a value back; not supported by this convertor.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param><param name="targetType">The type to convert to.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// Never returns.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
