namespace Valrozo.ReqMan.Infrastructure
{
   using System;
   using System.Diagnostics.Contracts;
   using System.Linq;

   using Valrozo.ReqMan.Model;

   /// <summary>
   /// The version service.
   /// </summary>
   public class VersioningService : IVersioningService
   {
      /// <summary>
      /// The application information repository.
      /// </summary>
      private readonly IApplicationInformationRespository applicationInfoRepository;

      /// <summary>
      /// The available checklists service.
      /// </summary>
      private readonly ILibraryCatalogProvider availableChecklistsService;

      /// <summary>
      /// The library version service.
      /// </summary>
      private readonly ILibraryInformationRepository libraryVersionRepository;

      /// <summary>
      /// The message box service.
      /// </summary>
      private readonly IMessageBoxService messageBoxService;

      /// <summary>
      /// Initializes a new instance of the <see cref="VersioningService"/> class.
      /// </summary>
      /// <param name="messageBoxService">
      /// The message box service.
      /// </param>
      /// <param name="libraryVersionRepository">
      /// The library version service.
      /// </param>
      /// <param name="applicationInfoRepository">
      /// The application information repository.
      /// </param>
      /// <param name="availableChecklistsService">
      /// The available check lists service.
      /// </param>
      public VersioningService(
         IMessageBoxService messageBoxService,
         ILibraryInformationRepository libraryVersionRepository,
         IApplicationInformationRespository applicationInfoRepository,
         ILibraryCatalogProvider availableChecklistsService)
      {
         Contract.Requires(messageBoxService != null);
         Contract.Requires(libraryVersionRepository != null);
         Contract.Requires(applicationInfoRepository != null);
         Contract.Requires(availableChecklistsService != null);

         this.messageBoxService = messageBoxService;
         this.libraryVersionRepository = libraryVersionRepository;
         this.applicationInfoRepository = applicationInfoRepository;
         this.availableChecklistsService = availableChecklistsService;
      }

      /// <summary>
      /// Gets the invalid application message.
      /// </summary>
      public static string InvalidApplicationMessage
      {
         get
         {
            return VersioningServiceResource.InvalidApplicationMessage;
         }
      }

      /// <summary>
      /// Gets the invalid library message.
      /// </summary>
      public static string InvalidLibraryMessage
      {
         get
         {
            return VersioningServiceResource.InvalidLibraryMessage;
         }
      }

      /// <summary>
      /// Gets the saved with incompatible version of library message.
      /// </summary>
      public static string SavedWithIncompatibleVersionOfLibraryMessage
      {
         get
         {
            return VersioningServiceResource.SavedWithIncompatibleVersionOfLibraryMessage;
         }
      }

      /// <summary>
      /// Gets the saved with newer version of application message.
      /// </summary>
      public static string SavedWithNewerVersionOfApplicationMessage
      {
         get
         {
            return VersioningServiceResource.SavedWithNewerVersionOfApplicationMessage;
         }
      }

      /// <summary>
      /// Gets the saved with previous version of application message.
      /// </summary>
      public static string SavedWithPreviousVersionOfApplicationMessage
      {
         get
         {
            return VersioningServiceResource.SavedWithPreviousVersionOfApplicationMessage;
         }
      }

      /// <summary>
      /// Gets the actual project file version from the used project file.
      /// </summary>
      /// <value>
      /// The project file version number.
      /// </value>
      public int ActualProjectFileVersion
      {
         get
         {
            // Throws rather than returning a default when the project has no application
            // information.
            var applicationInformation = this.applicationInfoRepository.GetProjectApplicationInformation();
            if (applicationInformation == null)
            {
               throw new InvalidOperationException("Cannot get information about the application from project file.");
            }

            return applicationInformation.ProjectFileVersionNumber;
         }
      }

      /// <summary>
      /// Gets the required project file version of the application.
      /// </summary>
      /// <value>
      /// The project file version number.
      /// </value>
      public int RequiredProjectFileVersion
      {
         get
         {
            // Throws rather than returning a default when the running instance has no application
            // information.
            var applicationInformation = this.applicationInfoRepository.GetInstanceApplicationInformation();
            if (applicationInformation == null)
            {
               throw new InvalidOperationException("Cannot get information about the application.");
            }

            return applicationInformation.ProjectFileVersionNumber;
         }
      }

      /// <summary>
      /// Determines whether the project file can be opened.
      /// </summary>
      /// <returns>
      /// The check.
      /// </returns>
      public VersionCheckResult CanOpenFile()
      {
         // The application check runs first and shows its own error when it fails.
         var applicationCheck = this.CheckApplicationInfo();

         // The library check runs only when the application matches, because && stops early; so at
         // most one library error box appears, and none after an application mismatch.
         var canOpen = applicationCheck == MatchVersionResult.Match && this.CheckLibraryInfo() == MatchVersionResult.Match;
         // A file from an older version cannot be opened yet but can be converted; a newer or
         // foreign file cannot be converted.
         var projectFileNeedsConversion = applicationCheck == MatchVersionResult.Older;
         return new VersionCheckResult(canOpen, projectFileNeedsConversion);
      }

      /// <summary>
      /// Gets the used library information.
      /// </summary>
      /// <returns>
      /// The used library.
      /// </returns>
      public LibraryCatalogEntry GetUsedChecklistInfo()
      {
         // Throws when the project lists no libraries; only the first listed library is checked.
         var usedChecklist = this.GetLibraryInfoFromProject();

         var availableChecklists = this.availableChecklistsService.Catalogus;

         // Returns null when no catalog entry matches both id and version.
         return availableChecklists.FirstOrDefault(
            availableCheckList =>
            availableCheckList.Id == usedChecklist.Id &&
            availableCheckList.Version == usedChecklist.Version);
      }

