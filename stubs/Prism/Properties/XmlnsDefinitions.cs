// Stand-in for Prism 4: the XAML namespace under which the Prism regions are used in markup.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.codeplex.com/prism", "Microsoft.Practices.Prism.Regions")]
