namespace Valrozo.ReqMan.References.Wpf
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ModuleResources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ModuleResources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Valrozo.ReqMan.References.Wpf.Code.ModuleResources", typeof(ModuleResources).Assembly);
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

        internal static string DocumentNavigationItemCaption
        {
            get
            {
                return ResourceManager.GetString("DocumentNavigationItemCaption", resourceCulture);
            }
        }

        internal static string DocumentNavigationItemHint
        {
            get
            {
                return ResourceManager.GetString("DocumentNavigationItemHint", resourceCulture);
            }
        }

        internal static string ImageNavigationItemCaption
        {
            get
            {
                return ResourceManager.GetString("ImageNavigationItemCaption", resourceCulture);
            }
        }

        internal static string ImageNavigationItemHint
        {
            get
            {
                return ResourceManager.GetString("ImageNavigationItemHint", resourceCulture);
            }
        }
    }
}
