/*
 * A Button subclass, hidden from editor browsing, that registers its own type as default style key
 * so themes can style it separately.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Core {
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MyButton : Button, ISupportThemePersistance {
        static MyButton() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MyButton), new FrameworkPropertyMetadata(typeof(MyButton)));
        }
    }
}
