namespace Valrozo.ReqMan.Infrastructure
{
   using System.Collections.Generic;
   using System.Collections.ObjectModel;

   using Valrozo.ReqMan.Model;

   /// <summary>
   /// The library catalogus.
   /// </summary>
   public class LibraryCatalogus : ReadOnlyCollection<LibraryCatalogEntry>
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="LibraryCatalogus"/> class.
      /// </summary>
      /// <param name="list">
      /// The list.
      /// </param>
      public LibraryCatalogus(IList<LibraryCatalogEntry> list)
         : base(list)
      {
      }
   }
}
