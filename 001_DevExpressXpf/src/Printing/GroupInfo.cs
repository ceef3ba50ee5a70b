/*
 * Describes how one printed group looks: header and footer data templates plus print options, with
 * a collection type that raises change notifications as groups are added or removed. The shorter
 * constructors chain to the fullest one, leaving any omitted template null.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;

namespace DevExpress.Xpf.Printing {
    public class GroupInfo {
        [Description("Provides access to options which define how a group should be printed.")]
        public GroupPrintOptions PrintOptions { get; private set; }
        [Description("Gets or sets a template which defines how data is represented in the group header area.")]
        public DataTemplate HeaderTemplate { get; set; }
        [Description(" [To be supplied] ")]
        public DataTemplate FooterTemplate { get; set; }
        public GroupInfo() : this(null) { }
        public GroupInfo(DataTemplate headerTemplate) : this(headerTemplate, null) { }
        /// <summary>
        /// Only this path creates fresh GroupPrintOptions; passing null to the four-argument
        /// constructor leaves PrintOptions null.
        /// </summary>
        public GroupInfo(DataTemplate headerTemplate, DataTemplate footerTemplate) : this(headerTemplate, footerTemplate, new GroupPrintOptions()) {}
        public GroupInfo(DataTemplate headerTemplate, DataTemplate footerTemplate, GroupPrintOptions printOptions) {
            HeaderTemplate = headerTemplate;
            FooterTemplate = footerTemplate;
            PrintOptions = printOptions;
        }
    }

    public class GroupInfoCollection : ObservableCollection<GroupInfo> {
    }
}
