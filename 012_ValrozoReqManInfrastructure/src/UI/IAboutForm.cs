namespace Valrozo.ReqMan.Infrastructure.UI
{
    /// <summary>
    /// Interface for the AboutForm view. 
    /// </summary>
    public interface IAboutForm
    {
        /// <summary>
        /// The result is nullable, so handle null separately from true and false.
        /// </summary>
        bool? ShowDialog();
    }
}
