namespace Valrozo.ReqMan.References.Wpf
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ImageReferenceResources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ImageReferenceResources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Valrozo.ReqMan.References.Wpf.Code.ImageReference.ImageReferenceResources", typeof(ImageReferenceResources).Assembly);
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

        internal static string CopyImageToLocalFolderErrorMessage
        {
            get
            {
                return ResourceManager.GetString("CopyImageToLocalFolderErrorMessage", resourceCulture);
            }
        }

        internal static string DescriptionPropertyNullText
        {
            get
            {
                return ResourceManager.GetString("DescriptionPropertyNullText", resourceCulture);
            }
        }

        internal static string DescriptionPropertyTitle
        {
            get
            {
                return ResourceManager.GetString("DescriptionPropertyTitle", resourceCulture);
            }
        }

        internal static string EditImageButtonText
        {
            get
            {
                return ResourceManager.GetString("EditImageButtonText", resourceCulture);
            }
        }

        internal static string FilenamePropertyTitle
        {
            get
            {
                return ResourceManager.GetString("FilenamePropertyTitle", resourceCulture);
            }
        }

        internal static string HeaderInfoTitle
        {
            get
            {
                return ResourceManager.GetString("HeaderInfoTitle", resourceCulture);
            }
        }

        internal static string Image
        {
            get
            {
                return ResourceManager.GetString("Image", resourceCulture);
            }
        }

        internal static string LaunchImageCommandHint
        {
            get
            {
                return ResourceManager.GetString("LaunchImageCommandHint", resourceCulture);
            }
        }

        internal static string LaunchImageCommandName
        {
            get
            {
                return ResourceManager.GetString("LaunchImageCommandName", resourceCulture);
            }
        }

        internal static string NamePropertyNullText
        {
            get
            {
                return ResourceManager.GetString("NamePropertyNullText", resourceCulture);
            }
        }

        internal static string NamePropertyTitle
        {
            get
            {
                return ResourceManager.GetString("NamePropertyTitle", resourceCulture);
            }
        }

        internal static string RemoveReferenceMessage
        {
            get
            {
                return ResourceManager.GetString("RemoveReferenceMessage", resourceCulture);
            }
        }

        internal static string SelectExistingImage
        {
            get
            {
                return ResourceManager.GetString("SelectExistingImage", resourceCulture);
            }
        }

        internal static string SelectImageButtonText
        {
            get
            {
                return ResourceManager.GetString("SelectImageButtonText", resourceCulture);
            }
        }

        internal static string SelectLinkedImageCommandHint
        {
            get
            {
                return ResourceManager.GetString("SelectLinkedImageCommandHint", resourceCulture);
            }
        }

        internal static string SelectLinkedImageCommandName
        {
            get
            {
                return ResourceManager.GetString("SelectLinkedImageCommandName", resourceCulture);
            }
        }
    }
}
