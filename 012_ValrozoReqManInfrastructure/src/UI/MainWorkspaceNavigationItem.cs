namespace Valrozo.ReqMan.Infrastructure.UI
{
    /// <summary>
    /// An entry of the main workspace's navigation: the view it navigates to, how it is shown and
    /// where it stands among the other entries.
    /// </summary>
    public class MainWorkspaceNavigationItem
    {
        public MainWorkspaceNavigationItem(string imageUri, string caption, string tooltip, string viewName, int index)
        {
            ImageUri = imageUri;
            Caption = caption;
            Tooltip = tooltip;
            ViewName = viewName;
            Index = index;
        }

        /// <summary>
        /// Pack URI of the entry's image.
        /// </summary>
        public string ImageUri { get; private set; }

        public string Caption { get; private set; }

        public string Tooltip { get; private set; }

        /// <summary>
        /// The name the view is registered under in the container, and navigated to.
        /// </summary>
        public string ViewName { get; private set; }

        /// <summary>
        /// Entries are shown in ascending order of this value.
        /// </summary>
        public int Index { get; private set; }
    }
}
