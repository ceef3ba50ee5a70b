// Stand-in for DevExpress WPF (DevExpress.Xpf.Core): the theme of the application's DevExpress
// controls (and the mark of controls whose theme is kept), which the plain controls of this
// stand-in only record.
namespace DevExpress.Xpf.Core
{
    public static class ThemeManager
    {
        public static string ApplicationThemeName { get; set; }
    }

    public interface ISupportThemePersistance
    {
    }
}
