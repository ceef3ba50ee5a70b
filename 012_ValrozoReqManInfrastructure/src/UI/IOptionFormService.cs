namespace Valrozo.ReqMan.Infrastructure.UI
{
    /// <summary>
    /// Service that shows the options form
    /// </summary>
    public interface IOptionFormService
    {
        /// <summary>
        /// Returns void, so callers get no accepted or cancelled result.
        /// </summary>
        void ShowOptionsForm();
    }
}
