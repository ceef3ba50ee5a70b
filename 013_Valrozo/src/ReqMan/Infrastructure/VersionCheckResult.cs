namespace Valrozo.ReqMan.Infrastructure
{
   /// <summary>
   /// The result of a version check.
   /// </summary>
   public class VersionCheckResult
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="VersionCheckResult"/> class.
      /// </summary>
      /// <param name="canOpen">
      /// The indication whether the check was a success.
      /// </param>
      /// <param name="projectFileNeedsConversion">
      /// The indication whether the project file needs conversion.
      /// </param>
      public VersionCheckResult(bool canOpen = false, bool projectFileNeedsConversion = false)
      {
         // Both flags default to false, so a result built with no arguments means the file cannot
         // be opened.
         this.CanOpen = canOpen;
         this.ProjectFileNeedsConversion = projectFileNeedsConversion;
      }

      /// <summary>
      /// Gets a value indicating whether the check was a success.
      /// </summary>
      public bool CanOpen { get; private set; }

      /// <summary>
      /// Gets a value indicating whether the project file needs conversion.
      /// </summary>
      public bool ProjectFileNeedsConversion { get; private set; }
   }
}
