namespace Valrozo.ReqMan.Infrastructure.Source.UserSession {
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Resource dictionary for defining key-object pairs of the user session info resource strings.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class UserInfoResource {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification="Class is generated from a resources file by a tool, so should be considered as a " +
                "whole.")]
        internal UserInfoResource() {}

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Valrozo.ReqMan.Infrastructure.Source.UserSession.UserInfoResource", typeof(UserInfoResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Recieved user authentication data from the portal is already outdated, please log in once manualy.
        /// </summary>
        internal static string CannotLoadSettingsMessage {
            get {
                return ResourceManager.GetString("CannotLoadSettingsMessage", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Cannot save possible updated user authentication data. To avoid possible problems, log in manualy once.
        /// </summary>
        internal static string CannotSaveSettingsMessage {
            get {
                return ResourceManager.GetString("CannotSaveSettingsMessage", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Error.
        /// </summary>
        internal static string ErrorMessageCaption {
            get {
                return ResourceManager.GetString("ErrorMessageCaption", resourceCulture);
            }
        }
    }
}
