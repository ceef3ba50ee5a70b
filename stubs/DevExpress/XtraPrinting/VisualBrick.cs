// Stand-in for DevExpress printing (DevExpress.XtraPrinting.VisualBrick): the brick type that the
// project's own printing helpers name.
namespace DevExpress.XtraPrinting
{
    public class VisualBrick
    {
    }
}
