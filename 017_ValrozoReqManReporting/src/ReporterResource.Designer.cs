namespace Valrozo.ReqMan.Reporting
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ReporterResource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ReporterResource()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Valrozo.ReqMan.Reporting.Source.Reporter.ReporterResource", typeof(ReporterResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string CannotFindTemplate
        {
            get
            {
                return ResourceManager.GetString("CannotFindTemplate", resourceCulture);
            }
        }

        internal static string CannotOpenTemplateException
        {
            get
            {
                return ResourceManager.GetString("CannotOpenTemplateException", resourceCulture);
            }
        }

        internal static string CopyrightNoticeFormatstring
        {
            get
            {
                return ResourceManager.GetString("CopyrightNoticeFormatstring", resourceCulture);
            }
        }

        internal static string OpenReportException
        {
            get
            {
                return ResourceManager.GetString("OpenReportException", resourceCulture);
            }
        }

        internal static string SaveIOException
        {
            get
            {
                return ResourceManager.GetString("SaveIOException", resourceCulture);
            }
        }

        internal static string SaveUnauthorizedAccessException
        {
            get
            {
                return ResourceManager.GetString("SaveUnauthorizedAccessException", resourceCulture);
            }
        }
    }
}
