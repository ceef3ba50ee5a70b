using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;

namespace Valrozo.ReqMan.Core.Wpf.Views
{
    /// <summary>
    /// Turns the content of a document part (its block elements as XAML) into a flow document to
    /// show; no content gives no document.
    /// </summary>
    public class DocumentXamlConvertor : IValueConverter
    {
        private const string STR_SectionFormat =
            "<Section xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">{0}</Section>";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var xaml = value as string;
            if (string.IsNullOrEmpty(xaml))
            {
                return null;
            }

            return new FlowDocument((Section)XamlReader.Parse(string.Format(STR_SectionFormat, xaml)));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
