/*
 * A callback delegate that receives only the sender, with no event arguments.
 */
namespace DevExpress.Xpf.Core {
    public delegate void TimerTick(object sender);
}