      /// <summary>
      /// Determines whether the application information match the used project file.
      /// </summary>
      /// <returns>
      /// The match version result.
      /// </returns>
      private MatchVersionResult CheckApplicationInfo()
      {
         var loadedDocumentInformation = this.applicationInfoRepository.GetProjectApplicationInformation();
         var documentInformation = this.applicationInfoRepository.GetInstanceApplicationInformation();

         // Only the project information is null-checked; the instance information is assumed
         // present.
         if (loadedDocumentInformation == null)
         {
            throw new InvalidOperationException("Cannot get information about the application from project file.");
         }

         // A different application id stops the check before any version comparison, so no version
         // message is shown.
         var idResult = this.MatchId(loadedDocumentInformation.ApplicationId, documentInformation.ApplicationId, InvalidApplicationMessage);
         if (!idResult)
         {
            return MatchVersionResult.Invalid;
         }

         return this.MatchVersion(
            loadedDocumentInformation.ProjectFileVersionNumber, 
            documentInformation.ProjectFileVersionNumber, 
            SavedWithPreviousVersionOfApplicationMessage, 
            SavedWithNewerVersionOfApplicationMessage);
      }

      /// <summary>
      /// Determines whether the library catalog have the used library file and right version.
      /// </summary>
      /// <returns>
      /// The match version result.
      /// </returns>
      /// <exception cref="InvalidOperationException">
      /// Cannot get information about used libraries from project file.
      /// </exception>
      private MatchVersionResult CheckLibraryInfo()
      {
         // checks Libraries
         var usedChecklist = this.GetLibraryInfoFromProject();
         // Entries are first matched by id only, so a missing library and a wrong library version
         // can be told apart and given different messages.
         var sameChecklists =
            this.availableChecklistsService.Catalogus.Where(availableCheckList => usedChecklist.Id == availableCheckList.Id).ToArray();

         if (sameChecklists.Length == 0)
         {
            // Message placeholders: {0} is the library description and {1} its version.
            this.messageBoxService.ShowError(string.Format(InvalidLibraryMessage, usedChecklist.Description, usedChecklist.Version));
            return MatchVersionResult.Invalid;
         }

         if (!sameChecklists.Any(availableCheckList => availableCheckList.Version == usedChecklist.Version))
         {
            this.messageBoxService.ShowError(string.Format(SavedWithIncompatibleVersionOfLibraryMessage, usedChecklist.Description, usedChecklist.Version));
            return MatchVersionResult.Invalid;
         }

         return MatchVersionResult.Match;
      }

      /// <summary>
      /// Gets the library info from project file.
      /// </summary>
      /// <returns>
      /// The library information.
      /// </returns>
      /// <exception cref="InvalidOperationException">
      /// Cannot get information about used libraries from project file.
      /// </exception>
      private LibraryInformation GetLibraryInfoFromProject()
      {
         var usedLibraries = this.libraryVersionRepository.GetUsedLibraries();
         // Null and empty are treated alike: the project must name at least one library.
         if (usedLibraries == null || !usedLibraries.Any())
         {
            throw new InvalidOperationException("Cannot get information about used libraries from project file.");
         }

         var usedChecklist = usedLibraries.First();
         return usedChecklist;
      }

      /// <summary>
      /// Matches the id of the actual document information and the required document information.
      /// </summary>
      /// <param name="actualId">
      /// The actual id.
      /// </param>
      /// <param name="requiredId">
      /// The required id.
      /// </param>
      /// <param name="errorMessage">
      /// The error message.
      /// </param>
      /// <returns>
      /// True if the id is a match, otherwise false.
      /// </returns>
      private bool MatchId(string actualId, string requiredId, string errorMessage)
      {
         // Ordinal string equality, so ids differing only in letter case count as different
         // applications.
         if (actualId == requiredId)
         {
            return true;
         }

         this.messageBoxService.ShowError(errorMessage);
         return false;
      }

      /// <summary>
      /// Matches the version number of the actual document information and the required document information.
      /// </summary>
      /// <param name="actualVersion">
      /// The actual version.
      /// </param>
      /// <param name="requiredVersion">
      /// The required version.
      /// </param>
      /// <param name="olderMessage">
      /// The older message.
      /// </param>
      /// <param name="newerMessage">
      /// The newer message.
      /// </param>
      /// <returns>
      /// The match version result.
      /// </returns>
      private MatchVersionResult MatchVersion(int actualVersion, int requiredVersion, string olderMessage, string newerMessage)
      {
         if (actualVersion == requiredVersion)
         {
            return MatchVersionResult.Match;
         }

         // For example, actual 1 and required 2 gives Older, which CanOpenFile reports as needing
         // conversion; actual 3 and required 2 gives Newer.
         var result = actualVersion < requiredVersion ? MatchVersionResult.Older : MatchVersionResult.Newer;

         this.messageBoxService.ShowError(result == MatchVersionResult.Older ? olderMessage : newerMessage);
         return result;
      }

      /// <summary>
      /// The match version result.
      /// </summary>
      private enum MatchVersionResult
      {
         /// <summary>
         /// The invalid result.
         /// </summary>
         Invalid, 

         /// <summary>
         /// The match result.
         /// </summary>
         Match, 

         /// <summary>
         /// The older result.
         /// </summary>
         Older, 

         /// <summary>
         /// The newer result.
         /// </summary>
         Newer
      }
   }
}
