/*
 * Gathers the names of shell regions, panes and panels as string constants, so code that registers
 * or finds them shares one spelling.
 */
namespace Valrozo.ReqMan.Infrastructure.UI
{
    public static class ShellRegionNames
    {
        /// <summary>
        /// These are const, so their values are compiled into callers; changing one means
        /// rebuilding every assembly that uses it.
        /// </summary>
        public const string CommentsPane = "CommentsPane";
        public const string DocumentPane = "DocumentPane";
        public const string FileMenuRegion = "FileMenuRegion";
        public const string HelpMenuRegion = "HelpMenuRegion";
        public const string MainRegion = "MainRegion";
        /// <summary>
        /// The value, "MainWorkspace", differs from the constant's name; any match is on the value.
        /// </summary>
        public const string MainviewWorkspaceRegion = "MainWorkspace";
        public const string ProductInfoPane = "ProductInfoPane";
        public const string ProductInformationRegion = "ProductInformationRegion";
        public const string ReportOptionsPane = "ReportOptionsPane";
        public const string RequirementNavigationPane = "RequirementNavigationPane";
        public const string VerdictPane = "VerdictPane";

        public const string ReferencesPanel = "ReferencesPanel";
        public const string AssessmentPanel1 = "AssessmentPanel1";
        public const string AssessmentPanel2 = "AssessmentPanel2";


        /// <summary>
        /// Names a tab control in the options view rather than a shell pane or region.
        /// </summary>
        public const string OptionsViewTabControl = "OptionsViewTabControl";
    }
}
