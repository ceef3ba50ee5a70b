namespace Valrozo.ReqMan.Model.Source.Assessment
{
    /// <summary>
    /// The captions of the verdict values, read from VerdictValue.resx.
    /// </summary>
    internal class VerdictValue
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("Valrozo.ReqMan.Model.Source.Assessment.VerdictValue", typeof(VerdictValue).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string Informative
        {
            get { return ResourceManager.GetString("Informative"); }
        }

        internal static string NA
        {
            get { return ResourceManager.GetString("NA"); }
        }

        internal static string No
        {
            get { return ResourceManager.GetString("No"); }
        }

        internal static string Open
        {
            get { return ResourceManager.GetString("Open"); }
        }

        internal static string Yes
        {
            get { return ResourceManager.GetString("Yes"); }
        }
    }
}
