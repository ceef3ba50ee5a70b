namespace Valrozo.ReqMan.Infrastructure
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
   [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
   [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
   [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class VersioningServiceResource {
        
      private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal VersioningServiceResource() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
      [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
               global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Valrozo.ReqMan.Infrastructure.Source.Services.Versioning.VersioningServiceResource" +
                            "", typeof(VersioningServiceResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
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
        ///   Looks up a localized string similar to The project file is saved with another application..
        /// </summary>
        internal static string InvalidApplicationMessage {
            get {
                return ResourceManager.GetString("InvalidApplicationMessage", resourceCulture);
            }
        }
        
        /// <summary>
      ///   Looks up a localized string similar to The project file is saved with the &quot;{0} version {1}&quot; library, which is not available..
        /// </summary>
        internal static string InvalidLibraryMessage {
            get {
                return ResourceManager.GetString("InvalidLibraryMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The project file is saved with version {1} of {0} library. This version is not available.
        /// 
        ///The project file can not be opened..
        /// </summary>
        internal static string SavedWithIncompatibleVersionOfLibraryMessage {
            get {
                return ResourceManager.GetString("SavedWithIncompatibleVersionOfLibraryMessage", resourceCulture);
            }
        }

      /// <summary>
      ///   Looks up a localized string similar to The project file is saved with a newer version of ReqMan.
      ///
      ///Please update ReqMan to the latest version to open it..
      /// </summary>
      internal static string SavedWithNewerVersionOfApplicationMessage {
         get {
            return ResourceManager.GetString("SavedWithNewerVersionOfApplicationMessage", resourceCulture);
         }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to The project file is saved with a previous version of ReqMan.
      ///
      ///The project file should be converted first..
      /// </summary>
      internal static string SavedWithPreviousVersionOfApplicationMessage {
         get {
            return ResourceManager.GetString("SavedWithPreviousVersionOfApplicationMessage", resourceCulture);
         }
      }
   }
}
