/*
 * Routed event argument types that carry a theme name, with changed and changing variants sharing
 * one base, plus matching handler delegates that take a DependencyObject sender.
 */
using System.Windows;

namespace DevExpress.Xpf.Core {
    public class ThemeNameRoutedEventArgs : RoutedEventArgs {
        public ThemeNameRoutedEventArgs(string themeName) {
            ThemeName = themeName;
        }
        /// <summary>
        /// Set only through the constructor, so handlers see it as read-only.
        /// </summary>
        public string ThemeName { get; private set; }
    }
    public class ThemeNameChangedRoutedEventArgs : ThemeNameRoutedEventArgs {
        public ThemeNameChangedRoutedEventArgs(string themeName) : base(themeName) { }
    }
    public class ThemeNameChangingRoutedEventArgs : ThemeNameRoutedEventArgs {
        public ThemeNameChangingRoutedEventArgs(string themeName) : base(themeName) { }
    }
    public delegate void ThemeNameChangedRoutedEventHandler(DependencyObject sender, ThemeNameChangedRoutedEventArgs e);
    public delegate void ThemeNameChangingRoutedEventHandler(DependencyObject sender, ThemeNameChangingRoutedEventArgs e);
}
