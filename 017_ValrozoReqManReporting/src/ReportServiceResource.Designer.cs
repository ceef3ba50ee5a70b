namespace Valrozo.ReqMan.Reporting.Source
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ReportServiceResource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Valrozo.ReqMan.Reporting.Source.ReportServiceResource", typeof(ReportServiceResource).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ExportToPdfNotSupported
        {
            get { return ResourceManager.GetString("ExportToPdfNotSupported", resourceCulture); }
        }
    
        internal static string PdfFilter
        {
            get { return ResourceManager.GetString("PdfFilter", resourceCulture); }
        }

        internal static string Word2007Filter
        {
            get { return ResourceManager.GetString("Word2007Filter", resourceCulture); }
        }

        internal static string Word972003Filter
        {
            get { return ResourceManager.GetString("Word972003Filter", resourceCulture); }
        }

        internal static string XhtmlFilter
        {
            get { return ResourceManager.GetString("XhtmlFilter", resourceCulture); }
        }
    }
}
