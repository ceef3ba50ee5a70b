// Stand-in for DevExpress WPF (DevExpress.Xpf.Printing): the print option and row types that the
// project's own printing helpers name.
namespace DevExpress.Xpf.Printing
{
    public class GroupPrintOptions
    {
    }

    public class RowViewInfo
    {
    }
}
