namespace Valrozo.ReqMan.Reporting
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ReportDataServiceResource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Valrozo.ReqMan.Reporting.ReportDataServiceResource", typeof(ReportDataServiceResource).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string EModeMotivation
        {
            get { return ResourceManager.GetString("EModeMotivation", resourceCulture); }
        }

        internal static string EModeVerdictText
        {
            get { return ResourceManager.GetString("EModeVerdictText", resourceCulture); }
        }

        internal static string EvaluationResource
        {
            get { return ResourceManager.GetString("EvaluationResource", resourceCulture); }
        }

        internal static string EvaluationUser
        {
            get { return ResourceManager.GetString("EvaluationUser", resourceCulture); }
        }
    }
}
