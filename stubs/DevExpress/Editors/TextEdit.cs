// Stand-in for DevExpress WPF (DevExpress.Xpf.Editors.TextEdit): the text editor, here a plain
// WPF text box.
namespace DevExpress.Xpf.Editors
{
    using System.Windows.Controls;

    public class TextEdit : TextBox
    {
    }
}
