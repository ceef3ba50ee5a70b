namespace Valrozo.ReqMan.Infrastructure
{
   using System.Collections.Generic;
   using System.Diagnostics.Contracts;
   using System.IO;
   using System.Xml.Linq;

   /// <summary>
   /// The file system proxy.
   /// </summary>
   public class FileSystemProxy : IFileSystemProxy
   {
      /// <summary>
      /// Returns an enumerable collection of file names that match a search pattern in a specified path and search option.
      /// </summary>
      /// <param name="path">
      /// The directory to search.
      /// </param>
      /// <param name="searchPatern">
      /// The search string to match against the names of files. 
      /// Exactly what comprises a valid pattern depends on the underlying platform. 
      /// However, although normal file names typically comprise two parts, the name itself and a three-character file name extension separated by a period (“.”)
      /// the search pattern need not follow this convention and can comprise any combination of legal and wildcard characters.
      /// </param>
      /// <param name="searchOption">
      /// TopDirectoryOnly to include only the current directory in a search; or AllDirectories to include all subdirectories in a search.
      /// </param>
      /// <returns>
      /// A collection of strings of the names of files in the specified directory.
      /// </returns>
      public IEnumerable<string> DirectoryEnumerateFiles(string path, string searchPatern, SearchOption searchOption)
      {
         // Both arguments must be non-empty. Directory.EnumerateFiles yields lazily, so a missing
         // directory or access error can surface while enumerating, not at this call.
         Contract.Requires(!string.IsNullOrEmpty(path));
         Contract.Requires(!string.IsNullOrEmpty(searchPatern));

         return Directory.EnumerateFiles(path, searchPatern, searchOption);
      }

      /// <summary>
      /// Determines whether the specified file exists.
      /// </summary>
      /// <param name="path">
      /// The path of the file.
      /// </param>
      /// <returns>
      /// True if the file exists, otherwise false.
      /// </returns>
      public bool FileExists(string path)
      {
         // File.Exists returns false rather than throwing for a null, empty or invalid path, or
         // when the caller lacks permission.
         return File.Exists(path);
      }

      /// <summary>
      /// Loads the specified path.
      /// </summary>
      /// <param name="path">
      /// The path of the file.
      /// </param>
      /// <returns>
      /// The xml file.
      /// </returns>
      public XDocument XDocumentLoad(string path)
      {
         Contract.Requires(!string.IsNullOrEmpty(path));

         // Load throws for a missing file or malformed XML; nothing is caught here, so the caller
         // sees the exception.
         return XDocument.Load(path);
      }

      /// <summary>
      /// Saves the XML document to the file using the specified path.
      /// </summary>
      /// <param name="document">
      /// The document.
      /// </param>
      /// <param name="path">
      /// The path.
      /// </param>
      public void XDocumentSave(XDocument document, string path)
      {
         Contract.Requires(document != null);
         Contract.Requires(!string.IsNullOrEmpty(path));

         // Save overwrites an existing file at the path.
         document.Save(path);
      }
   }
}
