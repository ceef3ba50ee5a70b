namespace Valrozo.ReqMan.Core.Wpf.Resource
{
    using System.Resources;

    /// <summary>
    /// The localized strings of the report options view.
    /// </summary>
    internal static class ReportOptionsView
    {
        private static readonly ResourceManager ResourceManager = new ResourceManager("Valrozo.ReqMan.Core.Wpf.Resource.ReportOptionsView", typeof(ReportOptionsView).Assembly);

        internal static string Caption
        {
            get { return ResourceManager.GetString("Caption"); }
        }

        internal static string Tooltip
        {
            get { return ResourceManager.GetString("Tooltip"); }
        }
    }
}
